/*
 * Tracks anti-addiction state for the logged-in account: whether it is a minor or a guest, how
 * many seconds of play are left today, and the pay limits. This state comes from the login
 * response, VIP info, third-party SDK account info and a remote config. Update adds Time.deltaTime
 * to several timers while a logged-in minor or guest is online. It sends a heartbeat each
 * configured interval and runs Check every 10 seconds, or every second while a kick is pending.
 * Check shows a caution first and later kicks; a kick is held until the player is in the lobby,
 * then confirmed by an offline request before the client is kicked. CheckPay gates purchases
 * against the guest and minor rules.
 */
using System;
using Common.State;
using GameData;
using UnityEngine.SocialPlatforms;
using UnityStandardAssets.ImageEffects;
using UnityEngine;
using UEGUI;

namespace GameModel
{
    /// <summary>
    /// Arguments passed with UI_OPEN to the anti-addiction panel, which picks the panel from
    /// uiType.
    /// </summary>
    public struct UIAntiAddictionArgs
    {
        public eUIAddictionPanelType uiType;

        public System.Action callback;

        public string desc;

        /// <summary>
        /// Resets type and callback only; desc keeps its last value.
        /// </summary>
        public void Clear()
        {
            uiType = eUIAddictionPanelType.None;
            callback = null;
        }
    }

    public class AntiAddictionModel : ModelData
    {
        //开启游客入口
        private bool m_isOpenGuestEntrance = default;

        //开启实名认证
        private bool m_isOpenRealNameAuth = default;
        /// <summary>
        /// Master switch from the config's main_switch. IsOpenRealNameAuth returns true only when
        /// both this and the popup switch are on.
        /// </summary>
        private bool m_isOpenRealNameAuthGlobal = default;

        //是否已登录
        private bool m_isLogin = default;

        //是否是未成年在线
        private bool m_isChild = default;

        //是否是游客在线
        private bool m_isGuest = default;

        //是否需要等待退回大厅后踢掉
        private bool m_waitToLobbyKick = default;

        //是否不是第一次弹出未成年周期弹提
        private bool m_isShowchildLimitCaution = default;

        //剩余在线时间，秒
        private long m_timeRemainToday = default;

        //时间截, 01:00
        private long m_childLimitTimeStamp = default;

        //工话期间，提前几秒警告时间
        private int m_onlineTimeCautionTimeStamp = default;

        //delta time
        private float m_deltaTime = default;

        //支付价格缓存
        private float m_payPriceCache = default;

        //累计支付
        private int m_payTotal = default;

        //单次支付限额
        private int m_payAmmountLimitOnce = default;

        //累计支付限额
        private int m_payAmmountLimitTotal = default;

        //当日深度往返支付金额
        private float m_curLoginPaySum = default;

        //踢人提示缓存
        private string m_kickTipCache = default;

        /// <summary>
        /// 请求防沉迷心跳
        /// </summary>
        private AntiAddictionServices.AntiAddictionHeartBeatAPI m_heartBeatAPI = default;

        /// <summary>
        /// Lazily caches the instance owned by ModelLayer in a static field; later calls return
        /// that cached object.
        /// </summary>
        public static AntiAddictionModel Get()
        {
            if (_instance == null)
                _instance = ModelLayer.Instance.antiAddModel;
            return _instance;
        }

        /// <summary>
        /// Resets per-session state only. Config switches, heartbeat interval, pay limits and
        /// m_payTotal survive. Zeroing m_childLimitTimeStamp makes GetChildLimitTime read the
        /// config again.
        /// </summary>
        public override void Clear()
        {
            base.Clear();
            m_isLogin = false;
            m_isChild = false;
            m_isGuest = false;
            m_isShowchildLimitCaution = false;
            m_timeRemainToday = 0;
            m_childLimitTimeStamp = 0;
            m_onlineTimeCautionTimeStamp = 0;
            m_onlineTimeStopWatch = 0f;
            m_onlineTimeTemp = 0f;
            m_stopWatchHeartBeat = 0f;
            m_waitToLobbyKick = false;
            m_payPriceCache = 0f;
            m_curLoginPaySum = 0f;
        }

