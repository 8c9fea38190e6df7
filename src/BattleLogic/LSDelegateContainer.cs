/*
 * A family of handlers, one per battle kind, that hook a battle's delegate events to UI broadcasts
 * and changes to the game and its entities. The abstract base keeps the game, its delegate and the
 * battle type, and declares the register, unregister, update and end steps. The common subclass
 * does all the work. Most other subclasses add nothing, the replay and watch kinds change where
 * quitting leads, and the offline kind sets a game flag. RegisterEvents has to come before the
 * events fire, and UnRegisterEvents ends the pairing by dropping the delegate reference.
 */
using System;
using System.Collections.Generic;
using GameData;
using JalreRia;

namespace BattleLogic
{
    /// <summary>
    /// Handles the events of one battle kind: it subscribes to the game delegate's events in
    /// RegisterEvents, drops them in UnRegisterEvents, and gets local battle messages
    /// (entity deaths, camera checks) through its message pipe.
    /// </summary>
    public abstract class LSDelegateContainer : IMsgPipe
    {
        /// <summary>
        /// The game whose scene, entity world, input flag and result the handlers read and change.
        /// </summary>
        protected LSGame game;
        /// <summary>
        /// The source of every subscribed event. While it is null, RegisterEvents and
        /// UnRegisterEvents return without doing anything.
        /// </summary>
        protected LSGameDelegate gameDelegate;
        protected CopyAndSceneType gameType;

        protected LSDelegateContainer(LSGame _game, LSGameDelegate delegateIns, CopyAndSceneType _gameType)
        {
            game = _game;
            gameDelegate = delegateIns;
            gameType = _gameType;
        }

        /// <summary>
        /// Each subclass must detach in UnRegisterEvents every handler it attaches here; a handler
        /// left attached keeps this container reachable from the delegate and still runs on later
        /// events.
        /// </summary>
        public abstract void RegisterEvents();
        public abstract void UnRegisterEvents();
        public abstract void OnUpdate();
        public abstract void OnEnd();

        /// <summary>Hands an entity death to the handlers registered for LS_Msg_EntityDead.</summary>
        public void OnEntityDead(LSEntity dead, LSEntity attacker)
        {
            // The dead entity goes first and the attacker second, so handlers registered for this
            // id must take their arguments in that order.
            ProcessMsg<LSEntity, LSEntity>((int)MsgID.LS_Msg_EntityDead, dead, attacker);
        }
    }

    /// <summary>
    /// Shared behaviour of the battle kinds that only need the common flow: show the fight UI,
    /// the count-down and loading curtain, and on game over stop the AI, make everyone
    /// invulnerable and open the settlement or defeat panel; every quit button leaves the battle.
    /// </summary>
    public class LSDelegateContainer_Common : LSDelegateContainer
    {
        public LSDelegateContainer_Common(LSGame game, LSGameDelegate delegateIns, CopyAndSceneType gameType)
            : base(game, delegateIns, gameType)
        {
        }

        public override void RegisterEvents()
        {
            if (gameDelegate == null)
                return;
            gameDelegate.OnGameOver += OnGameOver;
            // All three quit buttons share one handler, so an override of OnBtnQuitGame changes
            // every quit path at once.
            gameDelegate.OnBtnFailedUIQuitGame += OnBtnQuitGame;
            gameDelegate.OnBtnRewardUIQuitGame += OnBtnQuitGame;
            gameDelegate.OnBtnQuitGame += OnBtnQuitGame;
            gameDelegate.OnReqStartLoadingCurtain += OnReqStartLoadingCurtain;
            gameDelegate.OnReqStartFightCountDown += OnReqStartFightCountDown;
            gameDelegate.OnReqShowFightContrlUI += OnReqShowFightUI;
            gameDelegate.OnPlayerContantDroped += OnPlayerContantDroped;
            // The scenario manager is registered along with the delegate's events, but only when a
            // delegate exists, because of the early return above.
            game.scenarioManager.RegisterEvents();
        }

        public override void UnRegisterEvents()
        {
            if (gameDelegate == null)
                return;
            // Each removal repeats an addition in RegisterEvents with the same method group, which
            // is what lets the delegate drop the handler.
            gameDelegate.OnGameOver -= OnGameOver;
            gameDelegate.OnBtnFailedUIQuitGame -= OnBtnQuitGame;
            gameDelegate.OnBtnRewardUIQuitGame -= OnBtnQuitGame;
            gameDelegate.OnBtnQuitGame -= OnBtnQuitGame;
            gameDelegate.OnReqStartLoadingCurtain -= OnReqStartLoadingCurtain;
            gameDelegate.OnReqStartFightCountDown -= OnReqStartFightCountDown;
            gameDelegate.OnReqShowFightContrlUI -= OnReqShowFightUI;
            gameDelegate.OnPlayerContantDroped -= OnPlayerContantDroped;
            game.scenarioManager.UnRegisterEvents();
            // Once this is null, a second UnRegisterEvents returns early, and RegisterEvents on
            // this instance will no longer subscribe anything.
            gameDelegate = null;
        }

