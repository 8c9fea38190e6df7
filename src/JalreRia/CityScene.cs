/*
 * Drives one town scene. The constructor reads the scene's table row and config, precomputes
 * street directions for City3D maps and subscribes five Messenger handlers, which Destroy must
 * later remove. Active loads the camera asset and then, inside its callback, the base scene asset.
 * Only after both are in place does it start audio and set the active flag that the room-event
 * handlers check. The load methods turn config door and NPC lists, the local player, buffered town
 * players and room members into entities through CityEntityFactory and the shared entity manager.
 * Spawn points after a path transmit come from a depth-first search over the door graph, with
 * results cached per scene pair in a static dictionary.
 */
using GameData;
using System.Collections.Generic;
using UnityEngine;
using AbstractVisual;
using Tableload;
using GameModel;
using DG;
using LUnity;
using UEGUI;

namespace JalreRia
{

    /// <summary>
    /// 层级：每一个城镇就是一个CityScene
    /// </summary>
    public class CityScene
    {

        /// <summary>
        /// 城镇表数据
        ///</summary>
        private StrucCTblTown sceneTableData;

        /// <summary>
        /// Stays at its default value when the town table has no row for the scene, so the
        /// City3D-only street arrays are then not built.
        /// </summary>
        public eMapType mapType;

        /// <summary>
        /// Owner whose entityManager receives every entity this scene creates or removes.
        /// </summary>
        private City cityManager;
        public int SceneID { get; set; }
        public int EnterDoorID { get; set; }
        public SceneDefine SceneType { get; set; }
        public CitySceneInfo SceneConfig { get; set; }

        protected AssetManager m_maAsset;

        /// <summary>
        /// Instance of the camera asset, made in Active's first load callback; null before that and
        /// after a failed load.
        /// </summary>
        private GameObject objCamera;
        /// <summary>
        /// Instance of the base scene asset; it exists only after the second, nested load in
        /// Active, so SceneCombine and the scroll setup depend on that load having finished.
        /// </summary>
        private GameObject objScene;
        public GameObject ObjScene { get { return objScene; } }

        /// <summary>
        /// Set true only at the end of the base scene callback, so room events that arrive while
        /// assets are still loading are ignored.
        /// </summary>
        private bool active = false;
        /// <summary>
        /// Set by Destroy; load callbacks that finish afterwards check it and unload their asset
        /// instead of instantiating it.
        /// </summary>
        private bool destroyed = false;

        /// <summary>
        /// Chooses the spawn rule in LoadScenePlayerHero and whether CheckShowEnterTownTip shows
        /// anything, so it has to be set before those run.
        /// </summary>
        public eSwitchType m_SwitchType;
        /// <summary>
        /// Scene the player came from; PATHTRANSMIT spawning searches for a connecting door only
        /// when this is nonzero and differs from SceneID.
        /// </summary>
        public int lastSceneId;    //最后一个场景ID

        /// <summary>
        /// For City3D maps the constructor overwrites cityStreetAgnle with 360 / cityStreetCount in
        /// integer arithmetic, so 5 streets give 72 degrees.
        /// </summary>
        public int cityStreetCount = 5;
        public float cityStreetAgnle = 90;
        /// <summary>
        /// Yaw of street 0; InitCameraDir steps down from it.
        /// </summary>
        private readonly Vector3 startAngle = new Vector3(0, 180, 0);
        /// <summary>
        /// Both arrays have cityStreetCount entries and are indexed by the integer parsed from the
        /// town row's m_strTransmitTip; they stay null unless the map is City3D.
        /// </summary>
        public Vector3[] cameraDirs;
        public float[] streetAngleYs;

        /// <summary>
        /// Each AddListener call here is paired with a RemoveListener call in Destroy, so a scene
        /// keeps receiving these events until it is destroyed.
        /// </summary>
        public CityScene(int _sceneID,int _EnterDoorID,City cityManager)
        {
            SceneID = _sceneID;
            EnterDoorID = _EnterDoorID;
            this.cityManager = cityManager;
            m_maAsset = WorldManager.Instance().GetLayer<AssetLayer>().GetManager();
            // SceneConfig comes from the city scene data and sceneTableData from the town table;
            // both are keyed by SceneID.
            SceneConfig = SceneData.GetSceneInfo(SceneID);
            SceneType = SceneConfig.sceneType;
            sceneTableData = tablemgr.Instance.g_oTblTown.Get(SceneID);
            if (sceneTableData != null)
            {
                mapType = (eMapType)sceneTableData.m_nMapType;
            }
            active = false;

            if (mapType == eMapType.City3D)
            {
                // The street angle is recomputed before InitCameraDir, which uses it as its step.
                cityStreetAgnle = 360 / cityStreetCount;
                InitCameraDir();
            }

            Global.Messenger.AddListener<MatchMemberInfo, LobbyRoomType>(DgMsgID.ADD_SOMEONE, OnAddSomeOne);
            Global.Messenger.AddListener<MatchMemberInfo, LobbyRoomType>(DgMsgID.SOMEONE_CHANGEBUDDY, OnSomeOneChangeBuddy);
            Global.Messenger.AddListener<long>(DgMsgID.REMOVE_SOMEONE, OnRemoveSomeOne);
            Global.Messenger.AddListener(DgMsgID.CHANGE_PLAYER_BUDDY, OnExChangeHero);
            Global.Messenger.AddListener<List<protocol.TownPlayerItem>>(DgMsgID.TCore2UGUI_NtfOtherPlayers, OnTownPlayers);
        }

        /// <summary>
        /// Reuses this instance for another scene id. The table data and map type are refreshed,
        /// the old scene's jump points are removed, and then the new scene's are added without
        /// preload. The camera, scene assets, street arrays and listeners are left as they are.
        /// </summary>
        public void Init(int _sceneID, int _enterDoorID)
        {
            SceneID = _sceneID;
            EnterDoorID = _enterDoorID;
            sceneTableData = tablemgr.Instance.g_oTblTown.Get(SceneID);
            if (sceneTableData != null)
            {
                mapType = (eMapType)sceneTableData.m_nMapType;
            }
            // Runs before SceneConfig is replaced, so it removes the jump points from the previous
            // scene's door list, not the new one's.
            UnloadJumpPointEntity();
            SceneConfig = SceneData.GetSceneInfo(SceneID);
            SceneType = SceneConfig.sceneType;

            // 加载跳转点
            LoadJumpPointEntityWithoutPreload();
        }

