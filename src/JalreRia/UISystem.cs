using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

namespace JalreRia
{
    /// <summary>
    /// The UI of the game: the root canvas, the panels by controller name, and the UI assets in
    /// use. A panel is opened, hidden and freed by name through the UI messages (the open, open
    /// with argument, close and destroy channels below) or by Open / Close / DestroyPanel. Its controller is made
    /// on first open: the class named like the panel when there is one (a UIController), else a
    /// UGUIController; its view is the class named like the panel without "Ctrl" (a UIBase),
    /// else a UGUIBase. The first use makes the system on the "UILayer/Canvas" object.
    /// </summary>
    public class UISystem : MonoBehaviour
    {
        public static UISystem m_sys = null;
        /// <summary>Parent of the battle HUD widgets (a RectTransform under the root canvas).</summary>
        public static Transform UguiHudContainer = null;
        /// <summary>UI assets still loading in the current loading pass.</summary>
        public static int CurAssetCount = 0;
        /// <summary>UI scenes (model views) still loading in the current loading pass.</summary>
        public static int CurUISceneCount = 0;

        public const string UI_ROOT_PATH = "UILayer/Canvas";
        private const string CTRL_SUFFIX = "Ctrl";

        private Canvas m_rootCanvas;
        private Transform m_rootTrans;
        private readonly Dictionary<string, UIController> m_dictCtrl = new Dictionary<string, UIController>();
        private readonly List<UIController> m_listCtrl = new List<UIController>();
        private readonly List<string> m_listShow = new List<string>();
        private readonly Dictionary<string, int> m_dictUseAtlas = new Dictionary<string, int>();
        private readonly HashSet<string> m_setPreLoad = new HashSet<string>();
        private readonly HashSet<string> m_setPreLoading = new HashSet<string>();
        private int m_nTouchDisable = 0;
        private bool m_bTouchUI = false;

        public Canvas RootCanvas
        {
            get { return m_rootCanvas; }
        }

        public Transform RootTrans
        {
            get { return m_rootTrans; }
        }

        #region 创建
        /// <summary>
        /// Makes the system once, on the UI root canvas (made when the scene has none).
        /// </summary>
        public static UISystem CreateInstance()
        {
            if (m_sys != null)
                return m_sys;

            GameObject root = GameObject.Find(UI_ROOT_PATH);
            if (root == null)
            {
                GameObject layer = GameObject.Find("UILayer");
                if (layer == null)
                {
                    layer = new GameObject("UILayer");
                    UnityEngine.Object.DontDestroyOnLoad(layer);
                }
                root = new GameObject("Canvas");
                root.transform.SetParent(layer.transform);
            }
            Canvas canvas = root.GetComponent<Canvas>();
            if (canvas == null)
                canvas = root.AddComponent<Canvas>();

            UISystem sys = root.AddComponent<UISystem>();
            sys.Init(canvas);
            return sys;
        }

        private void Init(Canvas canvas)
        {
            m_sys = this;
            m_rootCanvas = canvas;
            m_rootTrans = canvas.transform;

            Transform hud = m_rootTrans.Find("HudContainer");
            if (hud == null)
            {
                GameObject objHud = new GameObject("HudContainer");
                objHud.AddComponent<RectTransform>();
                hud = objHud.transform;
                hud.SetParent(m_rootTrans, false);
            }
            UguiHudContainer = hud;

            RegisterChannels(true);
        }

        protected virtual void OnDestroy()
        {
            RegisterChannels(false);

            for (int i = 0; i < m_listCtrl.Count; ++i)
                m_listCtrl[i].Destroy();
            m_listCtrl.Clear();
            m_dictCtrl.Clear();
            if (m_sys == this)
            {
                m_sys = null;
                UguiHudContainer = null;
            }
        }

