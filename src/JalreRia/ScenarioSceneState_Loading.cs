/*
 * Runs the scenario scene's loading phase. It shows the room loading screen, starts a preload of
 * the scene data and waits until a DGMSG_ID_UI_PUSH message has arrived before building anything.
 * Once the preload reports ready, Create loads the scene asset, then loads the timeline asset
 * inside that callback, parents the timeline under the scene and hands the root and
 * PlayableDirector to the shared ScenarioSceneUnit. The state moves to Scene_Normal only when the
 * minimum loading time has run out and creation has finished. Leaving the state unloads the assets
 * recorded against it and hides the loading screen.
 */
using System;
using GameData;
using UnityEngine;

namespace JalreRia
{
    internal class ScenarioSceneState_Loading : GameState
    {
        private ScenarioSceneUnit scene;
        private float FixedLoadingTime = 1f;
        private TimeCounter loadingTime = new TimeCounter();
        /// <summary>
        /// Guards the transition so GotoBrotherState is issued once; it is cleared just before
        /// switching.
        /// </summary>
        private bool bCheckGotoNext = false;
        /// <summary>
        /// Set by the timeline callback, or directly by Create when either asset id is empty.
        /// </summary>
        private bool bCreateOK = false;
        /// <summary>
        /// Keeps Create from running again on later frames while the asynchronous asset loads are
        /// still pending.
        /// </summary>
        private bool bCreateStarted = false;
        /// <summary>
        /// Set by the DGMSG_ID_UI_PUSH listener; loading waits for it so the scene is built behind
        /// the loading screen.
        /// </summary>
        private bool bLoadHideOver = false;

        public ScenarioSceneState_Loading(int stateid, State parent):base(stateid, parent)
        {

        }
        protected override void OnStateInit(object parameter)
        {
            scene = (ScenarioSceneUnit)parameter;
            base.OnStateInit(parameter);
        }

        protected override void OnStateBegin(object[] parameter)
        {
            base.OnStateBegin(parameter);
            bLoadHideOver = false;
            // Registered here and removed in OnStateEnd, so only pushes during this state set
            // bLoadHideOver.
            Global.Messenger.AddListener(DgMsgID.DGMSG_ID_UI_PUSH, OnRoomLoadingStepHideCompltete);
            Global.Messenger.Broadcast<string>(DgMsgID.DGMSG_ID_LOADINGSCREEN_SHOW, "UIRoomLoadingCtrl");
            bCreateOK = false;
            bCreateStarted = false;
            // A new preload component is made on each entry; OnUpdate polls its PreloadOK before
            // Create runs.
            scene.preloadComponent = new ScenarioScenePreLoad(scene.sceneData);
            bCheckGotoNext = true;
            // Starts the minimum stay; even if creation finishes at once, the switch still waits
            // for this counter.
            loadingTime.Reset(FixedLoadingTime);
        }

        protected override void OnUpdate()
        {
            base.OnUpdate();
            if (bCheckGotoNext)
            {
                // 最少停留时间已经结束并且节点已经创建完成
                if (loadingTime.Update() && bCreateOK)
                {
                    // Cleared first so the brother-state switch happens once even if OnUpdate runs
                    // again before the state changes.
                    bCheckGotoNext = false;
                    GotoBrotherState(SceneState.Scene_Normal);
                }

                // 需要等待遮罩完全遮住之后才加载
                if(!bCreateOK && !bCreateStarted && bLoadHideOver && scene.preloadComponent.PreloadOK()){
                    // Marked as started before Create because the asset loads finish in later
                    // callbacks, and bCreateOK stays false until then.
                    bCreateStarted = true;
                    Create();
                }
            }
        }
          

