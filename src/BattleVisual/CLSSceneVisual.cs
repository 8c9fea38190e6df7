/*
 * Builds the visual side of a battle scene and plays its animations and audio. Active instantiates
 * the camera prefab and sets up the camera manager's bounds from the part config. It then
 * instantiates the base scene, reads optional parallax layer speeds from a Bundle_Scene component,
 * and adds a SceneGroundMove when any speed is nonzero. The part config stored by SetPartInfo or
 * Active is shared by the animation lookup, BGM and 3D audio methods, so those calls depend on it
 * being set first. Active subscribes OnVisualUpdate to tick the dynamic background. Destroy
 * removes that subscription, destroys the instantiated objects and stops the Wwise playing ids
 * collected by Play3DAudio.
 */
using UnityEngine;
using System.Collections.Generic;
using GameData;
using JalreRia;
using BattleLogic;

namespace BattleVisual
{
    public class CLSSceneVisual : AbstractVisual.LSSceneVisual
    {
        private GameObject objScene;
        private GameObject objCamera;
        private AbstractVisual.LSSceneDynamicBg sceneDynamicBg;
        public GameObject ObjScene { get { return objScene; } }

        /// <summary>
        /// Part config from SetPartInfo or Active; GetAnimData and every audio method read it.
        /// </summary>
        PartInfo m_cSceneConfig = null;
        /// <summary>
        /// Parallax speeds indexed by EM_GROUNDLAYER value. A zero entry counts as unset when
        /// Active decides whether to add SceneGroundMove. SetLayerSpeedByType writes here without a
        /// range check, so indices must stay below 8.
        /// </summary>
        protected float[] m_arrLayerSpeed = new float[8];
        /// <summary>
        /// Playing ids returned by PlayAudioEx in Play3DAudio. They are stopped and cleared when
        /// Play3DAudio runs again and in Destroy.
        /// </summary>
        private List<uint> sceneWwiseIds = new List<uint>();

        /// <summary>
        /// Ids already triggered through the public PlaySceneAnimation(int), so each id plays at
        /// most once per instance. Animations started by CheckPlayOnAwakeAnimation go through the
        /// private overload and are not recorded here.
        /// </summary>
        public List<int> hasPlayAnimID = new List<int>();

        public CLSSceneVisual(LSGame game) : base(game)
        {
        }

        public override void SetPartInfo(PartInfo curPartInfo)
        {
            m_cSceneConfig = curPartInfo;
        }

