/*
 * Drives a team battle for a viewer who watches or replays it, turning game events into UI, audio,
 * camera and AI changes. RegisterEvents hooks handlers onto the team game delegate and binds two
 * network messages; UnRegisterEvents removes the delegate hooks and clears gameDelegate, so after
 * it both methods return at once. Nearly all UI work is a show or destroy broadcast on
 * Global.Messenger naming a UI controller. At game over all entities are frozen, input is disabled
 * and a settlement or defeat screen is shown. All three quit buttons end in one quit path that
 * picks the lobby return list and broadcasts logout.
 */
using System.Collections.Generic;
using BattleLogic;
using GameData;
using UnityEngine;
using JalreRia.View;
using GameModel;
using libCSProto;
using libMatching;
using System.Timers;
using JalreRia;
using CSProto;
using Ak.Wwise.Api;
using protocol;

namespace JalreRia
{
    class LSDelegateContainer_Team_Watch : BattleLogic.LSDelegateContainer
    {
        /// <summary>
        /// The team delegate is the constructor's delegate cast down. It is null when a non-team
        /// delegate is passed, and then RegisterEvents and UnRegisterEvents do nothing.
        /// </summary>
        LSDelegate_Team gameDelegate = null;

        List<PlayerScore> m_scoreList = null;
        TeamScoreInfo teamscore = null;

        public LSDelegateContainer_Team_Watch(BattleLogic.LSGame game, BattleLogic.LSGameDelegate delegateIns, BattleLogic.CopyAndSceneType gameType) 
            : base(game, delegateIns, gameType)
        {
            // `as` yields null instead of throwing when delegateIns is another delegate type.
            gameDelegate = delegateIns as BattleLogic.LSDelegate_Team;
        }

        public override void RegisterEvents()
        {
            if (gameDelegate == null)
                return;

            gameDelegate.OnGameOver += OnGameOver;
            gameDelegate.OnBtnFailedUIQuitGame += this.OnBtnFailedUIQuitGame;
            gameDelegate.OnBtnRewardUIQuitGame += this.OnBtnRewardUIQuitGame;
            // The watch-quit button and the two result-screen buttons all reach OnBtnQuitGame, so
            // quitting behaves the same from each of them.
            gameDelegate.OnBtnQuitGame += this.OnQuitWatch;


            gameDelegate.OnReqStartFightCountDown += this.OnReqStartFightCountDown;
            gameDelegate.OnReqShowFightContrlUI += this.OnReqShowFightUI;
            gameDelegate.OnReqStartLoadingCurtain += this.OnReqStartLoadingCurtain;
            gameDelegate.OnShowOnProtalSwitchCountdownUI += this.OnSomeOneOnProtal;

            gameDelegate.OnHideTeamFightUI += this.OnHideTeamFightUI;

            gameDelegate.OnEndFightClock += this.OnEndFightClock;

            gameDelegate.OnPlayerContantDroped += this.OnPlayerContantDroped;

            gameDelegate.OnEnableRobotAI += this.OnEnableRobotAI;
            
            // The scenario manager's events follow this container's lifetime, and UnRegisterEvents
            // undoes this call in the same way.
            game.scenarioManager.RegisterEvents();

            //注册网络消息
            RegisterMsg<LSEntity, LSEntity>((int)MsgID.LS_Msg_EntityDead, OnPlayerEntityDead);
            // The two-entity overload binds the death handler with its victim and attacker, while
            // this parameterless overload binds a handler that takes no arguments.
            RegisterMsg((int)MsgID.LS_Msg_CheckTeamCameraTarget, CheckTeamCameraTarget);
        }

        public override void UnRegisterEvents()
        {
            if (gameDelegate == null)
                return;

            // Each removal mirrors a subscription in RegisterEvents. A handler left attached would
            // keep this container referenced by the delegate and would still run after the match.
            gameDelegate.OnGameOver -= OnGameOver;
            gameDelegate.OnBtnFailedUIQuitGame -= this.OnBtnFailedUIQuitGame;
            gameDelegate.OnBtnRewardUIQuitGame -= this.OnBtnRewardUIQuitGame;
            gameDelegate.OnBtnQuitGame -= this.OnQuitWatch;


            gameDelegate.OnReqStartFightCountDown -= this.OnReqStartFightCountDown;
            gameDelegate.OnReqShowFightContrlUI -= this.OnReqShowFightUI;
            gameDelegate.OnReqStartLoadingCurtain -= this.OnReqStartLoadingCurtain;
            gameDelegate.OnShowOnProtalSwitchCountdownUI -= this.OnSomeOneOnProtal;

            gameDelegate.OnHideTeamFightUI -= this.OnHideTeamFightUI;

            gameDelegate.OnEndFightClock -= this.OnEndFightClock;

            gameDelegate.OnPlayerContantDroped -= this.OnPlayerContantDroped;

            gameDelegate.OnEnableRobotAI -= this.OnEnableRobotAI;

            game.scenarioManager.UnRegisterEvents();
            // Clearing the field makes a second UnRegisterEvents, or a later RegisterEvents,
            // return at the null guard.
            gameDelegate = null;
        }


