/*
 * Stores player data received from the server: one PlayerCommonInfo for the current player, built
 * from a PlayerData message, and a dictionary of other players keyed by user id.
 * AddPlayerDataByTcp sends messages carrying the local player's own uid to the PlayerModel's
 * master model instead. Initialize subscribes to GAME_START_GAME_FINISH, so when it fires the hero
 * templates of every stored other player are preloaded; Finalized unsubscribes. Lookup, removal
 * and Clear all work on the same dictionary.
 */
using System.Collections.Generic;
using GameData;
using JalreRia;
using UnityEngine;




namespace GameModel
{
    /// <summary>
    /// 玩家角色
    /// </summary>
    public class PlayerOtherListData : ModelData
    {
        /// <summary>
        /// Id of the most recent player added by AddPlayerDataByTcp; it does not change when that
        /// id was already stored.
        /// </summary>
        public long playerId = 0;
        //玩家模块数据
        public long nPlayerID;                              // 玩家ID
        private PlayerCommonInfo m_curPlayer;               //主玩家
        private Dictionary<long, PlayerCommonInfo> m_dictOtherPlayer = null;       //非主玩家（主要是其他端

        /// <summary>
        /// Must run before the other methods, which use m_dictOtherPlayer without null checks.
        /// </summary>
        public override bool Initialize()
        {
            m_dictOtherPlayer = new Dictionary<long, PlayerCommonInfo>();
            Global.Messenger.AddListener<IPreLoad, GameData.eUseEnvir>(DgMsgID.GAME_START_GAME_FINISH, new Callback<IPreLoad, GameData.eUseEnvir>(OnPreLoadBattleRes));

            return true;
        }

        /// <summary>
        /// 更新数据
        /// </summary>
        public void UpdateMatrix(protocol.MatrixFightInfo data)
        {
            // Clearing first means the dictionary holds only this one player afterwards; with null
            // data it is left empty. The entry is stored before UpdateData fills it.
            m_dictOtherPlayer.Clear();

            if (null == data)
                return;

            protocol.PlayerProfile tempProfile = data.profile;
            nPlayerID = tempProfile.user_id;

            PlayerCommonInfo info = new PlayerCommonInfo();

            info.nPlayerID = nPlayerID;

            if (m_dictOtherPlayer.ContainsKey(nPlayerID))
            {
                m_dictOtherPlayer[nPlayerID] = info;
            }
            else
            {
                m_dictOtherPlayer.Add(nPlayerID, info);
            }

            info.UpdateData(data);
        }

        /// <summary>
        /// Reuses the existing m_curPlayer object if there is one but replaces every sub-model, so
        /// older sub-model references keep old data. Without a profile, nothing changes.
        /// </summary>
        public void AddCurPlayerDataByTcp(protocol.PlayerData data)
        {
            if (data == null)
                return;

            if (data.profile != null)
            {
                if (m_curPlayer == null)
                    m_curPlayer = new PlayerCommonInfo();

                m_curPlayer.nPlayerID = data.profile.user_id;
                m_curPlayer.eCamp = (eCampKind)data.camp;
                m_curPlayer.nTeamID = data.pos_index;
                // A title of 1 marks the captain. attr_range is a percentage, so 80 gives a ratio
                // of 0.8.
                m_curPlayer.bIsCaptian = data.title.Equals(1) ? true : false;
                m_curPlayer.bIsRobot = data.is_robot;
                m_curPlayer.fAttrRatio = data.attr_range / 100f;

                m_curPlayer.playerData = new BriefPlayerData();
                m_curPlayer.playerData.ParseData(data.profile);

                m_curPlayer.attrData = new EntityAttrData();
                m_curPlayer.attrData.Initialize();
                m_curPlayer.attrData.ParseData(data);
                m_curPlayer.attrData.UpdateLevel(m_curPlayer.playerData.GetPlayerAttrInt(PlayerAttrID.ID_LEVEL));

                // The shared equip model is also updated from this same message.
                EquipModel equipModel = ModelLayer.Instance.equipModel;
                if (equipModel != null)
                {
                    equipModel.UpdateEquipChange(data);
                }

                m_curPlayer.skillData = new SkillModelData();
                m_curPlayer.skillData.Initialize();
                m_curPlayer.skillData.ParseData(data);

                //矩阵
                m_curPlayer.MatrixData = new MatrixModel();
                m_curPlayer.MatrixData.ParseData(data);

                m_curPlayer.MasterModelData = new MasterModel();
                m_curPlayer.MasterModelData.SetAttrbuteValue(AttrID.level, m_curPlayer.playerData.GetPlayerAttrInt(PlayerAttrID.ID_LEVEL));
                m_curPlayer.MasterModelData.m_nPlayerID = data.profile.user_id;
                m_curPlayer.MasterModelData.InitProperty();
                m_curPlayer.MasterModelData.UpdatePlayerData(data);
            }
        }

