/*
 * Holds an NPC's click and close talk texts, bubble height and last time, and lists of
 * NpcRandomItem actions and dialogs that start null.
 */
using System.Collections.Generic;

namespace GameData
{
    public partial class NpcInfo
    {
        public string clicktalk;
        public string closetalk;
        public float fBubbleHeight;
        public float fBubbleLastTime;
        public List<NpcRandomItem> m_listNpcAction;
        public List<NpcRandomItem> m_listNpcDialog;
    }
}
