/*
 * Extends UIBase with guide hooks, localized text, page audio and sprite loading. Guide configs
 * are read once, on the first Show. OnOpen, OnEnter and OnClose event ids are broadcast at show,
 * after the enter tween, and at hide. Guide messages can move a child under another parent, and
 * parallel lists record what CheckChangedChild later restores. Loads go through LoadUISprite or
 * LoadUIAsset, which also fill a cache shared by all instances. Setting an image queues an
 * ImageCache under a resource key, and CallUseSprite drains that queue when the asset arrives;
 * LoadNeedRes counts preloads until CheckFinished marks the page loaded.
 */
using System.Collections.Generic;
using System.Linq;
using System.Text;
using UnityEngine;
using UnityEngine.U2D;
using UEGUI;
using System;
using GameData;
using UnityEngine.EventSystems;
using DG.Tweening;

namespace JalreRia
{
    //基类

    /// <summary>
    /// 将Ugui音效播放放进base,这样新的界面可以少写Audio的部分
    /// </summary>
    public class UGUIBase : UIBase
    {

        #region 字段
        /// <summary>
        /// Atlas name that, like a null or empty atlas name, sends SetSprite, UseSprite,
        /// PreLoadSprite and GetSprite down the standalone-texture path, where the sprite name
        /// itself is looked up in the resource list.
        /// </summary>
        private const string EMPTY_ATLAS_NAME = "none";
        //SpriteAtlas的字典
        private Dictionary<string, UnityEngine.U2D.SpriteAtlas> SpriteAtlasDic = new Dictionary<string, UnityEngine.U2D.SpriteAtlas>();
        //texture字典
        private Dictionary<string, UnityEngine.Texture2D> TextureDic = new Dictionary<string, UnityEngine.Texture2D>();
        //改变父节点字典
        protected Dictionary<string, Transform> m_newParent = new Dictionary<string, Transform>();
        /// <summary>
        /// Makes CheckMyTriggerData run once per instance, so repeated Show calls add no duplicate
        /// event ids or button listeners.
        /// </summary>
        private bool m_isInitUITrigger = false;
        /// <summary>
        /// Guide trigger configs for this page's strAssetID. They are fetched lazily from
        /// GuideManager by whichever of CheckMyTriggerData or DoChangeChildParent needs them first,
        /// and stay null if GuideManager is absent then.
        /// </summary>
        private List<UITriggerData> m_uiTriggerDatas;
        /// <summary>
        /// Event ids broadcast on Show, on Hide and in OnViewEnter respectively. CheckMyTriggerData
        /// fills them from OnOpen, OnClose and OnEnter configs.
        /// </summary>
        private List<int> m_ShowTriggerEvent = new List<int>();
        private List<int> m_HideTriggerEvent = new List<int>();
        private List<int> m_ViewEnterTriggerEvent = new List<int>();
        /// <summary>
        /// Parallel lists with one entry per moved child at the same index: the child, its original
        /// parent, sibling index and local position. m_OrigUIPanelDepth differs: it is a flat list
        /// of every Canvas sortingOrder under each child, appended in turn, so its indices do not
        /// line up with the others.
        /// </summary>
        private List<Transform> m_ChangedChild = new List<Transform>();
        private List<Transform> m_OrigParent = new List<Transform>();
        private List<int> m_OrigIndex = new List<int>();
        private List<Vector3> m_OrigPos = new List<Vector3>();
        private List<int> m_OrigUIPanelDepth = new List<int>();
        private float waitToShowTime;

        private UEGUI.UEPage _page;
        public UEGUI.UEPage page
        {  
            get
            {
                // A null result is not remembered, so the lookup is retried on the next access
                // until a UEPage is found.
                if (_page == null)
                {
                    _page = m_uiTrans.GetComponent<UEGUI.UEPage>();
                }
                return _page;
            }
        }

        private Dictionary<string, sAssetInfo> ResourceList
        {
            get
            {
                // Re-read from FileSystem on every access. A key present here means the name is
                // loaded as its own asset rather than through an atlas.
                return FileSystem.Instance().GetResData().GetResourceList();
            }
        }
        protected int m_recordTime = 0;//录像开始时间，不为零时，所有传给UGUIBase的父原件都会被记录
        protected int m_UIOKTime = 0;
        protected int m_WaitTime = 0;
        public bool bWaitTime = false;
        public int nWaitTime = 0;
        protected Dictionary<string, Transform> m_dicParent = new Dictionary<string, Transform>();//等待显示的父节点
        /// <summary>
        /// 载入的UI最大需求数量
        /// </summary>
        public int m_nMaxNeed;
        /// <summary>
        /// Number of preload requests that have come back, successful or not, compared with
        /// m_nMaxNeed in CheckFinished. This class does not reset either counter.
        /// </summary>
        private int m_nCurCount;
        /// <summary>
        /// Language key to text cache for AppendString. It is cleared on the first cache miss of
        /// each call, so it only holds results from the latest call that missed.
        /// </summary>
        private Dictionary<string, string> m_RecoderKeyValue = new Dictionary<string, string>();
        #endregion

        #region 继承函数
        /// <summary>
        /// 创建UI
        /// </summary>
        /// <returns></returns>
        protected override bool OnCreate()
        {
            // SetImageTextrue can only swap textures that are already in TextureDic, that is, ones
            // delivered by LoadNeedRes before this point.
            SetImageTextrue();
            initLayout();
            return base.OnCreate();
        }

        /// <summary>
        /// Subscribes to two guide messages. One carries a child path (or a numeric guide index)
        /// and a target parent. The other undoes all recorded moves.
        /// </summary>
        public override void RegisterViewMsg()
        {
            RegisterMsg<string, Transform>(DGMsgID.UIPatch_ChildParentChange, OnChangeChildParent);
            RegisterMsg(DGMsgID.UIPatch_RecoverChild, OnRestoreChildParent);
        }

        /// <summary>
        /// 改变子节点父节点消息处理
        /// </summary>
        /// <param name="childpath"></param>
        /// <param name="_newparent"></param>
        public void OnChangeChildParent(string childpath, Transform _newparent)
        {
            // Forwards to the virtual DoChangeChildParent, which subclasses may override.
            DoChangeChildParent(childpath, _newparent);
        }

