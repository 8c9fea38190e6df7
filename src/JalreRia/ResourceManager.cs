/*
 * Loads assets from asset bundle files on disk and tracks them so they can be released later.
 * LoadAssetID serves an already recorded asset at once. Otherwise it queues a request, which
 * Update splits into dependency and normal lists up to a per-frame cap, loads synchronously with
 * dependencies first, and then reports to the caller's callback. Bundles are counted in
 * m_LoadedAssetBundles and assets are recorded by ID in m_dictLoadAsset. IDs pushed to the wait
 * list are released by UnLoadAsset() unless a later load pops them or SetCacheAsset protects them.
 * Activity is appended to resLog.txt, which Initialize deletes when the singleton is created.
 */
using GameData;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
namespace JalreRia
{
    class ResourceManager
    {
        /// <summary>
        /// One queued request: the resource entry, the type the caller asked for, and the callback
        /// that DoLoadAsset invokes when it finishes.
        /// </summary>
        public class PreLoadData
        {
            public sAssetInfo       info;
            public Type             loadType;
            public Action<string, UnityEngine.Object>  action;
            
            public PreLoadData(Type t, sAssetInfo info, Action<string, UnityEngine.Object> action)
            {
                this.loadType = t;
                this.info = info;
                this.action = action;
            }
        }

        /// <summary>
        /// Appended by LoadAssetBundleSync to bundle names that lack it.
        /// </summary>
        public const string ExtName = ".unity3d";
        

        static ResourceManager instance;
        /// <summary>
        /// Creates the single instance on first use and runs Initialize only then.
        /// </summary>
        public static ResourceManager Instance()
        {
            if (instance == null)
            {
                instance = new ResourceManager();
                instance.Initialize();
            }
            return instance;
        }

        public void Initialize()
        {
            // Replace removes every occurrence of "Assets" in the data path. The resulting path is
            // the one WriteLog appends to, so deleting it starts each run with an empty log.
            string _file = Application.dataPath.Replace("Assets", "") + "resLog.txt";
            if (File.Exists(_file))
                File.Delete(_file);
        }

        /// <summary>
        /// A recorded ID is answered at once, with the cast giving null if the stored object is not
        /// a T, and any pending unload of it is cancelled. A known but unloaded ID is queued and
        /// answered during a later Update. An ID missing from the resource list sends null to the
        /// callback and returns false, so true means served or queued, not loaded.
        /// </summary>
        public bool LoadAssetID<T>(string strAssetID, Action<string, UnityEngine.Object> action = null) where T : UnityEngine.Object
        {
            AssetData data = null;
            if (m_dictLoadAsset.TryGetValue(strAssetID, out data))
            {
                T t = data.assetNode as T;
                PopUnloadAsset(strAssetID);
                if (action != null)
                    action(strAssetID, t);
            }
            else
            {
                Dictionary<string, sAssetInfo> resDict = FileSystem.Instance().GetResData().GetResourceList();
                sAssetInfo info;
                if (resDict.TryGetValue(strAssetID, out info))
                {
                    PreLoadData data1 = new PreLoadData(typeof(T), info, action);
                    m_PreLoadQueue.Enqueue(data1);
                }
                else
                {
                    Debug.LogErrorFormat("加载了不存在的资源配置:{0}", strAssetID);
                    if (action != null) action(strAssetID, null);
                    return false;
                }
            }

            return true;
        }
        /// <summary>
        /// Cap on how many requests ParsePreLoad moves per call. Example: 300 queued requests take
        /// three calls, of 120, 120 and 60.
        /// </summary>
        int m_nNeedLoadMaxPerFrame = 120;
        /// <summary>
        /// Must be called every frame, because queued requests are neither loaded nor answered
        /// until it runs.
        /// </summary>
        public void Update()
        {
            ParsePreLoad();
            PreLoad();
        }

        Queue<PreLoadData> m_PreLoadQueue = new Queue<PreLoadData>();

