/*
 * Manages a small cache of UI scenes and the one currently shown, plus the per-entity placement
 * info they use. GetScene finds a cached scene by id or creates one, keeping the list in
 * least-recently-used order so the front entry is evicted when the cache is full.
 * ShowUISceneImmediate hides the previous scene when the id changes, makes the requested scene
 * current, sets its callbacks and entities and shows it. Messenger broadcasts can destroy all
 * cached scenes or hide them; both clear the current scene. Update forwards ticks only to the
 * current scene.
 */
using UnityEngine.Rendering.PostProcessing;
using System;
using System.Collections.Generic;

namespace JalreRia
{
    public class UISceneManager : Manager
    {
        /// <summary>
        /// Cap checked before a new scene is added; see SelectOneDestroy for when it can be
        /// exceeded.
        /// </summary>
        private int maxSceneCount = 3;
        private UIScene curShowScene;
        /// <summary>
        /// Least recently requested first, most recently requested last.
        /// </summary>
        private List<UIScene> listUIScene = new List<UIScene>();

        public override bool Initialized()
        {
            Global.Messenger.AddListener(DgMsgID.DGMSG_ID_CLEARALLUISCENE, RemoveAllUIScene);
            Global.Messenger.AddListener(DgMsgID.DGMSG_ID_HIDEALLUISCENE, HideAllUiScene);
            return base.Initialized();
        }

        public override void Finalized()
        {
            Global.Messenger.RemoveListener(DgMsgID.DGMSG_ID_CLEARALLUISCENE, RemoveAllUIScene);
            Global.Messenger.RemoveListener(DgMsgID.DGMSG_ID_HIDEALLUISCENE, HideAllUiScene);
            base.Finalized();
        }

        public UIScene m_curScene()
        {
            return curShowScene;
        }
        
        public override void Update()
        {
            base.Update();
            if (curShowScene != null)
            {
                curShowScene.OnUpdate();
            }
        }

        public List<UnityEngine.Transform> GetModelpPointList()
        {
            if (curShowScene == null)
                return null;

            return curShowScene.GetModelpPointList();
        }

        public UnityEngine.Transform GetpCameraNode()
        {
            if (curShowScene == null)
                return null;
            return curShowScene.GetpCameraNode();
        }

        public void SwapUIEnity(List<EntityInfo> mInfoList)
        {
            if (curShowScene == null)
                return;
            curShowScene.ShowUIEntity(mInfoList, UIEntityActType.AT_Idle);
        }

        public void ShowUISceneImmediate(UISceneShowParam param)
        {
            if (curShowScene != null)
            {
                // The same id means the scene stays up and is just reconfigured below.
                if (param.sceneId != curShowScene.id)
                {
                    curShowScene.Hide();
                }
            }

            // GetScene also moves the scene to the back of the cache, marking it most recently
            // used.
            UIScene uiScene = GetScene(param.sceneId, param.sceneType);
            curShowScene = uiScene;
            curShowScene.SetCallBack(param.sceneOKCallBack, param.allOKCallBack);
            curShowScene.ShowUIEntity(param.entityInfos, param.actType);
            curShowScene.Show();
            // Post-processing is only switched on here; a later show without isShowPost does not
            // turn it off.
            if(param.isShowPost)
            {
                EnablePostprocessing(uiScene);
            }
        }

        public void PreLoadScene(int sceneId, EUISceneType type, Action<int, EUISceneType> callback)
        {
            UIScene uiScene = GetScene(sceneId, type);
            uiScene.SetCallBack(callback, null);
            // Creates or touches the scene without making it current, so preloading does not
            // change what is shown.
            uiScene.CheckSceneOkCallBack();
        }

        public UIScene GetScene(int sceneId, EUISceneType type)
        {
            UIScene uiScene = null;
            for (int index = 0; index < listUIScene.Count; ++index)
            {
                // Matched by id only; type is used only when a new scene is constructed.
                if (listUIScene[index].id == sceneId)
                {
                    uiScene = listUIScene[index];
                    break;
                }
            }

            if (uiScene == null)
            {
                uiScene = new UIScene(sceneId,type);
                // Example: with a cap of 3 and cache [A,B,C], requesting D evicts A, giving
                // [B,C,D]; requesting B instead reorders the cache to [A,C,B].
                if (listUIScene.Count >= maxSceneCount)
                {
                    SelectOneDestroy();
                }
                listUIScene.Add(uiScene);
            }
            else
            {
                listUIScene.Remove(uiScene);
                listUIScene.Add(uiScene);
            }

            return uiScene;
        }      

        private void SelectOneDestroy()
        {
            if (listUIScene.Count > 0)
            {
                // The current scene is never evicted; if it is at the front, nothing is removed
                // and the cache grows past maxSceneCount.
                if (curShowScene != listUIScene[0])
                {
                    listUIScene[0].Destroy();
                    listUIScene.RemoveAt(0);
                }
            }
        }

        //外部获取的当前uiScene
        public UIScene GetCurUIScene()
        {   
            return curShowScene;
        }

        private void RemoveAllUIScene()
        {
            foreach (var scene in listUIScene)
            {
                scene.Destroy();
            }
            listUIScene.Clear();
            curShowScene = null;
        }

        private void HideAllUiScene()
        {
            foreach (var scene in listUIScene)
            {
                scene.Hide();
            }
            // Hiding keeps scenes cached for reuse, unlike RemoveAllUIScene, but both drop the
            // current reference so Update stops ticking.
            curShowScene = null;
        }

        private void EnablePostprocessing(UIScene uiScene)
        {
            // Scenes without a built scene or camera are skipped silently; a missing
            // PostProcessLayer is logged instead.
            if (uiScene.scene == null || uiScene.scene.camera == null) return;

            PostProcessLayer postLayer = uiScene.scene.camera.gameObject.GetComponent<PostProcessLayer>();
            if (postLayer == null)
            {
                UnityEngine.Debug.LogError("<EnablePostprocessing> camera postprocess layer is null");
                return;
            }
            postLayer.enabled = true;
        }
    }

    public class EntityInfo
    {
        public int entityId;
        public int fashionId;
        /// <summary>
        /// Root index 1 is used until SetIndex is called.
        /// </summary>
        public int rootIndex = 1;
        public bool bNeedSelectRoot = false;

        public EntityInfo(int entityId, int fashionId)
        {
            this.entityId = entityId;
            this.fashionId = fashionId;
        }

        /// <summary>
        /// Setting an index also flags that a specific root must be chosen.
        /// </summary>
        public void SetIndex(int index)
        {
            rootIndex = index;
            bNeedSelectRoot = true;
        }
    }
}
