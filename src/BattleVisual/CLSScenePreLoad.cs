/*
 * Gathers the asset IDs a battle scene needs, loads them, and pre-spawns pooled objects before
 * announcing that loading is done. Preload calls such as AddPreLoadAsset, AddPreLoadEffect and
 * AddPreLoadAudio fill m_listSceneRes and the effect, missile, timeline and monster sets.
 * LoadSceneCommonAsset moves what has been gathered so far into a common list that is kept while
 * the copy ID stays the same. OnScenePreLoad sets the progress totals and arms a short wait, then
 * Update starts the loads, counts completions, and finishes once both the scene assets and the UI
 * are ready.
 */
using System;
using System.Collections.Generic;
using BattleLogic;
using GameData;
using GameModel;
using JalreRia;
using UnityEngine;
using GFramework;
using DgMsgDefine;
using AbstractVisual;

namespace BattleVisual
{
    public class CLSScenePreLoad : LSScenePreLoad
    {
        /// <summary>
        /// Created on demand by AddInstanceCounter, refreshed by GetPreloadInstanceNum, and set
        /// back to null after PreInstantiateMonsters has used it, so each load starts with a fresh
        /// counter.
        /// </summary>
        private InstanceCounters instanceCounter;

        /// <summary>
        /// Looked up from the AssetLayer on first use and cached in m_cAssetManager after that.
        /// </summary>
        public AssetManager assetManager
        {
            get
            {
                if (m_cAssetManager == null)
                    m_cAssetManager = WorldManager.Instance().GetLayer<AssetLayer>().GetManager();
                return m_cAssetManager;
            }
        }

        private EntityTempData entityTempData
        {
            get
            {
                if (m_cEntityTempData == null)
                    m_cEntityTempData = DataLayer.Instance.entityTempData;
                return m_cEntityTempData;
            }
        }


        #region //变量

        /// <summary>
        /// Number of Update calls to wait after OnScenePreLoad before AcitvePreLoad runs; with 1,
        /// the loads start on the second Update.
        /// </summary>
        private readonly int MaxWaitFrame = 1;
        private AssetBundle m_bundleEffTextDeps = null;
        /// <summary>
        /// Scene-specific asset IDs, filled by the AddPreLoad methods and emptied by UnloadScene.
        /// </summary>
        private List<string> m_listSceneRes = new List<string>();
        private HashSet<string> curEffects = new HashSet<string>();
        private HashSet<string> missils = new HashSet<string>();
        private HashSet<string> timelineEffects = new HashSet<string>();
        /// <summary>
        /// Shared asset IDs; LoadSceneCommonAsset sets this to the list that was gathered so far,
        /// and it is only unloaded when UnloadScene gets bSceneOnly false.
        /// </summary>
        private List<string> m_listSceneResCommon = null;
        /// <summary>
        /// True only between LoadSceneCommonAsset switching to a new copy ID and the next call; it
        /// decides whether the common list is counted and loaded.
        /// </summary>
        private bool m_bNeedLoadCommon = false;
        /// <summary>
        /// Completed entries for the current load, compared against m_nTotalCount in CheckFinish.
        /// </summary>
        private int m_nAssetCount = 0;
        private int m_nTotalCount = 0;
        private AssetManager m_cAssetManager = null;
        private EntityTempData m_cEntityTempData = null;

        /// <summary>
        /// Gates AcitvePreLoad in Update; set once the text-effect dependency bundle has been
        /// fetched or delivered.
        /// </summary>
        private bool m_bEffTextDepsOK = false;
        private bool m_bWaitToUnloadOldAsset = false;
        private int m_nWaitUnloadOldAssetFrame = 0;

        /// <summary>
        /// Set when the UI progress bar reports that it has started; from then on, finishing also
        /// waits for m_bUIProgressFull.
        /// </summary>
        private bool m_bNeedWaitUIProgressFull = false;
        private bool m_bUIProgressFull = false;

        #endregion
        public CLSScenePreLoad(LSGame game)
            : base(game)
        {
            // These three subscriptions must be matched by the RemoveListener calls in Destroy, or
            // the messenger keeps calling into a destroyed instance.
            Global.Messenger.AddListener(DgMsgID.MSG_LS_ALL_UI_LOAD_OK, OnUILoadOK);
            Global.Messenger.AddListener(DgMsgID.MSG_UI_PROGRESS_START, OnUIProgressStart);
            Global.Messenger.AddListener(DgMsgID.MSG_UI_PROGRESS_FULL, OnUIProgressFull);
        }