        /// <summary>
        /// Fills one yaw and one horizontal unit direction per street, rotating by -cityStreetAgnle
        /// each time. With 5 streets the yaws are 180, 108, 36, -36 and -108. Street 0's direction
        /// is Euler(0,180,0) applied to forward, which is (0,0,-1); street 1 at 108 degrees gives
        /// about (0.951, 0, -0.309).
        /// </summary>
        private void InitCameraDir()
        {
            cameraDirs = new Vector3[cityStreetCount];
            streetAngleYs=new float[cityStreetCount];
            Vector3 nowAngle = startAngle;
            float addAngle = cityStreetAgnle;
            for (int i = 0; i < cityStreetCount; i++)
            {
                streetAngleYs[i] = nowAngle.y;
                cameraDirs[i] = (Quaternion.Euler(nowAngle) * Vector3.forward).normalized;
                nowAngle.y -= addAngle;
            }

        }

        /// <summary>
        /// Returns at once when already active. Otherwise the ground pick data and walk bounds are
        /// set synchronously, and the rest happens in asset load callbacks.
        /// </summary>
        public void Active()
        {
            if (active)
            {
                return;
            }
            WorldManager.Instance().m_CityGame.GroundPickManager.ParsePickData(SceneConfig.citySceneMapData.strPickDataAssetID);
            WorldManager.Instance().m_CityGame.GroundPickManager.SetBoundMode(
                            SceneConfig.citySceneMapData.nWalkBoundLeft, SceneConfig.citySceneMapData.nWalkBoundRight, true);

            // The base scene load starts only inside this callback, so a camera asset that loads
            // as null stops the whole activation and active stays false.
            AssetManager.globalAssetManager.LoadAssetObject(SceneConfig.citySceneMapData.strCameraAssetID, delegate (string str, Object cameraObj)
            {
                if (cameraObj == null)
                    return;
                // A scene destroyed while loading gives the loaded asset back at once.
                if (destroyed)
                {
                    AssetManager.globalAssetManager.UnloadAsset(str);
                    return;
                }
                // Registers the asset under this scene so that Destroy's UnloadAndRemoveUsedAsset
                // releases it.
                AssetManager.AddToUsedAssets(this, str);
                objCamera = Object.Instantiate(cameraObj) as GameObject;
                objCamera.transform.position = Vector3.zero;

                CCameraManager cameraManager = CameraManager.Instance as CCameraManager;
                cameraManager.SetMainCamera(objCamera);

                cameraManager.SetBoundMode(SceneConfig.citySceneMapData.nCameraBoundLeft,
                    SceneConfig.citySceneMapData.nCameraBoundRight, true);
                // The deltas are the gaps between the walk and camera bounds on each side; for
                // example, walk left -1000 and camera left -800 give 200.
                cameraManager._nDeltaX_L = Mathf.Abs(SceneConfig.citySceneMapData.nWalkBoundLeft - SceneConfig.citySceneMapData.nCameraBoundLeft);
                cameraManager._nDeltaX_R = Mathf.Abs(SceneConfig.citySceneMapData.nWalkBoundRight - SceneConfig.citySceneMapData.nCameraBoundRight);

                cameraManager.RecordCameraParam();
                cameraManager.SetCameraMaxSpeed(new Vector3(15, 10, 10));

                // Street facing is applied only for City3D maps, the only case in which cameraDirs
                // exists.
                if (mapType == eMapType.City3D)
                {
                    WorldManager.Instance().m_CityGame.CulculateCurrentTurnAngle(SceneID);
                    ResetCityCameraSide();
                }

                AssetManager.globalAssetManager.LoadAssetObject(SceneConfig.citySceneMapData.strBaseAssetID, delegate (string str2, Object obj)
                {
                    if (obj == null)
                        return;
                    if (destroyed)
                    {
                        AssetManager.globalAssetManager.UnloadAsset(str2);
                        return;
                    }
                    AssetManager.AddToUsedAssets(this, str2);
                    // The instance is put on the BaseScene layer before SceneLayerRender sets up
                    // its render queues.
                    objScene = Object.Instantiate(obj) as GameObject;
                    LSSingleton<LSVisualhelper>.Instance.SetLayer("BaseScene", objScene);

                    Transform sceneNode = objScene.transform.Find("Bundlescene");
                    // Eight scroll speed slots. When the Bundle_Scene opts in through bUseMine,
                    // indices 2 to 4 take the medium speeds and 5 to 7 the back speeds; slots 0
                    // and 1 stay 0 here.
                    float[] fScrollInfo = new float[8] { 0.0f, 0.0f, 0.0f, 0.0f, 0.0f, 0.0f, 0.0f, 0.0f };
                    // Without a Bundlescene child the vertical camera bounds fall back to -20 and
                    // 20; a child that has no Bundle_Scene component leaves them unchanged.
                    if (sceneNode != null)
                    {
                        Bundle_Scene boundle_scene = sceneNode.GetComponent<Bundle_Scene>();
                        if (boundle_scene != null)
                        {
                            (CameraManager.Instance as CCameraManager).SetCameraBoundV
                               (boundle_scene.boundfront, boundle_scene.boundback);
                            if (boundle_scene.bUseMine)
                            {
                                fScrollInfo[5] = boundle_scene.backSpeed;
                                fScrollInfo[6] = boundle_scene.backSpeed2;
                                fScrollInfo[7] = boundle_scene.backSpeed3;

                                fScrollInfo[2] = boundle_scene.medSpeed;
                                fScrollInfo[3] = boundle_scene.medSpeed2;
                                fScrollInfo[4] = boundle_scene.medSpeed3;
                            }
                        }
                    }
                    else
                    {
                        (CameraManager.Instance as CCameraManager).SetCameraBoundV(-20, 20);
                    }

                    //动态调整层级深度,增加层级间的追踪效果
                    SceneLayerRender.InitSceneRenderQ(objScene);

                    //sence move.
                    bool bExitScrollInfo = false;
                    int iL = 0;
                    int iU = 8;
                    // A SceneGroundMove component is added only if at least one slot is nonzero;
                    // then all eight slots, zeros included, are passed to it by index.
                    for (int i = iL; i < iU; i++)
                    {
                        if (fScrollInfo[i] != 0.0f)
                        {
                            bExitScrollInfo = true;
                            break;
                        }
                    }
                    if (bExitScrollInfo)
                    {
                        SceneGroundMove sceneGroundMovementScript = objScene.AddComponent<SceneGroundMove>();
                        sceneGroundMovementScript.SetCameraFlag(true);
                        for (int i = iL; i < iU; i++)
                        {
                            sceneGroundMovementScript.SetSpeed(i, fScrollInfo[i]);
                        }
                    }

                    // Audio starts only once both assets are in place.
                    PlayBgm();
                    PlayAmbEvent();

                    active = true;  
                });
            });
        }

