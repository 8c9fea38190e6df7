/*
 * Holds the mission state shown by the growth guide: daily missions with activation boxes and
 * points, achievement missions, guild missions with claimed ids and coins, and the thew activity
 * list, plus sorting and grading helpers. Server responses replace whole lists and keep the
 * message's own list objects, while per-mission updates find an entry by mission_id and change its
 * status, replace it or remove it. The daily and achievement data can come either from their own
 * responses or from the matching sections of C2SDailyTaskHubResponse.
 */
using GameData;
using protocol;
using System;
using System.Collections.Generic;
using Tableload;

namespace GameModel
{
    public class GrowthGuide_Model : ModelData
    {
        /// <summary>
        /// Guild missions and the ids from done_mission_ids; SetGuildMission replaces both, and the
        /// accessors below return these lists themselves.
        /// </summary>
        private List<MissionInfo> guildMissions = new List<MissionInfo>();
        private List<int> guildClaims = new List<int>();
        public int Day_ActivationPoint { get; set; }
        public int Week_ActivationPoint { get; set; }
        public int _GuildCoins { get; set; }
        public List<int> _GuildMissionClaims()
        {
            return this.guildClaims;
        }
        public List<MissionInfo> _guildMission()
        {
            return this.guildMissions;
        }
        /// <summary>
        /// Maps a fight value to a grade letter using the template's C, B, A and S thresholds. With
        /// thresholds 100, 200, 300 and 400, a value of 250 gives "b", 450 gives "s", and 50, below
        /// C, still gives "c". A null template yields an empty string.
        /// </summary>
        public string GetGrade(int fight, FightGradeTemplate tpl)
        {
            string grade = string.Empty;
            if (tpl != null)
            {
                if (fight >= tpl.nCgrade && fight < tpl.nBgrade) { grade = "c";}
                else if (fight >= tpl.nBgrade && fight < tpl.nAgrade) { grade = "b"; }
                else if (fight >= tpl.nAgrade && fight < tpl.nSgrade) { grade = "a";}
                else if (fight >= tpl.nSgrade) { grade = "s";}
                else { grade = "c"; }
            }

            return grade;
        }
        /// <summary>
        /// Comparison for List.Sort: paths whose system is open come first, then higher star level,
        /// then ascending path id.
        /// </summary>
        public int SortGrowthPathList(GrowthPathTemplate tpl0, GrowthPathTemplate tpl1)
        {
            int result;
            //是否开启
            int i = systemOpenModel.IsSystemOpen(tpl0.nPathSystemID)? 1 : 0;
            int j = systemOpenModel.IsSystemOpen(tpl1.nPathSystemID)? 1 : 0;
            if (i < j)
            {
                result = 1;
            }
            else if (i > j)
            {
                result = -1;
            }
            else
            {
                //按星级排序
                if (tpl0.nStarLevel < tpl1.nStarLevel)
                {
                    result = 1;
                }
                else if (tpl0.nStarLevel > tpl1.nStarLevel)
                {
                    result = -1;
                }
                else
                {
                    //按配置顺序
                    if (tpl0.nPathID < tpl1.nPathID)
                    {
                        result = -1;
                    }
                    else if (tpl0.nPathID > tpl1.nPathID)
                    {
                        result = 1;
                    }
                    else
                    {
                        result = 0;
                    }
                }
            }
            return result;
        }
        private SystemOpenModel systemOpenModel
        {
            get { return ModelLayer.Instance.systemOpenModel; }
        }
        #region 每日任务
        //每日任务列表
        private List<MissionInfo> m_dailys = new List<MissionInfo>();
        /// <summary>
        /// Achievement missions; GetAchieveData filters them by tab type, and the methods below
        /// edit them by mission_id.
        /// </summary>
        private List<MissionInfo> m_achieves = new List<MissionInfo>();
        /// <summary>
        /// Both box lists and both point totals are replaced together by SetDailyActivitation.
        /// </summary>
        private List<int> m_dailyBoxs = new List<int>();
        private List<int> m_weekBoxs = new List<int>();
        public List<MissionInfo> GetDailyMission()
        {
            return m_dailys;
        }
        /// <summary>
        /// Only the first daily mission with this id is marked with status 2; an unknown id changes
        /// nothing.
        /// </summary>
        public void SetDailyMission(int missionid)
        {
            if(m_dailys == null) return;
            for (int i = 0; i < m_dailys.Count; i++)
            {
                if(m_dailys[i].mission_id == missionid)
                {
                    m_dailys[i].status = 2;
                    break;
                }
            }
        }
        public List<int> GetDailyBoxs()
        {
            return m_dailyBoxs;
        }
        public List<int> GetWeekBox()
        {
            return m_weekBoxs;
        }
        /// <summary>
        /// Both overloads store the response's missions list itself, not a copy, then refresh boxes
        /// and points from its activationInfo.
        /// </summary>
        public void SetDailyInfo(C2SGetPeriodMissionListResponse info)
        {
            if (info == null) return;
            m_dailys = info.missions;
            SetDailyActivitation(info.activationInfo);

        }
        public void SetDailyInfo(C2SDailyTaskHubResponse.PeriodMission info)
        {
            if (info == null) return;
            m_dailys = info.missions;
            SetDailyActivitation(info.activationInfo);
        }
        /// <summary>
        /// Callers must pass a non-null info, since its fields are read directly.
        /// </summary>
        public void SetDailyActivitation(MissionActivationInfo info)
        {
            m_dailyBoxs = info.day_boxes;
            m_weekBoxs = info.week_boxes;
            Day_ActivationPoint = info.day_activation;
            Week_ActivationPoint = info.week_activation;
        }
        #endregion
        