        public override void Destroy()
        {
            Global.Messenger.RemoveListener(DgMsgID.MSG_LS_ALL_UI_LOAD_OK, OnUILoadOK);
            Global.Messenger.RemoveListener(DgMsgID.MSG_UI_PROGRESS_START, OnUIProgressStart);
            Global.Messenger.RemoveListener(DgMsgID.MSG_UI_PROGRESS_FULL, OnUIProgressFull);

            if (m_bundleEffTextDeps != null)
            {
                m_bundleEffTextDeps = null;
            }

            // Skill and monster template data is cleared only when stream data is present and no
            // data directory is configured; in every case the data collection is cleared
            // afterwards.
            if (WorldManager.Instance().GetLayer<DataLayer>().HasStreamData() == true &&
                    string.IsNullOrEmpty(ConfigData.Instance.m_strDataDir) == true)
            {
                SkillTemplateData skillTplata = DataLayer.Instance.skillTplata;
                skillTplata.ClearLastSkills();

                EntityTempData entityTempData = DataLayer.Instance.entityTempData;
                entityTempData.ClearSkillActingData();

                this.ClearMonsterData();
            }

            game.DataCollection.Clear();
        }


        void OnUILoadOK()
        {
            // One of the two conditions UpdateCheckAllLoadOK waits for; LoadSceneCommonAsset sets
            // it back to false when the copy ID changes.
            m_bUILoaded = true;
        }

        void OnUIProgressStart()
        {
            m_bNeedWaitUIProgressFull = true;
        }

        void OnUIProgressFull()
        {
            m_bUIProgressFull = true;
        }

        public override void StartSceneLoad(int nSceneID)
        {
            base.StartSceneLoad(nSceneID);
        }

        protected override void GetPreloadInstanceNum(int sceneID)
        {
            // Does nothing until AddInstanceCounter has created a counter for this load.
            if (instanceCounter != null)
                instanceCounter.Refresh(sceneID);
        }

        public override void OnScenePreLoad(int nSceneID)
        {
            // A bundle that is already held is reused; otherwise it is taken from the stage
            // loader, and the flag is set even if that returns null.
            if (m_bundleEffTextDeps == null)
            {
                m_bundleEffTextDeps = WorldManager.Instance().GetLayer<StageLayer>().m_stageLoad.GetEffTextDepsBundle();
                m_bEffTextDepsOK = true;
            }
            // Totals must be computed here, after all preload lists have been filled and before
            // AcitvePreLoad runs, because CheckFinish compares against them.
            StartLoadProgress();

            // Arming the wait only when it is not already armed keeps a second call from pushing
            // back a pending start.
            if (!m_bWaitToUnloadOldAsset)
                WaitToUnloadOldAsset();

			Global.Messenger.Broadcast(DgMsgID.MSG_BATTLELOADINGANIM_SHOW);

            Global.Messenger.Broadcast<string, object>(GMsgID.Driver_UnityMessage, "PerfSight_MarkLoadLevel", nSceneID.ToString());
		    Global.Messenger.Broadcast<string, object>(GMsgID.Driver_UnityMessage, "GPM_ChangeScene", nSceneID.ToString());
		}

        public override void ClearMonsterData()
        {
            EntityTempData entityTempData = DataLayer.Instance.entityTempData;
            entityTempData.ClearMonsterData();
        }

