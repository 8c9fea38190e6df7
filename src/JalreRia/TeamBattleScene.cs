/*
 * Team battle scene that builds players and monsters as preloaded entities. Init decides from the
 * current match sub type whether swapping is allowed. On its first call, Create adds the local
 * hero for NpcPvp matches and subscribes to the match-to-copy notification, which requests the
 * current batch. DoPreAddCopyEntiry places each configured batch once. The AddPVPPlayerToScene
 * overloads turn other players' hero attributes into red-camp opponent teams in the stage's
 * TeamCollection, and RemovePlayerToScene takes them out again, while NtfCopyEntity queues
 * server-announced batches.
 */
using System;
using System.Collections.Generic;
using GameData;
using Framework;
using GameModel;
using Global;
using protocol;
using UnityEngine;

namespace JalreRia
{
    class TeamBattleScene: BattleScene
    {
        /// <summary>
        /// TeamCollection of the owning stage, fetched in Create; the player methods return early
        /// while it is null.
        /// </summary>
        TeamCollection m_TeamCol = null;
        public TeamBattleScene(Copy stage) :
            base(stage)
        {
        }

        public override bool Init()
        {
            base.Init();
            MatchModuleModel matchDataModel = ModelLayer.Instance.matchModuleModel;
            // Swapping is allowed when the sub type is Pvp, Challenge, Memorial,
            // RankingTeamChallenge or DailySweep, since the negated conjunction is true exactly
            // for the first four; every other type disables it.
            if (!(matchDataModel.m_curSubMatchType != MatchSubType.Pvp
                && matchDataModel.m_curSubMatchType != MatchSubType.Challenge
                && matchDataModel.m_curSubMatchType != MatchSubType.Memorial
                && matchDataModel.m_curSubMatchType != MatchSubType.RankingTeamChallenge)
                || matchDataModel.m_curSubMatchType == MatchSubType.DailySweep)
                SetSceneAllowSwop(true);
            else
                SetSceneAllowSwop(false);

            // Returns true whatever base.Init reported.
            return true;
        }

        public override bool Create()
        {
            // Refreshed on every call, and before AddCurHero, which reads m_TeamCol.
            m_TeamCol = m_CopyStage.GetComponent<TeamCollection>();
            
            // Only the first call builds the scene and registers the handler, so repeated Create
            // calls cannot subscribe twice; m_bCreated is set afterwards either way.
            if (!m_bCreated)
            {
                // For NpcPvp the local player's team is added before base.Create runs.
                if (matchData.m_curSubMatchType == MatchSubType.NpcPvp) AddCurHero();

                base.Create();

                base.RegisterMsg((int)eMsgTeamBattleScene.termid_notify_match_to_copy_ok,
                    new MsgCallback(OnNtfEnterOk));
            }
            m_bCreated = true;
            return true;
        }