        /// <summary>
        /// Subscribes the same four messages that Finalized removes. It returns true whatever the
        /// base call returned.
        /// </summary>
        public override bool Initialize()
        {
            base.Initialize();
            Global.Messenger.AddListener<protocol.VipInfo>(DgMsgID.VIP_INFO, OnVipInfo);
            Global.Messenger.AddListener<AntiAddictionServices.JsonThirdAccountSDKInfo>(DgMsgID.THIRD_ACCOUNT_SDK_INFO, OnThirdAccountSDKInfoCallback);
            Global.Messenger.AddListener<string>(GMsgID.GAME_PAY_CALLBACK_SUCCESS, OnPayCallbackSuccess);
            Global.Messenger.AddListener(DgMsgID.GUEST_BIND_OK, OnGuestBindOK);
            return true;
        }

        public override void Finalized()
        {
            base.Finalized();
            Global.Messenger.RemoveListener<protocol.VipInfo>(DgMsgID.VIP_INFO, OnVipInfo);
            Global.Messenger.RemoveListener<AntiAddictionServices.JsonThirdAccountSDKInfo>(DgMsgID.THIRD_ACCOUNT_SDK_INFO, OnThirdAccountSDKInfoCallback);
            Global.Messenger.RemoveListener<string>(GMsgID.GAME_PAY_CALLBACK_SUCCESS, OnPayCallbackSuccess);
            Global.Messenger.RemoveListener(DgMsgID.GUEST_BIND_OK, OnGuestBindOK);
        }

        /// <summary>
        /// Timers run only for a logged-in minor or guest. A guest counts only when the
        /// IsGuestLimit switch is on.
        /// </summary>
        private bool IsUpdateValid()
        {
            return IsLogin() && (m_isChild || IsGuest());
        }

        #region 游客登录,实名认证总开关

        /// <summary>
        /// 开启实名认证
        /// </summary>
        /// <returns></returns>
        public bool IsOpenRealNameAuth()
        {
            if (!m_isOpenRealNameAuthGlobal)
                return false;
            return m_isOpenRealNameAuth;
        }
        #endregion

        /// <summary>
        /// 开启游客入口
        /// </summary>
        /// <returns></returns>
        public bool OpenAntiAddictionGuestEntrance()
        {
            return m_isOpenGuestEntrance;
        }

        /// <summary>
        /// 是否是游客
        /// </summary>
        /// <returns></returns>
        public bool IsGuest()
        {
            // Both the account flag and the IsGuestLimit hot setting must be true. With the
            // setting off, a guest is handled like a normal player by every check that calls this.
            return m_isGuest && GameHotMiscManager.Instance().GetHotMiscIntValueParseBool(GameHotMiscType.IsGuestLimit);
        }

        /// <summary>
        /// 游客是否无限制支付
        /// </summary>
        /// <returns></returns>
        public bool GuestPayUnlimited()
        {
            // The meaning is inverted: this returns true when GuestUnLimitPay parses as false, so
            // a set flag means guest payments are limited.
            return !GameData.GameHotMiscManager.Instance().GetHotMiscIntValueParseBool(GameData.GameHotMiscType.GuestUnLimitPay);
        }

        /// <summary>
        /// 未成年人是否无限制支付
        /// </summary>
        /// <returns></returns>
        public bool ChildPayUnlimited()
        {
            // Same inversion as GuestPayUnlimited, using the ChildUnLimitPay setting.
            return !GameData.GameHotMiscManager.Instance().GetHotMiscIntValueParseBool(GameData.GameHotMiscType.ChildUnLimitPay);
        }

        /// <summary>
        /// 是否在大厅中
        /// </summary>
        /// <returns></returns>
        public bool IsInLobby()
        {
            return JalreRia.WorldManager.Instance().IsInLobby();
        }

        /// <summary>
        /// 心跳请求协议验证
        /// </summary>
        /// <returns></returns>
        public bool SendHeartBeatValid()
        {
            // A negative remaining time turns the heartbeat off; CheckOnlieTime also skips in that
            // case.
            return m_timeRemainToday >= 0 && (m_isChild || IsGuest());
        }

        /// <summary>
        /// IsOldServer returns false, so the full branch always runs. It stores the minor flag,
        /// remaining seconds and lifetime pay total, then resets the caution lead time to 600
        /// seconds. Only local logins read the guest flag from the account record; third-party
        /// logins get it from OnThirdAccountSDKInfoCallback. A heartbeat goes out at once if
        /// SendHeartBeatValid allows it.
        /// </summary>
        public void OnC2SLoginResponse(protocol.C2SLoginResponse response)
        {
            if (response == null)
            {
                return;
            }

            if (IsOldServer())
            {
                m_isChild = false;
                m_isGuest = false;
            }
            else
            {
                m_isChild = response.is_child;
                m_timeRemainToday = response.today_left_sec;
                m_payTotal = response.account_total_pay;
                m_isLogin = true;
                m_onlineTimeCautionTimeStamp = m_defaultCautionTime;
                if(!JalreRia.HttpServer.thirdPlatformLogin)
                {
                    GameModel.AccountInfo account = playerData.GetCurAccountInfo();
                    if(account != null)
                    {
                        m_isGuest = account.IsGuest;
                    }
                }

                SendHeartBeat();
            }
        }

