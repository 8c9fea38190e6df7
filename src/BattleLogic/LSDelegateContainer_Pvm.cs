/*
 * Runs the end of a PVM battle: it subscribes to the game delegate's events, reports the result to
 * the battle service and opens the grade window once a winning score comes back. OnGameOver stops
 * AI, makes entities invulnerable (except in BuildInfoGame), stores the result, and then either
 * opens a local settlement window for GM-entered copies or calls ReqSettlement. ReqSettlement
 * registers a retry with DayTimeManager and sends the score request at once. The response handler
 * clears that retry, and only on a win does it fill scoreData and set isGetScore; OnUpdate then
 * shows the grade window once, unless an active scenario holds it back. The quit handlers branch
 * on CopyEntryCtrl.gmEnterCopy; a normal quit reports a draw and also sends a give-up request.
 */
using System;
using System.Collections.Generic;
using protocol;
using GameModel;
using JalreRia;
using GameData;
using UEGUI;
using Global;
using EffectBridge;
using UnityEngine;
using 血拼策划表数据结构;


namespace BattleLogic
{
    public class LSDelegateContainer_Pvm : LSDelegateContainer
    {
        /// <summary>
        /// Set by OnScenarioActive while a scenario runs, and set again once the grade window is
        /// shown; while true, OnUpdate holds the window back.
        /// </summary>
        bool pauseShowUI = false;
        /// <summary>
        /// Set only by a winning score response, after scoreData is filled.
        /// </summary>
        bool isGetScore = false;
        /// <summary>
        /// Keeps the grade window to a single opening per registration, even after pauseShowUI goes
        /// back to false.
        /// </summary>
        bool bHasShowGradeUI = false;
        BattleScoreData scoreData = null;
        /// <summary>
        /// The cast gives null when delegateIns is not an LSDelegate_Pvm; RegisterEvents and
        /// UnRegisterEvents then do nothing.
        /// </summary>
        public LSDelegateContainer_Pvm(LSGame game, LSGameDelegate delegateIns, CopyAndSceneType gameType) : base(game, delegateIns, gameType)
        {
            //这里只需要拿到数据
            gameDelegate = delegateIns as LSDelegate_Pvm;
        }
        public override void RegisterEvents()
        {
            if (gameDelegate == null) return;
            gameDelegate.OnGameOver += OnGameOver;
            gameDelegate.OnBtnFailedUIQuitGame += OnBtnFailedUIQuitGame;
            gameDelegate.OnBtnRewardUIQuitGame += OnBtnRewardUIQuitGame;
            gameDelegate.OnBtnQuitGame += OnBtnQuitGame;
            gameDelegate.OnReqStartLoadingCurtain += OnReqStartLoadingCurtain;
            gameDelegate.OnReqStartFightCountDown += OnReqStartFightCountDown;
            gameDelegate.OnReqShowFightContrlUI += OnReqShowFightUI;

            // Scenario state changes arrive as DgMsgID_ScenarioStateChanged and drive
            // OnScenarioActive, which gates the grade window.
            game.scenarioManager.RegisterEvents();
            RegisterMsg<bool>((int)DgMsgID.DgMsgID_ScenarioStateChanged, OnScenarioActive);
            // Resets the display gates so a reused container starts fresh; scoreData is not
            // cleared here, but the window only opens after a new response sets isGetScore.
            pauseShowUI = false;
            isGetScore = false;
            bHasShowGradeUI = false;
        }

        public override void UnRegisterEvents()
        {
            if (gameDelegate == null) return;
            gameDelegate.OnGameOver -= OnGameOver;
            gameDelegate.OnBtnFailedUIQuitGame -= OnBtnFailedUIQuitGame;
            gameDelegate.OnBtnRewardUIQuitGame -= OnBtnRewardUIQuitGame;
            gameDelegate.OnBtnQuitGame -= OnBtnQuitGame;
            gameDelegate.OnReqStartLoadingCurtain -= OnReqStartLoadingCurtain;
            gameDelegate.OnReqStartFightCountDown -= OnReqStartFightCountDown;
            gameDelegate.OnReqShowFightContrlUI -= OnReqShowFightUI;
            game.scenarioManager.UnRegisterEvents();
            // With gameDelegate null, a second UnRegisterEvents, or a later RegisterEvents,
            // returns at its first line.
            gameDelegate = null;
        }
        public PvmModel pvmModel { get { return ModelLayer.Instance.pvmModel; } }
        public override void OnUpdate()
        {
            // Example: the score arrives during a scenario, so isGetScore=true and
            // pauseShowUI=true and nothing opens. When the scenario ends, pauseShowUI=false and
            // the next update opens the window. bHasShowGradeUI then blocks any repeat.
            if (isGetScore && !pauseShowUI && !bHasShowGradeUI)
            {
                ShowPvmGradeUI();
                pauseShowUI = true;
                bHasShowGradeUI = true;
            }
        }

