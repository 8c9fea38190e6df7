/*
 * Holds the client state of the turntable lucky-draw activity, which runs a normal and a high
 * table side by side. UpdateData takes the server's two-entry info response and picks the normal
 * entry by the first entry's type. It copies the ticket costs and, through CheckTimeLimit, parses
 * the activity times and sets the preview and open flags and the countdown text. UpdateRewardData
 * and UpdateRankData rebuild the reward and ranking lists from their own responses and broadcast
 * messages so views refresh. HasNotice combines these flags with player attributes for the red
 * dot, using the notice data until UpdateData has completed.
 */
using UnityEngine;
using GameData;
using protocol;
using System.Linq;
using System;
using System.Collections.Generic;
using System.Globalization;

namespace GameModel
{
/// <summary>
/// One reward tier for ranking or points; nRank through lastRank is the rank range, while point
/// rewards fill only nNeedPoint and rewardList.
/// </summary>
public class TurnplateRewardItem
{
    public int nIndex;
    public int nRank;
    /// <summary>
    /// UpdateRewardData always sets this to the same value as lastRank.
    /// </summary>
    public int nnextRank;
    public int lastRank;
    public bool bHasGiveOut;        //礼品是否已经领取
    public int nNeedPoint;          //获取礼品所需积分
    public List<ItemData> rewardList = new List<ItemData>();
}

public class TurnplateLuckyDrawData : ModelData {
    public int activityID;
    /// <summary>
    /// Overwritten from cur_get_scores; CanReceiveAward uses its count as the index of the next
    /// point box.
    /// </summary>
    public List<int> pointList;       //积分列表
    public string startTime;                //开始时间
    public string endTime;                  //结束时间
    public string preShowTime;              //提前显示时间
    public List<TurnTableItem> itemList;    //旋转转盘表
    public List<TurnTableItem> highItemList;    //旋转转盘表
    public int curScore;                    //当前积分
    public bool bForceUseTicket;            //是否可以使用蓝钻兑换之前的转动票
    public string toggleTimeTips;           //倒计时提醒

    public System.DateTime startDateTime;   //系统转换后的开始时间
    public System.DateTime endDateTime;     //系统转换后的结束时间 
    public System.DateTime preDateTime;     //系统转换后的提前显示时间

    public int m_rank;  //玩家排行
    public int mCostTicketsOneTime;    //每次使用的转盘点卷数量
    public int mCostTicketsTenTimes;   //单次十连的转盘点卷数量
    public int mHappyTicketsExchangeYB;//兑换转盘点卷的价格
    public int mAddPointWithOneDraw;   //一次抽奖增加的积分
    public int mCostHighTicketsOneTime;    //每次使用的转盘点卷数量
    public int mCostHighTicketsTenTimes;   //单次十连的转盘点卷数量
    public int mHighHappyTicketsExchangeYB;//兑换转盘点卷的价格
    public int mHighAddPointWithOneDraw;   //一次抽奖增加的积分
    public List<TurnplateRewardItem> rankRewardList = null;    //排行榜奖励列表
    public List<TurnplateRewardItem> highRankRewardList = null;  //高级排行榜奖励列表
    public List<TurnplateRewardItem> pointRewardList = null;  //积分奖励列表
    /// <summary>
    /// Number of point boxes; once pointList holds this many entries CanReceiveAward returns false.
    /// </summary>
    private const byte MAX_POINT_BOX_NUM = 4;

    private NoticeData _noticeData;
    /// <summary>
    /// Set at the end of UpdateData; until then HasNotice relies on the notice data instead of live
    /// activity state.
    /// </summary>
    private bool isTurnplateDrawReq = false;   //是否从服务端请求过答案
    public bool bTurnplateDrawTips = false;    //普通转盘是否显示活动提醒
    public bool bVIPTurnplateDrawTips = false; //高级转盘是否显示活动提醒

    List<TurnplateRankData> m_rankList = null;

    public bool bShowTurnplatePanel = false;//是否显示抽奖界面 
    public bool bFirstShowTurnplate = true; //是否是第一次显示抽奖界面
   
    public bool isHasRewardToReceive = false;
    public bool bInEventOpen = false;       //是否活动中
    public bool bEventShowTime = false;     //是否预告
    public int bFirstShowPanel = 0;             //是否从未查看过游戏规则