        /// <summary>
        /// 播放Bgm
        /// </summary>
        public void PlayBgm()
        {
            WwiseManager.Instance.PlayBgmAudio(SceneConfig.citySceneMapData.strBGM);
        }

        /// <summary>
        /// Holds only the emitters spawned for 3D ambients. 2D ambients are played without an
        /// emitter and are not tracked, so CheckDestoryAmb does not touch them.
        /// </summary>
        private List<WwiseEmitter> ambEmitters = new List<WwiseEmitter>();
        /// <summary>
        /// 播放环境音效
        /// </summary>
        private void PlayAmbEvent()
        {
            // The base ambient sound plays even when the ambient list is null or empty.
            WwiseManager.Instance.PlayAudio(SceneConfig.citySceneMapData.strSoundAmb);
            if (SceneConfig.citySceneMapData.ambientList == null) return;
            if (SceneConfig.citySceneMapData.ambientList.Count == 0) return;
            foreach (SceneAmbient ambient in SceneConfig.citySceneMapData.ambientList)
            {
                if (ambient.is3D)
                {
                    // Each 3D ambient gets its own emitter at the converted position, and the
                    // sound plays on that emitter.
                    LVector3 direct = LSDataHelper.LSVector2U3DVector(ambient.position);
                    Vector3 d = new Vector3(direct.x, direct.y, direct.z);
                    WwiseEmitter emitter = WwiseManager.Instance.Spawn("ambient",d);
                    WwiseManager.Instance.PlayAudio(emitter, ambient.name);
                    ambEmitters.Add(emitter);
                }
                else
                {
                    WwiseManager.Instance.PlayAudio(ambient.name);
                }
            }

        }

        /// <summary>
        /// Hands every tracked emitter back through WwiseManager.Recovery, walking from the end so
        /// that RemoveAt does not shift entries not yet visited; the list is empty afterwards.
        /// </summary>
        private void CheckDestoryAmb()
        {
            if (ambEmitters == null || ambEmitters.Count == 0) return;
            for (int i = ambEmitters.Count - 1; i >= 0; i--)
            {
                WwiseEmitter emitter = ambEmitters[i];
                ambEmitters.RemoveAt(i);
                WwiseManager.Instance.Recovery(emitter);
            }
        }

        /// <summary>
        /// Both methods only toggle visibility and do nothing before the camera asset has been
        /// instantiated.
        /// </summary>
        public void ShowCityCamera()
        {
            if (objCamera != null)
                objCamera.Visible(true, true);
        }

        public void HideCityCamera()
        {            
            if (objCamera != null)
                objCamera.Visible(false, true);
        }

        /// <summary>
        /// Turns the camera to face down the current street by looking along the negated street
        /// direction. Street 0's direction (0,0,-1) negated is (0,0,1), which gives yaw 0. Street 1
        /// at 108 degrees gives yaw 288, the street yaw plus 180. Nothing changes when
        /// m_strTransmitTip does not parse as an integer. The parsed value must be a valid street
        /// index, and cameraDirs must exist, which only City3D maps ensure.
        /// </summary>
        public void ResetCityCameraSide()
        {
            CCameraManager cameraManager = CameraManager.Instance as CCameraManager;
            if (cameraManager != null )
            {
                int transSideId;
                if (sceneTableData != null && int.TryParse(sceneTableData.m_strTransmitTip,out transSideId))
                {
                    Vector3 temp = Quaternion.LookRotation(-cameraDirs[transSideId]).eulerAngles;

                    cameraManager.SetCameraAngleY(temp.y);
                }
            }
        }

        /// <summary>
        /// Sets the local player's yaw to the current street's angle. It indexes streetAngleYs
        /// directly, so it relies on a City3D map having built that array. Non-local or non-City
        /// entities are left as they are.
        /// </summary>
        public void ResetPlayerFace()
        {
            CityEntity playerEntity = cityManager.entityManager.curEntity as CityEntity;
            if (playerEntity != null && playerEntity.IsLocalPlayer)
            {
                int transSideId;
                if (sceneTableData != null && int.TryParse(sceneTableData.m_strTransmitTip, out transSideId))
                {
                    playerEntity.Transform.SetRotatetionY(streetAngleYs[transSideId]);
                }
            }
        }

        /// <summary>
        /// Same as the parameterless form, but for a given hero, and it also does nothing when
        /// streetAngleYs is null.
        /// </summary>
        public void ResetPlayerFace(CityEntity curHero)
        {
            if (curHero != null && curHero.IsLocalPlayer)
            {
                int transSideId;
                if (sceneTableData != null && int.TryParse(sceneTableData.m_strTransmitTip, out transSideId) && streetAngleYs != null)
                {
                    curHero.Transform.SetRotatetionY(streetAngleYs[transSideId]);
                }
            }
        }

        /// <summary>
        /// Returns the current street's yaw, or 0 when the row is missing, the tip is not an
        /// integer or the map has no street arrays.
        /// </summary>
        public float GetCurrentStreetAngle()
        {
            int transSideId;
            if (sceneTableData != null && int.TryParse(sceneTableData.m_strTransmitTip, out transSideId) && streetAngleYs != null)
            {
                return streetAngleYs[transSideId];
            }
            return 0;
        }

        /// <summary>
        /// Parses another scene's m_strTransmitTip but looks the index up in this scene's
        /// streetAngleYs, so both scenes are treated as sharing one street layout. It expects the
        /// town table to hold a row for sceneID.
        /// </summary>
        public float GetStreetAngleBySceneID(int sceneID)
        {
            StrucCTblTown sceneData = tablemgr.Instance.g_oTblTown.Get(sceneID);
            int transSideId;
            if (int.TryParse( sceneData.m_strTransmitTip, out transSideId ) && streetAngleYs != null)
            {
                return streetAngleYs[transSideId];
            }
            return 0;
        }

