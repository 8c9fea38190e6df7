using Xunit;

namespace Game.Tests
{
    public class LoginTests
    {
        // The game, started by the Player in its own process, asks the server list over
        // HTTP, connects and logs in to the gate, then sends its after-login requests until all are
        // answered; the server stand-in runs on 127.0.0.1 at the ports the shipped settings name.
        [Fact]
        public void StartLogsInThroughTheGateAndSendsTheAfterLoginRequests()
        {
            string log = SessionTests.RunPlayer(150, "", "");

            Assert.Contains("GameState_Login: connecting gate 127.0.0.1:8001", log);
            Assert.Contains("step=Login_Finish", log);
            Assert.Contains("协议发送完毕", log);
        }
    }
}
