using System;
using System.Collections.Generic;
using BattleLogic;
using GameData;
using GameModel;
using JalreRia;
using protocol;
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

        /// <summary>
        /// The shared game goes back to the login state it started in, without the stage-layer
        /// copy, team and heroes a test made.
        /// </summary>
        public void Dispose()
        {
            WorldManager.ms_TeamMgr.Clear();
            ModelLayer.Instance.heroModel.Clear();
            Global.Messenger.Broadcast(DgMsgID.DM_RELEASE_COPY);
            WorldManager.Instance().m_stateGameMain.GotoSubState((int)GameStateType.GST_LOGIN);
            Player.Program.Run(2, 1f / 30f);
        }

        /// <summary>A hero the server lists: its template and its place in the main formation.</summary>
        private static BuddyAttribute Buddy(long guid, int templateID, int matrixPos)
        {
            BuddyAttribute buddy = new BuddyAttribute();
            buddy.guid = guid;
            buddy.attrs.Add(new BuddyAttrItem { id = 2, value = templateID });
            buddy.attrs.Add(new BuddyAttrItem { id = (int)AttrID.MatrixPos, value = matrixPos });
            return buddy;
        }

        // Stage layer: the player's two heroes of the formation are built in a battle copy
        // (its template's life full); a swap request (the swap button's message) puts the second
        // on the field where the first stood and the first into its swap cooldown, during which
        // it cannot be swapped back in; without energy no swap is made.
        [Fact]
        public void StageLayerSwapPutsTheOtherHeroOnTheFieldAndTheOneThatLeftCoolsDown()
        {
            CharacterEntity first = EnterStageWithHero(true);
            TeamManager team = WorldManager.ms_TeamMgr;
            Assert.Equal(101, first.TemplateID);
            Assert.Equal(1000, first.GetAttrDouble(AttrID.Attr_Life));

            Global.Messenger.Broadcast<int>(DgMsgID.RequestSwopHero, 1);
            Assert.Same(first, team.GetCurHero());

            team.TeamCurEnergy = DataLayer.Instance.gameConfigData.m_nSwopCostEnergy;
            Global.Messenger.Broadcast<int>(DgMsgID.RequestSwopHero, 1);
            CharacterEntity second = team.GetCurHero();
            Assert.Equal(2, second.TemplateID);
            Assert.Equal(first.GetPos(), second.GetPos());
            Assert.True(first.IsSwopInCD());

            team.TeamCurEnergy = DataLayer.Instance.gameConfigData.m_nSwopCostEnergy;
            Global.Messenger.Broadcast<int>(DgMsgID.RequestSwopHero, 1);
            Assert.Same(second, team.GetCurHero());
        }

        // Stage layer: a buff added to a built hero (the entity's AddBuff message; Buff row 1:
        // attack +50 for 5 s, row 3: crit +20) raises its attack total by the attribute rules
        // (template 100 + buff) and its crit total (none of its own) and ends after its time, the
        // totals back to the template's; an id the table lacks adds nothing.
        [Fact]
        public void StageLayerBuffChangesTheAttackTotalAndEnds()
        {
            CharacterEntity hero = EnterStageWithHero();
            AttrID attack = AttrID.Attr_NormalAttack + 2000;
            AttrID crit = AttrID.Attr_Crit + 2000;
            Assert.Equal(100, hero.GetAttrDouble(attack));
            Assert.Equal(50, hero.GetAttrDouble(AttrID.Attr_NormalDefence + 2000));
            Assert.Equal(0, hero.GetAttrDouble(crit));

            SBuffAddContext context = SBuffAddContext.New();
            context.nBuffID = 99;
            hero.ProcessMsg<object>((int)DgMsgID.AddBuff, context, MsgDispatchDir.Down);
            Assert.Equal(100, hero.GetAttrDouble(attack));
            context.nBuffID = 1;
            hero.ProcessMsg<object>((int)DgMsgID.AddBuff, context, MsgDispatchDir.Down);
            context.nBuffID = 3;
            hero.ProcessMsg<object>((int)DgMsgID.AddBuff, context, MsgDispatchDir.Down);
            Assert.Equal(150, hero.GetAttrDouble(attack));
            Assert.Equal(20, hero.GetAttrDouble(crit));
            Player.Program.Run(120, 1f / 30f);
            Assert.Equal(150, hero.GetAttrDouble(attack));
            Player.Program.Run(60, 1f / 30f);
            Assert.Equal(100, hero.GetAttrDouble(attack));
            Assert.Equal(0, hero.GetAttrDouble(crit));
        }

        // Stage layer: a wing the hero wears (attack +30) adds to its attack total; taken off (the
        // wing panel's call), the total is worked out again without it.
        [Fact]
        public void StageLayerWingTakenOffLeavesTheAttackTotal()
        {
            ModelLayer.Instance.wingModel.GetAllWings(new List<WingInfo> { new WingInfo { id = 7101, template_id = 5001, buddy_id = 1001 } });
            BuddyWingData wing = ModelLayer.Instance.wingModel.GetWearWingData(1001);
            wing.attrDict[(int)AttrID.Attr_NormalAttack] = 30;
            wing.attrIDList.Add((int)AttrID.Attr_NormalAttack);
            try
            {
                CharacterEntity hero = EnterStageWithHero();
                Assert.Equal(130, hero.GetAttrDouble(AttrID.Attr_NormalAttack + 2000));
                hero.PutDownWing();
                Assert.Equal(100, hero.GetAttrDouble(AttrID.Attr_NormalAttack + 2000));
            }
            finally
            {
                ModelLayer.Instance.wingModel.GetAllWings(null);
            }
        }

        // Stage layer: a buff that has run out, given again, adds its value again (its
        // template row is left as the table gave it).
        [Fact]
        public void StageLayerBuffGivenAgainAfterItRanOutAddsItsValueAgain()
        {
            CharacterEntity hero = EnterStageWithHero();
            SBuffAddContext context = SBuffAddContext.New();
            context.nBuffID = 1;
            hero.ProcessMsg<object>((int)DgMsgID.AddBuff, context, MsgDispatchDir.Down);
            Player.Program.Run(180, 1f / 30f);
            Assert.Equal(100, hero.GetAttrDouble(AttrID.Attr_NormalAttack + 2000));
            hero.ProcessMsg<object>((int)DgMsgID.AddBuff, context, MsgDispatchDir.Down);
            Assert.Equal(150, hero.GetAttrDouble(AttrID.Attr_NormalAttack + 2000));
        }

        // Stage layer: a hurt the battle reports takes the damage from the hero's attribute
        // life (template 1000); a hurt beyond what is left kills it at 0.
        [Fact]
        public void StageLayerHurtTakesLifeAndAKillLeavesZero()
        {
            CharacterEntity hero = EnterStageWithHero();
            Assert.True(hero.DoAttackHurt(300, null));
            Assert.Equal(700, hero.GetAttrDouble(AttrID.Attr_Life));
            Assert.True(hero.IsAlive());
            hero.DoAttackHurt(800, null);
            Assert.Equal(0, hero.GetAttrDouble(AttrID.Attr_Life));
            Assert.False(hero.IsAlive());
            Assert.False(hero.DoAttackHurt(100, null));
        }

        // Stage layer: once the scene is ready, the monsters of the stage's first batch are
        // built, wake (their stage trigger) and their AI (AIPlayer) picks the closest enemy, the
        // hero, engages it (not the follow a friendly assist takes) and walks toward it.
        [Fact]
        public void StageLayerMonsterPicksTheHeroAndWalksToIt()
        {
            CharacterEntity hero = EnterStageWithHero();
            EntityBase monster = null;
            for (int i = 0; i < 60 && monster == null; i++)
            {
                Player.Program.Run(1, 1f / 30f);
                foreach (EntityBase entity in WorldManager.Instance().GetCurEntityMgr().GetAllEntity().Values)
                {
                    if (entity.TemplateID == 201)
                        monster = entity;
                }
            }
            Assert.NotNull(monster);
            Player.Program.Run(2, 1f / 30f);
            AI_System ai = monster.GetComponent<AI_System>();
            Assert.True(ai.GetEnableAI());
            Assert.False(hero.GetEnableAI());
            Assert.Same(hero, ai.GetTarget());
            float distance = Vector3.Distance(monster.GetPos(), hero.GetPos());
            Player.Program.Run(30, 1f / 30f);
            Assert.Equal("Engage", AI_Test.GetTestInState(ai._intention).Split(' ')[0]);
            Assert.True(Vector3.Distance(monster.GetPos(), hero.GetPos()) < distance, "monster at " + monster.GetPos());
        }

        // Stage layer: the first batch's monsters killed (a hurt beyond their life) leave the
        // entity manager; stage 10101 has no further batch or part, so the stage is done.
        [Fact]
        public void StageLayerKilledBatchIsRemovedAndTheSceneGoesOn()
        {
            EnterStageWithHero();
            EntityManager mgr = WorldManager.Instance().GetCurEntityMgr();
            List<EntityBase> batch = new List<EntityBase>();
            for (int i = 0; i < 60 && batch.Count == 0; i++)
            {
                Player.Program.Run(1, 1f / 30f);
                foreach (EntityBase entity in mgr.GetAllEntity().Values)
                {
                    if (entity.TemplateID == 201)
                        batch.Add(entity);
                }
            }
            Assert.Equal(2, batch.Count);
            Scene scene = WorldManager.Instance().GetLayer<StageLayer>().GetCurCopy().GetCurScene();
            foreach (EntityBase monster in batch)
            {
                monster.DoAttackHurt(100000, null);
            }
            Player.Program.Run(5, 1f / 30f);
            foreach (EntityBase monster in batch)
            {
                Assert.DoesNotContain(monster, mgr.GetAllEntity().Values);
            }
            Assert.True(scene.IsCurStageOk());
        }

        // Stage layer: a monster standing in its skill's range (SkillTpl 20101, 2 m
        // across), its AI started afresh, primes and strikes the hero for its attack total less the
        // hero's defence, at least 1 (40 - 50: 1), and, the strike over, engages and strikes
        // again; the hero's normal attack key (skill 10101, 3 m
        // across) strikes the monster in range for 100 - 10 = 90, not the one out of range, and
        // starts no second strike while the first lasts.
        [Fact]
        public void StageLayerStrikesTakeLifeByAttackLessDefence()
        {
            CharacterEntity hero = EnterStageWithHero();
            List<EntityBase> monsters = new List<EntityBase>();
            for (int i = 0; i < 60 && monsters.Count == 0; i++)
            {
                Player.Program.Run(1, 1f / 30f);
                foreach (EntityBase entity in WorldManager.Instance().GetCurEntityMgr().GetAllEntity().Values)
                {
                    if (entity.TemplateID == 201)
                        monsters.Add(entity);
                }
            }
            Assert.Equal(2, monsters.Count);
            EntityBase near = monsters[0], far = monsters[1];
            AI_System ai = near.GetComponent<AI_System>();
            ai._approachDistMin = ai._approachDistMax = 1.5f;
            near.SetPos(hero.GetPos() + new Vector3(1.5f, 0f, 0f));
            ai.ResetAI();
            ai._intention.GotoSubState(AI_State.AI_Intention_Standby);
            for (int i = 0; i < 30 && hero.GetAttrDouble(AttrID.Attr_Life) == 1000; i++)
            {
                Player.Program.Run(1, 1f / 30f);
            }
            Assert.Equal(999, hero.GetAttrDouble(AttrID.Attr_Life));
            Assert.Equal(20101, ai.m_PrimeSkillID);

            for (int i = 0; i < 60 && hero.GetAttrDouble(AttrID.Attr_Life) == 999; i++)
            {
                Player.Program.Run(1, 1f / 30f);
            }
            Assert.Equal(998, hero.GetAttrDouble(AttrID.Attr_Life));
            near.SetEnableAI(false);
            far.SetEnableAI(false);
            double heroLife = hero.GetAttrDouble(AttrID.Attr_Life);
            near.SetPos(hero.GetPos() + new Vector3(2f, 0f, 0.5f));
            far.SetPos(hero.GetPos() + new Vector3(-4f, 0f, 0f));
            double nearLife = near.GetAttrDouble(AttrID.Attr_Life), farLife = far.GetAttrDouble(AttrID.Attr_Life);
            Global.Messenger.Broadcast<int>(DgMsgID.DM_INPUT_KEY_DOWN, (int)InputKeyDefine.Key_Normal);
            Assert.Equal(nearLife - 90, near.GetAttrDouble(AttrID.Attr_Life));
            Assert.Equal(farLife, far.GetAttrDouble(AttrID.Attr_Life));
            Global.Messenger.Broadcast<int>(DgMsgID.DM_INPUT_KEY_DOWN, (int)InputKeyDefine.Key_Normal);
            Assert.Equal(nearLife - 90, near.GetAttrDouble(AttrID.Attr_Life));
            Player.Program.Run(20, 1f / 30f);
            Global.Messenger.Broadcast<int>(DgMsgID.DM_INPUT_KEY_DOWN, (int)InputKeyDefine.Key_Normal);
            Assert.Equal(nearLife - 180, near.GetAttrDouble(AttrID.Attr_Life));
            Assert.Equal(heroLife, hero.GetAttrDouble(AttrID.Attr_Life));
        }


        // Stage layer: a hero hurt to 0 goes to its dead state and, after the dead-swap delay,
        // the team's other hero comes in where it fell; the last hero dead, the copy is over (lost).
        [Fact]
        public void StageLayerDeadHeroIsSwappedOutAndTheLastDeathLosesTheCopy()
        {
            CharacterEntity first = EnterStageWithHero(true);
            StageLayer layer = WorldManager.Instance().GetLayer<StageLayer>();
            TeamManager team = WorldManager.ms_TeamMgr;

            first.DoAttackHurt(5000, null);
            Assert.True(first.HasDead());
            Assert.Equal(EntityStateType.EST_Dead, first.stateMain.GetCurrentChildStateID());
            Assert.Same(first, team.GetCurHero());
            Player.Program.Run(40, 1f / 30f);
            CharacterEntity second = team.GetCurHero();
            Assert.Equal(2, second.TemplateID);
            Assert.Equal(first.GetPos(), second.GetPos());
            Assert.True(layer.GetCurCopy().Fight_start);

            second.DoAttackHurt(5000, null);
            Assert.False(layer.GetCurCopy().Fight_start);
            Assert.True(layer.GetCurCopy().GetCurScene().IsPvmOver());
        }

        /// <summary>
        /// A stage-layer battle copy (stage 10101) with the player's hero 101 on the field (and
        /// hero 2 beside it in the formation when asked).
        /// </summary>
        private static CharacterEntity EnterStageWithHero(bool bSecondHero = false)
        {
            HeroModel heroes = ModelLayer.Instance.heroModel;
            heroes.UpdateData(Buddy(1001, 101, (int)MatrixPosDef.MTPos_1));
            MatrixInfo matrix = new MatrixInfo();
            matrix.matrix_main = new MatrixPosInfo { buddy_guid = 1001, buddy_template_id = 101 };
            if (bSecondHero)
            {
                heroes.UpdateData(Buddy(1002, 2, (int)MatrixPosDef.MTPos_2));
                matrix.matrix_left = new MatrixPosInfo { buddy_guid = 1002, buddy_template_id = 2 };
            }
            heroes.UpdateData(matrix, 1);
            Assert.True(WorldManager.Instance().GetLayer<StageLayer>().SwitchScene(1, 101, 10101, "NormalBattleCopy", 0));
            Player.Program.Run(60, 1f / 30f);
            return WorldManager.ms_TeamMgr.GetCurHero();
        }

        // Stage layer input: with the joystick panel up, a held move key (A) steers the hero
        // left (+x, as the joystick's reversed axis gives it); released, the hero stops and goes
        // idle, and the attack key then starts an attack; released after the panel closed, it stops too.
        [Fact]
        public void StageLayerMoveKeySteersTheHeroItStopsOnReleaseAndThenAttacks()
        {
            CharacterEntity hero = EnterStageWithHero();
            Global.Messenger.Broadcast<string>(DgMsgID.MSG_UI_SHOW, "UIJoystickCity_Ctrl");
            Player.Program.Run(5, 1f / 30f);
            Vector3 start = hero.GetPos();
            InputState.SetKey(KeyCode.A, true);
            Player.Program.Run(15, 1f / 30f);
            InputState.SetKey(KeyCode.A, false);
            Assert.True(hero.GetPos().x > start.x, "hero at " + hero.GetPos());
            Player.Program.Run(5, 1f / 30f);
            Vector3 stopped = hero.GetPos();
            Player.Program.Run(10, 1f / 30f);
            Assert.Equal(stopped, hero.GetPos());
            Assert.Equal(EntityStateType.EST_Idle, hero.stateMain.GetCurrentChildStateID());
            Global.Messenger.Broadcast<int>(DgMsgID.DM_INPUT_KEY_DOWN, (int)InputKeyDefine.Attack);
            Player.Program.Run(1, 1f / 30f);
            Assert.Equal(EntityStateType.EST_Attack, hero.stateMain.GetCurrentChildStateID());

            // The panel closed while the key is held: released, the hero still stops.
            Player.Program.Run(40, 1f / 30f);
            InputState.SetKey(KeyCode.A, true);
            Player.Program.Run(10, 1f / 30f);
            Global.Messenger.Broadcast<string>(DgMsgID.MSG_UI_DESTROY, "UIJoystickCity_Ctrl");
            InputState.SetKey(KeyCode.A, false);
            Player.Program.Run(5, 1f / 30f);
            stopped = hero.GetPos();
            Player.Program.Run(10, 1f / 30f);
            Assert.Equal(stopped, hero.GetPos());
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

        // Lockstep: a monster of the stage's batch picks the closest hero, walks to it and, in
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

            monster.Transform.Pos = heroPos + new LSVector(10000, 0, 0);
            long hp = hero.Attribute.CurHp;
            int first = RunUntilHit(game, hero);
            Assert.Equal(hp - 40, hero.Attribute.CurHp);
            Assert.False(monster.Transform.FaceRight);
            int second = RunUntilHit(game, hero);
            Assert.Equal(hp - 80, hero.Attribute.CurHp);
            Assert.Equal(LSAISystem.ATTACK_INTERVAL, second - first);
        }

        // Lockstep: the swap key (1) puts the team's other hero on the field where the current
        // one stands; the monsters' AI then targets it, no longer the hero that left.
        [Fact]
        public void SwapKeyPutsTheOtherHeroOnTheFieldAndTheMonstersTargetIt()
        {
            LSBattleSeedData seed = LockstepTests.Seed(0, 1);
            seed.listPlayerSeeds[0].lstHeros.Add(new LSHeroSeedData { templateID = 2, maxHp = 150 });
            LSGame game = LockstepTests.Enter(GameStateType.PVM, seed);
            LSEntity first = game.Main_EntityWorld.EntitySelf;
            List<LSEntity> monsters = game.Main_EntityWorld.EntityCollection.Monsters;
            for (int i = 0; i < 60 && monsters.Count == 0; i++)
            {
                Player.Program.Run(1, 1f / 30f);
            }
            Assert.NotEmpty(monsters);
            first.Transform.Pos = new LSVector(100000, 0, 0);
            Player.Program.Run(2, 1f / 30f);
            Assert.Same(first, monsters[0].AISystem.GetTarget());

            InputState.SetKey(KeyCode.Alpha1, true);
            Player.Program.Run(2, 1f / 30f);
            InputState.SetKey(KeyCode.Alpha1, false);
            Player.Program.Run(2, 1f / 30f);
            LSEntity second = game.Main_EntityWorld.EntitySelf;
            Assert.Equal(2, second.TemplateID);
            Assert.Equal(first.Transform.Pos, second.Transform.Pos);
            Assert.Same(second, monsters[0].AISystem.GetTarget());
        }
    }
}