        /// <summary>
        /// Returns the sine and cosine of the negated street yaw, defaulting to (0, 1), a zero
        /// turn, when the tip does not parse. For a yaw of 108 degrees, sin(-108°) ≈ -0.951 and
        /// cos(-108°) ≈ -0.309; for 180 degrees they are about 0 and -1. Like
        /// GetStreetAngleBySceneID, it expects a table row for sceneId.
        /// </summary>
        public void CulculateCurrentTurnAngle(int sceneId, out float sinAngle, out float cosAngle)
        {
            sinAngle = 0f;
            cosAngle = 1;
            StrucCTblTown sceneData = tablemgr.Instance.g_oTblTown.Get(sceneId);
            int transSideId;
            if (int.TryParse(sceneData.m_strTransmitTip, out transSideId))
            {
                float fCurAngle = streetAngleYs[transSideId] * Mathf.Deg2Rad;
                sinAngle = Mathf.Sin(-fCurAngle);
                cosAngle = Mathf.Cos(-fCurAngle);
            }
        }

        public void LoadSceneFinished()
        {
            CheckShowEnterTownTip();
        }

        /// <summary>
        /// Room scenes and scene ids of 0 or less show nothing. After ENTERTOWN the tip appears
        /// only on the first entry after login, because IsLogin is cleared here, and it goes
        /// through DelayInvoke(1). Other switch types show it at once.
        /// </summary>
        private void CheckShowEnterTownTip()
        {
            if (SceneID <= 0 || m_SwitchType == eSwitchType.ROOM)
            {
                return;
            }
            if (m_SwitchType == eSwitchType.ENTERTOWN)
            {
                if (ModelLayer.Instance.worldMapModel.IsLogin)
                {
                    ModelLayer.Instance.worldMapModel.IsLogin = false;
                    UETimerManager.Instance.DelayInvoke(1, ShowCityTip);
                }
            }
            else
            {
                ShowCityTip();
            }
        }

        private void ShowCityTip()
        {
            // Room towns get no name banner; for other towns the banner text is the town name
            // passed through GetLanguageStr.
            StrucCTblTown tblPlace = tablemgr.Instance.g_oTblTown.Get(SceneID);
            if (tblPlace != null && tblPlace.m_nTownType != SceneDefine.ROOM_SCENE.GetHashCode())
            {
                Global.Messenger.Broadcast<string, object>(DgMsgID.SHOW_PANEL, "UICommonTextCtrl", tblPlace.m_strTownName.GetLanguageStr());
            }
            // Town type 3 opens the guild panel and sets the back type. A pending GuildBattle or
            // HeroesWar copy flag opens its panel once and is then reset to NULL, so the next
            // entry does not reopen it. Any other town, or a missing row, closes the guild panel
            // and restores the main UI task.
            if (tblPlace != null && tblPlace.m_nTownType == 3)
            {
                Global.Messenger.Broadcast<string>(DgMsgID.SHOW_PANEL, "UGUI_guildMainCtrl");
                CityGame.backType = LobbyBackType.BT_Guild;
                if (ModelLayer.Instance.pvmModel.m_eCopyFlag == eCopyEnterFlag.GuildBattle)
                {
                    Global.Messenger.Broadcast<string>(DgMsgID.SHOW_PANEL, "UGUI_guildBattleChapterCtrl");
                    ModelLayer.Instance.pvmModel.m_eCopyFlag = eCopyEnterFlag.NULL;
                }
                else if (ModelLayer.Instance.pvmModel.m_eCopyFlag == eCopyEnterFlag.HeroesWar)
                {
                    Global.Messenger.Broadcast<int>(DgMsgID.UGUI_OPEN_HEROESWAR, ModelLayer.Instance.heroesWarModel._City);
                    ModelLayer.Instance.pvmModel.m_eCopyFlag = eCopyEnterFlag.NULL;
                }
            }
            else
            {
                Global.Messenger.Broadcast<string>(DgMsgID.HIDE_PANEL, "UGUI_guildMainCtrl");
                Global.Messenger.Broadcast(DgMsgID.RECOVER_MAINUI_TASK);
                CityGame.backType = LobbyBackType.BT_None;
            }
        }



        #region 城镇内的实体

        /// <summary>
        /// 加载城镇的跳转点
        /// </summary>
        public void LoadJumpPointEntity()
        {
            // Creates one jump point entity per door id in the config; ids without door info are
            // logged and skipped. The only difference from LoadJumpPointEntityWithoutPreload is
            // that this passes true to AddJumpEntity.
            for (int i = 0; i < SceneConfig.CityJumpPointId.Count; i++)
            {
                int doorId = SceneConfig.CityJumpPointId[i];
                CitySceneDoorInfo doorInfo = DataLayer.Instance.citySceneData.GetDoorInfo(doorId);
                if (doorInfo != null)
                {
                    CityEntity cityJumpPointEntity = CityEntityFactory.CreateJumpPoint(doorInfo);
                    cityManager.entityManager.AddJumpEntity(cityJumpPointEntity, true);
                }
                else
                {
                    LSLog.LogError("Error: City Scene Door Info Is Null !  doorId : " + doorId);
                }
            }
        }

        /// <summary>
        /// 加载城镇的跳转点,增加进入的时候不预置打开的模型
        /// </summary>
        public void LoadJumpPointEntityWithoutPreload()
        {
            for (int i = 0; i < SceneConfig.CityJumpPointId.Count; i++)
            {
                int doorId = SceneConfig.CityJumpPointId[i];
                CitySceneDoorInfo doorInfo = DataLayer.Instance.citySceneData.GetDoorInfo(doorId);
                if (doorInfo != null)
                {
                    CityEntity cityJumpPointEntity = CityEntityFactory.CreateJumpPoint(doorInfo);
                    // The false flag here is the only difference from LoadJumpPointEntity; Init
                    // uses this form.
                    cityManager.entityManager.AddJumpEntity(cityJumpPointEntity, false);
                }
                else
                {
                    LSLog.LogError("Error: City Scene Door Info Is Null !  doorId : " + doorId);
                }
            }
        }

