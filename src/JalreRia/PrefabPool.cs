/*
 * Implements the two-level pooling behind PoolManager: a SpawnPool per component type holds one
 * PrefabPool per asset ID, and each PrefabPool keeps the instances of a single prefab in a spawned
 * list and a despawned list. Spawning creates the PrefabPool lazily from the supplied prefab
 * object, then reuses the oldest despawned instance or instantiates a new one. Despawning moves an
 * instance back, reparents it under the asset's group object, resets its transform and deactivates
 * it. The first instance created is recorded as the reference state, with per-child and particle
 * data for the effect pool.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace JalreRia
{
    /// <summary>
    /// Values equal the keys PoolManager registers, since both use typeof(...).Name; these are the
    /// strings to pass as poolName.
    /// </summary>
    public class PoolNames
    {
        public static readonly string lsVisual = typeof(AbstractVisual.LSVisual).Name;
        public static readonly string effectPlayer = typeof(AbstractVisual.EffectPlayer).Name;
        public static readonly string characterEntity = typeof(CharacterEntity).Name;
        public static readonly string lSWarningEffect = typeof(BattleLogic.LSWarningEffect).Name;

    }

    public class SpawnPool
    {
        public string poolName = "";
        public GameObject poolGameObject = null;
        /// <summary>
        /// Keyed by asset ID; entries are added by CreatePrefabPool and removed only by DestoryPool
        /// and DestoryAllPool.
        /// </summary>
        public Dictionary<string, PrefabPool> _prefabPools = new Dictionary<string, PrefabPool>();

        public SpawnPool(string poolName, GameObject gameObject)
        {
            this.poolName = poolName;
            poolGameObject = gameObject;
        }

        #region 资源池清理

        /// <summary>
        /// Destroys every instance of the asset and then drops its entry, so a later Spawn that
        /// supplies a prefab object builds a fresh pool and records its first instance again.
        /// </summary>
        public void DestoryPool(string assetId)
        {
            if (!IsExistPrefabPool(assetId))
                return;
            _prefabPools[assetId].DestoryImm();
            _prefabPools.Remove(assetId);
        }

        public void DestoryAllPool()
        {
            foreach (var kvp in _prefabPools)
            {
                kvp.Value.DestoryImm();
            }
            _prefabPools.Clear();
        }
        #endregion
        #region │ Spawn  Methods ┃
        /// <summary>
        /// When the asset already has a pool, _object is ignored, so the first prefab object
        /// supplied for an asset ID stays in use until that pool is destroyed.
        /// </summary>
        private void CreatePrefabPool(string assetId, UnityEngine.Object _object)
        {
            if (!IsExistPrefabPool(assetId))
            {
                GameObject gameObject = new GameObject();
                gameObject.name = "Pool_" + assetId;
                gameObject.transform.SetParent(poolGameObject.transform);
                var prefabPool = new PrefabPool(_object, assetId, gameObject.transform);
                CreatePrefabPool(prefabPool);
            }
        }

        /// <summary>
        /// Spawn从对应SpawnPool及其PrefabPool中实例化物体
        /// </summary>
        public GameObject Spawn(string assetId, UnityEngine.Object _object,
            Vector3 pos, bool mFaceRight = true, Transform parent = null)
        {
            CreatePrefabPool(assetId, _object);
            var rot = Quaternion.identity;
            // Facing left is a 180 degree turn about the Y axis; the rotation is applied to new
            // and reused instances alike.
            if (!mFaceRight)
            {
                rot = Quaternion.Euler(0f, 180f, 0f);
            }

            return Spawn(assetId, pos, rot, parent);
        }

        public GameObject Spawn(string assetId, UnityEngine.Object _object)
        {
            CreatePrefabPool(assetId, _object);
            return Spawn(assetId);
        }

        public GameObject Spawn(string assetId)
        {
            return Spawn(assetId, Vector3.zero, Quaternion.identity, null);
        }

        public GameObject Spawn(string assetId, Vector3 pos)
        {
            return Spawn(assetId, pos, Quaternion.identity, null);
        }

        public GameObject Spawn(string assetId, Vector3 pos, Quaternion rot, Transform parent = null)
        {
            // Returns null instead of creating a pool, since no prefab object is available on this
            // path.
            if (!IsExistPrefabPool(assetId))
                return null;

            return _prefabPools[assetId].SpawnInstance(pos, rot, parent);
        }
        #endregion

        #region │ CreatePrefabPool Methods ┃
        private void CreatePrefabPool(PrefabPool prefabPool)
        {
            if (prefabPool == null)
                return;

            // spawnPool is assigned here, before any spawn, because RecordPrefab and RestorePrefab
            // read its poolName.
            bool exists = GetPrefabPool(prefabPool.assetId) != null;
            if (!exists)
            {
                prefabPool.spawnPool = this;
                _prefabPools.Add(prefabPool.assetId, prefabPool);
            }
            else
            {
                LSLog.LogWarning("CreatePrefabPool already exist :" + prefabPool.assetId);
            }
        }
        #endregion

        #region │ GetPrefabPool ┃
        /// <summary>
        /// Returns null for an unknown asset ID rather than throwing; IsExistPrefabPool builds on
        /// this.
        /// </summary>
        public PrefabPool GetPrefabPool(string assetId)
        {
            PrefabPool pool;
            _prefabPools.TryGetValue(assetId, out pool);
            return pool;
        }

        public bool IsExistPrefabPool(string assetId)
        {
            return GetPrefabPool(assetId) != null;
        }
        #endregion
        #region │ Query Methods ┃
        public void DespawnAll()
        {
            var enumerator = _prefabPools.GetEnumerator();
            while (enumerator.MoveNext())
            {
                // Iterates a copy because DespawnInstance removes entries from Spawned; the null
                // check also catches instances Unity has already destroyed, which are dropped from
                // tracking instead of being despawned.
                List<GameObject> spawned = new List<GameObject>(enumerator.Current.Value.Spawned);
                for (int i = 0; i < spawned.Count; i++)
                {
                    var go = spawned[i];
                    if (go == null)
                    {
                        enumerator.Current.Value.Spawned.Remove(go);
                        continue;
                    }
                    enumerator.Current.Value.DespawnInstance(go);
                }
            }
        }
        #endregion
        #region │ Despawn Methods ┃

        /// <summary>
        /// 回收一个物体到资源池里
        /// </summary>
        public void Despawn(string assetId, GameObject instance, bool needChangeParent = true)
        {
            // Three outcomes: a tracked spawned instance returns to its pool, one already in
            // Despawned is left alone with a warning, and anything else, including an instance of
            // an unknown asset ID, is destroyed immediately.
            if (instance == null)
            {
                LSLog.LogWarning(string.Format("SpawnPool {0}: instance is null, please check the interface", assetId));
                return;
            }

            bool wasDespawned = false;
            if (IsExistPrefabPool(assetId))
            {
                PrefabPool prefabPool = _prefabPools[assetId];
                if (prefabPool.Spawned.Contains(instance))
                {
                    wasDespawned = prefabPool.DespawnInstance(instance, needChangeParent);
                }
                else if (prefabPool.Despawned.Contains(instance))
                {
                    LSLog.LogWarning(string.Format("SpawnPool {0}: {1} has already been despawned. You cannot despawn something more than once!", assetId, instance.name));
                    return;
                }
            }

            // DespawnInstance always returns true, so this branch is reached only for instances
            // the asset's pool does not track.
            if (!wasDespawned)
            {
                LSLog.LogWarning(string.Format("SpawnPool {0}: {1} not found in SpawnPool", assetId, instance.name));
                if (instance != null)
                {
                    UnityEngine.Object.DestroyImmediate(instance);
                    instance = null;
                }
            }
        }
        #endregion
    }

    public class PrefabPool
    {
        public SpawnPool spawnPool;
        public UnityEngine.Object prefabOB;
        public string assetId;
        /// <summary>
        /// Parent for despawned instances, itself a child of the SpawnPool's object; it is
        /// destroyed together with the pool.
        /// </summary>
        public Transform group { get; private set; }
        /// <summary>
        /// World values of every transform in the first effect instance, indexed in
        /// GetComponentsInChildren order.
        /// </summary>
        private Vector3[] initialArrayPos = null;
        private Quaternion[] initialArrayQua = null;
        private Vector3[] initialArrayScale = null;
        /// <summary>
        /// Root transform values of the first instance, recorded for pools other than the effect
        /// pool; RestorePrefab applies the rotation and scale back on each despawn.
        /// </summary>
        private Vector3 initialPos = Vector3.zero;
        private Quaternion initialQua = Quaternion.identity;
        private Vector3 initialScale = Vector3.zero;
        private List<UnityEngine.Mesh> initial_mesh = new List<UnityEngine.Mesh>();
        private List<float> initial_particleSystem_startSize = new List<float>();
        private List<float> initial_particleSystem_startSizeX = new List<float>();
        private List<float> initial_particleSystem_startSizeY = new List<float>();
        private List<float> initial_particleSystem_startSizeZ = new List<float>();
        /// <summary>
        /// Set on the first SpawnNew, so only the first instance of this prefab is ever recorded.
        /// </summary>
        private bool preloaded = false;

        #region 公共变量
        /// <summary>
        /// SpawnNew and SpawnInstance add to Spawned; DespawnInstance moves an instance from
        /// Spawned to Despawned.
        /// </summary>
        private List<GameObject> _spawned = new List<GameObject>();
        public List<GameObject> Spawned { get { return _spawned; } }

        private List<GameObject> _despawned = new List<GameObject>();
        public List<GameObject> Despawned { get { return _despawned; } }
        /// <summary>
        /// Counts every instance the pool tracks, active or not, including destroyed entries that
        /// have not been pruned yet.
        /// </summary>
        public int totalCount
        {
            get
            {
                int value = 0;
                value += _spawned.Count;
                value += _despawned.Count;
                return value;
            }
        }
        #endregion

        #region 构造函数及资源池清理
        public PrefabPool(UnityEngine.Object prefabOB, string assetId, Transform group)
        {
            this.prefabOB = prefabOB;
            this.assetId = assetId;
            this.group = group;

        }

        /// <summary>
        /// 立刻清理资源池
        /// </summary>
        public void DestoryImm()
        {
            // Leaves this PrefabPool unusable, with the prefab reference and mesh list cleared and
            // the group destroyed, so the caller has to drop it, as both SpawnPool destroy methods
            // do.
            prefabOB = null;
            initial_mesh.Clear();
            initial_mesh = null;
            for (int i = 0; i < _spawned.Count; i++)
            {
                var t = _spawned[i];
                UnityEngine.Object.DestroyImmediate(t);
            }

            for (int i = 0; i < _despawned.Count; i++)
            {
                var t = _despawned[i];
                UnityEngine.Object.DestroyImmediate(t);
            }


            // The group goes last, after every tracked instance, including spawned ones parented
            // elsewhere, has been destroyed.
            UnityEngine.Object.DestroyImmediate(group.gameObject);
        }
        #endregion

        #region 实例化物体
        public GameObject SpawnNew()
        {
            return SpawnNew(Vector3.zero, Quaternion.identity);
        }

        /// <summary>
        /// Always instantiates, bypassing the despawned list, and tracks the result as spawned; a
        /// given parent is applied after instantiation, so pos and rot remain world values.
        /// </summary>
        public GameObject SpawnNew(Vector3 pos, Quaternion rot, Transform parent = null)
        {
            GameObject GO = UnityEngine.Object.Instantiate(prefabOB, pos, rot) as GameObject;
            // The copy is already placed at pos and rot, so the recorded root rotation is the one
            // passed to this first spawn: a first left-facing spawn stores the 180 degree Y turn,
            // and later despawns restore it.
            if (!preloaded)
            {
                preloaded = true;
                RecordPrefab(GO);

            }

            if (parent != null)
                GO.transform.SetParent(parent);
            _spawned.Add(GO);
            return GO;
        }
        #endregion

        #region 回收物体
        /// <summary>
        /// With needChangeParent false the instance stays under its current parent. The transform
        /// is reset before deactivation, and the call always adds the instance to Despawned and
        /// returns true.
        /// </summary>
        public bool DespawnInstance(GameObject xform, bool needChangeParent = true)
        {
            _spawned.Remove(xform);
            _despawned.Add(xform);
            if (needChangeParent)
                xform.transform.SetParent(group);
            
            RestorePrefab(xform);
            PoolManagerUtils.SetActive(xform, false, Vector3.zero);
            return true;
        }
        #endregion

        #region 资源记录恢复
        private void RecordPrefab(GameObject xform)
        {
            // Effect instances store world values of every transform, inactive children included,
            // plus the constant start sizes of each particle system and, for mesh-mode renderers,
            // their mesh; other pools store only the root.
            if (spawnPool.poolName == PoolNames.effectPlayer)
            {
                var arrayts = xform.GetComponentsInChildren<Transform>(true);
                if (arrayts != null)
                {
                    int lenght = arrayts.Length;
                    initialArrayPos = new Vector3[lenght];
                    initialArrayQua = new Quaternion[lenght];
                    initialArrayScale = new Vector3[lenght];
                    for (int i = 0; i < lenght; ++i)
                    {
                        initialArrayPos[i] = arrayts[i].position;
                        initialArrayQua[i] = arrayts[i].rotation;
                        initialArrayScale[i] = arrayts[i].localScale;
                        ParticleSystem ps = arrayts[i].GetComponent<ParticleSystem>();
                        if (ps != null)
                        {
                            // Only the constant value of each start size is captured, appended in
                            // hierarchy order of the particle systems found.
                            initial_particleSystem_startSize.Add(ps.main.startSize.constant);
                            initial_particleSystem_startSizeX.Add(ps.main.startSizeX.constant);
                            initial_particleSystem_startSizeY.Add(ps.main.startSizeY.constant);
                            initial_particleSystem_startSizeZ.Add(ps.main.startSizeZ.constant);
                            ParticleSystemRenderer psr = ps.GetComponent<ParticleSystemRenderer>();
                            if (psr != null && psr.renderMode == ParticleSystemRenderMode.Mesh)
                            {
                                if (psr.mesh != null)
                                    initial_mesh.Add(psr.mesh);
                            }
                        }
                    }
                }
            }
            else
            {
                initialPos = xform.transform.position;
                initialQua = xform.transform.rotation;
                initialScale = xform.transform.localScale;
            }
        }

        private void RestorePrefab(GameObject xform)
        {
            // Effect instances get a fixed reset to unit scale and identity rotation rather than
            // recorded values; other instances get the first instance's rotation and scale.
            // Position is left to the next spawn.
            if (spawnPool.poolName == PoolNames.effectPlayer)
            {
                xform.transform.localScale = Vector3.one;
                xform.transform.rotation = Quaternion.identity;
            }
            else
            {

                xform.transform.rotation = initialQua;
                xform.transform.localScale = initialScale;
            }
        }
        #endregion

        #region 回收实例
        private void nameInstance(GameObject instance)
        {
            // Appends a counter of at least three digits: with 4 tracked instances it adds 005,
            // and with 999 tracked it adds 1000.
            instance.name += (totalCount + 1).ToString("#000");
        }
        #endregion

        #region 预加载
        /// <summary>
        /// Creates one instance and despawns it at once, so the reference state is recorded and the
        /// next spawn reuses an inactive copy instead of instantiating.
        /// </summary>
        public void PreloadInstance()
        {
            if (prefabOB == null)
            {
                LSLog.LogWarning("SpawnPool: Prefab cannot be null");
                return;
            }

            GameObject instance = SpawnNew();
            if (instance != null)
                DespawnInstance(instance);
        }
        #endregion

        #region 生成实例
        public GameObject SpawnInstance(Vector3 pos, Quaternion rot, Transform parent = null)
        {
            GameObject instance;
            // New copies get pos and rot from Instantiate; reused ones get rot directly and pos
            // only through PoolManagerUtils.SetActive.
            if (_despawned.Count == 0)
            {
                instance = SpawnNew(pos, rot, parent);
            }
            else
            {
                // The oldest despawned entry is taken first, since DespawnInstance appends to the
                // end.
                instance = _despawned[0];
                _despawned.RemoveAt(0);
                if (instance == null) //只在_despawnedList找不对对应的Instance进行实例化
                {
                    // A destroyed entry is dropped and the lookup retried, which ends either with
                    // a live instance or, once the list is empty, a newly instantiated one.
                    return SpawnInstance(pos, rot, parent);
                }

                _spawned.Add(instance);

                // A null parent leaves a reused instance where it was despawned, normally under
                // group, while a new one stays at the scene root.
                if (parent != null && instance.transform.parent != parent)
                    instance.transform.SetParent(parent);

                PoolManagerUtils.SetActive(instance.gameObject, true, pos);
                instance.transform.rotation = rot;
            }

            return instance;
        }
        #endregion
    }
}
