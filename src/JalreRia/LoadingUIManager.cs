/*
 * Shows and hides the loading screens for scene transitions, driven entirely by Messenger events
 * that Initialized subscribes to. A show request first closes the room loading panel and then, by
 * scene type, broadcasts an open message for one of several loading controls. The generic
 * UILoadingCtrl is given the background texture that PreLoadLoadingTexture last loaded. A hide
 * request, either immediate or after a countdown that Update ticks down, resets the shared asset
 * counters and closes UILoadingCtrl. The static isInLoading flag is raised only by the branches
 * that open UILoadingCtrl and is cleared by every hide.
 */
using System;
using GameData;
using GameModel;
using Global;
using UnityEngine;

namespace JalreRia
{
    /// <summary>
    /// 载入界面管理器，负责显示和隐藏载入界面
    /// </summary>
    public class LoadingUIManager : Manager
    {
        /// <summary>
        /// 上一次加载的界面图
        /// </summary>
        private string m_curLoadTexture = null;

        /// <summary>
        /// 资源管理器
        /// </summary>
        private AssetManager m_assetManager = null;

        /// <summary>
        /// 载入贴图配置数据
        /// </summary>

        private LoadingConfigData m_loadConfData = null;
        /// <summary>
        /// True while a delayed hide is pending; Update counts needTime down only while it is set,
        /// and every hide clears it, so an immediate hide also cancels a pending countdown.
        /// </summary>
        private bool timing = false;
        /// <summary>
        /// Remaining Update calls before the delayed hide; the unit is Update calls, not seconds.
        /// </summary>
        private int needTime = 0;
        /// <summary>
        /// Public and static, so it can be read without the manager instance; it is set true only
        /// where UILoadingCtrl is opened and false on every hide, so the other loading controls
        /// leave it unchanged.
        /// </summary>
        public static bool isInLoading = false;

        private static LoadingUIManager m_tSingleton = null;

        /// <summary>
        /// Creates and initializes the manager on first call, so the asset layer and the model
        /// layer must already be reachable at that moment; later calls return the same instance
        /// without subscribing again.
        /// </summary>
        public static LoadingUIManager Instance()
        {
            if (m_tSingleton == null)
            {
                m_tSingleton = new LoadingUIManager();
                m_tSingleton.Initialized();
            }
            return m_tSingleton;
        }

        public override bool Initialized()
        {
            m_assetManager = WorldManager.Instance().GetLayer<AssetLayer>().GetManager();
            m_loadConfData = ModelLayer.Instance.loadConfigData;

            // The with-parameter message lets callers pass data through to the sport and 2v2
            // loading controls; the plain message covers more scene types.
            Messenger.AddListener<eSceneType, System.Object>(DgMsgID.LOADINGUI_SHOWBYTYPEWITHPARAM, new Callback<eSceneType, System.Object>(OnShowLoadingUIByTypeWithParam));
            Messenger.AddListener<eSceneType>(DgMsgID.LOADINGUI_SHOWBYTYPE, new Callback<eSceneType>(OnShowLoadingUIByType));
            Messenger.AddListener(DgMsgID.LOADINGUI_HIDEBYTYPE, new Callback(OnHideLoadingUIByType));
            // The int is a count of Update calls; see Update for how it is counted down.
            Messenger.AddListener<int>(DgMsgID.LOADINGUI_HIDEBYTIME, new Callback<int>(OnHideLoadingUIByTime));

            return true;
        }

        public override void Finalized()
        {
            // Releases the last preloaded background, which this manager holds from the moment the
            // load callback in PreLoadLoadingTexture has run.
            m_assetManager.UnloadAsset(m_curLoadTexture);

            Messenger.RemoveListener<eSceneType, System.Object>(DgMsgID.LOADINGUI_SHOWBYTYPEWITHPARAM, new Callback<eSceneType, System.Object>(OnShowLoadingUIByTypeWithParam));
            Messenger.RemoveListener<eSceneType>(DgMsgID.LOADINGUI_SHOWBYTYPE, new Callback<eSceneType>(OnShowLoadingUIByType));
            Messenger.RemoveListener(DgMsgID.LOADINGUI_HIDEBYTYPE, new Callback(OnHideLoadingUIByType));
            Messenger.RemoveListener<int>(DgMsgID.LOADINGUI_HIDEBYTIME, new Callback<int>(OnHideLoadingUIByTime));

        }

        /// <summary>
        /// Delayed hide: OnHideLoadingUIByTime(3) sets needTime to 3, then successive Updates take
        /// it to 2, 1, 0 and -1, so the screen closes on the fourth call rather than the third.
        /// </summary>
        public override void Update()
        {
            if (timing)
            {
                needTime--;
                if (needTime < 0)
                {
                    timing = false;
                    // Takes the same path as the immediate hide message, so the shared counters
                    // are reset as well.
                    OnHideLoadingUIByType();
                }
            }

        }