        /// <summary>
        /// 卸载场景上所有跳转点
        /// </summary>
        public void UnloadJumpPointEntity()
        {
            for (int i = 0; i < SceneConfig.CityJumpPointId.Count; i++)
            {
                int doorId = SceneConfig.CityJumpPointId[i];
                CitySceneDoorInfo doorInfo = DataLayer.Instance.citySceneData.GetDoorInfo(doorId);
                if (doorInfo != null)
                {
                    // Each door's entity is looked up by its door info nId and removed; door ids
                    // without info are only logged.
                    CityEntity cityJumpPointEntity = cityManager.entityManager.GetJumppointCityEntityByUid(doorInfo.nId);
                    cityManager.entityManager.RemoveEntity(cityJumpPointEntity);
                }
                else
                {
                    LSLog.LogError("Error: City Scene Door Info Is Null !  doorId : " + doorId);
                }
            }
        }


        /// <summary>
        /// 加载城镇上的NPC
        /// </summary>
        public void LoadNpcEntity()
        {
            // One NPC entity per function id in CityFunIDList; ids with no NPC info are logged and
            // skipped.
            for (int i = 0; i < SceneConfig.CityFunIDList.Count; i++)
            {
                int functionID = SceneConfig.CityFunIDList[i];
                CitySceneNpcInfo funcInfo = DataLayer.Instance.citySceneData.GetNpcInfo(functionID);
                if (funcInfo != null)
                {
                    CityEntity entity = CityEntityFactory.CreateNpcEntity(funcInfo);
                    cityManager.entityManager.AddNPCEntity(entity, true);
                }
                else
                {
                    LSLog.LogError("Error: City Scene Function Info Is Null !  functionID : " + functionID);
                }
            }
        }


        /// <summary>
        /// 加载玩家＋伙伴
        /// </summary>
        public void LoadScenePlayerHero()
        {
            // Builds the local player's data with position zero and RightDir, then lets
            // m_SwitchType override them; switch types not listed below keep those defaults.
            PlayerModel playerModel = ModelLayer.Instance.playerModel;
            CityPlayerData playerData = new CityPlayerData();
            playerData.playerId = playerModel.GetPlayerAttrInt64(PlayerAttrID.roleId);
            playerData.templateId = playerModel.GetPlayerAttrInt(PlayerAttrID.buddyUpId);
            playerData.nickName = playerModel.GetPlayerAttrString(PlayerAttrID.nickName);
            playerData.uid = playerModel.TownUid;
            playerData.bornPos = LSVector.Zero;
            playerData.bornDir = RightDir;
            playerData.fashionId = ModelLayer.Instance.heroModel.GetAttrValueInt(playerData.templateId, AttrID.fashionId);
            playerData.showInfo = playerModel.m_MasterModel.GetMasterShowInfo();

            switch (m_SwitchType)
            {
                case eSwitchType.ENTERTOWN:
                    {
                        //入口点为login传过来的pos
                        if (ModelLayer.Instance.worldMapModel != null)
                        {
                            // ENTERTOWN takes x and z from the world map model's saved position;
                            // direction 1 maps to RightDir and any other value to LeftDir.
                            playerData.bornPos.x = ModelLayer.Instance.worldMapModel.position.x;
                            playerData.bornPos.z = ModelLayer.Instance.worldMapModel.position.z;
                            playerData.bornDir = ModelLayer.Instance.worldMapModel.direction==1 ? RightDir : LeftDir;
                        }
                        break;
                    }
                case eSwitchType.JUMP:
                    {
                        // JUMP spawns at a random point in the entry door's range and takes its
                        // facing from the jump point table's m_nBornDirection. That table is
                        // expected to hold a row for every door id that has door info.
                        playerData.bornPos = GetDoorBornPos(EnterDoorID);
                        CitySceneDoorInfo doorInfo = SceneData.GetDoorInfo(EnterDoorID);
                        if (doorInfo != null)
                        {
                            //nBornDirection 1正 0逆
                            StrucCTblJumpPoint jumpInfo = tablemgr.Instance.g_oTblJumpPoint.Get(EnterDoorID);
                            playerData.bornDir = (jumpInfo.m_nBornDirection == 1) ? RightDir : LeftDir;                           
                        }
                        break;
                    }
                case eSwitchType.NPCTRANSMIT:
                case eSwitchType.MAPTRANSMIT:
                    {
                        // Both transmit types start at the town's configured born position and
                        // take only the facing from the world map model.
                        LSVector vBorn = GameUtility.GetTownBornPos((int)SceneID);
                        playerData.bornPos = vBorn;
                        if (ModelLayer.Instance.worldMapModel != null)
                            playerData.bornDir = ModelLayer.Instance.worldMapModel.direction == 1 ? RightDir : LeftDir;
                        break;
                    }
                case eSwitchType.PATHTRANSMIT:
                    {
                        // PATHTRANSMIT starts at the town born position. When the player came from
                        // another known scene, it instead spawns near the door in this scene that
                        // the door search reaches from lastSceneId. With no path (-1), the town
                        // born position stays.
                        LSVector vBorn = GameUtility.GetTownBornPos((int)SceneID);
                        playerData.bornPos = vBorn;
                        if (lastSceneId != 0 && lastSceneId != SceneID)
                        {
                            int temp = FindTargetSceneDoor(lastSceneId, SceneID, 0, false);
                            if (temp != -1)
                            {
                                playerData.bornPos = GetDoorBornPos(temp);
                                playerData.bornDir = ModelLayer.Instance.worldMapModel.direction == 1 ? RightDir : LeftDir;
                            }
                        }
                        break;
                    }
            }

            // true marks the entity as local, and SetCurEntity makes it the current entity.
            CityEntity entity = CityEntityFactory.CreatePlayerEntity(playerData, true);
            cityManager.entityManager.SetCurEntity(entity, true);
        }
        /// <summary>
        /// The other players of the town's player list, kept until the scene has loaded (static: on a map switch
        /// the list comes before the new scene is made).
        /// </summary>
        private static List<protocol.TownPlayerItem> m_listTownPlayers;

        private void OnTownPlayers(List<protocol.TownPlayerItem> items)
        {
            // Overwrites any list not yet consumed, so the latest notification wins.
            m_listTownPlayers = items;
        }

