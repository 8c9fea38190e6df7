/*
 * Keeps every PlayerTeam in a dictionary keyed by player GUID, forwards per-frame
 * Update/LateUpdate and bound calls to each team, and routes messenger events (rage, energy,
 * attack sync, online/offline control handover, red-white flash, peak data, referee wait, ping) to
 * the matching team. Init must run before any other call, because it creates the dictionary and
 * the static ping list and registers the listeners; Destroy removes those listeners and destroys
 * each team. AddArenaPlayerTeam gives each team a running index, which keys the static list of
 * name/ping pairs that ping updates rewrite and RemoveArenaPlayerTeam prunes.
 */
using GameData;
using GameTable;
using LS_GAME;
using protocol;
using UnityEngine;
using System.Collections.Generic;
using libLockstep;
namespace JalreRia {
    /// <summary>
    /// Name/time pair for one team's ping display; Value joins the two with a colon, e.g. strName
    /// "A" and strTime "35" give "A:35".
    /// </summary>
    public struct PingInfo
    {
        public string strName;
        public string strTime;

        public string Value { get { return strName + ":" + strTime; } }

    }
public class TeamCollection : GameComponent
{
    /// <summary>
    /// Set to the most recently added team whose camp differs from m_curHeroCamp; stays null if no
    /// such team is added.
    /// </summary>
    public PlayerTeam arenaPlayer = null;
    /// <summary>
    /// Keyed by PlayerTeam.playerGuid and created in Init; most methods read it without a null
    /// check, so calling them before Init throws.
    /// </summary>
    public Dictionary<long, PlayerTeam> m_dictPlayer;
    /// <summary>
    /// Next index to hand out; it advances on every non-null add attempt, including a rejected
    /// duplicate, so the stored indices can have gaps.
    /// </summary>
    public int m_nIndex = 0;
    public eCampKind m_curHeroCamp;
    /// <summary>
    /// Static, so it is shared by all instances and replaced with a new empty dictionary on every
    /// Init; keyed by PlayerTeam.nIndex.
    /// </summary>
    public static Dictionary<int, PingInfo> list;
    C2GPingRequest m_reqPing;
        private ForceSyncReferee forceSyncReferee;     
    /// <summary>
    /// Looked up with GetComponent on first access and cached; if the lookup gives null, it is
    /// repeated on the next access.
    /// </summary>
    internal ForceSyncReferee ForceSyncReferee  
{
    get
    {
        if (forceSyncReferee == null) forceSyncReferee = this.GetComponent<ForceSyncReferee>();        
        return forceSyncReferee;
    }
    
}
    public override void Init(object obj)
    {
               m_reqPing=new C2GPingRequest();
        m_dictPlayer = new Dictionary<long, PlayerTeam>();
        list=new Dictionary<int, PingInfo>();
        Global.Messenger.AddListener<float, long>(DgMsgID.CHANGE_OTHER_PLAYER_RAGE, OnRageChange);//接受同步英灵值
        Global.Messenger.AddListener<float, long>(DgMsgID.CHANGE_OTHER_PLAYER_ENERGY, OnEnergyChange);//接受同步能量
        Global.Messenger.AddListener<long, G2CAttackHurtNtf>(DgMsgID.ON_OTHER_PLAYER_ATTACK_NTF, OnNtfAttackHurt);//接受同步玩家攻击
        Global.Messenger.AddListener<long>(DgMsgID.ON_OTHER_PLAYER_REVIVE_DEAD, OnNtfPlayerRevive);
        Global.Messenger.AddListener<G2CPlayerOffLineNtf>(DgMsgID.ON_OTHER_PLAYER_LINE_STATUS_CHANGE, OnPlayerOffline);//断线
        Global.Messenger.AddListener<G2CPlayerOnLineNtf>(DgMsgID.ON_OTHER_PLAYER_ON_LINE, OnPlayerOnline);//断线后上线

        Global.Messenger.AddListener<long>(DgMsgID.OTHER_TEAM_PLAYER_REACH_MAX_ENERGY, OnMaxEnergyOther);

        Global.Messenger.AddListener<bool>(DgMsgID.MAKE_RED_WHITE, OnMakeRedWhite);
           Global.Messenger.AddListener(DgMsgID.ON_UPDATE_HERO_PEAK_DATA, OnUpdateHeroPeakData);

               Global.Messenger.AddListener<long,bool>(DgMsgID.SET_WAIT_REFEREE, OnSetWaitRefereeState);
          Global.Messenger.AddListener<List<protocol.PingInfo>>(DgMsgID.onUpdatePing, OnUpdatePing);
        base.RegisterMsg<EntityBase>((int)eGameEvent.PlayerDead, PlayerDeadEnd);

        // The camp is read once here; after this only OnLocalTeamCamp changes it.
        m_curHeroCamp = WorldManager.ms_TeamMgr._curHeroCampFromPVP;
    }
    /// <summary>
    /// Listeners are removed before the teams are destroyed; the dictionary itself is not cleared,
    /// so the destroyed teams stay in it.
    /// </summary>
    public override void Destroy()
    {
        base.Destroy();

        Global.Messenger.RemoveListener<float, long>(DgMsgID.CHANGE_OTHER_PLAYER_RAGE, OnRageChange);
        Global.Messenger.RemoveListener<float, long>(DgMsgID.CHANGE_OTHER_PLAYER_ENERGY, OnEnergyChange);
        Global.Messenger.RemoveListener<long, G2CAttackHurtNtf>(DgMsgID.ON_OTHER_PLAYER_ATTACK_NTF, OnNtfAttackHurt);//接受同步玩家攻击
        Global.Messenger.RemoveListener<long>(DgMsgID.ON_OTHER_PLAYER_REVIVE_DEAD, OnNtfPlayerRevive);
        Global.Messenger.RemoveListener<G2CPlayerOffLineNtf>(DgMsgID.ON_OTHER_PLAYER_LINE_STATUS_CHANGE, OnPlayerOffline);//断线
        Global.Messenger.RemoveListener<G2CPlayerOnLineNtf>(DgMsgID.ON_OTHER_PLAYER_ON_LINE, OnPlayerOnline);//断线后上线
        Global.Messenger.RemoveListener<long>(DgMsgID.OTHER_TEAM_PLAYER_REACH_MAX_ENERGY, OnMaxEnergyOther);
        
        Global.Messenger.RemoveListener<bool>(DgMsgID.MAKE_RED_WHITE, OnMakeRedWhite);
        Global.Messenger.RemoveListener(DgMsgID.ON_UPDATE_HERO_PEAK_DATA, OnUpdateHeroPeakData);
        Global.Messenger.RemoveListener<List<protocol.PingInfo>>(DgMsgID.onUpdatePing, OnUpdatePing);
        Global.Messenger.RemoveListener<long,bool>(DgMsgID.SET_WAIT_REFEREE, OnSetWaitRefereeState);

        foreach (PlayerTeam entity in m_dictPlayer.Values)
        {
            entity.Destroy();
        }
    }
    public override void Update()
    {
        base.Update();
        
        // Enumerates the live dictionary, so a team added or removed from inside a team's Update
        // would make the enumerator throw InvalidOperationException.
        foreach (PlayerTeam entity in m_dictPlayer.Values)
        {
            entity.Update();
        }

    }
    public override void LateUpdate()
    {
        base.LateUpdate();
        foreach (PlayerTeam entity in m_dictPlayer.Values)
        {
            entity.LateUpdate();
        }
    }