        /// <summary>
        /// 显示带参数的载入界面
        /// </summary>
        private void OnShowLoadingUIByTypeWithParam(eSceneType type, System.Object arg)
        {
            // The room loading panel is closed first so it does not stay behind under the next
            // loading control; this happens even for scene types the switch ignores.
            Messenger.Broadcast<string>(DgMsgID.UICTRL_CLOSE, "UIRoomLoadingCtrl");

            switch (type)
            {
                case eSceneType.BATTLE_SCENE:
                case eSceneType.CREATEROLE_SCENE:
                case eSceneType.LOBBY_SCENE:
                case eSceneType.ACTIVE_SCENE:
                case eSceneType.NEWBIE_SCENE:
                case eSceneType.QUICKRUNGAME_SCENE:
                case eSceneType.TEAM_VIDEO_SCENE:

                    isInLoading = true;
                    // UILoadingCtrl receives the preloaded texture ID, not arg; arg is forwarded
                    // only to the sport and 2v2 controls below.
                    Messenger.Broadcast<string, System.Object>(DgMsgID.UICTRL_OPEN_WITHPARAM, "UILoadingCtrl", m_curLoadTexture);
                    //新手船长结束打点
                    if (type==eSceneType.NEWBIE_SCENE)
                    {
                        BuryPointManager.Instance().SendStartPost(EPointStep.EPointStep_CloseLoadingUI);
                    }
                    break;
                case eSceneType.TSPORTS:
                case eSceneType.TSPORTS_VIDEO_SCENE:
                case eSceneType.FREEFIGHT_1V1:
                    Messenger.Broadcast<string, System.Object>(DgMsgID.UICTRL_OPEN_WITHPARAM, "UGUI_Sport_LoadingCtrl", arg);
                    break;
                case eSceneType.FREEFIGHT_2V2:
                    Messenger.Broadcast<string, System.Object>(DgMsgID.UICTRL_OPEN_WITHPARAM, "UIFreeFightBattleLoading2v2Ctrl", arg);
                    break;

                // These scene types open nothing in this handler; types not listed at all behave
                // the same, having only closed the room panel.
                case eSceneType.NEWBIE_SCENE_OLD:
                    break;
                case eSceneType.PVR_SCENE:
                    break;
                case eSceneType.PVP_SCENE:
                    break;
                case eSceneType.Elimit_SCENE:
                    break;
                case eSceneType.PVP_VIDEO_SCENE:
                    break;
                case eSceneType.MOBA_VIDEO_SCENE:
                    break;
            }
        }

