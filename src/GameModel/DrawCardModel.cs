/*
 * Keeps the client-side state of card recruiting: per-pool draw counters and milestone progress,
 * the items from the last draw, a limited-time rate-up event, and recruit center records per draw
 * type. Initialize builds the milestone lists once from the treasure reward table. Server messages
 * then reach the update handlers, which overwrite the matching state. Query methods combine that
 * state with the current server timestamp and the milestone lists. They report what can be
 * claimed, how long the rate-up lasts and what text to show.
 */
using System;
using GameData;
using System.Collections.Generic;
using TableTool;
using UnityEngine;
using Tableload;

namespace GameModel
{
    /// <summary>
    /// Counters for the four recruit pools, filled by UpdateDrawCardInfo: High from the diamond
    /// fields, Normal from gold, Friend from fellow and Limit from limit. The two reward indices
    /// are compared against milestone times to find which milestones are already taken.
    /// </summary>
    public class DrawCardInfo
    {
        public int totalHighCount = 0;
        public int lastHighTime = 0;
        public int todayHighCount = 0;

        public int totalNormalCount = 0;
        public int lastNormalTime = 0;
        public int todayNormalFreeCount = 0;

        public int totalFriendCount = 0;
        public int lastFriendTime = 0;
        public int todayFriendTime = 0;

        public int totalLimitCount = 0;
        public int lastLimitTime = 0;
        public int todayLimitCount = 0;

        public int highRewardIndex = 0;
        public int limitRewardIndex = 0;
    
    }
    /// <summary>
    /// Plain data holder for a reward popup: button type, texts, a delegate or typed callback with
    /// its parameter, the items and display flags.
    /// </summary>
    public class sUIRewardData
    {
        public byte buttonType = 0;
        public string title = "";
        public string decription = "";
        public Delegate callback = null;
        public Callback<object> callback1 = null;
        public System.Object Param1 = null;
        public List<ItemData> itemInfo = new List<ItemData>();
        public bool bShowEffect = false;
        public long receiveTime = 0;
    }

    /// <summary>
    /// One milestone: reaching times draws in a pool earns item.
    /// </summary>
    public class RecruitTotalReward
    {
        public int times;
        public ItemData item;
    
    }

    public class DrawCardModel : ModelData
    {
        public List<ItemData> drawRewardItmes = null;
        private DrawCardInfo drawCardInfo = new DrawCardInfo();

        public bool highRecruitHideTip = false;

        private string passVideoKey = "TodayPassRecruitVideo";
        /// <summary>
        /// Backed by PlayerPrefs under a key built from passVideoKey, the player ID and the server
        /// date's short string. Player 1001, for example, gets a key starting
        /// TodayPassRecruitVideo1001. A new day or another player therefore reads a fresh key,
        /// which defaults to false.
        /// </summary>
        public bool IsPassVideo
        {
            get
            {
                return PlayerPrefs.GetInt(passVideoKey+ this.playerData.m_nPlayerID.ToString() + TimeUtil.ServerNow.ToShortDateString(), 0) == 1;
            }
            set
            {
                PlayerPrefs.SetInt(passVideoKey + this.playerData.m_nPlayerID.ToString() + TimeUtil.ServerNow.ToShortDateString(), value == true ? 1 : 0);
            }
        }
   



        /// <summary>
        /// Milestone lists per pool, kept in table order and filled by ParseTotalReward.
        /// </summary>
        private Dictionary<RecruitType, List<RecruitTotalReward>> totalReward = new Dictionary<RecruitType, List<RecruitTotalReward>>();

        /// <summary>
        /// Milestones are parsed before base initialization. Initialize must run only once, because
        /// ParseTotalReward releases the table it reads.
        /// </summary>
        public override bool Initialize() {
            this.ParseTotalReward();
            return base.Initialize();
        }