        public override void UnloadScene(bool bSceneOnly = true)
        {
            if (null != game && null != game.CurScene)
                (game.CurScene as IMsgPipe).Destroy(); //先销毁逻辑 防止后面渲染销毁AssetBundle后再去做不该做的事情
            // Releases the references that the PreInstantiate methods and OnLoadHudNeedOK added
            // with AddToUsedAssets.
            AssetManager.UnloadAndRemoveUsedAsset(this);

            //场景特定资源
            int nCount = m_listSceneRes.Count;
            for (int i = 0; i < nCount; i++)
            {
                assetManager.UnloadAsset(m_listSceneRes[i]);
            }
            m_listSceneRes.Clear();

            // The common assets stay loaded for scene-only unloads so that a following scene with
            // the same copy ID can reuse them.
            if (!bSceneOnly)
            {
                //公共资源
                if (m_listSceneResCommon != null)
                {
                    // Pools are destroyed before their assets are unloaded, so no pooled instance
                    // is left referring to an unloaded asset.
                    assetManager.DestroyPools(m_listSceneResCommon);

                    nCount = m_listSceneResCommon.Count;
                    for (int i = 0; i < nCount; i++)
                    {
                        assetManager.UnloadAsset(m_listSceneResCommon[i]);
                    }
                    m_listSceneResCommon.Clear();
                }
            }

            Global.Messenger.Broadcast<string, object>(GMsgID.Driver_UnityMessage, "PerfSight_MarkLevelFin", null);
            Global.Messenger.Broadcast<string, object>(GMsgID.Driver_UnityMessage, "GPM_ChangeScene", "");
        }


        public override void LoadSceneCommonAsset(int nCopyID)
        {
            // Cleared first so that a repeated copy ID leaves the common list out of the next
            // load's count and loads.
            m_bNeedLoadCommon = false;
            // The common assets for this copy ID are already loaded, so nothing is gathered again.
            if (m_nCopyID == nCopyID)
                return;

            // The UI has to report ready again before this load can finish.
            m_bUILoaded = false;
            m_bNeedLoadCommon = true;
            m_nCopyID = nCopyID;


            //不同的战斗环境公用，如PVE、决斗场


            Global.Messenger.Broadcast(DgMsgID.MSG_SET_CURSCENE_ENVIR, eUseEnvir.VisualBattle);

            //战斗场景 竞技场 组队极限有自己的统一的技能配置
            if (!WorldManager.Instance().IsInNewbie())
            {
                // 通过 item skill的引用来添加资源
                if (nCopyID >= 201)
                    DataLayer.Instance.skillTplata.ItemSkillData.OnLoadItemComSkill(this, ModelLayer.Instance.matchModuleModel.m_curMatchType);
            }

            m_listSceneRes.Add("RSP_xiyou_heiping");
            m_listSceneRes.Add("RUP_UguiHud");
            m_listSceneRes.Add("RUP_MagicHud");
            m_listSceneRes.Add("RUP_ChargeSkillHud");
            m_listSceneRes.Add("RUP_UguiItemHud");
            // Everything gathered up to now, including any assets added before this call, becomes
            // the common list, and later preload calls fill a new scene list.
            m_listSceneResCommon = m_listSceneRes;
            m_listSceneRes = new List<string>();
        }

        public void OnLoadDepsCallBack(string strAssetID, UnityEngine.Object obj)
        {
            // If obj is not an AssetBundle, the cast yields null, yet the flag below is still set.
            m_bundleEffTextDeps = obj as UnityEngine.AssetBundle;
            WorldManager.Instance().GetLayer<StageLayer>().m_stageLoad.SetEffTextDepsBundle(m_bundleEffTextDeps);
            m_bEffTextDepsOK = true;
        }

        public override void Update()
        {

            // The counter keeps going down while the dependency bundle is not ready, so once it
            // is, the start happens on that same Update.
            if (m_bWaitToUnloadOldAsset)
            {
                if (m_nWaitUnloadOldAssetFrame <= 0 && m_bEffTextDepsOK)
                {
                    m_bWaitToUnloadOldAsset = false;
                    AcitvePreLoad();
                }

                m_nWaitUnloadOldAssetFrame--;
            }

            UpdateCheckAllLoadOK();
        }

        public void StartLoadProgress()
        {
            // Example: with 6 common and 10 scene entries the total is 16, duplicates included,
            // because AcitvePreLoad reports each entry once.
            if (m_bNeedLoadCommon)
                m_nTotalCount = m_listSceneRes.Count + m_listSceneResCommon.Count;
            else
                m_nTotalCount = m_listSceneRes.Count;


            // The city counters are zeroed so that only battle asset progress is shown.
            LoadSceneModel.CurAssetCount = 0;
            LoadSceneModel.MaxAssetCount = m_nTotalCount;
            LoadSceneModel.CurCityAssetCount = 0;
            LoadSceneModel.MaxCityAssetCount = 0;

            Global.Messenger.Broadcast<bool>(DgMsgID.MSG_BATTLELOADINGANIM_CHANGE, true);
        }

