using System;
using System.IO;
using BattleLogic;
using GameData;
using JalreRia;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    public class LockstepTests : IClassFixture<StartedGame>
    {
        private readonly StartedGame m_game;

        public LockstepTests(StartedGame game)
        {
            m_game = game;
        }

        /// <summary>A PvE seed as the server sends it: copy 101, one player with hero 101.</summary>
        private static LSBattleSeedData Seed()
        {
            protocol.BattleSeedData seed = new protocol.BattleSeedData();
            seed.copy_id = 101;
            seed.level_id = 1;
            seed.matchmaking_id = 1;
            seed.room_id = 7;
            protocol.PlayerSeedData player = new protocol.PlayerSeedData();
            player.seat_id = 0;
            player.camp = 1;
            player.guid = 77;
            player.name = "p77";
            protocol.BuddySeedData hero = new protocol.BuddySeedData();
            hero.template_id = 101;
            hero.max_hp = 1000;
            hero.skills.Add(new protocol.SkillSeed { id = 10101 });
            hero.props.Add(new protocol.BattlePropItem { id = (int)AttrID.Attr_NormalAttack, value = 100 });
            player.buddys.Add(hero);
            seed.players.Add(player);
            return LSBattleHelper.ConstructBattleSeed(seed);
        }

        // J11: keys -> commands -> skill -> hit -> life -> death -> game over -> settlement request.
        [Fact]
        public void AttackKeyKillsAMonsterAndTheBattleEndsWithASettlementRequest()
        {
            WorldManager.Instance().m_stateGameMain.GotoSubState((int)GameStateType.PVM, new object[] { Seed() });
            Global.Messenger.Broadcast(DgMsgID.MSG_LS_ALL_UI_LOAD_OK);
            Player.Program.Run(10, 1f / 30f);
            LSGame game = WorldManager.Instance().CurLSGame;
            LSEntity hero = game.Main_EntityWorld.EntitySelf;
            LSEntity monster = new LSEntity();
            monster.TemplateID = 201;
            monster.IsMonster = true;
            monster.Camp = 2;
            monster.Attribute.IsBoss = true;
            monster.Attribute.MaxHp = 150;
            monster.Attribute.CurHp = 150;
            monster.Transform.Pos = new LSVector(400, 0, 0);
            game.Main_EntityWorld.AddEntity(monster);

            // Without a gate connection the settlement request is logged as dropped.
            StringWriter log = new StringWriter();
            TextWriter console = Console.Error;
            Console.SetError(log);
            try
            {
                Press(KeyCode.D, 6);
                Assert.True(hero.Transform.Pos.x > 0);
                Press(KeyCode.J, 2);
                Assert.Equal(50, monster.Attribute.CurHp);
                Press(KeyCode.J, 2);
            }
            finally
            {
                Console.SetError(console);
            }
            Assert.False(monster.Attribute.IsAlive);
            Assert.Equal(LSGame.GameOverResult.Win, game.gameResult);
            Assert.Contains("C2SBattleService.GetScore", log.ToString());
        }

        /// <summary>Holds a key for some frames, then lets it go for a frame.</summary>
        private static void Press(KeyCode key, int frames)
        {
            InputState.SetKey(key, true);
            Player.Program.Run(frames, 1f / 30f);
            InputState.SetKey(key, false);
            Player.Program.Run(2, 1f / 30f);
        }
    }
}
