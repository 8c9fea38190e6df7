/*
 * Builds the data behind a hero-dispatch screen. It does two jobs: it parses a task's prize table
 * row into a shared reward record, and it assembles the list of heroes the player can pick. The
 * server's list of heroes currently on tasks is stored first by UpdateGuaidingHeroList.
 * GetGuaidingHeroSortList then combines that list with owned heroes and all displayable buddies to
 * produce rows in three groups. UpdateGuaidingHeroState, SetMask and GetBuddyDetailData work on
 * the rows from the last sort call, so they only see heroes once that call has run.
 */
using System;
using System.Collections.Generic;
using GameData;
using JalreRia;
using Tableload;

namespace GameModel
{
    /// <summary>
    /// Holds one task's rewards: three prize rows of up to two integers each, plus the special
    /// buddy, extra prize and ratio values copied from the task table.
    /// </summary>
    public class DTGuaidingInfo
    {
        public const byte MAX_HEROPOS_NUM = 3;
        public int[,] nBaseProfits = new int[MAX_HEROPOS_NUM, 2] ;
        public int nSpecialBuddyId;
        public int nSpecialAwardId;
        public int nProfitAddRatio;
    }

    public class GuaidingHeroSimpleData
    {
        public int buddy_TplID;
        public int state;
        public void Init(int nTemplateID, int nState = 0)
        {
            buddy_TplID = nTemplateID;
            state = nState;
        }
    }

    /// <summary>
    /// One row of the hero picker: a display wrapper, a GuaidingHeroState value stored as int, and
    /// the template id used for lookups. New rows start as Rhs_NoRecruit.
    /// </summary>
    public class GuaidingHeroDetailData
    {
        public BuddyJHData buddyData;
        public int state = (int)GuaidingHeroState.Rhs_NoRecruit;
        public int nTemplateID;
        public GuaidingHeroDetailData()
        {
            buddyData = new BuddyJHData();
        }
    }

    public class DTGuaidingAllModel : ModelData
    {
        /// <summary>
        /// The single DTGuaidingInfo created here is reused by every GetTaskInfoByCopyID call.
        /// </summary>
        public DTGuaidingAllModel()
        {
            m_info = new DTGuaidingInfo();
        }

        /// <summary>
        /// Reads the task row for nCopyID and fills the shared m_info, so a returned reference is
        /// overwritten by the next call. Each prize string is split on ';': "100;5" gives
        /// nBaseProfits[i,0]=100 and [i,1]=5, while "100" leaves [i,1] at zero because the array
        /// was cleared. int.Parse throws on non-numeric parts.
        /// </summary>
        public DTGuaidingInfo GetTaskInfoByCopyID(int nCopyID)
        {
            StrucCTblDelegateTask taskInfo = tablemgr.Instance.g_oTblDelegateTask.Get(nCopyID);
            string[] arrayStrPrize = new string[] { taskInfo.m_strFirstPrize, taskInfo.m_strSecondPrize, taskInfo.m_strThirdPrize };
            Array.Clear(m_info.nBaseProfits, 0, m_info.nBaseProfits.Length);
            for (int i = 0; i < arrayStrPrize.Length; i++)
            {
                string[] arrayStrAwards = arrayStrPrize[i].Split(';');
                for (int j = 0; j < arrayStrAwards.Length; j++)
                {
                    m_info.nBaseProfits[i, j] = int.Parse(arrayStrAwards[j]);
                }
            }
            m_info.nSpecialBuddyId = taskInfo.m_nSpecialBuddyId;
            m_info.nSpecialAwardId = taskInfo.m_nExtraPrize;
            m_info.nProfitAddRatio = taskInfo.m_nRatio;
            return m_info;
        }

        /// <summary>
        /// Replaces the list of heroes on tasks with one entry per template id, each with state 1;
        /// a null list leaves it empty. GetGuaidingHeroSortList reads this list without a null
        /// check, so this must have run first.
        /// </summary>
        public void UpdateGuaidingHeroList(List<int> list)
        {
            if (m_server_listBuddyData == null)
            { m_server_listBuddyData = new List<GuaidingHeroSimpleData>(); }

            m_server_listBuddyData.Clear();
            if (list != null)
            {
                int count = list.Count;
                for (int i = 0; i < count; ++i)
                {
                    GuaidingHeroSimpleData detail = new GuaidingHeroSimpleData();
                    detail.buddy_TplID = list[i];
                    detail.state = 1;
                    m_server_listBuddyData.Add(detail);
                }
            }
        }

