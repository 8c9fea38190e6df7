using System.Collections.Generic;

namespace GameModel
{
    /// <summary>
    /// A gate (copy) item in the bag, with its strengthen and star levels, talents, expiry and
    /// whether it is only a trial copy.
    /// </summary>
    public class UICopyItem : CopyItemData
    {
        public int intensify_level = 0;
        public int star_level = 0;
        public int pCount = 0;
        public bool isForever = false;
        public long invalidTimestamp = 0;
        public bool m_bNew = false;
        public bool m_bTryout = false;
        public Dictionary<int, int> m_dictTalentLv = new Dictionary<int, int>();

        public void UpdateData(protocol.GateItemInfo info)
        {
            count = info.count;
            pCount = info.pcount;
            star_level = info.star_level;
            intensify_level = info.level;
            invalidTimestamp = info.time_limit;
            isForever = info.is_forever;
            SetNewState(info.is_new);
        }

        public void SetNewState(int isNew)
        {
            m_bNew = isNew != 0;
        }

        public void SetTalentLv(int talentID, int lv)
        {
            m_dictTalentLv[talentID] = lv;
        }

        /// <summary>
        /// The player now owns the item itself, no longer a trial copy.
        /// </summary>
        public void SetToNormalItem()
        {
            m_bTryout = false;
        }

        public bool IsTryout()
        {
            return m_bTryout;
        }

        /// <summary>
        /// Owned for real: at least one, and not a trial copy.
        /// </summary>
        public bool IsHas()
        {
            return count > 0 && !m_bTryout;
        }
    }
}