    public TurnplateLuckyDrawData()
    {
        itemList = new List<TurnTableItem>();
        highItemList = new List<TurnTableItem>();
        rankRewardList = new List<TurnplateRewardItem>();
        highRankRewardList = new List<TurnplateRewardItem>();
        pointRewardList = new List<TurnplateRewardItem>();
        m_rankList = new List<TurnplateRankData>();

    }

    /// <summary>
    /// The panel and event flags are reset first, so a response rejected below leaves them all
    /// false.
    /// </summary>
    public void UpdateData( C2SActivityTurnTableInfoResponse data )
    {
        bShowTurnplatePanel = false;
        bInEventOpen = false;
        bEventShowTime = false;
        bFirstShowPanel = data.if_rule_viewed;
        if( data != null )
        {
            // The response must hold exactly two tables; otherwise the method returns before
            // isTurnplateDrawReq is set.
            if( data.info.Count != 2 )
                return;

            // Times, activity id and scores always come from info[0], whichever table it is.
            startTime = data.info[0].start_time;
            endTime = data.info[0].end_time;
            preShowTime = data.info[0].pre_show_time;
            activityID = data.info[0].activity_id;
            pointList = data.info[0].cur_get_scores;
            bForceUseTicket = data.info[0].force_use_tiket == 1 ? true : false;
            //显示抽奖界面需要倒计时，当倒计时走完的时候，会隐藏抽奖界面，这时候需要判断抽奖倒计时时间已走完，不会再次显示
            bShowTurnplatePanel = data.info[0].extra_show_second > 0;
            // Type 0 means info[0] is the normal table and info[1] the high one; type 1 swaps
            // them. Any other type, or an activity id of 0, leaves the costs and parsed times
            // untouched.
            if( data.info[0].type == 0 )
            {
                if( activityID != 0 )
                {
                    mCostTicketsOneTime = data.info[0].cost_happy_ticket;
                    mCostTicketsTenTimes = data.info[0].multi_cost_happy_ticket;
                    mHappyTicketsExchangeYB = data.info[0].happy_ticket_price;
                    mAddPointWithOneDraw = data.info[0].per_draw_score;
                    mCostHighTicketsOneTime = data.info[1].cost_happy_ticket;
                    mCostHighTicketsTenTimes = data.info[1].multi_cost_happy_ticket;
                    mHighHappyTicketsExchangeYB = data.info[1].happy_ticket_price;
                    mHighAddPointWithOneDraw = data.info[1].per_draw_score;
                    //检查是否有转盘活动
                    CheckTimeLimit( data.info[0], data.info[1], startTime, endTime, preShowTime );
                }
            }
            else if( data.info[0].type == 1 )
            {
                if( activityID != 0 )
                {
                    mCostTicketsOneTime = data.info[1].cost_happy_ticket;
                    mCostTicketsTenTimes = data.info[1].multi_cost_happy_ticket;
                    mHappyTicketsExchangeYB = data.info[1].happy_ticket_price;
                    mAddPointWithOneDraw = data.info[1].per_draw_score;
                    mCostHighTicketsOneTime = data.info[0].cost_happy_ticket;
                    mCostHighTicketsTenTimes = data.info[0].multi_cost_happy_ticket;
                    mHighHappyTicketsExchangeYB = data.info[0].happy_ticket_price;
                    mHighAddPointWithOneDraw = data.info[0].per_draw_score;
                    //检查是否有转盘活动
                    CheckTimeLimit( data.info[1], data.info[0], startTime, endTime, preShowTime );
                }
                
            }
        }
        isTurnplateDrawReq = true;
    }