        public override void OnEnd()
        {
        }

        private void ShowPvmGradeUI()
        {
            // Passes the scoreData filled by the score response as the window's parameter.
            Messenger.Broadcast<string, object>(DgMsgID.DgMsgID_UICtrlOpenWithParam, "UGUI_PvmWinCtrl", scoreData);
        }

        private void OnC2SBattleGetScoreResponse(ProtoBuf.IExtensible requestStub, ProtoBuf.IExtensible responseStub, ProtoBuf.IExtensible errorStub)
        {
            // Clears the retry that ReqSettlement registered. This runs for error and empty
            // responses too, so retrying stops once any reply arrives.
            DayTimeManager.Instance().RemoveTryRequest(TryRequeatType.TryRequeatType_Pvm);
			if (errorStub != null)
			{
				Error error = (Error)errorStub;
				Global.Messenger.Broadcast<string, object>(DgMsgID.DgMsgID_UICtrlOpenWithParam, "UGUI_Prompt_TipsCtrl", error.code);
			}
			else if (responseStub == null)
			{
				LSLog.LogError("C2SCopyScoreResponse responseStub==null");
			}
			else
			{
                // Losses and the Draw set by OnBtnQuitGame stop here: no player-data broadcasts,
                // no scoreData and no grade window.
                if (game.gameResult != LSGame.GameOverResult.Win)
                {
                    return;
                }

				// Each part of the reply is pushed to its listeners by message ID. The last two
				// broadcasts carry no payload and only prompt a refresh.
				C2SBattleGetScoreResponse response = (C2SBattleGetScoreResponse)responseStub;
				Global.Messenger.Broadcast<List<PlayerCopyInfo>>(DgMsgID.DgMsgID_Player_EliteCopyInfoUpdate, response.copyallinfo);
				Global.Messenger.Broadcast<EliteTeamInfo>(DgMsgID.DgMsgID_Player_EliteCopyTeamInfoUpdate, response.elite_team);
				Global.Messenger.Broadcast<List<PlayerCopyInfo>>(DgMsgID.DgMsgID_Player_CopyInfoUpdate, response.copyinfo);
				Global.Messenger.Broadcast<PlayerProfile>(DgMsgID.DgMsgID_Player_ProfileInfoUpdate, response.profile);
				Global.Messenger.Broadcast<List<SkillDetailInfo>>(DgMsgID.DgMsgID_Player_SkillInfoUpdate, response.skilllist);
                Global.Messenger.Broadcast(DgMsgID.DgMsgID_Player_TeamInfoUpdate);
                Global.Messenger.Broadcast(DgMsgID.DgMsgID_VIP_GetVipData);
				if (response.response != null)  //是否胜利 是否远程通关 请求结果信息
				{
					scoreData = new BattleScoreData();
					// The prize list shown is the profile prizes followed by the item prizes.
					scoreData.prize_show_item = response.response.prize_show_profile;
					scoreData.prize_show_item.AddRange(response.response.prize_show_item);
					scoreData.convert_show_item = response.prize_convert_item;
                    scoreData.copyId= response.response.copyid;
                    scoreData.score = response.response.score;
                    scoreData.grade = response.response.grade;
                    scoreData.score_Blood = response.response.scroe_hp;
                    scoreData.score_Boss = response.response.scroe_boss;
                    scoreData.score_Fight = response.response.scroe_effect;
                    scoreData.score_Time = response.response.scroe_time;
                    scoreData.time = response.response.time;
                    scoreData.time_best = response.response.time_best;
                    scoreData.stars = response.response.star;
                    // The level comes from the local seed data, not from the server reply.
                    scoreData.level = game.BattleSeedData.levelID;
                    // Set last, so OnUpdate never sees the flag before scoreData is complete.
                    isGetScore = true;
				}
				else
				{
					LSLog.LogError("LSDelegateContainer_Pvm OnC2SBattleGetScoreResponse response.response == null");
				}
			}
        }

