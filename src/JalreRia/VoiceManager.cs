/*
 * Bridges the voice SDK and the background music. Init subscribes to the SDK events for voice
 * initialisation, BGM disabling and failure, and Destroy removes the same three listeners, so the
 * two calls must be paired to avoid duplicate handlers. Login reads the voice module's settings
 * for the current region and asks the SDK to initialise.
 */
using UnityEngine;
using GameData;
using GameModel;

namespace JalreRia
{
    public class VoiceManager
    {
        private static VoiceManager instance = null;
        public static VoiceManager Instance()
        {
            if (instance == null)
                instance = new VoiceManager();
            return instance;
        }

        private string m_appid = null;
        private string m_appKey = null;
        private string m_serverUrl = null;

        public void Init()
        {
            Global.Messenger.AddListener(GMsgID.SDKEvent_VoiceInitialized, ResetBGM);
            Global.Messenger.AddListener(GMsgID.SDKEvent_VoiceDisableBGM, MuteBGM);
            Global.Messenger.AddListener<string>(GMsgID.SDKEvent_VoiceInitializedFail, OnVoiceError);
        }

        public void Login()
        {
            PlatformModuleData pmd = ModelLayer.Instance.platformSdkModel.GetModuleData(eSDKSysType.Voice, PlatformSdkDefine.GVoiceModuleName, RegionCode.nNation);
            string appid = pmd.GetString("appid");
            string appKey = pmd.GetString("appkey");
            string serverUrl = pmd.GetString("serverurl");
            string openId = ModelLayer.Instance.playerModel.m_nPlayerID.ToString();

            // The SDK receives its arguments in this order: app id, app key, server URL, then the
            // player id as open id.
            Global.Messenger.Broadcast<string, object>(GMsgID.GMsg_SDK_Call, "Voice_Init", new object[] { appid, appKey, serverUrl, openId });
        }

        public void Destroy()
        {
            Global.Messenger.RemoveListener(GMsgID.SDKEvent_VoiceInitialized, ResetBGM);
            Global.Messenger.RemoveListener(GMsgID.SDKEvent_VoiceDisableBGM, MuteBGM);
            Global.Messenger.RemoveListener<string>(GMsgID.SDKEvent_VoiceInitializedFail, OnVoiceError);
        }

        private void ResetBGM()
        {
            // Restores the mute state saved under "setbgm", where 1 means muted, and restarts the
            // current scene's music if it has stopped.
            bool bgmMute = PlayerPrefs.GetInt("setbgm") == 1;
            (LSSingleton<AudioManager>.Instance as CAudioManager).GetAudioBgmSource().mute = bgmMute;
            CAudioManager.b_bgmMute = bgmMute;
            if (!(LSSingleton<AudioManager>.Instance as CAudioManager).GetAudioBgmSource().isPlaying)
            {
                Scene curScene = WorldManager.Instance().GetCurScene();
                if (curScene != null)
                {
                    curScene.PlaySceneBGM();
                }
            }
            // The settings model is marked unmuted even when the saved preference is muted, and
            // the mute menu is told to refresh.
            ModelLayer.Instance.soundSettingModel.BgmMute = false;
            Global.Messenger.Broadcast(DgMsgID.MuteMenu_SetXBtnState);
        }

        private void MuteBGM()
        {
            (LSSingleton<AudioManager>.Instance as CAudioManager).GetAudioBgmSource().mute = true;
            CAudioManager.b_bgmMute = true;
            // Broadcasts only when the model changes, so repeated mute events do not refresh the
            // menu again.
            if (!ModelLayer.Instance.soundSettingModel.BgmMute)
            {
                ModelLayer.Instance.soundSettingModel.BgmMute = true;
                Global.Messenger.Broadcast(DgMsgID.MuteMenu_SetXBtnState);
            }
        }

        private void OnVoiceError(string errorKey)
        {
            // The error key is not used; every failure shows the same microphone-permission
            // prompt.
            string errorStr = PromptData.GetPrompt("VoiceMicPermissionErr");
            Global.Messenger.Broadcast<string, object>(DgMsgID.ShowTipCtrl_ShowTipWidget, "UGUI_Prompt_TipsCtrl", errorStr);
        }
    }
}