        #region 消息
        /// <summary>Messages that open a panel by name.</summary>
        private static readonly uint[] s_arrOpen =
        {
            (uint)DgMsgID.UICTRL_OPEN, (uint)DgMsgID.UICTRL_OPEN_EX, (uint)DgMsgID.MSG_CREATE_WINDOW,
            (uint)DgMsgID.OPEN_LOADING_VIEW, (uint)DgMsgID.UI_OPEN, (uint)DgMsgID.DgMsgID_UICtrlOpen,
            (uint)DgMsgID.LS_UITOUI_Show, (uint)DgMsgID.UI_LOAD, (uint)DgMsgID.LoadWindow,
            (uint)DgMsgID.MSG_UI_SHOW, (uint)DgMsgID.MSG_UI_OPEN, (uint)DgMsgID.MSG_OPEN_SINGLE_GUI,
            (uint)DgMsgID.SHOW_PANEL, (uint)DgMsgID.DmiShowUI, (uint)DgMsgID.DGMSG_ID_LOADINGSCREEN_SHOW,
            (uint)PandoraMsg.CreateUIController, (uint)MsgType.MSG_OpenThirdView,
        };

        /// <summary>Messages that open a panel by name with an argument for its view.</summary>
        private static readonly uint[] s_arrOpenWithParam =
        {
            (uint)DgMsgID.UICTRL_OPEN_WITHPARAM, (uint)DgMsgID.UI_OPEN, (uint)DgMsgID.UI_OPEN_PARAM,
            (uint)DgMsgID.UI_OPEN_PARAMS, (uint)DgMsgID.UI_OPEN_EXCLUSIVE, (uint)DgMsgID.MSG_OPEN_GUI,
            (uint)DgMsgID.DgMsgID_AddUI, (uint)DgMsgID.DgMsgID_UICtrlOpenWithParam,
            (uint)DgMsgID.LS_UITOUI_ShowWithParam, (uint)DgMsgID.OPEN_SPECIFIED_CTRL, (uint)DgMsgID.SHOW_UI,
            (uint)DgMsgID.SHOW_UI_SECOND, (uint)DgMsgID.ShowUI, (uint)DgMsgID.UI_DISPLAY_PANEL,
            (uint)DgMsgID.uguiOpen, (uint)DgMsgID.eUI_ShowPanel, (uint)DgMsgID.DmiShowUIWithParam,
            (uint)DgMsgID.MSG_UI_OPEN, (uint)MsgType.MSG_OpenView, (uint)MsgType.MSG_ShowView,
            (uint)DgMsgID.ADD_TIPS, (uint)DgMsgID.LAYER_ATL_GLOBAL_TIPS, (uint)DgMsgID.UIMessageShow,
            (uint)DgMsgID.CLIENT_MSG_UI_SHOW_TIPS, (uint)DgMsgID.UGUI_Prompt_TipsCtrl, (uint)DgMsgID.ShowTipCtrl_ShowTipWidget,
            (uint)DgMsgID.DgMsgID_GameStatus_State,
        };

        /// <summary>Messages that hide a panel by name.</summary>
        private static readonly uint[] s_arrClose =
        {
            (uint)DgMsgID.UICTRL_CLOSE, (uint)DgMsgID.UICTRL_CLOSE_EX, (uint)DgMsgID.CLOSE_LOADING_VIEW,
            (uint)DgMsgID.UI_CLOSE, (uint)DgMsgID.DgMsgID_UICtrlClose, (uint)DgMsgID.HIDE_PANEL,
            (uint)DgMsgID.MSG_UI_CLOSE, (uint)DgMsgID.MSG_CLOSE_GUI, (uint)DgMsgID.DmiHideUI,
            (uint)DgMsgID.DGMSG_ID_LOADINGSCREEN_HIDE, (uint)DgMsgID.CLOSE_SPECIFY_WINDOW,
            (uint)DgMsgID.m_msgID_CloseUI, (uint)PandoraMsg.HideUIController,
            (uint)MsgType.MSG_CloseThirdView, (uint)MsgType.MSG_CloseView, (uint)MsgType.MSG_HideView,
        };

        /// <summary>Messages that close a panel and free it.</summary>
        private static readonly uint[] s_arrDestroy =
        {
            (uint)DgMsgID.LS_UITOUI_Destroy, (uint)DgMsgID.MSG_UI_DESTROY,
        };