        /// <summary>
        /// Takes object so it can also serve as the DayTimeManager retry callback. param must be a
        /// boxed GameOverResult, or the cast throws.
        /// </summary>
        public void RequestGetSettlement(object param)        
        {
            LSGame.GameOverResult result = (LSGame.GameOverResult)param;
			C2SBattleGetScoreRequest request = new C2SBattleGetScoreRequest();
			request.controlled_time = game.Main_EntityWorld.MatchFightRecord.GetControlledTime();
			request.shield_break = game.Main_EntityWorld.MatchFightRecord._shieldBreakCounts;
			request.battle_room_id = game.BattleSeedData.roomID;
			request.total_damage = game.Main_EntityWorld.MatchFightRecord.GetAllEntityDamge();
			request.is_winner = result == LSGame.GameOverResult.Win ? 1 : 0;
			// Remaining boss HP is clamped at zero. Example: BossTotalHp 1000 and total damage
			// 1200 give -200, which is sent as 0.
			long bossHp = (long)(game.Main_EntityWorld.MatchFightRecord.BossTotalHp - game.Main_EntityWorld.MatchFightRecord.GetTotalDamageNum());
			request.boss_cur_hp = bossHp < 0 ? 0 : bossHp;
			// Each drop entry, template id to count, becomes one CopyDropItem.
			Dictionary<int, long> items = game.Main_EntityWorld.MatchFightRecord.GetCopyDropItem();
			foreach (var item in items)
			{
				CopyDropItem copyItem = new CopyDropItem();
				copyItem.template_id = item.Key;
				copyItem.count = item.Value;
				request.items.Add(copyItem);
			}
			request.allcopy = 1;
			request.dead_buddy_count = game.Main_EntityWorld.MatchFightRecord.DeadBuddyCount;
			request.min_life_percent = game.Main_EntityWorld.MatchFightRecord.GetMinLifePercent();
			request.monster_groups = game.CurScene.CurBatchID;
			request.time = game.MatchFightTimer.GetPassingTimeToSecond();
			request.score_effect = game.ScoreManager.GetPlayerGameScore(game.Main_EntityWorld.EntitySelf.PlayerGUID);
			// The signature is computed from the filled request, so it has to follow every field
			// assignment.
			request.signature = GameUtility.GetSign(request);
			RpcNet.stubBattleSevice.GetScore(RpcNet.Instance.SetCallBack(OnC2SBattleGetScoreResponse), request, null);
		}
        private void ReqSettlement(LSGame.GameOverResult result)
        {
            // The retry is registered before the first send with the result as its argument;
            // OnC2SBattleGetScoreResponse removes it.
            DayTimeManager.Instance().AddTryRequest(TryRequeatType.TryRequeatType_Pvm, RequestGetSettlement, result, 3);
            RequestGetSettlement(result);
            CopyEntryCtrl.bIsNeedReqBattleAddr = false;
        }
        /// <summary>
        /// Called once the battle ends. It reports battle info, plays the lose music on a loss,
        /// freezes the entities, stores the result and then picks how settlement is done.
        /// </summary>
        private void OnGameOver(LSGame.GameOverResult result)
        {
            // 发送各种战斗数据 通知后台
            game.delegateStatic.OnSendBattleInfo();
            if (game.CurCopy != null && game.CurCopy.CurScene != null)
            {
                AbstractVisual.LSSceneVisual sceneVisual = game.CurCopy.CurScene.SceneVisual;
                if (sceneVisual != null)
                {
                    if (result == LSGame.GameOverResult.Win)
                    {
                    }
                    else
                    {
                        sceneVisual.PlayLoseBGM();
                    }

                }
            }

			// AI is disabled and entities are made invulnerable before the result is stored, so
			// the battle state stops changing after game over.
			game.Main_EntityWorld.EntityCollection.SetAllEntityAIEnbale(false);

            if(game!=null && game.seedType != CopyAndSceneType.BuildInfoGame)
                game.Main_EntityWorld.EntityCollection.SetAllEntityMakeGod(true);

            game.gameResult = result;

            WorldManager.Instance().HideJoyAndKeySkillUI();
            // On a win, the remaining monsters are killed, and every living breakable whose
            // template allows hits is killed too.
            if (result == LSGame.GameOverResult.Win)
            {
                game.Main_EntityWorld.EntityManager.KillAllMonster_Local();
                foreach (LSEntity entity in game.Main_EntityWorld.EntityCollection.Brokens)
                {
                    // Dead breakables are skipped so DoDead is not run on them twice.
                    if (entity.Attribute.DeathORAliveFlag == eDeathORAlive.Dead) continue;
                    EntityTplData data = DataLayer.Instance.entityTempData.GetEntityTempByID(entity.TemplateID);
                    GameData.BrokenTplData broKenData = data as BrokenTplData;
                    if (broKenData != null)
                    {
                        if (broKenData.bCanBeHit)
                            entity.Behavior.DoDead(DeadType.CommonDead);
                    }
                }
                // Copies entered through these GM modes get a local settlement window with no
                // server request.
                if (CopyEntryCtrl.gmEnterCopy == GMEnterCopy.PracticeGoMap || CopyEntryCtrl.gmEnterCopy == GMEnterCopy.ShortcutKeysGoMap)
                {
                    CommonSettlementParam param = new CommonSettlementParam();
                    param.bIsWin = true;
                    stUICopyDesInfo uiData  = DataLayer.Instance.sceneDirInfo.GetBattleTitleInfo(game.BattleSeedData.copyID);
                    if (uiData != null)
                    {
                        param.strCopyName = uiData.strCopyName.GetLanguageStr(); 
                    }
                    else
                    {
                        // A copy with no title info shows an empty name.
                        param.strCopyName = "";
                    }
                    param.nEndTime = game.MatchFightTimer.GetPassingTimeToSecond();
                    Messenger.Broadcast<string, object>(DgMsgID.DgMsgID_UICtrlOpenWithParam, "UICommonSettlementCtrl", param);
                }
                else
                {
                    ReqSettlement(result);
                }
            }
            else
            {
                // A loss plays the lose sound, requests settlement for the loss and opens the
                // defeat window.
                WwiseManager.Instance.PlayAudio("Play_UI_Lose");
                ReqSettlement(result);
                Messenger.Broadcast<string>(DgMsgID.DgMsgID_UICtrlOpen, "UGUI_WesternJourneyDefeatCtrl");
            }

        }
        /// <summary>
        /// The three quit handlers share the same GM branches; they differ only in the normal-mode
        /// branch.
        /// </summary>
        void OnBtnFailedUIQuitGame()
        {
            if (CopyEntryCtrl.gmEnterCopy == GMEnterCopy.PracticeGoMap)
            {
                Messenger.Broadcast<eSceneType>(DgMsgID.DgMsgID_SceneType, eSceneType.BATTLE_SCENE);
                WorldManager.Instance().m_stateGameMain.GotoSubState((int)MainGameState.E_BATTLE_DEBUG, new object[] { CopyEntryCtrl.gmEnterCopyHeros });
            }
            else if (CopyEntryCtrl.gmEnterCopy == GMEnterCopy.ShortcutKeysGoMap)
            {
                Messenger.Broadcast<eSceneType>(DgMsgID.DgMsgID_SceneType, eSceneType.BATTLE_SCENE);
                Messenger.Broadcast(DgMsgID.DgMsgID_GMGoMap_NoSkillData);
                // Resets the GM mode so later battles take the normal path.
                CopyEntryCtrl.gmEnterCopy = GMEnterCopy.NoUseGmGoMap;
            }
            else
            {
                // Sets the lobby return target to the group map only when none is set yet, keeping
                // any target chosen earlier.
                if (CityGame.backType == LobbyBackType.BT_None)
                {
                    CityGame.backType = LobbyBackType.BT_GroupMap;
                }
                // Clears the current copy id in the PVM model.
                pvmModel.m_curCopyId = 0;
                // Leaves the battle; the result was already reported at game over.
                Messenger.Broadcast(DgMsgID.DgMsgID_GMGoMap_NoSkillData);
            }
        }
        void OnBtnRewardUIQuitGame()
        {
            if (CopyEntryCtrl.gmEnterCopy == GMEnterCopy.PracticeGoMap)
            {
                Messenger.Broadcast<eSceneType>(DgMsgID.DgMsgID_SceneType, eSceneType.BATTLE_SCENE);
                WorldManager.Instance().m_stateGameMain.GotoSubState((int)MainGameState.E_BATTLE_DEBUG, new object[] { CopyEntryCtrl.gmEnterCopyHeros });
            }
            else if (CopyEntryCtrl.gmEnterCopy == GMEnterCopy.ShortcutKeysGoMap)
            {
                Messenger.Broadcast<eSceneType>(DgMsgID.DgMsgID_SceneType, eSceneType.BATTLE_SCENE);
                Messenger.Broadcast(DgMsgID.DgMsgID_GMGoMap_NoSkillData);
                CopyEntryCtrl.gmEnterCopy = GMEnterCopy.NoUseGmGoMap;
            }
            else
            {
                // Unlike the failed-UI quit, this handler leaves backType and m_curCopyId
                // unchanged.
                Messenger.Broadcast(DgMsgID.DgMsgID_GMGoMap_NoSkillData);
            }
        }
        void OnBtnQuitGame()
        {
            if (CopyEntryCtrl.gmEnterCopy == GMEnterCopy.PracticeGoMap)
            {
                Messenger.Broadcast<eSceneType>(DgMsgID.DgMsgID_SceneType, eSceneType.BATTLE_SCENE);
                WorldManager.Instance().m_stateGameMain.GotoSubState((int)MainGameState.E_BATTLE_DEBUG, new object[] { CopyEntryCtrl.gmEnterCopyHeros });
            }
            else if (CopyEntryCtrl.gmEnterCopy == GMEnterCopy.ShortcutKeysGoMap)
            {
                Messenger.Broadcast<eSceneType>(DgMsgID.DgMsgID_SceneType, eSceneType.BATTLE_SCENE);
                Messenger.Broadcast(DgMsgID.DgMsgID_GMGoMap_NoSkillData);
                CopyEntryCtrl.gmEnterCopy = GMEnterCopy.NoUseGmGoMap;
            }
            else
            {
                // Giving up mid-battle returns to barrier details. Setting gameResult to Draw
                // before ReqSettlement makes the score response skip the grade window.
                CityGame.backType = LobbyBackType.BT_BarrierDetail;
                game.gameResult = LSGame.GameOverResult.Draw;
                ReqSettlement(LSGame.GameOverResult.Draw);
                // Sends the give-up request right after the draw settlement; both replies are
                // handled separately.
                ReqC2SBattleGiveUpRequest();
            }
        }