        public override void Active(PartInfo curPartInfo, int sceneID)
        {
            m_cSceneConfig = curPartInfo;
            // If the camera asset is not cached, Active returns at once. The scene is then never
            // created, objScene stays null and OnVisualUpdate is never subscribed.
            Object globalObj = AssetManager.globalAssetManager.UseCachedObj(curPartInfo.strCameraAssetID);
            if (globalObj == null) return;            
            AssetManager.AddToUsedAssets(this, curPartInfo.strCameraAssetID);
            objCamera = GameObject.Instantiate(globalObj) as GameObject;
            objCamera.transform.position = Vector3.zero;
            CCameraManager cameraMgr = LSSingleton<CameraManager>.Instance as CCameraManager;
            cameraMgr.SetMainCamera(objCamera);
            cameraMgr.SetCameraParam(curPartInfo.nCameraParamConfigId);
            cameraMgr.SetCameraBoundOffset(curPartInfo.nCameraLeftOffset, curPartInfo.nCameraRightOffset);
            // These bounds come from the part config alone. When the scene has a Bundlescene
            // child, they are computed again below after its vertical bounds are applied.
            cameraMgr.CalculateCameraBound(curPartInfo, game.seedType);
            cameraMgr.SetBoundMode(curPartInfo.nCameraBoundLeft, curPartInfo.nCameraBoundRight, true);
            // Horizontal gaps between the walk bounds and the camera bounds. For example, walk
            // left -12 and camera left -15 give _nDeltaX_L = 3.
            cameraMgr._nDeltaX_L = Mathf.Abs(curPartInfo.nWalkBoundLeft - curPartInfo.nCameraBoundLeft);
            cameraMgr._nDeltaX_R = Mathf.Abs(curPartInfo.nWalkBoundRight - curPartInfo.nCameraBoundRight);
            cameraMgr.RecordCameraParam();
            game.CheckSelfCamera(game.Visual_EntityWorld, false);
            // Second early return: if the base scene asset is missing, the camera has already been
            // created and registered but no scene exists.
            globalObj = AssetManager.globalAssetManager.UseCachedObj(curPartInfo.strBaseAssetID);
            if (globalObj == null) return;
            AssetManager.AddToUsedAssets(this, curPartInfo.strBaseAssetID);
            objScene = GameObject.Instantiate(globalObj) as GameObject;
            LSSingleton<AbstractVisual.LSVisualhelper>.Instance.SetLayer("BaseScene", objScene);
            
            Transform tf = objScene.transform.Find("Bundlescene");
            if (tf != null)
            {
                Bundle_Scene sceneData = tf.GetComponent<Bundle_Scene>();
                if (sceneData != null)
                {
                    int _copyID = 0;
                    if (game.GameModel != null)
                    {
                        _copyID = game.GameModel.CopyID;
                    }
                    // Vertical bounds from the scene component are set before recalculating, so
                    // CalculateCameraBound and SetBoundMode see them.
                    cameraMgr.SetCameraBoundV(sceneData.boundfront, sceneData.boundback);
                    cameraMgr.CalculateCameraBound(curPartInfo, game.seedType);
                    cameraMgr.SetBoundMode(curPartInfo.nCameraBoundLeft, curPartInfo.nCameraBoundRight, true);

                    // bUseMine selects the component's own back and mid speeds. Otherwise fixed
                    // speeds are written to the same six layers.
                    if (sceneData.bUseMine)
                    {
                        SetLayerSpeedByType((int)EM_GROUNDLAYER.EGL_BACK_0, sceneData.backSpeed);
                        SetLayerSpeedByType((int)EM_GROUNDLAYER.EGL_BACK_1, sceneData.backSpeed2);
                        SetLayerSpeedByType((int)EM_GROUNDLAYER.EGL_BACK_2, sceneData.backSpeed3);

                        SetLayerSpeedByType((int)EM_GROUNDLAYER.EGL_MID_0, sceneData.medSpeed);
                        SetLayerSpeedByType((int)EM_GROUNDLAYER.EGL_MID_1, sceneData.medSpeed2);
                        SetLayerSpeedByType((int)EM_GROUNDLAYER.EGL_MID_2, sceneData.medSpeed3);
                    }
                    else
                    {
                        SetLayerSpeedByType((int)EM_GROUNDLAYER.EGL_BACK_0, 7.143f);
                        SetLayerSpeedByType((int)EM_GROUNDLAYER.EGL_BACK_1, 8.5f);
                        SetLayerSpeedByType((int)EM_GROUNDLAYER.EGL_BACK_2, 9.5f);

                        SetLayerSpeedByType((int)EM_GROUNDLAYER.EGL_MID_0, 2.032f);
                        SetLayerSpeedByType((int)EM_GROUNDLAYER.EGL_MID_1, 4.095f);
                        SetLayerSpeedByType((int)EM_GROUNDLAYER.EGL_MID_2, 5.5f);
                    }
                }
            }
            else
            {//默认
                // Without a Bundlescene child, the vertical bounds fall back to -20..20 and no
                // layer speeds are written here. The array keeps whatever earlier
                // SetLayerSpeedByType calls stored.
                cameraMgr.SetCameraBoundV(-20f, 20f);
            }
            
            SceneLayerRender.InitSceneRenderQ(objScene);

            // The scan stops at the first nonzero speed. If every layer below EGL_MAX is zero, no
            // SceneGroundMove component is added.
            bool bLayerSpeedValid = false;
            int nIndexStart, nIndexEnd;
            nIndexStart = 0;
            nIndexEnd = (int)EM_GROUNDLAYER.EGL_MAX;
            for (int i = nIndexStart; i < nIndexEnd; ++i)
            {
                if (m_arrLayerSpeed[i] == 0) continue;
                bLayerSpeedValid = true;
                break;
            }
            if (bLayerSpeedValid)
            {
                SceneGroundMove sceneMove = objScene.AddComponent<SceneGroundMove>();
                sceneMove.SetCameraFlag(true);
                // Every layer speed is passed on, zeros included.
                for (int j = nIndexStart; j < nIndexEnd; ++j)
                {
                    sceneMove.SetSpeed(j, m_arrLayerSpeed[j]);
                }                
            }

            // The dynamic background is created only when scene config has data for sceneID. Its
            // Update is then driven by OnVisualUpdate.
            DyBg_Data msg = DataLayer.Instance.sceneConfigData.GetDynamicData(sceneID);
            if (msg != null)
            {
                sceneDynamicBg = AbstractVisual.LSClassFactory.Instance.CreateClass<AbstractVisual.LSSceneDynamicBg>(game);
                (sceneDynamicBg as CLSSceneDynamicBg).Active(objScene, msg);
            }
            (LSSingleton<CameraManager>.Instance as CCameraManager).SetDarkEffect();
            
            // Paired with the removal in Destroy.
            game.lsFramework.OnVisualUpdate += OnVisualUpdate;

            // Runs last, after the scene object exists, so effects started here get a layered
            // scene to join.
            CheckPlayOnAwakeAnimation();
        }
        