        private void AddCurHero()
        {
            // Builds one PlayerTeam for the current player, returning early when there is no
            // current player or a team with that ID already exists.
            PlayerOtherListData playerOtherModel = ModelLayer.Instance.playerOtherListData;
            GameModel.PlayerCommonInfo playerCommon = playerOtherModel.GetCurPlayerData();
            if (playerCommon == null) return;

            if (m_TeamCol.ExistPlayerTeam(playerCommon.nPlayerID)) return;

            EntityAttrData attrData = null;
            PlayerTeam playerTeam = null;
            long attrEntityID = 0;

            attrData = playerCommon.attrData;
            playerTeam = new PlayerTeam();
            playerTeam.playerGuid = playerCommon.nPlayerID;
            playerTeam.m_eCamp = playerCommon.eCamp;
            playerTeam.IsCaptain = playerCommon.bIsCaptian;
            playerTeam.bRobot = playerCommon.bIsRobot;
            playerTeam.strPlayerName = playerCommon.playerData.GetPlayerAttrString(PlayerAttrID.PLAYER_ATTR_NAME);
            playerTeam.m_TeamLevel = playerCommon.playerData.GetPlayerAttrInt(PlayerAttrID.PLAYER_ATTR_LEVEL);

            foreach (long entityID in attrData.m_dictHeroAttr.Keys)
            {
                attrEntityID = entityID;
                // ID 0 is skipped, and combined entities (Is_Together not 0) are skipped too, so
                // every member added here has nIsTogether 0.
                if (attrEntityID == 0) continue;

                //是否是合体角色
                int nIsTogether = attrData.GetEntityAttrValue(attrEntityID, AttrID.ENTITY_ATTR_Is_Together);
                if (nIsTogether != 0)//0表示不是合体角色
                {
                    continue;
                }
                sEntityConstructionParam param = new sEntityConstructionParam();
                param.nNetID = attrEntityID;
                param.nPlayerGuid = playerCommon.nPlayerID;
                param.nTempID = playerCommon.attrData.GetEntityAttrValue(attrEntityID, AttrID.ENTITY_ATTR_TEMPLEID);
                param.nLevel = playerCommon.attrData.GetEntityAttrValue(attrEntityID, AttrID.ENTITY_ATTR_LEVEL);
                param.strPlayerName = playerTeam.strPlayerName;
                param.eCamp = playerCommon.eCamp;


                PreLoadRes parentPreObj = WorldManager.Instance().GetCurEntityMgr().GetFactory().ConstructEntity(ref param);
                if (parentPreObj != null)
                {
                    parentPreObj.mEntity.NetID = param.nNetID;
                    WorldManager.Instance().GetLayer<StageLayer>().GetCurCopy().AddPreloadEntity(parentPreObj);
                    playerTeam.AddTeamMemToDict(parentPreObj.mEntity, nIsTogether);
                    // Each constructed hero becomes the current hero in turn, so with several
                    // heroes the last one enumerated stays current.
                    WorldManager.ms_TeamMgr.SetCurHero(parentPreObj.mEntity);
                }
            }

            // The team is initialized only after all members are added, then registered with the
            // collection.
            playerTeam.Init();
            m_TeamCol.AddArenaPlayerTeam(playerTeam);
        }

        public void OnNtfEnterOk()
        {
            base.SetDoEventReturnFlag(false);

            ReqCopyEntity(m_nSceneID, m_nCurPartID, m_nCurBatch);
        }

        protected override void ReqCopyEntity(int nStageID, int nPartID, int nBatch)
        {
        }

        public void CheckReqCopyEntityAgain()
        {

        }

        protected override void ReqChangePart()
        {
        }

        protected override void ReqChangePartEnd()
        {
        }

        protected override void DoPreAddCopyEntiry(int nStageID, int nPartID, int nBatch)
        {

            // Each batch is handled once; it is recorded before the config lookup, so a batch
            // whose part config is missing still counts as done.
            if (m_listExistBatch.Contains(nBatch))
            {
                return;
            }

            m_listExistBatch.Add(nBatch);
            
            this.CreateBatchNode(nBatch);
            
            int nMonsterCount = 0;
            PartInfo stagePartInfo = m_configData.GetPartInfo(nStageID, nPartID);
            if (stagePartInfo == null || stagePartInfo.dictStageBatch == null)
            {
                LSLog.LogWarning("the batch dict not exist!");
                return;
            }

            // The captain builds batch objects locally; on other clients each object is flagged
            // remote.
            bool bNetIDFromServer = !WorldManager.ms_TeamMgr.IsCaptain;
            //获取当前批次的数据
            if (stagePartInfo.dictStageBatch.ContainsKey(nBatch))
            {
                // Announces the opening step for this batch before its objects are added.
                base.ThrowMsg_Down((int)eMsgTeamBattleScene.termid_openeri_notify_open_step, nBatch);
                StageBatch curBatch = stagePartInfo.dictStageBatch[nBatch];

                foreach (KeyValuePair<int, ObjInfo> entityInfo in curBatch.dictEntityInfo)
                {
                    // Only objects whose difficulty range passes CheckPvmDiff are added.
                    if (CheckPvmDiff(entityInfo.Value.nMinDiff, entityInfo.Value.nMaxDiff))
                    {
                        entityInfo.Value.bRemote = bNetIDFromServer;
                        m_CopyStage.AddObjToScene(entityInfo.Value);
                        nMonsterCount++;
                    }
                }
            }
            else
            {
                LSLog.LogWarning("the batch not exist!");
            }

            //如果剩余的3位不足。
            CheckRemainTri(m_configData.CurMonsterNum);
        }