        private void RegisterChannels(bool bAdd)
        {
            for (int i = 0; i < s_arrOpen.Length; ++i)
            {
                if (bAdd)
                    Global.Messenger.AddListener<string>(s_arrOpen[i], OnOpen);
                else
                    Global.Messenger.RemoveListener<string>(s_arrOpen[i], OnOpen);
            }
            for (int i = 0; i < s_arrOpenWithParam.Length; ++i)
            {
                if (bAdd)
                    Global.Messenger.AddListener<string, object>(s_arrOpenWithParam[i], OnOpenWithParam);
                else
                    Global.Messenger.RemoveListener<string, object>(s_arrOpenWithParam[i], OnOpenWithParam);
            }
            for (int i = 0; i < s_arrClose.Length; ++i)
            {
                if (bAdd)
                    Global.Messenger.AddListener<string>(s_arrClose[i], OnClose);
                else
                    Global.Messenger.RemoveListener<string>(s_arrClose[i], OnClose);
            }
            for (int i = 0; i < s_arrDestroy.Length; ++i)
            {
                if (bAdd)
                    Global.Messenger.AddListener<string>(s_arrDestroy[i], DestroyPanel);
                else
                    Global.Messenger.RemoveListener<string>(s_arrDestroy[i], DestroyPanel);
            }
            if (bAdd)
                Global.Messenger.AddListener<bool>(DgMsgID.DgMsgID_GameStatus_Circle, OnWaitCircle);
            else
                Global.Messenger.RemoveListener<bool>(DgMsgID.DgMsgID_GameStatus_Circle, OnWaitCircle);
        }
        #endregion

        /// <summary>
        /// Puts a node under the UI root (world HUD, joysticks) keeping its local placement.
        /// </summary>
        public static void AddToUIRoot(Transform trans)
        {
            if (trans == null)
                return;
            UISystem sys = CreateInstance();
            trans.SetParent(sys.m_rootTrans, false);
        }

        /// <summary>
        /// True once the UI is up and the UI assets queued for preload (StageLoadViewer) are in.
        /// </summary>
        public static bool LoadUIOK()
        {
            UISystem sys = CreateInstance();
            sys.StartPreLoad();
            return sys.m_setPreLoading.Count == 0;
        }
        #endregion

        #region 面板
        /// <summary>
        /// The panel's controller, or null when it was never opened.
        /// </summary>
        public UIController Find(string strCtrl)
        {
            UIController ctrl;
            if (string.IsNullOrEmpty(strCtrl) || !m_dictCtrl.TryGetValue(strCtrl, out ctrl))
                return null;
            return ctrl;
        }

        public bool IsOpen(string strCtrl)
        {
            UIController ctrl = Find(strCtrl);
            return ctrl != null && ctrl.IsOpen;
        }

        /// <summary>
        /// Opens the panel, making its controller on first use; arg goes to the view's Show.
        /// </summary>
        public UIController Open(string strCtrl, object arg = null)
        {
            if (string.IsNullOrEmpty(strCtrl))
                return null;
            UIController ctrl = Find(strCtrl);
            if (ctrl == null)
            {
                ctrl = CreateController(strCtrl);
                m_dictCtrl[strCtrl] = ctrl;
                m_listCtrl.Add(ctrl);
            }
            ctrl.Open(arg);
            return ctrl;
        }

        public void Close(string strCtrl)
        {
            UIController ctrl = Find(strCtrl);
            if (ctrl != null)
                ctrl.Close();
        }

        /// <summary>
        /// Closes the panel and frees its view and assets.
        /// </summary>
        public void DestroyPanel(string strCtrl)
        {
            UIController ctrl = Find(strCtrl);
            if (ctrl == null)
                return;
            ctrl.Destroy();
            m_dictCtrl.Remove(strCtrl);
            m_listCtrl.Remove(ctrl);
            m_listShow.Remove(strCtrl);
        }

        private UIController CreateController(string strCtrl)
        {
            UIController ctrl = CreateByName<UIController>(strCtrl);
            if (ctrl == null)
                ctrl = new UGUIController();

            string strView = strCtrl.EndsWith(CTRL_SUFFIX) ? strCtrl.Substring(0, strCtrl.Length - CTRL_SUFFIX.Length).TrimEnd('_') : strCtrl;
            UIBase view = CreateByName<UIBase>(strView);
            if (view == null)
                view = CreateByName<UIBase>(UGUIViewName(strView));
            if (view == null)
                view = new UGUIBase();

            ctrl.Init(this, strCtrl, strView, view);
            return ctrl;
        }