        private void CheckPlayOnAwakeAnimation()
        {
            if (m_cSceneConfig != null && m_cSceneConfig.sceneAnimDatas != null)
            {
                var e = m_cSceneConfig.sceneAnimDatas.GetEnumerator();
                while (e.MoveNext())
                {
                    var data = e.Current.Value;
                    if (data!=null && data.playOnAwake)
                    {
                        PlaySceneAnimation(data);
                    }
                }
                e.Dispose();
            }
        }
        
        /// <summary>
        /// The id is recorded before lookup. An id with no anim data is therefore marked as played
        /// too and is never tried again.
        /// </summary>
        public override void PlaySceneAnimation(int id)
        {
            if (!hasPlayAnimID.Contains(id))
            {
                hasPlayAnimID.Add(id);
                PlaySceneAnimation(GetAnimData(id));
            }
        }
        
        /// <summary>
        /// Parts run in array order. Only PlayEffect and CloseAnim parts act; the cast to the
        /// matching part type decides which helper runs.
        /// </summary>
        private void PlaySceneAnimation(SceneAnimData data)
        {
            if (data == null || data.dataArr == null) return;
            for (int i = 0; i < data.dataArr.Length; i++)
            {
                SceneAnimDataPartBase part = data.dataArr[i];
                switch (part.animType)
                {
                    case eSceneAnimType.PlayEffect:
                        PlayEffect(part as SADP_PlayEffect);
                        break;
                    case eSceneAnimType.CloseAnim:
                        CloseEffect(part as SADP_CloseAnim);
                        break;
                    default:
                        break;
                }
            }
        }

        /// <summary>
        /// The effect instance is kept on the part data. The load callback moves the spawned object
        /// to the BaseScene layer so it renders with the scene. The part's sound plays alongside
        /// the effect.
        /// </summary>
        private void PlayEffect(SADP_PlayEffect partData)
        {
            if (partData != null)
            {
                LVector3 pos = partData.pos;
                partData.effectInstance = (AbstractVisual.EffectManager.Instance() as CEffectManager).ActiveEffect(partData.effID, ref pos, true, (Object obj) =>
                {
                    if (obj != null)
                        LSSingleton<AbstractVisual.LSVisualhelper>.Instance.SetLayer("BaseScene", (GameObject)obj);
                });
                LSSingleton<AudioManager>.Instance.PlayAudioByID(partData.soundID);
            }
        }
        
