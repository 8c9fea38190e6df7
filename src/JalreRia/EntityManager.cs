/*
 * Keeps the registry of entities for the current stage and drives them every frame. Entities built
 * by the factory go into a dictionary keyed by network id, and many also go into side lists (other
 * characters, friend assists, model heroes, bosses, jump points, summons and others) that the rest
 * of the class uses for message dispatch, AI switches and lookups. Update ticks every entity,
 * collects those whose IsDelete is true, and only after the walk removes them from every
 * collection and destroys them. Init must run first, because it creates the collections and most
 * methods use them without null checks. RemoveAllEntity and UnLoad empty the registry at a stage
 * switch.
 */
using System;
using System.Collections.Generic;
using GameData;
using GameModel;
using UnityEngine;
using protocol;
using BattleLogic;

namespace JalreRia
{
    public class EntityManager : GameComponent
    {
        /// <summary>
        /// Ticked in Update and LateUpdate only while it is non-null; Destroy sets it back to null.
        /// </summary>
        private AuraCtrl m_auraCtrl = null;
        private EntityFactory m_entityFactory;
        /// <summary>
        /// While this is null, every register, unregister and unload call on the touch picker
        /// returns at once without doing anything.
        /// </summary>
        private EntityTouchPickControl m_TouchPickCtrl = null;
        /// <summary>
        /// A single enumerator shared by Update, LateUpdate and both PatchMsgToEntity overloads.
        /// Each walk reassigns it from GetEnumerator and disposes it at the end, so these walks
        /// must not be nested inside one another.
        /// </summary>
        private Dictionary<long, EntityBase>.Enumerator m_itor;
        /// <summary>
        /// Main registry keyed by NetID. An entity that arrives without a usable id is given a
        /// negative temporary id, so temporary keys never clash with positive server ids.
        /// </summary>
        private Dictionary<long, EntityBase> m_dictAllEntity;
        private Dictionary<long, EntityBase> m_dictTempEntity;
        /// <summary>
        /// Filled by OnBossBorn and read by GetAllBossTotalHPValue; the little-boss list below is
        /// handled the same way.
        /// </summary>
        private List<EntityBase> m_listBoss;
        private List<EntityBase> m_listLittleBoss;
        private Dictionary<long, EntityBase> m_dictOtherHero;
        /// <summary>
        /// Keyed by object id. RemoveEntity removes an entry by reading the entity's AT_OBJECT_ID
        /// attribute, so the key and that attribute have to match.
        /// </summary>
        private Dictionary<int, EntityBase> m_dictNpc;
        private List<EntityBase> m_listMySelf;
        /// <summary>
        /// Holds entities whose exact type is CharacterEntity, with no duplicates. Several methods
        /// copy this list and append GetCurHero(), so the current hero is handled outside this
        /// list.
        /// </summary>
        private List<EntityBase> m_listCharacterList;
        private List<EntityBase> m_listBroken;
        private List<EntityBase> m_listMissile;
        private List<EntityBase> m_listPit;
        private List<EntityBase> m_listJumpPoint;
        /// <summary>
        /// Entities found with IsDelete set during Update. UpdateRemoveList flushes them later in
        /// the same Update call.
        /// </summary>
        private List<EntityBase> m_listDelete;
        /// <summary>
        /// Drained in full on every Update by _OnCheckCommander.
        /// </summary>
        private List<EntityBase> m_listCheckCommander;
        private List<EntityBase> m_listFriendAssist;
        private List<EntityBase> m_listSummonedEntity;
        /// <summary>
        /// Entities from CreateModelEntity. They are never put into m_dictAllEntity, so Update,
        /// LateUpdate and RemoveAllEntity handle them in separate loops.
        /// </summary>
        private List<EntityBase> m_listModelHero;
        private List<EntityBase> m_listCommander;
        /// <summary>
        /// Pool for FindMissileAutoAimTarget. Each pick removes its target, so a target is handed
        /// out only once until it is added again.
        /// </summary>
        protected List<EntityBase> m_listMissileAutoAimTarget;
        private List<EntityBase> m_listAura;
        /// <summary>
        /// Launch requests queued by AddCreateMissileList and handled at the end of Update.
        /// </summary>
        private List<CreatedMissile> m_listToCreateMissileID;
        /// <summary>
        /// Scratch list that IsSomeOneWithinSecretDoorDistance reuses so it does not allocate a new
        /// list on each call.
        /// </summary>
        private List<EntityBase> m_listFind;
        private Vector3 m_vecDir;
        /// <summary>
        /// Next temporary NetID. It counts up from -1000 and goes back to -1000 when it reaches 0,
        /// so temporary ids stay in the range -1000 to -1.
        /// </summary>
        private int m_nTempNetID = -1000;
        private int m_nBossCount = 0;
        private int m_nLittleBossCount = 0;
        /// <summary>
        /// Set only through OnBossBorn, for full bosses, and through SetHasBossBornFlag. Nothing
        /// else in the class clears it.
        /// </summary>
        private bool bHasBossBorn = false;
        private int characterCount = 0;

        /// <summary>
        /// Registers the message handlers, then allocates every collection. CHECK_STAGE_LOADING is
        /// routed to CheckMonsterCleared, so that check also runs when the stage reports it is
        /// loading.
        /// </summary>
        public override void Init(object obj)
        {
            RegisterMsg<bool>(MsgID.MSG_SET_MIRROR_ON_OFF_OPTION, OnMirror);
            RegisterMsg(MsgID.MSG_SET_MIRROR_SHADER, OnSetShader);
            RegisterMsg(MsgID.MSG_HERO_MONSTERS_ITEMS_FLY, OnAllDropItemIconFly);
            RegisterMsg((int)GameMsg.CHECK_STAGE_LOADING, CheckMonsterCleared);
            m_entityFactory = new EntityFactory();
            m_entityFactory.Initialize();
            m_dictOtherHero = new Dictionary<long, EntityBase>();
            m_listFriendAssist = new List<EntityBase>();
            m_listMissile = new List<EntityBase>();
            m_listAura = new List<EntityBase>();
            m_listBroken = new List<EntityBase>();
            m_listPit = new List<EntityBase>();
            m_listDelete = new List<EntityBase>();
            m_listCheckCommander = new List<EntityBase>();
            m_listJumpPoint = new List<EntityBase>();
            m_listMySelf = new List<EntityBase>();
            m_listCharacterList = new List<EntityBase>();
            m_listSummonedEntity = new List<EntityBase>();
            m_listCommander = new List<EntityBase>();

            m_theLastOneMonsID = 0;

            m_dictAllEntity = new Dictionary<long, EntityBase>();
            m_dictTempEntity = new Dictionary<long, EntityBase>();

            m_listModelHero = new List<EntityBase>();
            m_listMissileAutoAimTarget = new List<EntityBase>();
            m_dictNpc = new Dictionary<int, EntityBase>();

            m_listBoss = new List<EntityBase>();
            m_listLittleBoss = new List<EntityBase>();

            // Both lists start from the same configured template ids. The waiting list is the pool
            // that draws are taken from, and the active list holds ids that are currently drawn
            // until TaiQingDanJingEnd hands them back.
            m_listTaiQingDanJingData = new List<int>();
            m_listTaiQingDanJingData.AddRange(DataLayer.Instance.gameConfigData.m_listAnimalTplID);
            m_listWaitingData = new List<int>();
            m_listWaitingData.AddRange(DataLayer.Instance.gameConfigData.m_listAnimalTplID);
            m_listActiveData = new List<int>();

            m_listToCreateMissileID = new List<CreatedMissile>();

            m_listFind = new List<EntityBase>();
        }

        /// <summary>
        /// Only queues the request. The launch happens near the end of the next Update, after all
        /// entities have been ticked.
        /// </summary>
        public void AddCreateMissileList(CreatedMissile createdMissileile)
        {
            m_listToCreateMissileID.Add(createdMissileile);
        }
        private void LaunchMissile(int nMissileID, EntityBase entity)
        {
            if (entity == null) return;
            EntityTempData etd = DataLayer.Instance.entityTempData;
            MissileTplData tempMissile = etd.GetMissileTplData(nMissileID);
        }
        /// <summary>
        /// Hands every queued entry to LaunchMissile in the order it was queued, then empties the
        /// queue. LaunchMissile skips entries whose entity is null.
        /// </summary>
        private void UpdateCreateMissile()
        {
            if (m_listToCreateMissileID == null) return;
            if (m_listToCreateMissileID.Count > 0)
            {
                // Count is read again on every pass, so an entry queued while this loop is running
                // is also handled before the Clear below.
                for (int i = 0; i < m_listToCreateMissileID.Count; i++)
                {
                    LaunchMissile(m_listToCreateMissileID[i].missileID, m_listToCreateMissileID[i].entity);
                }
            }
            m_listToCreateMissileID.Clear();
        }
        /// <summary>
        /// Runs base cleanup first, then destroys every entity at once, including those marked to
        /// survive a stage switch, and only then drops the controller references.
        /// </summary>
        public override void Destroy()
        {
            base.Destroy();
            RemoveAllEntity(true, true);
            m_TouchPickCtrl = null;
            m_auraCtrl = null;
        }

