using System.Collections.Generic;

namespace GameModel
{
    /// <summary>
    /// A chat channel: its messages in arrival order and the unread count.
    /// </summary>
    public class CommonMessage : IMessageChannel
    {
        private List<protocol.Cht2CChatMessageNtf> m_listMessage = new List<protocol.Cht2CChatMessageNtf>();

        public int NewMsgNum { get; set; }

        public bool IsNewMsgIn { get; set; }

        public MessageType MessageType { get; set; }

        public void AddMessage(protocol.Cht2CChatMessageNtf _message)
        {
            m_listMessage.Add(_message);
        }

        public List<protocol.Cht2CChatMessageNtf> GetMessages()
        {
            return m_listMessage;
        }
    }
}
