using UnityEngine;

namespace JalreRia
{
    /// <summary>
    /// Controller of one panel: it owns the view (UIBase), loads what the view needs, makes the
    /// panel object from the panel asset, and shows, hides and destroys it. UISystem makes one per
    /// panel name on first open.
    /// </summary>
    public class UIController
    {
        public string strCtrl = "";
        public string strAssetID = "";
        public UIBase viewer;
        /// <summary>The panel object's transform once it is made.</summary>
        public Transform m_Obj;

        protected UISystem m_uiSystem;

        private bool m_bOpen = false;
        private bool m_bLoading = false;
        private bool m_bLoadedOK = false;
        private bool m_bDelayHide = false;
        /// <summary>Set when the panel asset could not be had; later opens do not try again.</summary>
        private bool m_bAssetMissing = false;
        private int m_nConnectCount = 0;
        private object m_openArg;

        public bool IsOpen
        {
            get { return m_bOpen; }
        }

        public void Init(UISystem system, string ctrlName, string assetID, UIBase view)
        {
            m_uiSystem = system;
            strCtrl = ctrlName;
            strAssetID = assetID;
            viewer = view;
            viewer.strCtrl = ctrlName;
            viewer.strAssetID = assetID;
            viewer.strName = assetID;
            viewer.SetCtrl(this);
            viewer.SetSystem(system);
        }

        /// <summary>
        /// Queues the assets of the panel for the UI preload (before LoadUIOK reports ready).
        /// </summary>
        public virtual void StageLoadViewer()
        {
            m_uiSystem.AddPreLoadAsset(strAssetID);
        }

        /// <summary>
        /// True once the view is made and can take the newbie guide.
        /// </summary>
        public virtual bool CheckNewBieGuideAllOK()
        {
            return viewer != null && viewer.m_bCreatFinish;
        }

        #region 打开关闭
        /// <summary>
        /// Shows the panel; the first open makes it (asynchronously) and shows it when made.
        /// </summary>
        public virtual void Open(object arg)
        {
            m_bOpen = true;
            m_openArg = arg;
            if (viewer.m_objUI != null && viewer.m_bCreatFinish)
            {
                ShowView();
                return;
            }
            if (m_bLoading || m_bAssetMissing)
                return;

            m_bLoading = true;
            if (!m_uiSystem.LoadUIAsset(strAssetID, OnPanelAsset))
            {
                m_bLoading = false;
                m_bAssetMissing = true;
                LSLog.LogError("UIController: cannot load panel " + strAssetID + " of " + strCtrl);
            }
        }

        public virtual void Close()
        {
            m_bOpen = false;
            if (viewer != null && viewer.IsShow)
            {
                viewer.Hide();
                viewer.OnViewExit();
            }
        }

        public virtual void Destroy()
        {
            Close();
            if (viewer != null)
            {
                viewer.UnLoadNeedRes();
                viewer.DoDestory();
            }
            m_Obj = null;
            m_bLoadedOK = false;
            m_bLoading = false;
        }

        private void OnPanelAsset(string assetID, Object asset)
        {
            m_bLoading = false;
            GameObject prefab = asset as GameObject;
            if (prefab == null)
            {
                m_bAssetMissing = true;
                LSLog.LogError("UIController: panel asset missing or not a prefab: " + assetID);
                return;
            }
            GameObject obj = Object.Instantiate(prefab, m_uiSystem.RootTrans);
            obj.name = assetID;
            m_Obj = obj.transform;
            viewer.SetObjUI(obj);
            viewer.LoadNeedRes(this);
        }

        /// <summary>
        /// The view has what it needs: it is made once and, when the panel is still wanted, shown.
        /// </summary>
        public void SetLoadedOK(bool bOK)
        {
            m_bLoadedOK = bOK;
            if (!bOK || viewer == null || viewer.m_objUI == null)
                return;
            if (!viewer.m_bCreatFinish)
            {
                if (!viewer.Create())
                {
                    LSLog.LogError("UIController: view of " + strCtrl + " not created");
                    return;
                }
                viewer.RegisterViewMsg();
            }
            if (m_bOpen && !viewer.IsShow)
                ShowView();
            else if (!m_bOpen && viewer.m_objUI.activeSelf)
                viewer.m_objUI.SetActive(false);
        }

        public bool IsLoadedOK()
        {
            return m_bLoadedOK;
        }

        private void ShowView()
        {
            object arg = m_openArg;
            m_openArg = null;
            viewer.Show(arg);
            viewer.OnViewEnter();
        }
        #endregion

        #region 计数与延迟隐藏
        /// <summary>
        /// Counts a request of the panel that waits for the server (bLock: shown as busy).
        /// </summary>
        public void AddConnectCount(bool bLock)
        {
            m_nConnectCount++;
        }

        public void SubtractConnectCount()
        {
            if (m_nConnectCount > 0)
                m_nConnectCount--;
        }

        public int GetConnectCount()
        {
            return m_nConnectCount;
        }

        public bool NeedDelayHide()
        {
            return m_bDelayHide;
        }

        public void SetDelayHide(bool bDelay)
        {
            m_bDelayHide = bDelay;
        }
        #endregion

        public virtual void Update()
        {
            if (viewer != null && viewer.IsShow)
                viewer.Update();
        }

        public virtual void LateUpdate()
        {
            if (viewer != null && viewer.IsShow)
                viewer.LateUpdate();
        }
    }
}