        /// <summary>
        /// Read from DataLayer on every access, so it always reflects the scene config that is
        /// current at that moment.
        /// </summary>
        private SceneConfigData sceneData
        {
            get { return DataLayer.Instance.sceneConfigData; }
        }

        public override void Update()
        {
            if (m_dictAllEntity != null)
            {
                // A Dictionary cannot be changed while it is being enumerated. Deleted entities
                // are therefore only collected here, and UpdateRemoveList takes them out after the
                // walk has finished.
                m_itor = m_dictAllEntity.GetEnumerator();
                while (m_itor.MoveNext())
                {
                    if (m_itor.Current.Value.IsDelete())
                        m_listDelete.Add(m_itor.Current.Value);
                    else
                        m_itor.Current.Value.Update();
                }
                m_itor.Dispose();
            }
            // Model heroes are not in the dictionary, so they are ticked here. Those that are
            // deleted go into the same pending list and are removed with the rest.
            if (m_listModelHero != null)
            {
                for (int i = 0; i < m_listModelHero.Count; i++)
                {
                    if (m_listModelHero[i].IsDelete())
                        m_listDelete.Add(m_listModelHero[i]);
                    else
                        m_listModelHero[i].Update();
                }
            }
            if (m_auraCtrl != null)
            {
                m_auraCtrl.Update();
            }
            if (m_TouchPickCtrl != null)
            {
                m_TouchPickCtrl.Update();
            }
            // Removal runs after every tick has finished. The missile queue runs last, so launches
            // requested by entities during this frame's ticks fire in the same frame.
            UpdateDisMissileList();
            UpdateRemoveList();
            _OnCheckEntityBeAttracting();
            _OnCheckCommander();
            UpdateCreateMissile();
        }

        /// <summary>
        /// There is no IsDelete check here. Entities flagged during Update have already been
        /// removed by UpdateRemoveList, but an entity flagged after Update still gets its
        /// LateUpdate this frame.
        /// </summary>
        public override void LateUpdate()
        {
            if (m_dictAllEntity != null)
            {
                m_itor = m_dictAllEntity.GetEnumerator();
                while (m_itor.MoveNext())
                {
                    m_itor.Current.Value.LateUpdate();
                }
                m_itor.Dispose();
            }
            if (m_listModelHero != null)
            {
                // The count is read once before the loop, so an entry added during the loop is not
                // visited until the next frame.
                m_nTempUse = m_listModelHero.Count;
                for (int i = 0; i < m_nTempUse; i++)
                {
                    m_listModelHero[i].LateUpdate();
                }
            }
            if (m_auraCtrl != null)
            {
                m_auraCtrl.LateUpdate();
            }
        }
        public void StageCreateFinished()
        {
            WorldManager.ms_TeamMgr.StageCreateFinished();
        }
        public EntityFactory GetFactory()
        {
            return m_entityFactory;
        }

        /// <summary>
        /// The entity is cast with as. If it does not implement EntityTouchPickHandler, the picker
        /// receives null.
        /// </summary>
        public void RegisterObjToTouchPicker(EntityBase entity)
        {
            if (m_TouchPickCtrl == null)
                return;

            m_TouchPickCtrl.RegisterPickHandler(entity as EntityTouchPickHandler);
        }
        public void UnRegisterObjToTouchPicker(EntityBase entity)
        {
            if (m_TouchPickCtrl == null)
                return;

            m_TouchPickCtrl.UnRegisterPickHandler(entity as EntityTouchPickHandler);
        }

        /// <summary>
        /// Unloading the picker drops all its handlers in one call. RemoveAllEntity relies on this
        /// and calls it before it tears down any entity.
        /// </summary>
        public void UnRegisterAllObjToTouchPicker()
        {
            if (m_TouchPickCtrl == null)
                return;
            m_TouchPickCtrl.UnLoad();
        }

        /// <summary>
        /// Registers the entity in the main dictionary and, for characters, in the side lists. Only
        /// an entity whose exact type is NpcEntity is given to the touch picker; subclasses of
        /// NpcEntity are not.
        /// </summary>
        public void AddEntity(EntityBase entity, int nObjID)
        {
            AddToAllEntityList(entity);
            AddToAnimEntityList(entity as AnimatedEntity);
            if (entity.GetType() == typeof(NpcEntity))
            {
                RegisterObjToTouchPicker(entity);
            }
        }
        /// <summary>
        /// If the id is already in the dictionary, the first entity keeps the slot and the newcomer
        /// is only logged. AddEntity still passes the newcomer on to the side lists.
        /// </summary>
        private void AddToAllEntityList(EntityBase entiy)
        {
            if (entiy == null) return;

            long nNetID = entiy.NetID;
            if (nNetID == 0 || nNetID == GlobleDefine.InValid_Net_ID)
            {
                // Example: with the counter at -1, the entity gets NetID -1, the counter moves to
                // 0 and is reset to -1000, so the next temporary id is -1000.
                nNetID = m_nTempNetID++;
                entiy.NetID = nNetID;
                if (m_nTempNetID >= 0) { m_nTempNetID = -1000; }
            }
            if (!m_dictAllEntity.ContainsKey(nNetID))
            {
                m_dictAllEntity.Add(nNetID, entiy);
            }
            else
            {
                LSLog.Log(LSLogTag.EntityManager, "重复的PID" + nNetID);
            }
        }

        private void AddToAnimEntityList(AnimatedEntity entity)
        {
            if (entity == null) return;
            // An exact type check, so classes derived from CharacterEntity are not added to the
            // character list. Only characters are checked for the friend-assist flag.
            if (entity.GetType() == typeof(CharacterEntity))
            {
                AddOtherPlayerList(entity);

                if (entity._bIsFrinedAssist)
                    m_listFriendAssist.Add(entity);
            }
        }

        /// <summary>
        /// Delivers the message first to every jump point, then to every non-null entry of the
        /// other-hero dictionary, and last to the current hero if there is one.
        /// </summary>
        public void PatchMsgToEntity(int msgId)
        {
            int jpC = m_listJumpPoint.Count;
            for (int i = 0; i < jpC; i++)
            {
                m_listJumpPoint[i].ProcessMsg(msgId);
            }

            m_itor = m_dictOtherHero.GetEnumerator();
            while (m_itor.MoveNext())
            {
                if (m_itor.Current.Value != null)
                {
                    m_itor.Current.Value.ProcessMsg(msgId);
                }
            }
            m_itor.Dispose();
            if (WorldManager.ms_TeamMgr.GetCurHero() != null)
                WorldManager.ms_TeamMgr.GetCurHero().ProcessMsg(msgId);

        }
        /// <summary>
        /// Same order as the overload without an argument, with the same arg passed to every
        /// receiver.
        /// </summary>
        public void PatchMsgToEntity<T>(int msgId, T arg)
        {
            int jpC = m_listJumpPoint.Count;
            for (int i = 0; i < jpC; i++)
            {
                m_listJumpPoint[i].ProcessMsg<T>(msgId, arg);
            }

            m_itor = m_dictOtherHero.GetEnumerator();
            while (m_itor.MoveNext())
            {
                if (m_itor.Current.Value != null)
                {
                    m_itor.Current.Value.ProcessMsg<T>(msgId, arg);
                }
            }
            m_itor.Dispose();
            if (WorldManager.ms_TeamMgr.GetCurHero() != null)
                WorldManager.ms_TeamMgr.GetCurHero().ProcessMsg<T>(msgId, arg);
        }
        /// <summary>
        /// The count is read once, so characters added while messages are being handled are not
        /// reached in this pass. Null slots are skipped.
        /// </summary>
        public void PatchMsgToChar(int msgId)
        {
            m_nTempUse = m_listCharacterList.Count;
            for (int i = 0; i < m_nTempUse; i++)
            {
                if (m_listCharacterList[i] != null)
                {
                    m_listCharacterList[i].ProcessMsg(msgId);
                }
            }
        }

        /// <summary>
        /// Clears the touch picker first, resets only the full-boss count (the little-boss count is
        /// left as it is), then destroys every entity at once.
        /// </summary>
        public void UnLoad()
        {
            UnRegisterAllObjToTouchPicker();
            SetPvmBossCount(0);
            Flush_ToBeRemoveList();
        }

