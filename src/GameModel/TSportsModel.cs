/*
 * Holds the client state for a ranked sports PvP mode. Initialize builds the hero catalogue and
 * rank capacity from loaded tables. Server responses then fill in the daily schedule, counters,
 * rank list, reward tiers and the two seated players. During hero selection, initData must run
 * after the catalogue exists. It sets the local player's seat (pos), then the free, owned and
 * selectable flags and lists. The UI reads these through the getters and edits its own hero lists
 * with the marker and removal helpers. A separate block holds final-stage data (seats,
 * head-to-head scores and the role list) that the server pushes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using DG.Tweening;
using Framework;
using ProtoBuf;
using protocol;
using Tableload;
using SDK;
using GameData;

namespace GameModel
{
    public class TSportsModel : ModelData
    {
        /// <summary>
        /// Every hero from the sports hero table, keyed by template id. The same TSportHeroData
        /// instances are shared with the camp, general and selectable lists, so flag changes made
        /// through one are seen by all.
        /// </summary>
        public Dictionary<int, TSportHeroData> m_dictAllHero;
        public List<TSportHeroData> m_CampSuperHero;
        public List<TSportHeroData> m_GeneralHeros;
        public List<TSportHeroData> m_CanChoseHerosP1;
        public List<TSportHeroData> m_CanChoseHerosP2;

        /// <summary>
        /// Seconds left in the current selection phase, copied from the selecting notification.
        /// </summary>
        public float selectLastTime;
        public float waitLastTime;

        public BuddySelectData m_Player1;
        public string m_ServerName_P1;
        public PlayerProfile m_Profile1;
        public BuddySelectData m_Player2;
        public string m_ServerName_P2;
        public PlayerProfile m_Profile2;

        public G2CBuddySelectingNtf BuddySelectInfo;
        /// <summary>
        /// 1 when the server reports the final stage open, otherwise 0; set by SetBaseInfo.
        /// </summary>
        public int SportPKType = 0;
        public int curBattleTimes = 0;
        public int maxBattleTimes = 0;
        public int totalBattleTimes = 0;
        public int totalWinBattleTimes = 0;
        /// <summary>
        /// Activity end as a server timestamp. GetCountDownTime uses it to decide whether a
        /// next-day session still exists.
        /// </summary>
        public long endTime = 0;
        public int startHour = 0;
        public int startMinute = 0;
        public int endHour = 0;
        public int endMinute = 0;
        public int curScore = 0;
        public int curRanking = 0;
        /// <summary>
        /// Rank table id whose capacity GetTSportsRankCfg reads into rankMax; it must be set before
        /// Initialize runs.
        /// </summary>
        public int rank_id = 14;
        public int rankMax = 0;
        public List<TSportsRankInfo> rankList = null;
        public int myRank = 0;

        public List<TSportsReward> rewardList = null;

        /// <summary>
        /// Local player's role in the match. It defaults to observer and changes only when the
        /// local id is found in a player list.
        /// </summary>
        public RoomPos pos = RoomPos.RP_Ob;

        /// <summary>
        /// Profile items per user id, filled from rank entries; GetPlayerDetailsName reads names
        /// from here.
        /// </summary>
        public Dictionary<long, List<ProfileItem>> allDetails = new Dictionary<long, List<ProfileItem>>();
        private List<TopSportsFinalPlayer> topSportsFinalPlayers = new List<TopSportsFinalPlayer>();
        private TopSportsFinalInfo topSportsFinalInfo = null;

        public TSportsModel()
        {
            rankList = new List<TSportsRankInfo>();
            rewardList = new List<TSportsReward>();

            allDetails = new Dictionary<long, List<ProfileItem>>();
        }

        /// <summary>
        /// Creates the hero containers before initTSportsHeros fills them. Later calls such as
        /// SetFreeHero and initData depend on m_dictAllHero being populated here.
        /// </summary>
        public override bool Initialize()
        {
            m_CampSuperHero = new List<TSportHeroData>();
            m_GeneralHeros = new List<TSportHeroData>();
            m_dictAllHero = new Dictionary<int, TSportHeroData>();
            m_CanChoseHerosP1 = new List<TSportHeroData>();
            m_CanChoseHerosP2 = new List<TSportHeroData>();

            GetTSportsRankCfg();

            initTSportsHeros();

            return true;
        }

        public int GetSportPKType()
        {
            return SportPKType;
        }

        /// <summary>
        /// Finds the stored head-to-head score for two players in either seat order and returns it
        /// oriented to the arguments. For example, a stored entry with player1=B, player2=A,
        /// score1=3 and score2=1, queried as (A, B), gives num1=1 and num2=3. Both outputs stay 0
        /// when no final info exists or no entry matches.
        /// </summary>
        public void GetTopSportsFinal(long playerId1, long playerId2, out int num1, out int num2)
        {
            num1 = 0;
            num2 = 0;
            if (null != topSportsFinalInfo)
            {
                foreach (var score in topSportsFinalInfo.scores)
                {
                    if (score.player1 == playerId1 && score.player2 == playerId2)
                    {
                        num1 = score.score1;
                        num2 = score.score2;
                        break;
                    }
                    else if (score.player1 == playerId2 && score.player2 == playerId1)
                    {
                        num2 = score.score1;
                        num1 = score.score2;
                        break;
                    }
                }
            }
        }

        public void refreshTopSportsFinalInfo(TopSportsFinalInfo info)
        {
            topSportsFinalInfo = info;
        }
        /// <summary>
        /// Returns the first final seat whose camp is player 1, or null when no final info was
        /// received or no seat matches; the P2 and observer getters below work the same way.
        /// </summary>
        public TopSportsFinalSeat getP1Seat()
        {
            TopSportsFinalSeat p1 = null;
            if (null != topSportsFinalInfo)
            {
                foreach (var seat in topSportsFinalInfo.seats)
                {
                    if (seat.member_info.camp == (int)RoomPos.RP_P1)
                    {
                        p1 = seat;
                        break;
                    }
                }
            }

            return p1;
        }
        public TopSportsFinalSeat getP2Seat()
        {
            TopSportsFinalSeat p2 = null;
            if (null != topSportsFinalInfo)
            {
                foreach (var seat in topSportsFinalInfo.seats)
                {
                    if (seat.member_info.camp == (int)RoomPos.RP_P2)
                    {
                        p2 = seat;
                        break;
                    }
                }
            }

            return p2;
        }

        public TopSportsFinalSeat getOBSeat()
        {
            TopSportsFinalSeat ob = null;
            if (null != topSportsFinalInfo)
            {
                foreach (var seat in topSportsFinalInfo.seats)
                {
                    if (seat.member_info.camp == (int)RoomPos.RP_Ob)
                    {
                        ob = seat;
                        break;
                    }
                }
            }

            return ob;
        }

        public void SetSportPKOffline(List<TopSportsFinalPlayer> list)
        {
            topSportsFinalPlayers = list;
        }

        /// <summary>
        /// Builds a new list of the role entries marked as referee; the stored list is not changed.
        /// </summary>
        public List<TopSportsFinalPlayer> GetSportPKOffline_referee()
        {
            List<TopSportsFinalPlayer> lists = new List<TopSportsFinalPlayer>();

            foreach (TopSportsFinalPlayer item in topSportsFinalPlayers)
            {
                if(item.role == TopSportsFinalPlayer.Role.RESEFEREE)
                {
                    lists.Add(item);
                }
            }

            return lists;
        }

        public List<TopSportsFinalPlayer> GetSportPKOffline_Player()
        {
            List<TopSportsFinalPlayer> lists = new List<TopSportsFinalPlayer>();

            foreach (TopSportsFinalPlayer item in topSportsFinalPlayers)
            {
                if (item.role == TopSportsFinalPlayer.Role.PLAYER)
                {
                    lists.Add(item);
                }
            }

            return lists;
        }

        /// <summary>
        /// True when the local player's id appears in the final role list with the PLAYER role;
        /// bTopSportsFinalReferee does the same check for the referee role.
        /// </summary>
        public bool bTopSportsFinalPlayer()
        {
            bool bPlayer = false;
            long playerId = ModelLayer.Instance.playerModel.GetPlayerAttrInt64(PlayerAttrID.PA_PlayerID);

            foreach (TopSportsFinalPlayer item in topSportsFinalPlayers)
            {
                if (item.role == TopSportsFinalPlayer.Role.PLAYER && item.player_id == playerId)
                {
                    bPlayer = true;
                    break;
                }
            }

            return bPlayer;
        }

        public bool bTopSportsFinalReferee()
        {
            bool bPlayer = false;
            long playerId = ModelLayer.Instance.playerModel.GetPlayerAttrInt64(PlayerAttrID.PA_PlayerID);

            foreach (TopSportsFinalPlayer item in topSportsFinalPlayers)
            {
                if (item.role == TopSportsFinalPlayer.Role.RESEFEREE && item.player_id == playerId)
                {
                    bPlayer = true;
                    break;
                }
            }

            return bPlayer;
        }

        /// <summary>
        /// Scans the whole capacity table and keeps the capacity of the last entry whose rank id
        /// equals rank_id. rankMax stays unchanged (0 at start) when none match.
        /// </summary>
        public void GetTSportsRankCfg()
        {
            var  tblrank = tablemgr.Instance.g_oTblRankCapacity.m_hTblRankCapacity;
            foreach (KeyValuePair<int, StrucCTblRankCapacity> item in tblrank)
            {
                StrucCTblRankCapacity value = item.Value;
                if (value.m_nRankId == rank_id)
                {
                    rankMax = (int)value.m_nCapacity;
                }  
            }
           
        }

        /// <summary>
        /// Copies the server's daily counters and open window into fields. The window string is
        /// split on ';' and each half is read as an HHmm integer. For example, "930;1700" gives
        /// startHour 9, startMinute 30, endHour 17 and endMinute 0. A string without ';' or with
        /// non-numeric parts throws.
        /// </summary>
        public void SetBaseInfo(C2STopSportsAllInfoResponse response)
        {
            curScore = response.top_sports_score;
            curRanking = response.rank;
            curBattleTimes = response.today_top_sports_times;
            maxBattleTimes = response.max_day_top_sports_time;
            totalBattleTimes = response.total_match_count;
            totalWinBattleTimes = response.total_win_count;

            // format:  30000;170000  格式HHmm;HHmm （时分;时分）
            string time = response.day_act_open_time;
            string[] strTime = time.Split(';');
            startHour = Convert.ToInt32(strTime[0]) / 100;
            startMinute = Convert.ToInt32(strTime[0]) % 100;
            endHour = Convert.ToInt32(strTime[1]) / 100;
            endMinute = Convert.ToInt32(strTime[1]) % 100;

            endTime = response.endTime;

            DateTime l = GameData.TimeUtil.ConvertIntDateTime(endTime);

            SportPKType = response.is_final_open == true ? 1 : 0;
        }

        public void ClearRank()
        {
            rankList.Clear();
        }

        /// <summary>
        /// Appends entries ranked 100 or better to rankList without clearing it, so ClearRank must
        /// come first when refreshing. Profiles are stored by user id and overwrite earlier ones.
        /// The update message is broadcast once per rank item, including items that are skipped.
        /// </summary>
        public void SetRankInfo(C2SGetRank2Response response)
        {
            RankInfo2 info = response.rank_info;

            C2SGetProfilesRequest request = new C2SGetProfilesRequest();

            foreach(RankItem2 item in info.rank_items)
            {
                LSLog.LogFormat(LSLogTag.CommonLogic, "SetRankInfo:{0} rank:{1} score:{2}", item.id, item.rank, item.score);

                if (item.rank <= 100)
                {
                    TSportsRankInfo rankInfo = new TSportsRankInfo();
                    rankInfo.user_id = item.profile.user_id;
                    rankInfo.rank = item.rank;
                    rankInfo.score = (int)item.score;
                    rankList.Add(rankInfo);

                    allDetails[item.profile.user_id] = item.profile.profile_items;
                }
                
                Global.Messenger.Broadcast(DgMsgID.onUpdateTsportsRankMessage);
            }
        }

        /// <summary>
        /// Uses Dictionary.Add, so a user id already present in allDetails, for example from
        /// SetRankInfo, makes it throw.
        /// </summary>
        private void OnC2SGetProfilesResponse(IExtensible requestStub, IExtensible responseStub, IExtensible errorStub)
        {
            if (null != errorStub)
            {

            }
            else if (null != responseStub)
            {
                C2SGetProfilesResponse response = (C2SGetProfilesResponse)responseStub;
                if (response != null && response.profiles != null)
                {
                    for(int index = 0; index < response.profiles.Count; index ++)
                    {
                        allDetails.Add(response.profiles[index].user_id, response.profiles[index].profile_items);
                    }
                }

                Global.Messenger.Broadcast(DgMsgID.onUpdateTsportsRankMessage);
            }
        }

        /// <summary>
        /// Returns the name profile item for the user, or an empty string when the user has no name
        /// item. The user id must already be in allDetails, because the indexer throws for an
        /// unknown key.
        /// </summary>
        public string GetPlayerDetailsName(long user_Id)
        {
            List<ProfileItem> profile_items = allDetails[user_Id];
            foreach(var item in profile_items)
            {
                if (item.ID == (int)PlayerAttrID.PA_Name)
                {
                    return item.str_value;
                }
                    
            }

            return "";
        }

        /// <summary>
        /// Rebuilds rewardList from the response. Each tier's reward string is a '|'-separated list
        /// of "templateId;count" pairs. For example, "1001;5|1002;2" yields two items with counts 5
        /// and 2. A pair missing its count throws.
        /// </summary>
        public void SetRewardInfo(C2STopSportsRankRewardsResponse response)
        {
            rewardList.Clear();
            foreach (TopSportsRankRewardCfgItem item in response.rank_rewards)
            {
                TSportsReward trewardInfo = new TSportsReward();
                trewardInfo.rank_begin = item.start_rank;
                trewardInfo.rank_end = item.end_randk;
                trewardInfo.rewards = new List<ItemInfo>();
                string rewardItems = item.rewards;
                var strDropItemArray = rewardItems.Split('|');
                for (int i = 0; i < strDropItemArray.Length; i++)
                {
                    string[] rewards = strDropItemArray[i].Split(';');
                    ItemInfo info = new ItemInfo();
                    info.template_id = Convert.ToInt32(rewards[0]);
                    info.count = (long)Convert.ToInt32(rewards[1]);
                    trewardInfo.rewards.Add(info);
                }

                rewardList.Add(trewardInfo);
            }
        }

        #region TSports Section

        /// <summary>
        /// Rebuilds the hero catalogue from the sports hero table and the hero template data. A
        /// nonzero super-hero flag sends a hero to m_CampSuperHero and any other value sends it to
        /// m_GeneralHeros. Every hero also goes into m_dictAllHero, where a repeated template id
        /// throws.
        /// </summary>
        public void initTSportsHeros()
        {
            m_CampSuperHero.Clear();
            m_GeneralHeros.Clear();
            m_dictAllHero.Clear();

            var campHeroInfo = tablemgr.Instance.g_oTblBuddyTSports.m_hTblBuddyTSports;
            EntityTempData buddyTempData = DataLayer.Instance.entityTempData;
            foreach (KeyValuePair<int, StrucCTblBuddyTSports> item in campHeroInfo)
            {
                StrucCTblBuddyTSports value = item.Value;
                TSportHeroData heroData = new TSportHeroData();
                heroData.template_id = value.m_nTemplateID;
                heroData.foucs_pos = value.m_nSortID;
                heroData.name = value.m_strName;
                heroData.camp = value.m_nCamp;
                heroData.superHero = Convert.ToBoolean(value.m_nSuperHero);

                HeroTplData heroTempData = buddyTempData.GetheroTempData(value.m_nTemplateID);
                heroData.atlas_icon = heroTempData.strIconAtlas;
                heroData.spr_icon = heroTempData.stricon;
                // The bust sprite is the third ';'-separated part of the head string. When there
                // are fewer than three parts, the bust fields stay unset.
                string[] strIcon = heroTempData.strCharactHead.Split(';');
                if (strIcon.Length > 2)
                {
                    heroData.atlas_bust = "halfbody_atlas";
                    heroData.spr_bust = strIcon[2];
                }

                if (heroData.superHero)
                {
                    m_CampSuperHero.Add(heroData);
                }
                else
                {
                    m_GeneralHeros.Add(heroData);
                }
                m_dictAllHero.Add(heroData.template_id, heroData);
            }
        }

        /// <summary>
        /// Bubble sort in place by foucs_pos, ascending. It swaps only on a strict greater-than, so
        /// heroes with equal positions keep their order.
        /// </summary>
        public void SortHeroList( List<TSportHeroData> list )
        {
            for (int i = 0; i < list.Count - 1; i++)
            {
                for (int j = 0; j < list.Count - 1 - i; j++)
                {
                    if (list[j].foucs_pos > list[j + 1].foucs_pos)
                    {
                        TSportHeroData tData = list[j];
                        list[j] = list[j + 1];
                        list[j + 1] = tData;
                    }
                }
            }
        }

        /// <summary>
        /// Records the server name and profile for each camp and updates pos when the entry belongs
        /// to the local player. Entries in any camp other than P1 or P2 are treated as observers.
        /// </summary>
        public void SetMatchData(List<PlayerData> player_list)
        {
            var playerId = ModelLayer.Instance.playerModel.GetPlayerAttrInt64(PlayerAttrID.PA_PlayerID);

            for (int index = 0; index < player_list.Count; index++)
            {
                PlayerData data = player_list[index];
                long player_Id = data.profile.user_id;

                string serverName = string.Format(PromptData.GetPrompt("ServerName"), data.platform_name, data.server_id);

                if (data.camp == (int)RoomPos.RP_P1)
                {
                    m_ServerName_P1 = serverName;
                    m_Profile1 = data.profile;

                    if (player_Id == playerId)
                    {
                        pos = RoomPos.RP_Player1;
                    }
                }
                else if (data.camp == (int)RoomPos.RP_P2)
                {
                    m_ServerName_P2 = serverName;
                    m_Profile2 = data.profile;

                    if (player_Id == playerId)
                    {
                        pos = RoomPos.RP_Player2;
                    }
                }
                else
                {
                    if (player_Id == playerId)
                    {
                        pos = RoomPos.RP_Ob;
                    }
                }
            }
        }

        /// <summary>
        /// The order matters. Free flags are set first, and the seat loop then fixes pos and the
        /// player data. initHeroData needs both the free flags and pos. initCanSelectHeros needs
        /// m_Player1 and m_Player2, which keep their previous values if the notification lacks that
        /// camp.
        /// </summary>
        public void initData(G2CBuddySelectingNtf arg)
        {
            selectLastTime = arg.cur_select_second;

            SetFreeHero(arg.free_buddys);

            var playerId = ModelLayer.Instance.playerModel.GetPlayerAttrInt64(PlayerAttrID.PA_PlayerID);

            for (int index = 0; index < arg.select_infos.Count; index++)
            {
                BuddySelectData data = arg.select_infos[index];
                long player_Id = data.profile.user_id;
                LSLog.LogErrorEmphasis("arg.select_infos : " + index.ToString() + "  " + data.player_id.ToString());

                if (data.camp == (int)RoomPos.RP_P1)
                {
                    m_Player1 = data;
                    m_Profile1 = data.profile;

                    if (player_Id == playerId)
                    {
                        pos = RoomPos.RP_Player1;
                    }
                }
                else if (data.camp == (int)RoomPos.RP_P2)
                {
                    m_Player2 = data;
                    m_Profile2 = data.profile;

                    if (player_Id == playerId)
                    {
                        pos = RoomPos.RP_Player2;
                    }
                }
                else
                {
                    if (player_Id == playerId)
                    {
                        pos = RoomPos.RP_Ob;
                    }
                }
            }

            initHeroData();
            initCanSelectHeros();
        }

        /// <summary>
        /// Overwrites isFree on every catalogue hero, so heroes absent from the list become not
        /// free.
        /// </summary>
        public void SetFreeHero(List<int> list)
        {
            foreach (TSportHeroData heroData in m_dictAllHero.Values)
            {
                if (IsHeroFree(list, heroData.template_id))
                {
                    heroData.isFree = true;
                }
                else
                {
                    heroData.isFree = false;
                }
            }
        }

        /// <summary>
        /// 是否为免费英雄
        /// </summary>
        /// <param name="list"></param>
        /// <param name="template_id"></param>
        /// <returns></returns>
        public bool IsHeroFree(List<int> list, int template_id)
        {
            foreach (int template in list)
            {
                if (template == template_id)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Always reports the processing state, whatever the time or data.
        /// </summary>
        public TSportsState GetTSportsState()
        {
            return TSportsState.TS_Processing;
        }

        /// <summary>
        /// 获取玩家信息
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        public PlayerProfile GetPlayerProfileByPlayerId(long id)
        {
            if (id == m_Profile1.user_id)
            {
                return m_Profile1;
            }
            else
            {
                return m_Profile2;
            }
        }

        /// <summary>
        /// 获取服务器信息
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        public string GetServerNameByPlayerId(long id)
        {
            if (id == m_Profile1.user_id)
            {
                return m_ServerName_P1;
            }
            else
            {
                return m_ServerName_P2;
            }
        }


        /// <summary>
        /// Logs the state and the current client time of day. The start and end timestamps are
        /// computed but not printed.
        /// </summary>
        public void TestLog()
        {
            TSportsState tState = GetTSportsState();
            DateTime endStampToDate = GameData.TimeUtil.ConvertIntDateTime(GameData.TimeUtil.TimeStamp);

            long startTime = GameData.TimeUtil.GetTimeStamp(new DateTime(endStampToDate.Year, endStampToDate.Month, endStampToDate.Day, startHour, startMinute, 0));
            long endTime = GameData.TimeUtil.GetTimeStamp(new DateTime(endStampToDate.Year, endStampToDate.Month, endStampToDate.Day, endHour, endMinute, 0));

            LSLog.LogFormat(LSLogTag.CommonLogic, "state:{0} clientTime:{1}.{2}.{3}", tState.ToString(), endStampToDate.Hour, endStampToDate.Minute, endStampToDate.Second);
        }

        /// <summary>
        /// 获取倒计时时间
        /// </summary>
        /// <returns></returns>
        public int GetCountDownTime()
        {
            DateTime endStampToDate = GameData.TimeUtil.ConvertIntDateTime(GameData.TimeUtil.TimeStamp);

            long startTime = GameData.TimeUtil.GetTimeStamp(new DateTime(endStampToDate.Year, endStampToDate.Month, endStampToDate.Day, startHour, startMinute, 0));
            // This local endTime is today's window end; the field this.endTime further down is the
            // activity's overall end.
            long endTime = GameData.TimeUtil.GetTimeStamp(new DateTime(endStampToDate.Year, endStampToDate.Month, endStampToDate.Day, endHour, endMinute, 0));

            if (GameData.TimeUtil.TimeStamp < startTime)
            {
                long stamp = startTime - GameData.TimeUtil.TimeStamp;
                return (int)stamp;
            }
            else if (GameData.TimeUtil.TimeStamp > endTime)
            {
                DateTime nextDate = GameData.TimeUtil.ConvertIntDateTime(startTime).AddDays(1);
                long stampNextDay = GameData.TimeUtil.GetTimeStamp(nextDate);
                if (stampNextDay > this.endTime)
                {
                    return -1;
                }

                long stamp = stampNextDay - GameData.TimeUtil.TimeStamp;
                return (int)stamp;
            }
            else return -1;
        }

        public string GetTodayOpenTimeStr()
        {
            return string.Format("{0:D2}:{1:D2}-{2:D2}:{3:D2}", startHour, startMinute, endHour, endMinute);
        }

        /// <summary>
        /// Linear search of the profile items for the first item with this attribute id. It returns
        /// an empty string when there is none; the Int64 version returns 0.
        /// </summary>
        public string GetProfileAttrString(PlayerProfile profile, GameData.PlayerAttrID attrID)
        {
            int intAttrID = (int)attrID;
            for (int pos = 0; pos < profile.profile_items.Count; pos++)
            {
                if (profile.profile_items[pos].ID == intAttrID)
                {
                    return profile.profile_items[pos].str_value;
                }
            }
            return "";
        }

        public long GetProfileAttrInt64(PlayerProfile profile, GameData.PlayerAttrID attrID)
        {
            int intAttrID = (int)attrID;
            for (int pos = 0; pos < profile.profile_items.Count; pos++)
            {
                if (profile.profile_items[pos].ID == intAttrID)
                {
                    return profile.profile_items[pos].int_value;
                }
            }
            return 0;
        }

        public string GetP1AttrString(GameData.PlayerAttrID attrID)
        {
            return GetProfileAttrString(m_Player1.profile, attrID);
        }

        public string GetP2AttrString(GameData.PlayerAttrID attrID)
        {
            return GetProfileAttrString(m_Player2.profile, attrID);
        }

        /// <summary>
        /// Marks a hero as owned when the local player is an observer, owns that hero, or the hero
        /// is free. pos and isFree must therefore be current before this runs.
        /// </summary>
        public void initHeroData()
        {
            foreach (TSportHeroData heroData in m_dictAllHero.Values)
            {
                if (!(pos != RoomPos.RP_Ob && !IsHaveHero(heroData.template_id)) || heroData.isFree)
                {
                    heroData.isOwn = true;
                }
                else
                {
                    heroData.isOwn = false;
                }
            }
        }

        /// <summary>
        /// Rebuilds both selectable lists from the players' allowed ids, in server order. An id
        /// missing from m_dictAllHero makes the indexer throw.
        /// </summary>
        public void initCanSelectHeros()
        {
            m_CanChoseHerosP1.Clear();
            for (int pos = 0; pos < m_Player1.can_select_buddy_ids.Count; pos++)
            {
                int templateId = m_Player1.can_select_buddy_ids[pos];
                TSportHeroData heroData = m_dictAllHero[templateId];
                m_CanChoseHerosP1.Add(heroData);
            }

            m_CanChoseHerosP2.Clear();
            for (int pos = 0; pos < m_Player2.can_select_buddy_ids.Count; pos++)
            {
                int templateId = m_Player2.can_select_buddy_ids[pos];
                TSportHeroData heroData = m_dictAllHero[templateId];
                m_CanChoseHerosP2.Add(heroData);
            }
        }

        private bool IsHaveHero(int templateId)
        {
            return ModelLayer.Instance.heroModel.IsMyMember(templateId);
        }

        /// <summary>
        /// 添加特殊分界点[-1]
        /// </summary>
        /// <param name="list"></param>
        /// <param name="templateId"></param>
        public void AddSignPoint(List<TSportHeroData> list, int templateId)
        {
            TSportHeroData heroData = new TSportHeroData();
            heroData.template_id = -1;

            for (int i = 0; i < list.Count; i++)
            {
                if (list[i].template_id == templateId)
                {
                    list.Insert(i + 1, heroData);
                }
            }
        }

        /// <summary>
        /// 获取下一个高亮Hero
        /// </summary>
        /// <param name="list"></param>
        /// <returns></returns>
        public TSportHeroData GetNextHeroChose(List<TSportHeroData> list)
        {
            TSportHeroData heroData = null;

            if (list.Count > 1)
            {
                for (int i = 0; i < list.Count; i++)
                {
                    if (list[i].template_id == -1)
                    {
                        if (i == list.Count - 1)
                        {
                            heroData = list[0];
                        }
                        else
                        {
                            heroData = list[i + 1];
                        }
                        list.Remove(list[i]);
                    }
                }
            }

            return heroData;
        }

        /// <summary>
        /// 更新剩余可选英雄列表
        /// </summary>
        /// <param name="list"></param>
        /// <param name="templateId"></param>
        public void RemoveCanChoseHero(List<TSportHeroData> list, int templateId)
        {
            for (int i = 0; i < list.Count; i++)
            {
                if (list[i].template_id == templateId)
                {
                    list.Remove(list[i]);
                    break;
                }
            }
        }

        /// <summary>
        /// 禁止将三主角添加到可选英雄列表
        /// </summary>
        /// <param name="list"></param>
        public void ForbidSuperHero(List<TSportHeroData> list)
        {
            List<int> superTempId = new List<int>();

            int i = 0;
            while (i < list.Count)
            {
                if (list[i].superHero)
                {
                    superTempId.Add(list[i].template_id);
                    list.Remove(list[i]);
                }
                else
                {
                    i++;
                }
            }
        }

        /// <summary>
        /// True when any entry in the list has this template id.
        /// </summary>
        public bool isCanSelect(List<TSportHeroData> list, int templateId)
        {
            foreach (TSportHeroData item in list)
            {
                if (item.template_id == templateId)
                {
                    return true;
                }
            }

            return false;
        }

        #endregion

    }
}
