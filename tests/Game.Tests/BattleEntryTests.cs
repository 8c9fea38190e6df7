extern alias server;

using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using BattleLogic;
using GameData;
using GameModel;
using JalreRia;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// The game server stand-in with its default scenario, for the tests of a class; at the end the
    /// game goes back to the login screen (where the other tests find it).
    /// </summary>
    public class DefaultServer : IDisposable
    {
        private readonly CancellationTokenSource m_cts = new CancellationTokenSource();
        private readonly server::GameServer.PlatformHttp m_http;
        private readonly server::GameServer.GateServer m_gate;

        public DefaultServer()
        {
            string root = AppContext.BaseDirectory;
            while (!File.Exists(Path.Combine(root, "run-game.sh")))
                root = Path.GetDirectoryName(root.TrimEnd('/'));
            server::GameServer.ServerSettings settings = new server::GameServer.ServerSettings();
            m_http = new server::GameServer.PlatformHttp(settings);
            m_gate = new server::GameServer.GateServer(settings, server::GameServer.Scenario.Load(Path.Combine(root, "stubs/GameServer/default-scenario.txt")));
            m_http.Start(m_cts.Token);
            m_gate.Start(m_cts.Token);
        }

        public void Dispose()
        {
            WorldManager.Instance().ProMsgToState((int)msg.MSG_GOTO_LOGIN);
            Player.Program.Run(2, 1f / 30f);
            m_cts.Cancel();
            m_http.Stop();
            m_gate.Stop();
        }
    }

    /// <summary>
    /// Battles entered from the town, as the copy list and the mini-game panels (not in this
    /// commit) ask for them: the game is started as the Player does and logs in to the server
    /// stand-in's default scenario (copy 101: stage 10101, one batch of two monsters 201; on the
    /// stage layer its stage 10104 with one monster 201 follows).
    /// </summary>
    public class BattleEntryTests : IClassFixture<StartedGame>, IClassFixture<DefaultServer>
    {
        private readonly WorldManager m_world;

        public BattleEntryTests(StartedGame game, DefaultServer server)
        {
            m_world = WorldManager.Instance();
            if (CurState != GameStateType.Hall)
                m_world.ProMsgToState((int)msg.MSG_GOTO_LOGIN);
            Assert.True(RunUntil(() => CurState == GameStateType.Hall && m_world.m_CityGame != null && m_world.m_CityGame.city != null
                && m_world.m_CityGame.city.CurScene != null, 900), "no town: " + CurState);
        }

        private GameStateType CurState
        {
            get { return m_world.m_stateGameMain.GetCurrentChildStateID(); }
        }

        private static bool RunUntil(Func<bool> done, int maxFrames)
        {
            for (int i = 0; i < maxFrames && !done(); i++)
            {
                Player.Program.Run(1, 1f / 30f);
            }
            return done();
        }

        // MSG_Copy_ReqEnterBattle -> CopyBattle -> battle gate login -> EnterBattle ->
        // the copy state with the seed's hero -> the stage's batch -> cleared -> won -> GetScore;
        // the grade panel; leaving -> CopyScore -> the town.
        [Fact]
        public void CopyEnteredFromTownIsPlayedClearedSettledAndLeft()
        {
            sCopyUnit unit = new sCopyUnit();
            unit.nGroupID = 1;
            unit.nCopyID = 101;
            unit.type = GameStateType.Cur_Game_State_Copy;
            Global.Messenger.Broadcast<sCopyUnit>(DgMsgID.MSG_Copy_ReqEnterBattle, unit);

            Assert.True(RunUntil(() => m_world.CurLSGame != null && m_world.CurLSGame.IsLoadFinished, 300));
            LSGame game = m_world.CurLSGame;
            Assert.Equal(GameStateType.Cur_Game_State_Copy, CurState);
            Assert.Equal(101, game.BattleSeedData.copyID);
            Assert.Equal(101, game.Main_EntityWorld.EntitySelf.TemplateID);

            Assert.True(RunUntil(() => game.Main_EntityWorld.EntityCollection.Monsters.Count == 2, 30));
            foreach (LSEntity monster in game.Main_EntityWorld.EntityCollection.Monsters.ToArray())
            {
                Assert.Equal(201, monster.TemplateID);
                monster.Behavior.DoDead(DeadType.CommonDead);
            }
            Assert.True(RunUntil(() => game.gameResult != LSGame.GameOverResult.None, 30));
            Assert.Equal(LSGame.GameOverResult.Win, game.gameResult);

            // GetScore's reply opens the grade panel; its leave button asks to leave.
            Assert.True(RunUntil(() => UISystem.m_sys.IsOpen("UGUI_PvmWinCtrl"), 60));
            Global.Messenger.Broadcast(DgMsgID.MSG_Copy_ReqLeaveBattle);
            Assert.True(RunUntil(() => CurState == GameStateType.Hall, 300), "not back in town: " + CurState);
            Assert.Null(m_world.CurLSGame);
        }

        // The standalone battle (StandAloneManager.EnterGame, a test entry) reads the shipped
        // seed (Resources/battle_seed.json: copy 101, stage 10101, hero 101) and plays its batch.
        [Fact]
        public void StandAloneBattleEntersCopy101FromTheShippedSeedAndPlays()
        {
            StandAloneManager.Instance().EnterGame();
            Assert.True(RunUntil(() => m_world.CurLSGame != null && m_world.CurLSGame.IsLoadFinished, 300));
            LSGame game = m_world.CurLSGame;
            Assert.Equal(GameStateType.GSTYPE_BATTLE, CurState);
            Assert.Equal(101, game.BattleSeedData.copyID);
            Assert.Equal(101, game.Main_EntityWorld.EntitySelf.TemplateID);
            Assert.Equal(1000, game.Main_EntityWorld.EntitySelf.Attribute.CurHp);
            Assert.True(RunUntil(() => game.Main_EntityWorld.EntityCollection.Monsters.Count == 2, 30));
        }

        /// <summary>Leaves the stage-layer copy (as its end screen does) and runs until the town is reached, where the lobby's copy takes the battle copy's place.</summary>
        private bool LeaveToTheTown(StageLayer layer)
        {
            Global.Messenger.Broadcast(DgMsgID.MSG_Copy_ReqLeaveBattle);
            return RunUntil(() => CurState == GameStateType.Hall && layer.GetCurCopy().GetType().Name == "LobbyStage", 300);
        }

        /// <summary>A PvE seed of copy 102 (stage 10102: part 1 with batches 1 and 2, part 2 with batch 1).</summary>
        private static LSBattleSeedData Stage10102Seed()
        {
            protocol.BattleSeedData seed = new protocol.BattleSeedData();
            seed.copy_id = 102;
            seed.group_id = 1;
            seed.first_stage_id = 10102;
            protocol.PlayerSeedData player = new protocol.PlayerSeedData();
            player.player_guid = 10001;
            protocol.BuddySeedData hero = new protocol.BuddySeedData();
            hero.template_id = 101;
            hero.max_hp = 1000;
            player.buddys.Add(hero);
            seed.players.Add(player);
            return LSBattleHelper.ConstructBattleSeed(seed);
        }

        private LSGame StartCopy102()
        {
            ModelLayer.Instance.pvmModel.m_curCopyId = 102;
            m_world.m_stateGameMain.GotoSubState((int)GameStateType.Cur_Game_State_Copy, new object[] { Stage10102Seed() });
            Assert.True(RunUntil(() => m_world.CurLSGame != null && m_world.CurLSGame.IsLoadFinished, 300));
            return m_world.CurLSGame;
        }

        private static List<LSEntity> LivingMonsters(LSGame game)
        {
            return game.Main_EntityWorld.EntityCollection.Monsters.FindAll(m => m.Attribute.IsAlive);
        }

        // Rules: each batch comes when the one before is cleared, then the next part's; the last
        // one cleared wins; the heroes' death loses.
        [Fact]
        public void BatchesAndPartsComeInTurnAndDecideTheBattle()
        {
            LSGame game = StartCopy102();
            int[,] expected = { { 1, 1 }, { 1, 2 }, { 2, 1 } };
            for (int i = 0; i < expected.GetLength(0); i++)
            {
                Assert.True(RunUntil(() => LivingMonsters(game).Count == 1, 10), "batch " + i);
                Assert.Equal(expected[i, 0], game.CurScene.CurPartID);
                Assert.Equal(expected[i, 1], game.CurScene.CurBatchID);
                Assert.Equal(LSGame.GameOverResult.None, game.gameResult);
                LivingMonsters(game)[0].Behavior.DoDead(DeadType.CommonDead);
            }
            Assert.True(RunUntil(() => game.gameResult != LSGame.GameOverResult.None, 10));
            Assert.Equal(LSGame.GameOverResult.Win, game.gameResult);

            game = StartCopy102();
            Assert.True(RunUntil(() => LivingMonsters(game).Count == 1, 10));
            game.Main_EntityWorld.EntitySelf.Behavior.DoDead(DeadType.CommonDead);
            Assert.Equal(LSGame.GameOverResult.Lose, game.gameResult);
        }

        // The stage-layer path: MSG_GOTO_QUICKRUNGAME with the copy's parameters ->
        // GameState_QuickRunGame -> StageLayer.SwitchScene -> CopyFactory -> NormalBattleCopy,
        // whose scene is made once its part's assets are in, with the player's hero.
        [Fact]
        public void QuickRunGameReachesItsSceneWithTheHero()
        {
            StageLayer layer = EnterQuickRunGame();
            Assert.Equal(GameStateType.QuickRunGame, CurState);
            Assert.Equal("NormalBattleCopy", layer.GetCurCopy().GetType().Name);
            Assert.Equal("NormalBattleScene", layer.GetCurCopy().GetCurScene().GetType().Name);
            Assert.Equal(101, m_world.GetCurHero().TemplateID);

            // The scene's enter state gets its ready, goes to the normal state and the stage's
            // first batch (two monsters of template 201) is made; AI is then allowed.
            Scene scene = layer.GetCurCopy().GetCurScene();
            Assert.True(RunUntil(() => CountMonsters(201) == 2, 150), "state " + scene.GetComponent<SceneStateCtrl>()._sceneState.GetCurrentChildStateID());
            Assert.True(layer.GetCurCopy().IsInPvmNormal());
            Assert.True(scene.IsSceneAllowAI());
            // The normal state opens the stage layer's battle panel (a blank asset).
            Assert.True(UISystem.m_sys.Find("UIPvmController").viewer.IsShow);
        }

        // The stage-layer copy's stages and end: stage 10101 cleared -> the copy's next stage in
        // PVMParam (10104, one monster) -> cleared, the copy's last -> the copy is over -> GetScore
        // (with its kills) -> the win screen with the reply's score; its leave -> CopyScore -> the town.
        [Fact]
        public void QuickRunGameStagesAreClearedThenItEndsSettlesAndLeavesToTheTown()
        {
            StageLayer layer = EnterQuickRunGame();
            BattleScoreData score = null;
            Callback<string, object> open = (name, data) =>
            {
                if (name == "UGUI_PvmWinCtrl")
                    score = (BattleScoreData)data;
            };
            Global.Messenger.AddListener<string, object>(DgMsgID.DgMsgID_UICtrlOpenWithParam, open);
            // The server stand-in (in this process) logs each request with its content.
            StringWriter log = new StringWriter();
            TextWriter console = Console.Out;
            Console.SetOut(TextWriter.Synchronized(log));
            KillBuiltMonsters(10101, 2);
            KillBuiltMonsters(10104, 1);
            Assert.Null(score);
            Scene scene = layer.GetCurCopy().GetCurScene();
            bool settled = RunUntil(() => score != null, 60);
            Console.SetOut(console);
            Global.Messenger.RemoveListener<string, object>(DgMsgID.DgMsgID_UICtrlOpenWithParam, open);
            Assert.True(settled);
            Assert.True(scene._bIsCopyOk);
            Assert.Equal(101, score.copyId);
            Assert.Equal(1000, score.score);
            // The GetScore request carries the fight's kills (the three monsters of both stages).
            Assert.Matches("C2SBattleService.GetScore asks [^\\n]*\"killed_unit_cnt\":3[,}]", log.ToString());

            Assert.True(LeaveToTheTown(layer), "not back in town: " + CurState);
        }

        // A stage-layer stage of two parts (copy 103's 10105: batches 1 and 2 in part 1, batch 1
        // in part 2, one monster each): each batch comes once the one before is cleared, part 2
        // after part 1, and the last one cleared ends the copy.
        [Fact]
        public void QuickRunGameStagePlaysItsBatchesAndPartsInTurnThenEnds()
        {
            Scene scene = EnterQuickRunGame(103, 10105).GetCurCopy().GetCurScene();
            for (int nPid = 1; nPid <= 3; nPid++)
            {
                List<EntityBase> batch = new List<EntityBase>();
                Assert.True(RunUntil(() =>
                {
                    batch = new List<EntityBase>(m_world.GetCurEntityMgr().GetAllEntity().Values).FindAll(e => e.TemplateID == 201 && e.IsAlive() && e.GetComponent<AttributeComp>() != null);
                    return batch.Count == 1 && CountMonsters(201) == 1;
                }, 150), "batch " + nPid + ": " + batch.Count + " monsters");
                Assert.Equal(nPid, batch[0].NetID);
                Assert.Equal(nPid < 3 ? 1 : 2, scene.GetCurPartInfo().nPartID);
                Assert.False(scene._bIsCopyOk);
                while (batch[0].IsAlive())
                    batch[0].DoAttackHurt(100000, null);
            }
            Assert.True(RunUntil(() => scene._bIsCopyOk, 60));
        }

        // A lost stage-layer copy: the only hero falls with no hero left to swap in -> the fail
        // screen (as the lockstep copy's loss shows it); its leave -> CopyScore -> the town.
        [Fact]
        public void QuickRunGameLostOpensTheFailScreenAndLeavesToTheTown()
        {
            StageLayer layer = EnterQuickRunGame();
            object result = null;
            Callback<string, object> open = (name, data) =>
            {
                if (name == "UIPvmWinAndFailCtrl")
                    result = data;
            };
            Global.Messenger.AddListener<string, object>(DgMsgID.SHOW_UI_SECOND, open);
            Assert.True(RunUntil(() => CountMonsters(201) == 2, 150));
            EntityBase hero = m_world.GetCurHero();
            while (hero.IsAlive())
                hero.DoAttackHurt(100000, null);
            bool failed = RunUntil(() => result != null, 60);
            Global.Messenger.RemoveListener<string, object>(DgMsgID.SHOW_UI_SECOND, open);
            Assert.True(failed);
            Assert.Equal(LSGame.GameOverResult.RESULT_FAILED, result);
            Assert.True(UISystem.m_sys.IsOpen("UIPvmWinAndFailCtrl"));

            Assert.True(LeaveToTheTown(layer), "not back in town: " + CurState);
        }

        // A stage no table has (10199): the copy's scene check logs it and destroys the scene;
        // nothing throws; leaving reaches the town, and a following quick-run game plays.
        [Fact]
        public void QuickRunGameOfAnUnknownStageIsLoggedWithoutAnExceptionAndLeftToTheTown()
        {
            StringWriter log = new StringWriter();
            TextWriter console = Console.Error;
            Console.SetError(log);
            StageLayer layer = m_world.GetLayer<StageLayer>();
            bool left;
            try
            {
                SendQuickRunGame(101, 10199);
                Player.Program.Run(30, 1f / 30f);
                Assert.Null(layer.GetCurCopy().GetCurScene());
                left = LeaveToTheTown(layer);
            }
            finally
            {
                Console.SetError(console);
            }
            Assert.Contains("Copy.ActiveScene: scene 10199 has no part info", log.ToString());
            Assert.DoesNotContain("[Exception]", log.ToString());
            Assert.True(left, "not back in town: " + CurState);
            EnterQuickRunGame();
            Assert.True(RunUntil(() => CountMonsters(201) == 2, 150));
        }

        // The stage layer's monster AI in a plain quick-run game (nothing placed by hand): both
        // of the stage's monsters wake, engage the hero, walk to it and strike it; its life drops.
        // The farther one (80 m at 15 m/s) outlasts the 5 s approach: its escape strikes on arrival.
        [Fact]
        public void QuickRunGameMonstersWalkToTheHeroAndStrikeIt()
        {
            EnterQuickRunGame();
            Assert.True(RunUntil(() => CountMonsters(201) == 2, 150));
            EntityBase hero = m_world.GetCurHero();
            double fLife = hero.GetAttrDouble(AttrID.Attr_Life);
            Assert.True(fLife > 0);
            HashSet<EntityBase> struck = new HashSet<EntityBase>();
            Assert.True(RunUntil(() =>
            {
                foreach (EntityBase e in m_world.GetCurEntityMgr().GetAllEntity().Values)
                {
                    if (e.TemplateID == 201 && e.stateMain != null && e.stateMain.GetCurrentChildStateID() == EntityStateType.EST_Attack
                        && Vector3.Distance(e.GetPos(), hero.GetPos()) <= 3f)
                        struck.Add(e);
                }
                return struck.Count == 2 && hero.GetAttrDouble(AttrID.Attr_Life) < fLife;
            }, 450), struck.Count + " monsters struck, life " + hero.GetAttrDouble(AttrID.Attr_Life));
        }

        /// <summary>
        /// Runs until the stage's scene has nCount built monsters 201, then kills them: in the
        /// quick-run game each hit takes a tenth of the max life, however strong it is.
        /// </summary>
        private void KillBuiltMonsters(int nStageID, int nCount)
        {
            List<EntityBase> batch = new List<EntityBase>();
            Assert.True(RunUntil(() =>
            {
                batch = new List<EntityBase>(m_world.GetCurEntityMgr().GetAllEntity().Values).FindAll(e => e.TemplateID == 201 && e.GetComponent<AttributeComp>() != null);
                return m_world.GetLayer<StageLayer>().GetCurCopy().GetCurSceneID() == nStageID && batch.Count == nCount;
            }, 150), "stage " + nStageID);
            foreach (EntityBase monster in batch)
            {
                int nHits = 0;
                for (; monster.IsAlive() && nHits < 20; nHits++)
                {
                    monster.DoAttackHurt(100000, null);
                }
                Assert.Equal(10, nHits);
            }
        }

        /// <summary>Sends MSG_GOTO_QUICKRUNGAME for a copy (101) and runs until its scene has the hero.</summary>
        private StageLayer EnterQuickRunGame(int nCopyID = 101, int nStageID = 10101)
        {
            SendQuickRunGame(nCopyID, nStageID);
            StageLayer layer = m_world.GetLayer<StageLayer>();
            Assert.True(RunUntil(() => m_world.GetCurHero() != null && layer.GetCurCopy().GetCurSceneID() == nStageID, 150));
            return layer;
        }

        private void SendQuickRunGame(int nCopyID, int nStageID)
        {
            // The player's hero 101 in the first slot, as the hero pushes after login give it.
            protocol.BuddyAttribute buddy = new protocol.BuddyAttribute();
            buddy.guid = 20011001100101;
            buddy.attrs.Add(new protocol.BuddyAttrItem { id = 2, value = 101 });
            ModelLayer.Instance.heroModel.UpdateData(buddy);
            protocol.MatrixInfo matrix = new protocol.MatrixInfo();
            matrix.matrix_main = new protocol.MatrixPosInfo { buddy_guid = buddy.guid, buddy_template_id = 101 };
            ModelLayer.Instance.heroModel.UpdateData(matrix, 0);
            ModelLayer.Instance.heroModel.UpdateData(matrix, 1);

            sPVMParamInfo info = new sPVMParamInfo();
            info.nGroupTempID = 1;
            info.nCopyTempID = nCopyID;
            info.nStageTempID = nStageID;
            m_world.ProMsgToState<object[]>((int)msg.MSG_GOTO_QUICKRUNGAME, new object[] { info });
        }
        int CountMonsters(int nTemplateID)
        {
            int n = 0;
            foreach (EntityBase entity in m_world.GetCurEntityMgr().GetAllEntity().Values)
            {
                if (entity.TemplateID == nTemplateID && entity.IsAlive())
                    n++;
            }
            return n;
        }
        // The newbie prologue: MSG_Copy_ReqEnterNewbieBattle builds its seed on the client from
        // Misc row 1 ("group;copy;stage"), hero template 2 and the player's guid and name, with no
        // server round trip; then the first copy is entered from it.
        [Fact]
        public void NewbiePrologueStartsOnTheMiscStageAndLeadsToTheFirstCopy()
        {
            Global.Messenger.Broadcast(DgMsgID.MSG_Copy_ReqEnterNewbieBattle);
            Assert.True(RunUntil(() => m_world.CurLSGame != null && m_world.CurLSGame.IsLoadFinished, 300));
            LSGame game = m_world.CurLSGame;
            Assert.Equal(GameStateType.Cur_Game_State_Norlmal, CurState);
            Assert.Equal(101, game.BattleSeedData.copyID);
            Assert.Equal(10101, game.CurScene.SceneID);
            Assert.Equal(2, game.Main_EntityWorld.EntitySelf.TemplateID);
            // The seed made on the client carries the logged-in player (user 10001, "player").
            Assert.Equal(10001, game.Main_EntityWorld.PlayerTeamManager.GetMyPlayerTeam().PlayerGUID);
            Assert.Equal("player", game.Main_EntityWorld.EntitySelf.PlayerName);

            // From the running prologue to the first copy: EnterBattle's seed comes while a game
            // runs, so it goes through the mid-battle state, which ends the prologue first.
            Global.Messenger.Broadcast(DgMsgID.MSG_Copy_EnterFirstCopy);
            Assert.True(RunUntil(() => m_world.CurLSGame != game && m_world.CurLSGame != null && m_world.CurLSGame.IsLoadFinished, 300));
            Assert.Equal(GameStateType.Cur_Game_State_Copy, CurState);
            Assert.Equal(GameStateType.Cur_GameChild_State_Mid_Battle, m_world.m_stateGameMain.GetLastChildStateID());
            Assert.Null(game.Main_EntityWorld);
            Assert.Equal(101, m_world.CurLSGame.Main_EntityWorld.EntitySelf.TemplateID);
            Global.Messenger.Broadcast(DgMsgID.MSG_Copy_ReqLeaveBattle);
            Assert.True(RunUntil(() => CurState == GameStateType.Hall, 300), "not back in town: " + CurState);
        }
        // The prologue's hero takes its life from its seed (BuddyJH's life attribute of
        // template 2, hp_percent) and its normal attack (EntitySkill); the monsters come to it and
        // the attack key clears the first batch: won.
        [Fact]
        public void NewbiePrologueHeroClearsTheFirstBatch()
        {
            Global.Messenger.Broadcast(DgMsgID.MSG_Copy_ReqEnterNewbieBattle);
            Assert.True(RunUntil(() => m_world.CurLSGame != null && m_world.CurLSGame.IsLoadFinished, 300));
            LSGame game = m_world.CurLSGame;
            LSEntity hero = game.Main_EntityWorld.EntitySelf;
            Assert.Equal(1000, hero.Attribute.CurHp);
            int nFrame = 0;
            bool won = RunUntil(() =>
            {
                InputState.SetKey(KeyCode.J, ++nFrame % 2 == 0);
                return game.gameResult != LSGame.GameOverResult.None;
            }, 1200);
            InputState.SetKey(KeyCode.J, false);
            Assert.True(won, "hero life " + hero.Attribute.CurHp);
            Assert.Equal(LSGame.GameOverResult.Win, game.gameResult);
        }
        // Matchmaking: MSG_Player_StartMatch -> StartMatch -> the match-found notice -> battle
        // login -> EnterDynamicBattle -> the duel's state (the match's loading id runs GameState_PVP)
        // -> the rival's team wiped out wins -> leaving -> the town.
        [Fact]
        public void MatchFoundGoesIntoTheDuelAndBack()
        {
            Global.Messenger.Broadcast<bool>(DgMsgID.MSG_Player_StartMatch, true);
            Assert.True(RunUntil(() => m_world.CurLSGame != null && m_world.CurLSGame.IsLoadFinished, 300));
            LSGame game = m_world.CurLSGame;
            Assert.Equal("GameState_PVP", m_world.m_stateGameMain.CurSubState.GetType().Name);
            Assert.Equal(2, game.Main_EntityWorld.PlayerTeamManager.GetAllTeams().Count);

            game.Main_EntityWorld.PlayerTeamManager.GetTeamBySeatIndex(1).CurEntity.Behavior.DoDead(DeadType.CommonDead);
            Assert.Equal(LSGame.GameOverResult.Win, game.gameResult);
            Global.Messenger.Broadcast(DgMsgID.MSG_Copy_ReqLeavePVR);
            Assert.True(RunUntil(() => CurState == GameStateType.Hall, 300), "not back in town: " + CurState);

            // The local player's entry, rebuilt when a hero or gate item changes, keeps its PvP score.
            MatchModuleModel match = ModelLayer.Instance.matchModuleModel;
            match.m_TeamMatchMember.Add(new MatchMemberInfo { user_id = 77 });
            Assert.True(match.ModifyTeamMatchMem(new MatchMemberInfo { user_id = 77, fight_score = 900, fight_score_pvp = 700 }));
            Assert.Equal(700, match.m_TeamMatchMember[match.m_TeamMatchMember.Count - 1].fight_score_pvp);
        }
        // Offline PK: MSG_Copy_ReqEnterSocialOfflinePk -> AsyncBattle -> battle login ->
        // EnterAsyncBattle -> its loading panel, which (once up) sends MSG_Copy_OfflinePkLoading ->
        // GameState_AsyncPVP -> the rival falls -> MSG_LeaveAsync -> the town.
        [Fact]
        public void OfflinePkStartsOnceItsLoadingPanelIsUpAndLeavesToTheTown()
        {
            sCopyUnit unit = new sCopyUnit();
            unit.nCopyID = 101;
            unit.type = GameStateType.Cur_Game_State_OfflinePk_Battle;
            Global.Messenger.Broadcast<sCopyUnit, int, long>(DgMsgID.MSG_Copy_ReqEnterSocialOfflinePk, unit, 1, 10002);
            Assert.True(RunUntil(() => UISystem.m_sys.IsOpen("UGUI_Fight3v3LoadingCtrl"), 300));
            Assert.Null(m_world.CurLSGame);

            Global.Messenger.Broadcast(DgMsgID.MSG_Copy_OfflinePkLoading);
            Assert.True(RunUntil(() => m_world.CurLSGame != null && m_world.CurLSGame.IsLoadFinished, 300));
            Assert.Equal("GameState_AsyncPVP", m_world.m_stateGameMain.CurSubState.GetType().Name);
            m_world.CurLSGame.Main_EntityWorld.PlayerTeamManager.GetTeamBySeatIndex(1).CurEntity.Behavior.DoDead(DeadType.CommonDead);
            Assert.Equal(LSGame.GameOverResult.Win, m_world.CurLSGame.gameResult);

            Global.Messenger.Broadcast(DgMsgID.MSG_LeaveAsync);
            Assert.True(RunUntil(() => CurState == GameStateType.Hall, 300), "not back in town: " + CurState);
        }
        // Spectating: MSG_Video_StartWatch with a running duel's seed -> the watch center
        // (through the gate) gives the watch gate -> its battle login -> GameState_Watch with both
        // seats -> leaving the watch room -> the town.
        [Fact]
        public void WatchedDuelIsShownAndLeftToTheTown()
        {
            protocol.BattleSeedData seed = new protocol.BattleSeedData();
            seed.copy_id = 101;
            seed.group_id = 1;
            seed.first_stage_id = 10103;
            seed.matchmaking_id = 4;
            seed.room_id = 7;
            for (int seat = 0; seat < 2; seat++)
            {
                protocol.PlayerSeedData player = new protocol.PlayerSeedData();
                player.seat_index = seat;
                player.camp = seat + 1;
                player.player_guid = 20001 + seat;
                player.buddys.Add(new protocol.BuddySeedData { template_id = 101, max_hp = 1000 });
                seed.players.Add(player);
            }
            Global.Messenger.Broadcast<protocol.BattleSeedData>(DgMsgID.MSG_Video_StartWatch, seed);
            Assert.True(RunUntil(() => m_world.CurLSGame != null && m_world.CurLSGame.IsLoadFinished, 300));
            Assert.Equal("GameState_Watch", m_world.m_stateGameMain.CurSubState.GetType().Name);
            Assert.Equal(2, m_world.CurLSGame.Main_EntityWorld.PlayerTeamManager.GetAllTeams().Count);

            Global.Messenger.Broadcast(DgMsgID.MSG_Video_ReqLeaveVideoRoom);
            Assert.True(RunUntil(() => CurState == GameStateType.Hall, 300), "not back in town: " + CurState);
        }
        // Rejoin after a drop: MSG_Copy_ReqBattleAddr -> the player's battle address -> the
        // rejoin dialog, accepted -> battle login -> EnterDynamicBattle -> the duel again -> the town.
        [Fact]
        public void RejoinAcceptedGoesBackIntoTheDuelAndLeaves()
        {
            TipsDialogUIData dialog = null;
            Callback<string, object> open = (name, data) =>
            {
                if (name == "UE_Common_tipsDialogCtrl")
                    dialog = (TipsDialogUIData)((object[])data)[1];
            };
            Global.Messenger.AddListener<string, object>((DgMsgID)MsgType.MSG_OpenView, open);
            Global.Messenger.Broadcast(DgMsgID.MSG_Copy_ReqBattleAddr);
            bool asked = RunUntil(() => dialog != null, 60);
            Global.Messenger.RemoveListener<string, object>((DgMsgID)MsgType.MSG_OpenView, open);
            Assert.True(asked);

            dialog.ComfirmEventWithParam(dialog.m_objComfirmParam);
            Assert.True(RunUntil(() => m_world.CurLSGame != null && m_world.CurLSGame.IsLoadFinished, 300));
            Assert.Equal("GameState_PVP", m_world.m_stateGameMain.CurSubState.GetType().Name);
            Assert.True(CopyEntryCtrl.bIsReconnet);
            Global.Messenger.Broadcast(DgMsgID.MSG_Copy_ReqLeavePVR);
            Assert.True(RunUntil(() => CurState == GameStateType.Hall, 300), "not back in town: " + CurState);
        }
    }
}
