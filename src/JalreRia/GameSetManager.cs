/*
 * Keeps the client's graphics, frame-rate and per-player settings in one shared instance.
 * Initialized sets the frame rate and registers the pause and rename listeners. It then picks a
 * quality level from PlayerPrefs, which sets the resolution and outline shader, and loads the
 * stored toggles. Guide settings travel two ways. Public property setters send each change to the
 * server. Values pushed back from the server go through DoGuideSettingFunc to private handlers,
 * which write the fields directly and send nothing back. Destroy must run before the instance is
 * dropped, so the messenger listeners are removed.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using ULogin;
using GameConst;
using GameData;
using GameModel;
using WorldMap;

namespace JalreRia
{
    public class GameSetManager
    {
        private int m_nSysMemSize;
        private int m_nProcessorCount;
        private int m_nProcessorFren;
        private bool m_hasSelectGuide_Mode;
        private bool m_fightSoulDecompose_Quality0;
        private bool m_fightSoulDecompose_Quality1;
        private bool m_fightSoulDecompose_Quality2;
        private bool m_fightSoulDecompose_Quality3;
        private bool m_changeName;
        private bool m_isRealNameAuth;

        /// <summary>
        /// Maps each guide setting id to the handler that applies a server-supplied value. It is
        /// created in Initialized, so DoGuideSettingFunc and ResetGameSet need Initialized to have
        /// run first.
        /// </summary>
        private Dictionary<GuideSetting, SetGuideSettings> m_dictGuideSettingsFunc;

        /// <summary>
        /// Handler shape for one guide setting; the long value is read as a flag (greater than zero
        /// means true) or cast to an enum.
        /// </summary>
        private delegate void SetGuideSettings(long value);

        /// <summary>
        /// Shared instance: CreateInstance replaces it, Instance creates it on demand,
        /// ReleaseInstance clears it.
        /// </summary>
        private static GameSetManager m_tSingleton = null;

        /// <summary>
        /// When false, SetResolution ignores the requested size and always uses the screen size
        /// captured at construction.
        /// </summary>
        public bool setResolution = true;

        private readonly int HighResWidth = 1920;
        private readonly int MidResluteWidth = 1024;
        private readonly int LowResluteWidth = 800;

        private readonly int HeighFrame = 60;
        private readonly int MidFrame = 60;

        private readonly int HeighMemerySize = 4096;
        private readonly int MidMemerySize = 2048;

        private readonly int HeighCpuCount = 4;
        private readonly int HeighCpuFren = 2000000;
        /// <summary>
        /// Last size passed to Screen.SetResolution, reapplied when the app resumes from pause.
        /// </summary>
        private int curResWidth = Screen.width;
        private int curResHeight = Screen.height;

        /// <summary>
        /// Screen size at the moment this instance is built, used as an upper bound by
        /// SetResolution.
        /// </summary>
        private int m_nMaxResoluteWidth = Screen.width;
        private int m_nMaxResoluteHeigth = Screen.height;
        /// <summary>
        /// Height-to-width ratio of the original screen; quality levels multiply a target width by
        /// it, e.g. 1080/2400 = 0.45 gives 1024 → 460.
        /// </summary>
        private float m_fRatHW = (float)Screen.height / (float)Screen.width;

        eSetLevel m_levelType = eSetLevel.hight;
        bool m_bOutLine = false;
        int m_nProcesserStep = 2;

        private bool autoRecord = false;
        private bool allowObservers = false;
        private bool allowOBChat = false;
        private eGuide_Mode m_curGuide_Mode = eGuide_Mode.ZIXIU;
        private eCaozuoMode m_curCaoZuoMode = eCaozuoMode.GUANSHUI;
        private string bgStateStr = "UIMainInterNewBgState";
        public bool AutoRecord
        {
            get
            {
                return autoRecord;
            }

            set
            {
                autoRecord = value;
            }
        }

        public bool AllowObservers
        {
            get
            {
                return allowObservers;
            }

            set
            {
                allowObservers = value;
            }
        }
        public bool AllowOBChat
        {
            get
            {
                return allowOBChat;
            }

            set
            {
                allowOBChat = value;
            }
        }
        
        public eSetLevel CurLevel
        {
            get
            {
                return m_levelType;
            }
            set
            {
                m_levelType = value;
            }
        }

        /// <summary>
        /// Shared frame-rate figure set by SetGameSupportedFrameRate to 24, 30 or 48; it starts at
        /// 30.
        /// </summary>
        public static int SupportedFrameRate = 30;
        /// <summary>
        /// Every guide-setting setter follows one pattern: it acts only when the value really
        /// changes, stores it, then sends the new value to the server as 1/0 or as the enum's
        /// integer. An unchanged value sends nothing.
        /// </summary>
        public bool HasSelectGuide_Mode
        {
            get
            {
                return m_hasSelectGuide_Mode;
            }
            set
            {
                if (m_hasSelectGuide_Mode != value)
                {
                    m_hasSelectGuide_Mode = value;
                    ReqGuideChangeSettingsRequest((int)GuideSetting.HasSelectGuide_Mode, m_hasSelectGuide_Mode ? 1 : 0);
                }
            }
        }

        /// <summary>
        /// Switching to ZIXIU or BAOMU first forces the operation mode to GUANSHUI through its
        /// property. That sends its own request, if it changed, before the Guide_Mode request goes
        /// out.
        /// </summary>
        public eGuide_Mode curGuide_Mode
        {
            set
            {
                if (m_curGuide_Mode != value)
                {
                    m_curGuide_Mode = value;
                    if (m_curGuide_Mode == eGuide_Mode.ZIXIU)
                    {
                        curCaozuoMode = eCaozuoMode.GUANSHUI;
                    }
                    else if (m_curGuide_Mode == eGuide_Mode.BAOMU)
                    {
                        curCaozuoMode = eCaozuoMode.GUANSHUI;
                    }

                    ReqGuideChangeSettingsRequest((int)GuideSetting.Guide_Mode, (int)m_curGuide_Mode);
                }
            }
            get
            {
                return m_curGuide_Mode;
            }
        }
        public eCaozuoMode curCaozuoMode
        {
            set
            {
                if (m_curCaoZuoMode != value)
                {
                    m_curCaoZuoMode = value;
                    ReqGuideChangeSettingsRequest((int)GuideSetting.ZaozuoMode, (int)m_curCaoZuoMode);
                }
            }
            get
            {
                return m_curCaoZuoMode;
            }
        }

        public bool FightSoulDecompose_Quality0
        {
            get
            {
                return m_fightSoulDecompose_Quality0;
            }
            set
            {
                if (m_fightSoulDecompose_Quality0 != value)
                {
                    m_fightSoulDecompose_Quality0 = value;
                    ReqGuideChangeSettingsRequest((int)GuideSetting.FightSoulDecompose_Quality0, m_fightSoulDecompose_Quality0 ? 1 : 0);
                }
            }
        }

        public bool FightSoulDecompose_Quality1
        {
            get
            {
                return m_fightSoulDecompose_Quality1;
            }
            set 
            {
                if (m_fightSoulDecompose_Quality1 != value)
                {
                    m_fightSoulDecompose_Quality1 = value;
                    ReqGuideChangeSettingsRequest((int)GuideSetting.FightSoulDecompose_Quality1, m_fightSoulDecompose_Quality1 ? 1 : 0);
                }
            }
        }

        public bool FightSoulDecompose_Quality2
        {
            get
            {
                return m_fightSoulDecompose_Quality2;
            }
            set
            {
                if (m_fightSoulDecompose_Quality2 != value)
                {
                    m_fightSoulDecompose_Quality2 = value;
                    ReqGuideChangeSettingsRequest((int)GuideSetting.FightSoulDecompose_Quality2, m_fightSoulDecompose_Quality2 ? 1 : 0);
                }
            }
        }

        public bool FightSoulDecompose_Quality3
        {
            get
            {
                return m_fightSoulDecompose_Quality3;
            }
            set
            {
                if (m_fightSoulDecompose_Quality3 != value)
                {
                    m_fightSoulDecompose_Quality3 = value;
                    ReqGuideChangeSettingsRequest((int)GuideSetting.FightSoulDecompose_Quality3, m_fightSoulDecompose_Quality3 ? 1 : 0);
                }
            }
        }


        public bool ChangeName
        {
            get
            {
                return m_changeName;
            }
            set
            {
                if (m_changeName != value)
                {
                    m_changeName = value;
                    ReqGuideChangeSettingsRequest((int)GuideSetting.ChangeName, m_changeName ? 1 : 0);
                }
            }
        }

        public bool IsRealNameAuth
        {
            get
            {
                return m_isRealNameAuth;
            }
            set
            {
                if (m_isRealNameAuth != value)
                {
                    m_isRealNameAuth = value;
                    ReqGuideChangeSettingsRequest((int)GuideSetting.RealNameAuth, m_isRealNameAuth ? 1 : 0);
                }
            }
        }

        /// <summary>
        /// Loaded from the "setFriendEffectShow" preference in InitGameSettings, on when the key is
        /// missing.
        /// </summary>
        public static bool showFriendEffect { get; set; }

        /// <summary>
        /// Always builds a new instance and drops any previous one without calling its Destroy, so
        /// the old listeners stay registered unless Destroy ran first.
        /// </summary>
        public static GameSetManager CreateInstance()
        {
            if(m_tSingleton != null)
            {
                m_tSingleton = null;
            }

            m_tSingleton = new GameSetManager();
            return m_tSingleton;
        }

        /// <summary>
        /// Creates the instance lazily; an instance made here has not run Initialized, so the
        /// guide-setting dictionary is still null.
        /// </summary>
        public static GameSetManager Instance()
        {
            if( m_tSingleton == null )
                m_tSingleton = new GameSetManager();

            return m_tSingleton;
        }

        /// <summary>
        /// Only clears the reference; call Destroy beforehand to unregister the messenger
        /// listeners.
        /// </summary>
        public static void ReleaseInstance()
        {
            if( m_tSingleton != null )
            {
                m_tSingleton = null;
            }
        }

        /// <summary>
        /// The order matters: CheckAndSetGameLevel may set the resolution and shader level from
        /// saved prefs, and InitGameSettings then loads the remaining toggles. The method returns
        /// true in every case.
        /// </summary>
        public bool Initialized()
        {
            SetGameFrame();
            Global.Messenger.AddListener<bool>(DgMsgID.ApplicationPause, OnApplicationPause);
            Global.Messenger.AddListener(DgMsgID.ChangeNameEnd, OnChangeNameEnd);

            //* 第一次启动游戏，根据机器性能设定情况
            CheckAndSetGameLevel();
            InitGameSettings();

            // The handler table is built last; until this point a DoGuideSettingFunc call would
            // hit a null dictionary.
            m_dictGuideSettingsFunc = new Dictionary<GuideSetting, SetGuideSettings>();
            RegistGuideSettings();
            return true;
        }

        /// <summary>
        /// Passes the application identifier to the native plugin, which returns the device id
        /// string.
        /// </summary>
        private string GetDeviceID()
        {
            string identifier = UnityEngine.Application.identifier;
            iOSPlugin.NSLog("identifier=" + identifier);
            string strResult = iOSPlugin.GetDeviceID( identifier );
            return strResult;
        }

        public string GetDeviceUniqueIdentifier()
        {
            iOSPlugin.NSLog("GetDeviceUniqueIdentifier nslog : IOS");
            return GetDeviceID();
        }
        /// <summary>
        /// Opens the customer-service web page in the system browser. For the JAPAN nation it
        /// instead asks the SDK to open its platform entry and returns. Otherwise it gathers
        /// player, server and device fields into a key/value request, signs them and opens the
        /// resulting URL.
        /// </summary>
        public void CustomerService()
        {
            if (GameConfig.nation == eNation.JAPAN)
            {
                Global.Messenger.Broadcast<string, object>(GMsgID.SdkOpen, "enterPlatForm", null);
                return;
            }

            var request = new Dictionary<string, string>();

            // Avatar and template id come from the first fight member; when there is none both
            // stay empty strings but are still sent.
            EntityBase entity = WorldManager.ms_TeamMgr.GetFightMemberByIndex(0);
            string Uid = HttpServer.LoginUID;
            string server_id = HttpServer.hCurServer.strId;
            string channel = GameConfig.channelId;
            string localversion = string.Format("{0}@{1}", GameConfig.strGameSDKConfigPlatForm, GameConfig.packageVersion);
            string playerId = GameModel.ModelLayer.Instance.playerModel.m_nPlayerID.ToString();
            string avatar = "";
            string templateID = "";
            if (entity != null)
            {
                avatar = entity.GetAttrStr(AttrID.CFA_ROLE_HEAD);
                templateID = entity.GetAttrDouble((int)AttrID.CFA_TEMPLATE_ID).ToString();  
            }
        
            string viplevel = playerdata.GetPlayerAttrInt(GameData.PlayerAttrID.VIPLevel).ToString();

            string nickname = playerdata.GetPlayerAttrString(GameData.PlayerAttrID.NickName);

            string lang = LanguageRegion.currentLanguage.ToString();
            string time = GameData.TimeUtil.ClientTimeStamp.ToString();

          
            string sign = null;

            request.Clear();
            request.Add("method", "game.third.entry");
            request.Add("appname", "close_kf");
            request.Add("gid", "3");
            request.Add("localversion", localversion);
            request.Add("playerid", playerId);
            request.Add("uid", Uid);
            request.Add("channel", channel);
            request.Add("templateID", templateID);
            request.Add("avatar", avatar);    
            request.Add("time", time);
            request.Add("viplevel", viplevel);
            // The nickname is URL-escaped as UTF-8 before signing, so the signature covers the
            // escaped text.
            request.Add("nickname", WWW.EscapeURL(nickname, System.Text.Encoding.UTF8));
            request.Add("server_id", server_id);
            request.Add("lang", lang);
            request.Add("is_show_return", "0");
            request.Add("is_link", "");
            // Uses Unity's device identifier here, not GetDeviceUniqueIdentifier.
            request.Add("device_id", SystemInfo.deviceUniqueIdentifier);
            request.Add("tdid", "");

            string idfa = "";
            
            idfa = iOSPlugin.GetiOSIDFA();

            request.Add("idfa", idfa);

            //生成签名
            sign = GameUtil.getSignature(request, time);
            // The signature is computed over all fields added so far, with the timestamp, and only
            // then added itself, so "sign" is not part of its own input.
            request.Add("sign", sign);

            // The base address comes from platform config; the request fields are then appended as
            // query parameters by getUrlByKeyValue.
            string header = GameConfig.bUseHttps ? "https://" : "http://";
            header = string.Format("{0}{1}", header, GameConfig.platformUrlData.gapiURL);
            string url = GameUtil.getUrlByKeyValue(header, request);

            Application.OpenURL(url);
        }

        /// <summary>
        /// Undoes the two listeners added in Initialized; the same handler references must be
        /// passed for removal to match.
        /// </summary>
        public void Destroy()
        {
            Global.Messenger.RemoveListener<bool>(DgMsgID.ApplicationPause, OnApplicationPause);
            Global.Messenger.RemoveListener(DgMsgID.ChangeNameEnd, OnChangeNameEnd);
        }


        /// <summary>
        /// Looks for the first device-table entry whose device-type string contains this device's
        /// model (a substring match). A matching entry with a CPU frequency at or above the
        /// configured minimum gives 48 fps and a slower one gives 24. With no match the rate stays
        /// at 30.
        /// </summary>
        public void SetGameSupportedFrameRate()
        {
            int RequiredMinimumCPUFrequency = DataLayer.Instance.miscData.MinimumCPUFrequencyRequired;
            var devicesCpuFrequency = tablemgr.Instance.g_oTblDevicecpufrequency.m_hTblDevicecpufrequency;
            var enumerator = devicesCpuFrequency.GetEnumerator();
            var deviceModel = SystemInfo.deviceModel;
            SupportedFrameRate = 30;
            while(enumerator.MoveNext())
            {
                if(enumerator.Current.Value.m_strdevicetype.Contains(deviceModel))
                {
                    if(enumerator.Current.Value.m_ncpufrequency >= RequiredMinimumCPUFrequency)
                    {
                        SupportedFrameRate = 48;
                    }
                    else
                    {
                        SupportedFrameRate = 24;
                    }
                    break;
                }
            }
        }

        /// <summary>
        /// Runs once from Initialized. The saved outline choice is applied first and marks bFirst.
        /// The level then comes from the saved "setlevel" or from GetDeviceLevel. When no outline
        /// choice was ever saved, the outline follows the level: off for hight, on otherwise.
        /// </summary>
        void CheckAndSetGameLevel()
        {
            bool bFirst = false;
            bool bInit = false;

            //* 阴影参数从本地记录读取
            if (PlayerPrefs.HasKey("useoutline"))
            {
                SetNeedOutline(PlayerPrefs.GetInt("useoutline") == 1);
                bFirst = true;
            }

            //* 系统检测设备参数; the player's saved choice (setlevel) wins

            CurLevel = PlayerPrefs.HasKey("setlevel") ? (eSetLevel)PlayerPrefs.GetInt("setlevel") : GetDeviceLevel();

            // bInit is false, so DoSetGameLevel does not write the level back to PlayerPrefs here.
            DoSetGameLevel( CurLevel , bInit);

            // SetNeedOutline also saves the choice, so from the next launch the saved value is
            // used instead.
            if (!bFirst)
                SetNeedOutline( CurLevel== eSetLevel.hight ? false : true );
        }

        /// <summary>
        /// Fallback level when the player has never saved one; it returns hight.
        /// </summary>
        eSetLevel GetDeviceLevel()
        {
            eSetLevel level = eSetLevel.hight;

            return level;
        }

        /// <summary>
        /// Stores and saves the level but does not change the resolution; DoSetGameLevel does that.
        /// </summary>
        public void SetQualityLevel(eSetLevel level)
        {
            CurLevel = level;
            PlayerPrefs.SetInt("setlevel", (int)level);
            PlayerPrefs.Save();
        }

        /// <summary>
        /// Switches the entity shader level and saves the flag, so CheckAndSetGameLevel restores it
        /// next launch.
        /// </summary>
        public void SetNeedOutline(bool bOutline)
        {
            m_bOutLine = bOutline;
            m_bOutLine = bOutline;
            SetEntityUseShader(m_bOutLine);

            PlayerPrefs.SetInt("useoutline", m_bOutLine == true ? 1 : 0);
            PlayerPrefs.Save();
        }

        /// <summary>
        /// These three setters save to PlayerPrefs, while the matching public properties only
        /// change the field in memory.
        /// </summary>
        public void SetAutoRecord(bool auto)
        {
            autoRecord = auto;

            PlayerPrefs.SetInt("autorecord", auto == true ? 1 : 0);
            PlayerPrefs.Save();
        }

        public void SetAllowObservers(bool isAllow)
        {
            allowObservers = isAllow;

            PlayerPrefs.SetInt("allowOb", isAllow ? 1 : 0);
            PlayerPrefs.Save();
        }

        public void SetAllowObChat(bool isAllow)
        {
            allowOBChat = isAllow;

            PlayerPrefs.SetInt("allowObChat", isAllow ? 1 : 0);
            PlayerPrefs.Save();
        }

        /// <summary>
        /// 设置高中低 三种游戏质量
        /// </summary>
        /// <param name="level"></param>
        public void DoSetGameLevel(eSetLevel level, bool bFirst = false )
        {
            // High only shrinks the display when the hardware resolution is wider than 1920, while
            // middle and low always request 1024 or 800 wide. Each height is the target width
            // times the stored height-to-width ratio. SetResolution may still clamp the result.
            if (level == eSetLevel.hight)
            {
                if (Screen.currentResolution.width > HighResWidth)
                    SetResolution(HighResWidth, (int)(m_fRatHW * HighResWidth), true);

            }

            else if (level == eSetLevel.middle)
                SetResolution(MidResluteWidth, (int)(m_fRatHW * MidResluteWidth), true);

            else if (level == eSetLevel.low)
                SetResolution(LowResluteWidth, (int)(m_fRatHW * LowResluteWidth), true);

            // Only when bFirst is passed is the level also saved to PlayerPrefs.
            if (bFirst)
                SetQualityLevel(level);
            
        }

        /// <summary>
        /// 得到一个合适的当前分辨率
        /// </summary>
        /// <param name="nNeedWidth"></param>
        /// <returns></returns>
        public Resolution GetCanSetResolution(int nNeedWidth)
        {
            // Returns the first resolution, in the order Screen.resolutions lists them, whose
            // width reaches the needed width. It falls back to the current resolution when none
            // qualifies or the list is empty.
            int nResCount = Screen.resolutions.Length;
            for (int i = 0; i < nResCount; i++)
            {
                if (Screen.resolutions[i].width >= nNeedWidth)
                    return Screen.resolutions[i];
            }
            return Screen.currentResolution;
        }

        /// <summary>
        /// Shortcut to the player model used for VIP level and nickname.
        /// </summary>
        PlayerModel playerdata
        {
            get
            {
                return ModelLayer.Instance.playerModel;
            }
        }
        
        /// <summary>
        /// Sets the 60 fps target; OnApplicationPause sets it again on resume.
        /// </summary>
        void SetGameFrame()
        {
            Application.targetFrameRate = HeighFrame;
        }

        public int GetGameFrame()
        {
            return Application.targetFrameRate;
        }

        /// <summary>
        /// 设置战斗界面背景风格类型
        /// </summary>
        /// <param name="isOld"></param>
        public void SetOldBg(bool isOld)
        {
            // Stores 0 for the old background style and 1 for the new one; GetOldBg reads the same
            // key.
            PlayerPrefs.SetInt(bgStateStr, isOld ? 0 : 1);
        }

        /// <summary>
        /// 获取战斗界面背景风格类型
        /// </summary>
        /// <returns></returns>
        public bool GetOldBg()
        {
            // A missing key defaults to 1, so the new style is reported until the old one is
            // chosen.
            return PlayerPrefs.GetInt(bgStateStr, 1) == 0 ? true : false;
        }

        public bool GetOutLine()
        {
            return m_bOutLine;
        }

        public bool GetAutoRecord()
        {
            return autoRecord;
        }

        /// <summary>
        /// Applies a display size and recomputes the ScreenUnit scale values that depend on it.
        /// </summary>
        public void SetResolution( int nWidth , int nHeight, bool bFull)
        {
            if(setResolution)
            {
                // If either dimension exceeds the original screen size, both fall back to the
                // original size, e.g. 1920×1200 on a 1600×900 screen becomes 1600×900.
                if( nWidth > m_nMaxResoluteWidth || nHeight > m_nMaxResoluteHeigth )
                {
                    nWidth = m_nMaxResoluteWidth;
                    nHeight = m_nMaxResoluteHeigth;
                }
            }
            else
            {
                // With setResolution off every request becomes the original screen size.
                nWidth = m_nMaxResoluteWidth;
                nHeight = m_nMaxResoluteHeigth;
            }
            // Remembered before applying so a resume from pause can restore exactly this size.
            curResWidth = nWidth;
            curResHeight = nHeight;
            Screen.SetResolution( nWidth , nHeight, true);
            ScreenUnit.width = nWidth;
            ScreenUnit.height = nHeight;
            // Aspect factors relate the initial root size to the new size; fScreenScale is width
            // over height as floats.
            ScreenUnit.FWidAspect = ScreenUnit.fInitRootHeight / ScreenUnit.height;
            ScreenUnit.FHeiAspect = ScreenUnit.fInitRootWidth / ScreenUnit.width;
            ScreenUnit.fScreenScale = (float) ScreenUnit.width / (float) ScreenUnit.height;
        }

        /// <summary>
        /// The flag set by SetNeedOutline becomes the entity shader level through ShaderManager.
        /// </summary>
        void SetEntityUseShader(bool bHigh)
        {
            ShaderManager.Instance().SetEntityModelUseShaderLevle(bHigh);
        }

        public void SetResolutionLevel(int nLevel)
        {

        }

        int GetCpuKhz(int nCorNum)
        {
            int nReulst = 0;
            return nReulst;
        }

        /// <summary>
        /// 应用进入后台
        /// </summary>
        /// <param name="bPause"></param>
        void OnApplicationPause(bool bPause)
        {
            // Going to background sets MidFrame. Returning sets HeighFrame and reapplies the last
            // chosen resolution, which the platform may have reset.
            if ( bPause)
                UnityEngine.Application.targetFrameRate = MidFrame;
            else
            {
                UnityEngine.Application.targetFrameRate = HeighFrame;
                Screen.SetResolution(curResWidth, curResHeight, true);
            }
        }

        /// <summary>
        /// Called from Initialized after the quality level is set. It clears the in-memory
        /// fight-soul quality 1–3, rename and real-name flags, which the server is expected to
        /// resend. It then loads the local toggles.
        /// </summary>
        void InitGameSettings()
        {
            m_fightSoulDecompose_Quality1 = false;
            m_fightSoulDecompose_Quality2 = false;
            m_fightSoulDecompose_Quality3 = false;
            m_changeName = false;
            m_isRealNameAuth = false;
            
            // Missing keys default to friend effects on and auto record, observers and observer
            // chat off.
            int num = PlayerPrefs.GetInt("setFriendEffectShow", 1);
            showFriendEffect = num == 1 ? true : false;
            autoRecord = PlayerPrefs.GetInt("autorecord", 0) == 1;
            allowObservers = PlayerPrefs.GetInt("allowOb", 0) == 1;
            allowOBChat = PlayerPrefs.GetInt("allowObChat", 0) == 1;
        }

        //是否真新手阶段
        public bool IsCurModeInNormal()
        {
            // Returns true for GUANSHUI, QUANMIAN and ZIYOU operation modes and false for any
            // other value.
            if (curCaozuoMode == eCaozuoMode.GUANSHUI || curCaozuoMode == eCaozuoMode.QUANMIAN)
                return true;

            //自由模式中，但是未完成真新手引导
            if (curCaozuoMode == eCaozuoMode.ZIYOU)
            {
                return true;
            }

            return false;
        }

        public void ReqGuideChangeSettingsRequest(int settings_id, long value) 
        {
            // Sends one setting change with no result callback, so a failed request is not
            // reported here and the local field keeps the new value.
            protocol.C2SGuideChangeSettingsRequest rarg = new protocol.C2SGuideChangeSettingsRequest();
            rarg.settings_id = settings_id;
            rarg.value = value;
            ((protocol.C2SGuideService)RpcNet.stubGuideS).ChangeSettings((protocol.IRpcController)RpcNet.Instance.SetCallBack(null), rarg, null);
        } 


        /// <summary>
        /// Links each server setting id to its private handler; the handlers write fields directly
        /// so server updates are not sent back.
        /// </summary>
        private void RegistGuideSettings()
        {
            SetGuideSettingFunc(GuideSetting.ZaozuoMode, new SetGuideSettings(SetZaozuoMode));

            SetGuideSettingFunc(GuideSetting.FightSoulDecompose_Quality0, new SetGuideSettings(SetFightSoulDecompose_Quality0));
            SetGuideSettingFunc(GuideSetting.FightSoulDecompose_Quality1, new SetGuideSettings(SetFightSoulDecompose_Quality1));
            SetGuideSettingFunc(GuideSetting.FightSoulDecompose_Quality2, new SetGuideSettings(SetFightSoulDecompose_Quality2));
            SetGuideSettingFunc(GuideSetting.FightSoulDecompose_Quality3, new SetGuideSettings(SetFightSoulDecompose_Quality3));
            SetGuideSettingFunc(GuideSetting.ChangeName, new SetGuideSettings(SetChangeName));
            SetGuideSettingFunc(GuideSetting.Guide_Mode, new SetGuideSettings(SetGuide_Mode));
            SetGuideSettingFunc(GuideSetting.HasSelectGuide_Mode, new SetGuideSettings(SetHasSelectGuide_Mode));
            SetGuideSettingFunc(GuideSetting.RealNameAuth, new SetGuideSettings(SetRealNameAuth));
        }
        /// <summary>
        /// Registering the same id twice chains the handlers with +=, so both run, in order, on a
        /// single update.
        /// </summary>
        private void SetGuideSettingFunc(GuideSetting id, SetGuideSettings func)
        {
            if (m_dictGuideSettingsFunc.ContainsKey(id)) m_dictGuideSettingsFunc[id] += func;
            else m_dictGuideSettingsFunc.Add(id, func);
        }
        /// <summary>
        /// Ids with no registered handler are ignored without error.
        /// </summary>
        public void DoGuideSettingFunc(GuideSetting id, long value)
        {
            if (m_dictGuideSettingsFunc.ContainsKey(id))
            {
                m_dictGuideSettingsFunc[id](value);

            }
        }

        /// <summary>
        /// Flag handlers treat any value above zero as true, so 0 and negative values clear the
        /// flag.
        /// </summary>
        void SetChangeName(long value)
        {
            m_changeName = value>0 ? true : false;
        }

        void SetRealNameAuth(long value)
        {
            m_isRealNameAuth = value > 0 ? true : false;
        }

        /// <summary>
        /// The raw value is cast to the enum without a range check, and the curGuide_Mode setter's
        /// side effects are skipped.
        /// </summary>
        void SetGuide_Mode(long value)
        {
            m_curGuide_Mode = (eGuide_Mode)value;
        }

        void SetZaozuoMode(long value)
        {
            m_curCaoZuoMode = (eCaozuoMode)value;
        }

        void SetHasSelectGuide_Mode(long value)
        {
            m_hasSelectGuide_Mode = value > 0 ? true : false;
        }

        void SetFightSoulDecompose_Quality0(long value)
        {
            m_fightSoulDecompose_Quality0 = value > 0 ? true : false;
        }

        void SetFightSoulDecompose_Quality1(long value)
        {
            m_fightSoulDecompose_Quality1 = value > 0 ? true : false;
        }

        void SetFightSoulDecompose_Quality2(long value)
        {
            m_fightSoulDecompose_Quality2 = value > 0 ? true : false;
        }

        void SetFightSoulDecompose_Quality3(long value)
        {
            m_fightSoulDecompose_Quality3 = value > 0 ? true : false;
        }

        public void ResetGameSet()
        {
            // Walks every enum integer from ZaozuoMode to FightSoulDecompose_Quality0 inclusive
            // and applies 0 through the handlers. Ids with no handler are skipped, and nothing is
            // sent to the server.
            for (int i = (int)GuideSetting.ZaozuoMode; i <= (int)GuideSetting.FightSoulDecompose_Quality0; ++i) DoGuideSettingFunc((GuideSetting)i, 0);
            // Cleared separately, directly on the field, so no request is sent.
            m_hasSelectGuide_Mode = false;
        }

        /// <summary>
        /// After a rename finishes this goes through the ChangeName property, so the server is told
        /// only if the flag was still false.
        /// </summary>
        private void OnChangeNameEnd()
        {
            ChangeName = true;
        }
    }
}
