extern alias server;

using System;
using System.Diagnostics;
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
            server::GameServer.ServerSettings settings = new server::GameServer.ServerSettings();
            server::GameServer.PlatformHttp http = new server::GameServer.PlatformHttp(settings);
            server::GameServer.GateServer gate = new server::GameServer.GateServer(settings, new server::GameServer.Scenario());
            string log;
            using (CancellationTokenSource cts = new CancellationTokenSource())
            {
                http.Start(cts.Token);
                gate.Start(cts.Token);
                ProcessStartInfo start = new ProcessStartInfo("dotnet", "Player.dll --frames 150");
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

            Assert.Contains("GameState_Login: connecting gate 127.0.0.1:8001", log);
            Assert.Contains("step=Login_Finish", log);
            Assert.Contains("协议发送完毕", log);
        }
    }
}