        List<PreLoadData> m_depsPreLoad = new List<PreLoadData>();
        List<PreLoadData> m_normalPreLoad = new List<PreLoadData>();
        public void ParsePreLoad()
        {
            if (m_PreLoadQueue.Count > 0)
            {
                int count = m_PreLoadQueue.Count > m_nNeedLoadMaxPerFrame ? m_nNeedLoadMaxPerFrame : m_PreLoadQueue.Count;
                for (int i=0; i<count; ++i)
                {
                    var d = m_PreLoadQueue.Dequeue();
                    // The split lets PreLoad load dependency bundles ahead of the normal assets
                    // taken in the same batch.
                    if (d.info.bDeps) m_depsPreLoad.Add(d);
                    else m_normalPreLoad.Add(d);
                }
            }
        }

        public void PreLoad()
        {
            foreach(var data in m_depsPreLoad)
            {
                DoLoadAsset(data);
            }
            m_depsPreLoad.Clear();

            foreach(var data in m_normalPreLoad)
            {
                DoLoadAsset(data);
            }
            m_normalPreLoad.Clear();
        }

        /// <summary>
        /// Dependency entries load the asset named strName as a GameObject. Other entries pass an
        /// empty name, so LoadAssetSync returns the bundle's main asset and the caller's type has
        /// no effect.
        /// </summary>
        public void DoLoadAsset(PreLoadData preData)
        {
            sAssetInfo info = preData.info;
            string absName = info.strFile;
            
            string assetName = "";
            Type loadType = preData.loadType;
            if (info.bDeps)
            {
                assetName = info.strName;
                loadType = typeof(GameObject);
            }

            UnityEngine.Object asset  = LoadAssetSync(loadType, absName, assetName);
            // LoadAssetSync registered the bundle under its lower-cased name, so this lookup
            // lowercases too. It is null when the bundle file failed to load.
            AssetBundleInfo abinfo = GetLoadedAssetBundle(absName.ToLower());

            if(abinfo != null)
            {
                WriteLog(string.Format("LoadAsset {0} abName:{1} retainCount:{2} assetName:{3} asset:{4}", info.strID, absName, abinfo.retainCount, assetName, asset));
                // Flags copied from the resource entry. bAllCache and isDeps make
                // UnLoadAllAssetBundle skip the bundle, and isDeps makes UnloadAssetBundleInternal
                // leave it loaded.
                if (info.bAlwaysCache)
                    abinfo.bAllCache = true;

                if (info.bDeps || info.strID.Equals("REDP_texturedeps"))
                    abinfo.isDeps = true;

                // Dependency bundles other than REDP_texturedeps are unloaded with Unload(false),
                // which keeps objects already loaded from them. They are also dropped from the
                // map, so the next request reads the file again.
                if(info.bDeps && !info.strID.Equals("REDP_texturedeps"))
                {
                    abinfo.assetBundle.Unload(false);
                    abinfo.assetBundle = null;
                    m_LoadedAssetBundles.Remove(abinfo.abName);
                }
            }

            // Loading an ID cancels any pending unload of it. An existing record is kept, and a
            // null asset is not recorded but is still passed to the callback.
            PopUnloadAsset(info.strID);
            AssetData data;
            if (asset != null && !m_dictLoadAsset.TryGetValue(info.strID, out data))
            {
                data = new AssetData(info.strID, absName, asset, info.eType);
                m_dictLoadAsset.Add(info.strID, data);                
            }
            
            if (preData.action != null)
                preData.action(info.strID, asset);
        }

        public UnityEngine.Object LoadAssetSync<T>(string abName, string assetName = null ) where T :  UnityEngine.Object
        {
            return LoadAssetSync(typeof(T), abName, assetName);
        } 

