using GameData;
using GameModel;
using JalreRia;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    public class StartTests
    {
        // J1: the Player makes the start object and runs frames; the game's own code goes from
        // GameState_Main through GameState_Update (file system, InitGame) to the Login state.
        [Fact]
        public void FirstFramesReachTheLoginStateWithTheWorldInPlace()
        {
            GameObject main = Player.Program.CreateScene();
            Assert.NotNull(main.GetComponent<BRIRATORGameAppComp>());

            Player.Program.Run(300, 1f / 30f);

            WorldManager world = WorldManager.Instance();
            Assert.True(world.IsInLogin());
            Assert.NotNull(world.GetLayer<DataLayer>());
            Assert.NotNull(world.GetLayer<ModelLayer>());
            Assert.NotNull(ModelLayer.Instance.playerModel);
            // DataLayer read the shipped tables through tablemgr's own loader on MSG_FILESYSTEM_OK.
            Assert.Equal("town_1001", tablemgr.Instance.g_oTblTown.m_hTblTown[1001].m_strTownName);
        }
    }
}