        private void ParseTotalReward() {
            Dictionary<int, List<StrucCTblTreasureReward>>.Enumerator enumerator = tablemgr.Instance.g_oTblTreasureReward.m_hTblTreasureReward.GetEnumerator();
            while (enumerator.MoveNext()) {
                List<RecruitTotalReward> totalRewardList = new List<RecruitTotalReward>();
                for (int i = 0; i < enumerator.Current.Value.Count; i++) {
                    // Each row's prize has the form "itemID;count": "3001;5" gives item 3001 with
                    // count 5. Any other number of parts is skipped, and a non-numeric part makes
                    // int.Parse throw.
                    string[] totalRewardStrs = enumerator.Current.Value[i].m_strPrizeID.Split(new char[] { ';' });
                    if (totalRewardStrs.Length == 2) {
                        ItemData rewardData = new ItemData();
                        rewardData.m_nItemID = int.Parse(totalRewardStrs[0]);
                        rewardData.count = int.Parse(totalRewardStrs[1]);
                        rewardData.UpdateItemData();
                        RecruitTotalReward rewardInfo = new RecruitTotalReward();
                        rewardInfo.times = enumerator.Current.Value[i].m_nTimes;
                        rewardInfo.item = rewardData;
                        totalRewardList.Add(rewardInfo);
                    }
                }
                // The table key is cast straight to RecruitType, so table keys must match the enum
                // values.
                this.totalReward.Add((RecruitType)enumerator.Current.Key, totalRewardList);
            }
            // The table is released here, so this method can run only once per model.
            tablemgr.Instance.g_oTblTreasureReward = null;
        }

        /// <summary>
        /// Every field is copied from the server message, so each call fully replaces the previous
        /// counters instead of merging.
        /// </summary>
        public void UpdateDrawCardInfo(protocol.CardInfo info)
        {
            this.drawCardInfo.totalHighCount = info.diamond_card_count;
            this.drawCardInfo.lastHighTime = info.last_diamond_card_time;
            this.drawCardInfo.todayHighCount = info.today_diamond_card_count;

            this.drawCardInfo.totalNormalCount = info.gold_card_count;
            this.drawCardInfo.lastNormalTime = info.last_gold_card_time;
            this.drawCardInfo.todayNormalFreeCount = info.today_gold_card_count;

            this.drawCardInfo.totalFriendCount = info.fellow_card_count;
            this.drawCardInfo.lastFriendTime = info.last_fellow_card_time;
            this.drawCardInfo.todayFriendTime = info.today_fellow_card_count;

            this.drawCardInfo.totalLimitCount = info.limit_card_count;
            this.drawCardInfo.lastLimitTime = info.last_limit_card_time;
            this.drawCardInfo.todayLimitCount = info.today_limit_card_count;

            this.drawCardInfo.highRewardIndex = info.diamond_card_reward;
            this.drawCardInfo.limitRewardIndex = info.limit_card_reward;
        }

        /// <summary>
        /// A null message leaves the previous event data in place.
        /// </summary>
        public void SetLimitInfo(protocol.CardFlash info) {
            if (info == null) {
                return;
            }
            limitBuddyId = info.buddy_id;
            limitRateUp = info.prob;
            limitStartTime = info.beg_time;
            limitEndTime = info.end_time;
        }

        public DrawCardInfo GetDrawCardInfo()
        {
            return this.drawCardInfo;
        }