        protected override void OnStateEnd()
        {
            base.OnStateEnd();
            // Releases the assets that the load callbacks recorded against this state with
            // AddToUsedAssets.
            AssetManager.UnloadAndRemoveUsedAsset(this);
            Global.Messenger.RemoveListener(DgMsgID.DGMSG_ID_UI_PUSH, OnRoomLoadingStepHideCompltete);
            Global.Messenger.Broadcast(DgMsgID.DGMSG_ID_SCENE_CLEARED);
            Global.Messenger.Broadcast<string>(DgMsgID.DGMSG_ID_LOADINGSCREEN_HIDE, "UIRoomLoadingCtrl");
        }

        private void OnRoomLoadingStepHideCompltete()//黑屏加载界面遮住场景
        {
             bLoadHideOver = true;
        }

        private void Create()
        {
            // Both ids are needed because the timeline is loaded only after the scene object
            // exists; if either is empty nothing is built and the state just waits out the minimum
            // time.
            if(!string.IsNullOrEmpty(scene.sceneData.sceneAssetId) && !string.IsNullOrEmpty(scene.sceneData.timelineAssetId))
            {
                AssetManager.globalAssetManager.LoadAssetObject(scene.sceneData.sceneAssetId, OnSceneAssetLoadedCallback());
            }
            else{
                bCreateOK = true;
            }
            
        }

        private Callback<string, UnityEngine.Object> OnSceneAssetLoadedCallback()
        {
            Callback<string, UnityEngine.Object> callback =  new Callback<string, UnityEngine.Object>((string str, UnityEngine.Object sceneObj) =>
            {
                // A null asset returns without setting bCreateOK, so the state stays in loading.
                if (sceneObj == null) return;
                AssetManager.AddToUsedAssets(this, str);
                GameObject objScene = UnityEngine.Object.Instantiate(sceneObj) as GameObject;
                objScene.transform.localPosition = Vector3.zero;
                objScene.transform.localScale = Vector3.one;
                // The timeline load is chained here so objScene already exists to parent the
                // timeline under.
                AssetManager.globalAssetManager.LoadAssetObject(scene.sceneData.timelineAssetId, OnTimelineAssetLoadedCallback(objScene));
            });
            return callback;
        }

        private Callback<string, UnityEngine.Object> OnTimelineAssetLoadedCallback(GameObject objScene)
        {
            Callback<string, UnityEngine.Object> callback =  new Callback<string, UnityEngine.Object>((string str, UnityEngine.Object obj) =>
            {
                if (obj == null) return;
                AssetManager.AddToUsedAssets(this, str);
                GameObject objTimeline = UnityEngine.Object.Instantiate(obj) as GameObject;
                objTimeline.transform.SetParent(objScene.transform);
                objTimeline.transform.localPosition = Vector3.zero;
                objTimeline.transform.localScale = Vector3.one;
                objTimeline.transform.localRotation = Quaternion.identity;
                // The root and timeline are published only after both loads succeed; the Normal
                // state uses both.
                scene.root = objScene;
                // Kept hidden until the Normal state shows it and starts playback.
                scene.root.Visible(false);
                scene.timeline = objTimeline.GetComponent<UnityEngine.Playables.PlayableDirector>();
                SetLayer("ScenarioScene", objScene);
                // Completes the readiness pair that OnUpdate checks together with the minimum
                // time.
                bCreateOK = true;
            });
            return callback;
        }
        public void SetLayer(string strLayer, object gameObj)
        {
            // NameToLayer turns the layer name into its index; the object overload then applies
            // that index.
            int nSceneLayer = LayerMask.NameToLayer(strLayer);
            SetLayer(nSceneLayer, gameObj as GameObject);
        }

        public void SetLayer(int nLayer, object gameObj)
        {
            if (gameObj != null)
            {
                // includeInactive true also covers disabled children, and the result includes the
                // root itself; e.g. a root with two children gets three layer assignments.
                Transform[] transforms = (gameObj as GameObject).GetComponentsInChildren<Transform>(true);
                for (int i = 0; i < transforms.Length; i++)
                {
                    transforms[i].gameObject.layer = nLayer;
                }
            }
        }
    }
}