    /// <summary>
    /// data1 is the normal table and data2 the high one. Nothing happens unless both time strings
    /// are non-empty. The table lists, score and countdown text are taken only when
    /// bShowTurnplatePanel is set.
    /// </summary>
    public void CheckTimeLimit( TurnTableInfo data1, TurnTableInfo data2, string startTime, string endTime, string preTime )
    {
        if( startTime != string.Empty && endTime != string.Empty )
        {
            DateTime start = System.DateTime.ParseExact( startTime, "yyyy:MM:dd-HH:mm:ss", System.Globalization.CultureInfo.InvariantCulture );
            DateTime end = System.DateTime.ParseExact( endTime, "yyyy:MM:dd-HH:mm:ss", System.Globalization.CultureInfo.InvariantCulture );
            
            startDateTime = start;
            endDateTime = end;
            DateTime curTime = TimeUtil.ConvertIntDateTime( TimeUtil.TimeStamp );

            TimeSpan gap = curTime.Subtract( start );
            TimeSpan surplus = end.Subtract( curTime );
            TimeSpan diff = default( TimeSpan );

            if( bShowTurnplatePanel )
            {
                curScore = data1.score;
                itemList = data1.item_list;
                pointList = data1.cur_get_scores;
                highItemList = data2.item_list;
                if( preTime != string.Empty )
                {
                    preDateTime = DateTime.ParseExact( preTime, "yyyy:MM:dd-HH:mm:ss", System.Globalization.CultureInfo.InvariantCulture );
                    diff = curTime.Subtract( preDateTime );
                }
                // Preview means the preview time has passed but the start has not. Open means
                // strictly after start and before end, and ended means past end. At exactly the
                // start or end second no branch matches, so the flags stay false and
                // toggleTimeTips keeps its earlier value.
                if( preTime != string.Empty && diff.TotalSeconds > 0 && gap.TotalSeconds < 0 )
                {
                    bEventShowTime = true;
                    toggleTimeTips = string.Format(PromptData.GetPrompt("ActPreShowTimeDes"),startDateTime.Month, startDateTime.Day);
                }
                else if( gap.TotalSeconds > 0 && surplus.TotalSeconds > 0 )
                {
                    bInEventOpen = true;

                    // When GetDataTime reports a non-zero Day, the text shows the day count;
                    // otherwise it shows the remaining seconds formatted with eTime_4.
                    DataTimeObj timeObj = TimeUtil.GetDataTime( ( int )surplus.TotalSeconds );
                    if (timeObj.Day != 0)
                    {
                        toggleTimeTips = string.Format(PromptData.GetPrompt("SomeDay"), timeObj.Day) + PromptData.GetPrompt("SericeActivityEnd");
                    }
                    else
                    {
                        toggleTimeTips = TimeUtil.formatLongTime((int)surplus.TotalSeconds, eTimeFormat.eTime_4) + PromptData.GetPrompt("SericeActivityEnd");
                    }
                }
                else if( surplus.TotalSeconds < 0 )
                {
                    toggleTimeTips = PromptData.GetPrompt( "ActivityEnd" );
                }
            }
        }
    }

