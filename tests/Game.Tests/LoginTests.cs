extern alias server;

using System;
using System.Diagnostics;
using System.IO;
using System.Threading;
using Xunit;

namespace Game.Tests
{
    public class LoginTests
    {
        // J2 and J3: the game, started by the Player in its own process, asks the server list over
        // HTTP, connects and logs in to the gate, then sends its after-login requests until all are
        // answered; the server stand-in runs on 127.0.0.1 at the ports the shipped settings name.
        [Fact]
        public void StartLogsInThroughTheGateAndSendsTheAfterLoginRequests()
        {
            string log = RunPlayer(new server::GameServer.Scenario(), 150, out _);

            Assert.Contains("GameState_Login: connecting gate 127.0.0.1:8001", log);
            Assert.Contains("step=Login_Finish", log);
            Assert.Contains("协议发送完毕", log);
        }

        /// <summary>
        /// Runs the Player in its own process for some frames against the server stand-in (in this
        /// process, with the scenario); returns the game's log and gives the server's.
        /// </summary>
        internal static string RunPlayer(server::GameServer.Scenario scenario, int frames, out string serverLog)
        {
            server::GameServer.ServerSettings settings = new server::GameServer.ServerSettings();
            server::GameServer.PlatformHttp http = new server::GameServer.PlatformHttp(settings);
            server::GameServer.GateServer gate = new server::GameServer.GateServer(settings, scenario);
            string log;
            StringWriter server = new StringWriter();
            TextWriter console = Console.Out;
            Console.SetOut(TextWriter.Synchronized(server));
            try
            {
                using (CancellationTokenSource cts = new CancellationTokenSource())
                {
                    http.Start(cts.Token);
                    gate.Start(cts.Token);
                    ProcessStartInfo start = new ProcessStartInfo("dotnet", "Player.dll --frames " + frames);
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
            }
            serverLog = server.ToString();
            return log;
        }
    }
}
