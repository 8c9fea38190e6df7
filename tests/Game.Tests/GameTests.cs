using System;
using GameData;
using GameModel;
using JalreRia;
using protocol;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// Starts the game once per process, as the Player does: the scene's start objects, then
    /// frames; every test class that uses it shares that game.
    /// </summary>
    public class StartedGame
    {
        private static GameObject s_Main;
        public readonly GameObject Main;

        public StartedGame()
        {
            if (s_Main == null)
            {
                s_Main = Player.Program.CreateScene();
                Player.Program.Run(300, 1f / 30f);
            }
            Main = s_Main;
        }
    }

    public class GameTests : IClassFixture<StartedGame>
    {
        private readonly StartedGame m_game;

        public GameTests(StartedGame game)
        {
            m_game = game;
        }

        // BRIRATORGameAppComp.Start -> WorldManager -> GameState_Update (file system, InitGame) -> Login.
        [Fact]
        public void FirstFramesReachTheLoginStateWithTheWorldInPlace()
        {
            Assert.NotNull(m_game.Main.GetComponent<BRIRATORGameAppComp>());
            WorldManager world = WorldManager.Instance();
            Assert.True(world.IsInLogin());
            Assert.NotNull(world.GetLayer<DataLayer>());
            Assert.NotNull(world.GetLayer<ModelLayer>());
            Assert.NotNull(world.GetLayer<StageLayer>());
        }

        // Tables: DataLayer read the shipped tables through tablemgr's own loader on MSG_FILESYSTEM_OK.
        [Fact]
        public void ShippedTablesAreLoadedAtStart()
        {
            Assert.Equal("town_1001", tablemgr.Instance.g_oTblTown.m_hTblTown[1001].m_strTownName);
        }

        // A profile push goes through the player service Imp and NetMsgRoute into PlayerModel.
        [Fact]
        public void ProfilePushReachesThePlayerModel()
        {
            PlayerProfile profile = new PlayerProfile();
            profile.user_id = 77;
            ProfileItem level = new ProfileItem();
            level.ID = (int)PlayerAttrID.ID_LEVEL;
            level.int_value = 5;
            profile.profile_items.Add(level);

            new C2SPlayerServiceImp().ProfileNtf(null, profile, null);

            Assert.Equal(77L, ModelLayer.Instance.playerModel.m_nPlayerID);
            Assert.Equal(5, ModelLayer.Instance.playerModel.GetPlayerAttrInt(PlayerAttrID.ID_LEVEL));
        }
    }
}