        /// <summary>
        /// A CloseAnim part closes another animation, named by its animID, looked up in the same
        /// part config.
        /// </summary>
        private void CloseEffect(SADP_CloseAnim partData)
        {
            if (partData != null)
            {
                SceneAnimData data = GetAnimData(partData.animID);
                if (data != null)
                {
                    data.Close();
                }
            }
        }

        /// <summary>
        /// Returns null when the config, its animation map or the key is missing.
        /// </summary>
        private SceneAnimData GetAnimData(int id)
        {
            SceneAnimData data = null;
            if (m_cSceneConfig != null && m_cSceneConfig.sceneAnimDatas != null && m_cSceneConfig.sceneAnimDatas.TryGetValue(id, out data))
            {
                return data;
            }
            return null;
        }

        /// <summary>
        /// Releases the assets registered by Active, destroys both instantiated objects, and
        /// unsubscribes the update. It then stops every tracked 3D audio id.
        /// </summary>
        public override void Destroy()
        {
            AssetManager.UnloadAndRemoveUsedAsset(this);
            GameObject.Destroy(objScene);
            GameObject.Destroy(objCamera);
            sceneDynamicBg = null;           
            game.lsFramework.OnVisualUpdate -= OnVisualUpdate;

            foreach (var id in sceneWwiseIds)
            {
                WwiseManager.Instance.StopPlayingID(id);
            }
            sceneWwiseIds.Clear();
        }

        /// <summary>
        /// Sounds from strScene3DAudio, split on ';', are matched by position to children named
        /// pos1, pos2 and so on under wwiseNode. For example, "a;;b" with three children plays a at
        /// pos1, nothing at pos2 because the entry is empty, and b at pos3. Earlier ids are stopped
        /// first, so repeated calls do not stack emitters' sounds.
        /// </summary>
        public override void Play3DAudio()
        {
            base.Play3DAudio();
            if (m_cSceneConfig == null) return;

            Transform emitGos = objScene.transform.Find("wwiseNode");
            if (emitGos != null)
            {
                foreach (var id in sceneWwiseIds)
                {
                    WwiseManager.Instance.StopPlayingID(id);
                }
                sceneWwiseIds.Clear();

                // Entries beyond wwiseNode's child count are ignored, and children beyond the
                // entry count get no sound.
                string[] soundArr = m_cSceneConfig.strScene3DAudio.Split(';');
                for (int i = 0; i < emitGos.childCount; i++)
                {
                    if (soundArr.Length > i)
                    {
                        Transform emitTrans = emitGos.Find(string.Format("pos{0}", i + 1));
                        if (emitTrans != null && !string.IsNullOrEmpty(soundArr[i]))
                        {
                            WwiseEmitter emitter = WwiseManager.GetInstance().SpawnEmitter("emitter", emitTrans.transform);
                            uint playingbgsId = WwiseManager.GetInstance().PlayAudioEx(emitter, soundArr[i]);
                            // A playing id that is already tracked is kept once.
                            if (!sceneWwiseIds.Contains(playingbgsId))
                            {
                                sceneWwiseIds.Add(playingbgsId);
                            }
                        }
                    }
                }
            }
        }

        public override void PlayBossBGM()
        {
            WwiseManager.Instance.PlayBgmAudio(m_cSceneConfig.strBossBGM);
        }

        public override void PlayAwardBGM()
        {
            WwiseManager.Instance.PlayBgmAudio(m_cSceneConfig.strAwardBGM);
        }

        public override void PlayLoseBGM()
        {
            WwiseManager.Instance.PlayBgmAudio(m_cSceneConfig.strLoseBGM);
        }

