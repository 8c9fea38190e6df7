/*
 * Turns a protocol slot-machine activity config into a client-side record and answers whether the
 * activity may be opened. AddData copies the scalar fields and parses the colon-separated time
 * strings into DateTime values. It also splits the reward strings into id/count pairs and turns
 * the rank reward list into rank ranges. GetActivityOpenState compares the time from
 * TimeUtil.TimeStamp with the parsed DateTime values. CanOpenActivity and CheckCanOpenActivity
 * both build on it; the latter first checks the system-open gate and can show a prompt for the
 * failing check.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using GameData;
using protocol;

namespace GameModel
{
    /// <summary>
    /// Holds one slot-machine activity config built by AddData, keeping the raw time strings
    /// alongside the DateTime values and parsed lists derived from them.
    /// </summary>
    public class SlotMachineActivityConfigData
    {
        public int id;         //活动id
        public string desc;    //活动名称
        public int seq_id;     //活动序号
        public int start_level;//开始等级
        public int end_level;  //结束等级
        public string start_time;//活动开始时间
        public string end_time;  //活动结束时间
        /// <summary>
        /// Filled by ParseActivityDataTime; this and end_DateTime stay DateTime.MinValue when
        /// either time string is empty.
        /// </summary>
        public System.DateTime start_DateTime; //活动开始时间
        public System.DateTime end_DateTime;   //活动结束时间
        public string tab_name;       //活动tab显示标签描述
        public int consume_num;   //普通版抽一次需要的幸运币数量
        public int consume_price; //神秘版押注时，一次消耗幸运币
        public int change_consume;//神秘版所花费幸运币兑换神秘版钥匙的比例，1神秘币兑换change_consume把神秘钥匙

        public List<ItemShowDefine> normal_itemList;  //普通物品奖励显示列表
        public List<ItemShowDefine> best_itemList;    //神秘物品奖励显示列表

        /// <summary>
        /// Each entry covers ranks rank through endRank; this is null when the protocol list was
        /// null.
        /// </summary>
        public List<SlotMachineActivityRankRewardConfigData> rank_rewards;    //排行榜奖励列表

        /// <summary>
        /// Sets outdata to null for a null config; otherwise every field is filled, and a time or
        /// reward string that does not parse makes the call throw.
        /// </summary>
        public static void AddData(SlotMachineActivityConfig itemConfigData, out  SlotMachineActivityConfigData outdata)
        {
            if (itemConfigData == null)
            {
                outdata = null;
                return;
            }

            SlotMachineActivityConfigData data = new SlotMachineActivityConfigData();

            data.id = itemConfigData.id;
            data.tab_name = itemConfigData.tab_name;
            data.desc = itemConfigData.desc;
            data.seq_id = itemConfigData.seq_id;
            data.start_time = itemConfigData.start_time;
            data.end_time = itemConfigData.end_time;
            // Must follow the two string assignments above, since it reads data.start_time and
            // data.end_time.
            ParseActivityDataTime(data.start_time, data.end_time, out data.start_DateTime, out data.end_DateTime);
            data.start_level = itemConfigData.start_level;
            data.end_level = itemConfigData.end_level;
            data.consume_num = itemConfigData.consume_num;
            data.consume_price = itemConfigData.consume_price;
            data.change_consume = itemConfigData.change_consume;
            ParseRewardItems(itemConfigData.normal_item, out data.normal_itemList);
            ParseRewardItems(itemConfigData.best_item, out data.best_itemList);
            

            // rank_rewards stays null when the protocol list is null, and an empty protocol list
            // yields an empty list.
            if (itemConfigData.rank_rewards != null && itemConfigData.rank_rewards.Count >= 0)
            {
                data.rank_rewards = new List<SlotMachineActivityRankRewardConfigData>();
                for (int i = 0; i < itemConfigData.rank_rewards.Count; ++i)
                {
                    protocol.SlotMachineActivityRankRewardConfig info = itemConfigData.rank_rewards[i];
                    // Null entries are skipped, so the range pass below pairs each kept entry with
                    // the next kept one.
                    if (info == null)
                        continue;

                    SlotMachineActivityRankRewardConfigData rewardInfo = null;

                    ParseRankReward(info, out rewardInfo);
                    data.rank_rewards.Add(rewardInfo);
                }


                // Each tier ends one rank before the next tier starts; e.g. ranks 1, 4, 11, 51
                // give the ranges 1-3, 4-10 and 11-50.
                for (int i = 1; i < data.rank_rewards.Count; ++i)
                {
                    data.rank_rewards[i-1].endRank = data.rank_rewards[i].rank - 1; ;
                }
                // The last entry has no following tier, so it is removed after serving as the end
                // boundary of the one before it; in the example the rank-51 entry is dropped.
                if (data.rank_rewards.Count > 0)
                    data.rank_rewards.RemoveAt(data.rank_rewards.Count-1);
            }


            outdata = data;

        }

        /// <summary>
        /// Parses id;count pairs joined by '|', e.g. 1001;5|1002;1 gives two items. Empty input or
        /// the string 0 leaves the list null. Pieces that are empty or do not split into exactly
        /// two parts are skipped, and non-numeric parts make int.Parse throw.
        /// </summary>
        static void ParseRewardItems(string itemListStr, out List<ItemShowDefine> outItemList)
        {
            string[] spiltItem = null;
            outItemList = null;

            if (string.IsNullOrEmpty(itemListStr) == false && itemListStr != "0")
            {
                outItemList = new List<ItemShowDefine>();
                string[] spiltReward = itemListStr.Split('|');
                for (int index = 0; index < spiltReward.Length; ++index)
                {
                    if (string.IsNullOrEmpty(spiltReward[index])) continue;
                    spiltItem = spiltReward[index].Split(';');
                    if (spiltItem != null && spiltItem.Length == 2)
                    {
                        ItemShowDefine show = new ItemShowDefine();
                        show.id = int.Parse(spiltItem[0]);
                        show.count = int.Parse(spiltItem[1]);

                        outItemList.Add(show);
                    }
                }
            }
        }

        static void ParseActivityDataTime(string start, string end, out DateTime startD, out DateTime endD)
        {
            startD = DateTime.MinValue;
            endD = DateTime.MinValue;
            string strStart = start;
            string strEnd = end;
            // Both strings must be non-empty for either to be parsed; otherwise both outputs stay
            // DateTime.MinValue.
            if (strStart != "" && strEnd != "" && strStart != string.Empty && strEnd != string.Empty)
            {
                // The format uses colons between date parts, e.g. "2000:01:31-20:00:00";
                // InvariantCulture keeps each colon a literal colon.
                DateTime start1 = DateTime.ParseExact(strStart, "yyyy:MM:dd-HH:mm:ss", System.Globalization.CultureInfo.InvariantCulture);
                DateTime end1 = DateTime.ParseExact(strEnd, "yyyy:MM:dd-HH:mm:ss", System.Globalization.CultureInfo.InvariantCulture);
               
                startD = start1;
                endD = end1;
            }
        }

        //获取活动时间状态
        public void GetActivityOpenState(out SlotMachineOpenState activityState, out double endSeconds)
        {
            // Before start_DateTime the state is not open; after end_DateTime it is ended and
            // endSeconds holds the seconds since the end; otherwise it is opening, including at
            // exactly the start or end second. endSeconds stays -1 unless ended. Unparsed times
            // are both DateTime.MinValue, so they give ended with a very large endSeconds.
            activityState = SlotMachineOpenState.SMOS_ActivityNotOpen;
            endSeconds = -1;
            DateTime curTime = GameData.TimeUtil.ConvertIntDateTime(GameData.TimeUtil.TimeStamp);

            TimeSpan gap = curTime.Subtract(this.start_DateTime);
            TimeSpan surplus = this.end_DateTime.Subtract(curTime);

            if (gap.TotalSeconds < 0)
            {
                activityState = SlotMachineOpenState.SMOS_ActivityNotOpen;
            }
            else if (surplus.TotalSeconds < 0)
            {
                endSeconds = -surplus.TotalSeconds;
                activityState = SlotMachineOpenState.SMOS_ActivityEnd;
            }
            else
            {
                activityState = SlotMachineOpenState.SMOS_ActivityIsOpening;
            }
        }

        //--是否能开启抽奖活动
        public bool CanOpenActivity()
        {
            //--判断活动状态
            SlotMachineOpenState activityState;
            double endSeconds = 0;
            GetActivityOpenState(out activityState, out endSeconds);

            if (activityState == SlotMachineOpenState.SMOS_ActivityIsOpening)
                return true;
            else if (activityState == SlotMachineOpenState.SMOS_ActivityEnd)
            {
                // The activity stays usable for one day (86400 seconds) after it ends; an end
                // exactly one day ago still returns true.
                if (endSeconds <= 1 * 24 * 3600)
                    return true;
            }

            return false;

       }

        /// <summary>
        /// Unlike CanOpenActivity, this first requires system activity_type20 to be open, and when
        /// needShowFlyTip is set it shows a prompt for whichever check fails.
        /// </summary>
        public bool CheckCanOpenActivity(bool needShowFlyTip = false)
        {
            //--判断系统是否开放
            SystemOpenModel systemOpenMode = ModelLayer.Instance.systemOpenModel;
            if (systemOpenMode.IsSystemOpen((int)GameData.ENSystemID.activity_type20) == false)
            {
                if(needShowFlyTip)
                    systemOpenMode.SystemNotOpenShow(ENSystemID.activity_type20);

                return false;
            }

            //--判断活动状态
            SlotMachineOpenState activityState;
            double endSeconds = 0;
            GetActivityOpenState(out activityState, out endSeconds);

            // An ended activity is rejected once endSeconds reaches 86400, so at exactly one day
            // this returns false while CanOpenActivity returns true.
            if (activityState == SlotMachineOpenState.SMOS_ActivityNotOpen)
            {
                if (needShowFlyTip)
                    Global.Messenger.Broadcast<string, object>(DgMsgID.DG_SETPROPERTY, "UGUI_Prompt_TipsCtrl", GameData.PromptData.GetPrompt("SlotMachineNotFind"));
                return false;
            }
            else if (activityState == SlotMachineOpenState.SMOS_ActivityEnd && endSeconds >= 1 * 24 * 3600)
            {
                if (needShowFlyTip)
                    Global.Messenger.Broadcast<string, object>(DgMsgID.DG_SETPROPERTY, "UGUI_Prompt_TipsCtrl", GameData.PromptData.GetPrompt("ActivityEnd"));
                return false;
            }
           
            // Reached when the activity is open or ended less than a day ago.
            return true;
        }


        /// <summary>
        /// endRank starts equal to rank, and AddData overwrites it for every entry except the last.
        /// info must be non-null; AddData filters nulls before calling.
        /// </summary>
        static void ParseRankReward(SlotMachineActivityRankRewardConfig info, out SlotMachineActivityRankRewardConfigData outData)
        {
            SlotMachineActivityRankRewardConfigData newData = new SlotMachineActivityRankRewardConfigData();
            newData.rank = info.rank;
            newData.endRank = info.rank;
            newData.itemList = GameData.RewardData.GetShowListItems_New(info.reward);
            newData.score = info.score;

            outData = newData;
        }
    }


    /// <summary>
    /// Display pair of an item id and count parsed from an id;count string.
    /// </summary>
    public class ItemShowDefine
    {
        public int id;
        public int count;

        /// <summary>
        /// Always yields a new object. Empty input, or a string that does not split into exactly
        /// two parts, leaves id and count at 0; non-numeric parts make int.Parse throw.
        /// </summary>
        public static void AddData(string strDefine, out  ItemShowDefine itemShow)
        {
            ItemShowDefine showDefine = new ItemShowDefine();
            if (string.IsNullOrEmpty(strDefine) == false)
            {
                string[] spiltItem = strDefine.Split(';');
                if (spiltItem != null && spiltItem.Length == 2)
                {
                    showDefine.id = int.Parse(spiltItem[0]);
                    showDefine.count = int.Parse(spiltItem[1]);
                }
            }

            itemShow = showDefine;
        }
    }

    /// <summary>
    /// Reward tier covering ranks rank through endRank inclusive.
    /// </summary>
    public class SlotMachineActivityRankRewardConfigData
    {
        public int rank;
        public int endRank;
        public List<ItemData> itemList;   //奖励物品列表
        public int score;   //排行榜积分

    }
}
