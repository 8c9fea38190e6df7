using System.Collections.Generic;

namespace GameModel
{
    /// <summary>
    /// Running hero (fairy trial) state: the run info and the remaining HP of each hero, in
    /// parts of 10000.
    /// </summary>
    public class RunningHeroModel : ModelData
    {
        public const int FULL_HP = 10000;

        public protocol.RunningHeroInfo m_runningInfo = null;
        private Dictionary<int, int> m_dictBuddyHp = new Dictionary<int, int>();

        public void UpdateData(protocol.RunningHeroInfo data)
        {
            m_runningInfo = data;
        }

        public void UpdateDataBuddyList(List<protocol.RunningHeroBuddyInfo> data)
        {
            if (data == null)
                return;
            for (int i = 0; i < data.Count; i++)
            {
                m_dictBuddyHp[data[i].template_id] = data[i].hp;
            }
        }

        /// <summary>
        /// Remaining HP of a hero in parts of 10000; a hero not yet in a run is at full HP.
        /// </summary>
        public int GetBuddyHpCurPercent(int templateID)
        {
            int hp;
            if (m_dictBuddyHp.TryGetValue(templateID, out hp))
                return hp;
            return FULL_HP;
        }

        /// <summary>
        /// A new login: the state of the last run is dropped until the server sends it again.
        /// </summary>
        public void resetData()
        {
            m_runningInfo = null;
            m_dictBuddyHp.Clear();
        }

        public override void Clear()
        {
            resetData();
        }
    }
}