        /// <summary>
        /// Reuses a registered bundle or loads and registers it. A file that fails to load returns
        /// null and registers nothing.
        /// </summary>
        public UnityEngine.Object LoadAssetSync(Type t, string abName, string assetName = null)
        {
            abName = abName.ToLower();
            AssetBundleInfo abinfo = null;

            abinfo = GetLoadedAssetBundle(abName);
            
            if (abinfo == null)
            {
                AssetBundle ab = LoadAssetBundleSync(abName);
                if (ab == null) return null;
                abinfo = new AssetBundleInfo(abName, ab);
                m_LoadedAssetBundles.Add(abName, abinfo);
            }
            AssetBundle assetBundle = abinfo.assetBundle;

            UnityEngine.Object prefab;
            // Names containing a dot are loaded without the type filter, and a null or empty name
            // takes mainAsset.
            if (assetName != null && assetName != "")
            {
                if (assetName.Contains("."))
                    prefab = assetBundle.LoadAsset(assetName);
                else
                    prefab = assetBundle.LoadAsset(assetName, t);
            }
            else
            {
                prefab = assetBundle.mainAsset;
            }

            // retainCount rises once for each asset actually returned and is lowered by
            // UnloadAssetBundleInternal. A null asset leaves the count unchanged, though the
            // bundle stays registered.
            if (prefab != null)
            {
                if (abinfo != null )
                    abinfo.retainCount++;
                
                return prefab;
            }
            else
                return null;
        }

        /// <summary>
        /// Example: "ui/main" becomes "ui/main.unity3d" before GameUtil.GetDataPath resolves it.
        /// Backslashes become forward slashes, and a file that cannot be read makes LoadFromFile
        /// return null.
        /// </summary>
        public AssetBundle LoadAssetBundleSync(string abname)
        {
            if (!abname.EndsWith(ExtName))
            {
                abname += ExtName;
            }
           
            AssetBundle bundle = null;
            string path = GameUtil.GetDataPath(abname).Replace("\\", "/");
            bundle = AssetBundle.LoadFromFile(path);
            
            return bundle;
        }

        /// <summary>
        /// Returns the recorded object without changing counts or the wait list, or null when the
        /// ID has no record.
        /// </summary>
        public UnityEngine.Object GetLoadedAsset(string strID)
        {
            AssetData data;
            if (m_dictLoadAsset.TryGetValue(strID, out data))
            {
                return (data.assetNode);
            }
            return null;
        }

        AssetBundleInfo GetLoadedAssetBundle(string abName)
        {
            AssetBundleInfo abinfo = null;
            m_LoadedAssetBundles.TryGetValue(abName, out abinfo);
            if (abinfo == null) return null;
            return abinfo;
        }

        List<string> m_WaitUnloadAssets = new List<string>();

        /// <summary>
        /// Marks an ID for release on the next UnLoadAsset() call. Duplicates are ignored, which
        /// keeps the dictionary Add in UnLoadAsset() from meeting the same key twice.
        /// </summary>
        public void PushUnloadAsset(string strAssetID)
        {
            if (!m_WaitUnloadAssets.Contains(strAssetID))
            {
                m_WaitUnloadAssets.Add(strAssetID);
            }
        }

        /// <summary>
        /// Cancels a pending release. It runs whenever the ID is loaded or requested again.
        /// </summary>
        public void PopUnloadAsset(string strAssetID)
        {
            if (m_WaitUnloadAssets.Contains(strAssetID))
            {
                m_WaitUnloadAssets.Remove(strAssetID);
            }
        }

        public void UnLoadAsset()
        {
            // The pending IDs go to PoolManager.DestoryPool as a dictionary keyed by ID before the
            // asset records are released.
            Dictionary<string, byte> deleted = new Dictionary<string, byte>();
            foreach( string id in m_WaitUnloadAssets)
            {
                deleted.Add(id, 0);
            }
            if(PoolManager.Instance() != null)
            {
                PoolManager.Instance().DestoryPool(deleted);
            }

            // IDs with no record are simply dropped. Recorded ones are released and removed, and
            // the wait list is emptied afterwards.
            foreach(string id in m_WaitUnloadAssets)
            {
                AssetData data = null;
                if (m_dictLoadAsset.TryGetValue(id, out data))
                {
                    UnLoadAsset(data);
                    m_dictLoadAsset.Remove(id);
                }
            }
            m_WaitUnloadAssets.Clear();
        }

