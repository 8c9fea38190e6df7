using System;
using protocol;

namespace JalreRia
{
    /// <summary>
    /// Chat server pushes: chat messages for the chat model.
    /// </summary>
    public class ChtChatServiceImpl : protocol.C2ChtService
    {
        public override void ChatMessageNtf(IRpcController controller, Cht2CChatMessageNtf ntf, Action<Void> done)
        {
            if (ntf != null)
            {
                GameModel.ModelLayer.Instance.uChatModel.OnCht2CChatMessageNtf(ntf);
            }
        }
    }
}
