using System;
using System.IO;
using GameData;
using GameModel;
using JalreRia;
using Xunit;

namespace Game.Tests
{
    public class TownTests
    {
        private static string DefaultScenario
        {
            get { return File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "../../../../../stubs/GameServer/default-scenario.txt")); }
        }

        /// <summary>The game run by SessionTests.RunPlayer; returns its log followed by what the server stand-in logged.</summary>
        private static string Run(int frames, string scenario, string input)
        {
            StringWriter serverLog = new StringWriter();
            TextWriter console = Console.Out;
            Console.SetOut(serverLog);
            try
            {
                return SessionTests.RunPlayer(frames, scenario, input) + serverLog;
            }
            finally
            {
                Console.SetOut(console);
            }
        }

        // The default scenario: the lobby enters the town (CheckRoom: no room), GetTownInfo, EnterTown,
        // GetTownPlayerList, then the town map with the hero, the other player of the list, the NPC and the doors of the tables. A tap on the NPC
        // (on screen once A has walked the hero a little to the left, +x: the town camera looks toward -z)
        // sends the hero on its path to it (the NPC learns it arrived); ten seconds in the town, the hero having
        // moved, its position goes out (MovingReq); a held A walks it over the pick grid into door 1, and the
        // map switches to town 1002 (EnterTown, then the player list of 1002, scenario line 15), whose player on
        // hero 2 stands there; the town loaded, a held D (right, -x) walks the hero into door 2 (scenario line 16).
        [Fact]
        public void StartReachesTheTownWhereTheHeroWalksTapsTheNpcReportsAndTakesADoor()
        {
            string scenario = DefaultScenario.Replace("{\"stageId\": 1002, \"items\": []}",
                "{\"stageId\": 1002, \"items\": [{\"user_id\": 40013, \"nickname\": \"fern\", \"buddy_up\": 2, \"x\": -2000, \"y\": 0}]}");

            string log = Run(1300, scenario, "280 key_down A\n322 key_up A\n340 touch 0 began 344 100\n342 touch 0 ended 344 100\n"
                + "520 key_down A\n1080 key_up A\n1150 key_down D\n1230 key_up D\n");

            Assert.Contains("GameState: GameState_Lobby -> GameState_City", log);
            Assert.Contains("C2TService.GetTownPlayerList -> protocol.C2TGetTownPlayerListResponse (scenario line 13)", log);
            Assert.Contains("CityScene 1001: town player 10002 rival", log);
            Assert.Contains("CityNpc 1: the hero has arrived", log);
            Assert.Contains("C2TService.MovingReq", log);
            Assert.True(log.IndexOf("C2TService.MovingReq") < log.IndexOf("(scenario line 15)"));
            Assert.Contains("CityScene 1002: town player 40013 fern", log);
            Assert.Contains("C2TService.GetTownPlayerList -> protocol.C2TGetTownPlayerListResponse (scenario line 16)", log);
            Assert.DoesNotContain("GameState_Room", log);
        }

        // The player list of the town behind door 1 answered with an error (scenario line 15) ends that switch,
        // so the hero, still in the door's area, takes the door again (line 16).
        [Fact]
        public void APlayerListErrorEndsTheSwitchSoTheDoorIsTakenAgain()
        {
            string scenario = DefaultScenario.Replace("\"json\": {\"stageId\": 1002, \"items\": []}}", "\"error\": 7, \"info\": \"busy\"}");

            string log = Run(1150, scenario, "280 key_down A\n322 key_up A\n340 touch 0 began 344 100\n342 touch 0 ended 344 100\n"
                + "520 key_down A\n1080 key_up A\n");

            int error = log.IndexOf("C2TService.GetTownPlayerList -> error 7 (scenario line 15)");
            Assert.True(error > 0, "no error reply");
            Assert.True(log.IndexOf("C2TService.GetTownPlayerList -> protocol.C2TGetTownPlayerListResponse (scenario line 16)") > error, "door not taken again");
        }

        // The own-room path: CheckRoom answers with a room of the player (a free-fight match), so the lobby
        // goes to the room state, which loads the room's map with its members and reaches the normal room state.
        [Fact]
        public void ARoomReplyTakesTheLobbyToTheRoom()
        {
            string scenario = DefaultScenario.Replace("{\"reply\": \"CheckRoom\", \"error\": 1, \"info\": \"no room\"}",
                "{\"reply\": \"CheckRoom\", \"json\": {\"info\": {\"room_id\": 7, \"match_id\": 3, \"leader_id\": 10001, \"members_info\": "
                + "[{\"user_id\": 10001, \"camp\": 1, \"nickname\": \"player\", \"buddy_up\": 101, \"cur_entity\": 101}]}}}");

            string log = Run(260, scenario, "");

            Assert.Contains("GameState: GameState_Lobby -> GameState_Room", log);
            Assert.Contains("GameState: GameState_Room -> GameState_RoomNormal", log);
            Assert.DoesNotContain("GameState_City", log);
        }
    }

    /// <summary>
    /// Path navigation in the started town (the game of the test process, logged in to the default scenario), as
    /// the world-map and NPC panels (not in this commit) start it.
    /// </summary>
    public class TownPathTests : IClassFixture<StartedGame>, IClassFixture<DefaultServer>
    {
        internal static bool RunUntil(Func<bool> done, int maxFrames)
        {
            for (int i = 0; i < maxFrames && !done(); i++)
            {
                Player.Program.Run(1, 1f / 30f);
            }
            return done();
        }

        internal static bool InTown()
        {
            WorldManager world = WorldManager.Instance();
            return world.m_stateGameMain.GetCurrentChildStateID() == GameStateType.Hall && world.m_CityGame != null
                && world.m_CityGame.city != null && world.m_CityGame.city.CurScene != null
                && !world.m_CityGame.IsSwitchingScene && world.m_CityGame.city.entityManager.curEntity != null;
        }

        internal static int SceneId
        {
            get { return WorldManager.Instance().m_CityGame.city.CurScene.SceneID; }
        }

        /// <summary>The class's first test: the login (anew unless in the town) enters the town of this class's server.</summary>
        internal static void EnterTown()
        {
            WorldManager world = WorldManager.Instance();
            if (world.m_stateGameMain.GetCurrentChildStateID() != GameStateType.Hall)
                world.ProMsgToState((int)msg.MSG_GOTO_LOGIN);
            // The town of an earlier class stays until the login enters it anew.
            Assert.True(RunUntil(() => world.m_CityGame != null && world.m_CityGame.IsSwitchingScene, 900), "no town entry");
            Assert.True(RunUntil(InTown, 900), "no town");
            Player.Program.Run(30, 1f / 30f);
            Assert.True(RunUntil(InTown, 900), "no town");
        }

        /// <summary>Starts a path (as the world-map and NPC panels do) and runs until it succeeds.</summary>
        internal static bool WalkTo(CityGame game, eNavType type, int value, LSVector pos)
        {
            bool arrived = false;
            MapNavData nav = new MapNavData();
            nav.navType = type;
            nav.value = value;
            nav.destPos = pos;
            nav.onSuccess = delegate { arrived = true; };
            game.m_NavMgr.TryStartPath(nav);
            return RunUntil(() => arrived, 900);
        }

        // TryStartPath to a spot of the other town (1002 from 1001) switches the map (EnterTown, the player list
        // of that town) and there walks the hero on its path to the spot, whose end completes the navigation.
        // TryNpcTransmit's dialog, confirmed, switches the map again. (A town switch left over from an earlier test
        // class may have used the scenario's list of 1002: then the path goes to 1001, the town its later replies give.)
        [Fact]
        public void APathToAnotherTownSwitchesTheMapAndWalksTheHeroThereAndAnNpcTransmitTakesItBack()
        {
            WorldManager world = WorldManager.Instance();
            EnterTown();
            int from = SceneId;
            int to = from == 1001 ? 1002 : 1001;

            LSVector dest = new LSVector(to == 1002 ? -300000 : 300000, 0, 0);
            Assert.True(WalkTo(world.m_CityGame, eNavType.CityPos, to, dest), "not arrived");
            Assert.Equal(to, SceneId);
            Assert.True(LSVector.Distance(world.m_CityGame.city.entityManager.curEntity.Transform.Pos, dest) < 100000);

            Callback<string, object> confirm = delegate (string view, object data)
            {
                TipsDialogUIData dialog = (TipsDialogUIData)((object[])data)[1];
                dialog.ComfirmEventWithParam(dialog.m_objComfirmParam);
            };
            Global.Messenger.AddListener<string, object>(DgMsgID.SHOW_UI, confirm);
            try
            {
                world.m_CityGame.m_NavMgr.TryNpcTransmit(from);
                Assert.True(world.m_CityGame.IsSwitchingScene);
                Assert.True(RunUntil(InTown, 900), "not back");
            }
            finally
            {
                Global.Messenger.RemoveListener<string, object>(DgMsgID.SHOW_UI, confirm);
            }
        }
    }

    /// <summary>
    /// NPC navigation in the started town, with a server of its own (its player lists come in turn, and the path
    /// test above spends them on its switches).
    /// </summary>
    public class TownNpcPathTests : IClassFixture<StartedGame>, IClassFixture<DefaultServer>
    {
        // TryStartPath to NPC 1 (as the NPC panel starts it) walks the hero to the NPC where it stands (100000, 0,
        // 30000: 10 m, 3 m, inside the path's 1 m margin from the walk bounds); there the NPC's HUD sits, through the UI
        // camera, on the screen point 2 m above the NPC (its HeroTpl fHudHigh). A path to a spot 5 m short of door 1
        // (100 m) brings the door on screen, with its HUD 2 m above it.
        [Fact]
        public void APathToTheNpcEndsAtTheNpcWithItsHudOverIt()
        {
            TownPathTests.EnterTown();
            CityGame game = WorldManager.Instance().m_CityGame;
            Assert.True(TownPathTests.WalkTo(game, eNavType.NPC, 1, LSVector.Zero), "not arrived");
            LSVector hero = game.city.entityManager.curEntity.Transform.Pos;
            Assert.True(LSVector.Distance(hero, new LSVector(100000, 0, 30000)) < 10000, "hero at " + hero);
            AssertHudOver("npc_1", new UnityEngine.Vector3(10f, 2f, 3f));

            Assert.True(TownPathTests.WalkTo(game, eNavType.CityPos, 1001, new LSVector(950000, 0, 0)), "not at the door");
            CityEntity door = game.city.entityManager.GetJumppointCityEntityByUid(1);
            AssertHudOver("door", door.Transform.MainTrans.position + new UnityEngine.Vector3(0f, 2f, 0f));
        }

        /// <summary>Once the camera has settled, a live HUD of that name sits on the screen point of the world point.</summary>
        private static void AssertHudOver(string name, UnityEngine.Vector3 world)
        {
            Player.Program.Run(30, 1f / 30f);
            UnityEngine.Vector3 head = CameraManager.Instance.MainCamera.WorldToScreenPoint(world);
            string shown = "";
            bool over = false;
            foreach (UnityEngine.Transform hud in UISystem.UguiHudContainer)
            {
                if (hud.name != name || !hud.gameObject.activeInHierarchy)
                    continue;
                UnityEngine.Vector3 point = UISystem.m_sys.RootCanvas.worldCamera.WorldToScreenPoint(hud.position);
                shown += " " + point;
                over |= UnityEngine.Vector2.Distance(point, head) < 2f;
            }
            Assert.True(over, name + " HUD at" + shown + ", above it " + head);
        }
    }

    /// <summary>Door navigation in the started town, with a server of its own (a switch each of its two player lists).</summary>
    public class TownDoorPathTests : IClassFixture<StartedGame>, IClassFixture<DefaultServer>
    {
        // TryStartPath to JumpPoint 1 (as the world-map panel starts it) walks the hero through door 1 (1001, 100 m)
        // into 1002 (scenario line 15), where it stands beside door 2 (-100 m), its way back, outside the door's area, and
        // stays; a path to JumpPoint 2 takes it through that door back to 1001 (line 16), beside door 1.
        [Fact]
        public void APathToADoorGoesThroughItToBesideTheDoorBack()
        {
            TownPathTests.EnterTown();
            CityGame game = WorldManager.Instance().m_CityGame;
            GoThrough(game, 1, 1002, -970000, -950000);
            GoThrough(game, 2, 1001, 950000, 970000);
        }

        private static void GoThrough(CityGame game, int door, int town, long minX, long maxX)
        {
            MapNavData nav = new MapNavData();
            nav.navType = eNavType.JumpPoint;
            nav.value = door;
            game.m_NavMgr.TryStartPath(nav);
            Assert.True(TownPathTests.RunUntil(() => TownPathTests.InTown() && TownPathTests.SceneId == town, 1200), "not in " + town);
            Player.Program.Run(60, 1f / 30f);
            LSVector hero = game.city.entityManager.curEntity.Transform.Pos;
            Assert.True(TownPathTests.SceneId == town && !game.IsSwitchingScene && hero.x >= minX && hero.x <= maxX, "hero at " + hero);
        }
    }
}
