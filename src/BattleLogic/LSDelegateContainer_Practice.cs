/*
 * Connects a practice-mode game delegate's events to handlers that drive UI and entity AI. The
 * constructor keeps the delegate only if it is an LSDelegate_Practice, and RegisterEvents then
 * subscribes four handlers and the scenario manager's events. UnRegisterEvents removes the same
 * set and clears the delegate. The handlers work through Messenger broadcasts or by setting AI
 * flags on the game's entities, and OnEnd and OnUpdate do nothing.
 */
using JalreRia;
using Global;
using System.Collections.Generic;
using DSProtocol;
using libx;
using XLogic;
using UnityEngine;

namespace BattleLogic
{
    class LSDelegateContainer_Practice : LSDelegateContainer
    {
        public LSDelegateContainer_Practice(LSGame game, LSGameDelegate delegateIns, CopyAndSceneType gameType)
            :base(game, delegateIns, gameType)
        {
            // The "as" cast gives null for any other delegate type, which makes both registration
            // methods return without doing anything.
            gameDelegate = delegateIns as LSDelegate_Practice;
        }

        public override void OnEnd()
        {
        }

        public override void OnUpdate()
        {
        }

        public override void RegisterEvents()
        {
            if (gameDelegate == null)
                return;

            gameDelegate.OnGameOver += OnGameOver;
            gameDelegate.OnBtnQuitGame += OnBtnQuitGame;
            gameDelegate.OnReqShowFightContrlUI += OnReqShowFightUI;
            (gameDelegate as LSDelegate_Practice).OnStopMonsterAi += OnStopMonsterAi;
            game.scenarioManager.RegisterEvents();
        }

        public override void UnRegisterEvents()
        {
            if (gameDelegate == null)
                return;

            gameDelegate.OnGameOver -= OnGameOver;
            gameDelegate.OnBtnQuitGame -= OnBtnQuitGame;
            gameDelegate.OnReqShowFightContrlUI -= OnReqShowFightUI;
            (gameDelegate as LSDelegate_Practice).OnStopMonsterAi -= OnStopMonsterAi;
            game.scenarioManager.UnRegisterEvents();
            // Because the delegate is set only in the constructor, clearing it makes any later
            // RegisterEvents or UnRegisterEvents call return early rather than subscribing or
            // unsubscribing twice.
            gameDelegate = null;
        }

        private void OnReqShowFightUI()
        {
            Messenger.Broadcast<string>(DgMsgID.LoadWindow, "UGUI_JoystickCtrl");
            Messenger.Broadcast<string>(DgMsgID.LoadWindow, "UINewBattleSkillControl");
            Messenger.Broadcast<string>(DgMsgID.LoadWindow, "UIBattleMainCtrl");
            Messenger.Broadcast<string>(DgMsgID.LoadWindow, "UGUIBattleFightHeadCtrl");
            // Sends a one-element parameter array holding false for the battle settings window; it
            // is not loaded here.
            Messenger.Broadcast<string, object>(DgMsgID.SetWindowParam, "UGUI_BattleSettingCtrl", new object[1] { false });
            Messenger.Broadcast<string>(DgMsgID.LoadWindow, "UICopyFunCtrl");
            Messenger.Broadcast<string>(DgMsgID.LoadWindow, "UIPracticeSelectTargetCtrl");
            Messenger.Broadcast<int, object[]>(DgMsgID.OpenFunction, 376, new object[1] { true });
            GameUtility.ShowMonsterBlood();
            GameUtility.ShowLevelSmallMap();
        }

        /// <summary>
        /// Practice reports nothing to the server: the AI stops, the result is kept and the fight
        /// controls are hidden.
        /// </summary>
        private void OnGameOver(LSGame.GameOverResult result)
        {
            // Switches AI off for every entity in the collection, not only monsters.
            game.Main_EntityWorld.EntityCollection.SetAllEntityAIEnbale(false);
            game.gameResult = result;
            WorldManager.Instance().HideJoyAndKeySkillUI();
        }

        private void OnStopMonsterAi(bool pause)
        {
            List<LSEntity> monsters = game.Main_EntityWorld.EntityCollection.Monsters;
            for (int i = 0; i < monsters.Count; i++)
            {
                monsters[i].AISystem.Pause = pause;
            }
            // Broadcast once, after the loop, so listeners see every monster already updated.
            Messenger.Broadcast(DgMsgID.MonsterAiPauseChanged);
        }

        private void OnBtnQuitGame()
        {
            Messenger.Broadcast(DgMsgID.QuitGame);
        }
    }
}
