/*
 * Turns a stand-alone battle's game-delegate events into UI and music responses, mostly by
 * broadcasting messages through Global.Messenger. RegisterEvents subscribes the handlers,
 * registers the scenario manager's events and the pause message, and clears the two flags.
 * UnRegisterEvents detaches the same handlers and then drops the delegate. On game over it plays
 * win or loss music, freezes the entities, records the result and opens the win/fail UI. OnUpdate
 * shows the grade UI when isGetScore is set and pauseShowUI is clear.
 */
using com.tencent.pandora.utils;
using me.melravan.template.utils;
using protocol;
using protocol.game.pve.data;
using System.Collections.Generic;
using UnityEngine;

namespace BattleLogic
{
    public class LSDelegateContainer_StandAlone : LSDelegateContainer
    {
        public LSDelegateContainer_StandAlone(LSGame game, LSGameDelegate delegateIns, CopyAndSceneType gameType) : base(game, delegateIns, gameType)
        {
            // The cast gives null when delegateIns is not an LSDelegate_StandAlone, and then
            // RegisterEvents and UnRegisterEvents do nothing.
            gameDelegate = delegateIns as LSDelegate_StandAlone;
        }

        public override void RegisterEvents()
        {
            if (gameDelegate == null)
            {
                return;
            }
            gameDelegate.OnGameOver += (OnGameOver);
            gameDelegate.OnBtnFailedUIQuitGame += (OnBtnFailedUIQuitGame);
            gameDelegate.OnBtnRewardUIQuitGame += (OnBtnRewardUIQuitGame);
            gameDelegate.OnBtnQuitGame += (OnBtnQuitGame);
            gameDelegate.OnReqStartLoadingCurtain += (OnReqStartLoadingCurtain);
            gameDelegate.OnReqStartFightCountDown += (OnReqStartFightCountDown);
            gameDelegate.OnReqShowFightContrlUI += (OnReqShowFightUI);
            game.scenarioManager.RegisterEvents();
            this.RegisterMsg<bool>(DispatchID.EVENT_PVM_PAUSE_OPEN_UI, OnScenarioActive);
            // Both flags start clear on each registration, so OnUpdate shows nothing until
            // isGetScore is set.
            pauseShowUI = false;
            isGetScore = false;
        }

        public override void UnRegisterEvents()
        {
            if (gameDelegate == null)
            {
                return;
            }
            gameDelegate.OnGameOver -= (OnGameOver);
            gameDelegate.OnBtnFailedUIQuitGame -= (OnBtnFailedUIQuitGame);
            gameDelegate.OnBtnRewardUIQuitGame -= (OnBtnRewardUIQuitGame);
            gameDelegate.OnBtnQuitGame -= (OnBtnQuitGame);
            gameDelegate.OnReqStartLoadingCurtain -= (OnReqStartLoadingCurtain);
            gameDelegate.OnReqStartFightCountDown -= (OnReqStartFightCountDown);
            gameDelegate.OnReqShowFightContrlUI -= (OnReqShowFightUI);
            game.scenarioManager.UnRegisterEvents();
            // After this, RegisterEvents and UnRegisterEvents both return at once on this
            // instance, so a second unregister cannot detach anything twice.
            gameDelegate = null;
        }

        public override void OnUpdate()
        {
            // pauseShowUI works as a latch: it is set right after showing, so the UI appears once
            // until OnScenarioActive(false) clears it again.
            if (isGetScore && !pauseShowUI)
            {
                // 获得评分数据显示
                ShowPvmGradeUI();
                pauseShowUI = true;
            }
        }

        public override void OnEnd()
        {
        }