        private void WaitToUnloadOldAsset()
        {
            m_bWaitToUnloadOldAsset = true;
            m_nWaitUnloadOldAssetFrame = MaxWaitFrame;
        }

        HashSet<string> assets = new HashSet<string>();

        public override void AcitvePreLoad()
        {
            // assets holds the IDs already requested in this pass; it is used to load each
            // distinct ID only once.
            assets.Clear();
            Global.Messenger.Broadcast(DgMsgID.MSG_LS_BEFORE_CREATE_LOAD);

            m_nAssetCount = 0;
            int nCount = 0;
            if (m_bNeedLoadCommon)
            {
                nCount = m_listSceneResCommon.Count;
                for (int i = 0; i < nCount; i++)
                {
                    // A repeated ID is not requested again but still counts as one completion, so
                    // the count matches m_nTotalCount. Example: common A,B and scene B,C load A, B
                    // and C, plus one immediate count for the second B, which gives 4.
                    if (assets.Add(m_listSceneResCommon[i]))
                    {
                        assetManager.LoadAssetObject(m_listSceneResCommon[i], OnLoadCallBack);
                    }
                    else
                    {
                        CheckFinish();
                    }
                }
            }

            int nCountnew = m_listSceneRes.Count;
            for (int i = 0; i < nCountnew; i++)
            {
                if (assets.Add(m_listSceneRes[i]))
                {
                    assetManager.LoadAssetObject(m_listSceneRes[i], OnLoadCallBack);
                }
                else
                {
                    CheckFinish();
                }
            }
            // With nothing to load no callback would ever arrive, so one count is made by hand; 1
            // reaches a total of 0 and the scene is marked loaded.
            if (nCount == 0 && nCountnew == 0)
            {
                CheckFinish();
            }
        }

        public void OnLoadCallBack(string strAssetID, UnityEngine.Object obj)
        {
            // Taking the ID out again lets a later entry with the same ID be requested anew, and
            // it is still counted once either way.
            assets.Remove(strAssetID);
            CheckFinish();
        }


        void CheckFinish()
        {
            m_nAssetCount++;
            LoadSceneModel.CurAssetCount = m_nAssetCount;

            // Uses >= rather than == so that extra completions beyond the total still leave the
            // scene marked loaded.
            if (m_nAssetCount >= m_nTotalCount)
            {
                m_bSceneLoaded = true;
            }
        }

        private void UpdateCheckAllLoadOK()
        {
            // Once the progress bar has started, finishing is held until it reports full, so the
            // loading screen does not close before the bar fills.
            if (m_bNeedWaitUIProgressFull)
            {
                if (m_bUIProgressFull == false)
                {
                    return;
                }
            }

            // The flags and the counter are reset first, so the finishing work below runs once
            // per load and not on every following Update.
            if (m_bSceneLoaded && m_bUILoaded)
            {
                m_bSceneLoaded = false;
                m_bUILoaded = false;
                m_nAssetCount = 0;
                m_bNeedWaitUIProgressFull = false;
                m_bUIProgressFull = false;

                // Heroes are created before the pools are pre-filled, and OnLoadFinished and the
                // finish broadcasts come only after that.
                game.CreateAllPlayerHero();

                PreInstantiateHud();
                PreInstantiateMonsters();
                PreInstantiateEffect();
                PreInstantiateTimelineEffect();
                PreInstantiateMissiles();

                if (OnLoadFinished != null)
                    OnLoadFinished();

                Global.Messenger.Broadcast(DgMsgID.MSG_LS_LOAD_FINISH);
                Global.Messenger.Broadcast(DgMsgID.MSG_BATTLELOADINGANIM_HIDE);
                Global.Messenger.Broadcast<string, object>(GMsgID.Driver_UnityMessage, "PerfSight_MarkLoadLevelComplete", null);
            }
        }

