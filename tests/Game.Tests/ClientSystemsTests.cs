using System.Collections.Generic;
using BattleLogic;
using GameData;
using JalreRia;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    public class ClientSystemsTests : IClassFixture<StartedGame>
    {
        public ClientSystemsTests(StartedGame game)
        {
        }

        // The reconnect state's waiting circle opens UICircleCtrl by name from its asset (a plain
        // UGUIBase on the shipped layout, under the UI root) and closes it once connected again; the
        // battle entry's loading message opens LoadingUIManager's view and the end of the load closes it.
        [Fact]
        public void PanelsOpenByNameFromTheirAssetAndClose()
        {
            Global.Messenger.Broadcast<bool>(DgMsgID.DgMsgID_GameStatus_Circle, true);
            Player.Program.Run(3, 1f / 30f);
            UIController circle = UISystem.m_sys.Find(UIPanelName.UICircleCtrl);
            Assert.True(circle.viewer.IsShow);
            Assert.Same(UISystem.m_sys.RootTrans, circle.m_Obj.parent);
            Global.Messenger.Broadcast<bool>(DgMsgID.DgMsgID_GameStatus_Circle, false);
            Assert.False(circle.viewer.IsShow);

            Global.Messenger.Broadcast<eSceneType>(DgMsgID.MSG_StartGameBattleScene, eSceneType.BATTLE_SCENE);
            Player.Program.Run(3, 1f / 30f);
            Assert.True(LoadingUIManager.isInLoading);
            Assert.True(UISystem.m_sys.Find(UIPanelName.UILoadingCtrl).viewer.IsShow);
            Global.Messenger.Broadcast(DgMsgID.MSG_LS_LOAD_FINISH);
            Assert.False(LoadingUIManager.isInLoading);
            Assert.False(UISystem.m_sys.Find(UIPanelName.UILoadingCtrl).viewer.IsShow);
        }

        // What a settings panel changes is saved and read back by the next start of the settings
        // (GameSetManager and GraphicsQualityConfig as WorldManager.CreateWorld starts them).
        [Fact]
        public void ChangedSettingsAreReadBackByTheNextStart()
        {
            string[] keys = { "setlevel", "useoutline", "autorecord", "BloomSetting", "FrameRate", "AntialiasingMode", "EffectQuality",
                "BattleFullScreenEffect", "RoleRenderingLevel", "ResolutionQuality" };
            Dictionary<string, int> saved = new Dictionary<string, int>();
            foreach (string key in keys)
            {
                if (PlayerPrefs.HasKey(key))
                    saved[key] = PlayerPrefs.GetInt(key);
            }
            try
            {
                GameSetManager.Instance().SetQualityLevel(eSetLevel.low);
                GameSetManager.Instance().SetNeedOutline(true);
                GameSetManager.Instance().SetAutoRecord(true);
                GraphicsQualityConfig.SetBloomQuality(BloomQuality.Low);
                GraphicsQualityConfig.SwitchFrameRate(30);

                GameSetManager.Instance().Destroy();
                GameSetManager.CreateInstance().Initialized();
                GraphicsQualityConfig.InitSettings();

                Assert.Equal(eSetLevel.low, GameSetManager.Instance().CurLevel);
                Assert.True(GameSetManager.Instance().GetOutLine());
                Assert.True(GameSetManager.Instance().GetAutoRecord());
                Assert.Equal(BloomQuality.Low, GraphicsQualityConfig.bloomQuality);
                Assert.Equal(30, Application.targetFrameRate);

                // Each hardware level's preset (as a first start sets it) is reported as its scheme:
                // level 3 as very high (1) down to level 0 as low (4).
                for (int level = 0; level <= 3; level++)
                {
                    GraphicsQualityConfig.SetAllQualitySettingsByLevel(level);
                    Assert.Equal(4 - level, GraphicsQualityConfig.GetQualityScheme());
                }
            }
            finally
            {
                foreach (string key in keys)
                {
                    if (saved.ContainsKey(key))
                        PlayerPrefs.SetInt(key, saved[key]);
                    else
                        PlayerPrefs.DeleteKey(key);
                }
                PlayerPrefs.Save();
                GameSetManager.Instance().Destroy();
                GameSetManager.CreateInstance().Initialized();
                GraphicsQualityConfig.InitSettings();
            }
        }

        // A scene's camera made the main camera (as CityScene does) hears the sound; a sound and
        // a game parameter set through WwiseManager reach the sound engine.
        [Fact]
        public void SoundsReachTheSoundEngineWithTheMainCameraListening()
        {
            GameObject objCamera = new GameObject("SceneCamera");
            objCamera.AddComponent<Camera>();
            LSSingleton<CameraManager>.Instance.SetMainCamera(objCamera);
            try
            {
                Assert.NotNull(objCamera.GetComponent<AkAudioListener>());

                uint playingID = WwiseManager.Instance.PlayAudio("Play_UI_Click");
                Assert.Equal(AkSoundEngine.GetIDFromString("Play_UI_Click"), AkSoundEngine.GetEventIDFromPlayingID(playingID));

                WwiseManager.Instance.SetRTPCValue("ZhanChang_Nmb_RTPC", 7f);
                float value;
                int type = 1;
                Assert.Equal(AKRESULT.AK_Success, AkSoundEngine.GetRTPCValue("ZhanChang_Nmb_RTPC", null, 0, out value, ref type));
                Assert.Equal(7f, value);
            }
            finally
            {
                LSSingleton<CameraManager>.Instance.SetMainCamera(null);
                Object.Destroy(objCamera);
            }
        }

        // The battle's sound listener (WwiseManager.Init makes it at the start) counts the
        // monsters the battle parts announce into the mixes' monster parameter.
        [Fact]
        public void AnnouncedBattleMonstersSetTheMonsterCountParameter()
        {
            Global.Messenger.Broadcast(DgMsgID.WWISE_EVENT_MONSTERCREATE);
            Global.Messenger.Broadcast(DgMsgID.WWISE_EVENT_MONSTERCREATE);
            Global.Messenger.Broadcast(DgMsgID.WWISE_EVENT_MONSTERDEATH);
            float value;
            int type = 1;
            Assert.Equal(AKRESULT.AK_Success, AkSoundEngine.GetRTPCValue("ZhanChang_Nmb_Monster_RTPC", null, 0, out value, ref type));
            Assert.Equal(1f, value);
        }

        // The GM message FullMyHP refills the damaged hero of a running battle (a PvE seed as the
        // server sends it, entered through the battle state as CopyEntryCtrl does).
        [Fact]
        public void FullMyHPRefillsTheDamagedHeroInTheBattle()
        {
            try
            {
                LockstepTests.Enter(GameStateType.PVM, LockstepTests.Seed(0, 1));

                LSEntity hero = WorldManager.Instance().CurLSGame.Main_EntityWorld.EntitySelf;
                hero.Attribute.SetCurHp(40);
                Global.Messenger.Broadcast(DgMsgID.FullMyHP);

                Assert.Equal(150L, hero.Attribute.CurHp);
                Assert.True(hero.Attribute.IsAlive);
            }
            finally
            {
                WorldManager.Instance().m_stateGameMain.GotoSubState((int)GameStateType.Login, null);
            }
        }

        // The lobby's voice login goes to the platform SDK on its channel; the SDK's answer
        // (unsupported) comes back as SDKEvent_VoiceInitializedFail and VoiceManager shows the
        // microphone prompt in the tips panel.
        [Fact]
        public void VoiceInitIsAnsweredUnsupportedAndTheGameShowsItsPrompt()
        {
            string panel = null;
            object text = null;
            Callback<string, object> onTip = delegate (string strCtrl, object arg)
            {
                panel = strCtrl;
                text = arg;
            };
            Global.Messenger.AddListener<string, object>(DgMsgID.ShowTipCtrl_ShowTipWidget, onTip);
            try
            {
                VoiceManager.Instance().Login();
            }
            finally
            {
                Global.Messenger.RemoveListener<string, object>(DgMsgID.ShowTipCtrl_ShowTipWidget, onTip);
            }
            Assert.Equal(UIPanelName.UGUI_Prompt_TipsCtrl, panel);
            Assert.Equal(PromptData.GetPrompt("VoiceMicPermissionErr"), text);
            Assert.NotNull(UISystem.m_sys.Find(UIPanelName.UGUI_Prompt_TipsCtrl));
        }
    }
}