        /// <summary>
        /// 游客绑定成功
        /// </summary>
        private void OnGuestBindOK()
        {
            // After binding, guest limits on play time and payment stop applying.
            m_isGuest = false;
        }

        private void OnPayCallbackSuccess(string result)
        {
            // Only a confirmed payment adds to the session sum that CheckPay counts toward the
            // total limit. The price comes from the cache that CheckPay fills.
            m_curLoginPaySum += m_payPriceCache;
            m_payPriceCache = 0;
        }
        
        private void OnThirdAccountSDKInfoCallback(AntiAddictionServices.JsonThirdAccountSDKInfo jsonInfo)
        {
            if (jsonInfo.data != null)
            {
                // A guest value of 1 means guest; any other value clears the flag.
                m_isGuest = jsonInfo.data.guest == 1;
            }
            else
            {
                Debug.LogError("Error : JsonThirdAccountSDKInfo  data is Null !");
            }
        }

        public void OnVipInfo(protocol.VipInfo vipInfo)
        {
            if (vipInfo == null)
            {
                return;
            }
            // A single-payment limit of 0 makes CheckPay show the forbid tip instead of a limit
            // amount.
            m_payAmmountLimitOnce = vipInfo.max_single_pay;
            m_payAmmountLimitTotal = vipInfo.max_total_pay;
        }

        public void GetAntiAddictionConfig()
        {
            AntiAddictionServices.AntiAddictionGetConfig sender = new AntiAddictionServices.AntiAddictionGetConfig();
            sender.AddCallback(OnGetAntiAddictionConfig);
            // A base package with no channel id uses the default "000000" before the config
            // request is sent. The answer arrives in OnGetAntiAddictionConfig.
            if (GameConfig.bIsBasePackage && string.IsNullOrEmpty(GameConfig.channelId))
            {
                GameConfig.channelId = "000000";
            }
            sender.Send(GameConfig.channelId);
        }

        private void OnGetAntiAddictionConfig(AntiAddictionServices.JsonAntiAddictionConfigInfo info)
        {
            // On failure the previous switches and interval are kept. Each field is parsed with
            // int.Parse, so a non-numeric string throws. The interval is compared with seconds
            // added up from Time.deltaTime.
            if (info.IsSuccess())
            {
                m_isOpenGuestEntrance = int.Parse(info.data.guest_pattern) == 1;
                m_isOpenRealNameAuth = int.Parse(info.data.popup_switch) == 1;
                m_isOpenRealNameAuthGlobal = int.Parse(info.data.main_switch) == 1;
                m_sendHeartBeatInterval = int.Parse(info.data.online_interval);
            }
        }

        public bool IsLogin()
        {
            return m_isLogin;
        }

        /// <summary>
        /// 获取账户信息
        /// </summary>
        /// <param name="uid"></param>
        /// <returns></returns>
        public GameModel.AccountInfo GetIxvovelAccount(string uid)
        {
            return playerData.GetAccountInfo(uid);
        }

        /// <summary>
        /// 获取未成年限制时间
        /// </summary>
        /// <returns></returns>
        public long GetChildLimitTime()
        {
            // The config is expected as two parts split by ';', and the second part is parsed into
            // the cutoff timestamp. When the config is empty or has another number of parts, the
            // result stays 0 and the config is read again on the next call.
            if (m_childLimitTimeStamp == 0)
            {
                string strConfig = GameHotMiscManager.Instance().GetHotMiscStringValue(GameHotMiscType.CHILD_OFFLINE_INTERVAL);
                if (!string.IsNullOrEmpty(strConfig))
                {
                    string[] datas = strConfig.Split(';');
                    if (datas.Length == 2)
                    {
                        string strTimeStamp = datas[1];
                        m_childLimitTimeStamp = TimeUtil.ParseServerConfigTimeStr(strTimeStamp);
                    }
                }
            }

            return m_childLimitTimeStamp;
        }

