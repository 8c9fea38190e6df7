/*
 * Collects asset IDs for a city scene, loads them through the asset manager and reports when they
 * are done. StartSceneLoad, or the AddPreLoad methods followed by AcitvePreLoad, fills a
 * duplicate-free list of resource IDs. AcitvePreLoad requests each ID, and every load callback
 * advances a counter until it reaches the total and sets the loaded flag. Update must be polled:
 * it sees the flag, resets it, invokes OnLoadFinished and broadcasts the end-of-load message.
 * Separately, a per-asset reference count records which entity assets are in use, and UnloadScene
 * releases the listed assets and empties the list.
 */
using MatchType = GameData.MatchType;
using System.Collections.Generic;
using System;
using UDGame;

using GameModel;
using GameData;
using GFGGame;
using System.IO;
using AbstractVisual;

namespace JalreRia
{
    public class CityScenePreLoad : IPreLoad
    {
        protected int m_nSceneID = 0;
        private AssetManager m_cAssetManager = null;
        /// <summary>
        /// m_nAssetCount counts finished loads and m_nTotalCount is the list size captured when
        /// loading starts; together they drive the progress values written to LoadSceneModel.
        /// </summary>
        private int m_nAssetCount = 0;
        private int m_nTotalCount = 0;
        //监听加载是否完成
        protected bool m_bSceneLoaded = false;
        ///引用该资源的CityEntity数量
        ///key:CityEntity资源路径 value:引用次数
        Dictionary<string, int> m_dictEntityUseCount;

        //模型关联的资源路径
        private List<string> m_listSceneRes = new List<string>();

        public AssetManager assetManager
        {
            get
            {
                // Resolved from the world's asset layer on first access and cached for later
                // calls.
                if (m_cAssetManager == null)
                    m_cAssetManager = WorldManager.Instance().GetLayer<AssetLayer>().GetManager();
                return m_cAssetManager;
            }
        }

        public bool SceneLoaded
        {
            get
            {
                return m_bSceneLoaded;
            }
            set
            {
                m_bSceneLoaded = value;
            }
        }
        public DelegateLoadFinished OnLoadFinished;

        /// <summary>
        /// Holds the IDs requested in the current pass; each load callback removes its own ID.
        /// </summary>
        HashSet<string> assets = new HashSet<string>();
        public CityScenePreLoad()
        {
            m_dictEntityUseCount = new Dictionary<string, int>();
        }


        /// <summary>
        /// 开始加载
        /// </summary>
        public void AcitvePreLoad()
        {
            // Per-pass state is reset and the total is fixed from the list here, so IDs added
            // after this call are neither requested nor counted in this pass.
            assets.Clear();
            m_nAssetCount = 0;
            m_nTotalCount = m_listSceneRes.Count;

            int nCount = m_listSceneRes.Count;
            for (int i = 0; i < nCount; i++)
            {
                assets.Add(m_listSceneRes[i]);
                assetManager.LoadAssetObject(m_listSceneRes[i], OnLoadCallBack);
            }

            // With an empty list no callback will ever arrive, so CheckFinish is called once
            // directly: the counter becomes 1, which is at least the total of 0, and the scene is
            // marked loaded.
            if (nCount == 0)
            {
                CheckFinish();
            }
        }

        //准备开始加载
        public void StartLoadProgress()
        {
            // Only publishes the current progress and broadcasts the begin-load message; it does
            // not start any loading itself.
            LoadSceneModel.CurCityAssetCount = m_nAssetCount;
            LoadSceneModel.MaxCityAssetCount = m_nTotalCount;
            Global.Messenger.Broadcast<bool>(DgMsgID.SCENE_BEGINTOLOAD, true);
        }

        /// <summary>
        /// 每次有资源加载完成的检查
        /// </summary>
        private void CheckFinish()
        {
            ++m_nAssetCount;
            LoadSceneModel.CurCityAssetCount = m_nAssetCount;

            // For example, with 4 assets the fourth callback raises the counter to 4 and sets the
            // flag; the finish notification itself is delivered later by Update.
            if (m_nAssetCount >= m_nTotalCount)
            {

                m_bSceneLoaded = true;
            }
        }

        /// <summary>
        /// 资源加载的回调
        /// </summary>
        public void OnLoadCallBack(string strAssetID, UnityEngine.Object obj)
        {
            // Every callback counts toward completion, whatever object is passed in.
            assets.Remove(strAssetID);
            CheckFinish();
        }