        public override void OnUpdate()
        {
        }

        public override void OnEnd()
        {
        }

        protected virtual void OnGameOver(LSGame.GameOverResult result)
        {
            // The music changes only when the scene visual exists. Win and Passed both count as a
            // win here and below.
            if (game.CurCopy != null && game.CurCopy.CurScene != null && game.CurCopy.CurScene.SceneVisual != null)
            {
                if (result == LSGame.GameOverResult.Win || result == LSGame.GameOverResult.Passed)
                    game.CurCopy.CurScene.SceneVisual.PlayAwardBGM();
                else
                    game.CurCopy.CurScene.SceneVisual.PlayLoseBGM();
            }
            // AI is switched off, every entity is made invulnerable and input is disabled before
            // the result is stored, so no entity keeps fighting behind the settlement or defeat
            // panel.
            game.Main_EntityWorld.EntityCollection.SetAllEntityAIEnbale(false);
            game.Main_EntityWorld.EntityCollection.SetAllEntityMakeGod(true);
            game.EnableInputCommand = false;
            // Once this is not None, LSScene.UpdateBatch returns at its first check, so no further
            // batch spawns and it cannot call GameOver with a second win.
            game.gameResult = result;
            WorldManager.Instance().HideJoyAndKeySkillUI();
            if (result == LSGame.GameOverResult.Win || result == LSGame.GameOverResult.Passed)
            {
                CommonSettlementParam param = new CommonSettlementParam();
                param.bIsWin = true;
                param.strCopyName = "";
                // The time the fight has run, read from the match timer in seconds, is shown as
                // the battle's end time.
                param.nEndTime = game.MatchFightTimer.GetPassingTimeToSecond();
                Global.Messenger.Broadcast<string, object>(DgMsgID.DgMsgID_UICtrlOpenWithParam, "UICommonSettlementCtrl", param);
            }
            else
            {
                // Every result other than Win or Passed, a loss included, opens the defeat panel
                // instead of the settlement.
                Global.Messenger.Broadcast<string>(DgMsgID.DgMsgID_UICtrlOpen, "UGUI_WesternJourneyDefeatCtrl");
            }
        }

        protected virtual void OnBtnQuitGame()
        {
            // Common quitting leads back to the map. The replay and watch kinds override this
            // handler to log out to their own lists.
            Global.Messenger.Broadcast(DgMsgID.DgMsgID_GMGoMap_NoSkillData);
        }

        protected virtual void OnReqStartLoadingCurtain()
        {
            Global.Messenger.Broadcast<string>(DgMsgID.DgMsgID_UICtrlOpen, "UIRoomLoadingCtrl");
        }

        /// <summary>
        /// True opens the count-down; false closes the count-down UI by its name.
        /// </summary>
        protected virtual void OnReqStartFightCountDown(bool showOrClose)
        {
            if (showOrClose)
                Global.Messenger.Broadcast(DgMsgID.DgMsgID_OpenFightCountDown);
            else
                Global.Messenger.Broadcast<string>(DgMsgID.DgMsgID_UICtrlClose, "UICountDownCtrl");
        }

        protected virtual void OnReqShowFightUI()
        {
            // The joystick, skill control, main battle UI and fight head UI open in this order,
            // and then the monster health bars are shown.
            Global.Messenger.Broadcast<string>(DgMsgID.DgMsgID_UICtrlOpen, "UGUI_JoystickCtrl");
            Global.Messenger.Broadcast<string>(DgMsgID.DgMsgID_UICtrlOpen, "UINewBattleSkillControl");
            Global.Messenger.Broadcast<string>(DgMsgID.DgMsgID_UICtrlOpen, "UIBattleMainCtrl");
            Global.Messenger.Broadcast<string>(DgMsgID.DgMsgID_UICtrlOpen, "UGUIBattleFightHeadCtrl");
            GameUtility.ShowMonsterBlood();
        }

        /// <summary>A dropped player's heroes are run by the AI until the player is back.</summary>
        protected virtual void OnPlayerContantDroped(int seatIndex, bool droped, bool isSetEnableAI)
        {
            // The team is found by seat. Nothing happens when no team or current entity is found,
            // or when isSetEnableAI is false, so the dropped state reaches the AI only when its
            // control is meant to change.
            LSPlayerTeam team = game.Main_EntityWorld.PlayerTeamManager.GetTeamBySeatIndex(seatIndex);
            if (team == null || team.CurEntity == null || !isSetEnableAI)
                return;
            team.CurEntity.AISystem.OnPlayerContantDroped(droped);
        }
    }

    /// <summary>Player versus player: the loser is the team wiped out first.</summary>
    public class LSDelegateContainer_Pvp : LSDelegateContainer_Common
    {
        public LSDelegateContainer_Pvp(LSGame game, LSGameDelegate d, CopyAndSceneType t) : base(game, d, t)
        {
        }
    }

    /// <summary>Replay of a player versus player battle: quitting returns to the replay list.</summary>
    public class LSDelegateContainer_Pvp_Video : LSDelegateContainer_Common
    {
        public LSDelegateContainer_Pvp_Video(LSGame game, LSGameDelegate d, CopyAndSceneType t) : base(game, d, t)
        {
        }