        /// <summary>
        /// 设置账号已实名
        /// </summary>
        /// <param name="uid"></param>
        public void SetAccountRealNameDone(string uid)
        {
            // A state of 1 marks the account as real-name verified.
            SetAccountRealNameState(uid, 1);
        }

        /// <summary>
        /// Does nothing if no account matches the uid.
        /// </summary>
        public void SetAccountRealNameState(string uid, int isRealName)
        {
            GameModel.AccountInfo account = playerData.GetAccountInfo(uid);
            if (account != null)
            {
                account.isRealname = isRealName;
            }
        }

        /// <summary>
        /// m_onlineTimeStopWatch is never reset here, so it counts all seconds since login or the
        /// last Clear. For example, with the default interval of 100, the heartbeat fires on the
        /// first frame after 100 seconds and its timer restarts at 0.
        /// </summary>
        public void Update()
        {
            if (!IsUpdateValid())
            {
                return;
            }

            m_deltaTime = UnityEngine.Time.deltaTime;
            m_onlineTimeStopWatch += m_deltaTime;
            m_stopWatchHeartBeat += m_deltaTime;
            m_onlineTimeTemp += m_deltaTime;
            
            if (m_stopWatchHeartBeat > m_sendHeartBeatInterval)
            {
                m_stopWatchHeartBeat = 0f;
                SendHeartBeat();
            }

            // && binds tighter than ||, so a pending lobby kick rechecks every second and
            // otherwise the check runs every 10 seconds.
            if (m_waitToLobbyKick && m_onlineTimeTemp > 1f || m_onlineTimeTemp > m_checkInterval)
            {
                m_onlineTimeTemp = 0f;
                Check();
            }
        }

        public void PayPriceCache(float price)
        {
            m_payPriceCache = price;
        }

        /// <summary>
        /// Guest rules are checked first, so a guest who is also a minor only goes through the
        /// guest branch. Accounts that are neither always pass. For example, with a single limit of
        /// 50, a total limit of 200, a lifetime pay of 120 and a session sum of 30: a price of 60
        /// fails the single limit, while 40 passes, because 40 + 150 = 190 is within 200. The price
        /// is cached even when the purchase is refused.
        /// </summary>
        public bool CheckPay(float price)
        {
            PayPriceCache(price);
            if (IsGuest()) //先检测游客
            {
                if (GuestPayUnlimited())
                {
                    return true;
                }
                else
                {
                    OpenGuestBind(DataExtension.GetLanguage("AntiAddictionGuestPayTip"));
                    return false;
                }
            }
            else if (m_isChild)
            {
                if (ChildPayUnlimited())
                {
                    return true;
                }

                bool outPriceOnce = price > m_payAmmountLimitOnce;
                // The total check adds the lifetime pay total from login to payments confirmed
                // during this session.
                bool outPriceTotal = (price + (m_payTotal + m_curLoginPaySum)) > m_payAmmountLimitTotal;
                if (outPriceOnce || outPriceTotal)
                {
                    string tip = "";
                    if (outPriceOnce)
                    {
                        if(m_payAmmountLimitOnce == 0) {
                            tip = DataExtension.GetLanguage("AntiAddictionPayForbid");
                        }
                        else
                        {
                            tip = string.Format(DataExtension.GetLanguage("AntiAddictionPayLimitOnece"), m_payAmmountLimitOnce);
                        }
                    }
                    else if (outPriceTotal)
                    {
                        tip = string.Format(DataExtension.GetLanguage("AntiAddictionPayLimitMonth"), m_payAmmountLimitTotal);
                    }
                    
                    if (!string.IsNullOrEmpty(tip))
                    {
                        OpenCaution(tip);
                    }
                    return false;
                }
                else
                {
                    return true;
                }
            }
            return true;
        }

        public void SendHeartBeat()
        {
            if (!IsLogin() || !SendHeartBeatValid())
            {
                return;
            }

            // One heartbeat API object is created and reused for every later heartbeat.
            if (m_heartBeatAPI == null)
            {
                m_heartBeatAPI = new AntiAddictionServices.AntiAddictionHeartBeatAPI();
            }
            m_heartBeatAPI.Send(JalreRia.HttpServer.LoginUID, JalreRia.HttpServer.thirdPlatformLogin, GameConfig.strTDID, GameConfig.channelId);
        }