        /// <summary>The other players of the player list stand where the server saw them (its y is the ground's z).</summary>
        public void LoadTownPlayerHero()
        {
            // The stored list is used once. The local player is skipped, each other player is
            // added as a non-local entity facing RightDir, and the list is cleared afterwards, so
            // a second call adds nothing until a new notification arrives.
            if (m_listTownPlayers == null)
                return;
            for (int i = 0; i < m_listTownPlayers.Count; i++)
            {
                protocol.TownPlayerItem item = m_listTownPlayers[i];
                if (item.user_id == ModelLayer.Instance.playerModel.GetPlayerAttrInt64(PlayerAttrID.roleId))
                    continue;
                CityPlayerData playerData = new CityPlayerData();
                playerData.playerId = item.user_id;
                playerData.templateId = item.buddy_up;
                playerData.nickName = item.nickname;
                playerData.fashionId = item.fashion_id;
                // Server x and y are scaled by City.POSRATIO; the height is always 0.
                playerData.bornPos = new LSVector(item.x * City.POSRATIO, 0, item.y * City.POSRATIO);
                playerData.bornDir = RightDir;
                cityManager.entityManager.AddPlayerEntity(CityEntityFactory.CreatePlayerEntity(playerData, false), true);
                Debug.Log("CityScene " + SceneID + ": town player " + item.user_id + " " + item.nickname);
            }
            m_listTownPlayers = null;
        }

        /// <summary>
        /// 计算相应传送门位置一定范围内的随机坐标点
        /// </summary>
        public LSVector GetDoorBornPos(int doorId)
        {
            // Returns zero when the door has no info. The bounds are cast to int, and the integer
            // Random.Range excludes its maximum, so min x 100.7 and max x 300.2 give Range(100,
            // 300), a value from 100 to 299. Equal bounds return that bound. y stays 0.
            LSVector pos = LSVector.Zero;
            CitySceneDoorInfo doorInfo = DataLayer.Instance.citySceneData.GetDoorInfo(doorId);
            if (doorInfo != null)
            {
                pos.x = Random.Range((int)doorInfo.enterBornPos.enterPosMin.x, (int)doorInfo.enterBornPos.enterPosMax.x);
                pos.z = Random.Range((int)doorInfo.enterBornPos.enterPosMin.z, (int)doorInfo.enterBornPos.enterPosMax.z);
            }
            return pos;
        }

        /// <summary>
        /// 获的传送门中点的坐标（地面辅助验证）
        /// </summary>
        public LSVector GetDoorMidBornPos(int doorId)
        {
            // Midpoint of the door's spawn box, y included; min (100,0,0) and max (300,0,40) give
            // (200,0,20). Returns zero when the door has no info.
            LSVector pos = LSVector.Zero;
            CitySceneDoorInfo doorInfo = DataLayer.Instance.citySceneData.GetDoorInfo(doorId);
            if (doorInfo != null)
            {
                pos = (doorInfo.enterBornPos.enterPosMin + doorInfo.enterBornPos.enterPosMax) * 0.5f;
            }
            return pos;
        }

        /// <summary>
        /// 在最后一个场景和当前场景找到目标传送门ID（根据传送门关系深度搜索）
        /// </summary>
        /// <param name="curSceneId"> 当前场景 </param>
        /// <param name="targetSceneId"> 目标场景 </param>
        /// <param name="enterDoorID"> 从哪个传送门进入的(isLoop=true时，避免回头舞) </param>
        /// <param name="isLoop"> 是否深度或循环查询判断 </param>
        /// <returns></returns>
        private int FindTargetSceneDoor(int curSceneId, int targetSceneId, int enterDoorID, bool isLoop)
        {
            // The result is the door id on the target scene's side (nDestinationDoorId), not a
            // door of curSceneId, and -1 means no path of two-scene doors was found. Example: A
            // has door a1 to B, arriving at b1, and B has b2 to C, arriving at c1. Find(A, C)
            // checks a1; B is not C, so it recurses into Find(B, C, b1). There b1 is dropped and
            // b2 leads to C, so c1 comes back and is cached as "A-C".
            int targetDoorID = -1;  //两场景中间没有传送门 返回-1

            // The key has the form "cur-target", for example "1001-1002". Only top-level calls
            // (isLoop false) write it, but nested calls read it too.
            string key = curSceneId.ToString() + "-" + targetSceneId.ToString();

            if (dictTargetScene.ContainsKey(key))
            {
                return dictTargetScene[key];
            }

            CitySceneData sceneData = DataLayer.Instance.citySceneData;
            CitySceneInfo targetSceneData = sceneData.GetSceneInfo(targetSceneId);
            CitySceneInfo curSceneData = sceneData.GetSceneInfo(curSceneId);

            // A missing scene gives -1; the miss is cached only for a top-level call.
            if (targetSceneData == null || curSceneData == null)
            {               
                if (!isLoop)
                {
                    dictTargetScene[key] = -1;
                }                
                return targetDoorID;
            }


            // A top-level call starts a fresh path; nested calls share it, so cycles between
            // scenes come to an end.
            if (!isLoop)
            {
                searchPathScenes.Clear();
            }
            // A scene already on the current search path is not entered again.
            if (!searchPathScenes.Add(curSceneId))
            {
                return targetDoorID;
            }

            // Works on a copy, so dropping the entry door does not alter the config list. In
            // nested calls the entry door is the arrival door in this scene, and dropping it keeps
            // the search from going straight back; at top level 0 is passed.
            List<int> list = new List<int>(curSceneData.CityJumpPointId);

            //移除进入门（第一次外部调用时，enterDoorID=0 无关）
            list.Remove(enterDoorID);

            foreach (int doorId in list)
            {
                CitySceneDoorInfo doorSceneData = sceneData.GetDoorInfo(doorId);

                // Only TowSceneJump doors are followed. The first door in list order that reaches
                // the target, directly or through deeper scenes, wins, so the result is the first
                // path found, not necessarily the shortest.
                if (doorSceneData.nJumpType == (int)JumpTypeDefine.TowSceneJump)
                {
                    if (doorSceneData.nDestinationId == targetSceneId)
                    {
                        targetDoorID = doorSceneData.nDestinationDoorId;
                        break;
                    }

                    //根据当前门的目标场景和最终场景 进一步深度查询 跳出当前循环
                    int indexId = FindTargetSceneDoor(doorSceneData.nDestinationId, targetSceneId, doorSceneData.nDestinationDoorId, true);

                    if (indexId != -1)
                    {
                        targetDoorID = indexId;
                        break;
                    }
                }
            }
            // Taking the scene off the path lets other branches pass through it again.
            searchPathScenes.Remove(curSceneId);
            if (!isLoop)
            {
                dictTargetScene[key] = targetDoorID;
            }             
            return targetDoorID;
        }