    /// <summary>
    /// Passes the same position to every team.
    /// </summary>
    public void ResetCalulateBound(Vector3 vecPos)
    {
        foreach (PlayerTeam entity in m_dictPlayer.Values)
        {
            entity.ResetCalulateBound(vecPos);
        }
    }
    public void SetNoCalulateBound()
    {
        foreach (PlayerTeam entity in m_dictPlayer.Values)
        {
            entity.SetNoCalulateBound();
        }
    }
    //英灵值变化
    void OnRageChange(float nValue, long playerGuid)
    {

        // Unknown GUIDs are ignored; the sign picks gain or spend, and zero changes nothing. A
        // negative value is passed on unchanged, together with the false flag.
        if (m_dictPlayer.ContainsKey(playerGuid))
        {

            PlayerTeam p = m_dictPlayer[playerGuid];

            if (nValue > 0)//获得英灵值
            {
                p.ChangeRage(true, nValue);
            }
            else if (nValue < 0)//消耗英灵值
            {
                p.ChangeRage(false, nValue);

            }
        }

    }

    //能量变化
    public void OnEnergyChange(float nValue, long playerGuid)
    {
                // The value is subtracted, so a positive value lowers energy, and the result is
                // clamped to [0, TeamMaxEnergy]. With current 50 and max 100, a value of -70 gives
                // 120, clamped to 100; a value of 80 gives -30, clamped to 0.
                PlayerTeam player = null;
        if (m_dictPlayer.TryGetValue(playerGuid, out player))
        {
            player.TeamCurEnergy -= nValue;
            if (player.TeamCurEnergy > player.TeamMaxEnergy)
                player.TeamCurEnergy = player.TeamMaxEnergy;
            if (player.TeamCurEnergy < 0)
                player.TeamCurEnergy = 0;
        }
    }
  