        /// <summary>
        /// Returns the first milestone, in table order, whose times is above the pool's claimed
        /// index, which is the next one not yet taken. For High with highRewardIndex 10 and
        /// milestones 10, 30, 50, this gives the 30 entry. Normal and Friend use 99999, so they get
        /// a milestone only if it needs more than 99999 draws. A pool with no list returns null.
        /// </summary>
        public RecruitTotalReward GetCurNotGetTotalReward(RecruitType type) {
            if (totalReward.ContainsKey(type)) {
                int rewardIndex = 0;
                switch (type) {
                    case RecruitType.Normal:
                        rewardIndex = 99999;
                        break;
                    case RecruitType.Friend:
                        rewardIndex = 99999;
                        break;
                    case RecruitType.High:
                        rewardIndex = drawCardInfo.highRewardIndex;
                        break;
                    case RecruitType.TimeLimit:
                        rewardIndex = drawCardInfo.limitRewardIndex;
                        break;
                }
                List<RecruitTotalReward> rewardList = totalReward[type];
                for(int i = 0; i < rewardList.Count; i++) {
                    if(rewardList[i].times > rewardIndex) {
                        return rewardList[i];
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// True when some milestone above the claimed index has been reached by the pool's total
        /// draws. With limitRewardIndex 10, totalLimitCount 35 and milestones 10, 30, 50, the 30
        /// entry qualifies; at 25 draws none does. Only High and TimeLimit can return true: the
        /// other pools keep totalTime at 0, which can never reach a times above their rewardIndex.
        /// </summary>
        public bool GetCanGetTotalReward(RecruitType type) {
            if (totalReward.ContainsKey(type)) {
                int rewardIndex = 0;
                int totalTime = 0;
                switch (type) {
                    case RecruitType.Normal:
                        rewardIndex = 99999;
                        break;
                    case RecruitType.Friend:
                        rewardIndex = 99999;
                        break;
                    case RecruitType.High:
                        rewardIndex = drawCardInfo.highRewardIndex;
                        totalTime = drawCardInfo.totalHighCount;
                        break;
                    case RecruitType.TimeLimit:
                        rewardIndex = drawCardInfo.limitRewardIndex;
                        totalTime = drawCardInfo.totalLimitCount;
                        break;
                }
                List<RecruitTotalReward> rewardList = totalReward[type];
                for (int i = 0; i < rewardList.Count; i++) {
                    if (rewardList[i].times > rewardIndex) {
                        if (totalTime >= rewardList[i].times) {
                            return true;
                        }
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Reuses the existing list when there is one, so callers holding it see the new contents.
        /// After a null or empty argument the list is empty, not null.
        /// </summary>
        public void UpdateData(List<protocol.PrizeShowItem> arg)
        {
            if (this.drawRewardItmes != null)
                this.drawRewardItmes.Clear();
            else
                this.drawRewardItmes = new List<ItemData>();
            if (arg == null || arg.Count == 0)
                return;
            for (int i = 0; i < arg.Count; ++i)
            {
                ItemData data = new ItemData();
                data.m_nItemID = arg[i].item_id;
                data.count = arg[i].count;
                data.UpdateItemData();
                this.drawRewardItmes.Add(data);
            }
        }

        /// <summary>
        /// Resets only the reward display and rate-up state. Draw counters, milestones, the
        /// skip-animation flag and the recruit center records are kept.
        /// </summary>
        public override void Clear() {
            highRecruitHideTip = false;
            if (this.drawRewardItmes != null) {
                this.drawRewardItmes.Clear();
                this.drawRewardItmes = null;
            }
            limitBuddyId = 0;
            limitRateUp = 0;
            limitEndTime = 0;
            limitStartTime = 0;
        }

        /// <summary>
        /// Returns limitEndTime minus now when the timestamp lies strictly between start and end
        /// and the event names a buddy and a nonzero rate; otherwise -1. With start 100, end 400
        /// and now 250 it gives 150; at exactly 400 it gives -1.
        /// </summary>
        public long GetRemainTime() {
            if (TimeUtil.TimeStamp > limitStartTime &&TimeUtil.TimeStamp < limitEndTime ) {
                if (limitBuddyId != 0 && limitRateUp != 0) {
                    return (limitEndTime - TimeUtil.TimeStamp);
                }
            }
            return -1;
        }

        /// <summary>
        /// Uses the same time window and buddy/rate test as GetRemainTime. It then fills the
        /// localized key_limitDesc_1 template with the buddy's localized name and the rate. An
        /// unknown buddy template logs an error and returns an empty string.
        /// </summary>
        public string GetLimitDesc() {
            if (TimeUtil.TimeStamp > limitStartTime && TimeUtil.TimeStamp < limitEndTime) {
                if (limitBuddyId != 0 && limitRateUp != 0) {
                    EntityTempData entityTempData = DataLayer.Instance.entityTempData;
                    BuddyJH buddyJH = entityTempData.GetBuddyJhByTplID(limitBuddyId);
                    if (buddyJH == null) {
                        LSLog.LogError("Error   CardFlash  Buddy_id :   " + limitBuddyId.ToString());
                        return "";
                    }
                    return string.Format(DataExtension.GetLanguageStr("key_limitDesc_1"),DataExtension.GetLanguageStr(buddyJH.strName), limitRateUp);
                }
            }
            return "";
        }

        public TreasureShowDataInfo GetShowInfo(RecruitType type) {
            int key = (int)type;
            if (treasureShowData.infosDict.ContainsKey(key)) {
                return treasureShowData.infosDict[key];
            }
            return null;
        }

        /// <summary>
        /// These three properties look up the shared layer instance on every access instead of
        /// caching it.
        /// </summary>
        private PlayerModel playerData
        {
            get
            {
                return ModelLayer.Instance.playerModel;
            }
        }

        private MiscData miscData {
            get {
                return DataLayer.Instance.miscData;
            }
        }

        private TreasureShowData treasureShowData {
            get {
                return DataLayer.Instance.treasureShowData;
            }
        }

        private bool bSkipAnim = false;
        public bool BSkipAnim
        {
            get {
                return bSkipAnim;
            }
            set {
                bSkipAnim = value;
            }
        }

        public int limitBuddyId = 0;
        public int limitRateUp = 0;
        public long limitEndTime = 0;
        public long limitStartTime = 0;

        /// <summary>
        /// Recruit center records keyed by draw type, the int value of RecruitCenterType. The field
        /// is public and is also returned by getCardDrawDic, so outside code can change it
        /// directly.
        /// </summary>
        public Dictionary<int, protocol.CardDrawInfo> CardDrawInfoDic = new Dictionary<int,protocol.CardDrawInfo>();

        public protocol.CardDrawActivityConf limitTimeActivityConf = null;

        /// <summary>
        /// Entries flagged ended are removed and the rest are inserted or replaced. The activity
        /// config is overwritten even when the response carries none.
        /// </summary>
        public void UpdateCardDrawInfo(protocol.C2SCardDrawInfoResponse response)
        {
            foreach (protocol.CardDrawInfo item in response.draw_infos)
            {
                if (item.ended)
                {
                    if(CardDrawInfoDic.ContainsKey(item.draw_type)){
                        CardDrawInfoDic.Remove(item.draw_type);
                    }
                }else if (CardDrawInfoDic.ContainsKey(item.draw_type))
                {
                    CardDrawInfoDic[item.draw_type] = item;
                }else
                {
                    CardDrawInfoDic.Add(item.draw_type, item);
                }
            }
            this.limitTimeActivityConf =response.activity_conf;
        }

        public void UpdateCardDrawInfo(protocol.CardDrawInfo item)
        {
            if (item.ended)
            {
                if (CardDrawInfoDic.ContainsKey(item.draw_type))
                {
                    CardDrawInfoDic.Remove(item.draw_type);
                }
            }else if (CardDrawInfoDic.ContainsKey(item.draw_type))
            {
                CardDrawInfoDic[item.draw_type] = item;
            }else{
                CardDrawInfoDic.Add(item.draw_type, item);
            }
            
        }

        public Dictionary<int,protocol.CardDrawInfo> getCardDrawDic(){
            return this.CardDrawInfoDic;
        }

        public protocol.CardDrawInfo getCardDrawInfoByType(RecruitCenterType recruitCenterType)
        {
           
            int drawType = (int)recruitCenterType;
            return CardDrawInfoDic.ContainsKey(drawType)?CardDrawInfoDic[drawType]:null;
            
        }

        /// <summary>
        /// Only the limited-time record's tasks are touched. Every task with a matching mission ID
        /// gets the new status and progress, and nothing happens if no such record is stored.
        /// </summary>
        public void UpdateCardDrawMissionInfo(protocol.MissionInfo info)
        {
            protocol.CardDrawInfo res = getCardDrawInfoByType(RecruitCenterType.RecruitCenterType_limitTime);
            if (res != null)
            {
                for (int i = 0; i < res.tasks.Count; i++)
                {
                    if (info.mission_id == res.tasks[i].mission_id)
                    {
                        res.tasks[i].status = info.status;
                        res.tasks[i].progress = info.progress;
                       
                    }
                }
            }
        }

        /// <summary>
        /// 任务领取完成(S2CMissionComplete时修改对应返回taskid的status为2已领取)
        /// </summary>
        public void setTaskStatue(int taskId)
        {
            // Stops at the first matching task. With no limited-time record stored, the call does
            // nothing.
            protocol.CardDrawInfo record = getCardDrawInfoByType(RecruitCenterType.RecruitCenterType_limitTime);
            if (record != null)
            {
                for (int i = 0; i < record.tasks.Count; i++)
                {
                    if (taskId == record.tasks[i].mission_id)
                    {
                        record.tasks[i].status = 2;
                        break;
                    }
                }
            }
            
        }

        /// <summary>
        /// Unlike the UpdateCardDrawInfo overloads, this does not check ended, so every listed
        /// entry is stored whether ended or not.
        /// </summary>
        public void UpdateCardDrawInfoNtf(protocol.S2CCardDrawInfoNtf ntf)
        {
            foreach (protocol.CardDrawInfo item in ntf.draw_infos)
            {

                if (CardDrawInfoDic.ContainsKey(item.draw_type))
                {
                    CardDrawInfoDic[item.draw_type] = item;
                }
                else
                {
                    CardDrawInfoDic.Add(item.draw_type, item);
                }
            }
            this.limitTimeActivityConf = ntf.activity_conf;
        }

        public protocol.CardDrawActivityConf GetLimitTimeActivityConf()
        {
            return this.limitTimeActivityConf;
        }
    }
}