        /// <summary>
        /// Counterpart of the handler above without extra data: the generic scene types behave
        /// identically, while the other types open their own loading controls, some closing the
        /// screen they replace first.
        /// </summary>
        private void OnShowLoadingUIByType(eSceneType type)
        {
            Messenger.Broadcast<string>(DgMsgID.UICTRL_CLOSE, "UIRoomLoadingCtrl");

            switch (type)
            {
                case eSceneType.BATTLE_SCENE:
                case eSceneType.CREATEROLE_SCENE:
                case eSceneType.LOBBY_SCENE:
                case eSceneType.ACTIVE_SCENE:
                case eSceneType.NEWBIE_SCENE:
                case eSceneType.QUICKRUNGAME_SCENE:
                case eSceneType.TEAM_VIDEO_SCENE:

                    isInLoading = true;
                    Messenger.Broadcast<string, System.Object>(DgMsgID.UICTRL_OPEN_WITHPARAM, "UILoadingCtrl", m_curLoadTexture);
                    //新手船长结束打点
                    if (type == eSceneType.NEWBIE_SCENE)
                    {
                        BuryPointManager.Instance().SendStartPost(EPointStep.EPointStep_CloseLoadingUI);
                    }
                    break;

                // Only this 3v3 pair uses the _EX open and close messages; the main panel is
                // closed before its loading panel opens.
                case eSceneType.OFFLINEPK_SCENE:
                    {
                        Messenger.Broadcast<string>(DgMsgID.UICTRL_CLOSE_EX, "UGUI_Fight3v3mainCtrl");
                        Messenger.Broadcast<string>(DgMsgID.UICTRL_OPEN_EX, "UGUI_Fight3v3LoadingCtrl");
                    }
                    break;
                case eSceneType.HEROESWAR_OFFLINE:
                    {
                        Messenger.Broadcast<string>(DgMsgID.UICTRL_OPEN, "UGUI_offlineLoadingCtrl");
                    }
                    break;
                case eSceneType.KOF_SCENE:
                    Messenger.Broadcast<string, System.Object>(DgMsgID.UICTRL_OPEN_WITHPARAM, "UIPvpCommonLoadingCtrl", LoadingType.Loading_KOF);
                    break;

                case eSceneType.PVP_SCENE:
                    // Chosen from the match type current when the message arrives: Peak matches
                    // use the shared PvP loading control, while any other PvP match replaces the
                    // rank main panel with the rank loading panel.
                    if (matchData.m_curMatchType == MatchType.Peak)
                        Messenger.Broadcast<string, System.Object>(DgMsgID.UICTRL_OPEN_WITHPARAM, "UIPvpCommonLoadingCtrl", LoadingType.Loading_PEAK);
                    else
                    {
                        Messenger.Broadcast<string>(DgMsgID.UICTRL_CLOSE, "UGUI_ugui_pvpRankMainCtrl");
                        Messenger.Broadcast<string>(DgMsgID.UICTRL_OPEN, "UGUI_ugui_pvpRankLoadingCtrl");
                    }
                    break;
                case eSceneType.PRELIM_SCENE:
                    Messenger.Broadcast<string, object>(DgMsgID.UICTRL_OPEN_WITHPARAM, "UIPvpCommonLoadingCtrl", LoadingType.Loading_Prelim);
                    break;
                case eSceneType.PROMOTION_SCENE:
                    {
                        Messenger.Broadcast<string>(DgMsgID.UICTRL_OPEN, "UGuildPromotion_LoadingCtrl");
                        break;
                    }
                case eSceneType.MOBA:
                case eSceneType.MOBA_VIDEO_SCENE:
                    {
                        Messenger.Broadcast<string>(DgMsgID.UICTRL_OPEN, "UIMobaLoadingPanelCtrl");
                        break;
                    }
                case eSceneType.TSPORTS:
                case eSceneType.TSPORTS_VIDEO_SCENE:
                case eSceneType.FREEFIGHT_1V1:
                    {
                        Messenger.Broadcast<string>(DgMsgID.UICTRL_OPEN, "UGUI_Sport_LoadingCtrl");
                        break;
                    }
                case eSceneType.FREEFIGHT_2V2:
                    {
                        Messenger.Broadcast<string>(DgMsgID.UICTRL_OPEN, "UIFreeFightBattleLoading2v2Ctrl");
                        break;
                    }
                // The PvP replay uses the generic screen and texture, so it raises isInLoading as
                // well, unlike the MOBA and sport video scenes above.
                case eSceneType.PVP_VIDEO_SCENE:
                    {
                        isInLoading = true;
                        Messenger.Broadcast<string, System.Object>(DgMsgID.UICTRL_OPEN_WITHPARAM, "UILoadingCtrl", m_curLoadTexture);
                        break;
                    }
            }
        }

        /// <summary>
        /// Read from the model layer on each access, so the PvP branch sees the match type at that
        /// moment.
        /// </summary>
        public GameModel.MatchModuleModel matchData { get { return GameModel.ModelLayer.Instance.matchModuleModel; } }

        /// <summary>
        /// 预加载载入界面所用的贴图
        /// </summary>
        public void PreLoadLoadingTexture(Callback<string, UnityEngine.Object> call, bool bFirst = false)
        {
            string curLoadBg = m_loadConfData.GetLoadTexture(bFirst);
            // When the configured background equals the one already loaded, nothing is loaded and
            // call is never invoked, so callers cannot rely on the callback in that case.
            if (m_curLoadTexture != curLoadBg)
            {
                m_assetManager.LoadAssetObject(curLoadBg, delegate (string strAssetID, UnityEngine.Object obj)
                {
                    // The previous texture is released only after the new one has arrived, so a
                    // background stays loaded throughout the load.
                    m_assetManager.UnloadAsset(m_curLoadTexture);
                    // The ID reported by the loader becomes the current texture that both show
                    // handlers pass to UILoadingCtrl.
                    m_curLoadTexture = strAssetID;
                    if (call != null)
                    {
                        call(strAssetID, obj);
                    }
                });
            }
        }

        /// <summary>
        /// Only arms the countdown; a second call before it expires restarts it with the new value.
        /// </summary>
        private void OnHideLoadingUIByTime(int time)
        {
            needTime = time;
            timing = true;
        }
        private void OnHideLoadingUIByType()
        {
            // Runs on every hide, whichever loading control was open: resets the asset and scene
            // counters shared with the UI and scene loading code, while only UILoadingCtrl is
            // closed here.
            UISystem.CurAssetCount = 0;
            UISystem.CurUISceneCount = 0;
            LoadSceneModel.CurAssetCount = 0;
            LoadSceneModel.CurCityAssetCount = 0;
            timing = false;
            isInLoading = false;
            Messenger.Broadcast<string>(DgMsgID.UICTRL_CLOSE,"UILoadingCtrl");
        }
    }
}