    //同步攻击
    public void OnNtfAttackHurt(long playerID, G2CAttackHurtNtf data)
    {
        // An ID of 0 is skipped silently; a non-zero ID with no team only logs a warning.
        if(playerID!=0)
        {
        PlayerTeam player = null;
            if (m_dictPlayer.TryGetValue(playerID, out player))
        {
            player.NtfAttackHurt(data);
        }
        else
        {
          LSLog.LogWarning($"要同步的player没有找到：{playerID}");
        }
        }
       
    }

    //英灵复活dead
    public void OnNtfPlayerRevive(long playerID)
    {
    }


    /// <summary>
    /// 根据玩家Guid获取获取战斗英灵
    /// </summary>
    /// <param name="NetID"></param>
    /// <returns></returns>
    public EntityBase GetFightMemberByNetID( long NetID)
    {
        // Asks the teams in dictionary order and returns the first non-null member; returns null
        // when nothing matches or there are no teams.
        EntityBase result = null;
        foreach (PlayerTeam pt in m_dictPlayer.Values)
        {
            result = pt.GetFightMemberByNetID(NetID);
            if (result != null)
                return result;    
        }
              
        return result;
    }

    void OnMakeRedWhite(bool bRedWhite)
    {
        foreach (PlayerTeam pt in m_dictPlayer.Values)
        {
            if (pt.GetCurHero() != null)
            {
                pt.GetCurHero().MakeRedWhite(bRedWhite);
            }
        }
    }

    void OnUpdateHeroPeakData()
    {
        foreach (PlayerTeam pt in m_dictPlayer.Values)
        {
            pt.UpdateHeroPeakData();
        }
    }

    void OnKofUpdateWaitHero()
    {
    }

    void OnPlayerOnline(G2CPlayerOnLineNtf ntf)
    {
        if (ntf == null ) return;
        if (ntf.controls == null)
            return;
        EntityBase curPlayer = WorldManager.Instance().GetCurHero();
        long curPlayerGuid = WorldManager.Instance().GetCurHero().PlayerGuid;
        ControlData data = null;
        for(int i=0;i< ntf.controls.Count;i++)
        {
            data = ntf.controls[i];
            if (data.offline_user == data.control_user)//自己掉线不会通知自己
                continue;
            PlayerTeam team = null;
            if (m_dictPlayer.TryGetValue(data.offline_user, out team))
            {
                if (data.control_user == curPlayerGuid)
                {
                    team.SetRemote(false);
                }
                else
                {                   
                    team.SetRemote(true);
                }
            }

        }
    }