        public void Flush_ToBeRemoveList()
        {
            RemoveAllEntity(true, true);
        }
        /// <summary>
        /// Copies the network object info into a construction parameter and converts its vectors to
        /// Unity vectors. Fields not copied here, such as bFriendAssist, bIsNotAutoRemove and
        /// bIsSoldiers, keep their values from sEntityConstructionParam.Clear.
        /// </summary>
        public PreLoadRes CreateEntity(int nObjID, ref ObjInfo info)
        {
            sEntityConstructionParam info1 = sEntityConstructionParam.Clear;
            info1.nTempID = info.nTemplateID;
            info1.nObjID = info.nObjID;
            info1.nNetID = info.nNetID;
            info1.vecPos = LSDataHelper.LSVector2U3DVector(info.vecPos);
            info1.vecScale = LSDataHelper.LSVector2U3DVector(info.vecScale);
            info1.bFaceRight = info.bFaceRight;
            info1.bExist = info.bExist;
            info1.bRemote = info.bRemote;
            info1.bornParam = info.bornParam;
            info1.jumpPointParam = info.jumpPointParam;
            info1.awakeParam = info.awakeParam;
            info1.deadParam = info.deadParam;
            info1.listBornParam = info.listBornParam;
            info1.listLeaveParam = info.listLeaveParam;
            info1.nKeepWhileSwitchPartNum = info.nKeepWhileSwitchPartNum;
            info1.eCamp = info.eMyCamp;
            info1.cDoorCheckOpen = info.cDoorCheckOpen;

            return CreateEntity(info1);
        }

        /// <summary>
        /// If the factory returns null, this returns null and registers nothing. Otherwise the ids
        /// and flags are written onto the built entity before AddEntity, so a NetID of 0 or the
        /// invalid id is replaced there by a temporary one.
        /// </summary>
        public PreLoadRes CreateEntity(sEntityConstructionParam param)
        {
            PreLoadRes res = m_entityFactory.ConstructEntity(ref param);
            if (res == null) return null;

            res.mEntity.NetID = param.nNetID;
            res.mEntity.ObjectID = param.nObjID;
            res.mEntity._bIsFrinedAssist = param.bFriendAssist;
            res.mEntity.m_bIsNotAutoRemove = param.bIsNotAutoRemove;
            res.mEntity._bIsFromSoliderArray = param.bIsSoldiers;
            AddEntity(res.mEntity, param.nObjID);
            return res;
        }

        /// <summary>
        /// Builds a scaled display copy that goes only into m_listModelHero. No NetID is set and
        /// the copy is not in the dictionary, so lookups by NetID do not find it.
        /// </summary>
        public PreLoadRes CreateModelEntity(ref ObjInfo info)
        {
            sEntityConstructionParam param = sEntityConstructionParam.Clear;

            param.vecPos = LSDataHelper.LSVector2U3DVector(info.vecPos);

            param.nTempID = info.nTemplateID;
            param.vecScale = LSDataHelper.LSVector2U3DVector(info.vecScale);
            param.bFaceRight = info.bFaceRight;
            param.eCamp = info.eMyCamp;
            param.bScale = true;
            var res = m_entityFactory.ConstructEntity(ref param);
            if (res == null) return null;
            AddModelEntity(res.mEntity);
            return res;
        }

        public void AddModelEntity(EntityBase entity)
        {
            m_listModelHero.Add(entity);
        }

        /// <summary>
        /// Only flags the entity for deletion. The next Update finds the flag and performs the
        /// removal. The cleared-monsters check runs even when the id is not found.
        /// </summary>
        public void RemoveEntity(long nId)
        {
            if (m_dictAllEntity.ContainsKey(nId))
            {
                m_dictAllEntity[nId].Delete();
            }
            CheckMonsterCleared();
        }

        public void RemoveEntity(int nId)
        {
            CheckMonsterCleared();
        }

        /// <summary>
        /// Takes the entity out of every side list but not out of the main dictionary.
        /// UpdateRemoveList pairs this call with RemoveAllEntity(entity), which covers the
        /// dictionary.
        /// </summary>
        public void RemoveEntity(EntityBase entity)
        {
            if (m_listMissile != null && m_listMissile.Contains(entity))
            {
                m_listMissile.Remove(entity);
            }
            if (m_listAura != null && m_listAura.Contains(entity))
            {
                m_listAura.Remove(entity);
            }
            if (m_listBroken != null && m_listBroken.Contains(entity))
            {
                m_listBroken.Remove(entity);
            }
            if (m_listPit != null && m_listPit.Contains(entity))
            {
                m_listPit.Remove(entity);
            }
            if (m_listCommander != null && m_listCommander.Contains(entity))
            {
                m_listCommander.Remove(entity);
            }
            if (m_listJumpPoint != null && m_listJumpPoint.Contains(entity))
            {
                m_listJumpPoint.Remove(entity);
            }
            if (m_dictNpc != null && m_dictNpc.ContainsValue(entity))
            {
                // NPC entries are keyed by object id, so the key is read from the entity's
                // AT_OBJECT_ID attribute instead of being searched by value.
                m_dictNpc.Remove((int)entity.GetAttrDouble(AttrID.AT_OBJECT_ID));
            }
            if (m_listModelHero != null && m_listModelHero.Contains(entity))
            {
                m_listModelHero.Remove(entity);
            }
            if (m_listCharacterList != null && m_listCharacterList.Contains(entity))
            {
                RemoveOtherPlayerList(entity);
            }
            if (m_listFriendAssist != null && m_listFriendAssist.Contains(entity))
            {
                m_listFriendAssist.Remove(entity);
            }
            if (m_listSummonedEntity != null && m_listSummonedEntity.Contains(entity))
            {
                m_listSummonedEntity.Remove(entity);
            }
            if (m_listBoss != null && m_listBoss.Contains(entity))
            {
                m_listBoss.Remove(entity);
            }
            if (m_listLittleBoss != null && m_listLittleBoss.Contains(entity))
            {
                m_listLittleBoss.Remove(entity);
            }
        }

        /// <summary>
        /// Finds the key by a linear search over the values, comparing with Equals. The break right
        /// after Remove is required, because going on with the foreach after changing the
        /// dictionary would throw.
        /// </summary>
        public void RemoveAllEntity(EntityBase entity)
        {
            if (m_dictAllEntity != null)
            {
                foreach (var pair in m_dictAllEntity)
                {
                    if (pair.Value.Equals(entity))
                    {
                        m_dictAllEntity.Remove(pair.Key);
                        break;
                    }
                }
            }
        }

        public void RemoveAllHero()
        {
            if (m_dictOtherHero != null)
            {
                foreach (var pair in m_dictOtherHero)
                {
                    pair.Value.Delete();
                    break;
                }
            }
        }

        /// <summary>
        /// Two modes. In immediate mode, entities are destroyed now; with bIsDeleteAll false, those
        /// marked _bKeepWhileSwitchStage stay in the dictionary, yet the side lists are still
        /// emptied. In deferred mode, every non-character entity and every model hero is only
        /// flagged, and the following Updates remove them.
        /// </summary>
        public void RemoveAllEntity(bool bIsDeleteNow = false, bool bIsDeleteAll = false)
        {
            // The scene's monster count drops to zero in both modes, before any entity is touched.
            sceneData.CurMonsterNum = 0;

            // Entities to remove are collected first and taken out of the dictionary after the
            // foreach, because the dictionary cannot change while it is enumerated.
            List<EntityBase> listDelete = new List<EntityBase>();

            if (bIsDeleteNow)
            {
                UnRegisterAllObjToTouchPicker();//需先处理TouchPicker
                if (m_dictAllEntity != null)
                {
                    foreach (var itor in m_dictAllEntity)
                    {
                        if (!bIsDeleteAll && itor.Value._bKeepWhileSwitchStage) continue;

                        // CanDelAsset decides whether the entity's asset is released along with it
                        // (true) or kept (false).
                        if (CanDelAsset(itor.Value))
                            itor.Value.Destroy(true);
                        else
                            itor.Value.Destroy(false);
                        listDelete.Add(itor.Value);
                    }
                    if (bIsDeleteAll)
                    {
                        m_dictAllEntity.Clear();
                    }
                    else
                    {
                        for (int i = 0; i < listDelete.Count; ++i)
                        {
                            m_dictAllEntity.Remove(listDelete[i].NetID);
                        }
                    }
                }
                if (m_listModelHero != null)
                {
                    for (int i = 0; i < m_listModelHero.Count; i++)
                    {
                        m_listModelHero[i].Destroy(true);
                    }
                    m_listModelHero.Clear();
                }
                if (m_listMissile != null) m_listMissile.Clear();
                if (m_listAura != null) m_listAura.Clear();
                if (m_listBroken != null) m_listBroken.Clear();
                if (m_listPit != null) m_listPit.Clear();
                if (m_listCommander != null) m_listCommander.Clear();
                if (m_listJumpPoint != null) m_listJumpPoint.Clear();
                if (m_dictNpc != null) m_dictNpc.Clear();
                if (m_listCharacterList != null)
                {
                    m_listCharacterList.Clear();
                }
                if (m_listFriendAssist != null)
                    m_listFriendAssist.Clear();

                if (m_listLittleBoss != null) m_listLittleBoss.Clear();
                if (m_listBoss != null) m_listBoss.Clear();

                // Summons are emptied in full only in delete-all mode. Otherwise only summons that
                // were destroyed in this call are removed, so summons kept across the stage switch
                // stay in the list.
                if (m_listSummonedEntity != null)
                {
                    if (bIsDeleteAll)
                    {
                        m_listSummonedEntity.Clear();
                    }
                    else
                    {
                        for (int i = 0; i < listDelete.Count; ++i)
                        {
                            if (m_listSummonedEntity.Contains(listDelete[i]))
                                m_listSummonedEntity.Remove(listDelete[i]);
                        }
                    }
                }
            }
            else
            {
                UnRegisterAllObjToTouchPicker();//需先处理TouchPicker
                if (m_dictAllEntity != null)
                {
                    foreach (var itor in m_dictAllEntity)
                    {
                        // CharacterEntity instances are not flagged in deferred mode, so other
                        // characters survive this kind of removal.
                        if (itor.Value is CharacterEntity)
                            continue;
                        else
                            itor.Value.Delete();
                    }
                }
                if (m_listModelHero != null)
                {
                    for (int i = 0; i < m_listModelHero.Count; i++)
                    {
                        m_listModelHero[i].Delete();
                    }
                }
            }
        }

