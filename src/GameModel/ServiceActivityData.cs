/*
 * Tracks server-opening activities. Initialize parses the service activity table into templates
 * keyed by activity ID, and UpdateActivityDict replaces the per-activity server state.
 * bActivityOver joins both by ID and, depending on the activity type, checks player progress from
 * the player, team, PVM and master models against the template condition, the drawn flag and an
 * award window measured from ServeiceActivityOpenTime. bActivityBtn asks whether any tracked
 * activity is currently claimable. Times are TimeUtil.TimeStamp seconds, while template award
 * times are in hours.
 */
using GameData;
using System;
using System.Collections.Generic;
using Tableload;
using JalreRia;


namespace GameModel
{
public class ServiceActivityData : ModelData
{
    /// <summary>
    /// Templates keyed by nActivityId and filled by ParseData; a later row with the same ID
    /// overwrites the earlier one.
    /// </summary>
    public Dictionary<int, ServiceActivityTemplate> m_DictTemplate = new Dictionary<int, ServiceActivityTemplate>();
    /// <summary>
    /// Server state per service_activity_id, rebuilt from scratch on each UpdateActivityDict call.
    /// </summary>
    public Dictionary<int, protocol.ServiceActivityInfo> m_DictActivity = new Dictionary<int, protocol.ServiceActivityInfo>();
    /// <summary>
    /// Backing cache for the dirInfo property, filled on first access.
    /// </summary>
    SceneDirInfoData _dirInfo = null;

    /// <summary>
    /// Activity start, in the same seconds as TimeUtil.TimeStamp; every award window is counted
    /// from here.
    /// </summary>
    public long ServeiceActivityOpenTime;

	public bool bShowServiceBtn = true;

    public static bool IsServiceActivityOpen = true;

    /// <summary>
    /// 更新dictActivity
    /// </summary>
    /// <param name="activityList"></param>
    public void UpdateActivityDict(List<protocol.ServiceActivityInfo> activityList)
    {
        // Clearing first means a null or empty list leaves no activities, and a duplicate ID in
        // the list keeps its last entry.
        m_DictActivity.Clear();

        if (activityList == null)
            return;

        for (int i = 0; i < activityList.Count; i++)
        {
            m_DictActivity[activityList[i].service_activity_id] = activityList[i];
        }
    }

    /// <summary>
    /// True as soon as any activity with server state passes bActivityOver; false when the
    /// dictionary is empty.
    /// </summary>
    public bool bActivityBtn()
    {
        var _iter = m_DictActivity.GetEnumerator();
        while (_iter.MoveNext())
        {
            if (bActivityOver(_iter.Current.Key))
                return true;
        }
        return false;
    }

    /// <summary>
    /// 活动时间是不是结束了
    /// </summary>
    /// <param name="activityID"></param>
    /// <returns></returns>
    public bool bActivityTimeOver(int activityID)
    {
        bool overTime = false;
        // IDs 1001 and 1002 end at the global ServiceActivityEndTime rather than at a table award
        // time.
        if (activityID >= 1001 && activityID <= 1002)
        {

            if (((GameData.TimeUtil.ServiceActivityEndTime - GameData.TimeUtil.TimeStamp) <= 0L))
                overTime = true;
        }
        else
        {
            // TryGetValue leaves the template null for an ID missing from the table; such an
            // activity has no award time and counts as over.
            ServiceActivityTemplate serviceActicityTemplate = null;
            m_DictTemplate.TryGetValue(activityID, out serviceActicityTemplate);

            // nAwardTime is in hours: with nAwardTime 24 and 90000 seconds since open, 86400 -
            // 90000 <= 0, so the activity counts as over.
            if (serviceActicityTemplate == null || (serviceActicityTemplate.nAwardTime * 60 * 60 - (GameData.TimeUtil.TimeStamp - ServeiceActivityOpenTime) <= 0L))
                overTime = true;
        }
        return overTime;
    }

