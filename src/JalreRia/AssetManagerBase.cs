/*
 * Tracks reference-counted AssetBundles and the assets loaded from them, in static tables shared
 * by every manager instance. StartLoadAssetAsync serves an asset from allAssets, joins a load
 * already in flight, or starts asynchronous bundle loads whose completion queues an asset request.
 * OnUpdate must run each frame, because UpdateLoading is the only place where finished requests
 * move from the loading tables into allBundles and allAssets and fire their callbacks. Releases
 * lower counts through AssetInfo and BundleInfo, which queue zero-count entries in the unloading
 * tables. UpdateUnloading destroys the entries still at zero and not being loaded, so a release
 * followed by a reacquire within one frame costs no bundle unload.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using GameData;
using UnityEngine;
using System.IO;

namespace JalreRia
{
    /// <summary>
    /// AssetManager优化:  主要目的减少Unity释放和加载AssetBundle时的性能抖动
    /// </summary>
    public class AssetManagerBase : Manager
    {
        /// <summary>
        /// BundleInfo
        /// </summary>
        public class BundleInfo
        {
            public string path;
            public AssetBundle ab;
            public AssetBundleCreateRequest request;
            /// <summary>
            /// Starts at 1 in the constructor, so whoever creates a BundleInfo already holds one
            /// reference; reaching 0 queues the bundle for unloading instead of unloading it at
            /// once.
            /// </summary>
            public int refCount;
            /// <summary>
            /// Dependencies still pending; UpdateLoading finishes this bundle only when its own
            /// request is done and this is at most 0, and each dependency's finish callback
            /// subtracts one.
            /// </summary>
            public int loadingDepsCount;
            /// <summary>
            /// Manifest dependency names, possibly the shared empty array from
            /// GetBundleDependencies, so it is only read, never written.
            /// </summary>
            public string[] deps;
            /// <summary>
            /// Called once by DoLoadBundleFinish with this info whether or not the bundle loaded,
            /// then cleared.
            /// </summary>
            public Callback<BundleInfo> callback;

            /// <summary>
            /// The first bundle whose load started this one as a dependency; an asset in this
            /// bundle waits on that bundle's callback, which can only fire after this bundle's own
            /// completion has lowered that bundle's dependency count.
            /// </summary>
            public BundleInfo firstParentABInfo = null;

            public BundleInfo(string path)
            {
                this.path = path;
                refCount = 1;
            }

            /// <summary>
            /// Revives a count of 0 or below to 1 but leaves a live count alone; used when a
            /// pending unload is cancelled.
            /// </summary>
            public void ResetRefCount()
            {
                if (refCount <= 0)
                    refCount = 1;
            }

            /// <summary>
            /// 增加AssetBundle自身的引用计数
            /// </summary>
            public void IncreaseRefCount()
            {
                // Any count of 0 or below restarts at 1, so a released bundle comes back with
                // exactly one reference.
                if(refCount<=0)
                {
                    refCount = 1;
                }
                else
                {
                    refCount++;
                }
            }

            /// <summary>
            /// Takes the references a fresh load takes: one on this bundle and one on each loaded
            /// dependency (Unload(true) gives them back).
            /// </summary>
            public void IncreaseRefCountWithDeps()
            {
                // Dependencies are looked up only in allBundles, so one still loading gets no
                // reference here. Example: bundle B with dependency D, both at 1, go to 2 and 2.
                IncreaseRefCount();
                for (int i = 0; i < deps.Length; i++)
                {
                    BundleInfo dep = GetCachedBundleInfo(deps[i]);
                    if (dep != null)
                        dep.IncreaseRefCount();
                }
            }

            /// <summary>
            /// 主动卸载AssetBundle
            /// </summary>
            public void Unload(bool unloadDeps = true)
            {
                // The bundle drops its own reference before its dependencies; any that reach 0 are
                // only queued, and a later UpdateUnloading destroys them.
                UnloadSelf();
                // Dependencies release only themselves, matching the single level of references
                // taken on them when a load starts or joins.
                if(unloadDeps)
                    UnloadDeps();
            }

            /// <summary>
            /// 卸载AssetBundle自身
            /// </summary>
            public void UnloadSelf()
            {
                // Stops the count from going below 0 when a bundle is released again, for instance
                // after Release has already forced it to 0.
                if (refCount <= 0)
                    return;
                refCount--;
                if (refCount <= 0)
                {

                    Release();
                }
            }

            /// <summary>
            /// 卸载AssetBundle依赖关系的其他AssetBundle
            /// </summary>
            void UnloadDeps()
            {
                // Each dependency found in allBundles loses one reference of its own through
                // Unload(false); missing ones are skipped.
                for (int i = 0; i < deps.Length; i++)
                {
                    BundleInfo dep = GetCachedBundleInfo(deps[i]);
                    if (dep != null)
                    {
                        dep.Unload(false);
                    }
                }
            }

            /// <summary>
            /// 释放AssetBundle
            /// </summary>
            public void Release()
            {
                // Forces the count to 0 whatever references remain and queues the bundle, while
                // its dependencies keep their counts; the AssetBundle is unloaded later, and only
                // if nothing revives the count or reloads the path first.
                refCount = 0;
                AddToUnloadingBundle(this);
            }
        }

        /// <summary>
        /// AssetInfo
        /// </summary>
        public class AssetInfo
        {
            public string assetID;
            public string name;
            public UnityEngine.Object obj;
            public sAssetInfo dataInfo;

            /// <summary>
            /// Counts requests for this asset; the asset as a whole holds one reference on its
            /// bundle and that bundle's dependencies, taken on creation or on revival from 0 and
            /// returned by Release.
            /// </summary>
            public int refCount;

            public BundleInfo bundleInfo;

            public AssetBundleRequest request;

            public Callback<string, UnityEngine.Object> callback;

            /// <summary>
            /// Set once Release has returned the bundle references; IncreaseRefCount and
            /// ResetRefCount clear it.
            /// </summary>
            bool isDestroy = false;
            /// <summary>
            /// Used by AddToAllAssets for objects registered directly; with no bundleInfo,
            /// releasing such an asset returns no bundle references.
            /// </summary>
            public AssetInfo(string assetID)
            {
                this.assetID = assetID;
                this.refCount = 1;
                isDestroy = false;
            }

            public AssetInfo(string assetID, string name, sAssetInfo sInfo, BundleInfo bundleInfo)
            {
                this.assetID = assetID;
                this.refCount = 1;
                this.name = name;
                this.dataInfo = sInfo;
                this.bundleInfo = bundleInfo;
                isDestroy = false;
            }

            /// <summary>
            /// Called when DoLoadAssetFinish cancels a pending unload. A revived count takes one
            /// reference on the bundle itself, not its dependencies, and the second check restores
            /// a bundle that fell to 0 while this count stayed positive.
            /// </summary>
            public void ResetRefCount()
            {
                if (refCount <= 0)
                {
                    refCount = 1;
                    if (bundleInfo != null)
                        bundleInfo.IncreaseRefCount();
                }
                isDestroy = false;
                if (bundleInfo!=null && bundleInfo.refCount <= 0)
                {
                    //确保依赖AB包健全
                    bundleInfo.IncreaseRefCount();
                }
            }

            public void IncreaseRefCount()
            {
                // Coming back from 0 means Release already returned the bundle references, so the
                // full set on the bundle and its loaded dependencies is taken again; a live count
                // only grows.
                if (refCount <= 0)
                {
                    refCount = 1;
                    if (bundleInfo != null)
                        bundleInfo.IncreaseRefCountWithDeps();
                }
                else
                {
                    refCount++;
                }
                isDestroy = false;
                // If the bundle is still at 0, for example after ReleaseBundleImpl, it is set back
                // to 1 so a live asset's bundle is not destroyed.
                if (bundleInfo != null && bundleInfo.refCount <= 0)
                {
                    //确保依赖AB包健全
                    bundleInfo.ResetRefCount();
                }
            }

            /// <summary>
            /// Normal release path, one call per earlier request; only the step down to 0 releases,
            /// and isDestroy prevents returning the bundle references twice.
            /// </summary>
            public void Unload()
            {
                if (refCount <= 0)
                    return;
                refCount--;
                if (refCount <= 0)
                {
                    if (!isDestroy)
                        Release();
                }
            }

            public void Release()
            {
                isDestroy = true;
                if (bundleInfo != null)
                {
                    bundleInfo.Unload(true);
                }
                // The asset stays in allAssets until UpdateUnloading, so StartLoadAssetAsync can
                // still reuse it before then and IncreaseRefCount takes the bundle references
                // back.
                refCount = 0;
                AddToUnloadingAsset(this);
            }
        }

        /// <summary>
        /// Set by LoadAssetManifest; it stays null outside bundle mode or when the manifest bundle
        /// fails to load, and then every bundle is treated as having no dependencies.
        /// </summary>
        public AssetBundleManifest bundleManifest = null;
        /// <summary>
        /// Loaded entries keyed by bundle path; an entry stays here while queued in
        /// unloadingBundles until UpdateUnloading destroys it.
        /// </summary>
        protected static Dictionary<string, BundleInfo> allBundles = new Dictionary<string, BundleInfo>();
        protected static Dictionary<string, AssetInfo> allAssets = new Dictionary<string, AssetInfo>();
        /// <summary>
        /// In-flight loads; an entry leaves when UpdateLoading hands it to DoLoadBundleFinish or
        /// DoLoadAssetFinish, or when ReduceAssetRefCount drops a loading asset to 0.
        /// </summary>
        protected static Dictionary<string, BundleInfo> loadingBundles = new Dictionary<string, BundleInfo>();
        protected static Dictionary<string, AssetInfo> loadingAssets = new Dictionary<string, AssetInfo>();
        /// <summary>
        /// Pending releases keyed by path or asset id; queuing the same key again replaces the
        /// earlier entry, and each UpdateUnloading pass empties the whole table.
        /// </summary>
        protected static Dictionary<string, BundleInfo> unloadingBundles = new Dictionary<string, BundleInfo>();
        protected static Dictionary<string, AssetInfo> unloadingAssets = new Dictionary<string, AssetInfo>();
        /// <summary>
        /// Bundle name to the full list returned by the manifest's GetAllDependencies.
        /// </summary>
        protected static Dictionary<string, string[]> bundleDeps = new Dictionary<string, string[]>();
        /// <summary>
        /// Scratch lists reused each frame: entries are gathered during enumeration and processed
        /// afterwards, because finishing or destroying an entry removes it from the dictionary
        /// being enumerated.
        /// </summary>
        List<BundleInfo> tempBundles = new List<BundleInfo>();
        List<AssetInfo> tempAssets = new List<AssetInfo>();
        List<BundleInfo> tempUnloadBundles = new List<BundleInfo>();
        List<AssetInfo> tempUnloadAssets = new List<AssetInfo>();

        public override bool Initialized()
        {
            if (FileSystem.IsAbModeLoad())
            {
                // The manifest must load first, because InitResidentAssetBundle registers bundles
                // through AddToAllBundles, which reads the dependency lists LoadAssetManifest
                // fills.
                LoadAssetManifest();
                InitResidentAssetBundle();
            }
            return base.Initialized();
        }

        public override void Destroy()
        {
            // Unload(false) on every bundle keeps the objects already loaded from them alive; the
            // loaded and loading tables are then emptied so later lookups miss.
            AssetBundle.UnloadAllAssetBundles(false);
            loadingAssets.Clear();
            allAssets.Clear();
            loadingBundles.Clear();
            allBundles.Clear();
            base.Destroy();
        }

        public void OnUpdate()
        {
            // Loading runs first, so anything finishing this frame can cancel its own pending
            // unload in DoLoadBundleFinish or DoLoadAssetFinish before UpdateUnloading gets to it.
            UpdateLoading();
            UpdateUnloading();
        }

        public bool IsAssetLoaded(string strAssetID)
        {
            return allAssets.ContainsKey(strAssetID);
        }

        public bool IsBundleLoaded(string abPath)
        {
            return allBundles.ContainsKey(abPath);
        }

        public string[] GetBundleDependencies(string abPath)
        {
            string[] deps = null;
            // An unknown path gets the shared empty array, so callers can loop over the result
            // without a null check.
            if (!bundleDeps.TryGetValue(abPath, out deps))
            {
                deps = emptyDeps;
            }
            return deps;
        }

        private string[] emptyDeps = new string[0];

        public void AddToAllAssets(string strID, UnityEngine.Object obj)
        {
            // Registers an existing object with count 1 and no bundle; an id already present keeps
            // its current entry and count.
            if (!allAssets.ContainsKey(strID))
            {
                AssetInfo temp = new AssetInfo(strID);
                temp.obj = obj;
                allAssets.Add(strID, temp);
            }
        }

        public void AddToAllBundles(string abPath, AssetBundle ab)
        {
            if (!allBundles.ContainsKey(abPath))
            {
                BundleInfo temp = new BundleInfo(abPath);
                temp.ab = ab;
                temp.deps = GetBundleDependencies(abPath);
                // Only dependencies already in allBundles gain a reference, so during resident
                // registration the order in which bundles are added decides which dependencies are
                // counted; the new bundle itself starts at 1.
                for (int i = 0; i < temp.deps.Length; i++)
                {
                    BundleInfo depInfo;
                    if (allBundles.TryGetValue(temp.deps[i], out depInfo))
                    {
                        depInfo.IncreaseRefCount();
                    }
                }

                allBundles.Add(abPath, temp);
            }
        }

        protected void UpdateLoading()
        {
            if (loadingBundles.Count > 0)
            {
                foreach (var lb in loadingBundles.Values)
                {
                    // A bundle completes only when its own file request is done and no dependency
                    // is pending. Example: B with D1 and D2 starts with loadingDepsCount 2, each
                    // dependency's finish callback subtracts 1, and B completes on the first pass
                    // where its request is done and the count is 0.
                    if (lb.request != null && lb.request.isDone && lb.loadingDepsCount <= 0)
                    {
                        lb.ab = lb.request.assetBundle;
                        lb.request = null;
                        tempBundles.Add(lb);
                    }
                }
                // Completion runs after the foreach because DoLoadBundleFinish removes entries
                // from loadingBundles and its callbacks can change the loading tables; a parent
                // whose count reaches 0 here is picked up on a later pass.
                for (int i = 0; i < tempBundles.Count; i++)
                {
                    var tempValue = tempBundles[i];
                    DoLoadBundleFinish(tempValue);
                }
                tempBundles.Clear();

            }
            if (loadingAssets.Count > 0)
            {
                foreach (var la in loadingAssets.Values)
                {
                    if (la.request != null && la.request.isDone)
                    {
                        la.obj = la.request.asset;
                        la.request = null;
                        tempAssets.Add(la);
                    }
                }
                // Deferred past the foreach for the same reason: DoLoadAssetFinish removes the
                // entry from loadingAssets.
                for (int i = 0; i < tempAssets.Count; i++)
                {
                    DoLoadAssetFinish(tempAssets[i]);
                }
                tempAssets.Clear();
            }
        }
        protected void UpdateUnloading()
        {

            if (unloadingAssets.Count > 0)
            {
                // Only entries still at 0 and not being loaded again are destroyed; revived ones
                // just leave the queue through the Clear below and stay in allAssets.
                foreach (var ai in unloadingAssets.Values)
                {
                    //判断被加载过的资源引用数为0
                    if (ai.refCount <= 0)
                    {
                        //判断不被正在加载
                        if (loadingAssets.ContainsKey(ai.assetID) == false)
                        {
                            tempUnloadAssets.Add(ai);
                        }
                    }
                }
                for (int i = 0; i < tempUnloadAssets.Count; i++)
                {
                    DestroyAsset(tempUnloadAssets[i]);
                    tempUnloadAssets[i] = null;
                }
                tempUnloadAssets.Clear();
                // The whole queue is emptied, including entries skipped because they were loading;
                // such an entry is queued again only by a later Release.
                unloadingAssets.Clear();
            }
            if (unloadingBundles.Count > 0)
            {
                // Same rule for bundles, checked after assets so the bundle releases made by
                // assets in this pass are already in the queue.
                foreach (var abi in unloadingBundles.Values)
                {
                    if (abi.refCount <= 0)
                    {
                        if (!loadingBundles.ContainsKey(abi.path))
                        {
                            tempUnloadBundles.Add(abi);
                        }
                    }
                }
                for (int i = 0; i < tempUnloadBundles.Count; i++)
                {
                    DestroyBundle(tempUnloadBundles[i]);
                    tempUnloadBundles[i] = null;
                }
                tempUnloadBundles.Clear();
                unloadingBundles.Clear();
            }
        }

        protected UnityEngine.Object[] LoadObjInShaderBundle(string shaderBundlePath)
        {
            string pathName = GFramework.GameUtils.GetResourcePath(shaderBundlePath);
            BundleInfo shaderBundle;
            // On first use the bundle is loaded synchronously and registered with count 1 and no
            // dependency list; a failed load returns null and registers nothing. Repeat calls
            // reuse the cached bundle without adding a reference.
            if (!allBundles.TryGetValue(shaderBundlePath, out shaderBundle))
            {
                shaderBundle = new BundleInfo(shaderBundlePath);
                shaderBundle.ab = AssetBundle.LoadFromFile(pathName);
                if (shaderBundle.ab == null)
                {
                    return null;
                }
                allBundles.Add(shaderBundlePath, shaderBundle);
            }
            UnityEngine.Object[] objs = shaderBundle.ab.LoadAllAssets();
            return objs;
        }

        protected void LoadAssetManifest()
        {
            string path = GameUtil.GetDataPath("StreamingAssets");
            var bundle = AssetBundle.LoadFromFile(path);
            if (bundle != null)
            {
                // The manifest object and the dependency lists are read out before the manifest
                // bundle goes, and unloading with false keeps bundleManifest usable afterwards.
                bundleManifest = bundle.LoadAsset<AssetBundleManifest>("AssetBundleManifest");
                FillBundleDepsDict();
                //不应该全卸
                bundle.UnloadAsync(false);
            }
        }

        protected void FillBundleDepsDict()
        {
            // Cleared first so calling this again does not hit duplicate keys in Add.
            bundleDeps.Clear();
            if (bundleManifest == null)
                return;
            var allABs = bundleManifest.GetAllAssetBundles();
            for (int i = 0; i < allABs.Length; i++)
            {
                var abName = allABs[i];
                var deps = bundleManifest.GetAllDependencies(abName);
                bundleDeps.Add(abName, deps);
            }
        }

        protected void InitResidentAssetBundle()
        {
            foreach (var pair in GFramework.AssetBundleManager.Instance().dictResidentAssetBundle)
            {
                AddToAllBundles(pair.Key, pair.Value);
            }
        }

        protected bool StartLoadAssetAsync<T>(string strAssetID, Callback<string, UnityEngine.Object> callback) where T : UnityEngine.Object
        {
            AssetInfo assetInfo;
            //1.从allAssets加载指定资源
            if (allAssets.TryGetValue(strAssetID, out assetInfo))
            {
                // Cancels any pending unload; IncreaseRefCount then retakes bundle references if
                // the asset had been released. The callback runs synchronously, before this method
                // returns.
                unloadingAssets.Remove(strAssetID);
                assetInfo.IncreaseRefCount();
                if (callback != null)
                    callback(strAssetID, assetInfo.obj);
                return true;
            }

            //2.加载指定Asset信息
            sAssetInfo info = sAssetInfo.zero;
            bool flag = FileSystem.Instance().GetResData().GetAssetBundleInfo(strAssetID, ref info);
            string pathName = info.strFile;
            //根据地域加载AB
            if (info.eType == EAssetType.EAT_BackgroundMusic && pathName.IndexOf("{0}") != -1)
            {
                // Background-music paths may hold a {0} placeholder, filled with the current audio
                // region string so each region loads its own bundle.
                pathName = string.Format(pathName, AudioRegion.GetCurrentAudioRegionStr());
            }
            // An unresolved path reports failure both to the callback, with a null object, and
            // through the return value.
            if (string.IsNullOrEmpty(pathName))
            {
                if (callback != null)
                    callback(strAssetID, null);
                return false;
            }
            // Outside bundle mode no load is started here and the method returns true without
            // calling the callback.
            if (FileSystem.IsAbModeLoad())
            {
                //(2)如果Asset正在被加载，则增加一个加载回调
                if (loadingAssets.TryGetValue(strAssetID, out assetInfo))
                {
                    // A further request on an in-flight asset adds to its count and callback chain
                    // but takes no more bundle references; the asset's single set covers all its
                    // requests.
                    assetInfo.refCount++;
                    assetInfo.callback += callback;
                    return true;
                }

                AssetBundle ab = null;
                //从allBundles加载指定的Asset资源.直接加载处理
                BundleInfo bundleInfo;
                if (allBundles.TryGetValue(pathName, out bundleInfo))
                {
                    if (bundleInfo.ab != null)
                    {
                        // The bundle is live: any pending unload is cancelled and the asset
                        // request starts at once through the overload that creates the AssetInfo.
                        unloadingBundles.Remove(pathName);
                        ab = bundleInfo.ab;
                        // This takes the same references a fresh load would.
                        bundleInfo.IncreaseRefCountWithDeps();
                        return OnLoadAsset<T>(bundleInfo, info, strAssetID, callback);
                    }
                }
                if (ab == null)
                {
                    //(bundle没有加载) 加载ab并添加到allBUndle当中
                    BundleInfo abInfo = StartLoadBundleAsync(pathName);

                    // CreateBundleInfo returns null when the file request could not be created,
                    // which is reported like an unresolved path.
                    if (abInfo == null)
                    {
                        if (callback != null)
                            callback(strAssetID, null);
                        return false;
                    }
                    else
                    {
                        // Registered in loadingAssets before any request exists, so repeat
                        // requests join it; UpdateLoading ignores it until the bundle callback
                        // sets its request.
                        AssetInfo assetInfo2 = CreateAssetInfo(abInfo, info, strAssetID, callback);
                        loadingAssets.Add(strAssetID, assetInfo2);
                        // If this bundle was started as a dependency of another load, the asset
                        // waits on that root bundle instead, which finishes only after this bundle
                        // has completed.
                        BundleInfo loadingBundle = abInfo.firstParentABInfo == null ? abInfo : abInfo.firstParentABInfo;
                        loadingBundle.callback += (tInfo) =>
                        {
                            // Bundle callbacks also run after a failed load, and tInfo may be the
                            // root rather than this bundle, so the asset's own bundle is checked;
                            // on failure the entry is dropped and the caller gets null.
                            if (tInfo == null || abInfo.ab == null)
                            {
                                loadingAssets.Remove(strAssetID);
                                if (callback != null)
                                    callback(strAssetID, null);
                                return;
                            }
                            OnLoadAsset<T>(assetInfo2);
                        };
                    }
                }
            }
            return true;
        }

        protected BundleInfo StartLoadBundleAsync(string path)
        {
            BundleInfo cacheBundleInfo;
            // Joining an in-flight load: this requester takes one reference on the bundle and one
            // on each dependency found in allBundles or loadingBundles.
            if (loadingBundles.TryGetValue(path, out cacheBundleInfo))
            {
                cacheBundleInfo.IncreaseRefCount();
                string[] depList = cacheBundleInfo.deps;
                for (int i = 0; i < depList.Length; i++)
                {
                    string name = depList[i];
                    BundleInfo info;
                    if (allBundles.TryGetValue(name, out info))
                    {
                        info.IncreaseRefCount();

                    }
                    else
                    {

                        BundleInfo loadInfo;
                        if (loadingBundles.TryGetValue(name, out loadInfo))
                        {
                            loadInfo.IncreaseRefCount();
                        }
                    }
                }
                return cacheBundleInfo;
            }

            // CreateBundleInfo has already started the file request, and the constructor's count
            // of 1 is this requester's reference.
            BundleInfo info2 = CreateBundleInfo(path);
            if (info2 == null) return null;
            var deps = info2.deps;

            loadingBundles.Add(path, info2);
            if (deps != null)
            {
                // Lowered once per dependency that is already loaded, cannot start, or later
                // finishes. Example: D1 loaded, D2 loading, D3 new gives 3, minus 1 at once for
                // D1, then 1 each when D2 and D3 complete.
                info2.loadingDepsCount = deps.Length;
                for (int i = 0; i < deps.Length; i++)
                {
                    BundleInfo info;
                    if (allBundles.TryGetValue(deps[i], out info))
                    {
                        //Deps已经加载
                        info.IncreaseRefCount();
                        info2.loadingDepsCount -= 1;
                    }
                    else
                    {
                        BundleInfo loadInfo2;
                        if (loadingBundles.TryGetValue(deps[i], out loadInfo2))
                        {

                            //Deps依赖正在加载
                            loadInfo2.IncreaseRefCount();
                            // Only the first parent is recorded as root; later parents still wait
                            // on this dependency through their own callback below.
                            loadInfo2.firstParentABInfo = (loadInfo2.firstParentABInfo == null) ? info2 : loadInfo2.firstParentABInfo;
                            loadInfo2.callback += (abInfo) =>
                            {
                                info2.loadingDepsCount--;
                            };
                        }
                        else
                        {
                            // A new dependency starts at 1 from its constructor, which is this
                            // parent's reference, and records this parent as its root.
                            BundleInfo info3 = CreateBundleInfo(deps[i]);
                            if (info3 == null)
                            {
                                // A dependency whose request could not be created counts as done
                                // so the parent is not left waiting on it.
                                info2.loadingDepsCount -= 1;
                            }
                            else
                            {
                                info3.firstParentABInfo = info2;
                                loadingBundles.Add(deps[i], info3);
                                info3.callback += (abInfo) =>
                                {
                                    info2.loadingDepsCount--;

                                };
                            }
                        }
                    }
                }
            }
            else
            {
                info2.loadingDepsCount -= 1;
            }
            return info2;
        }

        protected void ReduceAssetRefCount(string strAssetID)
        {
            AssetInfo assetInfo;
            if (allAssets.TryGetValue(strAssetID, out assetInfo))
            {
                // A loaded asset goes through Unload, which releases the bundle references when
                // its count reaches 0.
                assetInfo.Unload();
            }
            else
            {
                AssetInfo assetInfoLoad;
                if (loadingAssets.TryGetValue(strAssetID, out assetInfoLoad))
                {
                    // An in-flight asset is counted down directly; at 0 it leaves loadingAssets
                    // and returns its bundle references, so UpdateLoading never completes it and
                    // its callbacks are not called.
                    assetInfoLoad.refCount--;
                    if (assetInfoLoad.refCount <= 0)
                    {
                        loadingAssets.Remove(strAssetID);
                        if (assetInfoLoad.bundleInfo != null)
                            assetInfoLoad.bundleInfo.Unload(true);
                    }
                }
            }
        }

        protected void ReduceBundleRefCount(string abPath)
        {
            BundleInfo bundleInfo;
            if (allBundles.TryGetValue(abPath, out bundleInfo))
            {
                // Unload with dependencies: the bundle and each loaded dependency lose one
                // reference.
                bundleInfo.Unload();
            }
        }

        protected void ReleaseAssetImpl(string strAssetID)
        {
            AssetInfo assetInfo;
            if (allAssets.TryGetValue(strAssetID, out assetInfo))
            {
                // Release ignores the current count, forcing it to 0 and returning the bundle
                // references at once.
                assetInfo.Release();
            }
        }

        protected void ReleaseBundleImpl(string abPath)
        {
            BundleInfo bundleInfo;
            if (allBundles.TryGetValue(abPath, out bundleInfo))
            {
                // Forces the bundle to 0 and queues it, while its dependencies keep their
                // references.
                bundleInfo.Release();
            }
        }

        BundleInfo CreateBundleInfo(string path)
        {
            BundleInfo info = new BundleInfo(path);
            info.deps = GetBundleDependencies(path);
            // FileSystem maps the manifest name to a file path before the asynchronous load
            // starts; completion is polled in UpdateLoading.
            string pathName = FileSystem.Instance().GetResPathByName(path);
            info.request = AssetBundle.LoadFromFileAsync(pathName);
            if (info.request == null)
                return null;
            return info;
        }

        AssetInfo CreateAssetInfo(BundleInfo abInfo, sAssetInfo info, string strAssetID, Callback<string, UnityEngine.Object> callback)
        {
            // The asset name falls back to strName when assetName is empty.
            string assetName = string.IsNullOrEmpty(info.assetName) ? info.strName : info.assetName;
            AssetInfo temp = new AssetInfo(strAssetID, assetName, info, abInfo);
            temp.callback += callback;
            return temp;
        }

        void OnRootBundleLoaded(BundleInfo abInfo)
        {
            // If the path is already registered, the existing entry gains a reference and this
            // finished info is not stored.
            loadingBundles.Remove(abInfo.path);
            BundleInfo temp;
            if (allBundles.TryGetValue(abInfo.path, out temp))
            {
                temp.IncreaseRefCount();
            }
            else
            {
                allBundles.Add(abInfo.path, abInfo);
            }
        }

        // 做Asset专有操作
        bool OnLoadAsset<T>(AssetInfo assetInfo) where T : UnityEngine.Object
        {
            // Runs once the bundle has finished; the AssetInfo is already in loadingAssets, so
            // setting its request is what lets UpdateLoading complete it.
            AssetBundle ab = assetInfo.bundleInfo.ab;
            string assetName2 = assetInfo.name;
            string afn = Path.GetFileNameWithoutExtension(assetName2);

            // Prefers a language variant whose base name gets an underscore plus
            // GameConfig.strLanguage. Example: 'ui/icon.png' with language 'en' tries
            // 'ui/icon_en.png' and falls back to the plain name if the bundle lacks it.
            string lan = assetName2.Replace(afn, string.Format("{0}_{1}", afn, GameConfig.strLanguage));
            if (ab.Contains(lan))
            {
                assetName2 = lan;
            }

            AssetBundleRequest request = ab.LoadAssetAsync<T>(assetName2);

            if (request == null) return false;
            assetInfo.request = request;
            return true;
        }

        // 做Asset专有操作
        bool OnLoadAsset<T>(BundleInfo abInfo, sAssetInfo info, string strAssetId, Callback<string, UnityEngine.Object> callback) where T : UnityEngine.Object
        {
            string assetName = string.IsNullOrEmpty(info.assetName) ? info.strName : info.assetName;
            AssetBundle ab = abInfo.ab;
            string afn = Path.GetFileNameWithoutExtension(assetName);

            // Same language-variant rule as the other overload.
            string lan = assetName.Replace(afn, string.Format("{0}_{1}", afn, GameConfig.strLanguage));
            if (ab.Contains(lan))
            {
                assetName = lan;
            }

            AssetInfo temp = null;
            temp = new AssetInfo(strAssetId, assetName, info, abInfo);
            temp.callback += callback;

            AssetBundleRequest request = ab.LoadAssetAsync<T>(assetName);

            if (request == null) return false;
            temp.request = request;
            // This overload creates the AssetInfo itself and adds it to loadingAssets only once
            // the request exists.
            loadingAssets.Add(strAssetId, temp);
            return true;
        }

        void DoLoadBundleFinish(BundleInfo abInfo)
        {
            string abPath = abInfo.path;
            loadingBundles.Remove(abPath);
            // A failed load is not registered, and a path already registered keeps its existing
            // entry; the callback below still runs so dependents lower their counts and waiting
            // assets report null.
            if (abInfo.ab != null)
            {
                if (!allBundles.ContainsKey(abPath))
                {
                    allBundles.Add(abPath, abInfo);
                }
                //回调中会增加引用计数
                if (unloadingBundles.Remove(abPath))
                {
                    // A pending unload for this path is cancelled and the count revived to at
                    // least 1.
                    abInfo.ResetRefCount();
                }
            }

            if (abInfo.callback != null)
            {
                abInfo.callback(abInfo);
                // Cleared after the call so each subscriber runs exactly once.
                abInfo.callback = null;
            }
        }

        void DoLoadAssetFinish(AssetInfo assetInfo)
        {
            string strAssetID = assetInfo.assetID;
            loadingAssets.Remove(strAssetID);

            // Only a loaded object is registered; a null result still reaches the callbacks.
            if (assetInfo.obj != null)
            {
                if (!allAssets.ContainsKey(strAssetID))
                {
                    allAssets.Add(strAssetID, assetInfo);
                }

                //回调中会增加引用计数
                if (unloadingAssets.Remove(strAssetID))
                {
                    assetInfo.ResetRefCount();
                }
            }
            if (assetInfo.callback != null)
            {
                // Every request that joined this load receives the same object.
                assetInfo.callback(strAssetID, assetInfo.obj);
                assetInfo.callback = null;
            }
        }

        void DestroyBundle(BundleInfo bundleInfo)
        {
            // Removing the entry first means a later request loads the bundle again from its file.
            allBundles.Remove(bundleInfo.path);
            if (bundleInfo.ab != null)
            {
                //不应该卸载ab加载资源，因为有些组件要用到bundle加载的shader
                bundleInfo.ab.Unload(false);
                bundleInfo.ab = null;

            }
        }

        void DestroyAsset(AssetInfo assetInfo)
        {
            // Drops only the manager's reference; the object itself is not destroyed or unloaded
            // here.
            allAssets.Remove(assetInfo.assetID);
            assetInfo.obj = null;
        }

        protected static void AddToUnloadingAsset(AssetInfo assetInfo)
        {
            // Indexer assignment, so queuing an id twice keeps a single entry holding the latest
            // AssetInfo.
            unloadingAssets[assetInfo.assetID] = assetInfo;
        }

        protected static void AddToUnloadingBundle(BundleInfo abInfo)
        {
            unloadingBundles[abInfo.path] = abInfo;
        }

        protected static BundleInfo GetCachedBundleInfo(string path)
        {
            BundleInfo bundleInfo;
            // Looks only at loaded bundles; a bundle still loading gives null.
            if (allBundles.TryGetValue(path, out bundleInfo))
            {
                return bundleInfo;
            }
            return null;
        }

        protected AssetInfo GetCachedAssetInfo(string strAssetID)
        {
            AssetInfo assetInfo;
            if (allAssets.TryGetValue(strAssetID, out assetInfo))
            {
                return assetInfo;
            }
            return null;
        }
    }
}