        /// <summary>
        /// No living enemy of the hero is left on the map: the scene hears that the monsters are
        /// cleared (message 32) and triggers its next batch.
        /// </summary>
        private void CheckMonsterCleared()
        {
            // With no current hero there is nothing to compare camps against, so no message is
            // sent.
            EntityBase hero = GetCurHero();
            if (hero == null)
                return;
            foreach (var itor in m_dictAllEntity)
            {
                EntityBase entity = itor.Value;
                // Only a CharacterEntity other than the hero, not deleted, and passing IsEnemy
                // (alive, can be aimed at, camp relation ATTACK) keeps the message back. An empty
                // registry sends it.
                if (entity is CharacterEntity && entity != hero && !entity.IsDelete() && IsEnemy(entity, hero))
                    return;
            }
            ThrowMsg_Up(32);
        }
        public void OnMirror(bool obj)
        {
            // Both mirror handlers only call SetDoEventReturnFlag(false) on the base component and
            // do nothing else.
            SetDoEventReturnFlag(false);
        }

        public void OnSetShader()
        {
            SetDoEventReturnFlag(false);
        }

        public void OnAllDropItemIconFly()
        {
        }

        public void CreateMainEntity(int nID, UnityEngine.Object obj)
        {
        }

        public void CreateAudioClip(int nID, UnityEngine.Object obj)
        {
            AudioClip clip = (UnityEngine.Object.Instantiate(obj) as AudioClip);
        }

        public CharacterEntity GetCurHero()
        {
            return WorldManager.ms_TeamMgr.GetCurHero();
        }

        /// <summary>
        /// Dead or null entries are skipped. Friend assists are forced to Idle and stop moving only
        /// when pausing, while summons are forced to Idle on both pause and resume. Both groups
        /// take the new pause flag.
        /// </summary>
        public void SetAllEntityAIPause(bool bPause)
        {
            if (m_listFriendAssist != null)
            {
                foreach (var Entity in m_listFriendAssist)
                {
                    if (Entity == null)
                        continue;

                    if (Entity.IsAlive() == false)
                        continue;

                    if (Entity.stateMain != null && bPause)
                    {
                        Entity.stateMain.GotoSubState((int)LSStateSubCommon.Idle);
                        Entity.GetComponent<Action>().StopPhisycalTranslate();
                    }
                    Entity._bIsAIPause = bPause;
                }
            }
            if (m_listSummonedEntity != null)
            {
                foreach (var entity in m_listSummonedEntity)
                {
                    if (entity == null)
                        continue;

                    if (entity.IsAlive() == false)
                        continue;

                    if (entity.stateMain != null)
                    {
                        entity.stateMain.GotoSubState((int)LSStateSubCommon.Idle);
                        entity.GetComponent<Action>().StopPhisycalTranslate();
                    }
                    entity._bIsAIPause = bPause;
                }
            }
        }

        /// <summary>
        /// Sets the AI switch on every entry of the character list; SetOtherPlayerAIEnable below
        /// does the same.
        /// </summary>
        public void SetAllCharacterAIEnable(bool bEnable)
        {
            if (m_listCharacterList != null)
            {
                foreach (var entity in m_listCharacterList)
                {
                    entity.SetEnableAI(bEnable);
                }
            }
        }

        /// <summary>
        /// Covers pits, all summons, and only those characters whose IsRobot is true.
        /// </summary>
        public void SetAllMonsterAIEnable(bool bEnable)
        {
            if (m_listPit != null)
            {
                for (int index = 0; index < m_listPit.Count; index++)
                {
                    m_listPit[index].SetEnableAI(bEnable);
                }
            }

            if (m_listSummonedEntity != null)
            {
                foreach (var entity in m_listSummonedEntity)
                {
                    entity.SetEnableAI(bEnable);
                }
            }

            if (m_listCharacterList != null)
            {
                for (int i = 0; i < m_listCharacterList.Count; i++)
                {
                    if(m_listCharacterList[i].IsRobot)
                        m_listCharacterList[i].SetEnableAI(bEnable);
                }

            }
        }

        public void SetOtherPlayerAIEnable(bool bEnable)
        {
            if (m_listCharacterList != null)
            {
                foreach (var entity in m_listCharacterList)
                {
                    entity.SetEnableAI(bEnable);
                }
            }
        }

        public List<EntityBase> GetOtherPlayerList()
        {
            return m_listCharacterList;
        }

