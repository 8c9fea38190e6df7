/*
 * Base class for one UI view, holding its GameObject, controller, owning UISystem and load and
 * creation flags. A controller attaches itself with SetCtrl and the built object with SetObjUI.
 * LoadNeedRes marks resources ready and tells the controller, and Create makes a timer and then
 * runs the OnCreate hook. Show and Hide toggle the object, record the change with the UISystem
 * under strCtrl and send add or remove battle-listener messages. DoDestory tears the view down
 * through OnDestroy and then drops its timer. The child lookup helpers use the transform stored by
 * SetObjUI.
 */
using Fm.CustomObject;
using LS;
using UnityEngine;
using UnityEngine.UI;
using UE;
using BattleLogic;
using Framework;

namespace JalreRia
{
    public class UIBase : IMsgPipe
    {
        /// <summary>
        /// Key under which Show and Hide record this view with the UISystem; when empty,
        /// CheckDelayHide sends nothing.
        /// </summary>
        public string strCtrl = "";
        /// <summary>
        /// Name of the last button passed to PlayToggleButtonSound, used to spot repeated presses
        /// of the same button.
        /// </summary>
        private string LastToggleButton = null;
        /// <summary>
        /// Decides whether Show plays the dialog sound (Dialog) and whether battle-listener
        /// messages go out (PopUp, Standard, ExHigh only).
        /// </summary>
        protected eUIImpower _impower = eUIImpower.Default;
        public string strAssetID = "";
        public string strName = "";
        public bool bEffect = true;

        public bool IsShow = false;
        public UIController m_ctrl;

        /// <summary>
        /// Taken from UISystem.m_sys by Show or Hide when unset, and cleared again by OnDestroy.
        /// </summary>
        protected UISystem m_system;
        protected int m_nUIIndex;

        public GameObject m_objUI;
        protected Transform m_uiTrans;

        public bool m_bLoadResOK = false;
        public bool m_bCreatFinish = false;

        public object dataObj;

        public UITimerNew uiTimer;

        /// <summary>
        /// When set, connect-count changes are passed up to this parent instead of going to m_ctrl.
        /// </summary>
        protected UIBase parent = null;

        private bool bUsePool = false;

        public virtual eUIImpower impower
        {
            get
            {
                return _impower;
            }
            set
            {
                _impower = value;
            }
        }

        public bool UsePool
        {
            get
            {
                return bUsePool;
            }
            set
            {
                bUsePool = value;
            }
        }

        public UIBase GetParent()
        {
            return parent;
        }

        public virtual void SetCtrl(UIController ctrl)
        {
            m_ctrl = ctrl;
        }

        public virtual void SetObjUI(GameObject objUI)
        {
            if (objUI != null)
            {
                m_objUI = objUI;
                m_uiTrans = m_objUI.transform;
            }
            else
                UnityEngine.Debug.LogError("SetObjUI objUI == null");
        }

        public GameObject GetUIObj()
        {
            return m_objUI;
        }

        public int GetUIIndex()
        {
            return m_nUIIndex;
        }

        public void SetUIIndex(int nUIIndex)
        {
            m_nUIIndex = nUIIndex;
        }

        /// <summary>
        /// 载入创建UI所必须要的资源
        /// </summary>
        public virtual void LoadNeedRes(UIController ctrl)
        {
            // The base class needs no resources, so it reports success at once, and only to the
            // controller stored by SetCtrl; call SetCtrl first or the controller never learns of
            // the load.
            m_bLoadResOK = true;
            if (m_ctrl != null)
            {
                m_ctrl.SetLoadedOK(true);
            }
        }

        public virtual void UnLoadNeedRes()
        {

        }

        /// <summary>
        /// 需要获取ResBundle百分比之后的一些UI资源完成的处理
        /// </summary>
        public virtual void ResBundleFinishedPrepare(object arg = null)
        {
            // Only stores the argument; subclasses override this to prepare their data.
            dataObj = arg;
        }
		
		/// <summary>
        /// 需要获取ResBundle百分比之后的一些UI资源完成的处理
        /// </summary>
        protected virtual void ResBundleFinished()
        {
        }
        
