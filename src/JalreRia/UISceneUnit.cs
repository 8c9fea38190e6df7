/*
 * Builds one 3D scene for UI display from its table data in two async stages. The constructor
 * creates a hidden root named by the unit's id and a preloader. ActivePreLoad loads the camera,
 * bgm and scene assets; once every load callback has arrived, the preloader calls Create. Create
 * loads the scene and then the camera, parents them under the root, finds the named anchor nodes
 * and tells the parent UIScene when it is done. Show and Hide store the wanted visibility, and
 * OnUpdate reapplies it if the root's active state drifts. Destroy releases the root, the
 * preloaded assets and this unit's used-asset registrations.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace JalreRia
{
    public class UISceneUnit
    {
        UIScene parent;
        public int id;

        public GameData.UISceneUnitData	data;

        public Vector3		groundPos;
        public Transform	selectObj;
        public Transform	ground;

        public Camera		        camera = null;
        public GameObject	        root;
        public List<Transform>	    entityPos = new List<Transform>();
        UIScenePreLoad		        preload;
        public Transform		    cameraParent;

        /// <summary>
        /// The wanted visibility. OnUpdate restores it whenever root.activeSelf differs from it.
        /// </summary>
        bool                        InShow = false;

        public UISceneUnit(UIScene _par, int _id)
        {
            parent = _par;
            id = _id;
            // The root starts inactive, so the scene stays hidden until Show is called.
            root = new GameObject("UIScene_" + id);
            root.SetActive(false);
            InShow = false;
            data = GameData.DataLayer.Instance.uiSceneData.GetUnitDataById(id);

            // The preloader is only built here; loading begins when ActivePreLoad is called.
            preload = new UIScenePreLoad(data, this);
        }

        public void ActivePreLoad()
        {
            preload.Preload();
        }

        //自已走对话动作的动画
        public TweenPosition AddBuddyCameraTween()
        {
            // Returns null until Create's camera callback has set cameraParent. The tween starts
            // disabled and moves 3.9 units along negative x over 0.3 seconds; for example, local x
            // 1.0 goes to -2.9 with y and z unchanged.
            if (cameraParent != null)
            {
                TweenPosition tPosition = cameraParent.gameObject.AddComponent<TweenPosition>();
                tPosition.enabled = false;
                tPosition.from = cameraParent.localPosition;
                tPosition.to = new Vector3((cameraParent.localPosition.x - 3.9f), cameraParent.localPosition.y, cameraParent.localPosition.z);
                tPosition.duration = 0.3f;
                return tPosition;
            }
            return null;
        }

        /// <summary>
        /// Set only at the very end of the camera callback, so a failed scene or camera load leaves
        /// it false and the parent is never notified.
        /// </summary>
        bool createOK = false;
        void Create()
        {
            if (!createOK) 
            {
                if (!string.IsNullOrEmpty(data.sceneAsset) || !string.IsNullOrEmpty(data.cameraAsset)) 
                {
                    AssetManager.globalAssetManager.LoadAssetObject(data.sceneAsset, delegate(string sceneID, UnityEngine.Object sceneObj) {
                        // A missing scene object stops creation here, so the camera load never
                        // starts.
                        if (sceneObj == null)
                            return;
                        // Registering each loaded asset to this unit lets Destroy release it
                        // through UnloadAndRemoveUsedAsset.
                        AssetManager.AddToUsedAssets(this, sceneID);

                        string strSceneName = sceneObj.name;
                        GameObject scene = UnityEngine.Object.Instantiate(sceneObj) as GameObject;
                        scene.transform.SetParent (root.transform);
                        scene.transform.localPosition = UnityEngine.Vector3.zero;
                        scene.transform.localScale = UnityEngine.Vector3.one;

                        SetLayer("UICharacter", scene);

                        AssetManager.globalAssetManager.LoadAssetObject(data.cameraAsset, delegate (string cameraID, UnityEngine.Object cameraObj) {
                            if (cameraObj == null)
                                return;

                            AssetManager.AddToUsedAssets(this, cameraID);

                            GameObject cameraObject = UnityEngine.Object.Instantiate(cameraObj) as GameObject;

                            // Child lookups are made under the instantiated scene, starting with a
                            // child that has the scene asset's own name, for example "Foo/pCamera"
                            // for an asset named Foo.
                            string str = strSceneName + "/pCamera";
                            cameraParent = scene.transform.Find(str);
                            cameraObject.transform.SetParent(cameraParent);
                            cameraObject.transform.localPosition = UnityEngine.Vector3.zero;
                            cameraObject.transform.localScale = UnityEngine.Vector3.one;
                            cameraObject.transform.localRotation = Quaternion.identity;
                            camera = cameraObject.GetComponent<Camera>();
                            camera.gameObject.tag = "Untagged";

                            //ground
                            str = strSceneName + "/Ground";
                            // groundPos takes the local position of the first ground child whose
                            // name contains "jinjing". If none matches, it keeps its earlier
                            // value, which is Vector3.zero at first.
                            ground = scene.transform.Find(strSceneName + "/Ground");
                            for (int i=0; i<ground.childCount; i++ )
                            {
                                Transform child = ground.GetChild(i);
                                if (child.name.Contains("jinjing"))
                                {
                                    groundPos = child.localPosition;
                                    break;
                                }
                            }

                            //model pos
                            for (int i=1; i<=5; ++i)
                            {
                                // Model anchors p1 to p5 are collected in order, and the loop
                                // stops at the first missing one; a scene with p1, p2 and p4
                                // yields only two anchors.
                                str = strSceneName + "/p" + i;
                                Transform pTransform = scene.transform.Find(str);
                                if (pTransform != null)
                                {
                                    entityPos.Add(pTransform);
                                }
                                else
                                {
                                    break;
                                }
                            }
                            selectObj = scene.transform.Find(strSceneName + "/select");
                            selectObj.Visible(false);
                            SceneLayerRender.InitSceneRenderQ(scene);

                            // Speed slots 2 to 7 take elements 0 to 5 of bgSpeedArray, so a
                            // non-null array needs at least six entries.
                            if (data.useGyro)
                            {
                                var gyroComponent = camera.gameObject.AddComponent<CameraGyroMove>();
                                gyroComponent.SetRange(data.gyroRange);
                                if (data.bgSpeedArray != null)
                                {
                                    var move = scene.AddComponent<SceneGroundMove>();
                                    move.SetGyroFlag(true);
                                    move.SetSpeed(2, data.bgSpeedArray[0]);
                                    move.SetSpeed(3, data.bgSpeedArray[1]);
                                    move.SetSpeed(4, data.bgSpeedArray[2]);
                                    move.SetSpeed(5, data.bgSpeedArray[3]);
                                    move.SetSpeed(6, data.bgSpeedArray[4]);
                                    move.SetSpeed(7, data.bgSpeedArray[5]);
                                }
                            }

                            camera.cullingMask = (int)CameraLayer.ModelTextureLayer;

                            // The flag is set before the parent is notified, so the parent sees a
                            // finished unit.
                            createOK = true;
                            parent.SceneCreateOk();
                        });

                    });
                }
            }
        }

        /// <summary>
        /// Adds a depth-of-field component with preset values only if the camera has none. The
        /// component is enabled only when the parent scene type is HeroDevelop and disabled for
        /// every other type.
        /// </summary>
        void CheckCustomDof() {
            if (camera != null) {
                var dofComponent = camera.GetComponent<CameraCustomDOF>();
                if (dofComponent == null)
                {
                    dofComponent = camera.gameObject.AddComponent<CameraCustomDOF>();
                    dofComponent.FocusDistance = 0.055f;
                    dofComponent.FocusRange = 0.66f;
                    dofComponent.BlurSpread = 0.7f;
                    dofComponent.BlurIterations = 2;
                    dofComponent.BlurDownSample = 3;
                }
                if (dofComponent!=null) {
                    if (parent!=null && parent.sceneType == EUISceneType.HeroDevelop) {
                        dofComponent.enabled = true;
                    } else {
                        dofComponent.enabled = false;
                    }
                }
            }
        }

        public List<Transform> GetModelpPointList()
        {
            return entityPos;
        }

        public Transform GetpCameraNode()
        {
            return cameraParent;
        }

        public void OnUpdate()
        {
            // The null check keeps OnUpdate harmless after Destroy has cleared root.
            if (null != root && root.activeSelf != InShow) {
                root.Visible(InShow);
            }
        }

        public void Show()
        {
            root.Visible(true);
            InShow = true;
        }

        public void Hide()
        {
            root.Visible(false);
            InShow = false;
        }

        public void Destroy()
        {
            // Unloading follows the root's removal: the preloader's assets are released first,
            // then every asset registered to this unit.
            UnityEngine.Object.DestroyImmediate(root);
            root = null;
            preload.OnDestory();
            AssetManager.UnloadAndRemoveUsedAsset(this);
        }

        //===============set layer==================
        public void SetLayer(string strLayer, object gameObj)
        {
            // Resolves the layer name to its index and applies it through the int overload.
            int layer = LayerMask.NameToLayer(strLayer);
            SetLayer(layer, gameObj as GameObject);
        }

        public void SetLayer(int nLayer, object gameObj)
        {
            // set layer
            if (gameObj != null)
            {
                // Passing true includes inactive descendants, so the whole hierarchy, the root
                // itself among them, gets the layer.
                Transform[] transArr = (gameObj as GameObject).GetComponentsInChildren<Transform>(true);
                for (int i = 0; i < transArr.Length; i++)
                {
                    transArr[i].gameObject.layer = nLayer;
                }
            }
        }

        //==================class preload======================
        public class UIScenePreLoad
        {
            UISceneUnit parent;
            GameData.UISceneUnitData data;

            /// <summary>
            /// Taken from the AssetLayer, which is a separate manager from the
            /// AssetManager.globalAssetManager that Create loads through.
            /// </summary>
            AssetManager m_assetManager = null;
            bool preloadOK = false;
            int allAssetCount = 0;
            int curAssetCount = 0;
            List<string> listUseAsset = new List<string>();

            public UIScenePreLoad(GameData.UISceneUnitData _data, UISceneUnit _parent)
            {
                data = _data;
                parent = _parent;
                m_assetManager = WorldManager.Instance().GetLayer<AssetLayer>().GetManager();
            }

            /// <summary>
            /// Empty names and duplicates are skipped; if the camera and scene share a name and bgm
            /// is set, the count is 2. With no assets at all, CheckFinished calls Create straight
            /// away.
            /// </summary>
            public void Preload()
            {
                AddPreLoadAsset(data.cameraAsset);
                AddPreLoadAsset(data.bgm);
                AddPreLoadAsset(data.sceneAsset);

                ActivePreload();
                // Also covers callbacks that fired inside ActivePreload. If all of them already
                // finished, preloadOK is true and this call does nothing.
                CheckFinished();
            }

            void AddPreLoadAsset(string str)
            {
                if (!string.IsNullOrEmpty(str) && !listUseAsset.Contains(str))
                {
                    listUseAsset.Add(str);
                }
            }

            void ActivePreload()
            {
                allAssetCount = listUseAsset.Count;
                curAssetCount = 0;

                if (m_assetManager == null || allAssetCount <= 0)
                    return;

                for (int i = 0; i < allAssetCount; ++i)
                {
                    // Each request adds one callback, and the finish check compares the number of
                    // callbacks against allAssetCount.
                    m_assetManager.LoadAssetObject(listUseAsset[i], OnLoadCallBack);
                }
            }

            public void OnDestory()
            {
                // Unloads only if ActivePreload counted at least one asset.
                if (allAssetCount > 0)
                {
                    for (int i = 0; i < listUseAsset.Count; ++i)
                    {
                        m_assetManager.UnloadAsset(listUseAsset[i]);
                    }
                    m_assetManager.DestroyPools(listUseAsset);
                }
            }

            public void OnLoadCallBack(string strAssetID, UnityEngine.Object obj)
            {
                IncreaseOk(strAssetID);
                CheckFinished();
            }

            void IncreaseOk(string strAssetID)
            {
                // Every callback counts, whatever its ID and whether its object loaded, so failed
                // loads still move the preload toward Create.
                curAssetCount++;
            }

            void CheckFinished()
            {
                // preloadOK makes sure Create is started once, even if extra callbacks arrive
                // later.
                if (curAssetCount >= allAssetCount && !preloadOK)
                {
                    preloadOK = true;
                    
                    parent.Create();
                }
            }

            public bool PreloadOK()
            {
                return preloadOK;
            }
        }
    }
}