        #region 成就
        /// <summary>
        /// 获取成就任务数据
        /// </summary>
        /// <param name="index">任务类型</param>
        /// <returns></returns>
        public List<MissionInfo> GetAchieveData(int index = 1)
        {
            // Builds a new list of the achievements whose table row has m_nTabType equal to index;
            // missions missing from the achievement table are skipped, and null comes back only
            // when no achievement list is stored.
            List<MissionInfo> allAchieveData = new List<MissionInfo>();
            if (m_achieves == null) return null;
            for (int i = 0; i < m_achieves.Count; i++)
            {
                StrucCTblAchievement itemAchieveData = tablemgr.Instance.g_oTblAchievement.Get(m_achieves[i].mission_id);
                if (itemAchieveData == null)
                {
                    continue;
                }
                if (itemAchieveData.m_nTabType == index) allAchieveData.Add(m_achieves[i]);
            }
            return allAchieveData;
        }
        /// <summary>
        /// 添加公会任务数据
        /// </summary>
        /// <param name="info"></param>
        public void AddGuildData(MissionInfo info)
        {
            if (guildMissions == null) return;
            bool exist = false;
            for (int i = 0; i < guildMissions.Count; i++)
            {
                if(guildMissions[i].mission_id == info.mission_id)
                {
                    guildMissions[i] = info;
                    exist = true;
                    break;
                }
            }
            if (!exist) guildMissions.Add(info);
        }
        public void SetGuildData(int missionid)
        {
            if (guildMissions == null) return;
            for (int i = 0; i < guildMissions.Count; i++)
            {
                if (guildMissions[i].mission_id == missionid)
                {
                    guildMissions[i].status = 2;
                    break;
                }
            }
        }
        public void SetAchieveDataStatus(int missionid)
        {
            if (m_achieves == null) return;
            for (int i = 0; i < m_achieves.Count; i++)
            {
                if (m_achieves[i].mission_id == missionid)
                {
                    m_achieves[i].status = 2;
                    break;
                }
            }
        }
        public void SetAchieveInfo(C2SGetAchievementMissionListResponse info)
        {
            if (info == null) return;
            m_achieves= info.missions;
        }
        public void SetAchieveInfo(C2SDailyTaskHubResponse.AchievementMission info)
        {
            if (info == null) return;
            m_achieves = info.missions;
        }