    /// <summary>
    /// Rebuilds all three lists from scratch. Ranking entries with an empty reward string are
    /// skipped but keep their source index in nIndex. Reward strings are id;count pairs joined by
    /// '|', and pairs of another shape are dropped.
    /// </summary>
    public void UpdateRewardData( List<TurnTableRankReward> highRankList, List<TurnTableRankReward> rankList, List<TurnTableScoreReward> pointList )
    {

        rankRewardList.Clear();
        highRankRewardList.Clear();
        pointRewardList.Clear();

        //重构数据
        for( int i = 0; i < rankList.Count; i++ )
        {
            if( rankList != null && rankList[i].reward != null && rankList[i].reward != string.Empty )
            {
                TurnplateRewardItem data = new TurnplateRewardItem();
                data.nIndex = i;    
                data.nNeedPoint = rankList[i].score;
                data.nRank = rankList[i].rank;
                string[] tempStr = rankList[i].reward.Split( '|' );
                for( int m = 0; m < tempStr.Length; m++ )
                {
                    string[] itemStr = tempStr[m].Split( ';' );
                    if( itemStr.Length == 2 )
                    {
                        ItemData itemdata = new ItemData();
                        itemdata.m_nItemID = int.Parse( itemStr[0] );
                        itemdata.count = int.Parse( itemStr[1] );
                        itemdata.UpdateItemData( false );
                        data.rewardList.Add( itemdata );
                    }
                }
                // Each tier is given an end one below the next tier's start; the last entry,
                // having no next tier, covers only its own rank.
                data.lastRank = i + 1 < rankList.Count ? rankList[i + 1].rank - 1 : data.nRank;
                // E.g. ranks 1, 2, 4, 11 give lastRank 1, 3, 10 and 11. The next entry's rank is
                // read even when that entry is skipped for an empty reward. Both branches give
                // nnextRank the lastRank value.
                if(data.lastRank == data.nRank)
                {
                    data.nnextRank = data.nRank;
                }
                else
                {
                    data.nnextRank = data.lastRank;
                }
                rankRewardList.Add( data );
            }
        }


        for( int i = 0; i < highRankList.Count; i++ )
        {
            if( highRankList != null && highRankList[i].reward != null && highRankList[i].reward != string.Empty )
            {
                TurnplateRewardItem data = new TurnplateRewardItem();
                data.nIndex = i;
                data.nNeedPoint = highRankList[i].score;
                data.nRank = highRankList[i].rank;
                string[] tempStr = highRankList[i].reward.Split( '|' );
                for( int m = 0; m < tempStr.Length; m++ )
                {
                    string[] itemStr = tempStr[m].Split( ';' );
                    if( itemStr.Length == 2 )
                    {
                        ItemData itemdata = new ItemData();
                        itemdata.m_nItemID = int.Parse( itemStr[0] );
                        itemdata.count = int.Parse( itemStr[1] );
                        itemdata.UpdateItemData( false );
                        data.rewardList.Add( itemdata );
                    }
                }
                // Same range rule as the normal ranking list above.
                data.lastRank = i + 1 < highRankList.Count ? highRankList[i + 1].rank - 1 : data.nRank;
                if (data.lastRank == data.nRank)
                {
                    data.nnextRank = data.nRank;
                }
                else
                {
                    data.nnextRank = data.lastRank;
                }
                highRankRewardList.Add( data );
            }
        }

        // Point rewards keep server order; GetActiveProgress and CanReceiveAward expect nNeedPoint
        // to rise along the list.
        for( int i = 0; i < pointList.Count; i++ )
        {
            TurnplateRewardItem data = new TurnplateRewardItem();
            data.nNeedPoint = pointList[i].score;
            string[] tempStr = pointList[i].reward.Split( '|' );
            for( int m = 0; m < tempStr.Length; m++ )
            {
                string[] itemStr = tempStr[m].Split( ';' );
                if( itemStr.Length == 2 )
                {
                    ItemData itemdata = new ItemData();
                    itemdata.m_nItemID = int.Parse( itemStr[0] );
                    itemdata.count = int.Parse( itemStr[1] );
                    itemdata.UpdateItemData( false );
                    data.rewardList.Add( itemdata );
                }
            }
            pointRewardList.Add( data );
        }
        // Sent before isHasRewardToReceive is recomputed on the next line.
        Global.Messenger.Broadcast(DgMsgID.DG_TURNTABLEREWARD);

        isHasRewardToReceive = CanReceiveAward();
    }

    /// <summary>
    /// Rebuilds only the point rewards, without a broadcast, then refreshes isHasRewardToReceive.
    /// </summary>
    public void UpdateRewardListData( List<TurnTableScoreReward> pointList )
    {
        pointRewardList.Clear();
       
        for( int i = 0; i < pointList.Count; i++ )
        {
            TurnplateRewardItem data = new TurnplateRewardItem();
            data.nNeedPoint = pointList[i].score;
            string[] tempStr = pointList[i].reward.Split( '|' );
            for( int m = 0; m < tempStr.Length; m++ )
            {
                string[] itemStr = tempStr[m].Split( ';' );
                if( itemStr.Length == 2 )
                {
                    ItemData itemdata = new ItemData();
                    itemdata.m_nItemID = int.Parse( itemStr[0] );
                    itemdata.count = int.Parse( itemStr[1] );
                    itemdata.UpdateItemData( false );
                    data.rewardList.Add( itemdata );
                }
            }
            pointRewardList.Add( data );
        }
       
        isHasRewardToReceive = CanReceiveAward();
    }

    /// <summary>
    /// The next box is taken as the reward at index pointList.Count, so with two entries in
    /// pointList the third reward's nNeedPoint is compared with curScore. Returns false once
    /// MAX_POINT_BOX_NUM entries exist or no point rewards are loaded.
    /// </summary>
    public bool CanReceiveAward()
    {
        if(pointList != null && pointList.Count < MAX_POINT_BOX_NUM)
        {
            if(GetTurnplateRewardList() == null)
                return false;

            if( curScore >= GetTurnplateRewardList()[pointList.Count].nNeedPoint )
                return true;
            else
                return false;
        }
        else
            return false;
    }