        public override bool AddPVPPlayerToScene()
        {
            // Returns false without a collection or player list; otherwise true, even when no team
            // was added.
            if (m_TeamCol == null) return false;

            PlayerOtherListData playerOtherModel = ModelLayer.Instance.playerOtherListData;
            Dictionary<long, GameModel.PlayerCommonInfo> playerOtherDic = playerOtherModel.GetPlayerOtherList();
            if (playerOtherDic == null) return false;

            GameModel.PlayerCommonInfo playerCommon = null;
            EntityAttrData attrData = null;
            PlayerTeam playerTeam = null;
            long attrEntityID = 0;
            foreach (KeyValuePair<long, GameModel.PlayerCommonInfo> pair in playerOtherDic)
            {
                // Players who already have a team are skipped, so calling this again only adds
                // newcomers.
                if (m_TeamCol.ExistPlayerTeam(pair.Value.nPlayerID)) continue;

                playerCommon = pair.Value;
                if (playerCommon == null)
                    continue;

                // The stored player info is set to the red camp before the team and entity params
                // copy its camp.
                playerCommon.eCamp = eCampKind.Camp_Red;
                attrData = playerCommon.attrData;

                playerTeam = new PlayerTeam();
                playerTeam.playerGuid = playerCommon.nPlayerID;
                playerTeam.m_eCamp = playerCommon.eCamp;
                playerTeam.bRobot = playerCommon.bIsRobot;
                playerTeam.IsCaptain = playerCommon.bIsCaptian;
                playerTeam.strPlayerName = playerCommon.playerData.GetPlayerAttrString(PlayerAttrID.PLAYER_ATTR_NAME);
                playerTeam.m_TeamLevel = playerCommon.playerData.GetPlayerAttrInt(PlayerAttrID.PLAYER_ATTR_LEVEL);
                playerTeam.m_nTeamID = playerCommon.nTeamID;

                foreach (long entityId in attrData.m_dictHeroAttr.Keys)
                {
                    attrEntityID = entityId;
                    // Unlike AddCurHero, negative IDs are skipped as well as 0, and combined
                    // entities are kept: they join the team with their Is_Together value, but only
                    // non-combined ones are marked Opponent.
                    if (!(attrEntityID > 0)) continue;

                    //是否是合体角色
                    int nIsTogether = attrData.GetEntityAttrValue(attrEntityID, AttrID.ENTITY_ATTR_Is_Together);

                    sEntityConstructionParam param = new sEntityConstructionParam();
                    param.nNetID = attrEntityID;
                    param.nPlayerGuid = playerCommon.nPlayerID;

                    param.nTempID = playerCommon.attrData.GetEntityAttrValue(attrEntityID, AttrID.ENTITY_ATTR_TEMPLEID);
                    param.nLevel = playerCommon.attrData.GetEntityAttrValue(attrEntityID, AttrID.ENTITY_ATTR_LEVEL);
                    param.strPlayerName = playerTeam.strPlayerName;
                    param.eCamp = playerCommon.eCamp;
                    param.bRemote = true;

                    // PVP 对手
                    param.bIsFromPvp = true;

                    // Facing comes from the scene's offline PVP position when configured;
                    // otherwise the param keeps its default.
                    NamePositionInfo posInfo = m_configData.GetNamePositionInfo(m_nSceneID, SceneConfigData.PVP_Offline_Pos);
                    if (posInfo != null)
                    {
                        param.bFaceRight = posInfo.bFaceRight;
                    }

                    PreLoadRes parentPreObj = WorldManager.Instance().GetCurEntityMgr().GetFactory().ConstructEntity(ref param);
                    if (parentPreObj != null)
                    {
                        parentPreObj.mEntity.NetID = param.nNetID;
                        WorldManager.Instance().GetLayer<StageLayer>().GetCurCopy().AddPreloadEntity(parentPreObj);
                        playerTeam.AddTeamMemToDict(parentPreObj.mEntity, nIsTogether);
                        if (nIsTogether == 0)
                        {
                            parentPreObj.mEntity._FightType = FightType.Opponent;
                        }
                    }
                }

                playerTeam.Init();
                m_TeamCol.AddArenaPlayerTeam(playerTeam);
            }

            // Adds the current hero of every team in the collection, including teams added
            // earlier, to the other-player list.
            foreach (PlayerTeam playerTeamTemp in m_TeamCol.GetPlayerTeamList())
            {
                if (playerTeamTemp.GetCurHero() != null)
                {
                    WorldManager.Instance().GetCurEntityMgr().AddOtherPlayerList(playerTeamTemp.GetCurHero());
                }
            }
            return true;
        }