        /// <summary>
        /// Reads the static cache; an absent key gives -1, the same value FindTargetSceneDoor uses
        /// for no path.
        /// </summary>
        private int GetTargetSceneDoorInDict(string key)
        {
            if (dictTargetScene.ContainsKey(key))
            {
                return dictTargetScene[key];
            }
            return -1;

        }

        /// <summary>
        /// Writes the cache directly, replacing any earlier result for the key.
        /// </summary>
        private void SetTargetSceneDoorInDict(string key, int value)
        {
            dictTargetScene[key] = value;
        }



        /// <summary>
        /// 修改伙伴
        /// </summary>
        public void ChangeScenePlayerHero(LSVector v)
        {
            // Rebuilds the local player at the given x and z, with the current buddy and fashion
            // and the facing from the world map model; the y of the given vector and the switch
            // type play no part.
            PlayerModel playerModel = ModelLayer.Instance.playerModel;
            CityPlayerData playerData = new CityPlayerData();
            playerData.playerId = playerModel.GetPlayerAttrInt64(PlayerAttrID.roleId);
            playerData.templateId = playerModel.GetPlayerAttrInt(PlayerAttrID.buddyUpId);
            playerData.nickName = playerModel.GetPlayerAttrString(PlayerAttrID.nickName);
            playerData.uid = playerModel.TownUid;
            playerData.bornPos = LSVector.Zero;
            playerData.bornDir = RightDir;
            playerData.fashionId = ModelLayer.Instance.heroModel.GetAttrValueInt(playerData.templateId, AttrID.fashionId);
            playerData.bornPos.x = v.x;
            playerData.bornPos.z = v.z;
            playerData.bornDir = (ModelLayer.Instance.worldMapModel.direction == 1) ? RightDir : LeftDir;
            playerData.showInfo = playerModel.m_MasterModel.GetMasterShowInfo();

            CityEntity entity = CityEntityFactory.CreatePlayerEntity(playerData, true);
            cityManager.entityManager.SetCurEntity(entity, true);
        }

        /// <summary>
        /// 玩家进入房间
        /// </summary>
        public void LoadRoomCityPlayerHero(GameData.MatchType type)
        {
            //如果不是Room类型的场景 返回不进行任何操作
            if (SceneType != SceneDefine.ROOM_SCENE)
                return;
            // Room members are created at random positions (zero is passed as the spawn), fighting
            // members first and then preparing ones. The member matching the local role id becomes
            // the current entity. Without an own room nothing is loaded.
            PlayerModel playerModel = ModelLayer.Instance.playerModel;
            LobbyRoomModel roomModel = ModelLayer.Instance.lobbyRoomModel;

            //获取自己的房间，如果自己不在房间中则不再加载
            LobbySingleRoomInfo room = roomModel.GetMySelfRoom();
            if (room != null)
            {
                //获得自己的房间
                //创建一个新的列表，将战斗中和准备中的玩家一起加载
                List<MatchMemberInfo> users = new List<MatchMemberInfo>();
                users.AddRange(room.fightMembers);
                users.AddRange(room.prepareFightMembers);
                //遍历房间中的所有users并为其进行加载
                for (int i = 0; i < users.Count; i++)
                {
                    MatchMemberInfo member = users[i];
                    bool localP = false;
                    //确认是否为LoaclPlayer
                    if (member.user_id == playerModel.GetPlayerAttrInt64(PlayerAttrID.roleId))
                    {
                        localP = true;
                    }
                    CreateOnePlayerEntity(member, room.room_type, LSVector.Zero, true, localP);
                }
                return;
            }
        }

        /// <summary>
        /// Every listed room type takes the member's buddyUpId and buddyUpFashion. Any other type
        /// leaves the template id at 0, which is logged and creates nothing.
        /// </summary>
        private void CreateOnePlayerEntity(MatchMemberInfo member, LobbyRoomType type, LSVector bronpos, bool startScene = false, bool isLocalPlayer = false)
        {
            int tempId = 0;
            int fashionId = 0;
            switch (type)
            {
                case LobbyRoomType.Lobby_FreeFight:
                    {
                        tempId = member.buddyUpId;
                        fashionId = member.buddyUpFashion;
                        break;
                    }
                case LobbyRoomType.Lobby_SecretArea:
                    {
                        tempId = member.buddyUpId;
                        fashionId = member.buddyUpFashion;
                        break;
                    }
                case LobbyRoomType.Lobby_LevelTeam:
                    {
                        tempId = member.buddyUpId;
                        fashionId = member.buddyUpFashion;
                        break;

                    }
                case LobbyRoomType.Lobby_GuildCopy:
                    {
                        tempId = member.buddyUpId;
                        fashionId = member.buddyUpFashion;
                        break;
                    }
            }
            if (tempId <= 0)
            {
                LSLog.LogErrorEmphasis(string.Format("Error : MatchMemberInfo  TempId :{0}", tempId));
                return;
            }
            CityPlayerData playerData = new CityPlayerData();
            playerData.playerId = member.user_id;
            playerData.templateId = tempId;
            playerData.nickName = member.nickname;
            playerData.uid = 0;
            playerData.fashionId = fashionId;
            playerData.showInfo = member.masterShowInfo;

            //随机位置
            if (bronpos == LSVector.Zero)
            {
                // A zero spawn means random x and z, each from -2000 to 1999, since the integer
                // Random.Range excludes its maximum.
                playerData.bornPos.x = Random.Range(-2000, 2000);
                playerData.bornPos.z = Random.Range(-2000, 2000);
            }
            else
            {
                playerData.bornPos = bronpos;
            }
            playerData.bornDir = RightDir;

            //isLocalPlayer是否为主玩家
            CityEntity entity = CityEntityFactory.CreatePlayerEntity(playerData, isLocalPlayer);
            // The local player becomes the current entity, and others are added as players;
            // startScene is passed on as the second argument of either call.
            if (isLocalPlayer)
            {
                //是否startscene启动场景
                cityManager.entityManager.SetCurEntity(entity, startScene);
            }
            else
            {
                cityManager.entityManager.AddPlayerEntity(entity, startScene);
            }
        }