    /// <summary>
    /// A null or empty list returns early, keeping the previous ranking and m_rank; null items are
    /// skipped.
    /// </summary>
    public void UpdateRankData( List<TurnTableRankItem> rankList, int rankMe )
    {
        if( rankList == null || rankList.Count == 0 )
            return;

        m_rankList.Clear();
        TurnplateRankData rankData;
        for( int i = 0; i < rankList.Count; i++ )
        {
            if( rankList[i] == null )
                continue;

            TurnplateRankData.AddData( rankList[i], out rankData );
            m_rankList.Add( rankData );
        }

        m_rank = rankMe;
        Global.Messenger.Broadcast( DgMsgID.DG_TURNTABLERANK );
    }

    //获取活跃进度
    public float GetActiveProgress( int curNum )
    {
        // Maps a score to 0..1, giving each gap between thresholds an equal share. With thresholds
        // 10, 20, 40, 80 each gap is 1/3, and 30 lies halfway between 20 and 40, so the result is
        // 1/3 + 0.5 × 1/3 = 0.5. Scores below the first threshold give 0, and reaching the last
        // gives 1.
        if( curNum >= pointRewardList[pointRewardList.Count -1].nNeedPoint )
            return 1;
        float curval = 0f;
        float num = 1f / ( pointRewardList.Count-1 );
        for( int i = 0; i < pointRewardList.Count; i++ )
        {
            if( curNum < pointRewardList[i].nNeedPoint )
            {
                float tmp = 0;
                if( i == 0 )
                {
                    curval = 0;
                }
                else
                {
                    float v1 = curNum - pointRewardList[i - 1].nNeedPoint;
                    float v2 = pointRewardList[i].nNeedPoint - pointRewardList[i - 1].nNeedPoint;
                    curval = v1 / v2 * num;
                    tmp = ( i - 1 ) * num;
                }

                curval += tmp;
                break;
            }
        }
        return curval;
    }

    public List<TurnplateRankData> GetTurnplateRankList()
    {
        // Returns null instead of an empty list, as GetTurnplateRewardList does.
        if( m_rankList != null && m_rankList.Count != 0)
        {
            return m_rankList;
        }
        else
            return null;
    }

    public List<TurnplateRewardItem> GetTurnplateRewardList()
    {
        if( pointRewardList != null && pointRewardList.Count != 0)
        {
            return pointRewardList;
        }
        return null;
    }

    //红点显示处理
    public bool HasNotice()
    {
        //还没请求到数据的时候，根据是否第一次登录来判断，是则提示
        if(!isTurnplateDrawReq)
        {
            // Before data arrives, the dot shows only on first display and when the notice data
            // flags the turntable.
            return bFirstShowTurnplate && noticeData.GetNoticeState(eNoticeNotifyType.TURN_TABLE);
        }
        else
        {
            PlayerModel playerModel = ModelLayer.Instance.playerModel;
            int drawTicketsNum = playerModel.GetPlayerAttrInt(PlayerAttrID.portableBarn);//转盘点卷数
            int handHeldDiamond = playerModel.GetPlayerAttrInt(PlayerAttrID.increaseDiamonds);  //手握钻石

            // Once data is loaded, the dot needs the event to be open plus tickets, diamonds, a
            // first visit or a claimable point reward.
            return bInEventOpen && ((drawTicketsNum > 0 || handHeldDiamond > 0 || bFirstShowTurnplate) || isHasRewardToReceive);
        }
    }

    /// <summary>
    /// Looked up from ModelLayer on first use, then cached.
    /// </summary>
    private NoticeData noticeData
    {
        get
        {
            if (_noticeData == null)
            {
                _noticeData = ModelLayer.Instance.noticeData;
            }

            return _noticeData;
        }
    }
}


//每一轮的排行信息
public class TurnplateRankData : DataBase
{
    public long userID;     //玩家id
    public string nickName; //字符串长度？（玩家昵称）
    public int rank;        //玩家在排行榜上的排名
    public int score;       //积分
    public int entityId;    //三段式
    public int serverId;    //伺服器id

    /// <summary>
    /// Copies one protocol ranking row field by field; arg must be non-null, which UpdateRankData
    /// ensures.
    /// </summary>
    public static void AddData( TurnTableRankItem arg, out TurnplateRankData outData )
    {
        TurnplateRankData data = new TurnplateRankData();
        data.userID = arg.player_id;
        data.nickName = arg.nickname;
        data.rank = arg.rank;
        data.score = arg.score;
        data.entityId = arg.cur_entity;
        data.serverId = arg.server_id;

        outData = data;
    }
}
}