        /// <summary>
        /// An instance of the game class with this name (in any namespace of the game) when it
        /// derives from T and has a constructor without parameters.
        /// </summary>
        private static T CreateByName<T>(string strName) where T : class
        {
            Type type = FindType(strName);
            if (type == null || !typeof(T).IsAssignableFrom(type) || type.IsAbstract)
                return null;
            if (type.GetConstructor(Type.EmptyTypes) == null)
                return null;
            return Activator.CreateInstance(type) as T;
        }

        /// <summary>
        /// The UGUI view class written for a panel, as UGUIJoystick_City for UIJoystickCity: "UGUI"
        /// for "UI", with '_' between words; the panel name itself when there is none.
        /// </summary>
        private static string UGUIViewName(string strView)
        {
            FindType(strView);
            foreach (string strName in s_dictTypes.Keys)
            {
                if (strName.StartsWith("UGUI") && "UI" + strName.Substring(4).Replace("_", "") == strView)
                    return strName;
            }
            return strView;
        }

        private static Dictionary<string, Type> s_dictTypes;

        private static Type FindType(string strName)
        {
            if (s_dictTypes == null)
            {
                s_dictTypes = new Dictionary<string, Type>();
                Type[] types = typeof(UISystem).Assembly.GetTypes();
                for (int i = 0; i < types.Length; ++i)
                {
                    if (!s_dictTypes.ContainsKey(types[i].Name))
                        s_dictTypes.Add(types[i].Name, types[i]);
                }
            }
            Type type;
            s_dictTypes.TryGetValue(strName, out type);
            return type;
        }

        private void OnOpen(string strCtrl)
        {
            Open(strCtrl, null);
        }

        private void OnOpenWithParam(string strCtrl, object arg)
        {
            Open(strCtrl, arg);
        }

        private void OnClose(string strCtrl)
        {
            Close(strCtrl);
        }

        /// <summary>
        /// The network waiting circle: shown while the connection is being made again (the
        /// reconnect state opens it with its time limit first), hidden once connected.
        /// </summary>
        private void OnWaitCircle(bool bShow)
        {
            if (!bShow)
                Close(UIPanelName.UICircleCtrl);
            else if (!IsOpen(UIPanelName.UICircleCtrl))
                Open(UIPanelName.UICircleCtrl, null);
        }

        /// <summary>
        /// Records a shown panel (most recent last).
        /// </summary>
        public void RecoredShow(string strCtrl)
        {
            if (string.IsNullOrEmpty(strCtrl))
                return;
            m_listShow.Remove(strCtrl);
            m_listShow.Add(strCtrl);
        }

        public void RecoredHide(string strCtrl)
        {
            if (string.IsNullOrEmpty(strCtrl))
                return;
            m_listShow.Remove(strCtrl);
        }

        /// <summary>Names of the shown panels, most recent last.</summary>
        public List<string> GetShowList()
        {
            return m_listShow;
        }

        /// <summary>
        /// Works out whether touches land on the UI: while touch is switched off, or while a
        /// shown panel covers the scene (a window, panel, dialog or prompt).
        /// </summary>
        public void OnRefreshTouch()
        {
            bool bCover = false;
            for (int i = 0; i < m_listShow.Count && !bCover; ++i)
            {
                UIController ctrl = Find(m_listShow[i]);
                if (ctrl == null || ctrl.viewer == null)
                    continue;
                switch (ctrl.viewer.impower)
                {
                    case eUIImpower.Window:
                    case eUIImpower.Panel:
                    case eUIImpower.Dialog:
                    case eUIImpower.Prompt:
                        bCover = true;
                        break;
                }
            }
            m_bTouchUI = bCover;
        }

        public bool IsTouchUI()
        {
            return m_nTouchDisable > 0 || m_bTouchUI;
        }