        private void ReqC2SBattleGiveUpRequest()
        {
			C2SBattleGiveUpRequest request = new C2SBattleGiveUpRequest();
			request.battle_room_id = game.BattleSeedData.roomID;
			RpcNet.stubBattleSevice.GiveUp(RpcNet.Instance.SetCallBack(OnC2SBattleGiveUpResponse), request, null);
            CopyEntryCtrl.bIsNeedReqBattleAddr = false;
        }

		/// <summary>
		/// On error a tip with the error code is shown and the player stays in place; otherwise the
		/// leave-map message is broadcast.
		/// </summary>
		private void OnC2SBattleGiveUpResponse(ProtoBuf.IExtensible requestStub, ProtoBuf.IExtensible responseStub, ProtoBuf.IExtensible errorStub)
		{
			if (errorStub != null)
			{
				Error error = (Error)errorStub;
				Global.Messenger.Broadcast<string, object>(DgMsgID.DgMsgID_UICtrlOpenWithParam, "UGUI_Prompt_TipsCtrl", error.code);
			}
			else
				Global.Messenger.Broadcast(DgMsgID.DgMsgID_GMGoMap_NoSkillData);
		}
		void OnReqStartLoadingCurtain()
		{
			Messenger.Broadcast<string>(DgMsgID.DgMsgID_UICtrlOpen, "UIRoomLoadingCtrl");
		}