        public void Check()
        {
            // The daily cutoff applies only to minors who are not counted as guests. The
            // online-time check runs for everyone who passes the Update gate.
            if (m_isChild && !IsGuest())
            {
                CheckChildLimitTime();
            }
            CheckOnlieTime();
        }

        private void CheckOnlieTime()
        {
            if (m_timeRemainToday < 0)
            {
                return;
            }

            // Both values are in seconds since login. For example, with 3600 seconds remaining and
            // a 600-second lead, the caution shows once the stopwatch reaches 3000 and the kick
            // starts after 3600.
            if (m_onlineTimeStopWatch > m_timeRemainToday) //如果客户端时间超时
            {
                DoKick(DataExtension.GetLanguage("AntiAddictionChildKickTip"));
            }
            else if (m_timeRemainToday - m_onlineTimeStopWatch <= m_onlineTimeCautionTimeStamp) //如果客户端时间快到时间提示请求
            {
                m_onlineTimeCautionTimeStamp = 0; //屏蔽请求时间
                
                string tip = IsGuest() ? DataExtension.GetLanguage("AntiAddictionGuestTimeCaution") : DataExtension.GetLanguage("AntiAddictionChildTimeCaution");
                ShowOnlineTimeCaution(tip);
            }
        }

        private void CheckChildLimitTime()
        {
            m_childLimitTimeStamp = GetChildLimitTime();
            // A cutoff of 0 means no cutoff is configured, so the check is skipped.
            if (m_childLimitTimeStamp != 0)
            {
                //处理23:00-01:00的限制
                if (TimeUtil.TimeStamp > m_childLimitTimeStamp)
                {
                    DoKick(DataExtension.GetLanguage("AntiAddictionChildLimitKickTip"));
                }
                else if (!m_isShowchildLimitCaution && TimeUtil.TimeStamp > m_childLimitTimeStamp - m_onlineTimeCautionTimeStamp)
                {
                    m_isShowchildLimitCaution = true;
                    ShowOnlineTimeCaution(DataExtension.GetLanguage("AntiAddictionChildLimitKickCaution"));
                }
            }
        }

        private void ShowOnlineTimeCaution(string msg)
        {
            // The dialog opens only in the lobby, and guests get the bind panel. Elsewhere the
            // message is broadcast as ANTIADDICT_DOKICK for another listener to handle.
            if (IsInLobby())
            {
                if (IsGuest())
                {
                    OpenGuestBind(msg);
                }
                else
                {
                    OpenCaution(msg);
                }
            }
            else
            {
                Global.Messenger.Broadcast(DgMsgID.ANTIADDICT_DOKICK, msg);
            }
        }

        private void OpenCaution(string desc, Callback okAction = null)
        {
            Global.Messenger.Broadcast<string, object>(DgMsgID.UI_OPEN, "UE_Common_tipsDialogCtrl", new object[]
            {
                TipsDialogType.TipsDialogType_TipsWords, new TipsDialogUIData(desc, okAction, null)
            });
        }

        private void OpenGuestBind(string desc)
        {
            // Third-party logins never get the guest bind panel.
            if(JalreRia.HttpServer.thirdPlatformLogin)
            {
                return;
            }

            UIAntiAddictionArgs uiParam = new UIAntiAddictionArgs();
            uiParam.uiType = eUIAddictionPanelType.GuestBindTip;
            uiParam.desc = desc;
            Global.Messenger.Broadcast<string, object>(DgMsgID.UI_OPEN, "UIAntiAddictionCtrl", uiParam);
        }

        private void OpenRealName()
        {
            // Third-party logins ask the SDK through an antiAddictionQuery with option "1". Local
            // logins open the real-name panel.
            if(JalreRia.HttpServer.thirdPlatformLogin)
            {
                JalreRia.SDKExtParam sdkParam = new JalreRia.SDKExtParam();
                sdkParam.Add("option", "1");
                Global.Messenger.Broadcast<string, object>(GMsgID.SDK_JUSDKQUERY, "antiAddictionQuery", sdkParam.paramDict);
            }
            else
            {
                UIAntiAddictionArgs uiParam = new UIAntiAddictionArgs();
                uiParam.uiType = eUIAddictionPanelType.RealName;
                Global.Messenger.Broadcast<string, object>(DgMsgID.UI_OPEN, "UIAntiAddictionCtrl", uiParam);
            }
        }

