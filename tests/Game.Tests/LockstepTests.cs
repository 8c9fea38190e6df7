extern alias server;

using System;
using System.IO;
using System.Threading;
using BattleLogic;
using GameData;
using JalreRia;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    public class LockstepTests : IClassFixture<StartedGame>, IDisposable
    {
        public LockstepTests(StartedGame game)
        {
        }

        /// <summary>Each test leaves its battle for the login state the started game was in.</summary>
        public void Dispose()
        {
            WorldManager.Instance().m_stateGameMain.GotoSubState((int)GameStateType.Login, null);
        }

        /// <summary>
        /// A seed as the server sends it: copy 101 (stage 10101), one player per camp given (seat 0 is this
        /// client), each with hero 101 (life 150, attack 100, a normal attack skill).
        /// </summary>
        internal static LSBattleSeedData Seed(int copySceneType, params int[] camps)
        {
            protocol.BattleSeedData seed = new protocol.BattleSeedData();
            seed.copy_id = 101;
            seed.copy_scene_type = copySceneType;
            seed.level_id = 1;
            seed.first_stage_id = 10101;
            seed.matchmaking_id = 1;
            seed.room_id = 7;
            for (int i = 0; i < camps.Length; i++)
            {
                protocol.PlayerSeedData player = new protocol.PlayerSeedData();
                player.seat_index = i;
                player.camp = camps[i];
                player.player_guid = 77 + i;
                player.nick_name = "p" + (77 + i);
                protocol.BuddySeedData hero = new protocol.BuddySeedData();
                hero.template_id = 101;
                hero.max_hp = 150;
                hero.skills.Add(new protocol.SkillSeed { id = 10101 });
                hero.props.Add(new protocol.BattlePropItem { id = (int)AttrID.Attr_NormalAttack, value = 100 });
                player.buddys.Add(hero);
                seed.players.Add(player);
            }
            return LSBattleHelper.ConstructBattleSeed(seed);
        }

        /// <summary>
        /// Enters a battle state with the seed; the battle panels report loaded. A login the started
        /// game had under way (while another test's server was up) may take it on to the town
        /// meanwhile: the battle is then entered again.
        /// </summary>
        internal static LSGame Enter(GameStateType state, params object[] parameter)
        {
            for (int i = 0; i < 3; i++)
            {
                WorldManager.Instance().m_stateGameMain.GotoSubState((int)state, parameter);
                Global.Messenger.Broadcast(DgMsgID.MSG_LS_ALL_UI_LOAD_OK);
                for (int f = 0; f < 10; f++)
                {
                    Player.Program.Run(1, 1f / 30f);
                    Thread.Sleep(2);
                }
                if (WorldManager.Instance().m_stateGameMain.GetCurrentChildStateID() == state)
                    break;
            }
            return WorldManager.Instance().CurLSGame;
        }

        // Keys -> commands -> skill -> hit -> life -> death -> game over -> settlement request.
        [Fact]
        public void AttackKeyKillsAMonsterAndTheBattleEndsWithASettlementRequest()
        {
            // Stage 10106: its batch has a boss row (StageObj kind 5) within a few steps and a
            // monster 50 m away; the boss's fall ends the battle.
            LSBattleSeedData seed = Seed(0, 1);
            seed.firstStageID = 10106;
            LSGame game = Enter(GameStateType.PVM, seed);
            LSEntity hero = game.Main_EntityWorld.EntitySelf;
            Assert.Equal(2, game.Main_EntityWorld.EntityCollection.Monsters.Count);
            LSEntity monster = Assert.Single(game.Main_EntityWorld.EntityCollection.Monsters, m => m.Attribute.IsBoss);
            Assert.Equal((int)EntiBundleTypeTable.EntityType.EntityType_Boss, monster.Kind);

            // Without a gate connection the settlement request is logged as dropped.
            StringWriter log = new StringWriter();
            TextWriter console = Console.Error;
            Console.SetError(log);
            try
            {
                Press(KeyCode.D, 6);
                Assert.True(hero.Transform.Pos.x > 0);
                Press(KeyCode.J, 2);
                Assert.Equal(410, monster.Attribute.CurHp);
                for (int i = 0; i < 5; i++)
                {
                    Press(KeyCode.J, 2);
                }
            }
            finally
            {
                Console.SetError(console);
            }
            Assert.False(monster.Attribute.IsAlive);
            Assert.Equal(LSGame.GameOverResult.Win, game.gameResult);
            Assert.Contains("C2SBattleService.GetScore", log.ToString());
        }

        // The skill keys after the normal attack (U, I, O, Y) cast the skills the seed lists after
        // it: Y the fourth, skill D.
        [Fact]
        public void SkillDKeyCastsTheFourthSkill()
        {
            LSBattleSeedData seed = Seed(0, 1);
            seed.firstStageID = 10106;
            seed.listPlayerSeeds[0].lstHeros[0].skills.AddRange(new[] { 0, 0, 0, 10101 });
            LSGame game = Enter(GameStateType.PVM, seed);
            LSEntity monster = Assert.Single(game.Main_EntityWorld.EntityCollection.Monsters, m => m.Attribute.IsBoss);
            Press(KeyCode.D, 6);
            Press(KeyCode.Y, 2);
            Assert.Equal(410, monster.Attribute.CurHp);
        }

        // A replay whose seed names a type that is not the seed's is refused as it is read.
        [Fact]
        public void ReplayWhoseSeedHoldsAnotherTypeIsRefused()
        {
            MemoryStream seed = new MemoryStream();
#pragma warning disable SYSLIB0011
            new System.Runtime.Serialization.Formatters.Binary.BinaryFormatter().Serialize(seed, new Version(1, 2));
#pragma warning restore SYSLIB0011
            byte[] data = new byte[8 + seed.Length];
            BitConverter.GetBytes((int)seed.Length).CopyTo(data, 0);
            seed.ToArray().CopyTo(data, 4);
            Assert.Throws<System.Runtime.Serialization.SerializationException>(
                () => VideoManager.Instance.ReadVideo(LZ4Compress.Compress(data), out _, out _, out _));
        }

        // The match's time limit (Match table, 300 s for match 1) ends a battle nobody won as
        // undecided; the PvE container reports it for settlement like a loss, and input stops.
        [Fact]
        public void MatchTimeLimitEndsTheBattleUndecided()
        {
            LSBattleSeedData seed = Seed(0, 1);
            seed.listPlayerSeeds[0].lstHeros[0].maxHp = 1000000;
            LSGame game = Enter(GameStateType.PVM, seed);
            StringWriter log = new StringWriter();
            TextWriter console = Console.Error;
            Console.SetError(log);
            try
            {
                // Engine frames of Unity's longest step (1/3 s), unpaced: the framework runs the
                // ten lockstep frames each covers, up to 299 s and then past 300 s.
                while (game.MatchFightTimer.GetPassingTimeToSecond() < 299)
                {
                    PlayerLoop.RunFrame(Time.maximumDeltaTime);
                }
                Assert.Equal(LSGame.GameOverResult.None, game.gameResult);
                for (int i = 0; i < 9; i++)
                {
                    PlayerLoop.RunFrame(Time.maximumDeltaTime);
                }
            }
            finally
            {
                Console.SetError(console);
            }
            Assert.Equal(LSGame.GameOverResult.Draw, game.gameResult);
            Assert.True(game.Main_EntityWorld.EntitySelf.Attribute.IsAlive);
            Assert.False(game.IsCanInputCommand);
            Assert.Contains("C2SBattleService.GetScore", log.ToString());
        }

        // The hero's visual is made once its preload is done (model, HUD) and its model
        // follows the logic position as the D key moves the hero.
        [Fact]
        public void HeroVisualIsMadeFromItsPreloadAndFollowsItsLogicPosition()
        {
            LSGame game = Enter(GameStateType.PVM, Seed(0, 1));
            LSEntity hero = game.Main_EntityWorld.EntitySelf;
            GameObject model = Assert.IsType<GameObject>(hero.Visual.MainObj);
            Assert.True(model.activeSelf);

            Press(KeyCode.D, 10);
            Assert.True(hero.Transform.Pos.x > 10000);
            Assert.Equal(hero.Transform.Pos.x / 10000f, model.transform.position.x, 1);
        }

        // A battle's seed and frames saved as a replay, found by the video list, played back by
        // the replay state on the watch framework to the recorded battle's end; uploaded to the
        // video platform, played back from there alike.
        [Fact]
        public void SavedReplayLoadsAndPlaysBackToTheRecordedResult()
        {
            // The recorded battle: seat 0 hits seat 1 twice with the normal attack and wins.
            LSBattleSeedData seed = Seed((int)CopyAndSceneType.Battle1v1, 1, 2);
            LSGame live = Enter(GameStateType.Cur_Game_State_PVP, seed);
            Press(KeyCode.J, 2);
            Press(KeyCode.J, 2);
            Assert.Equal(LSGame.GameOverResult.Win, live.gameResult);

            // Its frames as the relay sends them: the two attacks at frames 20 and 25.
            string dir = Path.Combine(GameModel.VideoConfig.LocalVideoPersistentDataPath, GameModel.ModelLayer.Instance.playerModel.m_nPlayerID.ToString(), "1");
            Directory.CreateDirectory(dir);
            string framesFile = Path.Combine(dir, "frames.tmp");
            byte[] buffer = new byte[4096];
            tsf4g_tdr_csharp.TdrWriteBuf write = new tsf4g_tdr_csharp.TdrWriteBuf(ref buffer, buffer.Length);
            for (uint f = 1; f <= 40; f++)
            {
                cs_relay.CSFrame frame = new cs_relay.CSFrame();
                frame.frameIndex = f;
                if (f == 20 || f == 25)
                {
                    frame.commands.Add(new cs_relay.CSFrameCommand { type = (byte)Command_Type.Keyboard_KeyUp, input = (ushort)Input_id.normal });
                }
                frame.pack(ref write, cs_relay.CSFrame.CURRVERSION);
            }
            using (BinaryWriter writer = new BinaryWriter(File.Create(framesFile)))
            {
                writer.Write((ulong)write.getUsedSize());
                writer.Write(buffer, 0, write.getUsedSize());
            }
            GameData.VideoInfo.RankingMatchSettlementData settlement = new GameData.VideoInfo.RankingMatchSettlementData();
            settlement.nWinCamp = 1;
            try
            {
                Assert.True(VideoManager.Instance.SaveVideo(Path.Combine(dir, "frame_buffer.bin"), live.BattleSeedData, settlement, framesFile));
                File.Delete(framesFile);
                VideoManager.Instance.SaveVideoInfo(live, Path.Combine(dir, "video_info.bin"));

                GameModel.GameVideoModule videos = GameModel.ModelLayer.Instance.gameVideoModule;
                videos.LoadSavedVideos();
                GameModel.LocalVideo video = Assert.IsType<GameModel.LocalVideo>(Assert.Single(videos.LocalVideos));
                video.PlayBack();
                Global.Messenger.Broadcast(DgMsgID.MSG_LS_ALL_UI_LOAD_OK);
                Player.Program.Run(40, 1f / 30f);

                LSGame replay = WorldManager.Instance().CurLSGame;
                Assert.NotSame(live, replay);
                Assert.Equal(FrameworkType.EFW_Video, replay.frameworkType);
                Assert.Equal(live.gameResult, replay.gameResult);
                Assert.Equal(settlement.nWinCamp, replay.Main_EntityWorld.EntitySelf.Camp);

                // Uploaded to the video platform (the HTTP stand-in), it comes back in the player's
                // platform list and plays from there the same way.
                using (CancellationTokenSource cts = new CancellationTokenSource())
                {
                    server::GameServer.PlatformHttp http = new server::GameServer.PlatformHttp(new server::GameServer.ServerSettings());
                    http.Start(cts.Token);
                    try
                    {
                        video.Upload();
                        for (int i = 0; i < 100 && !video.IsUpload; i++)
                        {
                            Player.Program.Run(3, 1f / 30f);
                        }
                        Assert.True(video.IsUpload);
                        GameModel.PlatformVideo uploaded = Assert.IsType<GameModel.PlatformVideo>(Assert.Single(videos.MyPlatformVideos));
                        uploaded.PlayBack();
                        for (int i = 0; i < 100 && WorldManager.Instance().CurLSGame == replay; i++)
                        {
                            Player.Program.Run(3, 1f / 30f);
                        }
                    }
                    finally
                    {
                        cts.Cancel();
                        http.Stop();
                    }
                }
                Global.Messenger.Broadcast(DgMsgID.MSG_LS_ALL_UI_LOAD_OK);
                Player.Program.Run(40, 1f / 30f);
                Assert.NotSame(replay, WorldManager.Instance().CurLSGame);
                Assert.Equal(live.gameResult, WorldManager.Instance().CurLSGame.gameResult);
            }
            finally
            {
                Directory.Delete(Path.GetDirectoryName(dir), true);
            }
        }

        // The tutorial of copy 101 (GuideSerial table). The battle panels (not in this
        // commit) raise its guide events: shown, the first step leaves the hero only the normal
        // attack key; their click ends it, the next step follows and the guide ends.
        [Fact]
        public void TutorialStepsAdvanceAndEndInTheCopyThatHasThem()
        {
            LSGuideManager guide = WorldManager.Instance().GuideManager;
            // Earlier tests in this process may have marked its steps done (the guide keeps them for the account).
            ((System.Collections.Generic.HashSet<int>)typeof(LSGuideManager).GetField("m_setFinishedEvents",
                System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(guide)).Clear();
            LSGame game = Enter(GameStateType.PVM, Seed(0, 1));
            LSPlayerOperationLimitComp limit = game.Main_EntityWorld.EntitySelf.OperationLimitComp;
            Assert.True(guide.IsShowNewBie);
            guide.BroadCastGuidEvent(1001);
            Player.Program.Run(2, 1f / 30f);
            Assert.True(limit.CanUseKey((int)Input_id.normal));
            Assert.False(limit.CanUseKey((int)Input_id.skillA));
            guide.BroadCastGuidEvent(1002);
            Player.Program.Run(2, 1f / 30f);
            Assert.False(limit.IsLimited);
            Assert.False(guide.IsShowNewBie);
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
