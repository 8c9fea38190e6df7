/*
 * Runs the lobby's normal state. It shows the main UI while a stage camera animation plays and
 * hides it when that ends, and it opens the player initialisation UI when the player has no guid.
 * It also reacts to global messages for social connection and the first month-card display.
 * Listeners added in OnStateInit are removed in OnStateDestroy, so the two lists must stay paired.
 * The model accessors read ModelLayer.Instance on each access rather than caching a value.
 */
using GameData;
using GameModel;
using Global;
using MiviRex;
using System;

namespace JalreRia
{
    public class monthCardData
    {
        public int decription = 0; //描述（1.贵族返场 2.贵族回归 3.贵族复购 ）
        public Delegate callback = null;  //点击领取按钮或者关闭时的回调函数。
    }

    class LobbyCopyState_Normal : CopyState_Normal
    {
        /// <summary>
        /// The length in days of each window in CheckSevenDaysGetReward: days 1 to 7 and days 8 to
        /// 14.
        /// </summary>
        private const int limitDay = 7;
        public LobbyCopyState_Normal(int stateid, State parent) : base(stateid, parent) { }

        public LobbyCopyState_Normal(int stateid, State parent, CopyStateCtrl baseCtrl) : base(stateid, parent, baseCtrl) { }

        /// <summary>
        /// Stage messages go through this state's own message registration, while the three global
        /// listeners go through Messenger and need explicit removal.
        /// </summary>
        protected override void OnStateInit()
        {
            RegisterMsg((int)StageLayerMsgID.EnSCState_StartCameraAnimation, ShowMainUI);
            RegisterMsg((int)StageLayerMsgID.EnSCState_StopCameraAnimation, HideMainUI);
            Messenger.AddListener((System.Enum)DgMsgID.DmiConnectSocTrueNtf, OnConnectSocialSuc);
            Messenger.AddListener((System.Enum)DgMsgID.DmiChangePalyerNameSuccess, OnChangePalyerNameSuccess);
            Messenger.AddListener((System.Enum)DgMsgID.DmiFirstShowMonthCard, OnCheckMonthCardGet);
        }

        protected override void OnStateDestroy()
        {
            base.OnStateDestroy();
            // Each removal names the same message id and handler as its matching AddListener call
            // in OnStateInit.
            Messenger.RemoveListener((System.Enum)DgMsgID.DmiConnectSocTrueNtf, OnConnectSocialSuc);
            Messenger.RemoveListener((System.Enum)DgMsgID.DmiChangePalyerNameSuccess, OnChangePalyerNameSuccess);
            Messenger.RemoveListener((System.Enum)DgMsgID.DmiFirstShowMonthCard, OnCheckMonthCardGet);
        }

        void OnConnectSocialSuc()
        {
            ProcessGetScore();
        }

        /// <summary>
        /// Shows the main UI, hides the circle UI and switches the team manager out of remote mode,
        /// in that order.
        /// </summary>
        private void InitForceSyncState()
        {
            Messenger.Broadcast<bool>((System.Enum)DgMsgID.DmiShowUIMain, true);
            Messenger.Broadcast<string>((System.Enum)DgMsgID.DmiHideUI, "UICircleCtrl");
            WorldManager.ms_TeamMgr.SetRemote(false);
        }

        protected override void OnStateBegin(object[] parameter)
        {
            // The guid stays empty when playerModel is null or returns no guid string, and either
            // case opens the player initialisation UI.
            string strGuid = "";
            PlayerModel pm = ModelLayer.Instance.playerModel;
            if (pm != null)
            {
                strGuid = pm.GetPlayerAttrString(PlayerAttrID.PLAYERATTR_INT64_GUID);
            }

            if (strGuid == "")
            {
                Messenger.Broadcast<string>((System.Enum)DgMsgID.DmiShowUI, "UIInitPlayerCtrl");
            }
        }

        /// <summary>
        /// Opens the recharge event panel with parameter 4001 only when VIP data exists, month-card
        /// times remain and the reward has not been received; otherwise nothing happens.
        /// </summary>
        void OnCheckMonthCardGet()
        {
            //月卡逻辑
            if (vipData != null
                && vipData.monthCardLeftTimes > 0
                && vipData.monthCardRewardReceived == false)
            {
                Messenger.Broadcast<string, object>((System.Enum)DgMsgID.DmiShowUIWithParam, "UIRechargeEventPanelCtrl", 4001);
                return;
            }
        }