		/// <summary>
		/// True opens the fight countdown; false closes the countdown window.
		/// </summary>
		void OnReqStartFightCountDown(bool showOrClose)
		{
            if (showOrClose)
            {
                Messenger.Broadcast(DgMsgID.DgMsgID_OpenFightCountDown);
            }
            else
            {
                Messenger.Broadcast<string>(DgMsgID.DgMsgID_UICtrlClose, "UICountDownCtrl");
                
            }
		}

		/// <summary>
		/// Opens the battle HUD windows, cuts to the chapter UI, then turns on monster blood bars
		/// and the small map.
		/// </summary>
		void OnReqShowFightUI()
		{
			Messenger.Broadcast<string>(DgMsgID.DgMsgID_UICtrlOpen, "UGUI_JoystickCtrl");
			Messenger.Broadcast<string>(DgMsgID.DgMsgID_UICtrlOpen, "UINewBattleSkillControl");
			Messenger.Broadcast<string>(DgMsgID.DgMsgID_UICtrlOpen, "UIBattleMainCtrl");
			Messenger.Broadcast<string>(DgMsgID.DgMsgID_UICtrlOpen, "UGUIBattleFightHeadCtrl");
			Messenger.Broadcast<string>(DgMsgID.DgMsgID_UICtrlOpen, "UGUI_BattleSettingCtrl");	
			//显示ChapterUI
			Messenger.Broadcast<int, object[]>(DgMsgID.DgMsgID_CutInToFight, (int)UI.eUIID.ChapterUI, new object[] { true });
			GameUtility.ShowMonsterBlood();
			GameUtility.ShowLevelSmallMap();
		}

        /// <summary>
        /// Receives the scenario state message and mirrors its state into pauseShowUI, holding back
        /// or releasing the grade window.
        /// </summary>
        public void OnScenarioActive(bool active)
        {
            pauseShowUI = active;
            SetDoEventReturnFlag(false);
        }
    }
}