    /// <summary>
    /// Reports has_draw == 1 from the server state; an ID with no server entry reads as not
    /// received.
    /// </summary>
    public bool bReceiveReward(int activityID)
    {
        bool bIsReceive = false;
        protocol.ServiceActivityInfo serviceInfo = null;
        if (activityID != 1001 || activityID != 1002)
        {
            m_DictActivity.TryGetValue(activityID, out serviceInfo);
            if (serviceInfo != null)
            {
                bIsReceive = serviceInfo.has_draw == 1;
            }
        }
        return bIsReceive;
    }

    /// <summary>
    /// Returns true only when both a template and server state exist, the reward is not marked
    /// drawn, the award window is still open and the type-specific condition is met; every other
    /// path returns false.
    /// </summary>
    public bool bActivityOver(int activityID)
    {

        ServiceActivityTemplate serviceActicityTemplate = null;
        protocol.ServiceActivityInfo serviceInfo = null;
            

        m_DictTemplate.TryGetValue(activityID, out serviceActicityTemplate);
        m_DictActivity.TryGetValue(activityID, out serviceInfo);


        if (serviceInfo != null && serviceActicityTemplate != null)
        {
            bool timeOver = false;

            //如果 奖励时间 * 60*60 - (当前时间-服务器活动起始时间) <= 0 表示活动结束
            if ((serviceActicityTemplate.nAwardTime * 60 * 60 - (GameData.TimeUtil.TimeStamp - ServeiceActivityOpenTime) <= 0L))
                timeOver = true;

            #region
            switch (serviceActicityTemplate.eActType)
            {
                case ServiceActType.FightPower:
                {
                    int nValue = playerData.GetPlayerAttrInt(PlayerAttrID.ePAI_FightValue);
                    // The deadline test is the same as timeOver above: reaching exactly open time
                    // plus nAwardTime hours already counts as over.
                    if (serviceInfo.has_draw == 1 || !(GameData.TimeUtil.TimeStamp < (long)(ServeiceActivityOpenTime + serviceActicityTemplate.nAwardTime * 60 * 60)))
                        return false;

                    if (nValue >= serviceActicityTemplate.nActCondition)
                        return true;
                    else
                        return false;
                            
                }
                case ServiceActType.Copy:
                {
                    // The normal-copy group count is used as the group index, and that group's
                    // last normal copy ID stands for the player's progress.
                    int groupCount = pvmModel.GetGroupCount((int)NewCopyLevel.ePT_NormalCopy);
                    GroupItemData curGroup;
                    pvmModel.GetGroupData(groupCount, out curGroup);

                    sCopyItemTbl dirTbl = null;
                    sCopyInfo copyInfo;
                    stUICopyDesInfo titleInfo;
                    int copy = curGroup.GetLastCopyID(NewCopyLevel.ePT_Normal);
                    dirInfo.GetPvmCopyInfo(curGroup.groupId, copy, out copyInfo);
                    dirTbl = copyInfo.copyTbl;
                    titleInfo = dirInfo.GetBattleTitleInfo(curGroup.groupId, copy);

                    dirInfo.GetPvmCopyInfo(serviceActicityTemplate.nActCondition, out copyInfo);
                    dirTbl = copyInfo.copyTbl;
                    titleInfo = dirInfo.GetBattleTitleInfo(serviceActicityTemplate.nActCondition);

                    // Progress must strictly pass the condition: with nActCondition 105, a last
                    // copy of 106 or higher qualifies and 105 does not.
                    if (copy > serviceActicityTemplate.nActCondition && serviceInfo.has_draw == 0 && !timeOver)
                        return true;

                    return false;
                }

                case ServiceActType.Buddy:
                {
                    int nHangUp = 0;
                    // nActCondition holds a hero template ID; having that hero in the team is
                    // enough.
                    CharacterEntity hero = WorldManager.ms_TeamMgr.GetHeroByTemplateID(serviceActicityTemplate.nActCondition);
                    if (hero != null)
                        nHangUp = 1;

                    if (nHangUp >= 1 && serviceInfo.has_draw == 0 && !timeOver)
                        return true;

                    return false;
                }

                case ServiceActType.BuddyCount:
                {
                    // nActCondition is the minimum number of team members.
                    int count = WorldManager.ms_TeamMgr.GetTeamMemCount();

                    if (count >= serviceActicityTemplate.nActCondition && serviceInfo.has_draw == 0 && !timeOver)
                        return true;

                    return false;
                }

                case ServiceActType.StoneLevel:
                {
                    // nActCondition is the stone level to count and nActConditionCount how many
                    // stones at that level are required.
                    if (masterModel.GetStoneCountByLevel(serviceActicityTemplate.nActCondition) >= serviceActicityTemplate.nActConditionCount
                        && serviceInfo.has_draw == 0 && !timeOver)

                        return true;

                    return false;
                }

                case ServiceActType.FightSoulLevel:
                {
                    return false;
                }

                case ServiceActType.EquipLevel:
                {

                    // nActCondition is an equipment quality and nActConditionCount the number of
                    // pieces of that quality required.
                    if (masterModel.GetEquipCountByQuality(serviceActicityTemplate.nActCondition) >= serviceActicityTemplate.nActConditionCount
                        && serviceInfo.has_draw == 0 && !timeOver)
                        return true;

                    return false;
                }
                    
                default:
                    return false;
            }
            #endregion
        }
        return false;
    }