        /// <summary>
        /// 怪物预加载
        /// </summary>
        private void PreInstantiateMonsters()
        {
            AssetManager assetManager = WorldManager.Instance().GetLayer<AssetLayer>().GetManager();
            if (assetManager == null)
            {
                instanceCounter = null;
                return;
            }

            // counter.maxNum instances are spawned far above the scene for each counted monster
            // asset, and only IDs already in the asset manager's cache are used.
            if (instanceCounter != null)
            {
                List<ObjectCounter> counters = instanceCounter.ToCountersList();

                List<KeyValuePair<string, GameObject>> spawnedPool = new List<KeyValuePair<string, GameObject>>();

                foreach (var counter in counters)
                {
                    if (!counter.canInstantiate)
                        continue;

                    if (string.IsNullOrEmpty(counter.assetID))
                    {
                        continue;
                    }

                    UnityEngine.Object cachedObj = assetManager.UseCachedObj(counter.assetID);            //使用缓存对象 不重复加载资源
                    if (cachedObj == null)
                    {
                        continue;
                    }

                    // Adds a used-asset reference for this object; UnloadScene releases it through
                    // UnloadAndRemoveUsedAsset.
                    AssetManager.AddToUsedAssets(this, counter.assetID);

                    for (int i = 0; i < counter.maxNum; ++i)
                    {
                        GameObject spawnObj = PoolManager.Instance().Spawn(counter.assetID, cachedObj, new Vector3(0, 10000, 0), PoolNames.lsVisual, true);
                        if (spawnObj == null)
                        {
                            LSLog.LogError("PreInstantiateMonsters() spawn monster prefab instance failed:" + counter.assetID);
                        }else
                            spawnedPool.Add(new KeyValuePair<string ,GameObject>(counter.assetID ,spawnObj));
                    }
                }

                // All instances are returned only after every spawn, so up to maxNum objects per
                // asset exist at the same time before going back to the pool.
                foreach (var pair in spawnedPool)
                {
                    PoolManager.Instance().Despawn(pair.Key, pair.Value, PoolNames.lsVisual, true);
                }
            }
            // Cleared even when the asset manager is missing, so counts from this load do not
            // carry over to the next one.
            instanceCounter = null;
        }
        //预加载技能效果对应的prefabAsset
        private void PreInstantiateEffect()
        {
            // One instance per effect asset is spawned and returned at once to warm the effect
            // pool; assets that are not cached are skipped without a log.
            foreach (var curEffect in curEffects)
            {
                UnityEngine.Object AssObject = assetManager.UseCachedObj(curEffect); //使用缓存对象 不重复加载资源

                if (AssObject == null)
                {
                    continue;
                }

                //引用计数加一
                AssetManager.AddToUsedAssets(this, curEffect);

                GameObject curHeroObj = PoolManager.Instance().Spawn(curEffect, AssObject, new Vector3(10000, 0, 0), PoolNames.effectPlayer, true); //创建仍然需要实例化一个新对象


                PoolManager.Instance().Despawn(curEffect, curHeroObj, PoolNames.effectPlayer, true);
            }
            // Clearing the set keeps the next load from pre-spawning this load's effects again.
            curEffects.Clear();
        }

        private void PreInstantiateTimelineEffect()
        {
            foreach (var curEffect in timelineEffects)
            {
                UnityEngine.Object AssObject = assetManager.UseCachedObj(curEffect);
                if (AssObject == null)
                {
                    continue;
                }
                //引用计数加一
                AssetManager.AddToUsedAssets(this, curEffect);

                // Unlike the plain effects, a failed spawn is skipped here and the instance is
                // deactivated before it goes back to the pool.
                GameObject curHeroObj = PoolManager.Instance().Spawn(curEffect, AssObject, new Vector3(10000, 0, 0), PoolNames.effectPlayer, true); //创建仍然需要实例化一个新对象
                if (curHeroObj == null)
                {
                    continue;
                }
                curHeroObj.SetActive(false);
                PoolManager.Instance().Despawn(curEffect, curHeroObj, PoolNames.effectPlayer, true);
            }
            timelineEffects.Clear();
        }