        /// <summary>
        /// Starts the configured background music and the ambient sound together.
        /// </summary>
        public override void PlaySceneBGM()
        {
            WwiseManager.Instance.PlayBgmAudio(m_cSceneConfig.strBGMID);
            WwiseManager.Instance.PlayAudio(m_cSceneConfig.strSoundAmb);
        }

        public override void StopSceneBGM()
        {                   
        }

        public override void PlayAudioByID(string strID, bool bCanBreak = true)
        {
            WwiseManager.Instance.PlayAudio(strID);
        }

        public void OnVisualUpdate(double elapseTimeLeft)
        {
            if (sceneDynamicBg != null)
            {
                sceneDynamicBg.Update();
            }            
        }
        /// <summary>
        /// Reads the speed stored for a layer; zero means none was set.
        /// </summary>
        public float GetLayerSpeedByType(EM_GROUNDLAYER eType)
        {
            return m_arrLayerSpeed[(int)eType];
        }

        public override void SetLayerSpeedByType(int nType, float fSpeed)
        {
            m_arrLayerSpeed[nType] = fSpeed;
        }

        /// <summary>
        /// Statically batches the child named SceneConfigData.strCombinName. It does nothing when
        /// the scene or that child is missing.
        /// </summary>
        public void SceneCombine()
        {
            if (objScene != null)
            {
                Transform bgTransform = objScene.transform.Find(SceneConfigData.strCombinName);
                if (bgTransform != null)
                {
                    StaticBatchingUtility.Combine(bgTransform.gameObject);
                }
            }
        }

        /// <summary>
        /// Activating re-enables the scene Animator, resumes the BGM and shows the scene.
        /// Deactivating also pauses the BGM and sets the main camera to clear to solid black, so
        /// the view is black while the scene is hidden.
        /// </summary>
        public override void SetSceneObjActived(bool active)
        {
            GameObject scene = ObjScene;
            Animator sceneAnimator = scene.GetComponent<Animator>();
            if (active)
            {
                sceneAnimator.enabled = true;
                (LSSingleton<AudioManager>.Instance as CAudioManager).PlayBGM();
                if (!scene.activeSelf)
                    scene.SetActive(true);
                return;
            }
            sceneAnimator.enabled = false;

            (LSSingleton<AudioManager>.Instance as CAudioManager).PauseBGM();

            (LSSingleton<CameraManager>.Instance as CCameraManager).SetMainCameraClearFlag(CameraClearFlags.SolidColor);
            (LSSingleton<CameraManager>.Instance as CCameraManager).SetMainCameraBackGroundColor(new Color(0, 0, 0));

            if(scene.activeSelf)
                scene.SetActive(false);
        }
         public override void SetActiveFrontground(bool isShow){
            // Instantiated objects carry a "(Clone)" suffix. Stripping it gives the prefab name,
            // and the Frontground node is looked up under a child of that same name.
            string strSceneName=this.objScene.name.Replace("(Clone)",""); 
            Transform trans = this.objScene.transform.Find(strSceneName + "/Frontground");
            if(trans!=null)JalreRia.Extension.Visible(trans.gameObject,isShow);
         }

        /// <summary>
        /// Handles an async scene load and returns unless the operation has finished. It takes the
        /// loaded scene at index 1, shows each of its root objects, then makes that scene the
        /// active one.
        /// </summary>
        public void OnCompletLoadScene(AsyncOperation async)
        {
            if (async==null) return;

            if (async.isDone == false) return;

            UnityEngine.SceneManagement.Scene scene = UnityEngine.SceneManagement.SceneManager.GetSceneAt(1);
            GameObject[] gameObjs = scene.GetRootGameObjects();
            for (int m = 0; m < gameObjs.Length; ++m)
            {
                LSLog.LogError("OnCompletLoadScene");
                JalreRia.Extension.Visible(gameObjs[m], true);
            }

            UnityEngine.SceneManagement.SceneManager.SetActiveScene(scene);
        }
    }
}
