using System;
using System.Collections.Generic;
using BattleLogic;
using GameData;
using JalreRia;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    public class EntityRulesTests : IClassFixture<StartedGame>, IDisposable
    {
        private readonly StartedGame m_game;

        public EntityRulesTests(StartedGame game)
        {
            m_game = game;
        }

        /// <summary>The shared game goes back to the login state it started in.</summary>
        public void Dispose()
        {
            WorldManager.Instance().m_stateGameMain.GotoSubState((int)GameStateType.GST_LOGIN);
            Player.Program.Run(2, 1f / 30f);
        }

        /// <summary>Runs frames until the hero's life changes (at most a few seconds); the frame index then.</summary>
        private static int RunUntilHit(LSGame game, LSEntity hero)
        {
            long hp = hero.Attribute.CurHp;
            for (int i = 0; i < 150 && hero.Attribute.CurHp == hp; i++)
            {
                Player.Program.Run(1, 1f / 30f);
            }
            Assert.NotEqual(hp, hero.Attribute.CurHp);
            return game.GetFrameIndex();
        }

        // J10 (lockstep): a monster of the stage's batch picks the closest hero, walks to it and, in
        // reach, attacks it with its normal attack (monster 201: attack 40; the seed's hero has no
        // defence) once every ATTACK_INTERVAL frames; the player's own hero is not walked by its AI.
        [Fact]
        public void LockstepMonsterPicksTheClosestHeroWalksToItAndAttacks()
        {
            LSGame game = LockstepTests.Enter(GameStateType.PVM, LockstepTests.Seed(0, 1));
            LSEntity hero = game.Main_EntityWorld.EntitySelf;
            List<LSEntity> monsters = game.Main_EntityWorld.EntityCollection.Monsters;
            for (int i = 0; i < 60 && monsters.Count == 0; i++)
            {
                Player.Program.Run(1, 1f / 30f);
            }
            Assert.NotEmpty(monsters);
            LSEntity monster = monsters[0];
            LSVector heroPos = hero.Transform.Pos;
            long dist = LSVector.DistanceXZ(monster.Transform.Pos, heroPos);

            Player.Program.Run(10, 1f / 30f);
            Assert.Same(hero, monster.AISystem.GetTarget());
            Assert.True(LSVector.DistanceXZ(monster.Transform.Pos, heroPos) < dist);
            Assert.Equal(heroPos, hero.Transform.Pos);

            monster.Transform.Pos = heroPos + new LSVector(100, 0, 0);
            long hp = hero.Attribute.CurHp;
            int first = RunUntilHit(game, hero);
            Assert.Equal(hp - 40, hero.Attribute.CurHp);
            Assert.False(monster.Transform.FaceRight);
            int second = RunUntilHit(game, hero);
            Assert.Equal(hp - 80, hero.Attribute.CurHp);
            Assert.Equal(LSAISystem.ATTACK_INTERVAL, second - first);
        }
    }
}
