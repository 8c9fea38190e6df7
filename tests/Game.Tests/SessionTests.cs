extern alias server;

using System;
using System.Diagnostics;
using System.IO;
using System.Threading;
using GameData;
using JalreRia;
using Xunit;

namespace Game.Tests
{
    public class SessionTests : IClassFixture<StartedGame>
    {
        /// <summary>
        /// Runs the Player in its own process against the server stand-in (in this process, on the
        /// ports the shipped settings name) with the given scenario and input lines; returns what
        /// the game logged.
        /// </summary>
        internal static string RunPlayer(int frames, string scenario, string input)
        {
            string scenarioFile = Path.GetTempFileName();
            string inputFile = Path.GetTempFileName();
            File.WriteAllText(scenarioFile, scenario);
            File.WriteAllText(inputFile, input);
            server::GameServer.ServerSettings settings = new server::GameServer.ServerSettings();
            server::GameServer.PlatformHttp http = new server::GameServer.PlatformHttp(settings);
            server::GameServer.GateServer gate = new server::GameServer.GateServer(settings, server::GameServer.Scenario.Load(scenarioFile));
            string log;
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
            File.Delete(scenarioFile);
            File.Delete(inputFile);
            return log;
        }

        private static int Count(string log, string text)
        {
            int n = 0;
            for (int i = log.IndexOf(text); i >= 0; i = log.IndexOf(text, i + text.Length))
                n++;
            return n;
        }

        // The platform SDK's logout callback reaches StageLayer, which closes the gate session;
        // the game is back in the Login state and logs in again.
        [Fact]
        public void LogoutCallbackGoesBackToLoginAndLogsInAgain()
        {
            // The player has no room, so the lobby goes to the town, where the logout comes.
            string log = RunPlayer(330, "{\"reply\": \"CheckRoom\", \"error\": 1, \"info\": \"no room\"}\n", "200 sdk DM_PLATFORM_LOGIN_OUT\n");

            int logout = log.IndexOf("SDKCallBack: DM_PLATFORM_LOGIN_OUT");
            Assert.True(logout > log.IndexOf("step=Login_Finish"), "logged in before the logout");
            Assert.Equal(2, Count(log, "step=Login_Start"));
            Assert.True(log.LastIndexOf("step=Login_Start") > logout, "login state again after the logout");
            Assert.Equal(2, Count(log, "step=Login_Finish"));
        }

        // An after-login request left unanswered is sent again every ten seconds, also after
        // the login state has given up waiting and entered the lobby; once it is answered, the
        // load ends and nothing more is sent again.
        [Fact]
        public void UnansweredAfterLoginRequestIsSentAgainUntilTheLoadEnds()
        {
            // AllHonorInfo is the HonorInfo slot (31): its first send and two resends go unanswered.
            string log = RunPlayer(1350, "{\"reply\": \"AllHonorInfo\", \"drop\": 3}\n", "");

            string resend = "需要补发的协议:31";
            Assert.Equal(3, Count(log, resend));
            Assert.True(log.LastIndexOf(resend) > log.IndexOf("entering the lobby"), "resent after the lobby was entered");
        }

        // The chosen server's start_time starts the day clock; a day change reaches DayRefesh
        // and a request nobody answers is tried again three times.
        [Fact]
        public void ChosenServerStartsTheDayClockForDayRefreshAndRetries()
        {
            long oldStamp = TimeUtil.OpenServerTimeStamp;
            HttpDes oldServer = HttpServer.hCurServer;
            string oldServerID = HttpServer.curChosenServerID;
            ServerListData item = new ServerListData();
            item.zone = 1;
            item.ip = "127.0.0.1";
            item.port = 8001;
            item.start_time = "2026-01-01 00:00:00";
            HttpServer.SetChosenServer(HttpDes.FromListData(item));
            Assert.Equal(TimeUtil.ParseServerConfigTimeStr("2026-01-01 00:00:00"), TimeUtil.OpenServerTimeStamp);

            int refreshes = 0;
            int tries = 0;
            Callback onRefresh = () => refreshes++;
            Global.Messenger.AddListener(DgMsgID.DayRefesh, onRefresh);
            DayTimeManager days = DayTimeManager.Instance();
            // A settlement retry a battle test of the same game left behind goes first (removed on the next update).
            days.RemoveTryRequest(TryRequeatType.TryRequeatType_Pvm);
            UnityEngine.PlayerLoop.RunFrame(0.1f);
            days.AddTryRequest(TryRequeatType.TryRequeatType_Pvm, param => tries++, null, 3);
            try
            {
                UnityEngine.PlayerLoop.RunFrame(0.1f);
                // The day the clock last saw was another one: the next check finds the day changed.
                typeof(DayTimeManager).GetField("nowDay", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).SetValue(days, "20000101");
                for (int i = 0; i < 300; i++)
                    UnityEngine.PlayerLoop.RunFrame(0.1f);
            }
            finally
            {
                Global.Messenger.RemoveListener(DgMsgID.DayRefesh, onRefresh);
                days.RemoveTryRequest(TryRequeatType.TryRequeatType_Pvm);
                UnityEngine.PlayerLoop.RunFrame(0.1f);
                TimeUtil.OpenServerTimeStamp = oldStamp;
                HttpServer.hCurServer = oldServer;
                HttpServer.curChosenServerID = oldServerID;
            }

            Assert.Equal(1, refreshes);
            Assert.Equal(4, tries);
        }
    }
}