        public override void OnUpdate()
        {
        }

        public override void OnEnd()
        {
            m_scoreList = null;
            teamscore = null;
            // The match model lives on the ModelLayer singleton, so its team member lists would
            // outlast this game unless they are cleared here.
            matchModel.ClearTeamMember();
            matchModel.ClearSecretAreaTeamMember();
        }

        #region game logic

        /// <summary>
        /// Reads the singleton on every access instead of caching it, so it always follows the
        /// current ModelLayer instance.
        /// </summary>
        MatchModuleModel matchModel
        {
            get
            {
                return ModelLayer.Instance.matchModuleModel;
            }
        }

        public void OnEndFightClock()
        {
            game.delegateStatic.EndTimeClock();
        }

        /// <summary>
        /// Handles a player's command link dropping or recovering. It finds the team by seat index
        /// and returns silently if there is no team or the team has no current entity.
        /// </summary>
        void OnPlayerContantDroped(int seatIndex, bool droped, bool isSetEnableAI)
        {
            LSPlayerTeam player = game.Main_EntityWorld.PlayerTeamManager.GetTeamBySeatIndex(seatIndex);
            if (player == null) return;
            if (player.CurEntity == null) return;

            // The lost or recovered prompt is shown only for other players. The localized template
            // is filled with the player's name, so a template with a {0} placeholder becomes, for
            // example, "{0} lost" → "Bob lost".
            if (!player.CurEntity.IsLocalPlayer)
            {
                if (droped)
                {
                    string str = string.Format(PromptData.GetPrompt("LockstepCommandLost"), player.CurEntity.PlayerName);
                    Global.Messenger.Broadcast<string, object>(DgMsgID.LS_UITOUI_ShowWithParam, "UGUI_Prompt_TipsCtrl", str);
                }
                else
                {
                    string str = string.Format(PromptData.GetPrompt("LockstepCommandRecover"), player.CurEntity.PlayerName);
                    Global.Messenger.Broadcast<string, object>(DgMsgID.LS_UITOUI_ShowWithParam, "UGUI_Prompt_TipsCtrl", str);
                }
            }

            // AI is switched only when the caller asks for it and the entity has an AISystem.
            if(isSetEnableAI)
                if (player.CurEntity.AISystem != null) player.CurEntity.AISystem.OnPlayerContantDroped(droped);
        }

        /// <summary>
        /// Applies the flag to robot players only, so non-robot entities in the player list keep
        /// their AI state.
        /// </summary>
        public void OnEnableRobotAI(bool enable)
        {
            List<LSEntity> playerlist = game.Main_EntityWorld.EntityCollection.Player;
            for (int i = 0; i < playerlist.Count; i++)
            {
                if (playerlist[i].IsRobot)
                {
                    if (enable)
                    {
                        playerlist[i].AISystem.SetEnableAI(true);
                    }
                    else
                    {
                        playerlist[i].AISystem.SetEnableAI(false);
                    }
                }
            }
        }

        void OnGameOver(BattleLogic.LSGame.GameOverResult result)
        {
            // Win or lose music plays only when the current copy, its scene and the scene visual
            // all exist; otherwise the music step is skipped.
            if (game.CurCopy != null && game.CurCopy.CurScene != null)
            {
                var sceneVisual = game.CurCopy.CurScene.SceneVisual;
                if (sceneVisual != null)
                {
                    if (result == LSGame.GameOverResult.Passed)
                    {
                        sceneVisual.PlayAwardBGM();
                    }
                    else
                    {
                        sceneVisual.PlayLoseBGM();

                    }
                }
            }

            // The watch log is reported here at game over and again in the quit path.
            if (game.lsFramework is BattleLogic.LSFramework_Watch)
            {
                (game.lsFramework as BattleLogic.LSFramework_Watch).ReportWatchLog();
            }

            int gameType = game.BattleSeedData.type;

            //设置所有单位进入胜利/失败的状态
            game.Main_EntityWorld.EntityCollection.SetAllEntityAIEnbale(false);
            // Entities are made invulnerable and their AI is disabled, so nothing can change the
            // outcome after the result is fixed.
            game.Main_EntityWorld.EntityCollection.SetAllEntityMakeGod(true);
            
            Global.Messenger.Broadcast<string>(DgMsgID.LS_UITOUI_Destroy, "UIChatBattleCtrl");

            //隐藏战斗操作
            game.EnableInputCommand = false;

            // The result is stored on the game before the frame state is sent, so any reader of
            // gameResult during the sends sees the final value.
            game.gameResult = result;
            game.lsFramework.SendFrameState(true);
            game.lsFramework.SendFrameStateNet(null);
            
            if (result == LSGame.GameOverResult.Passed)
            {
                HideSomeUI();
                CommonSettlementParam param = new CommonSettlementParam();
                param.bIsWin = true;
                // The copy name falls back to an empty string when no title info exists for the
                // copy ID.
                stUICopyDesInfo currCopydesInfo = DataLayer.Instance.sceneDirInfo.GetBattleTitleInfo(game.BattleSeedData.copyID);
                if (currCopydesInfo != null)
                {
                    param.strCopyName = currCopydesInfo.strCopyName.GetLanguageStr();
                }
                else
                {
                    param.strCopyName = "";
                }

                // The settlement shows the elapsed match time in seconds taken from the match
                // fight timer.
                param.nEndTime = game.MatchFightTimer.GetPassingTimeToSecond();

                Global.Messenger.Broadcast<string, object>(DgMsgID.LS_UITOUI_ShowWithParam, "UICommonSettlementCtrl",param);
            }
            else
            {
                // Both outcomes first hide the joystick, skill keys and damage statistics before
                // opening their own result screen.
                HideSomeUI();
                Global.Messenger.Broadcast<string>(DgMsgID.LS_UITOUI_Show, "UGUI_WesternJourneyDefeatCtrl");
            }
        }