        //在该场景中增加资源的引用计数
        public void AddUseAsset(string strAsset)
        {
            // Null or empty names are ignored; a new name starts at 1 and each further call adds
            // 1.
            if (string.IsNullOrEmpty(strAsset)) return;
            if (m_dictEntityUseCount.ContainsKey(strAsset))
            {
                m_dictEntityUseCount[strAsset]++;
            }
            else
            {
                m_dictEntityUseCount.Add(strAsset, 1);
            }
        }

        //删除场景中引用的某个资源, 并判断是否应该释放该资源
        public void RemoveUseAsset(string strAsset)
        {
            if (m_dictEntityUseCount.ContainsKey(strAsset))
            {
                m_dictEntityUseCount[strAsset]--;
                // When the count falls to zero the entry is removed, so CheckPlayerAssetInUse then
                // reports false; a name that was never added is ignored.
                if (m_dictEntityUseCount[strAsset] <= 0)
                {
                    m_dictEntityUseCount.Remove(strAsset);
                }
            }
        }

        //检查是否有角色正在使用该资源
        public bool CheckPlayerAssetInUse(string strAsset)
        {
            // An asset is in use exactly when it still has an entry, since entries are removed as
            // soon as their count reaches zero.
            if (m_dictEntityUseCount.ContainsKey(strAsset))
            {
                return true;
            }

            return false;
        }


        /// <summary>
        /// 预加载开始
        /// </summary>
        public virtual void StartSceneLoad(int nSceneID)
        {
            m_nSceneID = nSceneID;

            CitySceneData sceneData = DataLayer.Instance.citySceneData;
            CitySceneInfo sceneInfo = sceneData.GetSceneInfo(nSceneID);
			// Without scene info the method returns before AcitvePreLoad, so the loaded flag is
			// never set and OnLoadFinished is not raised for this scene.
			if (sceneInfo == null)
			{
				return;
			}

			//注意 地图资源必须先添加 因为阻挡路径和障碍物依赖于地图
			AddPreLoadAsset(sceneInfo.citySceneMapData.strBaseAssetID);
			// A repeated ID is skipped by the duplicate check in AddPreLoadAsset, so the map asset
			// stays listed once, ahead of the others.
			AddPreLoadAsset(sceneInfo.citySceneMapData.strBaseAssetID);

            //  加载阻挡路径信息资源
            AddPreLoadAsset(sceneInfo.citySceneMapData.strPickDataAssetID);

            //  加载场景摄像机数据
            AddPreLoadAsset(sceneInfo.citySceneMapData.strCameraAssetID);

			// The HUD asset is queued with every city scene, after the map, pick data and camera
			// data.
			AddPreLoadAsset("RUP_UguiHud");

			AcitvePreLoad();
		}

        //卸载场景数据
        public virtual void UnloadScene(bool bSceneOnly = true)
        {
            //释放资源
            assetManager.UnloadAssetList(m_listSceneRes);

            // Clearing the list means the next StartSceneLoad builds its list from scratch; the
            // per-asset use counts are not touched here.
            m_listSceneRes.Clear();
        }

        public virtual void Update()
        {
            UpdateCheckAllLoadOK();
        }

        /// <summary>
        /// 检查所有的资源是否已经加载完成
        /// </summary>
        private void UpdateCheckAllLoadOK()
        {
            if (m_bSceneLoaded)
            {
                // The flag is reset before notifying, so the finish handlers run once per
                // completed pass rather than on every Update.
                m_bSceneLoaded = false;
                m_nAssetCount = 0;
                if (OnLoadFinished != null)
                    OnLoadFinished();

                Global.Messenger.Broadcast(DgMsgID.SCENE_ENDTOLOAD);
            }
        }


        public virtual void AddPreLoadAsset(string strAssetID, string preLoad_poolName)
        {
            // Also rejects the literal "0" before delegating to the single-argument overload.
            if (null == strAssetID || 0 == strAssetID.Length || "0" == strAssetID) return;
            AddPreLoadAsset(strAssetID);
        }

        public virtual void AddPreLoadAsset(string strAssetID)
        {
            if (string.IsNullOrEmpty(strAssetID)) return;

            // Duplicates are skipped, so each ID is requested at most once per pass, and the list
            // keeps insertion order.
            if (m_listSceneRes.Contains(strAssetID)) return;

            m_listSceneRes.Add(strAssetID);
        }

        /// <summary>
        /// 根据模板ID，用法场景，类型加载对应的资源，添加到全局激活资源ID列表中
        /// </summary>
        public virtual void AddToGlobalTplAssetId(int templateID, int eUseEnvir, int matchType, bool isWatchEntity)
        {
            // The helper receives the list itself, so any IDs it adds land directly in this
            // scene's load list.
            LSSingleton<LSVisualhelper>.Instance.AddPreloadParam(templateID, eUseEnvir, matchType, isWatchEntity, m_listSceneRes);
        }

