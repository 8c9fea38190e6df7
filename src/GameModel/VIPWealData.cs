/*
 * Builds VIP welfare reward templates from the loaded table and tracks the player's daily claim
 * state. ParseCTBVIPWeal, run from Initialize, groups rows into a dictionary keyed by the table
 * key and then by minimum player level. It parses each row's reward string into item data and then
 * releases the source table. GetDefinitelyVIPWealData matches a player level to a row's level
 * range. UpdateData stores the server's claim state, which bCheckVipWealRewardCanGet compares with
 * the player's current VIP level.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;
using System;

namespace GameModel
{
/// <summary>
/// One table row; it applies to player levels nMinLevel through nMaxLevel inclusive.
/// </summary>
public class VIPWealTemplate
{
    public int nVIPLevel;
    public int nSubRewardID;
    public string nStrReward;
    public int nMinLevel;
    public int nMaxLevel;
    public List<GameData.ItemData> nRewardList = new List<GameData.ItemData>();
}

public class VIPWealData : ModelData
{
    public int curDayPlayerLevel = 0;       //当天玩家等级
    public int receiveMaxVipLevel = 0;      //领取了最大VIP等级
    public int todayReceived = 0;           //当天是否领取过
    /// <summary>
    /// Outer key is the table key, inner key each row's nMinLevel.
    /// </summary>
    Dictionary<int, Dictionary<int, VIPWealTemplate>> curVIPWealDic = null;
    
    public VIPWealData()
    {
        curVIPWealDic = new Dictionary<int, Dictionary<int, VIPWealTemplate>>();
    }
    public override bool Initialize()
    {
        ParseCTBVIPWeal();
        return true;
    }
    /// <summary>
    /// Within one key, rows sharing a min level keep only the first. The source table is set to
    /// null at the end, so running this again needs the table reloaded.
    /// </summary>
    public void ParseCTBVIPWeal()
    {
        var curWealTemplateInfo = tablemgr.Instance.g_oTblVIPWeal.m_hTblVIPWeal;
        curVIPWealDic = new Dictionary<int, Dictionary<int, VIPWealTemplate>>(curWealTemplateInfo.Count);
        foreach (var pair in curWealTemplateInfo)
        {
            var key = pair.Key;
            var value = pair.Value;
            if (value != null)
            {
                if (!curVIPWealDic.ContainsKey(key))
                {
                    Dictionary<int, VIPWealTemplate> curDic = new Dictionary<int, VIPWealTemplate>();
                    for (int i = 0; i < value.Count; i++)
                    {
                        if (!curDic.ContainsKey(value[i].m_nMinLevel))
                        {
                            VIPWealTemplate wealTempLocal = new VIPWealTemplate();
                            wealTempLocal.nVIPLevel = value[i].m_nVIPLevel;
                            wealTempLocal.nMinLevel = value[i].m_nMinLevel;
                            wealTempLocal.nMaxLevel = value[i].m_nMaxLevel;
                            wealTempLocal.nStrReward = value[i].m_strReward;
                            string[] strRewardTemp = wealTempLocal.nStrReward.Split('|');
                            if(strRewardTemp != null)
                            {
                                for(int j = 0; j < strRewardTemp.Length; j++)
                                {
                                    string[] itemTemp = strRewardTemp[j].Split(';');
                                    // Pieces with fewer than two parts are skipped and parts after
                                    // the second are ignored; e.g. 5001;2 adds item 5001 with
                                    // count 2.
                                    if (itemTemp != null && itemTemp.Length >= 2)
                                    {
                                        int itemId = int.Parse(itemTemp[0]);
                                        int itemNum = int.Parse(itemTemp[1]);
                                        GameData.ItemData data = new GameData.ItemData();
                                        data.m_nItemID = itemId;
                                        data.count = itemNum;
                                        data.UpdateItemData(false);
                                        wealTempLocal.nRewardList.Add( data);
                                    }
                                }
                            }
                            curDic.Add(value[i].m_nMinLevel, wealTempLocal);
                        }
                    }
                    curVIPWealDic.Add(key, curDic);
                }
            }
        }
        tablemgr.Instance.g_oTblVIPWeal.m_hTblVIPWeal = null;
    }

    //返回与vip等级对应的所有表信息
    public Dictionary<int, Dictionary<int, VIPWealTemplate>> GetAllVIPWealData()
    {
        if (curVIPWealDic != null && curVIPWealDic.Count > 0)
        {
            return curVIPWealDic;
        }
        return null;
    }
    //返回具体vip等级对应的表信息
    public Dictionary<int, VIPWealTemplate> GetOneVIPLevelWealData(int vipLevel)
    {
        if (curVIPWealDic != null && curVIPWealDic.ContainsKey(vipLevel))
        {
            return curVIPWealDic[vipLevel];
        }
        return null;
    }

    //返回具体vip等级和玩家等级匹配之后的表数据
    public VIPWealTemplate GetDefinitelyVIPWealData(int vipLevel, int pleayerLevel)
    {
        // The dictionary key is one above the given vipLevel, so vipLevel 0 reads key 1. The first
        // row whose inclusive range holds the player level is returned; the result is null when
        // none matches or the key is absent.
        int dictVipLevel = vipLevel + 1;
        if (curVIPWealDic != null && curVIPWealDic.ContainsKey(dictVipLevel))
        {
            var curVIPLevelDic = curVIPWealDic[dictVipLevel];
            foreach (var pair in curVIPLevelDic)
            {
                var key = pair.Key;
                var value = pair.Value;
                if (pleayerLevel >= value.nMinLevel && pleayerLevel <= value.nMaxLevel)
                {
                    return value;
                }
            }
            return null;
        }
        return null;
    }

    /// <summary>
    /// Stores the server claim state and broadcasts so listeners can refresh.
    /// </summary>
    public void UpdateData( protocol.VIPWealInfo data)
    {
        curDayPlayerLevel = data.today_level;
        receiveMaxVipLevel = data.max_vip_level;
        todayReceived = data.today_recieved;

        //发出根据后端返回的消息做处理的消息
        Global.Messenger.Broadcast(DgMsgID.DG_UPDATE_VIPWEAL_CHARGE);

    }

    //检查领取过的VIP等级和当前玩家vip等级是否一致，不一致则
    public bool bCheckVipWealRewardCanGet()
    {
        // True when the player's VIP level exceeds the highest claimed level, or when it does not
        // and nothing was claimed today. E.g. with level 3 claimed and todayReceived set, VIP 3
        // gives false and VIP 4 gives true.
        int playerVipLevel = playerData.GetPlayerAttrInt(GameData.PlayerAttrID.vipLev);
        if ((receiveMaxVipLevel >= playerVipLevel && todayReceived == 0) ||receiveMaxVipLevel < playerVipLevel)
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// Read from ModelLayer on each access, not cached.
    /// </summary>
    PlayerModel playerData
    {
        get
        {
            return ModelLayer.Instance.playerModel;
        }
    }

}
}