        void HideSomeUI()
        {
            WorldManager.Instance().HideJoyAndKeySkillUI();
            Global.Messenger.Broadcast<string>(DgMsgID.LS_UITOUI_Destroy, "UICopyDamageStatisticsCtrl");
        }

        void OnBtnFailedUIQuitGame()
        {
            OnBtnQuitGame();
        }

        void OnBtnRewardUIQuitGame()
        {
            OnBtnQuitGame();
        }

        void OnQuitWatch()
        {
            OnBtnQuitGame();
        }


        /// <summary>
        /// Shared quit path. The lobby return list is set only for WATCH_VIEW (watch list) and
        /// SCREENING_VIEW (arcade video list); any other view leaves CityGame.backType as it was.
        /// </summary>
        void OnBtnQuitGame()
        {

            if (game.lsFramework is BattleLogic.LSFramework_Watch)
            {
                (game.lsFramework as BattleLogic.LSFramework_Watch).ReportWatchLog();
            }


            if(game.BattleSeedData.selfView == RoomAngleOfView.WATCH_VIEW )
                CityGame.backType = LobbyBackType.BT_WatchList;
            else if(game.BattleSeedData.selfView == RoomAngleOfView.SCREENING_VIEW )
                CityGame.backType = LobbyBackType.BT_ArcadeVideoList;

            // Logout is broadcast before the network dispatch message.
            Global.Messenger.Broadcast(DgMsgID.Logout);

            Global.Messenger.Broadcast(DgMsgID.DispatchNet);
        }

        //团队玩家某个玩家死亡
        public void OnPlayerEntityDead(LSEntity deadEntity, LSEntity attacker)
        {
            // The event return flag is set to false before the team check.
            SetDoEventReturnFlag(false);
            // The dead entity picks which team is checked. Only when that whole team is dead does
            // the watch end, with the dead player's GUID.
            bool allDead = game.Main_EntityWorld.PlayerTeamManager.IsAllTeamMemberDead(deadEntity);
            if (allDead)//没复活玩家全部死亡
            {
                Global.Messenger.Broadcast<long>(DgMsgID.EndWatchWhenTeamMemberDead, deadEntity.PlayerGUID);
            }
        }
        #endregion

        /// <summary>
        /// 让摄像机看着队友
        /// </summary>
        public void CheckTeamCameraTarget()
        {
            game.delegateStatic.OnCameraFollow(false, 8);
        }

        #region 切场景之央读条相关我方角色进入传送点时

        private void OnReqStartLoadingCurtain()
        {
            Global.Messenger.Broadcast<string>(DgMsgID.LS_UITOUI_Show, "UIRoomLoadingCtrl");
        }

        private void OnHideTeamFightUI()
        {
            ShowCommonFightUI(false);
        }

        /// <summary>
        /// True opens the stage-change countdown and false destroys it, so the same event both
        /// shows and closes it.
        /// </summary>
        private void OnSomeOneOnProtal(bool show)
        {
            if (show)
                Global.Messenger.Broadcast<string>(DgMsgID.LS_UITOUI_Show, "UIStageChangeCountDownCtrl");
            else
                Global.Messenger.Broadcast<string>(DgMsgID.LS_UITOUI_Destroy, "UIStageChangeCountDownCtrl");
        }