        /// <summary>
        /// Routes by user id. Data for the local player's uid only updates the PlayerModel's master
        /// model, while any other id builds a full PlayerCommonInfo. A message without a profile
        /// stores nothing.
        /// </summary>
        public void AddPlayerDataByTcp(protocol.PlayerData data)
        {
            if (data == null)
                return;

            PlayerModel playerModel = ModelLayer.Instance.playerModel;

            if (data.profile != null && data.profile.user_id == playerModel.GetPlayerAttrInt64(PlayerAttrID.player_uid))
            {
                playerModel.m_MasterModel.UpdatePlayerData(data);
            }
            else
            {

                PlayerCommonInfo playerCommonData = new PlayerCommonInfo();

                if (data.profile != null)
                {

                    playerCommonData.nPlayerID = data.profile.user_id;
                    playerCommonData.eCamp = (eCampKind)data.camp;
                    playerCommonData.nTeamID = data.pos_index;
                    playerCommonData.bIsCaptian = data.title.Equals(1) ? true : false;
                    playerCommonData.bIsRobot = data.is_robot;
                    playerCommonData.fAttrRatio = data.attr_range / 100f;


                    playerCommonData.playerData = new BriefPlayerData();
                    playerCommonData.playerData.ParseData(data.profile);

                    playerCommonData.attrData = new EntityAttrData();
                    playerCommonData.attrData.Initialize();
                    playerCommonData.attrData.ParseData(data);
                    playerCommonData.attrData.UpdateLevel(playerCommonData.playerData.GetPlayerAttrInt(PlayerAttrID.ID_LEVEL));
                    // Unlike AddCurPlayerDataByTcp, this path also applies buddy battle props to
                    // other players.
                    playerCommonData.attrData.UpdateBuddyBattleProp(data);

                    EquipModel equipModel = ModelLayer.Instance.equipModel;
                    if (equipModel != null)
                    {
                        equipModel.UpdateEquipChange(data);
                    }

                    playerCommonData.skillData = new SkillModelData();
                    playerCommonData.skillData.Initialize();
                    playerCommonData.skillData.ParseData(data);

                    //矩阵
                    playerCommonData.MatrixData = new MatrixModel();
                    playerCommonData.MatrixData.ParseData(data);

                    playerCommonData.MasterModelData = new MasterModel();
                    playerCommonData.MasterModelData.SetAttrbuteValue(AttrID.level, playerCommonData.playerData.GetPlayerAttrInt(PlayerAttrID.ID_LEVEL));
                    playerCommonData.MasterModelData.m_nPlayerID = data.profile.user_id;
                    playerCommonData.MasterModelData.InitProperty();
                    playerCommonData.MasterModelData.UpdatePlayerData(data);

                    // The first entry for an id is kept. Data for an id already stored is built
                    // and then dropped, so RemovePlayer or Clear is needed before it can be
                    // replaced.
                    if (!m_dictOtherPlayer.ContainsKey(playerCommonData.nPlayerID))
                    {
                        m_dictOtherPlayer.Add(playerCommonData.nPlayerID, playerCommonData);
                        playerId = playerCommonData.nPlayerID;
                    }

                }
            }
        }

