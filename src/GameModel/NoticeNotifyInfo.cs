namespace GameModel
{
    /// <summary>
    /// Notice (red point) state of one notice type reported by the server.
    /// </summary>
    public class NoticeNotifyInfo
    {
        public int id;
        private bool m_bNotice = false;

        /// <summary>
        /// The server reported this type: the notice is on.
        /// </summary>
        public void Set(int type)
        {
            id = type;
            m_bNotice = true;
        }

        public bool IsNotice()
        {
            return m_bNotice;
        }
    }
}