        private void PreInstantiateMissiles()
        {
            // Filled by AddMissiles for assets whose pool name is "Missile"; a missing cache entry
            // is logged and skipped.
            foreach (var curEffect in missils)
            {
                UnityEngine.Object AssObject = assetManager.UseCachedObj(curEffect);            //使用缓存对象 不重复加载资源

                if (AssObject == null)
                {
                    LSLog.LogError("PreInstantiateEffect(): connot find not find asset:" + curEffect);
                    continue;
                }
                //引用计数加一
                AssetManager.AddToUsedAssets(this, curEffect);

                // Missiles go into the lsVisual pool rather than effectPlayer.
                GameObject curHeroObj = PoolManager.Instance().Spawn(curEffect, AssObject, new Vector3(10000, 0, 0), PoolNames.lsVisual, true); //创建仍然需要实例化一个新对象

                PoolManager.Instance().Despawn(curEffect, curHeroObj, PoolNames.lsVisual, true);
            }
            missils.Clear();
        }
		//预加载头顶信息HUD
		private void PreInstantiateHud()
		{
            // These three HUD prefabs are part of the common list, so by this point they are
            // normally already loaded; each one spawns its instances in OnLoadHudNeedOK.
            string curEffect = "RUP_UguiHud";
		    assetManager.LoadAssetObject(curEffect, OnLoadHudNeedOK);
            curEffect = "RUP_UguiItemHud";
            assetManager.LoadAssetObject(curEffect, OnLoadHudNeedOK);
            curEffect = "RUP_ChargeSkillHud";
            assetManager.LoadAssetObject(curEffect, OnLoadHudNeedOK);
		}
        private void OnLoadHudNeedOK(string strAssetID, UnityEngine.Object obj)
        {
            // A failed load adds no reference and spawns nothing.
            if (obj == null) return;
            AssetManager.AddToUsedAssets(this, strAssetID);

            List<KeyValuePair<string, GameObject>> spawnedPool = new List<KeyValuePair<string, GameObject>>();

            // Ten instances per HUD prefab are created under the HUD container and kept until the
            // loop ends, so the pool can hold up to ten at once.
            for (int i = 0; i < 10; i++)
            {
                GameObject spawnObj = PoolManager.Instance().Spawn(strAssetID, obj, new Vector3(0, 10000, 0), PoolNames.lsVisual, true, UISystem.UguiHudContainer);
                if (spawnObj == null)
                {
                    LSLog.LogError("PreInstantiateHud() spawn monster prefab instance failed:" + strAssetID);
                }
                else
                    spawnedPool.Add(new KeyValuePair<string, GameObject>(strAssetID, spawnObj));
            }

            foreach (var pair in spawnedPool)
            {
                // The last argument here is false, while the other pre-spawn methods pass true.
                PoolManager.Instance().Despawn(strAssetID, pair.Value, PoolNames.lsVisual, false);
            }
        }

        public override void AddPreLoadAsset(string strAssetID, string preLoad_poolName)
        {
            // Filters out empty IDs and "0", then adds the asset to the load list and, depending
            // on the pool name, to the monster counter, the timeline set or the missile set.
            if (string.IsNullOrEmpty(strAssetID) || strAssetID == "0") return;

            AddPreLoadAsset(strAssetID);
            AddInstanceCounter(strAssetID, preLoad_poolName);
            AddMissiles(strAssetID, preLoad_poolName);
        }

        public override void AddPreLoadAsset(string strAssetID)
        {
            // Blank, "0" and single-space IDs are ignored, and an ID already in the scene list is
            // not added again. IDs already in the common list can still be added; AcitvePreLoad
            // loads them only once.
            if (string.IsNullOrEmpty(strAssetID) || strAssetID.Equals("0") || strAssetID.Equals(" ")) return;
            if (m_listSceneRes.Contains(strAssetID)) return;

            m_listSceneRes.Add(strAssetID);
        }

        public override void AddToGlobalTplAssetId(int templateID, int eUseEnvir, int matchType, bool isWatchEntity)
        {
            // The helper appends its asset IDs straight to m_listSceneRes, so this overload's
            // blank and duplicate checks do not apply to them.
            AbstractVisual.LSVisualhelper.Instance.AddPreloadParam(templateID, eUseEnvir, matchType, isWatchEntity, m_listSceneRes);
        }

        public override void AddPreLoadAssets(List<string> strAssetIDs)
        {
            // Added without filtering or duplicate checks; duplicates are each counted once in
            // AcitvePreLoad.
            m_listSceneRes.AddRange(strAssetIDs);
        }

        /// <summary>
        /// 添加到预实例化列表
        /// </summary>
        /// <param name="assetID"></param>
        protected void AddEffectForInstance(string assetID)
        {
            curEffects.Add(assetID);
        }