        /// <summary>
        /// 需要获取ResBundle百分比之后的一些UI资源完成的处理
        /// </summary>
        public void DoResBundleFinished()
        {
            ResBundleFinished();
        }

        /// <summary>
        /// 正在创建的UISystem计数加1
        /// </summary>
        public void AddConnectCount()
        {
            // Walks up the parent chain so only the top view's controller counts; with no parent
            // and no controller the call does nothing.
            if (parent != null)
                parent.AddConnectCount();
            else if (m_ctrl != null)
                m_ctrl.AddConnectCount(false);
        }

        /// <summary>
        /// 正在创建的UISystem计数减1
        /// </summary>
        public void SubtractConnectCount()
        {
            if (parent != null)
                parent.SubtractConnectCount();
            else if (m_ctrl != null)
                m_ctrl.SubtractConnectCount();
        }

        /// <summary>
        /// 创建UI实体
        /// </summary>
        public virtual bool Create()
        {
            // The timer is created before OnCreate so that overrides can already schedule on it.
            uiTimer = new UITimerNew();

            if (!OnCreate())
            {
                return false;
            }
            return true;
        }

        protected virtual bool OnCreate()
        {
            // Overrides that skip this base call leave m_bCreatFinish false.
            m_bCreatFinish = true;

            return true;
        }

        /// <summary>
        /// 注册UI发给Battle的消息
        /// </summary>
        public virtual void RegisterViewMsg()
        {

        }

        public virtual void Show(object arg = null)
        {
            // The sound and the dataObj assignment come before the null-object check, so both
            // still happen when no UI object exists.
            if (_impower == eUIImpower.Dialog)
            {
                PlayXiaoWindowsSound();
            }

            dataObj = arg;

            if (m_objUI == null) return;

            // Any pending delayed hide is sent before the view is marked shown.
            CheckDelayHide();

            IsShow = true;

            if (!m_objUI.activeSelf) m_objUI.SetActive(true);

            Global.Messenger.Broadcast<string>(DgMsgID.refreshNewerGuidePointer, "UIItemSmallTipCtrl");
            
            AddRemoveListenerToBattle(true);

            // Recording the show and refreshing touch handling happen after the object is
            // activated.
            if (m_system == null)
                m_system = UISystem.m_sys;
            m_system.RecoredShow(strCtrl);
            m_system.OnRefreshTouch();
        }

        public virtual void OnViewEnter()
        {

        }

        /// <summary>
        /// Sends delayHide for this view and clears the controller's pending flag, so a later Show
        /// or Hide does not send it again.
        /// </summary>
        void CheckDelayHide()
        {
            //猛将卡面会导致 UICircleCtrl View 创建，但不调用Hide-》EndHide；
            //不过CheckHide和CheckShow对UICircleCtrl来说是多余调用，返回即可
            if (m_ctrl != null && m_ctrl.NeedDelayHide() && strCtrl != "" && strCtrl != "UICircleCtrl")
            {
                Global.Messenger.Broadcast<string>(DgMsgID.delayHide, strCtrl);
                m_ctrl.SetDelayHide(false);
            }
        }

        public virtual void Hide()
        {
            // Without a UI object nothing is recorded and the timers keep running.
            if (m_objUI == null) return;

            if (m_system == null)
                m_system = UISystem.m_sys;
            m_system.RecoredHide(strCtrl);
            m_system.OnRefreshTouch();

            // Stopping timers here keeps scheduled callbacks from running while the view is
            // hidden.
            if (uiTimer != null)
                uiTimer.StopAll();

            CheckDelayHide();

            IsShow = false;

            AddRemoveListenerToBattle(false);

            if (m_objUI.activeSelf) m_objUI.SetActive(false);
        }

        public virtual void OnViewExit()
        {

        }

        /// <summary>
        /// 界面刷新
        /// </summary>
        public virtual void RefreshUI(object arg = null)
        {

        }

        public virtual void initData(object arg = null)
        {

        }

        #region 界面显示相关
        public virtual void OnShowOrHideUI(object obj)
        {

        }

