using System;
using protocol;

namespace JalreRia
{
    /// <summary>
    /// Chat pushes from the social server: the chat auth (voice keys) for the chat model.
    /// </summary>
    public class ChatServiceImpl : protocol.C2SChatService
    {
        public override void ChatAuthNtf(IRpcController controller, S2CChatAuthNtf ntf, Action<Void> done)
        {
            if (ntf != null)
            {
                GameModel.ModelLayer.Instance.uChatModel.SetCahtAuthNtf(ntf);
            }
        }
    }
}