		public virtual void AddPreLoadAssets(List<string> strAssetIDs)
		{
			// Appends the IDs as given, without the empty and duplicate checks that
			// AddPreLoadAsset applies.
			m_listSceneRes.AddRange(strAssetIDs);
		}

		/// <summary>
		/// 预先加载特效的mrs资源
		/// </summary>
		public virtual void AddPreLoadEffect(string strEffectID)
        {
			if (string.IsNullOrEmpty(strEffectID) || strEffectID.Equals("0")) return;

            Effectdata effectData = DataLayer.Instance.effectData;
            // The lookup fills the struct by reference, starting from the cleared value; for
            // random effects every variant's asset is queued as well, not just the main one.
            sEffectBase effectClient = sEffectBase.Clear;
            effectData.GetEffectDataByID(strEffectID, ref effectClient);

            AddPreLoadAsset(effectClient.strAssetID);
            AddEffectImage(effectClient.strAssetID);

            if (effectClient.bRandom)
            {
                if (effectClient.listRand != null)
                {
                    for (int i = 0; i < effectClient.listRand.Count; ++i)
                    {
                        AddPreLoadAsset(effectClient.listRand[i].strAssetID);
                        AddEffectImage(effectClient.listRand[i].strAssetID);
                    }
                }
            }

        }

        public virtual void AddEffectImage(string strAssetID)
        {
            if (string.IsNullOrEmpty(strAssetID)) return;

            ResourselistData resList = FileSystem.Instance().GetResData();
            sAssetInfo info = sAssetInfo.zero;
            resList.GetAssetBundleInfo(strAssetID, ref info);
            // Child assets listed for the bundle are queued one level deep; the children's own
            // children are not looked up here.
            if (info.childListAssetID != null && info.childListAssetID.Count > 0)
            {
                for (int i = 0; i < info.childListAssetID.Count; i++)
                {
                    AddPreLoadAsset(info.childListAssetID[i]);
                }
            }

            (LSSingleton<BattleBridgeLogic.Effectbridge>.Instance as UDGame.EffectBridgeImpl).CheckCustomPackageEffect(strAssetID);
        }

        //预先加载士兵的mrs资源
        public virtual void AddPreLoadCommander(int nCommanderID)
        {
            EntityTempData entityData = DataLayer.Instance.entityTempData;
            CommanderTplData commanderTplData = entityData.GetCommanderTplData(nCommanderID);
            if (commanderTplData != null)
            {
                // Passes this preloader, the client environment and the current match type into
                // the template's PreLoad.
                MatchType curType = ModelLayer.Instance.matchModuleModel.m_curMatchType;
                commanderTplData.PreLoad(this, eUseEnvir.Client, curType);
            }
        }

        //预先加载3Dmodel的mrs资源
        public virtual void AddProLoadLSModel(string strModelName)
        {
        }

        //预先加载Monster的行为树mrs资源
        public virtual void AddPreLoadBehaviorTree(string treeName)
        {

        }

        //预先加载音效的fsb资源
        public virtual void AddPreLoadAudio(string strAudioID)
        {
            if (string.IsNullOrEmpty(strAudioID) || strAudioID.Equals("0")) return;
            
            AudioData audioData = DataLayer.Instance.audioData;
            AudioResBase audioResBase = audioData.GetAudioResData(strAudioID);

            if (null != audioResBase)
            {
                // Random audio entries recurse through this method for each group's audio ID, so
                // nested random entries are expanded down to concrete assets; any other entry
                // queues the asset ID resolved by the audio manager.
                if(audioResBase is AudioRandom)
                {
                    AudioRandom audioRandom = audioResBase as AudioRandom;
                    List<AudioPropGroup> listPropGroup = audioRandom.GetRandomAudio();
                    if (listPropGroup != null)
                    {
                        for(int i = 0; i < listPropGroup.Count; ++i)
                        {
                            AddPreLoadAudio(listPropGroup[i].m_strAudioID);
                        }
                    }
                }
                else
                {
                    AddPreLoadAsset((LSSingleton<AudioManager>.Instance as CAudioManager).GetAudioResInfo(audioResBase).strAssetID);
                }
            }
        }

        public virtual void ClearMonsterData()
        {
        }

        public void Destroy()
        {
        }

        public delegate void DelegateLoadFinished();
    }
}