    /// <summary>
    /// Builds the templates from the table and reports success even when the table is empty.
    /// </summary>
    public override bool Initialize()
    {
        ParseData();
        return true;
    }
    
    private void ParseData()
    {
        foreach (var activityInfo in tablemgr.Instance.g_oTblServiceActivity.m_hTblServiceActivity)
        {
            var temp = new ServiceActivityTemplate();
            temp.nActivityId = activityInfo.Value.m_nActivityID;
            temp.eActType = (ServiceActType)activityInfo.Value.m_nActType;
            temp.nActCondition = activityInfo.Value.m_nActCondition;
            temp.nActConditionCount = activityInfo.Value.m_nActConditionCount;
            temp.dictAward = new Dictionary<int, int>();
            // m_strActAward holds id;count pairs separated by '|': "1001;5|2002;1" yields awards
            // 1001→5 and 2002→1. A repeated item ID keeps the last count, and an empty string or
            // an entry without ';' makes the parse throw.
            string[] aryActAward = activityInfo.Value.m_strActAward.Split('|');
            if (aryActAward != null && aryActAward.Length>0)
            {
                for (int i = 0; i < aryActAward.Length; i++)
                {
                    string[] item = aryActAward[i].Split(';');
                    temp.dictAward[Int32.Parse(item[0])] = Int32.Parse(item[1]);
                }
            }
            temp.nAwardCount = activityInfo.Value.m_nAwardCount;
            temp.nAwardTime= activityInfo.Value.m_nAwardTime;
            temp.nSortID = activityInfo.Value.m_nSortID;
            temp.nSystemID = activityInfo.Value.m_nSystemID;
            m_DictTemplate[temp.nActivityId] = temp;

        }

    }

    /// <summary>
    /// Fetched lazily and cached; the other model properties below read ModelLayer.Instance afresh
    /// on every access.
    /// </summary>
    SceneDirInfoData dirInfo
    {
        get
        {
            if (_dirInfo == null)
                _dirInfo = DataLayer.Instance.sceneDirInfo;

            return _dirInfo;
        }
    }

    BagModelData bagModel
    {
        get { return ModelLayer.Instance.bagModel; }
    }

    MasterModel masterModel
    {
        get { return ModelLayer.Instance.masterModel; }
    }

    PvmModel pvmModel
    {
        get { return ModelLayer.Instance.pvmModel; }
    }

    PlayerModel playerData
    {
        get { return ModelLayer.Instance.playerModel; }
    }

}

/// <summary>
/// One parsed row of the service activity table; ParseData fills every field except strAwardDesc.
/// </summary>
public class ServiceActivityTemplate
{
    public int nActivityId;//活动ID
    public ServiceActType eActType;//活动类型
    public int nActCondition;//领取条件
    public int nActConditionCount;//领取条件个数
    public Dictionary<int, int> dictAward;//奖励内容
    public int nAwardCount;//奖励内容个数
    public int nAwardTime;//领取有效时间
    public string strAwardDesc;//奖励描述
    public int nSortID;//显示顺序
    public int nSystemID;//系统开关ID

}

}
