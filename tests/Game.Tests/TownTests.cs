extern alias server;

using System;
using System.Diagnostics;
using System.IO;
using System.Threading;
using Xunit;

namespace Game.Tests
{
    public class TownTests
    {
        private static string ServerDir
        {
            get { return Path.GetFullPath(Path.Combine(AppContext.BaseDirectory, "../../../../../stubs/GameServer")); }
        }

        /// <summary>
        /// Starts the server stand-in here with the scenario and the game in the Player, in its own process, for the
        /// frames with the input lines; returns the game's log followed by the server's.
        /// </summary>
        internal static string Run(server::GameServer.Scenario scenario, int frames, string input)
        {
            string inputFile = Path.GetTempFileName();
            File.WriteAllText(inputFile, input);
            server::GameServer.ServerSettings settings = new server::GameServer.ServerSettings();
            server::GameServer.PlatformHttp http = new server::GameServer.PlatformHttp(settings);
            server::GameServer.GateServer gate = new server::GameServer.GateServer(settings, scenario);
            StringWriter serverLog = new StringWriter();
            TextWriter console = Console.Out;
            string log;
            Console.SetOut(serverLog);
            try
            {
                using (CancellationTokenSource cts = new CancellationTokenSource())
                {
                    http.Start(cts.Token);
                    gate.Start(cts.Token);
                    ProcessStartInfo start = new ProcessStartInfo("dotnet", "Player.dll --frames " + frames + " --input " + inputFile);
                    start.WorkingDirectory = AppContext.BaseDirectory;
                    start.RedirectStandardOutput = true;
                    using (Process player = Process.Start(start))
                    {
                        log = player.StandardOutput.ReadToEnd();
                        player.WaitForExit();
                    }
                    cts.Cancel();
                    http.Stop();
                    gate.Stop();
                }
            }
            finally
            {
                Console.SetOut(console);
                File.Delete(inputFile);
            }
            return log + serverLog;
        }

        // J5 and J6, the default scenario: the lobby enters the town (CheckRoom: no room), GetTownInfo, EnterTown,
        // GetTownPlayerList, then the town map with the hero, the NPC and the doors of the tables. A tap on the NPC
        // sends the hero on its path to it (the NPC learns it arrived); ten seconds in the town, the hero having
        // moved, its position goes out (MovingReq); a held key walks it over the pick grid into door 1, and the
        // map switches to town 1002 (EnterTown, then the player list of 1002, scenario line 15).
        [Fact]
        public void StartReachesTheTownWhereTheHeroWalksTapsTheNpcReportsAndTakesADoor()
        {
            string log = Run(server::GameServer.Scenario.Load(Path.Combine(ServerDir, "default-scenario.txt")), 640,
                "300 touch 0 began 1119 216\n302 touch 0 ended 1119 216\n520 key_down D\n590 key_up D\n");

            Assert.Contains("GameState: GameState_Lobby -> GameState_City", log);
            Assert.Contains("C2TService.GetTownPlayerList -> protocol.C2TGetTownPlayerListResponse (scenario line 13)", log);
            Assert.Contains("CityNpc 1: the hero has arrived", log);
            Assert.Contains("C2TService.MovingReq", log);
            Assert.True(log.IndexOf("C2TService.MovingReq") < log.IndexOf("(scenario line 15)"));
            Assert.DoesNotContain("GameState_Room", log);
        }

        // J5, the own-room path: CheckRoom answers with a room of the player (a free-fight match), so the lobby
        // goes to the room state, which loads the room's map with its members and reaches the normal room state.
        [Fact]
        public void ARoomReplyTakesTheLobbyToTheRoom()
        {
            server::GameServer.Scenario scenario = server::GameServer.Scenario.Load(Path.Combine(ServerDir, "default-scenario.txt"));
            server::GameServer.Scenario.Reply checkRoom = scenario.replies.Find(r => r.method == "CheckRoom");
            checkRoom.isError = false;
            checkRoom.json = "{\"info\": {\"room_id\": 7, \"match_id\": 3, \"leader_id\": 10001, \"members_info\": "
                + "[{\"user_id\": 10001, \"camp\": 1, \"nickname\": \"player\", \"buddy_up\": 101, \"cur_entity\": 101}]}}";

            string log = Run(scenario, 260, "");

            Assert.Contains("GameState: GameState_Lobby -> GameState_Room", log);
            Assert.Contains("GameState: GameState_Room -> GameState_RoomNormal", log);
            Assert.DoesNotContain("GameState_City", log);
        }
    }
}