        private bool pauseShowUI = false;
        private bool isGetScore = false;
        /// <summary>
        /// Built only on victory in OnGameOver and reused by ShowPvmGradeUI; it stays null after a
        /// loss.
        /// </summary>
        private BattleScoreData scoreData = null;
        // 游戏战斗结束
        private void OnGameOver(LSGame.GameOverResult result)
        {
            // With no current copy, scene or scene visual, only the music is skipped; the rest of
            // the game-over steps still run.
            if (null != game.CurCopy && null != game.CurCopy.CurScene)
            {
                AbstractVisual.LSSceneVisual pVisual = game.CurCopy.CurScene.SceneVisual;
                if (null != pVisual)
                {
                    if (result == LSGame.GameOverResult.RESULT_VITORY)
                    {
                        pVisual.PlayAwardBGM();
                    }
                    else
                    {
                        pVisual.PlayLoseBGM();
                    }
                }
            }

            // AI is switched off for every entity, and unless seedType is CPYSCE_COMBATTEST all
            // entities also get SetAllEntityMakeGod(true), so nothing can change after the result.
            game.Main_EntityWorld.EntityCollection.SetAllEntityAIEnbale(false);
            if (game != null && game.seedType != CopyAndSceneType.CPYSCE_COMBATTEST)
                game.Main_EntityWorld.EntityCollection.SetAllEntityMakeGod(true);

            //1.隐藏战斗界面
            JalreRia.WorldManager.Instance().HideJoyAndKeySkillUI();

            //2.记录战斗结果
            game.gameResult = result;
            //3.播放相关数据
            if (result == LSGame.GameOverResult.RESULT_VITORY)
            {
                //计算关卡总得分
                scoreData = new BattleScoreData();
                scoreData.prize_show_item = new System.Collections.Generic.List<protocol.PrizeShowItem>();
                scoreData.convert_show_item = new System.Collections.Generic.List<protocol.ConvertItem>();
                // Stand-alone victories always award the full three stars with empty prize and
                // convert lists, since no score data arrives here.
                scoreData.stars = 3;
                // Victory sends an object[] of result and scoreData, while failure sends the bare
                // result, so the receiving UI has to accept both payload shapes.
                Global.Messenger.Broadcast<string, object>(DgMsgID.SHOW_UI_SECOND, "UIPvmWinAndFailCtrl", new object[] { LSGame.GameOverResult.RESULT_VITORY, scoreData });
            }
            else
            {
                Global.Messenger.Broadcast<string, object>(DgMsgID.SHOW_UI_SECOND, "UIPvmWinAndFailCtrl", LSGame.GameOverResult.RESULT_FAILED);
            }
        }

        private void OnBtnFailedUIQuitGame()
        {
        }

        /// <summary>
        /// The reward-UI quit and the plain quit button broadcast the same hide-and-quit message;
        /// the failed-UI quit has no action here.
        /// </summary>
        private void OnBtnRewardUIQuitGame()
        {
            Global.Messenger.Broadcast(DgMsgID.EVENT_PVM_HIDE_AND_QUIT_MAP);
        }

        private void OnBtnQuitGame()
        {
            Global.Messenger.Broadcast(DgMsgID.EVENT_PVM_HIDE_AND_QUIT_MAP);
        }

        private void OnReqStartLoadingCurtain()
        {
            // Starting the loading curtain means hiding the room loading UI.
            Global.Messenger.Broadcast(DgMsgID.HIDE_UI_THIRD, "UIRoomLoadingCtrl");
        }

        private void OnReqStartFightCountDown(bool showOrClose)
        {
            // true broadcasts the UI mask sign; false hides the countdown UI.
            if (showOrClose)
            {
                Global.Messenger.Broadcast(DgMsgID.PLOTFRIST_ENDROLE_UIMASK_SIGN);
            }
            else
            {
                Global.Messenger.Broadcast(DgMsgID.HIDE_UI_SECOND, "UICountDownCtrl");
            }
        }


        private void OnReqShowFightUI()
        {
            // Hides five battle controls by name, then sends SHOW_HIDE_TIMECAL with true and shows
            // monster blood and the level's small map.
            Global.Messenger.Broadcast(DgMsgID.HIDE_UI_THIRD, "UGUI_JoystickCtrl");
            Global.Messenger.Broadcast(DgMsgID.HIDE_UI_THIRD, "UINewBattleSkillControl");
            Global.Messenger.Broadcast(DgMsgID.HIDE_UI_THIRD, "UIBattleMainCtrl");
            Global.Messenger.Broadcast(DgMsgID.HIDE_UI_THIRD, "UGUIBattleFightHeadCtrl");
            Global.Messenger.Broadcast(DgMsgID.HIDE_UI_THIRD, "UICopyFunCtrl");
            Global.Messenger.Broadcast<int, object[]>(DgMsgID.UI_DELEGATE_DOACTION, (int)EnumUIDelegateAction_Sub.SHOW_HIDE_TIMECAL, new object[] { true });
            JalreRia.GameUtility.ShowMonsterBlood();
            JalreRia.GameUtility.ShowLevelSmallMap();
        }

        public GameModel.PvmModel pvmModel
        {
            get
            {
                // Read from the model singleton on every access; nothing is cached in this class.
                return GameModel.ModelLayer.Instance.pvmModel;
            }
        }

        private void ShowPvmGradeUI()
        {
            // Same payload as the victory branch of OnGameOver; if no victory has been handled,
            // scoreData inside the array is null.
            Global.Messenger.Broadcast<string, object>(DgMsgID.SHOW_UI_SECOND, "UIPvmWinAndFailCtrl", new object[] { LSGame.GameOverResult.RESULT_VITORY, scoreData });
        }

        public void OnScenarioActive(bool active)
        {
            // The pause message drives the latch directly: true holds the grade UI back, and false
            // lets OnUpdate show it again if isGetScore is set.
            pauseShowUI = active;
            SetDoEventReturnFlag(false);
        }
    }
}
