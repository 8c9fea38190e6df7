/*
 * Keeps one SpawnPool per pooled component type, keyed by the type's Name, under a persistent root
 * GameObject, and forwards spawn, despawn and cleanup requests to the matching pool by name.
 * CreateInstance replaces the singleton, and Initialized must run afterwards to build the root and
 * register the pools; until then every Spawn returns null because the dictionary is empty. Cleanup
 * works per pool, per asset across all pools, or on everything at once.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace JalreRia
{
    /// <summary>
    /// Maps pool names, which are component type names, to their SpawnPool.
    /// </summary>
    public class SpawnPoolsDict : Dictionary<string, SpawnPool>
    {

    }

    public class PoolManager : Manager
    {
        private static PoolManager m_tSingleton = null;

        /// <summary>
        /// Keys are added only by RegisterPool&lt;T&gt;, each the Name of the registered type.
        /// </summary>
        public SpawnPoolsDict Pools = new SpawnPoolsDict();

        /// <summary>
        /// 实例化的池
        /// </summary>
        private GameObject poolManager;

        /// <summary>
        /// The four types registered here supply the only names that Spawn and Despawn accept;
        /// their Name values match the strings in PoolNames.
        /// </summary>
        private void RegisterPool()
        {
            RegisterPool<AbstractVisual.EffectPlayer>();
            RegisterPool<AbstractVisual.LSVisual>();
            RegisterPool<CharacterEntity>();
            RegisterPool<BattleLogic.LSWarningEffect>();
        }


        /// <summary>
        /// The pool's GameObject is parented under the root, so Initialized must have created
        /// poolManager first; a duplicate type name keeps the first pool and only logs a warning.
        /// </summary>
        private void RegisterPool<T>()
        {
            Type t = typeof(T);
            var gameObject = new GameObject();
            gameObject.name = t.Name + "Pool";
            gameObject.transform.SetParent(this.poolManager.transform);
            var pool = new SpawnPool(t.Name, gameObject);
            if (!Pools.ContainsKey(t.Name))
            {
                Pools.Add(t.Name, pool);
            }
            else
            {
                LSLog.LogWarning("PoolManager: SpawnPool already exist");
            }
        }

        /// <summary>
        /// Replaces any existing singleton with a new, uninitialized manager; Initialized has to be
        /// called on it separately.
        /// </summary>
        public static PoolManager CreateInstance()
        {
            if (m_tSingleton != null)
            {
                m_tSingleton = null;
            }
            m_tSingleton = new PoolManager();
            return m_tSingleton;
        }

        /// <summary>
        /// Returns null before CreateInstance and after ReleaseInstance.
        /// </summary>
        public static PoolManager Instance()
        {
            return m_tSingleton;
        }

        public static void ReleaseInstance()
        {
            if (null != m_tSingleton)
            {
                m_tSingleton = null;
            }
        }

        public override bool Initialized()
        {
            poolManager = new GameObject("PoolManager");

            // The root survives scene loads, so pooled instances parented under it persist across
            // scenes until they are destroyed explicitly.
            UnityEngine.Object.DontDestroyOnLoad(poolManager);

            RegisterPool();

            Messenger.AddListener(DgMsgID.POOLS_CLEAR, new Callback(OnPVMEnd));
            return true;
        }

        public override void Finalized()
        {
            Messenger.RemoveListener(DgMsgID.POOLS_CLEAR, new Callback(OnPVMEnd));
        }

        void OnPVMEnd()
        {
        }

        /// <summary>
        /// Spawn Prefab嗲用对应Pool的函数实例化物体
        /// </summary>
        /// <param name="assetId">Prefab名称</param>
        /// <param name="_object">资源对象</param>
        /// <param name="poolName">类名</param>
        public GameObject Spawn(string assetId, UnityEngine.Object _object, string poolName)
        {
            // An empty or unknown pool name yields null rather than an error; a known name
            // delegates to the pool, which creates the asset's prefab pool from _object on first
            // use and spawns at the origin.
            if (string.IsNullOrEmpty(poolName))
                return null;
            SpawnPool pool;
            if (Pools.TryGetValue(poolName, out pool))
                return pool.Spawn(assetId, _object);
            return null;
        }

        public GameObject Spawn(string assetId, UnityEngine.Object _object, Vector3 pos, string poolName, bool mfaceRight = true, Transform parent = null)
        {
            if (string.IsNullOrEmpty(poolName))
                return null;
            SpawnPool pool;
            if (Pools.TryGetValue(poolName, out pool))
                return pool.Spawn(assetId, _object, pos, mfaceRight, parent);
            return null;
        }

        /// <summary>
        /// No prefab object is passed, so this returns null unless the asset's prefab pool already
        /// exists from an earlier Spawn that supplied one.
        /// </summary>
        public GameObject Spawn(string assetId, Vector3 pos, string poolName, Transform parent = null)
        {
            if (string.IsNullOrEmpty(poolName))
                return null;

            SpawnPool pool;
            if (Pools.TryGetValue(poolName, out pool))
                return pool.Spawn(assetId, pos, Quaternion.identity, parent);
            return null;
        }

        public void Despawn(string assetId, GameObject instance, string poolName, bool needChangeParent = true)
        {
            // A null instance or an empty or unknown pool name is ignored without a warning,
            // leaving the instance where it is.
            if (instance == null || string.IsNullOrEmpty(poolName))
                return;


            SpawnPool pool;
            if (Pools.TryGetValue(poolName, out pool))
                pool.Despawn(assetId, instance, needChangeParent);
        }

        public void DestoryAllPool(string poolName)
        {
            if (IsExistPool(poolName))
                Pools[poolName].DestoryAllPool();
        }

        public void DestoryAllPool()
        {
            foreach (var pool in Pools.Values)
            {
                pool.DestoryAllPool();
            }
        }

        public void DestoryPool(string assetId, string poolName)
        {
            if (IsExistPool(poolName))
                Pools[poolName].DestoryPool(assetId);
        }


        /// <summary>
        /// Only the keys are used; each named asset is destroyed in every pool that has it, and
        /// pools without it are skipped.
        /// </summary>
        public void DestoryPool(Dictionary<string, byte> assets)
        {
            if (assets == null)
                return;

            foreach (var key in assets.Keys)
            {
                foreach (var pool in Pools.Values)
                {
                    pool.DestoryPool(key);
                }
            }
        }

        public void DestoryPool(string assetId)
        {
            foreach (var pool in Pools.Values)
            {
                pool.DestoryPool(assetId);
            }
        }

        public bool IsExistPrefabPool(string poolName, string assetId)
        {
            if (Pools.ContainsKey(poolName))
            {
                if (Pools[poolName].IsExistPrefabPool(assetId))
                    return true;
            }
            return false;
        }

        /// <summary>
        /// Logs a warning for an unknown name, so the named destroy methods report a bad pool name
        /// instead of failing on the indexer.
        /// </summary>
        private bool IsExistPool(string poolName)
        {
            if (!Pools.ContainsKey(poolName))
            {
                LSLog.LogWarning("PoolManager not exist pool name:" + poolName);
                return false;
            }
            return true;
        }

        /// <summary>
        /// Same lookup as IsExistPool, but it also hands back the pool.
        /// </summary>
        private bool TryGetPool(string poolName, out SpawnPool pool)
        {
            if (!Pools.TryGetValue(poolName, out pool))
            {
                LSLog.LogWarning("PoolManager not exist pool name:" + poolName);
                return false;
            }
            return true;
        }

        public override void Update()
        {
        }

        public override void LateUpdate()
        {

        }
    }

    public static class PoolManagerUtils
    {
        /// <summary>
        /// pos reaches the object only through SetCustomActive, so when the state already matches,
        /// neither the state nor the position is touched.
        /// </summary>
        internal static void SetActive(GameObject obj, bool state, Vector3 pos)
        {
            if (obj.GetCustomActive() != state)
            {
                obj.SetCustomActive(state, pos);
            }
        }
    }
}