        /// <summary>
        /// Single-player form: returns without change when there is no collection, the player
        /// already has a team, or no info exists for the ID.
        /// </summary>
        public override void AddPVPPlayerToScene(long playerID)
        {
            if (m_TeamCol == null) return;
            if (m_TeamCol.ExistPlayerTeam(playerID)) return;

            PlayerOtherListData playerOtherModel = ModelLayer.Instance.playerOtherListData;
            GameModel.PlayerCommonInfo playerCommon = playerOtherModel.GetPlayerCommonInfo(playerID);
            if (playerCommon == null) return;
            playerCommon.eCamp = eCampKind.Camp_Red;



            EntityAttrData attrData = null;
            PlayerTeam playerTeam = null;
            long attrEntityID = 0;

            attrData = playerCommon.attrData;
            playerTeam = new PlayerTeam();
            playerTeam.playerGuid = playerCommon.nPlayerID;
            playerTeam.m_eCamp = playerCommon.eCamp;
            playerTeam.bRobot = playerCommon.bIsRobot;
            playerTeam.IsCaptain = playerCommon.bIsCaptian;
            playerTeam.strPlayerName = playerCommon.playerData.GetPlayerAttrString(PlayerAttrID.PLAYER_ATTR_NAME);
            playerTeam.m_TeamLevel = playerCommon.playerData.GetPlayerAttrInt(PlayerAttrID.PLAYER_ATTR_LEVEL);
            playerTeam.m_nTeamID = playerCommon.nTeamID;

            foreach (long entityID in attrData.m_dictHeroAttr.Keys)
            {
                attrEntityID = entityID;
                if (attrEntityID == 0) continue;

                sEntityConstructionParam param = new sEntityConstructionParam();

                param.nNetID = attrEntityID;
                param.nPlayerGuid = playerCommon.nPlayerID;
                param.nTempID = playerCommon.attrData.GetEntityAttrValue(attrEntityID, AttrID.ENTITY_ATTR_TEMPLEID);
                param.nLevel = playerCommon.attrData.GetEntityAttrValue(attrEntityID, AttrID.ENTITY_ATTR_LEVEL);
                param.strPlayerName = playerTeam.strPlayerName;
                param.eCamp = playerCommon.eCamp;
                param.bRemote = true;

                // PVP 对手
                param.bIsFromPvp = true;



                NamePositionInfo posInfo = m_configData.GetNamePositionInfo(m_nSceneID, SceneConfigData.PVP_Offline_Pos);
                if (posInfo != null)
                {
                    param.bFaceRight = posInfo.bFaceRight;

                    UnityEngine.Debug.LogError("AddPVPPlayerToScene NamePositionInfo:" + param.vecPos.ToString());
                }

                PreLoadRes parentPreObj = WorldManager.Instance().GetCurEntityMgr().GetFactory().ConstructEntity(ref param);
                
                // Is_Together is read after construction here; non-combined entities are marked
                // Opponent and added to the other-player list one by one instead of through the
                // team's current hero.
                int nIsTogether = attrData.GetEntityAttrValue(attrEntityID, AttrID.ENTITY_ATTR_Is_Together);
                if (parentPreObj != null)
                {
                    parentPreObj.mEntity.NetID = param.nNetID;
                    WorldManager.Instance().GetLayer<StageLayer>().GetCurCopy().AddPreloadEntity(parentPreObj);
                    playerTeam.AddTeamMemToDict(parentPreObj.mEntity, nIsTogether);
                    if (nIsTogether == 0)
                    {
                        parentPreObj.mEntity._FightType = FightType.Opponent;

                        WorldManager.Instance().GetCurEntityMgr().AddOtherPlayerList(parentPreObj.mEntity);
                    }
                }
            }

            playerTeam.Init();
            m_TeamCol.AddArenaPlayerTeam(playerTeam);
        }