        /// <summary>
        /// Changes only the first row with that template id; if no row matches, nothing happens.
        /// </summary>
        public void UpdateGuaidingHeroState(int nTemplateID, GuaidingHeroState state)
        {
            if (m_listHeroDetailData != null)
            {
                for (int i = 0; i < m_listHeroDetailData.Count; i++)
                {
                    if (m_listHeroDetailData[i].nTemplateID == nTemplateID)
                    {
                        m_listHeroDetailData[i].state = (int)state;
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// Entries in Rhs_Guaiding or Rhs_NoRecruit keep their mask. Every other state takes bMask.
        /// </summary>
        public void SetMask(bool bMask)
        {
            if (m_listHeroDetailData != null)
            {
                for (int i = 0; i < m_listHeroDetailData.Count; i++)
                {
                    if (m_listHeroDetailData[i].state != (int)GuaidingHeroState.Rhs_Guaiding && m_listHeroDetailData[i].state != (int)GuaidingHeroState.Rhs_NoRecruit)
                    {
                        m_listHeroDetailData[i].buddyData.bMask = bMask;
                    }
                }
            }
        }
        
        /// <summary>
        /// Searches the rows from the last GetGuaidingHeroSortList call and returns null when none
        /// matches.
        /// </summary>
        public GuaidingHeroDetailData GetBuddyDetailData(int nTemplateID)
        {
            int count = m_listHeroDetailData.Count;
            for (int i = 0; i < count; ++i)
            {
                if (m_listHeroDetailData[i].nTemplateID == nTemplateID)
                    return m_listHeroDetailData[i];
            }
            return null;
        }
        //获取伙伴列表排序
        public List<GuaidingHeroDetailData> GetGuaidingHeroSortList(int nSpecialBuddyId)
        {
            // Rebuilds all lists on each call and returns the internal m_listHeroDetailData, which
            // the next call clears and refills. Rows come in three groups: idle owned heroes, then
            // heroes on tasks, then unrecruited buddies, each group ordered by SortList.
            m_listHeroDetailData.Clear();
            m_fightList.Clear();
            m_noFightList.Clear();
            m_noRecruitList.Clear();
            // Starts from the owned heroes in the main matrix; removing those the server reports
            // as on a task leaves pairs holding only idle owned heroes.
            Dictionary<int, HeroPosState> pairs = ModelLayer.Instance.heroModel.GetAllOwnHeroState(MatrixType.MATRIX_TYPE_MAIN);
            for (int j = 0; j < m_server_listBuddyData.Count; j++)  //去掉已经出战的哈希表信息
            {
                if (m_server_listBuddyData[j] != null)
                {
                    if (pairs.ContainsKey(m_server_listBuddyData[j].buddy_TplID))
                    {
                        pairs.Remove(m_server_listBuddyData[j].buddy_TplID);
                    }

                }
            }

            //未招募伙伴List
            Dictionary<int, BuddyJH>.Enumerator e = entityData.GetBuddyDisplayIdList().GetEnumerator();
            while (e.MoveNext())
            {
                // Every displayable buddy goes into m_noRecruitList first; the loops below take
                // idle and on-task buddies back out, so only the rest stay there.
                m_noRecruitList.Add(e.Current.Value);

                for (int i = 0; i < m_server_listBuddyData.Count; i++)
                {
                    if (m_server_listBuddyData[i] != null)
                    {
                        if (m_server_listBuddyData[i].buddy_TplID == e.Current.Value.templateid)//出战列表
                        {
                            m_fightList.Add(e.Current.Value);
                        }
                    }

                }
                if (pairs.ContainsKey(e.Current.Value.templateid))//非出战列表
                {
                    m_noFightList.Add(e.Current.Value);
                }
            }

            //开始排序
            m_fightList.Sort(SortList);
            m_noFightList.Sort(SortList);

            //生成非出战的详细信息列表
            for (int i = 0; i < m_noFightList.Count; i++)
            {
                if (m_noRecruitList.Contains(m_noFightList[i]))
                {
                    m_noRecruitList.Remove(m_noFightList[i]);
                }
                GuaidingHeroDetailData fData = new GuaidingHeroDetailData();
                fData.buddyData.jhData = m_noFightList[i];
                fData.buddyData.displayid = m_noFightList[i].displayid;
                fData.buddyData.entity = WorldManager.ms_TeamMgr.GetHeroByTemplateID(m_noFightList[i].templateid);

                // Only the idle hero matching the task's special buddy gets the flashing green
                // bonus label; other idle rows get an empty white label.
                if (nSpecialBuddyId == m_noFightList[i].templateid)
                {
                    fData.buddyData.strLeftTop = string.Format(PromptData.GetPrompt("GuaidingHeroPlus"));
                    fData.buddyData.colorLeftTop = UseColor.green;
                    fData.buddyData.bLeftTopFlash = true;
                }
                else
                {
                    fData.buddyData.strLeftTop = "";
                    fData.buddyData.colorLeftTop = UseColor.white;
                    fData.buddyData.bLeftTopFlash = false;
                }

                fData.state = (int)GuaidingHeroState.Rhs_NoGuaiding;
                fData.nTemplateID = m_noFightList[i].templateid;
                m_listHeroDetailData.Add(fData);
            }

            //生成出战的详细信息列表
            for (int i = 0; i < m_fightList.Count; i++)
            {
                if (m_noRecruitList.Contains(m_fightList[i]))
                {
                    m_noRecruitList.Remove(m_fightList[i]);
                }
                GuaidingHeroDetailData fightData = new GuaidingHeroDetailData();
                // Unlike the other two loops, this replaces the BuddyJHData that the constructor
                // already created.
                fightData.buddyData = new BuddyJHData();
                fightData.buddyData.jhData = m_fightList[i];
                fightData.buddyData.displayid = m_fightList[i].displayid;
                fightData.buddyData.entity = WorldManager.ms_TeamMgr.GetHeroByTemplateID(m_fightList[i].templateid);
                fightData.buddyData.strLeftTop = string.Format(PromptData.GetPrompt("HeroGuaiding"));
                fightData.buddyData.colorLeftTop = UseColor.white;
                // Heroes out on tasks are always masked, and SetMask skips Rhs_Guaiding entries, so
                // they stay masked.
                fightData.buddyData.bMask = true;
                fightData.nTemplateID = m_fightList[i].templateid;
                fightData.state = (int)GuaidingHeroState.Rhs_Guaiding;
                m_listHeroDetailData.Add(fightData);
            }

            //生成未招募的详细信息列表
            m_noRecruitList.Sort(SortList);
            for (int i = 0; i < m_noRecruitList.Count; i++)
            {
                GuaidingHeroDetailData unRecData = new GuaidingHeroDetailData();
                unRecData.buddyData.jhData = m_noRecruitList[i];
                unRecData.buddyData.displayid = m_noRecruitList[i].displayid;
                unRecData.buddyData.entity = WorldManager.ms_TeamMgr.GetHeroByTemplateID(m_noRecruitList[i].templateid);
                unRecData.buddyData.strLeftTop = "";
                unRecData.nTemplateID = m_noRecruitList[i].templateid;
                unRecData.state = (int)GuaidingHeroState.Rhs_NoRecruit;
                m_listHeroDetailData.Add(unRecData);
            }

            return m_listHeroDetailData;
        }

        private GameData.EntityTempData entityData
        {
            get
            {
                return DataLayer.Instance.entityTempData;
            }
        }

        /// <summary>
        /// Comparison passed to List.Sort. It chains four rules on nSortID, displayid, nStar and
        /// nItemId, with nStar the only one passed false, and returns whatever Sorter.DoSort
        /// yields.
        /// </summary>
        private int SortList(BuddyJH buddy0, BuddyJH buddy1)
        {
            Sorter sorter = new Sorter().AddSortRule(buddy0.nSortID, buddy1.nSortID, true)
                .AddSortRule(buddy0.displayid, buddy1.displayid, true)
                .AddSortRule(buddy0.nStar, buddy1.nStar, false)
                .AddSortRule(buddy0.nItemId, buddy1.nItemId, true);
            return sorter.DoSort();
        }

        private DTGuaidingInfo m_info;
        /// <summary>
        /// Heroes the server reports as on a task; null until UpdateGuaidingHeroList first runs.
        /// </summary>
        private System.Collections.Generic.List<GuaidingHeroSimpleData> m_server_listBuddyData;

        /// <summary>
        /// Scratch lists reused by GetGuaidingHeroSortList and cleared at its start.
        /// </summary>
        List<GameData.BuddyJH> m_fightList = new List<GameData.BuddyJH>();
        List<GameData.BuddyJH> m_noFightList = new List<GameData.BuddyJH>();
        List<GameData.BuddyJH> m_noRecruitList = new List<GameData.BuddyJH>();
        List<GuaidingHeroDetailData> m_listHeroDetailData = new List<GuaidingHeroDetailData>();
    }
}