        /// <summary>
        /// Shows the half-month recharge event panel once, while the account is within its first
        /// fourteen calendar days and the early-days flag is still set. It returns early when the
        /// early-days system is closed.
        /// </summary>
        void CheckSevenDaysGetReward()
        {
            //首先check 7日登陆奖励系统是否开启
            if (!SysOpenModel.IsSystemOpen((int)GameData.SystemOpenMarks.SOM_EarlyDaysEvent))
                return;

            DateTime playerCreateTime = GameData.TimeUtil.ConvertIntDateTime(playerData.GetPlayerAttrInt64(PlayerAttrID.PLAYERATTR_INT64_CREATETIME));
            // Counting starts at midnight of the creation day, so days follow the calendar rather
            // than 24-hour spans from the moment of creation.
            DateTime createBeginTime = new DateTime(playerCreateTime.Year, playerCreateTime.Month, playerCreateTime.Day, 0, 0, 0);
            long lNowtimestamp = GameData.TimeUtil.TimeStamp;
            DateTime nowTime = GameData.TimeUtil.ConvertIntDateTime(lNowtimestamp);
            TimeSpan tsDat = nowTime.Subtract(createBeginTime);
            GameData.DataTimeObj dataObj = GameData.TimeUtil.GetDataTime((int)tsDat.TotalSeconds);
            long lDay = -1;
            // A negative span, meaning the current time is before the creation day, gives -1; the
            // increment turns that into 0, so no panel is shown.
            if (tsDat.TotalSeconds < 0)
            {
                lDay = -1;
            }
            else
            {
                lDay = dataObj.Day;
            }
            // The increment makes the creation day day 1: a dataObj.Day of 0 gives 1, and a Day of
            // 13 gives 14, the last day in range.
            lDay++;
            ActivityTabDisplayData activityTabDisplayData = ModelLayer.Instance.activityTabDisplayData;
            // Both windows broadcast the same panel. Clearing the flag after broadcasting keeps
            // the panel from opening again until the flag is set back.
            if (lDay > 0 && lDay <= limitDay)
            {
                if (earlyRewardData.bFirstShowEarlyDaysRewarsPanel)
                {
                    Messenger.Broadcast<string, object>((System.Enum)DgMsgID.DmiShowUIWithParam, "UIRechargeEventPanelCtrl", activityTabDisplayData.GetRechargeEventActID(GameModel.RechargeEventType.HalfMonth));
                    earlyRewardData.bFirstShowEarlyDaysRewarsPanel = false;
                }
            }
            else if (lDay > limitDay && lDay <= limitDay * 2)
            {
                if (earlyRewardData.bFirstShowEarlyDaysRewarsPanel)
                {
                    Messenger.Broadcast<string, object>((System.Enum)DgMsgID.DmiShowUIWithParam, "UIRechargeEventPanelCtrl", activityTabDisplayData.GetRechargeEventActID(GameModel.RechargeEventType.HalfMonth));
                    earlyRewardData.bFirstShowEarlyDaysRewarsPanel = false;
                }
            }
        }

        void OnChangePalyerNameSuccess()
        {
        }

        /// <summary>
        /// Reached through OnConnectSocialSuc when the social connection succeeds.
        /// </summary>
        void ProcessGetScore()
        {
            //设置sdk的分享信息
            Messenger.Broadcast((System.Enum)DgMsgID.DmiSetSDKCallBackInfo);
        }

        public PvmModel pvmModel
        {
            get
            {
                return ModelLayer.Instance.pvmModel;
            }
        }

        public ActCopyModel actCopyModel
        {
            get
            {
                return ModelLayer.Instance.actCopyModel;
            }
        }

        /// <summary>
        /// Registered for the camera-animation start message, so the scene camera and main UI
        /// controls appear while the animation runs.
        /// </summary>
        public void ShowMainUI()
        {
            //设置美术相机为true
            Messenger.Broadcast((System.Enum)DgMsgID.DmiShowSceneCamera);

            Messenger.Broadcast<string>((System.Enum)DgMsgID.DmiShowUI, "UE_ugui_main_MoveTipCtrl");
            Messenger.Broadcast<string>((System.Enum)DgMsgID.DmiShowUI, "UE_ugui_mainCtrl");
        }

        public void HideMainUI()
        {
            Messenger.Broadcast<string>((System.Enum)DgMsgID.DmiHideUI, "UE_ugui_mainCtrl");
        }

        protected override void OnUpdate()
        {
        }

        /// <summary>
        /// Hides the invite button when leaving this state.
        /// </summary>
        protected override void OnStateEnd()
        {
            Messenger.Broadcast<string>((System.Enum)DgMsgID.DmiHideUI, "UInviteBtnCtrl");
        }

        /// <summary>
        /// Each getter reads ModelLayer.Instance at call time, so it follows whichever model
        /// instance is current.
        /// </summary>
        protected MatchModuleModel matchData
        {
            get
            {
                return GameModel.ModelLayer.Instance.matchModuleModel;
            }
        }

        protected PlayerModel playerData
        {
            get
            {
                return ModelLayer.Instance.playerModel;
            }
        }

        protected VIPData vipData
        {
            get
            {
                return GameModel.ModelLayer.Instance.vipData;
            }
        }

        protected SignData signData
        {
            get
            {
                return GameModel.ModelLayer.Instance.signData;
            }
        }

        protected GameModel.PkModuleModel pkData
        {
            get
            {
                return GameModel.ModelLayer.Instance.pkModuleModel;
            }
        }

        CharacterEntity GetCurHero()
        {
            CharacterEntity curEntity = WorldManager.Instance().GetCurHero();
            return curEntity;
        }

        public LoginRewardData loginRewardData
        {
            get
            {
                return GameModel.ModelLayer.Instance.loginRewardData;
            }
        }

        EarlyDaysRewardData earlyRewardData
        {
            get
            {
                return GameModel.ModelLayer.Instance.earlyDaysRewardData;
            }
        }

        public GameModel.SystemOpenModel SysOpenModel
        {
            get
            {
                return GameModel.ModelLayer.Instance.systemOpenModel;
            }
        }
    }
}