        protected override void OnBtnQuitGame()
        {
            // The lobby back type is set before the logout broadcast, so it is already set when
            // the logout is broadcast. The TSports and Team replay kinds inherit this behaviour.
            CityGame.backType = LobbyBackType.BT_ArcadeVideoList;
            Global.Messenger.Broadcast(DgMsgID.Logout);
        }
    }

    public class LSDelegateContainer_TSports : LSDelegateContainer_Common
    {
        public LSDelegateContainer_TSports(LSGame game, LSGameDelegate d, CopyAndSceneType t) : base(game, d, t)
        {
        }
    }

    /// <summary>
    /// It has no code of its own, so quitting behaves as in the player versus player replay.
    /// </summary>
    public class LSDelegateContainer_TSports_Video : LSDelegateContainer_Pvp_Video
    {
        public LSDelegateContainer_TSports_Video(LSGame game, LSGameDelegate d, CopyAndSceneType t) : base(game, d, t)
        {
        }
    }

    public class LSDelegateContainer_Challenge : LSDelegateContainer_Common
    {
        public LSDelegateContainer_Challenge(LSGame game, LSGameDelegate d, CopyAndSceneType t) : base(game, d, t)
        {
        }
    }

    public class LSDelegateContainer_BossWar : LSDelegateContainer_Common
    {
        public LSDelegateContainer_BossWar(LSGame game, LSGameDelegate d, CopyAndSceneType t) : base(game, d, t)
        {
        }
    }

    public class LSDelegateContainer_FreeFight : LSDelegateContainer_Common
    {
        public LSDelegateContainer_FreeFight(LSGame game, LSGameDelegate d, CopyAndSceneType t) : base(game, d, t)
        {
        }
    }

    public class LSDelegateContainer_FreeFight_2v2 : LSDelegateContainer_Common
    {
        public LSDelegateContainer_FreeFight_2v2(LSGame game, LSGameDelegate d, CopyAndSceneType t) : base(game, d, t)
        {
        }
    }

    /// <summary>Watching a free fight: the viewer has no input; quitting returns to the watch list.</summary>
    public class LSDelegateContainer_FreeFight_Watch : LSDelegateContainer_Common
    {
        public LSDelegateContainer_FreeFight_Watch(LSGame game, LSGameDelegate d, CopyAndSceneType t) : base(game, d, t)
        {
        }

        protected override void OnBtnQuitGame()
        {
            // Only a watch framework reports its log; with any other framework the report is
            // skipped, and the back type and logout still follow.
            LSFramework_Watch watch = game.lsFramework as LSFramework_Watch;
            if (watch != null)
                watch.ReportWatchLog();
            CityGame.backType = LobbyBackType.BT_WatchList;
            Global.Messenger.Broadcast(DgMsgID.Logout);
        }
    }

    /// <summary>
    /// It inherits the watch quit behaviour, so it returns to the watch list as well.
    /// </summary>
    public class LSDelegateContainer_FreeFight_Watch_2v2 : LSDelegateContainer_FreeFight_Watch
    {
        public LSDelegateContainer_FreeFight_Watch_2v2(LSGame game, LSGameDelegate d, CopyAndSceneType t) : base(game, d, t)
        {
        }
    }

    public class LSDelegateContainer_Kof : LSDelegateContainer_Common
    {
        public LSDelegateContainer_Kof(LSGame game, LSGameDelegate d, CopyAndSceneType t) : base(game, d, t)
        {
        }
    }

    public class LSDelegateContainer_OfflinePk : LSDelegateContainer_Common
    {
        public LSDelegateContainer_OfflinePk(LSGame game, LSGameDelegate d, CopyAndSceneType t) : base(game, d, t)
        {
        }

        /// <summary>
        /// The base registers the delegate events first. The flag is set in every case, even when
        /// the base returned early because no delegate was given.
        /// </summary>
        public override void RegisterEvents()
        {
            base.RegisterEvents();
            game.m_bIsOfflinePk = true;
        }
    }

    public class LSDelegateContainer_Newbie : LSDelegateContainer_Common
    {
        public LSDelegateContainer_Newbie(LSGame game, LSGameDelegate d, CopyAndSceneType t) : base(game, d, t)
        {
        }
    }

    public class LSDelegateContainer_Team : LSDelegateContainer_Common
    {
        public LSDelegateContainer_Team(LSGame game, LSGameDelegate d, CopyAndSceneType t) : base(game, d, t)
        {
        }
    }

    public class LSDelegateContainer_Team_Video : LSDelegateContainer_Pvp_Video
    {
        public LSDelegateContainer_Team_Video(LSGame game, LSGameDelegate d, CopyAndSceneType t) : base(game, d, t)
        {
        }
    }

    public class LSDelegateContainer_Moba : LSDelegateContainer_Common
    {
        public LSDelegateContainer_Moba(LSGame game, LSGameDelegate d, CopyAndSceneType t) : base(game, d, t)
        {
        }
    }
}