    /// <summary>
    /// Works in two passes: first every team except the local player's is marked remote, then only
    /// the offline users now controlled by this client are switched back to local. Example: teams
    /// self, B and C, with one entry offline B / control self, leaves B local and C remote.
    /// </summary>
    void OnPlayerOffline(G2CPlayerOffLineNtf ntf)
    {
        if (ntf == null) return;
        if (ntf.controls== null)
            return;
        EntityBase curPlayer =WorldManager.Instance().GetCurHero();
        long curPlayerGuid= curPlayer.PlayerGuid;
     
        ControlData data = null;
        //长时间掉线的玩家：没人操作，先设置为远程
        foreach (PlayerTeam team in m_dictPlayer.Values)
        {
            if (team.playerGuid == curPlayerGuid)
                continue;            
            team.SetRemote(true);             
        }
        //接受新的人控制，如果人控制的是自己，它就不是
        for (int i = 0; i < ntf.controls.Count; i++)
        {
            data = ntf.controls[i];
            if (data.offline_user == data.control_user)//自己掉线不会通知自己,如果是自己单局掉线，运营服可能通知其他人控制权属于自己
                continue;
            if (data.control_user == curPlayerGuid)
            {
                PlayerTeam team = null;
                if (m_dictPlayer.TryGetValue(data.offline_user, out team))
                {
                    if (data.control_user == curPlayerGuid)
                    {
                        team.SetRemote(false);
                    }
                }
            }

        }
    }

    /// <summary>
    /// Hands the swap to the team that owns the dead entity and returns its result; if no team is
    /// found, it logs a warning and returns false.
    /// </summary>
    public bool OnDeadSwopHero(EntityBase entity)
    {
               PlayerTeam player = null;
        if (m_dictPlayer.TryGetValue(entity.PlayerGuid, out player))
        {
            return player.DoDeadSwopHero();           
        }
        else
        {
            LSLog.LogWarning($"要同步的player没有找到：{entity.PlayerGuid}");
            return false;
        }
    }

    /// <summary>
    /// Aims the camera, with smoothing, at the first alive current hero found in dictionary order;
    /// if no hero is alive, the camera is left as it is.
    /// </summary>
    void OnPlayerDeadCameraTargetOther()
    {
        EntityBase entity = null;
        foreach (PlayerTeam pt in m_dictPlayer.Values)
        {
            entity = pt.GetCurHero();
            if (entity != null)
            {
                if (entity != null && entity.IsAlive())
                {
                    CameraManager.Instance.SetCameraTarget(entity.objMain);
                    CameraManager.Instance.SetCameraSmoothStep();
                    return;
                }
            }
        }
    }

    /// <summary>
    /// Only stores the camp; arenaPlayer, chosen earlier by camp, is not recomputed.
    /// </summary>
    void OnLocalTeamCamp(eCampKind camp)
    {
        m_curHeroCamp = camp;
    }

    public void OnMaxEnergyOther(long userID)
    {
        PlayerTeam team = null;
                if (m_dictPlayer.TryGetValue(userID, out team))
        {
            team.MaxEnergyOther();
        }
    }

    /// <summary>
    /// PingInfo is a struct, so the entry is copied out, changed and written back; changing a field
    /// through the indexer would not compile. Only teams that already have an entry are updated.
    /// </summary>
    private void UpdateDebugUIPingValue(long userID)
    {
        PlayerTeam team = null;
        if (m_dictPlayer.TryGetValue(userID, out team))
        {
            if (list.ContainsKey(team.nIndex))
            {
                PingInfo info = list[team.nIndex];
                info.strTime = team.GetPing().ToString();
                list[team.nIndex] = info;
            }
        }
    }