        private void OnReqStartFightCountDown(bool showOrClose)
        {
            if (showOrClose)
                Global.Messenger.Broadcast(DgMsgID.LS_ShowBattleBeginUI);
            else
                Global.Messenger.Broadcast<string>(DgMsgID.LS_UITOUI_Destroy, "UICountDownCtrl");
        }

        /// <summary>
        /// Picks the controllers by two keys. WATCH_VIEW gets the watcher function and info panels,
        /// and every other view gets the video function panel with a false parameter. The game type
        /// then selects the team-fight head panel or the generic head and copy panels. The hide
        /// branch destroys the same view- and type-specific controllers that the show branch
        /// opened.
        /// </summary>
        private void ShowCommonFightUI(bool show)
        {
            if (show == true)
            {
                if (game.BattleSeedData.selfView == RoomAngleOfView.WATCH_VIEW)
                {
                    Global.Messenger.Broadcast<string>(DgMsgID.LS_UITOUI_Show, "UIFreeFightWatcherFunCtrl");
                    Global.Messenger.Broadcast<string>(DgMsgID.LS_UITOUI_Show, "UIFreeFightWatcherInfoCtrl");
                }
                else //undefined, record, watch, screening
                {
                    Global.Messenger.Broadcast<string,object>(DgMsgID.LS_UITOUI_ShowWithParam, "UIFreeFightVideoFunCtrl", false);
                }
                Global.Messenger.Broadcast<string>(DgMsgID.LS_UITOUI_Show, "UIBattleMainCtrl");
                Global.Messenger.Broadcast<string>(DgMsgID.LS_UITOUI_Show, "UICopyDamageStatisticsCtrl");
                // This gameType is the inherited CopyAndSceneType member, not the integer
                // BattleSeedData.type local used in OnGameOver.
                switch (gameType)
                {
                    case CopyAndSceneType.SceneTeamFight:
                    {
                        Global.Messenger.Broadcast<string>(DgMsgID.LS_UITOUI_Show, "UITeamFightHeadAndFunCtrl");
                    }
                        break;
                    default:
                    {
                        Global.Messenger.Broadcast<string>(DgMsgID.LS_UITOUI_Show, "UGUIBattleFightHeadCtrl");
                        Global.Messenger.Broadcast<string>(DgMsgID.LS_UITOUI_Show, "UICopyFunCtrl");
                    }
                        break;
                }

                GameUtility.ShowMonsterBlood();
                GameUtility.ShowLevelSmallMap();
                // The show branch sends the UserSet scene-relation event with true, and the hide
                // branch sends it with false.
                Global.Messenger.Broadcast<int, object[]>(DgMsgID.SceneRelation, (int)SceneRelationEvent.UserSet, new object[] { true });

            }
            else
            {
                if (game.BattleSeedData.selfView == RoomAngleOfView.WATCH_VIEW)
                {
                    Global.Messenger.Broadcast<string>(DgMsgID.LS_UITOUI_Destroy, "UIFreeFightWatcherFunCtrl");
                    Global.Messenger.Broadcast<string>(DgMsgID.LS_UITOUI_Destroy, "UIFreeFightWatcherInfoCtrl");
                }
                else //undefined, record, watch, screening
                {
                    Global.Messenger.Broadcast<string>(DgMsgID.LS_UITOUI_Destroy, "UIFreeFightVideoFunCtrl");
                }
                Global.Messenger.Broadcast<string>(DgMsgID.LS_UITOUI_Destroy, "UICopyDamageStatisticsCtrl");
                switch (gameType)
                {
                    case CopyAndSceneType.SceneTeamFight:
                    {
                        Global.Messenger.Broadcast<string>(DgMsgID.LS_UITOUI_Destroy, "UITeamFightHeadAndFunCtrl");
                    }
                        break;
                    default:
                    {
                        Global.Messenger.Broadcast<string>(DgMsgID.LS_UITOUI_Destroy, "UGUIBattleFightHeadCtrl");
                        Global.Messenger.Broadcast<string>(DgMsgID.LS_UITOUI_Destroy, "UICopyFunCtrl");
                    }
                        break;
                }

                GameUtility.HideMonsterBlood();
                GameUtility.HideLevelSmallMap();
                Global.Messenger.Broadcast<int, object[]>(DgMsgID.SceneRelation, (int)SceneRelationEvent.UserSet, new object[] { false });
            }
        }

        private void OnReqShowFightUI()
        {
            ShowCommonFightUI(true);
        }

        #endregion

        #region model
        /// <summary>
        /// Convenience accessors that read the ModelLayer singleton on every access.
        /// </summary>
        public PvmModel pvmModel
        {
            get
            {
                return ModelLayer.Instance.pvmModel;
            }
        }
        PlayerModel playerModel
        {
            get
            {
                return ModelLayer.Instance.playerModel;
            }
        }
        #endregion
    } // class

} // JalreRia
