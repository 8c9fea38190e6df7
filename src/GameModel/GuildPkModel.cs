/*
 * Holds client-side state for the guild battle (宗门战) preliminaries and the competition hall.
 * GuildPkModel builds its inspire, score-reward and notice data from tablemgr tables in
 * Initialize. It answers time-window questions by packing weekday, hour and minute from MiscData
 * settings and server time into integers that can be compared. It also gates UI entry with prompts
 * broadcast over Global.Messenger. Notice rows become GuildPkNoticeDataConfig objects:
 * CheckNoticeTrigger compares the current minute with a round's open and end times, and a
 * messenger listener supplies their arguments. stGuildPkAddProperty snapshots old scores in
 * InitData so later calls can report gains, and CompetitionModel loads and sorts the competition
 * table on first use.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Tableload;
using GameData;

namespace GameModel
{
    /*
     * 宗门战数据模型
     */
    public class GuildPkModel : ModelData
    {
        /// <summary>
        /// When true, the active, wait-fight and preview window checks in this model all return
        /// true, and the entry checks skip their Closing and Previewing refusals;
        /// IsInGuildPrelimActiveDay does not look at it.
        /// </summary>
        public bool m_bSkipTimeLimit = false;
        /// <summary>
        /// When true, CheckNoticeCommon in GuildPkNoticeDataConfig compares against the device's
        /// local clock (DateTime.Now) and drops the weekday test, instead of using server time on
        /// the configured weekday.
        /// </summary>
        public bool m_bTestNoticeFromClient = false;
        public int m_guild_battle_inspire_times;     //宗门战内的鼓舞次数
        public int m_guild_battle_pk_times;          //宗门战内的挑战次数
        /// <summary>
        /// Static and a struct, so one copy is shared by all instances, and its Get...AddValue
        /// calls update this stored field in place; Clear resets it to all zeros.
        /// </summary>
        public static stGuildPkAddProperty PkAddProperty = stGuildPkAddProperty.Clear;

        /// <summary>
        /// Inspire rows keyed by the source table's own key, each holding its parsed consume and
        /// reward item lists; filled by ParseInspireData.
        /// </summary>
        public Dictionary<int, GuildPkInspireConfig> m_dicInspireData;
        /// <summary>
        /// Per attribute ID, the limit from the first inspire row seen for that attribute; read
        /// through GetAttrMaxValueLimit.
        /// </summary>
        public Dictionary<int, int> m_dicAttrValueMax;
        /// <summary>
        /// Notice configs grouped by battle round type; filled by ParseGuildPkNoticeData, with
        /// arguments added later by OnRecivePkNoticeData.
        /// </summary>
        public Dictionary<EnGuildPkType, List<GuildPkNoticeDataConfig>> m_dicNoticeData;

        private ItemShowDefine m_inspireConsume;
        /// <summary>
        /// Replaced wholesale through the InspireAttrInfo setter and reset to null by Clear.
        /// </summary>
        private List<protocol.InspireAttrInfo> m_inspireAttrInfo = null;            //服务器上返回的鼓舞数据
        private List<GuildPkScoreReward> m_listReward;
        public ItemShowDefine Inspire_Consume
        {
            // Caches the first consume item of the first inspire entry the dictionary enumerates.
            // Only that one entry is examined. If its consume list is empty, the getter logs and
            // returns null without caching, so the next read tries again. Needs m_dicInspireData
            // filled by Initialize.
            get
            {
                if (m_inspireConsume != null)
                    return m_inspireConsume;

                foreach (KeyValuePair<int, GuildPkInspireConfig> kvp in m_dicInspireData)
                {
                    if (kvp.Value.consumeList.Count>0)
                    {
                        m_inspireConsume = kvp.Value.consumeList[0];
                        break;
                    }

                    LSLog.Log(LSLogTag.DataTable, "consumeList in GuildPkInspireConfig is no data !");
                    break;
                }

                return m_inspireConsume;
            }
        }
        public List<protocol.InspireAttrInfo> InspireAttrInfo
        {
            get { return m_inspireAttrInfo; }
            set { m_inspireAttrInfo = value;}
        }
        /// <summary>
        /// Score reward brackets as left by ParseGuildPkScoreReward, already reversed.
        /// </summary>
        public List<GuildPkScoreReward> _listReward
        {
            get{return m_listReward;}
        }
        /// <summary>
        /// Which guild battle screen is current; Clear resets it to the main screen.
        /// </summary>
        public EnGuildPk_UiType m_eUiType = EnGuildPk_UiType.EUT_GuildPk_Main;
        /// <summary>
        /// Reported by IsInitSetverData; this class only ever sets it to false.
        /// </summary>
        public bool m_bInitServerData = false;
		public GuildPkModel()
		{
            m_bInitServerData = false;
		}

		//实现接口ModelData.Initialize
		public override bool Initialize()
		{
            // The listener registered here must be removed in Finalized with the same message ID
            // and signature. The parse calls below need the collections created first.
            // ParseInspireData and ParseGuildPkNoticeData set their source tables to null when
            // done, so Initialize is meant to run once per load.
            Global.Messenger.AddListener<EnGuildPkType, EnGuildPkNoticeType, object[]>(DgMsgID.DGGUILD_RECIVE_PKNOTICE_DATA, OnRecivePkNoticeData);
            m_dicInspireData = new Dictionary<int, GuildPkInspireConfig>();
            m_dicAttrValueMax = new Dictionary<int, int>();
            m_listReward = new List<GuildPkScoreReward>();
            m_dicNoticeData = new Dictionary<EnGuildPkType, List<GuildPkNoticeDataConfig>>();

            ParseInspireData();
            ParseGuildPkScoreReward();
            ParseGuildPkNoticeData();
			return true;
		}

        public override void Finalized()
        {
            base.Finalized();
            Global.Messenger.RemoveListener<EnGuildPkType, EnGuildPkNoticeType, object[]>(DgMsgID.DGGUILD_RECIVE_PKNOTICE_DATA, OnRecivePkNoticeData);
        }

		public override void Clear()
		{
            // Resets only per-battle counters, server inspire data, the shared PkAddProperty and
            // the UI type; configuration dictionaries and m_bInitServerData are left as they are.
            m_guild_battle_inspire_times = 0;
            m_guild_battle_pk_times = 0;
            PkAddProperty = stGuildPkAddProperty.Clear;
            m_inspireAttrInfo = null;
            m_eUiType = EnGuildPk_UiType.EUT_GuildPk_Main;
		}

        public bool IsInitSetverData()
        {
            return m_bInitServerData;
        }

        /// <summary>
        /// 玩家角色是否能打开宗门预赛界面
        /// </summary>
        public bool CanOpenGuildPrelimOk(bool showResNotice = true)
        {
            // Only the system-open flag is checked here: no time window and no guild membership.
            if (!systemData.IsSystemOpen((int)ENSystemID.GuildPk))
            {
                if (showResNotice)
                    systemData.SystemNotOpenShow(ENSystemID.GuildPk);
                return false;
            }

            return true;
        }

        /// <summary>
        /// 当前是否能参加宗门预赛的报名
        /// </summary>
        public bool CanJoinInGuildPrelim(bool showResNotice = true)
        {
            if (!systemData.IsSystemOpen((int)ENSystemID.GuildPk))
            {
                if (showResNotice)
                    systemData.SystemNotOpenShow(ENSystemID.GuildPk);
                return false;
            }

            // Refusals run in this order. First, system not open. Next, unless time limits are
            // skipped, the Closing or Previewing state. Last, only while Opening, no guild or a
            // guild level below the MiscData minimum. Prompts show only when showResNotice is
            // true. With m_bSkipTimeLimit set the state is always Opening, because
            // IsInGuildPrelimActiveTime returns true first, so the guild checks still apply.
            EnGuildPk_TimeState state = GetGuildPrelim_TimeState();
            if(!m_bSkipTimeLimit)
            {
                if (state == EnGuildPk_TimeState.ETS_Closing)
                {
                    if(showResNotice)
                        Global.Messenger.Broadcast<string, object>(DgMsgID.DGGUI_OPEN_LINKTIP, "UGUI_Prompt_TipsCtrl", PromptData.GetPrompt("GuildPk_IsNotOpen"));
                    return false;
                }

                if (state == EnGuildPk_TimeState.ETS_Previewing)
                {
                    if (showResNotice)
                        Global.Messenger.Broadcast<string, object>(DgMsgID.DGGUI_OPEN_LINKTIP, "UGUI_Prompt_TipsCtrl", PromptData.GetPrompt("GuildPk_IsEnd"));
                    return false;
                }
            }
            
            if (state == EnGuildPk_TimeState.ETS_Opening)
            {
                if (!GuildMyModelData.bHasGuild)
                {
                    if (showResNotice)
                        Global.Messenger.Broadcast<string, object>(DgMsgID.DGGUI_OPEN_LINKTIP, "UGUI_Prompt_TipsCtrl", PromptData.GetPrompt("NoGuild"));
                    return false;
                }

                if (guildMyModelData._DetailInfo.nLevel < miscData._nGuildPrelim_NeedGuildLevel)
                {
                    if (showResNotice)
                        Global.Messenger.Broadcast<string, object>(DgMsgID.DGGUI_OPEN_LINKTIP, "UGUI_Prompt_TipsCtrl", string.Format(PromptData.GetPrompt("GuildPk_GuildLevelLimit"), miscData._nGuildPrelim_NeedGuildLevel));
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// 当前是否能参加宗门预赛正式开启前的准备
        /// </summary>
        public bool CanEnterPrelimPrepare(bool showResNotice = true)
        {
            if (!systemData.IsSystemOpen((int)ENSystemID.GuildPk))
            {
                if (showResNotice)
                    systemData.SystemNotOpenShow(ENSystemID.GuildPk);
                return false;
            }

            // Unlike CanJoinInGuildPrelim, the Previewing state is allowed here, and the guild and
            // level checks run only while Opening, so a player with no guild passes during the
            // preview.
            EnGuildPk_TimeState state = GetGuildPrelim_TimeState();
            if (!m_bSkipTimeLimit)
            {
                if (state == EnGuildPk_TimeState.ETS_Closing)
                {
                    if (showResNotice)
                        Global.Messenger.Broadcast<string, object>(DgMsgID.DGGUI_OPEN_LINKTIP, "UGUI_Prompt_TipsCtrl", PromptData.GetPrompt("GuildPk_IsNotOpen"));
                    return false;
                }
            }
            if (state == EnGuildPk_TimeState.ETS_Opening)
            {
                if (!GuildMyModelData.bHasGuild)
                {
                    if (showResNotice)
                        Global.Messenger.Broadcast<string, object>(DgMsgID.DGGUI_OPEN_LINKTIP, "UGUI_Prompt_TipsCtrl", PromptData.GetPrompt("NoGuild"));
                    return false;
                }

                if (guildMyModelData._DetailInfo.nLevel < miscData._nGuildPrelim_NeedGuildLevel)
                {
                    if (showResNotice)
                        Global.Messenger.Broadcast<string, object>(DgMsgID.DGGUI_OPEN_LINKTIP, "UGUI_Prompt_TipsCtrl", string.Format(PromptData.GetPrompt("GuildPk_GuildLevelLimit"), miscData._nGuildPrelim_NeedGuildLevel));
                    return false;
                }
            }
            return true;
        }
        
        /// <summary>
        ///  获取宗门预赛赛事的状态
        /// </summary>
        public EnGuildPk_TimeState GetGuildPrelim_TimeState()
        {
            // Active is tested before preview, so when both windows cover the current moment the
            // state is Opening. With m_bSkipTimeLimit both tests return true, which also gives
            // Opening.
            EnGuildPk_TimeState state = EnGuildPk_TimeState.ETS_Closing;
            if (IsInGuildPrelimActiveTime())
            {
                state = EnGuildPk_TimeState.ETS_Opening;
            }
            else if (IsInGuildPrelimPreviewTime())
            {
                state = EnGuildPk_TimeState.ETS_Previewing;
            }
            else
            {
                state = EnGuildPk_TimeState.ETS_Closing;
            }
            return state;
        }

        /// <summary>
        ///  获取宗门预赛赛活动时间字符串
        /// </summary>
        public string GetGuildPrelim_ActiveTimeStr()
        {
            string sAllTimeStr = string.Empty;

            /* OpenTime EndTime 插入 : 符号 */
            string sOpenTime = miscData._sGuildPrelim_OpenTime;
            // Insert at index 2 turns a four-digit HHMM value such as "2000" into "20:00"; a
            // configured value shorter than two characters makes Insert throw.
            sOpenTime = sOpenTime.Insert(2, ":");
            string sEndTime = miscData._sGuildPrelim_EndTime;
            sEndTime = sEndTime.Insert(2, ":");

            string sWeekStr = PromptData.GetDayOfWeekPrompt(miscData._GuildPrelimOpenWeekLimit);
            // The weekday text, opening time and closing time are passed as format arguments 0, 1
            // and 2.
            sAllTimeStr = string.Format(PromptData.GetPrompt("OpenWeekAndClock"), sWeekStr, sOpenTime, sEndTime);
            return sAllTimeStr;
        }

        /// <summary>
        /// Same as GetGuildPrelim_ActiveTimeStr but formatted with the OpenWeekAndClockSimple
        /// prompt.
        /// </summary>
        public string GetGuildPrelim_ActiveTimeStr_Simple()
        {
            string sAllTimeStr = string.Empty;

            /* OpenTime EndTime 插入 : 符号 */
            string sOpenTime = miscData._sGuildPrelim_OpenTime;
            sOpenTime = sOpenTime.Insert(2, ":");
            string sEndTime = miscData._sGuildPrelim_EndTime;
            sEndTime = sEndTime.Insert(2, ":");

            string sWeekStr = PromptData.GetDayOfWeekPrompt(miscData._GuildPrelimOpenWeekLimit);
            sAllTimeStr = string.Format(PromptData.GetPrompt("OpenWeekAndClockSimple"), sWeekStr, sOpenTime, sEndTime);
            return sAllTimeStr;
        }

        /// <summary>
		/// 返回一个时间值是否在更，开启时间、结束时间范围内
		/// 开启数据格式 OpenTime = HH:MM
		/// 结束时间格式 EndTime = HH:MM
		/// </summary>
		public bool IsInGuildPrelimActiveTime()
        {
            // Start and end share the open weekday, so the window lies within one day, from the
            // open time up to but not including the end time.
            if (m_bSkipTimeLimit)
                return true;

            int startWeek = miscData._GuildPrelimOpenWeekLimit;
            string startTime = miscData._sGuildPrelim_OpenTime;

            int endWeek = miscData._GuildPrelimOpenWeekLimit;
            string endTime = miscData._sGuildPrelim_EndTime;
            return IsInStartToEndTimeRange(startWeek, startTime, endWeek, endTime);
        }

        /// <summary>
        /// 是否在宗门活动开启的那天
        /// </summary>
        public bool IsInGuildPrelimActiveDay()
        {
            // Compares only the server weekday with the configured open weekday.
            if (TimeUtil.GetServerWeekNow() != miscData._GuildPrelimOpenWeekLimit)
                return false;

            return true;
        }

		/// <summary>
		/// 返回当前时刻是否在宗门预赛比赛前的准备阶段，及预览结束到比赛开始前
		/// </summary>
		public bool IsInGuildPrelim_WaitFightTime()
		{
            if (m_bSkipTimeLimit)
                return true;

            // The window runs from the open time up to the match open time on the open weekday,
            // with the end minute excluded.
            int startWeek = miscData._GuildPrelimOpenWeekLimit;
            string startTime = miscData._sGuildPrelim_OpenTime;

            int endWeek = miscData._GuildPrelimOpenWeekLimit;
            string endTime = miscData._sGuildPrelim_MatchOpenTime;
            return IsInStartToEndTimeRange(startWeek, startTime, endWeek, endTime);
        }

        /// <summary>
        /// 返回当前时刻是否在宗门预赛比赛预览时间准备阶段
        /// </summary>
        public bool IsInGuildPrelimPreviewTime()
        {
            if (m_bSkipTimeLimit)
                return true;

            // The preview starts at midnight ("0000") of the open weekday and may end on another
            // weekday; when that weekday is numerically smaller, IsInStartToEndTimeRange treats it
            // as next week.
            int startWeek = miscData._GuildPrelimOpenWeekLimit;
            string startTime = "0000";

            int endWeek = miscData._GuildPrelim_PreviewEndWeekLimit;
            string endTime = miscData._sGuildPrelim_PreviewEndTime;
            return IsInStartToEndTimeRange(startWeek, startTime, endWeek, endTime);
        }

        /// <summary>
        /// 时间范围解算
        /// </summary>
        public bool IsInStartToEndTimeRange(int startWeek, string startTime, int endWeek, string endTime)
        {
            // Both times must be plain integers in HHMM form; an unparsable string makes the range
            // test return false rather than throw.
            int startValue = 0;
            int endValue = 0;
            if (!int.TryParse(startTime, out startValue) || !int.TryParse(endTime, out endValue))
            {
                return false;
            }

            DateTime server_now = TimeUtil.ServerNow;
            int _week_Now = TimeUtil.GetServerWeekNow();
            // Values are packed as week*10000 + hour*100 + minute so they compare in time order
            // within a week. Example: weekday 6 at 20:45 gives 62045, and a window from 6/"2000"
            // to 6/"2130" spans 62000 up to 62130, so the moment is inside. At exactly 21:30 it is
            // outside, because the end is exclusive.
            int _nowValue = _week_Now * 10000 + server_now.Hour * 100 + server_now.Minute;

            int _startTimeValue = startWeek * 10000 + startValue;
            if (startWeek <= endWeek)
            {
                int _endTimeValue = endWeek * 10000 + endValue;
                if (_nowValue >= _startTimeValue && _nowValue < _endTimeValue)
                {
                    return true;
                }
            }
            else
            {
                // When the start weekday is after the end weekday, the end is pushed a week ahead.
                // A current value before the start is pushed a week ahead too.
                int _endTimeValue = (endWeek + 7) * 10000 + endValue;
                // Example: start 6/"2200" and end 1/"0100" give 62200 to 80100; at weekday 1,
                // 00:30, the value 10030 is below the start, becomes 80030 and falls inside.
                if (_nowValue < _startTimeValue)
                    _nowValue += 7 * 10000;
                if (_nowValue >= _startTimeValue && _nowValue < _endTimeValue)
                {
                    return true;
                }
            }
            return false;
        }

        public bool CheckRedNotice()
        {
            return false;
        }

        public void ParseGuildPkScoreReward()
        {
            m_listReward.Clear();
            // Each row gives one bracket with its reward string and minimum score, in the
            // dictionary's enumeration order; max_score is derived in the loop below.
            Dictionary<int, StrucCTblGuildPkScoreReward>.Enumerator enumerator = tablemgr.Instance.g_oTblGuildPkScoreReward.m_hTblGuildPkScoreReward.GetEnumerator();
            while(enumerator.MoveNext())
            {
                GuildPkScoreReward reward = new GuildPkScoreReward();
                reward.strReward = enumerator.Current.Value.m_strReward;
                reward.min_score = enumerator.Current.Value.m_nScore;

                m_listReward.Add(reward);

            }

            // Each row's max_score is taken from the next row's min_score as the rows are
            // enumerated. For min scores 0,100,200,300 this sets max scores 99,199,299 and leaves
            // the last row unset. The list is then reversed, so the last enumerated row comes
            // first.
            int count = m_listReward.Count;
            for (int i = 0; i < count; i++)
            {
                if (i == count- 1)
                {
                    break;
                }
                else if (i<count-1) 
                {
                    m_listReward[i].max_score = m_listReward[i + 1].min_score-1;
                }
                else
                {
                    m_listReward[i].max_score = 0;
                }
            }
            m_listReward.Reverse();
        }

        /// <summary>
        /// 解析鼓舞需要的配置数据
        /// </summary>
        public void ParseInspireData()
        {
            // Both dictionaries are cleared first, but the source table reference is set to null
            // at the end, so a second call finds no table to read; Initialize is the caller here.
            m_dicAttrValueMax.Clear();
            m_dicInspireData.Clear();
            Dictionary<int, StrucCTblGuildPkInspire>.Enumerator itInspire = tablemgr.Instance.g_oTblGuildPkInspire.m_hTblGuildPkInspire.GetEnumerator();
            while (itInspire.MoveNext())
            {
                GuildPkInspireConfig inspireConfig = new GuildPkInspireConfig();
                int attrID = itInspire.Current.Key;
                string strConsume = itInspire.Current.Value.m_strConsume;

                // An attribute can appear in several rows; only the first row's m_nLimit is kept
                // for it.
                if(!m_dicAttrValueMax.ContainsKey(itInspire.Current.Value.m_nAttrID))
                    m_dicAttrValueMax.Add(itInspire.Current.Value.m_nAttrID, itInspire.Current.Value.m_nLimit);

                List<ItemShowDefine> consumeList = new List<ItemShowDefine>();
                // Consume and reward strings hold item entries separated by '|'. An empty string
                // or "0" means no items and gives an empty list, not null. For example, "a|b"
                // passes two entries to ItemShowDefine.AddData.
                if (!string.IsNullOrEmpty(strConsume) && strConsume != "0")
                {
                    string[] szArray = strConsume.Split('|');
                    ItemShowDefine tmpConsumeItemData = null;
                    for (int i = 0; i < szArray.Length; i++)
                    {
                        ItemShowDefine.AddData(szArray[i], out tmpConsumeItemData);
                        consumeList.Add(tmpConsumeItemData);
                    }
                }

                string strReward = itInspire.Current.Value.m_strReward;
                List<ItemShowDefine> getList = new List<ItemShowDefine>();
                if (!string.IsNullOrEmpty(strReward) && strReward != "0")
                {
                    string[] szArray = strReward.Split('|');
                    ItemShowDefine tmpGetItemData = null;
                    for (int i = 0; i < szArray.Length; i++)
                    {
                        ItemShowDefine.AddData(szArray[i], out tmpGetItemData);
                        getList.Add(tmpGetItemData);
                    }
                }

                inspireConfig.consumeList = consumeList;
                inspireConfig.getList = getList;
                // Add throws on a duplicate key, but the keys come from the source dictionary, so
                // they are already unique.
                m_dicInspireData.Add(attrID, inspireConfig);
            }
            tablemgr.Instance.g_oTblGuildPkInspire = null;
        }

        /// <summary>
        /// 解析预赛公告所需要的数据
        /// </summary>
        public void ParseGuildPkNoticeData()
        {
            // Each table key is a battle round type mapped to a list of notice rows; the first
            // entry of each new key starts a fresh list in m_dicNoticeData, which later rows of
            // that key fill.
            m_dicNoticeData.Clear();
            List<GuildPkNoticeDataConfig> noticeList = null;
            EnGuildPkType lastPkType = EnGuildPkType.PT_None;
            Dictionary<int, List<StrucCTblGuildPkNotice>>.Enumerator it = tablemgr.Instance.g_oTblGuildPkNotice.m_hTblGuildPkNotice.GetEnumerator();
            while (it.MoveNext())
            {
                EnGuildPkType pkType = (EnGuildPkType)it.Current.Key;
                if (lastPkType != pkType)
                {
                    lastPkType = pkType;
                    noticeList = new List<GuildPkNoticeDataConfig>();
                    m_dicNoticeData.Add(pkType, noticeList);
                }

                List<StrucCTblGuildPkNotice> listDatas = it.Current.Value;
                for (int i = 0; i < listDatas.Count; i++)
                {
                    GuildPkNoticeDataConfig noticeData = new GuildPkNoticeDataConfig();
                    StrucCTblGuildPkNotice baseData = listDatas[i];
                    noticeData.pkType = lastPkType;
                    noticeData.noticeType = (EnGuildPkNoticeType)baseData.m_nNoticeType;
                    // int.Parse throws if the time point text is not an integer. CheckNoticeCommon
                    // reads it as an hour, minutes before the open, or minutes after the end,
                    // depending on the notice type.
                    noticeData.timePoint = int.Parse(baseData.m_strTimePoint);
                    noticeData.baseInfo = baseData.m_strInfo;
                    // The final content starts as the raw text; WaitForDataSuccess also resets it
                    // to the raw text.
                    noticeData.finalNoticeContent = noticeData.baseInfo;
                    noticeList.Add(noticeData);
                }
            }

            // Releasing the table reference means this parse runs only once per load.
            tablemgr.Instance.g_oTblGuildPkNotice = null;
        }

        public List<GuildPkNoticeDataConfig> GetGuildPkNoticeList(EnGuildPkType pkType)
        {
            if (m_dicNoticeData.ContainsKey(pkType))
            {
                return m_dicNoticeData[pkType];
            }
            return null;
        }

        /// <summary>
        /// Returns the first notice of the given type in the round's list, or null when the round
        /// or the type is missing.
        /// </summary>
        public GuildPkNoticeDataConfig GetGuildPkNoticeList(EnGuildPkType pkType, EnGuildPkNoticeType type)
        {
            List<GuildPkNoticeDataConfig> noticeList = GetGuildPkNoticeList(pkType);
            if (noticeList != null)
            {
                foreach (GuildPkNoticeDataConfig data in noticeList)
                {
                    if (data.noticeType == type)
                        return data;
                }
            }
            return null;
        }

        /// <summary>
        /// Handler for DGGUILD_RECIVE_PKNOTICE_DATA: stores the arguments on the matching notice
        /// config; messages for an unknown round or type are ignored.
        /// </summary>
        private void OnRecivePkNoticeData(EnGuildPkType pkT, EnGuildPkNoticeType noticeT, object[] args)
        {
            GuildPkNoticeDataConfig data = GetGuildPkNoticeList(pkT, noticeT);
            if (data != null)
            {
                data.Args = args;
            }
        }

        /// <summary>
        /// Returns 0 for an attribute ID with no inspire row.
        /// </summary>
        public int GetAttrMaxValueLimit(int attrId)
        {
            int retValue = 0;
            if (m_dicAttrValueMax.TryGetValue(attrId, out retValue))
                return retValue;
            return 0;
        }

        public void OpenGuildPanel()
        {
            if (!systemData.IsSystemOpen((int)ENSystemID.GuildPk)) 
            {
                systemData.SystemNotOpenShow(ENSystemID.GuildPk);
                return;
            }

            // In the preview or active window, the request for guild battle base info is
            // broadcast; otherwise the regular guild panel is opened. With m_bSkipTimeLimit the
            // first branch is always taken.
            if (IsInGuildPrelimPreviewTime() || IsInGuildPrelimActiveTime())
            {
                Global.Messenger.Broadcast(DgMsgID.DGGUILD_REQ_PK_BASEINFO);
            }
            else
            {
                Global.Messenger.Broadcast(DgMsgID.DGGUILD_OPEN_GUILD_PANEL);
            }
        }

        /// <summary>
        /// Resolved through ModelLayer on every access, so it reflects the current guild model
        /// instance.
        /// </summary>
        private GuildMyModelData guildMyModelData
        {
            get { return ModelLayer.Instance.guildMyModel; }
        }

        private MiscData miscData
        {
            get { return DataLayer.Instance.miscData; }
        }

        /// <summary>
        /// 获取系统开启数据
        /// </summary>
        private SystemOpenModel systemData
        {
            get { return ModelLayer.Instance.systemOpenModel; }
        }
    }

    /// <summary>
    /// One parsed inspire row: items consumed and items gained; after ParseInspireData both lists
    /// are empty rather than null when the row has none.
    /// </summary>
    public class GuildPkInspireConfig
    {
        public List<ItemShowDefine> consumeList;
        public List<ItemShowDefine> getList;
    }

    /// <summary>
    /// 公告数据基类
    /// </summary>
    public class PkNoticeBase
    {
        public int timePoint;               //公告触发时间
        public string baseInfo;             //原始报文
        public bool active = false;         //是否激活线
        public bool isNoticed = false;      //是否被公告过

        /// <summary>
        /// The base returns false; GuildPkNoticeDataConfig overrides it to dispatch on the round
        /// type.
        /// </summary>
        public virtual bool CheckNoticeTrigger()
        {
            /* 在继承的类中实现 */
            return false;
        }
    }

    /// <summary>
    /// 宗门预赛的公告内容
    /// </summary>
    public class GuildPkNoticeDataConfig : PkNoticeBase
    {
        public EnGuildPkType pkType;                    //寓所类型
        public EnGuildPkNoticeType noticeType;          //公告报文的类型
        public string finalNoticeContent;               //经过替换参数的报文
        private object[] args = null;                   //用来替换报文中的字符串
        /// <summary>
        /// Write-only; OnRecivePkNoticeData is its caller in this code.
        /// </summary>
        public object[] Args { set { args = value; } }

        /// <summary>
        /// Resets finalNoticeContent to the raw text and always reports success.
        /// </summary>
        public bool WaitForDataSuccess()
        {
            finalNoticeContent = baseInfo;
            return true;
        }

        /// <summary>
        /// Each round type supplies its own weekday and open/end times from MiscData; any other
        /// type, such as PT_None, gives false.
        /// </summary>
        public override bool CheckNoticeTrigger()
        {
            bool canNotice = false;
            switch (pkType)
            {
                case EnGuildPkType.PT_Prelim:
                    canNotice = CheckNotice_Prelim();
                    break;
                case EnGuildPkType.PT_Eight:
                    canNotice = CheckNotice_Promotion_Eight();
                    break;
                case EnGuildPkType.PT_Four:
                    canNotice = CheckNotice_Promotion_Four();
                    break;
                case EnGuildPkType.PT_Final:
                    canNotice = CheckNotice_Promotion_Final();
                    break;
            }
            return canNotice;
        }

        /// <summary>
        /// 检测公告触发的通用方法
        /// </summary>
        private bool CheckNoticeCommon(int openWeek, string openTime, string endTime)
        {
            DateTime serverNow = TimeUtil.ServerNow;
            // Minutes since midnight on the device clock, used only when m_bTestNoticeFromClient
            // is set.
            int hearby = DateTime.Now.Hour * 60 + DateTime.Now.Minute;
            
            // Both times must be at least four characters in HHMM form; shorter or non-numeric
            // values return false before active is reset.
            if (openTime.Length < 4 || endTime.Length < 4)
            {
                return false;
            }
            int hour = 0;
            int min = 0;
            int endhour = 0;
            int endmin = 0;
            if(!(int.TryParse(openTime.Substring(0, 2), out hour) && int.TryParse(openTime.Substring(2, 2), out min) &&
                int.TryParse(endTime.Substring(0, 2), out endhour) && int.TryParse(endTime.Substring(2, 2), out endmin)))
            {
                return false;
            }

            // All comparisons are in minutes since midnight. Example: open "2000" and end "2130"
            // give 1200 and 1290.
            long now = serverNow.Hour * 60 + serverNow.Minute;
            long OpenTimeValue = hour * 60 + min;
            long EndTimeValue = endhour * 60 + endmin;
            active = false;
            // Every case except NT_During matches a single minute; outside test mode, each case
            // also requires the server weekday to equal openWeek.
            switch (noticeType)
            {
                //显示整点报时时间点
                case EnGuildPkNoticeType.NT_SingleHour:
                    //首先需要配置好具体的整点数值
                    if (guildPkData.m_bTestNoticeFromClient)
                    {
                        if (hearby == timePoint * 60)
                            active = true;
                    }
                    else
                    {
                        // Here timePoint is an hour: timePoint 21 matches now = 1260, that is
                        // 21:00.
                        if (TimeUtil.GetServerWeekNow() == openWeek && now == timePoint * 60)
                        {
                            active = true;
                        }
                    }
                    break;

                //显示比赛开始前一刻现
                case EnGuildPkNoticeType.NT_Befor:
                    if (guildPkData.m_bTestNoticeFromClient)
                    {
                        if ((hearby + timePoint == OpenTimeValue))
                            active = true;
                    }
                    else
                    {
                        // Fires timePoint minutes before the open: with open 1200 and timePoint
                        // 10, it matches at now = 1190 (19:50).
                        if (TimeUtil.GetServerWeekNow() == openWeek && now + timePoint == OpenTimeValue)
                        {
                            active = true;
                        }
                    }
                    break;

                //显示比赛开始时间点
                case EnGuildPkNoticeType.NT_Start:
                    if (guildPkData.m_bTestNoticeFromClient)
                    {
                        if (hearby == OpenTimeValue)
                            active = true;
                    }
                    else
                    {
                        if (TimeUtil.GetServerWeekNow() == openWeek && now == OpenTimeValue)
                        {
                            active = true;
                        }
                    }
                    break;

                //显示比赛的进行时暂定为5分钟
                case EnGuildPkNoticeType.NT_During:
                    if (guildPkData.m_bTestNoticeFromClient)
                    {
                        if (hearby >= OpenTimeValue - 5 && !(hearby > EndTimeValue + 5))
                            active = true;
                    }
                    else
                    {
                        // An inclusive range from five minutes before the open to five minutes
                        // after the end: with 1200 and 1290, active from 1195 through 1295.
                        if (TimeUtil.GetServerWeekNow() == openWeek && now >= OpenTimeValue - 5 && !(now > EndTimeValue + 5))
                        {
                            active = true;
                        }
                    }
                    break;

                //显示比赛结束时间点
                case EnGuildPkNoticeType.NT_End:
                    if (guildPkData.m_bTestNoticeFromClient)
                    {
                        if (hearby == EndTimeValue)
                            active = true;
                    }
                    else
                    {
                        if (TimeUtil.GetServerWeekNow() == openWeek && now == EndTimeValue)
                        {
                            active = true;
                        }
                    }
                    break;

                //显示比赛结束后公要
                case EnGuildPkNoticeType.NT_After:
                    if (guildPkData.m_bTestNoticeFromClient)
                    {
                        if (hearby == EndTimeValue + timePoint)
                            active = true;
                    }
                    else
                    {
                        // Fires timePoint minutes after the end: with end 1290 and timePoint 15,
                        // at 1305 (21:45).
                        if (TimeUtil.GetServerWeekNow() == openWeek && now == EndTimeValue + timePoint)
                        {
                            active = true;
                        }
                    }
                    break;
            }
            return active;
        }

        private bool CheckNotice_Prelim()
        {
            return CheckNoticeCommon(miscData._GuildPrelimOpenWeekLimit, miscData._sGuildPrelim_OpenTime, miscData._sGuildPrelim_EndTime);
        }

        private bool CheckNotice_Promotion_Eight()
        {
            return CheckNoticeCommon(miscData._nGuildPromotion_OpenWeekLimit, miscData._sGuildPromotion_Eight_OpenTimeLimit, miscData._sGuildPromotion_Eight_EndTimeLimit);
        }

        private bool CheckNotice_Promotion_Four()
        {
            return CheckNoticeCommon(miscData._nGuildPromotion_OpenWeekLimit, miscData._sGuildPromotion_Four_OpenTimeLimit, miscData._sGuildPromotion_Four_EndTimeLimit);
        }

        private bool CheckNotice_Promotion_Final()
        {
            return CheckNoticeCommon(miscData._nGuildPromotion_OpenWeekLimit, miscData._sGuildPromotion_Final_OpenTimeLimit, miscData._sGuildPromotion_Final_EndTimeLimit);
        }

        private MiscData miscData
        {
            get { return DataLayer.Instance.miscData; }
        }

        private GuildPkModel guildPkData
        {
            get { return ModelLayer.Instance.guildPkModel; }
        }
    }

    /*
     * 宗门战添加的属性
     */
    public struct stGuildPkAddProperty
    {
        /// <summary>
        /// Gains computed since the last InitData; each is overwritten by its own Get...AddValue
        /// call.
        /// </summary>
        private int myPkScoreAdd;
        private int guildCoinAdd;
        private int guildPkScoreAdd;
        private int guildPkRankAdd;

        /// <summary>
        /// Baseline values captured by InitData and compared against by the Get...AddValue methods.
        /// </summary>
        private int old_MyPkScore;
        private int old_GuildCoin;
        private int old_GuildPkScore;
        private int old_GuildRank;
      
        /// <summary>
        /// Returns a fresh all-zero value; GuildPkModel.Clear assigns it to PkAddProperty.
        /// </summary>
        public static stGuildPkAddProperty Clear
        {
            get
            {
                stGuildPkAddProperty data;
                data.myPkScoreAdd = 0;
                data.guildCoinAdd = 0;
                data.guildPkScoreAdd = 0;
                data.guildPkRankAdd = 0;// 0表示未参加级别赛 负数表示获得了降级 整数为晋级

                data.old_MyPkScore = 0;
                data.old_GuildCoin = 0;
                data.old_GuildPkScore = 0;
                data.old_GuildRank = 0;

                return data;
            }
        }

        public void InitData()
        {
            old_MyPkScore = guildMyModel.GetMyMemberData().nGuild_battle_score;
            old_GuildCoin = playerData.GetPlayerAttrInt(PlayerAttrID.PLAYTB_GUILDCOIN);
            old_GuildPkScore = guildMyModel._DetailInfo.nPkScore;
            // A rank of zero or less is stored as 0.
            old_GuildRank = GuildListModelData.g_MyGuildPk_Rank > 0 ? GuildListModelData.g_MyGuildPk_Rank : 0;

            myPkScoreAdd = 0;
            guildCoinAdd = 0;
            guildPkScoreAdd = 0;
            guildPkRankAdd = 0;
        }

        public int GetMyPkScoreAddValue(int newValue)
        {
            // Negative differences clamp to 0: with baseline 100, a new value of 80 gives 0 and a
            // new value of 130 gives 30.
            return myPkScoreAdd = (newValue - old_MyPkScore) < 0 ? 0 : (newValue - old_MyPkScore);
        }

        public int GetGuildCoinAddValue(int newValue)
        {
            return guildCoinAdd = (newValue - old_GuildCoin) < 0 ? 0 : (newValue - old_GuildCoin);
        }

        public int GetGuildPkScoreAddValue(int newValue)
        {
            return guildPkScoreAdd = (newValue - old_GuildPkScore) < 0 ? 0 : (newValue - old_GuildPkScore);
        }

        public int GetGuildPkRankAddValue(int newValue)
        {
            // Returns the size of the rank change in either direction: baseline 5 and new 3 give
            // 2, and so do baseline 3 and new 5.
            return guildPkRankAdd = (newValue - old_GuildRank) < 0 ? (old_GuildRank - newValue) : (newValue-old_GuildRank);

        }

        private PlayerModel playerData
        {
            get { return ModelLayer.Instance.playerModel; }
        }

        private GuildMyModelData guildMyModel
        {
            get { return ModelLayer.Instance.guildMyModel; }
        }

    }

    /// <summary>
    /// 竞技大厅数据模型 
    /// </summary>
    public class CompetitionModel : ModelData
    {
        /// <summary>
        /// Null until the first GetCompetitionConfigData call builds it.
        /// </summary>
        private List<CompetitionConfigData> competitionDataList = null;

        /// <summary>
        /// Builds the list on first use; the source table is released afterwards, so later calls
        /// reuse the built list.
        /// </summary>
        public List<CompetitionConfigData> GetCompetitionConfigData()
        {
            if (this.competitionDataList == null)
            {
                this.InitCompetitonCopyConfigData();
            }

            return this.competitionDataList;
        }

        /// <summary>
        /// 根据活动ID获取活动数据
        /// </summary>
        public CompetitionConfigData GetCompetitionConfigItemData(int id)
        {
            // Reads competitionDataList directly, so GetCompetitionConfigData must have run first,
            // or the list is still null.
            CompetitionConfigData retData = null;
            for (int i = 0; i < this.competitionDataList.Count; i++)
            {
                retData = this.competitionDataList[i];
                if (retData.id == id)
                {
                    return retData;
                }
            }

            return retData;
        }

        /// <summary>
        /// 根据活动类型获取活动数据
        /// </summary>
        public CompetitionConfigData GetCompetitionConfigItemData(CompetitonType type)
        {
            // Matches on type, which the loader sets from the row ID, so this finds the same row
            // as an ID lookup with the same number.
            CompetitionConfigData retData = null;
            for (int i = 0; i < this.competitionDataList.Count; i++)
            {
                retData = this.competitionDataList[i];
                if (retData.type == type)
                {
                    return retData;
                }
            }

            return retData;
        }

        //加载竞技大厅配置表 db_competition
        private void InitCompetitonCopyConfigData()
        {
            competitionDataList = new List<CompetitionConfigData>();

            CompetitionConfigData comData;
            StrucCTblCompetition comCopyConfigData;
            Dictionary<int, StrucCTblCompetition> comCopyArray = tablemgr.Instance.g_oTblCompetition.m_hTblCompetition;
            foreach (var comCopy in comCopyArray)
            {
                comCopyConfigData = comCopy.Value;

                comData = new CompetitionConfigData();
                comData.id = comCopyConfigData.m_nId;
                // The type is the row ID cast to CompetitonType.
                comData.type = (CompetitonType)comCopyConfigData.m_nId;
                comData.name = comCopyConfigData.m_strName;
                comData.des = comCopyConfigData.m_strDescript;
                comData.showindex = comCopyConfigData.m_nShowIndex;

                comData.actEnterKuang = comCopyConfigData.m_strActEnterKuang;
                comData.actEnterBg = comCopyConfigData.m_strActEnterBg;
                comData.showPrize = comCopyConfigData.m_strShowPrize;
                comData.nSystemID = comCopyConfigData.m_nSystemID;
                comData.nShowLevel = comCopyConfigData.m_nIsShow;
                comData.openWeek = comCopyConfigData.m_nOpenWeek;

                // The open time text is split on ';' into start and end. Only exactly two parts
                // are used. Otherwise openTime and endTime stay null, as they do for "0" or an
                // empty string.
                if (comCopyConfigData.m_strOpenTime != "0" && comCopyConfigData.m_strOpenTime != "")
                {
                    string[] sHour = comCopyConfigData.m_strOpenTime.Split(';');
                    if (sHour.Length == 2)
                    {
                        comData.openTime = sHour[0];
                        comData.endTime = sHour[1];
                    }
                }

                competitionDataList.Add(comData);
                // Sorting after every add keeps the list in ascending showindex order at each
                // step.
                competitionDataList.Sort((CompetitionConfigData p1, CompetitionConfigData p2) =>
                {
                    return p1.showindex - p2.showindex;
                });
            }

            tablemgr.Instance.g_oTblCompetition = null;
        }
    }

    /// <summary>
    /// 竞技大厅竞技活动数据
    /// </summary>
    public class CompetitionConfigData
    {
        public int id;
        public string name; //名字
        public string des;  //描述
        public int showindex;   //界面顺序
        public string openTime; //开始时间
        public string endTime; //结束时间
        public int openWeek;    //活动开启时间
        public string showPrize;    //奖励物品
        public string actEnterBg;   //背景图
        public string actEnterKuang;    //Item框

        public int nSystemID;//系统ID
        public int nShowLevel;//无视系统开启等级显示

        /// <summary>
        /// Defaults to CT_None until the loader sets it from the row ID.
        /// </summary>
        public CompetitonType type = CompetitonType.CT_None;
    }
}