    /// <summary>
    /// Returns false only for a duplicate GUID; a null team logs a warning but still returns true.
    /// Because arenaPlayer and nIndex are set before the duplicate check, a rejected team can still
    /// become arenaPlayer and has its nIndex overwritten.
    /// </summary>
    public bool AddArenaPlayerTeam(PlayerTeam Team)
    {
        if (Team != null)
        {
            if (Team.m_eCamp != m_curHeroCamp)
                arenaPlayer = Team;
            Team.nIndex = m_nIndex++;
            if (m_dictPlayer.ContainsKey(Team.playerGuid))
            {
                                LSLog.LogWarning("玩家已经存在列表中：" + Team.playerGuid.ToString());
                return false;
            }
            m_dictPlayer.Add(Team.playerGuid, Team);
            PingInfo info;

            info.strName = Team.strPlayerName;
            // Stays empty until the first ping update for this team arrives.
            info.strTime = "";
            // Dictionary.Add throws if this index already has an entry in the static list.
            list.Add(Team.nIndex, info);
        }
        else
        {
                        LSLog.LogWarning("要加入列表的玩家不存在呀！");
        }
        return true;
    }

    public bool ExistPlayerTeam(long nPlayerID)
    {
        if (m_dictPlayer.ContainsKey(nPlayerID))
            return true;
        return false;
    }

    /// <summary>
    /// Removes the hero from the entity manager's other-player list, drops the ping entry, destroys
    /// the team and then removes the key; an unknown ID does nothing.
    /// </summary>
    public void RemoveArenaPlayerTeam(long nPlayerID)
    {
        PlayerTeam Team = null;
        if(m_dictPlayer.TryGetValue(nPlayerID,out Team))
        {
            WorldManager.Instance().GetCurEntityMgr().RemoveOtherPlayerList(Team.GetCurHero());
            list.Remove(Team.nIndex);
            Team.Destroy();
            Team = null;
            m_dictPlayer.Remove(nPlayerID);
        }
    }

    public void StageCreateFinished()
    {
        foreach (PlayerTeam entity in m_dictPlayer.Values)
        {
            entity.StageCreateFinished();
        }
    }

    /// <summary>
    /// Returns null when the GUID has no team; GetArenaPlayerTeamByGuid below does the same lookup.
    /// </summary>
    public PlayerTeam GetPlayerTeamByGuid(long PlayerGuid)
    {
        PlayerTeam Team = null;
        m_dictPlayer.TryGetValue(PlayerGuid,out Team);
        return Team;
    }

    /// <summary>
    /// Returns 0 for an unknown GUID, which looks the same as a real rage of zero.
    /// </summary>
    public float GetPlayerTeamCurRage(long PlayerGuid)
    {
        float result = 0.0f;
        if (m_dictPlayer.ContainsKey(PlayerGuid))
        {
            result = m_dictPlayer[PlayerGuid].TeamCurRage;
        }
        return result;
    }

    /// <summary>
    /// Sets the value directly, without the [0, max] clamp that OnEnergyChange applies; an unknown
    /// GUID is ignored.
    /// </summary>
    public void SetPlayerTeamCurEnergy(long PlayerGuid, float value)
    {
        if (m_dictPlayer.ContainsKey(PlayerGuid))
        {
            m_dictPlayer[PlayerGuid].TeamCurEnergy = value;
        }
    }

    public float GetPlayerTeamCurEnergy(long PlayerGuid)
    {
        float result = 0.0f;
        if (m_dictPlayer.ContainsKey(PlayerGuid))
        {
            result = m_dictPlayer[PlayerGuid].TeamCurEnergy;
        }
        return result;
    }