        /// <summary>
        /// The tip is cached for KickMyself once the server confirms. Outside the lobby only the
        /// flag is set; Update then runs Check every second, and it calls DoKick again until the
        /// player is in the lobby.
        /// </summary>
        public void DoKick(string tip)
        {
            m_kickTipCache = tip;
            if (IsInLobby())
            {
                m_waitToLobbyKick = false;
                SendAntiAddictionOfflineRequest();
            }
            else
            {
                m_waitToLobbyKick = true;
            }
        }

        /// <summary>
        /// 发送踢人
        /// </summary>
        public void SendAntiAddictionOfflineRequest()
        {
            AntiAddictionServices._C2SAntiAddictionOfflineRequest C2SAntiAddictionOfflineRequest = new AntiAddictionServices._C2SAntiAddictionOfflineRequest();
            C2SAntiAddictionOfflineRequest.SetCustomCallback(OnC2SAntiAddictionOfflineResponse);
            C2SAntiAddictionOfflineRequest.Send();
        }

        private void OnC2SAntiAddictionOfflineResponse(ProtoBuf.IExtensible requestParam, ProtoBuf.IExtensible responseParam)
        {
            protocol.C2SAntiAddictionOfflineResponse packet = responseParam as protocol.C2SAntiAddictionOfflineResponse;
            // If the response is missing or the result is false, nothing happens here and a later
            // Check tries again.
            if (packet != null && packet.result)
            {
                SendHeartBeat();
                KickMyself(m_kickTipCache);
            }
        }

        private void KickMyself(string msg)
        {
            bool isGuest = IsGuest();
            System.Action okAction = null;
            // The callback sent with ANTIADDICT_DOKICK_OK runs after the kick: guests get the bind
            // panel with the guest kick tip, and others get the cached tip in a dialog.
            if (isGuest)
            {
                okAction = () => OpenGuestBind(DataExtension.GetLanguage("AntiAddictionGuestKickTip"));
            }
            else
            {
                okAction = () => OpenCaution(msg);
            }

            Global.Messenger.Broadcast(DgMsgID.ANTIADDICT_DOKICK_OK, okAction);
            Global.Messenger.Broadcast(DgMsgID.CLIENT_KICK);
            m_waitToLobbyKick = false;
        }

        public void OnServerLoginError(int errorCode, string errorMsg)
        {
            // Only these two login errors are handled; every other code is ignored.
            if (errorCode == (int)LoginHallError.LHE_IDENTIFICATION_NEED)
            {
                OpenRealName();
            }
            else if (errorCode == (int)LoginHallError.LHE_GUEST_PAY_LIMIT)
            {
                OpenGuestBind(DataExtension.GetLanguage("AntiAddictionGuestKickTip"));
            }
        }

        /// <summary>
        /// Returns 0 when no pay info exists for the id.
        /// </summary>
        private float GetPayPrice(int payID)
        {
            VIPPayDataInfo payInfo = vipData.GetVIPPayInfo(payID);
            if (payInfo != null)
            {
                return payInfo.m_nPrice;
            }

            return 0;
        }

        private bool IsOldServer()
        {
            return false;
        }

        public bool isShowDebugLog = false;
        /// <summary>
        /// Heartbeat interval in seconds; the config's online_interval overwrites it.
        /// </summary>
        private int m_sendHeartBeatInterval = 100;
        private float m_onlineTimeStopWatch = 0f; 
        private float m_onlineTimeTemp = 0f; 
        private float m_stopWatchHeartBeat = 0f;
        /// <summary>
        /// Seconds between Check calls when no kick is pending.
        /// </summary>
        readonly int m_checkInterval = 10;
        readonly int m_defaultCautionTime = 600; //默认离线警告时间, 秒
        private PlayerModel m_playerData = null;
        NoticeData _noticeData = null;
        private VIPData _vipData = null;
        /// <summary>
        /// Fetched from ModelLayer on first use and cached. noticeData and playerData below work
        /// the same way.
        /// </summary>
        private VIPData vipData
        {
            get
            {
                if (_vipData == null)
                {
                    _vipData = ModelLayer.Instance.vipData;
                }
                return _vipData;
            }
        }

        private static AntiAddictionModel _instance;

        #region Model
        NoticeData noticeData
        {
            get
            {
                if (_noticeData == null)
                {
                    _noticeData = ModelLayer.Instance.noticeData;
                }
                return _noticeData;
            }
        }
        PlayerModel playerData
        {
            get
            {
                if (m_playerData == null)
                {
                    m_playerData = ModelLayer.Instance.playerModel;
                }
                return m_playerData;
            }
        }
        #endregion
    }

    
}
