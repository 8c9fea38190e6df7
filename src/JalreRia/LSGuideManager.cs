using System.Collections.Generic;
using GameData;
using UnityEngine;

namespace JalreRia
{
    /// <summary>
    /// The newbie guide of the game (WorldManager.GuideManager): the guide series and triggers
    /// of the guide tables (GuideNewData), which steps are done (kept per account in the
    /// preferences), and the guide events. A guide event is the DgMsgID of its number,
    /// broadcast with the number; guide steps, UI triggers and entity triggers listen to them.
    /// </summary>
    public class LSGuideManager
    {
        private const string KEY_FINISHED = "GuideFinishedSteps_";

        /// <summary>Guide group and copy of the player's latest PvE progress.</summary>
        public int NowPvmGroupId = 0;
        public int NowPvmCopyId = 0;
        /// <summary>True while the guided first fight is being entered.</summary>
        public bool IsInEnterFight = false;
        /// <summary>True once the enter-fight guide has been shown in this run.</summary>
        public bool bReadShowEnterFight = false;
        /// <summary>Local position of the UI element the guide pointer points at.</summary>
        public LVector3 m_NowLocal = LVector3.zero;

        private readonly HashSet<int> m_setFinishedEvents = new HashSet<int>();
        private readonly List<int> m_listPendingEvents = new List<int>();
        private string m_strAccountKey = string.Empty;

        /// <summary>True while the newbie guide still runs (some guide step is not done).</summary>
        public bool IsShowNewBie
        {
            get
            {
                List<GuideSerialData> serials = GetGuideSerialStepData();
                for (int i = 0; i < serials.Count; ++i)
                {
                    List<GuideOneStepData> steps = serials[i].stepList;
                    for (int j = 0; steps != null && j < steps.Count; ++j)
                    {
                        if (!m_setFinishedEvents.Contains(steps[j].EventId))
                            return true;
                    }
                }
                return false;
            }
        }

        /// <summary>
        /// Loads which guide steps the logged-in account has done.
        /// </summary>
        public void InitGuideInfo()
        {
            m_strAccountKey = KEY_FINISHED + PlayerPrefs.GetString(GameState_Login.KEY_LOGIN_ACCOUNT, "");
            m_setFinishedEvents.Clear();
            string saved = PlayerPrefs.GetString(m_strAccountKey, "");
            if (string.IsNullOrEmpty(saved))
                return;
            string[] parts = saved.Split(',');
            for (int i = 0; i < parts.Length; ++i)
            {
                int nEvent;
                if (int.TryParse(parts[i], out nEvent))
                    m_setFinishedEvents.Add(nEvent);
            }
        }

        /// <summary>Guide events raised during a broadcast are sent on the next Update.</summary>
        public void Update()
        {
            if (m_listPendingEvents.Count == 0)
                return;
            int[] events = m_listPendingEvents.ToArray();
            m_listPendingEvents.Clear();
            for (int i = 0; i < events.Length; ++i)
                Global.Messenger.Broadcast<int>((DgMsgID)events[i], events[i]);
        }

        /// <summary>Raises a guide event (0: none).</summary>
        public void BroadCastGuidEvent(int nEventId)
        {
            if (nEventId == 0)
                return;
            m_listPendingEvents.Add(nEventId);
        }

        /// <summary>
        /// Marks a guide step done for the account; the step's finish event is the player's or
        /// the battle's to raise.
        /// </summary>
        public void FinishGuideStep(GuideOneStepData step)
        {
            if (step == null)
                return;
            step.isBegin = false;
            if (m_setFinishedEvents.Add(step.EventId))
                SaveFinished();
        }

        public bool IsStepFinished(GuideOneStepData step)
        {
            return step != null && m_setFinishedEvents.Contains(step.EventId);
        }

        private void SaveFinished()
        {
            if (string.IsNullOrEmpty(m_strAccountKey))
                return;
            PlayerPrefs.SetString(m_strAccountKey, string.Join(",", m_setFinishedEvents));
            PlayerPrefs.Save();
        }

        #region 引导数据
        /// <summary>The guide series of the guide tables (empty without tables).</summary>
        public List<GuideSerialData> GetGuideSerialStepData()
        {
            GuideNewData data = GetData();
            List<GuideSerialData> list = data != null ? data.GetSerialList() : null;
            return list ?? new List<GuideSerialData>();
        }

        /// <summary>UI triggers of a panel asset (null: none).</summary>
        public List<UITriggerData> GetUITriggerData(string strAssetID)
        {
            GuideNewData data = GetData();
            return data != null ? data.GetUITriggerList(strAssetID) : null;
        }

        /// <summary>Entity triggers of an entity kind in a stage (null: none).</summary>
        public List<EntityTriggerData> GetEntityTriggerData(int nEntityType, int nStageId)
        {
            GuideNewData data = GetData();
            return data != null ? data.GetEntityTriggerList(nEntityType, nStageId) : null;
        }

        /// <summary>Triggers raised when a skill finishes (null: none).</summary>
        public List<SkillFinishTriggerData> GetSkillTriggerData()
        {
            GuideNewData data = GetData();
            return data != null ? data.GetSkillFinishTriggerList() : null;
        }

        private static GuideNewData GetData()
        {
            return DataLayer.Instance != null ? DataLayer.Instance.guideNewData : null;
        }
        #endregion
    }
}