        /// <summary>
        /// Every record is removed, including IDs listed by SetCacheAsset, whose objects
        /// UnLoadAsset(data) leaves as they are.
        /// </summary>
        public void UnLoadAllAsset()
        {
            foreach (var kv in m_dictLoadAsset)
            {
                UnLoadAsset(kv.Value);
            }
            
            m_dictLoadAsset.Clear();
        }


        List<string> m_CacheAsset = new List<string>();

        /// <summary>
        /// Replaces, rather than extends, the set of IDs that UnLoadAsset(data) will not release.
        /// </summary>
        public void SetCacheAsset(params string[] assetIDs)
        {
            m_CacheAsset.Clear();

            foreach (string strid in assetIDs)
            {
                m_CacheAsset.Add(strid);
            }            
        }
        
        bool IsAssetBeCache(string strAssetID)
        {            
            if (m_CacheAsset.Contains(strAssetID))
                return true;

            return false;
        }

        /// <summary>
        /// Null, empty and unrecorded IDs are ignored. Otherwise the object is released and its
        /// record removed.
        /// </summary>
        public void UnLoadAsset(string strAssetID, bool clean = false)
        {
            if (string.IsNullOrEmpty(strAssetID))
                return;

            AssetData assetData;
            if (m_dictLoadAsset.TryGetValue(strAssetID, out assetData))
            {
                UnLoadAsset(assetData, clean);
                m_dictLoadAsset.Remove(strAssetID);
            }
        }

        /// <summary>
        /// Picks the release by type: DestroyImmediate for script objects and materials, and
        /// Resources.UnloadAsset for text, texture, audio, status and actor configs. Other types
        /// are only logged. Removing the record is left to the caller.
        /// </summary>
        public void UnLoadAsset(AssetData data, bool clean = false)
        {
            if (!IsAssetBeCache(data.strAssetID))
            {
                WriteLog(string.Format("UnLoadAsset strAssetID:{0}", data.strAssetID));
                switch (data.eType)
                {
                    case EAssetType.EAT_ScriptObject:
                    case EAssetType.EAT_Material:
                        {
                            WriteLog(string.Format("DestroyImmediate: name {0},type:{1} eType:{2}", data.assetNode.name, data.assetNode.GetType(), data.eType.ToString()));
                            UnityEngine.Object.DestroyImmediate(data.assetNode);
                        }
                        break;
                    case EAssetType.EAT_Text:
                    case EAssetType.EAT_Texture:
                    case EAssetType.EAT_Audio:
                        {
                            WriteLog(string.Format("UnloadAsset: name {0},type:{1} eType:{2}", data.assetNode.name, data.assetNode.GetType(), data.eType.ToString()));
                            Resources.UnloadAsset(data.assetNode);
                        }
                        break;
                    case EAssetType.EAT_Status:
                    case EAssetType.EAT_ActorConfigs:
                        {
                            WriteLog(string.Format("UnloadAsset: name {0},type:{1}  eType:{2}", data.assetNode.name, data.assetNode.GetType(), data.eType.ToString()));
                            Resources.UnloadAsset(data.assetNode);
                        }
                        break;
                }
            }
        }