        /// <summary>
        /// 事件回调添加玩家
        /// </summary>
        public void OnAddSomeOne(MatchMemberInfo member, LobbyRoomType type)
        {
            // Only active room scenes react, and the local player is skipped; newcomers spawn at a
            // random position.
            if (SceneType != SceneDefine.ROOM_SCENE || active == false)
                return;
            PlayerModel playerModel = ModelLayer.Instance.playerModel;
            //如果时LocalPlayer不再重复添加
            if (member.user_id == playerModel.GetPlayerAttrInt64(PlayerAttrID.roleId))
            {
                return;
            }

            //create
            CreateOnePlayerEntity(member, type, LSVector.Zero, false, false);
        }

        void OnExChangeHero()
        {
            // Nothing happens when the buddy id already matches the current entity's template.
            if(ModelLayer.Instance.playerModel.GetPlayerAttrInt(PlayerAttrID.buddyUpId) == WorldManager.Instance().m_CityGame.city.entityManager.curEntity.TemplateID)
            {
                return;
            }

            CityGame cityGame = WorldManager.Instance().m_CityGame;

            // The position is read before the entity is removed, so the new hero appears where the
            // old one stood.
            LSVector pos = cityGame.city.entityManager.curEntity.Transform.Pos;
            cityGame.city.entityManager.RemoveCityEntity(cityGame.city.entityManager.curEntity.PlayerGUID);
            

            ChangeScenePlayerHero(pos);
        }

        /// <summary>
        /// 玩家列表中移除一个Player事件
        /// </summary>
        public void OnRemoveSomeOne(long userId)
        {
            // Reacts only in an active room scene, and the entity is removed by user id.
            if (SceneType != SceneDefine.ROOM_SCENE || active == false)
                return;
            cityManager.entityManager.RemoveCityEntity(userId);
        }

        /// <summary>
        /// 某个玩家改变自己的替补
        /// </summary>
        /// <param name="member"></param>
        /// <param name="type"></param>
        public void OnSomeOneChangeBuddy(MatchMemberInfo member, LobbyRoomType type)
        {
            // The member's entity is replaced, not changed: its position is kept, the old entity
            // is removed and a new one is made with the new buddy. If no entity was found, the
            // zero position makes the new one spawn at random. For the local player,
            // SetSelfChangeFlag follows creation.
            if (SceneType != SceneDefine.ROOM_SCENE || active == false)
                return;
            //获取目前的位置信息
            LSVector bornPos = LSVector.Zero;
            CityEntity playerEntity = cityManager.entityManager.GetEntityByUserId(member.user_id);
            if (playerEntity != null)
            {
                bornPos = playerEntity.Transform.Pos;
            }

            //移除旧的
            cityManager.entityManager.RemoveCityEntity(member.user_id);

            PlayerModel playerModel = ModelLayer.Instance.playerModel;

            bool localP = false;
            //如果时LocalPlayer
            if (member.user_id == playerModel.GetPlayerAttrInt64(PlayerAttrID.roleId))
            {
                localP = true;
            }

            //create
            CreateOnePlayerEntity(member, type, bornPos, false, localP);
            if (localP)
            {
                cityManager.entityManager.SetSelfChangeFlag();
            }
        }
        #endregion



        /// <summary>
        /// 合并场景
        /// </summary>
        public void SceneCombine()
        {
            // Works only after Active's base scene load; static batching combines the meshes under
            // the child named by SceneConfigData.strCombinName.
            if (objScene!=null)
            {
                Transform sceneTrans = objScene.transform.Find(GameData.SceneConfigData.strCombinName);
                if (sceneTrans!=null)
                {
                    StaticBatchingUtility.Combine(sceneTrans.gameObject);
                }
            }
        }

        public void Update()
        {

        }

        /// <summary>
        /// destroyed is set first, so load callbacks still pending unload their assets instead of
        /// instantiating them. Then the tracked emitters, used assets and pick data are released,
        /// both instances are destroyed, and the five constructor listeners are removed.
        /// </summary>
        public void Destroy()
        {
            destroyed = true;
            CheckDestoryAmb();
            AssetManager.UnloadAndRemoveUsedAsset(this);
            WorldManager.Instance().m_CityGame.GroundPickManager.UnloadPickData(SceneConfig.citySceneMapData.strPickDataAssetID);
            Object.Destroy(objScene);
            Object.Destroy(objCamera);
            Global.Messenger.RemoveListener<MatchMemberInfo, LobbyRoomType>(DgMsgID.ADD_SOMEONE, OnAddSomeOne);
            Global.Messenger.RemoveListener<MatchMemberInfo, LobbyRoomType>(DgMsgID.SOMEONE_CHANGEBUDDY, OnSomeOneChangeBuddy);
            Global.Messenger.RemoveListener<long>(DgMsgID.REMOVE_SOMEONE, OnRemoveSomeOne);
            Global.Messenger.RemoveListener(DgMsgID.CHANGE_PLAYER_BUDDY, OnExChangeHero);
            Global.Messenger.RemoveListener<List<protocol.TownPlayerItem>>(DgMsgID.TCore2UGUI_NtfOtherPlayers, OnTownPlayers);
        }

        /// <summary>
        /// Reads DataLayer's city scene data on each access.
        /// </summary>
        private CitySceneData SceneData { get { return DataLayer.Instance.citySceneData; } }

        /// <summary>
        /// Spawn facings: worldMapModel.direction 1 and jump point m_nBornDirection 1 map to
        /// RightDir, and other values map to LeftDir.
        /// </summary>
        private readonly LSVector RightDir = new LSVector(-1, 0, 0);
        private readonly LSVector LeftDir = new LSVector(1, 0, 0);
        /// <summary>
        /// Static, so cached door search results are shared by every CityScene and survive Destroy;
        /// nothing in this class clears it.
        /// </summary>
        private static Dictionary<string, int> dictTargetScene = new Dictionary<string, int>();
        /// <summary>
        /// Scenes on the current door search path; one set per instance, emptied at each top-level
        /// search.
        /// </summary>
        private HashSet<int> searchPathScenes = new HashSet<int>();
    }
}