        /// <summary>
        /// A linear search by PlayerGuid; returns false when the list is empty.
        /// </summary>
        public bool IsInOtherPlayerList(long PlayerGuid)
        {
            for (int i = 0; i < m_listCharacterList.Count; i++)
            {
                if (m_listCharacterList[i].PlayerGuid == PlayerGuid)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Skips an entity that is already listed, so the list never holds the same entity twice.
        /// </summary>
        public void AddOtherPlayerList(EntityBase entity)
        {

            if (!m_listCharacterList.Contains(entity))
                m_listCharacterList.Add(entity);

        }

        public void RemoveOtherPlayerList(EntityBase entity)
        {
            m_listCharacterList.Remove(entity);
        }

        public void SetAllFriendStrikerAIEnable(bool bEnable)
        {
            if (m_listFriendAssist != null)
            {
                foreach (var entity in m_listFriendAssist)
                {
                    entity.SetEnableAI(bEnable);
                }
            }
        }
        public void SetAllSummonedMonsterAIEnable(bool bEnable)
        {
            if (m_listSummonedEntity != null)
            {
                foreach (var entity in m_listSummonedEntity)
                {
                    entity.SetEnableAI(bEnable);
                }
            }
        }
        public void UpdateMonsterAIHeroTarget()
        {
            if (m_listCharacterList != null)
            {
                foreach (var entity in m_listCharacterList)
                {
                    entity.ProcessMsg(MsgID.MSG_ID_CHARACTERENTITY_MOVE);
                }
            }
        }

        public void DropItem(Vector3 vecPos, protocol.DropItem itemData)
        {
        }

        /// <summary>
        /// The team manager decides whether the entity's asset may be released. The result chooses
        /// between Destroy(true) and Destroy(false) wherever entities are torn down.
        /// </summary>
        private bool CanDelAsset(EntityBase entity)
        {
            return WorldManager.ms_TeamMgr.TestRemoveEntityAsset(entity);
        }

        private void UpdateDisMissileList()
        {
           
        }

        /// <summary>
        /// For each pending entity: remove it from the dictionary, remove it from the side lists,
        /// then destroy it, releasing its asset if CanDelAsset allows. The list is emptied at the
        /// end so nothing is destroyed twice.
        /// </summary>
        private void UpdateRemoveList()
        {
            int nCount = m_listDelete.Count;
            if (nCount == 0) return;
            for (int i = 0; i < nCount; i++)
            {
                if (m_TouchPickCtrl != null)
                    m_TouchPickCtrl.RegisterPickHandler(m_listDelete[i] as EntityTouchPickHandler);
                RemoveAllEntity(m_listDelete[i]);
                RemoveEntity(m_listDelete[i]);

                if (CanDelAsset(m_listDelete[i]))
                    m_listDelete[i].Destroy(true);
                else
                    m_listDelete[i].Destroy(false);
            }
            m_listDelete.Clear();
        }

        /// <summary>
        /// Looks up the dictionary key directly. GetNpcByObjectID instead searches the values by
        /// their AT_OBJECT_ID attribute.
        /// </summary>
        public EntityBase GetNpcByNpcID(int nNpcID)
        {
            if (m_dictNpc.ContainsKey(nNpcID))
            {
                return m_dictNpc[nNpcID];
            }
            return null;
        }

        public Dictionary<int, EntityBase> GetNpcList()
        {
            return m_dictNpc;
        }

        /// <summary>
        /// Returns the first model hero whose template attribute, truncated to int, equals nTplID,
        /// or null if none does.
        /// </summary>
        public EntityBase GetModelHeroByTplID(int nTplID)
        {
            if (m_listModelHero == null) return null;
            for (int i = 0; i < m_listModelHero.Count; i++)
            {
                if ((int)m_listModelHero[i].GetAttrDouble(AttrID.AT_TEMPLATE_ID) == nTplID)
                    return m_listModelHero[i];
            }
            return null;
        }

        /// <summary>
        /// Shows only the model hero that Equals the given entity and hides all the others. A null
        /// or unknown entity hides every model hero.
        /// </summary>
        public void SetOtherModelHeroInVisible(EntityBase entity)
        {
            if (m_listModelHero == null) return;
            for (int i = 0; i < m_listModelHero.Count; i++)
            {
                if (m_listModelHero[i].Equals(entity))
                {
                    m_listModelHero[i].SetRender(true);
                    continue;
                }
                m_listModelHero[i].SetRender(false);
            }

        }

        public void SetAllModelHeroVisible()
        {
            if (m_listModelHero == null) return;
            for (int i = 0; i < m_listModelHero.Count; i++)
            {
                m_listModelHero[i].SetRender(true);
                m_listModelHero[i].SetEnable(true);
            }

        }
        private int m_nTempUse = 0;
        /// <summary>
        /// The enable and render states follow bEnable together, while the name label follows
        /// bUseHudName separately.
        /// </summary>
        public void SetAllModelHeroEnable(bool bEnable, bool bUseHudName = true)
        {
            if (m_listModelHero == null) return;
            for (int i = 0; i < m_listModelHero.Count; i++)
            {
                m_listModelHero[i].SetEnable(bEnable);
                m_listModelHero[i].SetRender(bEnable);
                m_listModelHero[i].SetNameRender(bUseHudName);
            }
        }

        /// <summary>
        /// Does not add a target twice, so each target can be drawn at most once per fill.
        /// </summary>
        public void AddMissileAutoAimTarget(EntityBase Target)
        {
            if (!m_listMissileAutoAimTarget.Contains(Target))
                m_listMissileAutoAimTarget.Add(Target);
        }

        public void ClearMissileAutoAimTarget()
        {
            m_listMissileAutoAimTarget.Clear();
        }

        /// <summary>
        /// If the pool is empty, Target is left unchanged. Otherwise an index is drawn from 0 to
        /// Count-1 (the int Range excludes its maximum), and that target is returned and removed.
        /// Example: with 3 targets, the index is 0, 1 or 2, and 2 targets remain afterwards.
        /// </summary>
        public void FindMissileAutoAimTarget(ref EntityBase Target)
        {
            if (m_listMissileAutoAimTarget.Count == 0)
                return;

            int nRandom = UnityEngine.Random.Range(0, m_listMissileAutoAimTarget.Count);
            Target = m_listMissileAutoAimTarget[nRandom];
            m_listMissileAutoAimTarget.Remove(m_listMissileAutoAimTarget[nRandom]);
        }

        public void SetPvmBossCount(int nCount)
        {
            m_nBossCount = nCount;
        }

        public int GetPvmBossCount()
        {
            return m_nBossCount;
        }

        public void SetPvmLittleBossCount(int nCount)
        {
            m_nLittleBossCount = nCount;
        }

        public int GetPvmLittleBossCount()
        {
            return m_nLittleBossCount;
        }

        /// <summary>
        /// Types other than the boss and little-boss classes are ignored. Each count goes up
        /// together with its list, but SetPvmBossCount and SetPvmLittleBossCount can overwrite the
        /// counts without touching the lists.
        /// </summary>
        public void OnBossBorn(int type, EntityBase entity)
        {
            if ((int)MonsterClassTypeInfo.MCT_3_BOSS == type)
            {
                m_listBoss.Add(entity);
                ++m_nBossCount;

                SetHasBossBornFlag(true);
            }
            else if ((int)MonsterClassTypeInfo.MCT_5_LITTLEBOSS == type)
            {
                m_listLittleBoss.Add(entity);
                ++m_nLittleBossCount;
            }
        }

        /// <summary>
        /// Adds up maximum HP, not current HP, over both boss lists, truncating each value to long.
        /// Example: a boss with 1500.7 and a little boss with 300 give 1800.
        /// </summary>
        public long GetAllBossTotalHPValue()
        {
            int nTotal = 0;

            EntityBase pBossEntity = null;

            long addupHp = 0;

            if (m_listBoss != null)
            {
                nTotal = m_listBoss.Count;
                for (int i = 0; i < nTotal; i++)
                {
                    pBossEntity = m_listBoss[i];
                    if (pBossEntity != null)
                        addupHp += (long)pBossEntity.GetAttrDouble(AttrID.AT_HP_MAX);
                }
            }

            if (m_listLittleBoss != null)
            {
                nTotal = m_listLittleBoss.Count;
                for (int i = 0; i < nTotal; i++)
                {
                    pBossEntity = m_listLittleBoss[i];
                    if (pBossEntity != null)
                        addupHp += (long)pBossEntity.GetAttrDouble(AttrID.AT_HP_MAX);
                }
            }

            return addupHp;
        }

        public bool GetHasBossBornFlag()
        {
            return (bHasBossBorn);
        }

        public void SetHasBossBornFlag(bool bFlag)
        {
            bHasBossBorn = bFlag;
        }

        /// <summary>
        /// Applies to every entity in the main dictionary. Model heroes are not touched.
        /// </summary>
        public void OnRenderAllButHero(bool bRender)
        {
            foreach (var i in m_dictAllEntity)
            {
                i.Value.SetRender(bRender);
            }
        }

        /// <summary>
        /// Sends the born-active message to pits, summons and commanders whose _TobeEnterFinish is
        /// still false, so entities that have already entered are not activated again.
        /// </summary>
        public void OnAllMonsterBornActive()
        {
            int nActive = GlobleDefine.MSG_ID_NPC_BORN_ACTIVE;
            foreach (var pMonster in m_listPit)
            {
                if (pMonster._TobeEnterFinish == false)
                {
                    pMonster.ProcessMsg(nActive);
                }
            }

            foreach (var pMonster in m_listSummonedEntity)
            {
                if (pMonster._TobeEnterFinish == false)
                {
                    pMonster.ProcessMsg(nActive);
                }
            }

            foreach (var pMonster in m_listCommander)
            {
                if (pMonster._TobeEnterFinish == false)
                {
                    pMonster.ProcessMsg(nActive);
                }
            }
        }

        /// <summary>
        /// Unlike OnAllMonsterBornActive, this sends the message to every summon, whatever its
        /// entry state.
        /// </summary>
        public void OnSummonEntityBornActive()
        {
            int nActive = GlobleDefine.MSG_ID_NPC_BORN_ACTIVE;
            foreach (var pMonster in m_listSummonedEntity)
            {
                pMonster.ProcessMsg(nActive);
            }
        }

        /// <summary>
        /// Commanders are only flagged for deletion. Living characters whose camp the hero's camp
        /// can hit are killed locally, and this requires a current hero whenever such a character
        /// has a state machine.
        /// </summary>
        public void KillAllMonster_Local()
        {
            for (int i = 0; i < m_listCommander.Count; i++)
            {
                m_listCommander[i].Delete();
            }

            for (int i = 0; i < m_listCharacterList.Count; i++)
            {
                if (m_listCharacterList[i] != null && m_listCharacterList[i] is CharacterEntity)
                {
                    if (m_listCharacterList[i].stateMain != null)
                    {
                        if (m_listCharacterList[i].IsAlive() && BattleInfoDefine.CanHitByCamp(m_listCharacterList[i].GetKindOfCamp(), GetCurHero().GetKindOfCamp()))
                        {
                            m_listCharacterList[i].action.DoKill_Local();
                        }
                    }
                }
            }
        }


        public void _OnCheckEntityBeAttracting()
        {
        }

        /// <summary>
        /// Reaches only jump points. PatchMsgToEntity also reaches the other heroes and the current
        /// hero.
        /// </summary>
        public void DispatchDoorMsg<T>(int msgId, T arg)
        {
            int nCount = m_listJumpPoint.Count;
            if (nCount == 0)
                return;

            for (int i = 0; i < nCount; i++)
            {
                m_listJumpPoint[i].ProcessMsg<T>(msgId, arg);
            }
        }
        /// <summary>
        /// Each queued commander receives the check message once and is marked as checked. The
        /// queue is then cleared, so it stays empty until new commanders are added.
        /// </summary>
        private void _OnCheckCommander()
        {
            int nCount = m_listCheckCommander.Count;
            if (nCount == 0)
                return;

            for (int i = 0; i < nCount; i++)
            {
                m_listCheckCommander[i].ProcessMsg(MsgID.MSG_ID_COMMANDER_CHECK);
                m_listCheckCommander[i]._IsCommanderCheck = true;
            }
            m_listCheckCommander.Clear();
        }

        private bool m_bStartBeAttract = false;
        private float m_fDelRange = 0f;
        private Vector3 m_vecCentralPoint = new Vector3(0, 0, 0);

        /// <summary>
        /// Stores the radius and centre and turns the attract flag on. OnEntityBeAttractingEnd
        /// turns it off again and leaves the stored values as they are.
        /// </summary>
        public void OnCheckEntityBeAttracting(float fDelRange, Vector3 vecCentralPoint)
        {
            m_bStartBeAttract = true;
            m_fDelRange = fDelRange;
            m_vecCentralPoint = vecCentralPoint;
        }

        public void OnEntityBeAttractingEnd()
        {
            m_bStartBeAttract = false;
        }
        private long m_theLastOneMonsID = 0;
        /// <summary>
        /// Init resets this to 0, so 0 means no monster has been recorded since initialisation.
        /// </summary>
        public void OnRecordLastDeadMons(long MonsID)
        {
            m_theLastOneMonsID = MonsID;
        }

        /// <summary>
        /// Flags every entity whose keep-part number equals nCurPart. Delete only flags, so the
        /// dictionary is not changed during this foreach.
        /// </summary>
        public void OnCheckEntityWhileSwitchPart(int nCurPart)
        {
            if (m_dictAllEntity != null)
            {
                foreach (var itor in m_dictAllEntity)
                {
                    if (itor.Value.m_nKeepWhileSwitchPartNum == nCurPart)
                        itor.Value.Delete();
                }
            }
        }

        public void OnMakeWhite(bool bMakeWhite)
        {
        }
        /// <summary>
        /// Returns the first match in dictionary enumeration order; the attribute is compared as a
        /// double against id.
        /// </summary>
        public EntityBase GetAnimEntityByTemplateId(int id)
        {
            if (m_dictAllEntity == null) return null;
            foreach (EntityBase en in m_dictAllEntity.Values)
            {
                if (en.GetAttrDouble(AttrID.AT_TEMPLATE_ID) == id)
                {
                    return en;
                }
            }
            return null;
        }

        /// <summary>
        /// Searches in this order: the main dictionary, the current hero, the character list, the
        /// team manager's fight members, then the current copy's TeamCollection. The first hit
        /// wins, and null means none of them knows the id.
        /// </summary>
        public EntityBase GetAnimEntityByNetID(long nNetID)
        {
            EntityBase en = null;
            if (m_dictAllEntity != null)
            {
                m_dictAllEntity.TryGetValue(nNetID, out en);
                if (en != null)
                    return en;
            }

            if (GetCurHero() != null && GetCurHero().NetID == nNetID)
                return GetCurHero();

            en = GetCharacterByNetID(nNetID);
            if (en != null) return en;

            en = WorldManager.ms_TeamMgr.GetFightMemberByNetID(nNetID);
            if (en != null) return en;

            if (WorldManager.Instance().GetCurCopy() != null)
            {
                TeamCollection teamCollection = WorldManager.Instance().GetCurCopy().GetComponent<TeamCollection>();
                if (teamCollection != null)
                {
                    en = teamCollection.GetFightMemberByNetID(nNetID);
                    if (en != null)
                        return en;
                }
            }
            return null;
        }

        public EntityBase GetMonsterByObjectID(int ObjectID)
        {
            return null;
        }

        public List<EntityBase> GetSummonedMonsterList()
        {
            return m_listSummonedEntity;
        }

        public void ClearAllSummonEntity()
        {
        }
        /// <summary>
        /// A linear search over the NPC values by their AT_OBJECT_ID attribute.
        /// </summary>
        public EntityBase GetNpcByObjectID(int ObjectID)
        {
            foreach (EntityBase en in m_dictNpc.Values)
            {
                if (en.GetAttrDouble(AttrID.AT_OBJECT_ID) == ObjectID)
                {
                    return en;
                }
            }
            return null;
        }

        /// <summary>
        /// Compares the argument with each pit's NetID and returns the first match;
        /// GetBrokenByObjectID does the same over the broken-object list.
        /// </summary>
        public EntityBase GetPitByObjectID(int ObjectID)
        {
            for (int i = 0; i < m_listPit.Count; i++)
            {
                if (m_listPit[i].NetID == ObjectID)
                {
                    return m_listPit[i];
                }
            }
            return null;
        }

        public EntityBase GetBrokenByObjectID(int ObjectID)
        {
            for (int i = 0; i < m_listBroken.Count; i++)
            {
                if (m_listBroken[i].NetID == ObjectID)
                {
                    return m_listBroken[i];
                }
            }
            return null;
        }
        public List<EntityBase> GetBrokenList()
        {
            return m_listBroken;
        }

        public List<EntityBase> GetPitList()
        {
            return m_listPit;
        }

        public List<EntityBase> GetCharacterList()
        {
            return m_listCharacterList;
        }

        /// <summary>
        /// A linear search by NetID. The current hero is not found here unless it is in the
        /// character list.
        /// </summary>
        public EntityBase GetCharacterByNetID(long nNetID)
        {
            for (int i = 0; i < m_listCharacterList.Count; ++i)
            {
                if (m_listCharacterList[i].NetID == nNetID)
                {
                    return m_listCharacterList[i];
                }
            }
            return null;
        }

        /// <summary>
        /// Falls back to the team manager's fight members, so members of the player's own team can
        /// be found too.
        /// </summary>
        public EntityBase GetCharacterByNetID_IncludeMyTeam(long nNetID)
        {
            EntityBase entity = GetCharacterByNetID(nNetID);
            if (entity == null)
            {
                entity = WorldManager.ms_TeamMgr.GetFightMemberByNetID(nNetID);
            }
            return entity;
        }

        /// <summary>
        /// Returns the live dictionary. Callers must not add or remove entries while Update or
        /// LateUpdate is enumerating it.
        /// </summary>
        public Dictionary<long, EntityBase> GetAllEntity()
        {
            return m_dictAllEntity;
        }
        /// <summary>
        /// Posts the current hero's ground position to the server, with x sent as pos_x and z as
        /// pos_y. The current hero must not be null here. OnResOtherPlayer handles the reply.
        /// </summary>
        public void OnReqOtherPlayer()
        {
            ProtoParam param = new ProtoParam();
            WWWForm form = new WWWForm();

            Vector3 curPos = GetCurHero().GetPos();

            form.AddField("pos_x", (int)curPos.x * 100);
            form.AddField("pos_y", (int)curPos.z * 100);

            param.form = form;
            param.strUrl = "player/getother/";
            param.callfunc = OnResOtherPlayer;

            WorldManager.manHttp.Post(param, false, 0);
        }

        private void OnResOtherPlayer(object obj)
        {
            OtherPlayerData data = ModelLayer.Instance.otherPlayerData;
        }

        /// <summary>
        /// Only the skill-summon type reads a template id, from the owner's AT_SKILL_SUMMON_ID
        /// attribute. Every other type looks up template 0, and if no template is found nothing
        /// happens.
        /// </summary>
        public void CreateSummonCreature(CommanderType type, int skillID, EntityBase entity)
        {
            EntityTempData tempData = DataLayer.Instance.entityTempData;
            int objtempId = 0;
            if (type == CommanderType.CMDTYPE_4_SKILLSUMMON)
            {
                objtempId = (int)entity.GetAttrDouble(AttrID.AT_SKILL_SUMMON_ID);
            }
            CommanderTplData data = tempData.GetCommanderTplData(objtempId);
            if (data != null)
            {
                ReqCreateSummonEntity(data, skillID, entity);
            }
        }

        private void ReqCreateSummonEntity(CommanderTplData data, int skillID, EntityBase entity)
        {
        }

        private void CreateDeadSummonEntity(CommanderTplData data, List<protocol.DropItem> listData, EntityBase entity)
        {
        }

        /// <summary>
        /// Builds one spawn entry per template unit, placed at the unit's offset plus the owner's
        /// position, with each born param passed through Copy. It then spawns at most as many
        /// soldiers as there are drop items. Example: 5 units and 3 drop items give 3 soldiers.
        /// </summary>
        public void CreateSoliderArray(CommanderTplData data, List<protocol.DropItem> listData, EntityBase entity)
        {
            Vector3 enVec = entity.GetPos();
            List<SoliderArrayUnit> p = data.listSingleUnit;
            SSoliderArrayEntityParam param = new SSoliderArrayEntityParam();
            param.type = data.commanderType;
            param.listInfo = new List<SSoliderArrayInfo>();
            for (int i = 0; i < p.Count; ++i)
            {
                SSoliderArrayInfo Info = new SSoliderArrayInfo();
                Info.nTplID = p[i].TemplateID;
                Info.bIsNeedKill = p[i].bIsNeedKill;
                Info.bornParamList = new List<BornParam>();
                // The unit's born position is an offset and becomes a world position by adding the
                // owner's position.
                Info.vecBornPos = p[i].BornPos + LSDataHelper.U3DVector2LSVector(enVec.ToLVector3());
                for (int j = 0; j < p[i].listAction.Count; j++)
                {
                    BornParam param1 = p[i].listAction[j].Copy();
                    Info.bornParamList.Add(param1);
                }
                param.listInfo.Add(Info);
            }

            param.OwnerID = entity.OwnerID;
            int SoliderNum = param.listInfo.Count;
            SoliderNum = listData.Count <= SoliderNum ? listData.Count : SoliderNum;
            List<EntityBase> listEn = new List<EntityBase>();
            for (int i = 0; i < SoliderNum; i++)
            {
                protocol.DropItem dropItem = listData[i];
                // A null drop item is skipped, so the list sent to the owner can hold fewer
                // entities than SoliderNum.
                if (dropItem == null) continue;

                sEntityConstructionParam info = sEntityConstructionParam.Clear;

                info.vecPos = LSDataHelper.LSVector2U3DVector(param.listInfo[i].vecBornPos);
                info.nTempID = param.listInfo[i].nTplID;
                // The server pid from the drop item becomes the soldier's NetID, so it is
                // registered under the server's id rather than a temporary one.
                info.nNetID = dropItem.pid;
                info.listBornParam = param.listInfo[i].bornParamList;
                info.bIsSoldiers = true;

                var copy = WorldManager.Instance().GetCurCopy();
                var safe = copy.AddObjToScene(info);
                EntityBase entitytemp = safe.mEntity;
                listEn.Add(entitytemp);
                // Soldiers marked bIsNeedKill are reported to the current scene together with the
                // invalid batch index.
                if (param.listInfo[i].bIsNeedKill == true)
                    copy.GetCurScene().ProcessMsg(MsgID.MSG_ID_EVENT_MONSTER_SET_SAFE_DESTROY,
                        new object[] { info.nNetID, GlobleDefine.InValid_Batch_Index });
            }


            // The owner receives all spawned soldiers in one message once they have been created.
            entity.ProcessMsg(MsgID.MSG_ID_LAUNCH_SUMMON, listEn);
        }

        /// <summary>
        /// Works out a spawn position for every summon template entry, then gives out server pids
        /// to as many entries as there are drop items. Entries beyond that count keep the invalid
        /// NetID. OnCreateSummonEntity reads only the first creatureCount entries.
        /// </summary>
        private void CreateSummonEntity(CommanderTplData data, List<protocol.DropItem> listData, EntityBase entity)
        {
            bool bfaceright = entity.FaceRight();
            List<SSummonInfo> p = data.listSummonInfo;
            SSummonEntityParam param = new SSummonEntityParam();
            param.type = data.commanderType;
            for (int i = 0; i < p.Count; ++i)
            {
                Vector3 vec = Vector3.zero;
                // When both random bounds are non-negative, the offset is a point in the unit disk
                // scaled by a radius drawn between the bounds. The distance can therefore be
                // anywhere from 0 up to the maximum. Example: a radius of 2 and a disk point of
                // (0.5, 0) give an offset of (1, 0, 0).
                if (p[i].minRandBornPos >= 0 && p[i].maxRandBornPos >= 0)
                {
                    Vector2 randVec = UnityEngine.Random.insideUnitCircle *
                                    UnityEngine.Random.Range(p[i].minRandBornPos, p[i].maxRandBornPos);
                    vec = entity.GetPos() + new Vector3(randVec.x, 0, randVec.y);
                }
                else
                {
                    vec = LSDataHelper.LSVector2U3DVector(p[i].vecBornPos).ToVector3();
                    // The configured offset is mirrored on x when the owner faces right, so the
                    // summon keeps its side relative to the facing.
                    if (bfaceright)
                        vec.x *= -1;
                    vec += entity.GetPos();
                }
                // If the pick manager reports the point as blocked, the summon spawns at the
                // owner's position instead.
                if (WorldManager.Instance().pickManager.PointBeBlocked(ref vec)) vec = entity.GetPos();
                SCreatureInfo info = new SCreatureInfo();
                info.vecPos = LSDataHelper.U3DVector2LSVector(vec.ToLVector3());
                info.nTplID = p[i].nSummonTemplateID;
                info.strSummonName = p[i].strMonsterName;
                info.lifeTime = p[i].nSummonMaxTime;
                info.nAttrExtendRatio = p[i].nSummonAttrExtendRatio;
                info.bMonsterFollowMaster = p[i].bMonsterFollowMaster;
                info.bMonsterFollowMasterFace = p[i].bMonsterFollowMasterFace;
                info.nMaxCount = p[i].nSummonMaxCount;
                info.isLockPath = p[i].IsLockPath;
                info.triggerSkillID = p[i].TriggerSkillID;
                info.lockPathSpeed = p[i].LockPathSpeed;

                info.listbornParam =
                    new List<BornParam>(
                        p[i].listbornParam.ToArray());
                if (info.listbornParam != null)
                {
                    int nCount = info.listbornParam.Count;
                    for (int j = 0; j < nCount; j++)
                    {
                        // Only for summons set to follow the master's facing, each born param
                        // takes the owner's current facing.
                        if (info.bMonsterFollowMasterFace)
                            info.listbornParam[j].bFaceRight = bfaceright;
                    }
                }
                info.listleaveParam =
                    new List<BornParam>(
                        p[i].listleaveParam.ToArray());
                info.bIsNeedKill = p[i].bIsNeedKill;
                info.nNetID = GlobleDefine.InValid_Net_ID;


                param.listCreatureInfo.Add(info);
            }

            int nCreatureNum = listData.Count;
            // The count is the smaller of the drop item count and the template entry count.
            // Example: 4 drop items and 2 entries give 2.
            param.creatureCount = nCreatureNum <= param.listCreatureInfo.Count ? nCreatureNum : param.listCreatureInfo.Count;

            for (int i = 0; i < param.creatureCount; ++i)
            {
                protocol.DropItem dropItem = listData[i];
                if (dropItem == null) continue;

                param.listCreatureInfo[i].nNetID = dropItem.pid;
            }

            OnCreateSummonEntity(param, entity);
        }

        /// <summary>
        /// Logs an error and returns if the owner is dead or has no SummonedEntityComp. Otherwise
        /// it builds spawn info for each counted creature in the owner's camp. Facing comes from
        /// the first born param when there is one, and from the owner otherwise.
        /// </summary>
        public void OnCreateSummonEntity(SSummonEntityParam param, EntityBase entity)
        {
            if (entity.IsAlive() == false)
            {
                LSLog.LogError("SummonEntity -Owner[%d] Is Not Alive!" + param.OwnerID);
                return;
            }
            SummonedEntityComp summonedComp = entity.GetComponent<SummonedEntityComp>();
            if (summonedComp == null)
            {
                LSLog.LogError("SummonedEntityComp -listCreatureInfo[i].nNetIDOwner[%d] Is Not have Summon!" + param.OwnerID);
                return;
            }

            for (int i = 0; i < param.creatureCount; ++i)
            {
                ObjInfo info = new ObjInfo();
                info.nNetID = param.listCreatureInfo[i].nNetID;
                info.nTemplateID = param.listCreatureInfo[i].nTplID;
                info.nOwnerID = param.OwnerID;
                info.vecPos = param.listCreatureInfo[i].vecPos;
                info.bFaceRight = entity.FaceRight();
                info.listBornParam = param.listCreatureInfo[i].listbornParam;
                if (info.listBornParam != null && info.listBornParam.Count > 0)
                {
                    info.bFaceRight = info.listBornParam[0].bFaceRight;
                }
                info.listLeaveParam = param.listCreatureInfo[i].listleaveParam;

                info.eMyCamp = entity.GetKindOfCamp();
                var copy = WorldManager.Instance().GetLayer<StageLayer>().GetCurCopy();
            }
        }

        /// <summary>
        /// The candidates are the character list plus the current hero. Only targets in another
        /// camp and strictly within fRadius are tested. The attacker passes itself as both source
        /// arguments, with a factor of 1 and no element.
        /// </summary>
        public void FallEnemyAround(AnimatedEntity fallingentity, float fRadius)
        {
            List<EntityBase> characterlist = GetCharacterList();

            List<EntityBase> fallingEnemies = new List<EntityBase>(characterlist.ToArray());
            fallingEnemies.Add(WorldManager.Instance().GetCurEntityMgr().GetCurHero());
            SDamageData damageData = fallingentity.GetAttackData();
            foreach (EntityBase target in fallingEnemies)
            {
                bool bHit = false;
                if (target.GetKindOfCamp() != fallingentity.GetKindOfCamp())
                {
                    if (Vector3.Distance(target.GetPos(), fallingentity.GetPos()) < fRadius)
                    {
                        // Tested in order: a steady-breaking attack always hits; otherwise any
                        // steady value blocks the hit; otherwise a target in a skill state that is
                        // not ack-free is hit only if JudgeSkillClass allows; otherwise the hit
                        // lands.
                        if (damageData.sPhysData != null && damageData.sPhysData.m_bBrokenSteady)
                            bHit = true;
                        else if(target.GetSteady() > 0)//如果有不倒翁效果，则不受到击飞攻击
                            bHit = false;
                        else if (target.IsInSkillState() && !target.stateMain.GetCurrentChildState()._m_bAckFree)
                            bHit = damageData.JudgeSkillClass(target.GetAttackData().skillClass);
                        else
                            bHit = true;
                    }
                }
                if (bHit) target.action.BeAttack_Common(ref fallingentity, ref fallingentity, ref damageData.sPhysData, 1f, ElementType.ELEMENT_NONE);
            }
        }

        /// <summary>
        /// Returns the first jump point whose ObjectID matches, or null.
        /// </summary>
        public EntityBase GetDoorById(int nDoorId)
        {
            if (m_listJumpPoint == null) return null;
            for (int i = 0; i < m_listJumpPoint.Count; i++)
            {
                if (m_listJumpPoint[i].ObjectID == nDoorId)
                {
                    return m_listJumpPoint[i];
                }
            }
            return null;
        }

        /// <summary>
        /// Each listed door id closes every jump point with that ObjectID. An id listed twice sends
        /// the close message twice.
        /// </summary>
        public void UpdateDoorState(List<int> doorList)//从地图传回来的门状态
        {
            if (m_listJumpPoint == null) return;
            if (doorList == null) return;
            for (int i = 0; i < doorList.Count; i++)
            {
                for (int j = 0; j < m_listJumpPoint.Count; j++)
                {
                    if (m_listJumpPoint[j].ObjectID == doorList[i])
                    {
                        m_listJumpPoint[j].ProcessMsg(MsgID.MSG_ID_ENTITY_JUMPPOINT_CLOSE);
                    }
                }
            }
        }

        /// <summary>
        /// obj must be a List&lt;protocol.DoorState&gt;, or the cast throws. A state of 1 unlocks
        /// the door and any other value closes it.
        /// </summary>
        public void UpdateDoorState(object obj, int nStageId)
        {
            if (m_listJumpPoint == null) return;
            List<protocol.DoorState> doorList = (List<protocol.DoorState>)obj;
            for (int i = 0; i < doorList.Count; i++)
            {
                for (int j = 0; j < m_listJumpPoint.Count; j++)
                {
                    if (m_listJumpPoint[j].ObjectID == doorList[i].doorid)
                    {
                        if (doorList[i].doorstate == 1)
                        {
                            m_listJumpPoint[j].ProcessMsg(MsgID.MSG_ID_ENTITY_JUMPPOINT_UNLOCK);
                        }
                        else
                        {
                            m_listJumpPoint[j].ProcessMsg(MsgID.MSG_ID_ENTITY_JUMPPOINT_CLOSE);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Restoring only reapplies the block attribute to every entity in the main dictionary.
        /// </summary>
        public void OnRestore()
        {
            MakeAllEntityBlockAttr();
        }

        public void MakeAllEntityBlockAttr()
        {
            foreach (var en in m_dictAllEntity.Values)
            {
                en.MakeBlockAttr();
            }
        }

        public void NotifyDoorDelay()
        {
            for (int i = 0; i < m_listJumpPoint.Count; i++)
            {
                m_listJumpPoint[i].ProcessMsg(MsgID.MSG_ID_DOOR_NOTIFY_LOCK_DELAY);
            }
        }

        /// <summary>
        /// Checks CharacterEntity entries of the character list plus the current hero, which must
        /// not be null. Returns true at the first one within the distance, boundary included.
        /// </summary>
        public bool IsSomeOneWithinSecretDoorDistance(float distance, Vector3 door)
        {
            m_listFind.Clear();
            for (int i = 0; i < m_listCharacterList.Count; i++)
            {
                if (m_listCharacterList[i] is CharacterEntity)
                    m_listFind.Add(m_listCharacterList[i]);
            }
            m_listFind.Add(GetCurHero());
            double tempDis = 0;
            for (int i = 0; i < m_listFind.Count; i++)
            {
                tempDis = Math.Abs(Vector3.Distance(m_listFind[i].GetPos(), door));
                if (tempDis <= distance) return true;
            }
            return false;
        }

        /// <summary>
        /// Returns false at once for a null or protected entity. Otherwise it takes the first
        /// hittable character in an attackable camp, not god and not force-protected, with |dx|
        /// within half the collider height and |dz| within its radius. That character is flagged
        /// and true is returned. Example: height 2, radius 0.5, dx 0.8, dz 0.3 gives a hit.
        /// </summary>
        public bool IsSomeOneCanBeGroundAttack(EntityBase entity)
        {
            if (entity == null) return false;
            if (entity.IsBeGroundAttackCountProtect()) return false;
            int Count = m_listCharacterList.Count;
            for (int index = 0; index < Count; index++)
            {
                EntityBase temp = m_listCharacterList[index];
                if (temp.ButCanBeAttackByGroundAttacking())
                {
                    if (!BattleInfoDefine.CanHitByCamp(entity.GetKindOfCamp(), temp.GetKindOfCamp())) continue;
                    if (temp.IsGod()) continue;
                    if (temp.IsInForceProtectedTime()) continue;
                    Vector3 entitypos = entity.GetPos();
                    Vector3 temppos = temp.GetPos();
                    float detalX = Math.Abs(entitypos.x - temppos.x);
                    float detalZ = Math.Abs(entitypos.z - temppos.z);
                    float halfHeight = temp.m_fCollider_Height/2;
                    float radius = temp.m_fRadius;
                    if (detalX <= halfHeight && detalZ <= radius)
                    {
                        temp.m_bIsGroundAttackFlag = true;
                        return true;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// The argument order matters: the relation is looked up from trunk's camp toward Target's
        /// camp. Dead or unaimable targets are never enemies.
        /// </summary>
        public bool IsEnemy(EntityBase Target, EntityBase trunk)
        {
            if (!Target.IsAlive()) return false;
            if (!Target.IsCanbeAimed()) return false;
            if (BattleInfoDefine.GetCampRelationShip(trunk.GetKindOfCamp(), Target.GetKindOfCamp()) != eCampRelationship.ATTACK)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Counts every candidate IsEnemy rejects, so dead or unaimable characters, and trunk
        /// itself if it is among them, count as friends.
        /// </summary>
        public int GetFriendNum(EntityBase trunk)
        {
            int tempCount = 0;
            List<EntityBase> List = new List<EntityBase>(WorldManager.Instance().GetCurEntityMgr().GetCharacterList());
            List.Add(WorldManager.Instance().GetCurEntityMgr().GetCurHero());
            for (int i = 0; i < List.Count; i++)
            {
                if (!IsEnemy(List[i], trunk))
                {
                    tempCount += 1;
                }
            }
            return tempCount;
        }

        public int GetEnemyNum(EntityBase trunk)
        {
            int tempCount = 0;
            List<EntityBase> List = new List<EntityBase>(WorldManager.Instance().GetCurEntityMgr().GetCharacterList());
            List.Add(WorldManager.Instance().GetCurEntityMgr().GetCurHero());
            for (int i = 0; i < List.Count; i++)
            {
                if (IsEnemy(List[i], trunk))
                {
                    tempCount += 1;
                }
            }
            return tempCount;
        }
        private List<int> m_listTaiQingDanJingData = null;
        private List<int> m_listWaitingData = null;
        private List<int> m_listActiveData = null;
        /// <summary>
        /// Draws a random id from the waiting pool and moves it to the active list. If the pool is
        /// empty or the draw gives 0, it draws from the full configured list without any
        /// bookkeeping. Returns 0 only when both lists give nothing.
        /// </summary>
        public int FindTaiQingDanJingRandom()
        {
            int nTplID = 0;
            int nCount = m_listWaitingData.Count;
            if (nCount > 0)
            {
                int nTpl = UnityEngine.Random.Range(0, nCount);
                if (nTpl < nCount)
                    nTplID = m_listWaitingData[nTpl];
                // Remove takes out only the first occurrence of the value, so a duplicated
                // configured id can still be drawn again.
                m_listWaitingData.Remove(nTplID);
                m_listActiveData.Add(nTplID);
            }
            if (nTplID == 0)
            {
                nCount = m_listTaiQingDanJingData.Count;
                if (nCount > 0)
                {
                    int nTpl = UnityEngine.Random.Range(0, nCount);
                    if (nTpl < nCount)
                        nTplID = m_listTaiQingDanJingData[nTpl];
                }
            }
            return nTplID;
        }

        /// <summary>
        /// Returns an id to the waiting pool only if it was active, and never adds it twice.
        /// </summary>
        public void TaiQingDanJingEnd(int nTplID)
        {
            if (m_listActiveData.Contains(nTplID))
            {
                m_listActiveData.Remove(nTplID);
                if (!m_listWaitingData.Contains(nTplID))
                {
                    m_listWaitingData.Add(nTplID);
                }
            }
        }

        /// <summary>
        /// Returns -1 when there is no current copy, no TeamCollection, or no team with that guid.
        /// </summary>
        public long GetPlayerTeamPing(long playerGuid)
        {
            long ping = -1;
            var curCopy = WorldManager.Instance().GetCurCopy();
            if (curCopy != null && curCopy.GetComponent<TeamCollection>() != null)
            {
                PlayerTeam playerTeam = curCopy.GetComponent<TeamCollection>().GetPlayerTeamByGuid(playerGuid);
                if (playerTeam != null)
                {
                    ping = playerTeam.GetPing();
                }
            }
            return ping;
        }
    }
}