        public void UnLoadAllAssetBundle()
        {
            List<string> removedKeys = new List<string>();
            // Keys are collected and removed after the loop because changing a Dictionary while
            // enumerating it throws.
            var iter = m_LoadedAssetBundles.GetEnumerator();
            while (iter.MoveNext())
            {
                AssetBundleInfo abInfo = iter.Current.Value;
                if (abInfo == null)
                    continue;

                // Always-cached and dependency bundles stay loaded. The others are unloaded with
                // their loaded objects kept.
                if (abInfo.bAllCache || abInfo.isDeps)
                    continue;

                abInfo.assetBundle.Unload(false);
                removedKeys.Add(iter.Current.Key);
            }
            iter.Dispose();
            foreach (string key in removedKeys)
                m_LoadedAssetBundles.Remove(key);
        }

        bool UnloadAssetBundle(string abName, bool isThorough = false, bool clean = false)
        {
            return UnloadAssetBundleInternal(abName, isThorough, clean);
        }
        /// <summary>
        /// Example: with retainCount 2, the first call leaves 1 and returns false, and the second
        /// reaches 0, unloads with isThorough and returns true. Dependency bundles return true
        /// without unloading, and an always-cached bundle is counted down only when clean is set.
        /// </summary>
        bool UnloadAssetBundleInternal(string abName, bool isThorough, bool clean = false)
        {
            //ab.Unload影响自己加载和依赖于他的资源             
            AssetBundleInfo abinfo = GetLoadedAssetBundle(abName);
            if (abinfo == null)
                return false;

            if (abinfo.isDeps)
                return true;

            if (!abinfo.bAllCache || clean)
            {
                if (--abinfo.retainCount <= 0)
                {
                    WriteLog(string.Format("UnLoadAsset   abName:{0} retainCount:{1}", abName, abinfo.retainCount));
                    abinfo.assetBundle.Unload(isThorough);
                    m_LoadedAssetBundles.Remove(abName);
                    return true;
                }
                else
                {
                    WriteLog(string.Format("UnLoadAsset count abName:{0} retainCount:{1}", abName, abinfo.retainCount));
                }
            }
            return false;
        }
        /// <summary>
        /// Bookkeeping for one loaded bundle. retainCount starts at 0 and counts the assets
        /// LoadAssetSync hands out from it.
        /// </summary>
        public class AssetBundleInfo
        {
            public AssetBundle  assetBundle { get; set; }
            public string       abName      { get; set; }
            public bool         bAllCache   { get; set; }
            public bool         isDeps      { get; set; }
            public int          retainCount { get; set; }

            public AssetBundleInfo(string abName, AssetBundle assetBundle)
            {
                this.abName = abName;
                this.assetBundle = assetBundle;
                this.bAllCache = false;
                this.isDeps = false;
                this.retainCount = 0;
            }
        }

        /// <summary>
        /// Record of one loaded asset under its ID, with its bundle name and the type that decides
        /// how UnLoadAsset(data) releases it.
        /// </summary>
        public class AssetData
        {
            public string               strAssetID  { get; set; }
            public string               abName      { get; set; }
            public EAssetType           eType       { get; set; }
            public UnityEngine.Object   assetNode   { get; set; }

            public AssetData(string strAssetID, string abName, UnityEngine.Object assetNode, EAssetType eType)
            {
                this.abName = abName;
                this.eType = eType;
                this.strAssetID = strAssetID;
                this.assetNode = assetNode;
            }
        }

        /// <summary>
        /// Bundles are keyed by name as passed, lower-cased, while the .unity3d suffix is added
        /// only to the file path. Assets are keyed by resource ID.
        /// </summary>
        Dictionary<string, AssetBundleInfo> m_LoadedAssetBundles = new Dictionary<string, AssetBundleInfo>();
        Dictionary<string, AssetData>       m_dictLoadAsset = new Dictionary<string, AssetData>();

        /// <summary>
        /// Opens the file, appends one line and closes it again on every call.
        /// </summary>
        public void WriteLog(string str)
        {
            string _file = Application.dataPath.Replace("Assets", "") + "resLog.txt";
            StreamWriter writer = new StreamWriter(_file, true);
            writer.WriteLine(str);
            writer.Close();
        }
    }
}