        /// <summary>
        /// The same upsert as AddGuildData, applied to the achievement list.
        /// </summary>
        public void AddAchieve(MissionInfo info)
        {
            if (m_achieves == null) return;
            bool exist = false;
            for (int i = 0; i < m_achieves.Count; i++)
            {
                if (m_achieves[i].mission_id == info.mission_id)
                {
                    m_achieves[i] = info;
                    exist = true;
                    break;
                }
            }
            if (!exist) m_achieves.Add(info);
        }
        /// <summary>
        /// Removes only the first achievement with this id.
        /// </summary>
        public void RemoveAchieve(int missionid)
        {
            if (m_achieves == null) return;
            for (int i = 0; i < m_achieves.Count; i++)
            {
                if(m_achieves[i].mission_id == missionid)
                {
                    m_achieves.RemoveAt(i);
                    break;
                }
            }
        }

        /// <summary>
        /// Collects every activation reward row whose m_nType matches, in the table's enumeration
        /// order.
        /// </summary>
        public List<StrucCTblTaskActivation> GetActivationRewards(int type)
        {
            List<StrucCTblTaskActivation> rewards = new List<StrucCTblTaskActivation> ();
            foreach(var item in tablemgr.Instance.g_oTblTaskActivation.m_hTblTaskActivation)
            {
                if(type == item.Value.m_nType )
                {
                    rewards.Add(item.Value);
                }
            }
            return rewards;
        }
        #endregion
        #region 每日：体力活动
        /// <summary>
        /// 记录活动信息
        /// </summary>
        private List<C2SDailyTaskHubResponse.DailyThew.Item> m_thewList = new List<C2SDailyTaskHubResponse.DailyThew.Item>();
        public void SetThewList(C2SDailyThewActivityInfoResponse info)
        {

        }
        /// <summary>
        /// Copies the item references into the model's own list, so later changes to the message's
        /// list do not reach it.
        /// </summary>
        public void SetThewList(C2SDailyTaskHubResponse.DailyThew info)
        {
            if (info == null) return;
            if(m_thewList == null) m_thewList = new List<C2SDailyTaskHubResponse.DailyThew.Item>();
            m_thewList.Clear();
            for (int i = 0; i < info.item_list.Count; i++)
            {
                m_thewList.Add(info.item_list[i]);
            }
        }
        public List<C2SDailyTaskHubResponse.DailyThew.Item> GetThewList()
        {
            return m_thewList;
        }
        /// <summary>
        /// True when any item with status 0 has the current hour inside its window. start_time and
        /// end_time are divided by 100 to get hours, so 1200 to 1400 matches hours 12, 13 and 14,
        /// including any minute of hour 14.
        /// </summary>
        public Boolean GetDailyRedPoint()
        {
            if (m_thewList == null) return false;
            for (int i = 0; i < m_thewList.Count; i++)
            {
                if(m_thewList[i].status == 0)
                {
                    int curhours = TimeUtil.ConvertIntDateTime(TimeUtil.TimeStamp).Hour;
                    if(curhours >= m_thewList[i].start_time / 100 && curhours <= m_thewList[i].end_time / 100)
                    {
                        return true;
                    }
                }
            }
            return false;
        }
        #endregion

        #region 公会任务
        /// <summary>
        /// Replaces guild missions, coin count and claimed ids from the hub section, again keeping
        /// the message's own lists.
        /// </summary>
        public void SetGuildMission(C2SDailyTaskHubResponse.GuildMission info)
        {
            if(info == null) return;
            guildMissions = info.missions;
            _GuildCoins = info.guild_coin;
            guildClaims = info.done_mission_ids;
        }
        #endregion
    }
}