        /// <summary>
        /// Switches UI touch off and on (during enter tweens); calls nest and must be paired.
        /// </summary>
        public void UGUITouchEnable(bool bEnable)
        {
            if (bEnable)
            {
                if (m_nTouchDisable > 0)
                    m_nTouchDisable--;
            }
            else
            {
                m_nTouchDisable++;
            }
        }
        #endregion

        #region 资源
        /// <summary>
        /// Queues a UI asset to load before LoadUIOK reports ready.
        /// </summary>
        public void AddPreLoadAsset(string strAssetID)
        {
            if (!string.IsNullOrEmpty(strAssetID))
                m_setPreLoad.Add(strAssetID);
        }

        private void StartPreLoad()
        {
            if (m_setPreLoad.Count == 0)
                return;
            string[] assets = new string[m_setPreLoad.Count];
            m_setPreLoad.CopyTo(assets);
            m_setPreLoad.Clear();
            for (int i = 0; i < assets.Length; ++i)
            {
                string strAssetID = assets[i];
                if (!m_setPreLoading.Add(strAssetID))
                    continue;
                CurAssetCount++;
                if (!LoadUIAsset(strAssetID, OnPreLoaded))
                    OnPreLoaded(strAssetID, null);
            }
        }

        private void OnPreLoaded(string strAssetID, UnityEngine.Object obj)
        {
            if (m_setPreLoading.Remove(strAssetID) && CurAssetCount > 0)
                CurAssetCount--;
            if (obj == null)
                LSLog.LogError("UISystem: UI asset not loaded " + strAssetID);
        }

        /// <summary>
        /// Counts one more user of an atlas or texture; RemoveUseAtlas releases it with the last
        /// user.
        /// </summary>
        public void AddUseAtlas(string strAssetID)
        {
            if (string.IsNullOrEmpty(strAssetID))
                return;
            int nCount;
            m_dictUseAtlas.TryGetValue(strAssetID, out nCount);
            m_dictUseAtlas[strAssetID] = nCount + 1;
        }

        public void RemoveUseAtlas(string strAssetID)
        {
            int nCount;
            if (string.IsNullOrEmpty(strAssetID) || !m_dictUseAtlas.TryGetValue(strAssetID, out nCount))
                return;
            if (nCount > 1)
            {
                m_dictUseAtlas[strAssetID] = nCount - 1;
                return;
            }
            m_dictUseAtlas.Remove(strAssetID);
            AssetManager manager = GetAssetManager();
            if (manager != null)
                manager.ReleaseAssetRes(strAssetID);
        }

        /// <summary>
        /// Loads a UI asset (prefab, atlas, texture, spine data); false when the load could not
        /// start.
        /// </summary>
        public bool LoadUIAsset(string strAssetID, Callback<string, UnityEngine.Object> callback)
        {
            AssetManager manager = GetAssetManager();
            if (manager == null)
                return false;
            return manager.LoadAssetObject(strAssetID, callback);
        }

        public bool LoadUISprite(string strAssetID, Callback<string, UnityEngine.Object> callback)
        {
            AssetManager manager = GetAssetManager();
            if (manager == null)
                return false;
            return manager.LoadAssetSprite(strAssetID, callback);
        }

        /// <summary>
        /// The loaded object of a UI asset, or null when it is not loaded.
        /// </summary>
        public UnityEngine.Object GetAssetBundle(string strAssetID)
        {
            AssetManager manager = GetAssetManager();
            if (manager == null || !manager.IsAssetLoaded(strAssetID))
                return null;
            return manager.UseCachedObj(strAssetID);
        }

        private static AssetManager GetAssetManager()
        {
            WorldManager world = WorldManager.Instance();
            AssetLayer layer = world != null ? world.GetLayer<AssetLayer>() : null;
            return layer != null ? layer.GetManager() : null;
        }
        #endregion

        protected virtual void Update()
        {
            for (int i = 0; i < m_listCtrl.Count; ++i)
                m_listCtrl[i].Update();
        }

        protected virtual void LateUpdate()
        {
            for (int i = 0; i < m_listCtrl.Count; ++i)
                m_listCtrl[i].LateUpdate();
        }
    }
}