        public virtual void SetLayer(GameObject obj, string strLayer, bool bChild = true)
        {
            // Converts the layer name with LayerMask.NameToLayer and reuses the integer overload.
            SetLayer(obj, LayerMask.NameToLayer(strLayer), bChild);
        }

        public virtual void SetLayer(GameObject obj, int nLayer, bool bChild = true)
        {
            if (obj == null) return;
            if (bChild)
            {
                // Passing true includes inactive children, and the result also contains obj's own
                // transform, so the root is relabelled too.
                Transform[] childT = obj.GetComponentsInChildren<Transform>(true);
                for (int i = 0; i < childT.Length; i++)
                {
                    childT[i].gameObject.layer = nLayer;
                }
            }
            else
            {
                // With bChild false only the root object changes layer.
                obj.gameObject.layer = nLayer;
            }
        }

        /// <summary>
        /// 是否在UI界面中（通过这个方法来统一管理，方便以后如果改变层时方便更改）
        /// </summary>
        public void SetUIActive(GameObject obj, bool active)
        {
            if (obj.activeSelf == active) return;
            obj.SetActive(active);
        }

        /// <summary>
        /// 主界面有按钮关联战斗界面的，在主界面打开和关闭时添加查找战斗界面中各按钮的控制
        /// </summary>
        public void AddRemoveListenerToBattle(bool add)
        {
            // Other impower values, such as Default and Dialog, send no battle-listener message in
            // either direction.
            switch (_impower)
            {
                case eUIImpower.PopUp:
                case eUIImpower.Standard:
                case eUIImpower.ExHigh:
                    if (add)
                    {
                        Global.Messenger.Broadcast(DgMsgID.addListenerToBattle, this);
                    }
                    else
                    {
                        Global.Messenger.Broadcast(DgMsgID.removeListenerToBattle, this);
                    }
                    break;
            }
        }
        #endregion

        /// <summary>
        /// Public entry point for the owner's per-frame call; subclasses override OnUpdate rather
        /// than this.
        /// </summary>
        public virtual void Update()
        {
            OnUpdate();
        }

        protected virtual void OnUpdate()
        {
        }

        protected virtual void OnLateUpdate()
        {
        }

        /// <summary>
        /// Same split as Update: the owner calls this and subclasses override OnLateUpdate.
        /// </summary>
        public void LateUpdate()
        {
            OnLateUpdate();
        }

        protected virtual void UpdateButtonLock()
        {
        }

        public virtual void UpdateWindow(object arg = null)
        {

        }

        public void SetSystem(UISystem system)
        {
            m_system = system;
        }

        protected virtual GameObject GetChild(string strPath, bool logError = true)
        {
            // Paths are relative to the view's root transform; m_uiTrans is set by SetObjUI and
            // cleared by OnDestroy, so calling this before one or after the other throws.
            var child = m_uiTrans.Find(strPath);

            if (child == null)
            {
                // Pass logError false for optional children that may legitimately be absent.
                if (logError)
                    LSLog.LogError(string.Format("Can not Find ChildPath:{0},UIAssetID:{1}", strPath, strAssetID));
                return null;
            }

            return child.gameObject;
        }

        protected virtual Transform GetTransform(string strPath, bool logError = true)
        {
            Transform child = m_uiTrans.Find(strPath);

            if (child == null)
            {
                if (logError)
                    LSLog.LogError("Can not Find ChildPath " + strPath);
                return null;
            }

            return child;
        }


        protected T GetGameObjectType<T>(string strPath, bool logError = true)
        {
            Transform child = m_uiTrans.Find(strPath);
            if (child == null)
            {
                // Only a missing child respects logError; a child found without the component
                // always logs.
                if (logError)
                    LSLog.LogError("Can not Find ChildPath " + strPath);
                return default(T);
            }
            else
            {
                T myChild = child.GetComponent<T>();
                if (myChild == null)
                {
                    LSLog.LogError("Can not find this Component");
                    return default(T);
                }
                else
                {
                    return myChild;
                }
            }
        }