        /// <summary>
        /// Moves a child node under a guide-supplied parent or defers the request. If the root has
        /// no AutoNodePath, or its node array is null, a numeric path makes the call return without
        /// doing anything.
        /// </summary>
        protected virtual void DoChangeChildParent(string childpath, Transform _newparent)
        {
            int guideindex = 0;
            // A numeric path is a guide index that resolves to the m_Path of the first node whose
            // m_GuideIndex contains it. For example "3" becomes the path of the first node that
            // lists 3, while "Panel/Btn" does not parse and is used as given. If no node matches,
            // the digits are used as the path.
            if (int.TryParse(childpath, out guideindex))
            {
                var t_paths = m_uiTrans.GetComponent<AutoNodePath>();
                if (t_paths == null || t_paths.m_nodeArray == null) return;
                foreach (var t_child in t_paths.m_nodeArray)
                {
                    if (t_child.m_GuideIndex.Contains(guideindex))
                    {
                        childpath = t_child.m_Path;
                        break;
                    }
                }
            }

            // Requests are deferred in three cases: not yet created, recording, or created but
            // hidden. The first two store the request in m_newParent and the last in m_dicParent,
            // each keeping the first target per path.
            if (!m_bCreatFinish)
            {
                // 还未开始创建，记下位置稍后改变位置
                if (!m_newParent.ContainsKey(childpath))
                    m_newParent[childpath] = _newparent;
            }
            else
            {
                // While recording, requests are only stored, never applied.
                if (m_recordTime > 0)//录像界面
                {
                    if (!m_newParent.ContainsKey(childpath))
                        m_newParent[childpath] = _newparent;
                    return;
                }
                // A hidden page logs the request, stamps the current time and parks the target
                // instead of moving anything.
                if (!IsShow)
                {
                    LSLog.LogError("waitForShow!!!");
                    waitToShowTime=Time.time;
                    if(!m_dicParent.ContainsKey(childpath))
                        m_dicParent[childpath] = _newparent;
                    return;
                }

                // When GetChild finds nothing at this path, CheckRestoreChildPosition searches the
                // already moved children by name instead.
                GameObject child = GetChild(childpath, true);
                if (child == null)
                {
                    CheckRestoreChildPosition(childpath, _newparent);
                }
                if (child != null)
                {
                    // A child that is already under the target parent is left alone and nothing is
                    // recorded, so a repeated request does nothing.
                    if (child.transform.parent != _newparent)
                    {
                        // The state before the move is saved at the same index in each parallel
                        // list, so that CheckChangedChild can put it back.
                        m_ChangedChild.Add(child.transform);
                        m_OrigParent.Add(child.transform.parent);
                        m_OrigIndex.Add(child.transform.GetSiblingIndex());
                        Vector3 pos = child.transform.localPosition;
                        m_OrigPos.Add(pos);
                        // 保存UI位置.
                        var p = child.GetComponentsInChildren<Canvas>(true);
                        if (p != null)
                        {
                            for (int i = 0; i < p.Length; ++i)
                                m_OrigUIPanelDepth.Add(p[i].sortingOrder);
                        }
                        // Only the child's own Canvas is raised to sortingOrder 60; nested
                        // canvases keep their orders.
                        if (child.GetComponent<Canvas>() != null)
                            child.GetComponent<Canvas>().sortingOrder = 60;
                        // SetParent with the default worldPositionStays keeps the world position,
                        // so the localPosition published to m_NowLocal is in the new parent's
                        // space.
                        child.transform.SetParent(_newparent);
                        // Toggling off and on runs the child's disable and enable handlers after
                        // the move.
                        child.SetActive(false);
                        child.SetActive(true);
                        WorldManager.Instance().GuideManager.m_NowLocal = child.transform.localPosition.ToLVector3();

                        // Any OnClick or OnPointClick config whose UIChild equals this exact path
                        // adds onClickGuideTrigger as a click action on the moved UEButton.
                        if (m_uiTriggerDatas == null && WorldManager.Instance().GuideManager != null)
                        {
                            m_uiTriggerDatas = WorldManager.Instance().GuideManager.GetUITriggerData(strAssetID);
                        }
                        if (m_uiTriggerDatas != null)
                        {
                            int cnt = m_uiTriggerDatas.Count;
                            for (int i = 0; i < cnt; i++)
                            {
                                UITriggerData uitrigger = m_uiTriggerDatas[i];
                                //自己监听
                                if (uitrigger.DispatchType == (int)EUIGuideType.OnClick)
                                {
                                    if (childpath == uitrigger.UIChild)
                                    {
                                        if (child.GetComponent<UEButton>() != null)
                                        {
                                            child.GetComponent<UEButton>().AddClickAction(onClickGuideTrigger);
                                        }
                                    }
                                }
                                else if (uitrigger.DispatchType == (int)EUIGuideType.OnPointClick)
                                {
                                    if (childpath == uitrigger.UIChild)
                                    {
                                        if (child.GetComponent<UEButton>() != null)
                                        {
                                            child.GetComponent<UEButton>().AddClickAction(onClickGuideTrigger);
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// 检查是否有需要Restore的下级节点
        /// </summary>
        /// <param name="childpath"></param>
        /// <param name="_newparent"></param>
        private void CheckRestoreChildPosition(string childpath, Transform _newparent)
        {
            //检查是否已经执行过ChangeChild，如果是先执行RestoreChild动作。
            if (m_ChangedChild.Count > 0)
            {
                // The match is by substring: the first moved child whose name appears anywhere in
                // childpath is used. For example a child named "Btn" matches "Root/Panel/Btn". The
                // loop stops after one match.
                int cnt = m_ChangedChild.Count;
                for (int i = 0; i < cnt; i++)
                {
                    if (childpath.Contains(m_ChangedChild[i].name))
                    {
                        // Restoring the original parent, index and local position before
                        // reparenting brings back the child's original world position. SetParent
                        // then keeps that world position under the new target. The recorded lists
                        // are not changed here.
                        m_ChangedChild[i].SetParent(m_OrigParent[i]);
                        m_ChangedChild[i].SetSiblingIndex(m_OrigIndex[i]);
                        m_ChangedChild[i].localPosition = m_OrigPos[i];
                        m_ChangedChild[i].SetParent(_newparent);
                        WorldManager.Instance().GuideManager.m_NowLocal = m_ChangedChild[i].localPosition.ToLVector3();
                        Global.Messenger.Broadcast(DgMsgID.__MSG_DONE_REGISTER_NEW_GUIDEEVENT__);
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// 检查Ui触发配置
        /// </summary>
        protected virtual void CheckMyTriggerData()
        {
            // Sorts configs by DispatchType. OnOpen, OnClose and OnEnter ids are queued for
            // broadcast. OnPointClick adds a pointer-down action on a UEButton. Every other type
            // adds a click action on a UEButton, or on a UETMPButton if there is none. Paths not
            // found under m_uiTrans are skipped without a log.
            if (m_isInitUITrigger)
                return;
            m_isInitUITrigger = true;
            if (m_uiTriggerDatas == null && WorldManager.Instance().GuideManager != null)
            {
                m_uiTriggerDatas = WorldManager.Instance().GuideManager.GetUITriggerData(strAssetID);
            }
            if (m_uiTriggerDatas != null)
            {
                int cnt = m_uiTriggerDatas.Count;
                for (int i = 0; i < cnt; i++)
                {
                    UITriggerData uitrigger = m_uiTriggerDatas[i];
                    if (uitrigger.DispatchType == (int)EUIGuideType.OnOpen)
                    {
                        m_ShowTriggerEvent.Add(uitrigger.EventId);
                    }
                    else if (uitrigger.DispatchType == (int)EUIGuideType.OnClose)
                    {
                        m_HideTriggerEvent.Add(uitrigger.EventId);
                    }
                    else if (uitrigger.DispatchType == (int)EUIGuideType.OnPointClick)
                    {
                        if (m_uiTrans.Find(uitrigger.UIChild))
                        {
                            if (m_uiTrans.Find(uitrigger.UIChild).GetComponent<UEGUI.UEButton>() != null)
                            {
                                m_uiTrans.Find(uitrigger.UIChild).GetComponent<UEGUI.UEButton>().AddPointerDownAction(onClickGuideTrigger);
                            }
                        }
                    }
                    else if (uitrigger.DispatchType == (int)EUIGuideType.OnEnter)
                    {
                        m_ViewEnterTriggerEvent.Add(uitrigger.EventId);
                    }
                    else
                    {
                        if (m_uiTrans.Find(uitrigger.UIChild))
                        {
                            if (m_uiTrans.Find(uitrigger.UIChild).GetComponent<UEGUI.UEButton>() != null)
                            {
                                m_uiTrans.Find(uitrigger.UIChild).GetComponent<UEGUI.UEButton>().AddClickAction(onClickGuideTrigger);
                            }
                            else if (m_uiTrans.Find(uitrigger.UIChild).GetComponent<UETMPButton>() != null)
                            {
                                m_uiTrans.Find(uitrigger.UIChild).GetComponent<UETMPButton>().AddClickAction(onClickGuideTrigger);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Broadcasts the event of every config that matches the clicked object, so several can
        /// fire for one click. A config matches if UIChild equals the object's name. It also
        /// matches if its last segment equals the name and the segment before that equals the name
        /// of the original parent, taken from m_OrigParent for moved nodes and otherwise the
        /// current parent.
        /// </summary>
        private void onClickGuideTrigger(GameObject obj)
        {
            //有时候写引导配置会配到跳转的界面本身中发事件的事件。ui点了之后界面被关闭，但是引导还在等着它的下一步，导致OnClick驱动的引导不会恢复。
            if (obj == null)
            {
                UnityEngine.Debug.LogError("onClickGuideTrigger obj == null Name:" + GetType().Name); //界面名可能被打码了
                return;
            }
            if (m_uiTriggerDatas != null)
            {
                int cnt = m_uiTriggerDatas.Count;
                for (int i = 0; i < cnt; i++)
                {
                    //根据名字分支
                    if (m_uiTriggerDatas[i].UIChild == obj.name)
                    {
                        WorldManager.Instance().GuideManager.BroadCastGuidEvent(m_uiTriggerDatas[i].EventId);
                    }
                    else
                    {
                        // For example, with UIChild "Root/Panel/Btn", parentpath first becomes
                        // "Root/Panel" and then "Panel". A click on an object named Btn whose
                        // original parent is named Panel fires that event. A UIChild with no slash
                        // that differs from the name is skipped.
                        int lastindex = m_uiTriggerDatas[i].UIChild.LastIndexOf('/');
                        if (lastindex == -1)
                        {
                            continue;
                        }
                        string path = m_uiTriggerDatas[i].UIChild.Substring(m_uiTriggerDatas[i].UIChild.LastIndexOf('/') + 1);
                        string parentpath = m_uiTriggerDatas[i].UIChild.Substring(0, m_uiTriggerDatas[i].UIChild.LastIndexOf('/'));
                        if (!(parentpath.LastIndexOf('/') == -1))
                            parentpath = parentpath.Substring(parentpath.LastIndexOf('/') + 1);
                        //没找到名字
                        if (m_uiTriggerDatas[i].UIChild.Substring(m_uiTriggerDatas[i].UIChild.LastIndexOf('/') + 1) == obj.name)
                        {
                            //父节点
                            Transform origparent = obj.transform.parent.transform;
                            for (int j = 0; j < m_ChangedChild.Count; j++)
                            {
                                if (m_ChangedChild[j] == obj.transform)
                                {
                                    origparent = m_OrigParent[j];
                                    break;
                                }
                            }
                            if (parentpath == origparent.gameObject.name)
                                WorldManager.Instance().GuideManager.BroadCastGuidEvent(m_uiTriggerDatas[i].EventId);
                        }
                    }
                }
            }
        }
        /// <summary>
        /// 获取节点上的UEButton
        /// </summary>
        /// <param name="strPath"></param>
        /// <returns></returns>
        public UEButton BindEvent(string strPath)
        {
            // Find returns null for an unknown path, and child.gameObject then throws, so the path
            // must exist under m_uiTrans.
            Transform child = m_uiTrans.Find(strPath);
            return BindEvent(child.gameObject);
        }

        public UEButton BindEvent(GameObject btn)
        {
            // Only the object itself is checked, not its children; the result is null when there
            // is no UEButton.
            if (btn.GetComponent<UEButton>() != null)
            {
                return btn.GetComponent<UEButton>();
            }
            return null;
        }

        /// <summary>
        /// 把会触发引导的事件派发
        /// </summary>
        protected virtual void dispatchShowGuidTrigger()
        {
            RealDisPatchShow();
        }
        /// <summary>
        /// Broadcasts each OnOpen event id in list order through GuideManager.
        /// </summary>
        protected virtual void RealDisPatchShow()
        {
            int cnt = m_ShowTriggerEvent.Count;
            for (int i = 0; i < cnt; i++)
            {
                WorldManager.Instance().GuideManager.BroadCastGuidEvent(m_ShowTriggerEvent[i]);
            }
        }
        private void dispatchHideGuidTrigger()
        {
            // Runs from Hide after moved children are restored; the OnClose ids go out in list
            // order.
            int cnt = m_HideTriggerEvent.Count;
            for (int i = 0; i < cnt; i++)
            {
                WorldManager.Instance().GuideManager.BroadCastGuidEvent(m_HideTriggerEvent[i]);
            }
        }

        /// <summary>
        /// Restore message handler. It undoes every recorded move at once, not just one path.
        /// </summary>
        public void OnRestoreChildParent()
        {
            CheckChangedChild();
        }
        /// <summary>
        /// Undoes every move in insertion order. For each child it restores the parent, then the
        /// sibling index, then the local position, then the canvas orders, then toggles it off and
        /// on. All record lists and m_newParent are emptied whether or not anything was moved.
        /// </summary>
        private void CheckChangedChild()
        {
            if (m_ChangedChild.Count > 0)
            {
                int cnt = m_ChangedChild.Count;
                // depthIndex carries over from one child to the next. For example, if child A had
                // canvases at orders 5 and 6 and child B one at 2, the list is [5,6,2]; A gets 5
                // and 6 back and B gets 2.
                int depthIndex = 0;
                for (int i = 0; i < cnt; i++)
                {
                    // The sibling index is set after SetParent because reparenting makes the child
                    // the last sibling.
                    m_ChangedChild[i].SetParent(m_OrigParent[i]);
                    m_ChangedChild[i].SetSiblingIndex(m_OrigIndex[i]);
                    m_ChangedChild[i].localPosition = m_OrigPos[i];
                    // 恢复UI位置.
                    if (m_OrigUIPanelDepth.Count > 0)
                    {
                        // Saved orders are reapplied by position, continuing through the flat list
                        // across children, stopping when the list runs out. Inactive canvases are
                        // included, matching how the orders were saved.
                        var p = m_ChangedChild[i].GetComponentsInChildren<Canvas>(true);
                        if (p != null)
                        {
                            for (int j = 0; j < p.Length; ++j)
                            {
                                if (depthIndex >= m_OrigUIPanelDepth.Count)
                                    break;
                                p[j].sortingOrder = m_OrigUIPanelDepth[depthIndex++];
                            }
                        }
                    }
                    //重置
                    m_ChangedChild[i].gameObject.SetActive(false);
                    if (!m_ChangedChild[i].gameObject.activeSelf)
                    {
                        m_ChangedChild[i].gameObject.SetActive(true);
                    }
                }
                m_OrigIndex.Clear();
                m_ChangedChild.Clear();
                m_OrigParent.Clear();
                m_newParent.Clear();
                m_OrigPos.Clear();
                m_OrigUIPanelDepth.Clear();
            }
            else
            {
                m_OrigIndex.Clear();
                m_ChangedChild.Clear();
                m_OrigParent.Clear();
                m_newParent.Clear();
                m_OrigPos.Clear();
                m_OrigUIPanelDepth.Clear();
            }
        }
        /// <summary>
        /// Localizes every UEText and UETMPText under m_objUI, inactive ones included. A text
        /// containing "key_" anywhere is replaced by DataExtension.GetLanguageStr of the whole
        /// text. Each text object gets an HD label component if it has none, and the label's text
        /// is set to textKey when textKey is non-empty. This runs at OnCreate and again on every
        /// Show.
        /// </summary>
        protected virtual void initLayout()
        {
            if (m_objUI == null)
                return;
            //其他语言
            UEText[] uiTexts = m_objUI.GetComponentsInChildren<UEText>(true);
            foreach (var uiText in uiTexts)
            {
                if (uiText.text.Contains("key_"))
                {
                    var value = DataExtension.GetLanguageStr(uiText.text);
                    uiText.text = value;
                }
                //挂接脚本
                var obj = uiText.gameObject;
                UGUIHDLabel uiHDLabel = obj.GetComponent<UGUIHDLabel>();
                if (uiHDLabel == null)
                {
                    uiHDLabel = obj.AddComponent<UGUIHDLabel>();
                }
                if (!String.IsNullOrEmpty(uiText.textKey))
                {
                    uiHDLabel.text = uiText.textKey;
                }
            }

            UETMPText[] tmpTexts = m_objUI.GetComponentsInChildren<UETMPText>(true);
            foreach (var uiText in tmpTexts)
            {
                // TMP entries without an inner Text are skipped. The others get raycastTarget
                // switched off, so the label does not catch pointer hits.
                if (uiText.Text == null)
                {
                    continue;
                }
                uiText.Text.raycastTarget = false;
                if (uiText.text != null && uiText.text.Contains("key_"))
                {
                    var value = DataExtension.GetLanguageStr(uiText.text);
                    uiText.text = value;
                }
                //挂接脚本
                var obj = uiText.gameObject;
                UGUITMPHDLabel uiHDLabel = obj.GetComponent<UGUITMPHDLabel>();
                if (uiHDLabel == null)
                {
                    uiHDLabel = obj.AddComponent<UGUITMPHDLabel>();
                }
                if (!String.IsNullOrEmpty(uiText.textKey))
                {
                    uiHDLabel.text = uiText.textKey;
                }
            }
        }
        /// <summary>
        /// 显示UI
        /// </summary>
        /// <param name="arg"></param>
        public override void Show(object arg = null)
        {
            // The order is: base show, enter audio, one-time trigger setup, OnOpen broadcasts,
            // re-localization, then the enter tween. OnViewEnter and its broadcasts come only
            // after the tween.
            base.Show(arg);
            PlayUIAudio(true);
            CheckMyTriggerData();
            dispatchShowGuidTrigger();
            initLayout();
            PlayEnterTween();
        }

        public void PlayEnterTween()
        {
            if (m_uiTrans == null)
                return;
            // Touch is turned off while a UETweenGroup plays, and PlayAll gets OnViewEnter as its
            // completion callback, which turns touch back on. Without a group, OnViewEnter runs at
            // once. Neither happens when m_uiTrans is null.
            UETweenGroup group = m_uiTrans.GetComponent<UETweenGroup>();
            if (group != null)
            {
                UISystem.m_sys.UGUITouchEnable(false);
                group.PlayAll(OnViewEnter);
            }
            else
            {
                OnViewEnter();
            }
        }

        public override void OnViewEnter()
        {
            base.OnViewEnter();
            // Touch is re-enabled here even when no tween turned it off, then every OnEnter id is
            // broadcast.
            UISystem.m_sys.UGUITouchEnable(true);
            int cnt = m_ViewEnterTriggerEvent.Count;
            for (int i = 0; i < cnt; i++)
            {
                WorldManager.Instance().GuideManager.BroadCastGuidEvent(m_ViewEnterTriggerEvent[i]);
            }
        }

        /// <summary>
        /// 隐藏UI
        /// </summary>
        public override void Hide()
        {
            // Moved children are restored before the OnClose ids are broadcast, so guide handlers
            // for closing see the original hierarchy.
            base.Hide();
            PlayUIAudio(false);
            CheckChangedChild();
            dispatchHideGuidTrigger();
        }

        /// <summary>
        /// On open, plays soundKey, starts page.bgm as scenario music, then plays enterState. On
        /// close, plays exitState and stops scenario music only if this page names a bgm. Nothing
        /// plays without m_uiTrans or a UEPage on it.
        /// </summary>
        private void PlayUIAudio(bool open)
        {
            if (m_uiTrans == null)
                return;
            if (page == null)
                return;
            if (open)
            {
                WwiseManager.Instance.PlayAudio(page.soundKey);
                WwiseManager.Instance.PlayScenarioBgm(page.bgm);
                WwiseManager.Instance.PlayAudio(page.enterState);
            }
            else
            {
                WwiseManager.Instance.PlayAudio(page.exitState);
                if (!string.IsNullOrEmpty(page.bgm))
                {
                    WwiseManager.Instance.StopScenarioBgm();
                }
            }
        }
        #region UI字段显示
        /// <summary>
        /// 自动设置贴图
        /// </summary>
        protected void SetImageTextrue()
        {
            if (m_objUI != null)
            {
                // Every Image under m_objUI, inactive ones included, whose sprite name equals a
                // TextureDic key gets a new Sprite built from that texture by CreateSprite; all
                // other images are left as they are.
                var comps = m_objUI.GetComponentsInChildren<UnityEngine.UI.Image>(true);
                for (int i = 0; i < comps.Length; ++i)
                {
                    if (comps[i].sprite != null)
                    {
                        if (TextureDic.ContainsKey(comps[i].sprite.name))
                            comps[i].sprite = TextureDic[comps[i].sprite.name].CreateSprite();
                    }
                }
            }
        }
        #endregion

        /// <summary>
        /// UI加载策略 开局加载界面需要的UGUI合图
        /// </summary>
        /// <param name="ctrl"></param>
        public override void LoadNeedRes(UIController ctrl)
        {
            // An empty asset id returns before any counting or loading.
            if (string.IsNullOrEmpty(ctrl.strAssetID))
                return;
            ResourselistData resData = FileSystem.Instance().GetResData();
            sAssetInfo info = sAssetInfo.zero;
            // The bundle info's childListAssetID lists the atlases and textures to preload, and
            // its count becomes m_nMaxNeed. A request LoadUIAsset refuses is counted at once. For
            // example, with 3 children and one refused, the count goes to 1 at once and then to 2
            // and 3 as callbacks arrive; CheckFinished completes at 3.
            resData.GetAssetBundleInfo(ctrl.strAssetID, ref info);

            //预加载界面关联的资源
            if (info.childListAssetID != null && info.childListAssetID.Count > 0)
            {
                m_nMaxNeed = info.childListAssetID.Count;
                for (int i = 0; i < info.childListAssetID.Count; ++i)
                {
                    if (!LoadUIAsset(info.childListAssetID[i], OnLoadNeedOKInLoading))
                    {
                        LSLog.LogErrorFormat("加载UGUI图集或Texture失败: {0}", info.childListAssetID[i]);
                        m_nCurCount++;
                        CheckFinished();
                    }
                }
            }
            else
            {
                // With no children, CheckFinished runs at once; with both counters still at 0 it
                // completes.
                CheckFinished();
            }
        }
        private void OnLoadNeedOKInLoading(string strAssetID, UnityEngine.Object obj)
        {
            // Ids ending in "_atlas" are read as SpriteAtlas and all others as Texture2D. A null
            // or wrong-typed result is not stored but still counts toward completion. Only the
            // first arrival of an id calls AddUseAtlas; later ones just replace the entry.
            if (strAssetID.EndsWith("_atlas"))
            {
                UnityEngine.U2D.SpriteAtlas tAtlas = obj as UnityEngine.U2D.SpriteAtlas;
                if (tAtlas != null)
                {
                    
                    if (!SpriteAtlasDic.ContainsKey(strAssetID))
                    {
                        SpriteAtlasDic.Add(strAssetID, tAtlas);
                        m_system.AddUseAtlas(strAssetID);
                    }
                    else
                    {
                        SpriteAtlasDic[strAssetID] = tAtlas;
                    }
                }
            }
            else
            {
                UnityEngine.Texture2D tTex = obj as UnityEngine.Texture2D;
                if (tTex != null)
                {
                    if (!TextureDic.ContainsKey(strAssetID))
                    {
                        TextureDic.Add(strAssetID, tTex);
                        m_system.AddUseAtlas(strAssetID);
                    }
                    else
                    {
                        TextureDic[strAssetID] = tTex;
                    }
                }
            }
            m_nCurCount++;
            CheckFinished();
        }

        /// <summary>
        /// Re-read from DataLayer on each access.
        /// </summary>
        GameData.LanguageData languageData => GameData.DataLayer.Instance.languageData;
        //获取语言表拼接文本
        public string AppendString(params object[] args)
        {
            // Joins the ToString of every argument, with null entries written back as "" in the
            // args array itself. An argument whose text contains "key_" is translated as a whole.
            // For example ("key_lv", ": ", 5) gives the text for key_lv followed by ": 5". The
            // capacity is only an initial guess.
            StringBuilder result = new StringBuilder(args.Length * 8);
            int flag = 1;
            for (int i = 0; i < args.Length; i++)
            {
                if (args[i] == null)
                {
                    args[i] = "";
                }
                string argText = args[i].ToString();
                if (argText.Contains("key_"))
                {
                    string resultKey;
                    if (!m_RecoderKeyValue.TryGetValue(argText, out resultKey))
                    {
                        // The flag limits the clear to the first miss of this call. Entries cached
                        // from earlier arguments of the same call are dropped too, while later
                        // keys are kept.
                        if (flag == 1)
                        {
                            //多次连续获取语言表，把旧缓存清理了
                            m_RecoderKeyValue.Clear();
                            flag++;
                        }
                        resultKey = languageData.GetLanguageText(argText);
                        m_RecoderKeyValue.Add(argText, resultKey);
                    }
                    // A missing translation is cached as null, logged, and replaced by "". A
                    // translation that still contains "key_" is only logged and used as it is.
                    if (resultKey == null)
                    {
                        UnityEngine.Debug.LogError("配置表中未找到多语言Value:" + argText);
                        resultKey = "";
                    }
                    if (resultKey.Contains("key_"))
                    {
                        string log = "配置表中未找到多语言key:" + resultKey;
                        LSLog.Log(LSLogTag.MultiLanguage, log);
                    }
                    argText = resultKey;
                }
                result.Append(argText);
            }

            return result.ToString();
        }
        private void CheckFinished()
        {
            // Completes only once every preload has come back. It then gives the fallback font to
            // unset labels, sets m_bLoadResOK and tells m_ctrl.
            if (m_nCurCount >= m_nMaxNeed)
            {
                SetUIFont();
                m_bLoadResOK = true;
                if (m_ctrl != null)
                {
                    m_ctrl.SetLoadedOK(true);
                }
            }
        }
        private void SetUIFont()
        {
            // Only legacy UnityEngine.UI.Text components without a font get FileSystem.UIDyFont;
            // fonts already set are kept.
            UnityEngine.UI.Text[] texts = m_objUI.GetComponentsInChildren<UnityEngine.UI.Text>(true);
            int nCount = texts.Length;
            for (int i = 0; i < nCount; ++i)
            {
                GameObject obj = texts[i].gameObject;

                if (texts[i].font != null)
                {
                    continue;
                }
                texts[i].font = FileSystem.UIDyFont;
            }
        }

        #region 设置sprite
        /// <summary>
        /// 设置 UEImage Sprite
        /// </summary>
        /// <param name="ueImage"></param>
        /// <param name="atlasName"></param>
        /// <param name="spriteName"></param>
        public void SetLanguageSprite(UEImage ueImage, string atlasName, string spriteName)
        {
            // ueImage must not be null, because .image is read before any check.
            SetLanguageSprite(ueImage.image, atlasName, spriteName);
        }

        public string GetLanguageAtlasWithPrefix(string atlasName)
        {
            //语言前缀
            var tempLanguagePrefix = GameConfig.strLanguage.Replace("-", "_").ToLower();
            return string.Format("{0}_{1}", tempLanguagePrefix, atlasName);
        }
        /// <summary>
        /// 设置多语言 Image Sprite
        /// </summary>
        /// <param name="image"></param>
        /// <param name="atlasName"></param>
        /// <param name="spriteName"></param>
        public void SetLanguageSprite(UnityEngine.UI.Image image, string atlasName, string spriteName)
        {
            // Builds the key "<lang>_<atlas>_atlas|<sprite>". A key already in the static cache is
            // applied at once. Otherwise the sprite loads, and the ImageCache is queued inside the
            // callback before being applied. Both paths keep the sprite's own size, and a null
            // result is only logged.
            if (string.IsNullOrEmpty(spriteName))
            {
                LSLog.LogErrorFormat("设置图片传入图片名为空，Image={0}", image == null ? "" : image.transform.PathFromRoot());
                return;
            }

            if (image == null)
                return;

            atlasName = GetLanguageAtlasWithPrefix(atlasName);
            string atlasId = string.Format("{0}_atlas", atlasName);
            string resKey = string.Format("{0}|{1}", atlasId, spriteName);

            UnityEngine.Object cached;
            if (texAssetCaches.TryGetValue(resKey, out cached))
            {
                AddUseSprite(resKey, new ImageCache(spriteName, image));
                if (cached == null)
                {
                    LSLog.LogError("Sprite加载失败：" + resKey);
                }
                else
                    OnLoadSpriteFinishWithSelfSize(resKey, cached);
            }
            else
            {
                Callback<string, UnityEngine.Object> handle = (string str, UnityEngine.Object spr) =>
                {
                    //有可能需要延时加载
                    AddUseSprite(str, new ImageCache(spriteName, image));
                    if (spr == null)
                    {
                        LSLog.LogError("Sprite加载失败：" + resKey);
                    }
                    else
                        OnLoadSpriteFinishWithSelfSize(str, spr);
                };
                LoadUISprite(resKey, handle);
            }
        }

        [Obsolete("已弃用，使用传入图集名称的SetSprite()重载或者SetSpriteByAtlasInfo(),2024.6.1后新增的图片此方法设置不成功")]
        public void SetSprite(UEImage ueImage, string spriteName, bool bUseSelfSize = false)
        {
            SetSprite(ueImage.image, spriteName, bUseSelfSize);
        }
        /// <summary>
        /// 该方法已过时，应使用
        /// public void SetSprite(Image image, string atlasName, string spriteName, bool bUseSelfSize = false)
        /// </summary>
        /// <param name="image"></param>
        /// <param name="spriteName"></param>
        /// <param name="bUseSelfSize"></param>
        [Obsolete("已弃用，使用传入图集名称的SetSprite()重载或者SetSpriteByAtlasInfo(),2024.6.1后新增的图片此方法设置不成功")]
        public void SetSprite(UnityEngine.UI.Image image, string spriteName, bool bUseSelfSize = false)
        {
            if (string.IsNullOrEmpty(spriteName))
            {
                LSLog.LogErrorFormat("设置图片传入图片名为空，Image={0}", image == null ? "" : image.transform.PathFromRoot());
                return;
            }
            if (image == null)
                return;
            // A name in the resource list loads as its own texture. Otherwise the atlas id is
            // looked up from the resource data by sprite name and used in the key
            // "<atlasId>|<sprite>".
            if (ResourceList.ContainsKey(spriteName))
            {
                AddUseSprite(spriteName, new ImageCache(spriteName, image));
                LoadAndSetSpriteTexture(spriteName, bUseSelfSize);
            }
            else
            {
                var atlasId = FileSystem.Instance().GetResData().GetAtlasIdBySprite(spriteName);
                string resKey = string.Format("{0}|{1}", atlasId, spriteName);
                AddUseSprite(resKey, new ImageCache(spriteName, image));
                LoadAndSetSprite(resKey, bUseSelfSize);
            }
        }

        public void SetSpriteByAtlasInfo(UEImage ueImage, string atlasSprite)
        {
            if (string.IsNullOrEmpty(atlasSprite))
            {
                LSLog.LogErrorFormat("设置图片时,图集&图片数据为空,检查图片配置！，Image={0}", ueImage == null ? "" : ueImage.transform.PathFromRoot());
                return;
            }
            // Expects "atlas;sprite". For example "common;icon_gold" sets icon_gold from atlas
            // common, while a lone "icon_gold" takes the no-atlas texture path. Segments after the
            // second are ignored.
            var keys = atlasSprite.Split(new char[] { ';' });
            if (keys.Length >= 2)
                SetSprite(ueImage, keys[0], keys[1]);
            else
                SetSprite(ueImage, "", atlasSprite);
        }

        public void SetSprite(UEImage ueImage, string atlasName, string spriteName, bool bUseSelfSize = false)
        {
            SetSprite(ueImage.image, atlasName, spriteName, bUseSelfSize);
        }
        /// <summary>
        /// 设置 Sprite
        /// </summary>
        /// <param name="image"></param>
        /// <param name="atlasName"></param>
        /// <param name="spriteName"></param>
        public void SetSprite(UnityEngine.UI.Image image, string atlasName, string spriteName, bool bUseSelfSize = false)
        {
            if (string.IsNullOrEmpty(spriteName))
            {
                LSLog.LogErrorFormat("设置图片传入图片名为空，Image={0}", image == null ? "" : image.transform.PathFromRoot());
                return;
            }
            if (image == null)
                return;
            // Falls back to the global UISystem when m_system is unset, since the loaders below
            // call through it.
            if (m_system == null)
                m_system = UISystem.m_sys;
            // 默认图集，比如说杯子图片，直接用该方法设置图片
            if (string.IsNullOrEmpty(atlasName) || atlasName.Equals(EMPTY_ATLAS_NAME))
            {
                // Names missing from the resource list are only logged, and nothing is queued for
                // them.
                if (ResourceList.ContainsKey(spriteName))
                {
                    AddUseSprite(spriteName, new ImageCache(spriteName, image));
                    LoadAndSetSpriteTexture(spriteName, bUseSelfSize);
                }
                else
                {
                    LSLog.LogError("图片不存在或未在ResourselistOriginal配置：" + spriteName);
                }
            }
            else
            {
                // The ImageCache is queued under "<atlas>|<sprite>", for example
                // "common|icon_gold", before loading starts, so CallUseSprite finds it whether the
                // asset comes from cache at once or arrives later.
                string resKey = string.Format("{0}|{1}", atlasName, spriteName);
                AddUseSprite(resKey, new ImageCache(spriteName, image));
                LoadAndSetSprite(resKey, bUseSelfSize);
            }
        }

        public void SetRawImage(UERawImage ueRawImage, string textureName, bool bUseSelfSize = false)
        {
            if (string.IsNullOrEmpty(textureName))
            {
                LSLog.LogErrorFormat("设置图片{0},texture名称为空:{1}", ueRawImage == null ? "" : ueRawImage.transform.name, textureName);
                return;
            }
            if (ueRawImage == null)
                return;
            // Only names in the resource list are handled; any other name is ignored without a
            // log. Loading goes through LoadUIAsset, and the texture is set on the raw image.
            if (ResourceList.ContainsKey(textureName))
            {
                AddUseSprite(textureName, new ImageCache(textureName, ueRawImage.rawImage));
                LoadAndSetTexture(textureName, bUseSelfSize);
            }
        }

        /// <summary>
        /// 传入图集名称和图片名称，设置Image的sprite
        /// </summary>
        /// <param name="atlasName">图集名称</param>
        /// <param name="spriteName">图集中的图片名</param>
        /// <param name="call">传入的回调</param>
        public void UseSprite(string atlasName, string spriteName, Callback<string, string> call)
        {
            // 默认图集，比如说杯子图片，直接用该方法设置图片
            if (string.IsNullOrEmpty(atlasName) || atlasName.Equals(EMPTY_ATLAS_NAME))
            {
                // The queued ImageCache holds call instead of an Image. CallUseSprite invokes it
                // with the key and sprite name once the asset arrives.
                if (ResourceList.ContainsKey(spriteName))
                {
                    AddUseSprite(spriteName, new ImageCache(spriteName, call));
                    LoadAndSetSpriteTexture(spriteName, false);
                }
                else
                {
                    LSLog.LogError("图片不存在或未在ResourselistOriginal配置：" + spriteName);
                }
                return;
            }

            string resKey = string.Format("{0}|{1}", atlasName, spriteName);
            AddUseSprite(resKey, new ImageCache(spriteName, call));
            LoadAndSetSprite(resKey, false);
        }

        public void PreLoadSprite(string atlasName, string spriteName, Callback<string, UnityEngine.Object> callback)
        {
            if (string.IsNullOrEmpty(spriteName))
            {
                LSLog.LogError("加载的图片名字为空");
                return;
            }

            //默认图集，比如说杯子图片，直接用该方法设置图片
            if (string.IsNullOrEmpty(atlasName) || atlasName.Equals(EMPTY_ATLAS_NAME))
            {
                // Nothing is queued, so nothing is applied. The LoadUISprite wrapper still stores
                // the result in texAssetCaches, where later SetSprite calls for the same key find
                // it.
                if (ResourceList.ContainsKey(spriteName))
                    LoadUISprite(spriteName, callback);
                else
                {
                    LSLog.LogError("图片不存在ResourecelistOriginal配置中: " + spriteName);
                }
                return;
            }

            string resKey = string.Format("{0}|{1}", atlasName, spriteName);
            LoadUISprite(resKey, callback);
        }

        public void LoadAndSetSprite(string resKey, bool bUseSelfSize)
        {
            if (string.IsNullOrEmpty(resKey))
                return;
            // A cached non-null asset is applied right away. Otherwise a load is requested and a
            // refusal is logged. bUseSelfSize only picks the finish handler; both handlers end in
            // CallUseSprite.
            if (texAssetCaches.TryGetValue(resKey, out var obj) && obj != null)
            {
                if(bUseSelfSize)
                    OnLoadSpriteFinishWithSelfSize(resKey, obj);
                else
                    OnLoadSpriteFinish(resKey, obj);
            }
            else
            {
                if (bUseSelfSize)
                {
                    if (!LoadUISprite(resKey, OnLoadSpriteFinishWithSelfSize))
                        LSLog.LogError("Sprite加载失败：" + resKey);
                }
                else
                {
                    if (!LoadUISprite(resKey, OnLoadSpriteFinish))
                        LSLog.LogError("Sprite加载失败：" + resKey);
                }
            }
        }

        /// <summary>
        /// 实际上是用于加载 Texture
        /// </summary>
        /// <param name="spriteName"></param>
        /// <param name="bUseSelfSize"></param>
        public void LoadAndSetSpriteTexture(string spriteName, bool bUseSelfSize)
        {
            if (string.IsNullOrEmpty(spriteName))
                return;

            // Works like LoadAndSetSprite but is keyed by the bare name and uses the texture
            // handlers. It still loads through LoadUISprite, whereas LoadAndSetTexture uses
            // LoadUIAsset.
            if (texAssetCaches.TryGetValue(spriteName, out var obj) && obj != null)
            {
                if (bUseSelfSize)
                    OnLoadTextureOKWithSelfSize(spriteName, obj);
                else
                    OnLoadTextureOK(spriteName, obj);
            }
            else
            {
                if (bUseSelfSize)
                {
                    if (!LoadUISprite(spriteName, OnLoadTextureOKWithSelfSize))
                        LSLog.LogError("Sprite加载失败：" + spriteName);
                }
                else
                {
                    if (!LoadUISprite(spriteName, OnLoadTextureOK))
                        LSLog.LogError("Sprite加载失败：" + spriteName);
                }
            }
        }
        public void LoadAndSetTexture(string spriteName, bool bUseSelfSize)
        {
            if (string.IsNullOrEmpty(spriteName))
                return;
            if (texAssetCaches.TryGetValue(spriteName, out var obj) && obj != null)
            {
                if (bUseSelfSize)
                    OnLoadTextureOKWithSelfSize(spriteName, obj);
                else
                    OnLoadTextureOK(spriteName, obj);
            }
            else
            {
                if (bUseSelfSize)
                {
                    if (!LoadUIAsset(spriteName, OnLoadTextureOKWithSelfSize))
                        LSLog.LogError("Sprite加载失败：" + spriteName);
                }
                else
                {
                    if (!LoadUIAsset(spriteName, OnLoadTextureOK))
                        LSLog.LogError("Sprite加载失败：" + spriteName);
                }
            }
        }

        private void OnLoadSpriteAtlasOK(string atlasName, UnityEngine.Object obj)
        {
            // Stores the atlas on first arrival and registers it with m_system, then serves every
            // queued entry for the atlas name by looking up each sprite name in it.
            UnityEngine.U2D.SpriteAtlas tAtlas = obj as UnityEngine.U2D.SpriteAtlas;
            if (tAtlas != null)
            {
                if (!SpriteAtlasDic.ContainsKey(atlasName))
                {
                    SpriteAtlasDic.Add(atlasName, tAtlas);
                    m_system.AddUseAtlas(atlasName);
                }
                CallUseSprite(atlasName, tAtlas, true);
            }
        }
        private void OnLoadSpriteFinishWithSelfSize(string resKey, UnityEngine.Object obj)
        {
            //加载精灵完成，设置图片
            if (obj != null)
            {
                //设置图片
                CallUseSprite(resKey, obj, false, true);
            }
        }

        private void OnLoadSpriteFinish(string resKey, UnityEngine.Object obj)
        {
            //加载精灵完成，设置图片
            if (obj != null)
            {
                //设置图片
                CallUseSprite(resKey, obj, false, false);
            }
        }
        protected void OnLoadTextureOKWithSelfSize(string name, UnityEngine.Object obj)
        {
            // The texture handlers and the sprite handlers both call CallUseSprite, which checks
            // the runtime type, so either kind can receive a Sprite or a Texture2D.
            if (obj != null)
                CallUseSprite(name, obj, false, true);
        }
        protected void OnLoadTextureOK(string name, UnityEngine.Object obj)
        {
            if (obj != null)
                CallUseSprite(name, obj, false, false);
        }
        /// <summary>
        /// 根据图集和图片名加载设置
        /// </summary>
        /// <param name="atlasName"></param>
        /// <param name="spriteName"></param>
        public UnityEngine.Sprite GetSprite(string atlasName, string spriteName)
        {
            // 默认的atlas
            if (string.IsNullOrEmpty(atlasName) || atlasName.Equals(EMPTY_ATLAS_NAME))
            {
                // Without an atlas, the texture comes from m_system.GetAssetBundle, is marked used
                // by this page, and becomes a new Sprite on every call; a non-texture asset gives
                // null. With an atlas, the sprite is read from SpriteAtlasDic, and an atlas not
                // loaded there gives null with a log.
                if (ResourceList.ContainsKey(spriteName))
                {
                    var tempTex = m_system.GetAssetBundle(spriteName);

                    UnityEngine.Texture2D texture = tempTex as UnityEngine.Texture2D;
                    if (texture != null)
                    {
                        AssetManager.AddToUsedAssets(this, spriteName);
                        // 这个Sprite直接创建的，每次都会申请大量的内存
                        //根据纹理创建一张图片
                        return texture.CreateSprite();
                    }
                }
                else
                {
                    LSLog.LogError("图片不存在或未在ResourselistOriginal配置：" + spriteName);
                }
            }
            else
            {
                UnityEngine.U2D.SpriteAtlas atlas;
                if (SpriteAtlasDic.TryGetValue(atlasName, out atlas))
                    return atlas.GetSprite(spriteName);
                else
                    LSLog.LogError("图集未加载，可先使用UseSprite()确保图集加载成功：" + atlasName);
            }
            return null;
        }
        private void AddUseSprite(string resKey, ImageCache cache)
        {
            // Several targets can wait on one key, and all of them are served together by
            // CallUseSprite.
            List<ImageCache> caches;
            // 设置引用列表
            if (SetSpriteDic.TryGetValue(resKey, out caches))
            {
                caches.Add(cache);
            }
            else
            {
                SetSpriteDic.Add(resKey, new List<ImageCache>() { cache });
            }
        }
        private void CallUseSprite(string resKey, UnityEngine.Object obj, bool useAtlas, bool bUseSelfSize = false)
        {
            // Serves and empties the queue for resKey. With useAtlas, each entry looks up its
            // sprite by name in the loaded atlas. Otherwise a Sprite is set on image entries only,
            // and a Texture2D becomes a new Sprite per image entry or is set on raw-image entries.
            // Each entry's LoadAtlasCall then runs. A key that was never queued is only logged.
            List<ImageCache> caches;
            if (SetSpriteDic.TryGetValue(resKey, out caches))
            {
                for (int i = 0; i < caches.Count; i++)
                {
                    if (useAtlas)
                    {
                        caches[i].SetImageSprite(GetSprite(resKey, caches[i].spriteName), bUseSelfSize);
                    }
                    else
                    {
                        if (obj is UnityEngine.Sprite)
                        {
                            if (obj != null)
                            {
                                if (caches[i].isImage)
                                    caches[i].SetImageSprite(obj as UnityEngine.Sprite, bUseSelfSize);
                            }
                        }
                        else
                        {
                            UnityEngine.Texture2D texture = obj as UnityEngine.Texture2D;
                            if (texture != null)
                            {
                                if (caches[i].isImage)
                                {
                                    caches[i].SetImageSprite(texture.CreateSprite(), bUseSelfSize);
                                }
                                else
                                {
                                    caches[i].SetRawImageTexture(texture, bUseSelfSize);
                                }
                            }
                        }
                    }

                    if (caches[i].LoadAtlasCall != null)
                        caches[i].LoadAtlasCall(resKey, caches[i].spriteName);
                }
                caches.Clear();
            }
            else
            {
                LSLog.LogError("设置sprite时，缓存信息不存在：" + resKey);
            }
        }
        #endregion

        #region 资源加载

        public bool LoadUISprite(string resKey, Callback<string, UnityEngine.Object> callback)
        {
            if (m_system == null)
                m_system = UISystem.m_sys;
            // Adds a wrapper to the caller's delegate that stores each non-null result in
            // texAssetCaches under the reported key and marks it used by this page. Delegates run
            // in the order added, so it runs after the caller's callback. Callers here treat a
            // false return as a refused request.
            callback += delegate (string s, UnityEngine.Object o)
            {
                if (o != null)
                {
                    texAssetCaches[s] = o;
                    AssetManager.AddToUsedAssets(this, s);
                }
            };
            return m_system.LoadUISprite(resKey, callback);
        }

        public bool LoadUIAsset(string resKey, Callback<string, UnityEngine.Object> callback)
        {
            if (m_system == null)
                m_system = UISystem.m_sys;
            // Adds the same caching wrapper as LoadUISprite, but for m_system.LoadUIAsset.
            callback += delegate (string s, UnityEngine.Object o)
            {
                if (o != null)
                {
                    texAssetCaches[s] = o;
                    AssetManager.AddToUsedAssets(this, s);
                }
            };
            return m_system.LoadUIAsset(resKey, callback);
        }

        /// <summary>
        /// Static, so every UGUIBase instance shares it. This class overwrites entries but never
        /// removes them.
        /// </summary>
        private static Dictionary<string, UnityEngine.Object> texAssetCaches = new Dictionary<string, UnityEngine.Object>();
        public override void UnLoadNeedRes()
        {
            // Reports every atlas and texture id this page registered back to m_system, then
            // forgets them. The static texAssetCaches is left untouched.
            foreach (var kv in SpriteAtlasDic)
            {
                m_system.RemoveUseAtlas(kv.Key);
            }
            SpriteAtlasDic.Clear();
            foreach (var kv in TextureDic)
            {
                m_system.RemoveUseAtlas(kv.Key);
            }
            TextureDic.Clear();
        }

        //记录sprite使用关系
        private Dictionary<string, List<ImageCache>> SetSpriteDic = new Dictionary<string, List<ImageCache>>();
        public override void OnDestroy()
        {
            // Releases this page's used-asset registrations and drops the queued image targets, so
            // a load that finishes later finds no queue and only logs. Base teardown runs last.
            AssetManager.UnloadAndRemoveUsedAsset(this);
            SetSpriteDic.Clear();
            base.OnDestroy();
        }
        #endregion
        #endregion
    }

}