        protected void AddInstanceCounter(string assetID, string strKind)
        {
            // The counter is created for any kind of pool name, even for kinds that add nothing to
            // it.
            if (instanceCounter == null)
            {
                instanceCounter = new InstanceCounters();
            }

            // "MonsterEntity" assets are counted for PreInstantiateMonsters, and "EffectPlayer"
            // assets are pre-spawned by PreInstantiateTimelineEffect.
            if (strKind == "MonsterEntity")
            {
                instanceCounter.AddMonsterCounter(assetID);
            }
            else if (strKind == "EffectPlayer")
            {
                timelineEffects.Add(assetID);
            }
        }

        protected void AddMissiles(string assetID, string preLoad_poolName)
        {
            if (preLoad_poolName == "Missile")
            {
                missils.Add(assetID);
            }
        }

        //添加技能附属的prefab需要预加载
        public override void AddPreLoadEffect(string strEffectID)
        {
            if (string.IsNullOrEmpty(strEffectID) || strEffectID.Equals("0")) return;

            Effectdata effectData = DataLayer.Instance.effectData;

            // The lookup fills curEffect by reference; a strEffectID that is still null means no
            // entry was found and nothing is added.
            sEffectBase curEffect = sEffectBase.Clear;
            effectData.GetEffectDataByID(strEffectID, ref curEffect);

            if (curEffect.strEffectID != null)
            {
                AddPreLoadAsset(curEffect.strAssetID);

                AddEffectImage(curEffect.strAssetID);

                //添加到预实例化列表
                AddEffectForInstance(curEffect.strAssetID);

                if (curEffect.bRandom == true)
                {
                    if (curEffect.listRand != null)
                    {
                        for (int i = 0; i < curEffect.listRand.Count; i++)
                        {
                            AddPreLoadAsset(curEffect.listRand[i].strAssetID);
                            AddEffectImage(curEffect.listRand[i].strAssetID);
                        }
                    }
                }
            }
        }

        public override void AddEffectImage(string strAssetID)
        {
            if (string.IsNullOrEmpty(strAssetID)) return;

            // Child asset IDs listed for this asset in the resource list are queued for loading
            // too; the asset itself is not added here.
            ResourselistData resData = FileSystem.Instance().GetResData();

            sAssetInfo assetInfo = sAssetInfo.zero;
            resData.GetAssetBundleInfo(strAssetID, ref assetInfo);

            if (assetInfo.childListAssetID != null && assetInfo.childListAssetID.Count > 0)
            {
                int numChild = assetInfo.childListAssetID.Count;
                for (int i = 0; i < numChild; i++)
                {
                    AddPreLoadAsset(assetInfo.childListAssetID[i]);
                }
            }
        }

        public override void AddPreLoadCommander(int nCommanderID)
        {
            EntityTempData entityTempData = DataLayer.Instance.entityTempData;
            CommanderTplData tplData = entityTempData.GetCommanderTplData(nCommanderID);
            if (tplData != null)
            {
                MatchType matchType = ModelLayer.Instance.matchModuleModel.m_curMatchType;
                // The commander template adds its own assets back through this object's preload
                // methods.
                tplData.PreLoad(this, eUseEnvir.VisualBattle, matchType, false, false, 0);
            }
        }

        public override void AddProLoadLSModel(string strModelName)
        {
            if (strModelName != null)
            {
                // The returned reader is discarded; the call is made for what it does inside
                // game.DataCollection, which Destroy clears.
                game.DataCollection.GetModelReader(strModelName);
            }
        }

        public override void AddPreLoadAudio(string strAudioID)
        {
            if (string.IsNullOrEmpty(strAudioID) || strAudioID.Equals("0")) return;

            AudioData audioData = DataLayer.Instance.audioData;

            AudioResBase resData = audioData.GetAudioResData(strAudioID);
            if (resData != null)
            {
                AudioRandom arData = resData as AudioRandom;
                // A random audio entry adds each of its group members by calling this method
                // again; any other entry is resolved to a single asset ID through the audio
                // manager.
                if (arData != null)
                {
                    List<AudioPropGroup> listAudioGroup = arData.GetRandomAudio();
                    if (listAudioGroup != null)
                    {
                        for (int i = 0; i < listAudioGroup.Count; i++)
                        {
                            AddPreLoadAudio(listAudioGroup[i].m_strAudioID);
                        }
                    }
                }
                else
                {
                    AddPreLoadAsset(((CAudioManager)AudioManager.Instance).GetAudioResInfo(resData).strAssetID);
                }
            }
        }
    }
}