        public override void RemovePlayerToScene(long playerID)
        {
            if (m_TeamCol == null) return;

            PlayerOtherListData playerOtherModel = ModelLayer.Instance.playerOtherListData;
            GameModel.PlayerCommonInfo playerCommon = playerOtherModel.GetPlayerCommonInfo(playerID);
            // The leave prompt and MSG_COPY_PLAYER_LEAVE are sent only for a known player while
            // the stage has not been notified of a score; removal from the model and collection
            // and the target update happen in every case.
            if (playerCommon != null && m_CopyStage != null && !m_CopyStage.IsNtfGetScore())
            {
                string name = playerCommon.playerData.GetPlayerAttrString(PlayerAttrID.PLAYER_ATTR_NAME);
                name = string.Format(PromptData.GetPrompt("LevelTeam_PlayerLeave"), name);
                Global.Messenger.Broadcast<string, object>(DgMsgID.ADD_CLIENT_WIN, "UGUI_Prompt_TipsCtrl", name);
                Global.Messenger.Broadcast<long>(DgMsgID.MSG_COPY_PLAYER_LEAVE, playerID);
            }

            playerOtherModel.RemovePlayer(playerID);
            m_TeamCol.RemoveArenaPlayerTeam(playerID);
            Global.Messenger.Broadcast(DgMsgID.MSG_COPY_TARGET_UPDATE);
        }

        public void NtfCopyEntity(int nStageID, int nPartID, int nBatch)
        {
            // Stores the batch as current and queues scene, part and batch in a struct filled
            // field by field, instead of adding entities at once.
            m_nCurBatch = nBatch;
            sToBeAddBatchData otherData;
            otherData.nSceneID = nStageID;
            otherData.nPartID = nPartID;
            otherData.nBatch = m_nCurBatch;
            m_queAddBatchData.Enqueue(otherData);
        }


        public UnityEngine.Vector3 GetCurPartPos(int partId)
        {
            UnityEngine.Vector3 mapPos = UnityEngine.Vector3.zero;
            PartInfo curPartInfo = m_configData.GetPartInfo(m_nSceneID, partId);
            if (curPartInfo != null)
            {
                // Asks for the walk point two units left of the part's left bound at the vertical
                // middle of its walk band; left 10, up 4, down 2 passes 8 and 3.
                mapPos = WorldManager.Instance().pickManager.GetGoToMapWalkPoint(curPartInfo.nWalkBoundLeft - 2, (curPartInfo.fWalkBoundUp + curPartInfo.fWalkBoundDown) / 2);
            }
            else
            {
                // Without part config the zero vector is returned after logging.
                LSLog.LogError("reconnect no part pos");
            }

            return mapPos;
        }
    }
}