    public int GetPlayerTeamMaxEnergy(long PlayerGuid)
    {
        int result = 0;
        if (m_dictPlayer.ContainsKey(PlayerGuid))
        {
            result = m_dictPlayer[PlayerGuid].TeamMaxEnergy;
        }
        return result;
    }
    public PlayerTeam GetArenaPlayerTeamByGuid(long PlayerGuid)
    {
        PlayerTeam Team = null;
        m_dictPlayer.TryGetValue(PlayerGuid, out Team);
        return Team;
    }

    /// <summary>
    /// Returns null when the GUID has no team.
    /// </summary>
    public List<EntityBase> GetOtherPlayerBuddyList(long PlayerGuid)
    {
        PlayerTeam teamTemp = null;
        if (m_dictPlayer.TryGetValue(PlayerGuid, out teamTemp))
        {
            return teamTemp.GetBuddyList();
        }
      return null;
    }

    /// <summary>
    /// Returns the dictionary's live Values view, so later adds and removes show through it;
    /// returns null before Init.
    /// </summary>
    public ICollection<PlayerTeam> GetPlayerTeamList()
    {
        if(m_dictPlayer!=null)
        return m_dictPlayer.Values;
        return null;
    }
    public int GetOtherPlayerCount()
    {
        if(m_dictPlayer!=null)
        {
            return m_dictPlayer.Count;
        }
        return 0;
    }
    /// <summary>
    /// Returns an empty string for an unknown id.
    /// </summary>
    public string GetPlayerName(long userid)
    {
        string name = "";
        if (m_dictPlayer.ContainsKey(userid))
        {
            name = m_dictPlayer[userid].strPlayerName;
        }
        return name;
    }

    //角色英灵死亡结束
    public void PlayerDeadEnd(EntityBase entity)
    {
        // The event return flag is cleared before the null check, so a null entity clears it too.
        base.SetDoEventReturnFlag(false);
        if(entity == null)
            return;

        GameModel.MatchModuleModel matchModel = GameModel.ModelLayer.Instance.matchModuleModel;
        
        // Only in the Kof sub-match, and only when the camera currently follows the dying entity's
        // main object, is the camera moved to another alive hero.
        if (matchModel != null && matchModel.m_curSubMatchType == MatchSubType.Kof)
        {
            Transform trans = (CameraManager.Instance as CCameraManager).GetCameraTarget();
            if (trans == null)
                return;
            if (trans.Equals(entity.objMain.transform))
            {
                OnPlayerDeadCameraTargetOther();
            }
        }
           
    }

    private void OnSetWaitRefereeState(long playerGuid, bool bWaitReferee)
    {
        // Guards against a message that arrives before Init has created the dictionary.
        if (m_dictPlayer == null) return;

        PlayerTeam player = null;
        if(m_dictPlayer.TryGetValue(playerGuid, out player))
        {
            player.SetWaitReferee(bWaitReferee);
        }
    }

    /// <summary>
    /// Applies the same wait-referee state to every team.
    /// </summary>
    void OnResetWaitRefereeState(bool bWaitReferee)
    {
        if (m_dictPlayer == null) return;

               foreach(KeyValuePair<long, PlayerTeam> keyVale in m_dictPlayer)
        {
            keyVale.Value.SetWaitReferee(bWaitReferee);
        }
    }


    void OnUpdatePing(List<protocol.PingInfo> pingInfo)
    {
        if (pingInfo == null) return;
        PlayerTeam team = null;
        int Count= pingInfo.Count;
           for(int i=0;i< Count; i++)
        
        {
            // Entries for unknown user ids are skipped; the team is updated first, because
            // UpdateDebugUIPingValue reads the new value back through team.GetPing().
            if (m_dictPlayer.TryGetValue(pingInfo[i].user_id, out team))
            {
                team.UpdatePingAndNetType(pingInfo[i].ping, pingInfo[i].client_net_type);
                UpdateDebugUIPingValue(pingInfo[i].user_id);
            }
        }
    }


}
}