        /// <summary>
        /// 返回当前玩家数据
        /// </summary>
        public PlayerCommonInfo GetCurPlayerData()
        {
            return m_curPlayer;
        }

        /// <summary>
        /// 返回非当前玩家的数据
        /// </summary>
        public Dictionary<long, PlayerCommonInfo> GetPlayerOtherList()
        {
            return m_dictOtherPlayer;
        }

        /// <summary>
        /// 返回玩家信息
        /// </summary>
        public PlayerCommonInfo GetPlayerCommonInfo(long PlayerID)
        {
            PlayerCommonInfo playerInfo = null;
            m_dictOtherPlayer.TryGetValue(PlayerID, out playerInfo);

            // In team mode, a lookup that misses falls back to the local player when the id asked
            // for is its own.
            if (WorldManager.Instance().IsTeam && playerInfo == null && m_curPlayer != null)
            {
                if (m_curPlayer.nPlayerID == PlayerID)
                {
                    playerInfo = m_curPlayer;
                }
            }
            return playerInfo;
        }

        /// <summary>
        /// Drops the player's main sub-model references before removing the entry. Unknown ids are
        /// ignored.
        /// </summary>
        public void RemovePlayer(long PlayerID)
        {
            PlayerCommonInfo playerInfo = null;
            if (m_dictOtherPlayer.TryGetValue(PlayerID, out playerInfo))
            {
                playerInfo.playerData = null;
                playerInfo.attrData = null;
                playerInfo.skillData = null;
                playerInfo.MatrixData = null;

                playerInfo = null;

                m_dictOtherPlayer.Remove(PlayerID);
            }
        }

        /// <summary>
        /// Applies the RemovePlayer cleanup to every entry and then empties the dictionary;
        /// m_curPlayer is left as it is.
        /// </summary>
        public override void Clear()
        {
            foreach (var kvp in m_dictOtherPlayer)
            {
                kvp.Value.playerData = null;
                kvp.Value.attrData = null;
                kvp.Value.skillData = null;
                kvp.Value.MatrixData = null;
            }
            m_dictOtherPlayer.Clear();
        }
        /// <summary>
        /// A new delegate for the same method on this instance compares equal, so this removes the
        /// one added in Initialize.
        /// </summary>
        public override void Finalized()
        {
            Global.Messenger.RemoveListener<IPreLoad, GameData.eUseEnvir>(DgMsgID.GAME_START_GAME_FINISH, new Callback<IPreLoad, GameData.eUseEnvir>(OnPreLoadBattleRes));
        }

        /// <summary>
        /// For each other player's hero ids above 0, reads the hero's template id and preloads that
        /// entity template for the current match type. Missing templates are logged and skipped,
        /// and null players or attribute data are passed over. m_curPlayer is not part of this
        /// loop.
        /// </summary>
        private void OnPreLoadBattleRes(IPreLoad load, GameData.eUseEnvir envir)
        {
            MatchType matchType = ModelLayer.Instance.matchModuleModel.m_curMatchType;
            EntityTempData temp = DataLayer.Instance.entityTempData;

            PlayerCommonInfo temdData = null;
            EntityAttrData attrData = null;
            long tempHeroId = 0;
            foreach (var kvp in m_dictOtherPlayer)
            {
                temdData = kvp.Value;
                if (temdData == null)
                {
                    continue;
                }
                attrData = temdData.attrData;
                if (attrData == null)
                {
                    continue;
                }

                foreach (var item in attrData.m_dictHeroAttr.Keys)
                {
                    tempHeroId = item;

                    if (tempHeroId <= 0)
                    {
                        continue;
                    }

                    int nTempID = temdData.attrData.GetEntityAttrValue(tempHeroId, AttrID.template);
                    if (null == temp.GetEntityTempByID(nTempID))
                    {
                        UnityEngine.Debug.LogError("不存在的模板ID:" + nTempID.ToString());
                        continue;
                    }

                    temp.GetEntityTempByID(nTempID).PreLoad(load, envir, matchType, false, false, 0);
                }
            }
        }
    }
}
