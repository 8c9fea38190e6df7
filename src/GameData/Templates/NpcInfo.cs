using System.Collections.Generic;

namespace GameData
{
    public partial class NpcInfo
    {
        public string clicktalk;
        public string closetalk;
        public float fBubbleHeight;
        public float fBubbleLastTime;
        public List<int> m_listNpcAction;
        public List<int> m_listNpcDialog;
    }
}