        protected virtual HDLabel GetLable(string name)
        {
            // Both a missing object and a missing HDLabel are logged every time, and null is
            // returned.
            Transform targetTransform = m_uiTrans.Find(name);
            if (targetTransform != null)
            {
                HDLabel targetLabel = targetTransform.GetComponent<HDLabel>();
                if (targetLabel != null)
                {
                    return targetLabel;
                }
                else
                {
                    LSLog.LogError("HDLabel is not exist!");
                }
            }
            else
            {
                LSLog.LogError(name + " is not exist!");
            }

            return null;
        }

        /// <summary>
        ///提示框打开声音 打开提示框播放的声音 
        /// </summary>
        protected virtual void PlayTipsWindowsSound()
        {
        }

        /// <summary>
        /// 播放小按钮音效  (普通的按钮播放这个音效 先适配)
        /// </summary>
        protected void PlayXiaoTubiao(GameObject button = null)
        {
        }
      

        /// <summary>
        /// 播放面板打开默认音效 (打开中型面板播放的音效)
        /// </summary>
        protected void PlayStandardWindowsSound()
        {
        }

        /// <summary>
        ///播放小面板打开声音 多人采矿里面的砸金蛋以及登录界面选择区服等等，主界面点击按钮1级菜单播放的声音 
        /// </summary>
        protected void PlayXiaoWindowsSound()
        {
        }

        /// <summary>
        /// 播放大图像窗口打开声音 （比如登陆界面里面的创角 以及登陆界面的删除角色） 
        /// </summary>
        protected void PlayDaWindowsSound()
        {
        }

        /// <summary>
        /// 播放大按钮（toggle按钮）音效
        /// </summary>
        protected void PlayToggleButtonSound(GameObject button)
        {
            if (button == null)
                return;

            // A second press on a button with the same name returns early; only a change of button
            // updates the stored name.
            if (LastToggleButton != button.name)
            {
                LastToggleButton = button.name;
            }
            else
            {
                return;
            }

        }

        /// <summary>
        /// 播放普通按钮音效 (普通的按钮播放这个音效)
        /// </summary>
        public void PlayStandardButtonSound(GameObject button = null)
        {
        }

        /// <summary>
        /// 播放关闭音效 (关闭按钮)
        /// </summary>
        protected void PlayCloseButtonSound(GameObject button = null)
        {
        }

        /// <summary>
        ///播放领取奖励音效
        /// </summary>
        public void PlayStandardRewardSound(GameObject button = null)
        {
        }

        /// <summary>
        ///播放充值音效
        /// </summary>
        public void PlayChongZhuSound(GameObject button = null)
        {
        }

        /// <summary>
        /// 播放复用奖励音效
        /// </summary>
        public void PlayCopyrewardSound(GameObject button = null)
        {
        }

        /// <summary>
        ///播放通用提示音效
        /// </summary>
        public void PlayTipsSound(GameObject button = null)
        {
        }

        public void DoDestory()
        {
            // OnDestroy runs first, and the timer is destroyed afterwards even if OnDestroy
            // returned early for lack of a UI object.
            OnDestroy();

            if (uiTimer != null)
            {
                uiTimer.Destroy();
                uiTimer = null;
            }
        }

        public virtual void OnDestroy()
        {
            // With no UI object, m_system and parent are left as they were.
            if (m_objUI == null) return;
           
            m_uiTrans = null;
           
            m_system = null;
            // Listeners are removed before the object goes, so the battle side is told while this
            // view is still whole.
            AddRemoveListenerToBattle(false);
            // Detaching from the parent first means the old hierarchy no longer lists this object
            // during the immediate destroy.
            m_objUI.transform.SetParent(null);
            if (m_objUI.activeSelf)
                m_objUI.SetActive(false);
            GameObject.DestroyImmediate(m_objUI);
            m_objUI = null;

            parent = null;
        }

        /// <summary>
        /// True only for a view that still has its object and transform and is currently shown; a
        /// hidden view is reported as invalid.
        /// </summary>
        public bool IsValid()
        {
            if (m_objUI == null)
                return false;
            if (m_uiTrans == null)
                return false;
            if (IsShow == false)
                return false;
            return true;
        }
    }
}
