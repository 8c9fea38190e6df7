/*
 * Keeps the city scene's entity list and drives it each frame. Update first reassigns render
 * queues by z, then updates every entity and queues those flagged Destorying; queued entities are
 * removed only at the end of Update, so entityList is never changed while it is being enumerated.
 * Entities registered at scene start are polled until their preload reports ready, and then
 * OnSceneEntityFinish runs to point the camera, raise OnLoadFinished and mark the city ready. The
 * constructor adds three messenger listeners for the controlled entity, and only Destory removes
 * them. SetCurEntity, AddPlayerEntity, AddNPCEntity, AddJumpEntity, RemoveCityEntity, ShowNpc and
 * HideNpc have empty bodies here.
 */
using System;
using System.Collections.Generic;
using GameData;
using LitJson;
using UnityEngine;

/*
* CityEntityManager
*
* 频道实体管理器
*/
namespace JalreRia
{
    public class CityEntityManager
    {
        /// <summary>
        /// The controlled entity. The camera, fashion and name refreshes and the distance sorts all
        /// read it. DoRemoveEntity sets it to null when it is removed.
        /// </summary>
        public CityEntity curEntity { get; protected set; }
        protected List<CityEntity> entityList = new List<CityEntity>();     // 场景实体
        /// <summary>
        /// Entities queued by RemoveEntity. An entity stays in entityList until DoRemoveEntity
        /// processes this queue and then empties it.
        /// </summary>
        protected List<CityEntity> entityListToRemove = new List<CityEntity>();
        protected City city;

        public DelegateLoadFinished OnLoadFinished;
        /// <summary>
        /// While true, each Update prunes entityPreLoadList. The flag drops back to false once that
        /// list is empty, so the finish logic fires once each time the flag is set.
        /// </summary>
        public bool CheckEntityLoadFinish = false;
        // 记录此场景启动时需要加载的所有实体,加载完毕后清空
        protected List<CityEntity> entityPreLoadList = new List<CityEntity>();

        public int UniqueIndex;     // 生成唯一性ID

        protected List<CityEntity> m_listTempZSort = new List<CityEntity>();   // 按照位置从后往前排序

        public const int DisplayPlayerNum = 15;
        public const int CommonModelPlayerNum = 0;

        public CityEntityManager(City city)
        {
            this.city = city;
            Global.Messenger.AddListener(WndMsgID.WND_MSG_WORLD_CHANGE_FASHION, RefreshCurEntityFashion);
            Global.Messenger.AddListener(WndMsgID.WND_MSG_WORLD_CHANGE_NAME, RefreshCurEntityName);
            Global.Messenger.AddListener(WndMsgID.WND_MSG_CITY_RESET_CAMERA, ResetCityCamera);
            UniqueIndex = 0;
        }

        /// <summary>
        /// Both lists the entity and attaches it to the world. RemoveEntity detaches it again.
        /// </summary>
        protected void AddToEntityList(CityEntity entity)
        {
            entityList.Add(entity);
            entity.AttachToWorld();
        }

        /// <summary>
        /// Only scene-start entities are tracked, so entities added later never delay
        /// OnSceneEntityFinish.
        /// </summary>
        protected void AddToPreloadList(CityEntity entity, bool startScene = false)
        {
            if (startScene)
                entityPreLoadList.Add(entity);
        }

        public delegate void DelegateLoadFinished();

        // 设置当前控制实体
        public virtual void SetCurEntity(CityEntity entity, bool startScene = false)
        {
        }

        // 添加玩家实体
        public virtual void AddPlayerEntity(CityEntity entity, bool startScene = false)
        {
        }

        // 添加NPC实体
        public virtual void AddNPCEntity(CityEntity entity, bool startScene = false)
        {
        }

        public virtual void AddJumpEntity(CityEntity entity, bool startScene = false)
        {
        }

        public void RefreshCurEntityFashion()
        {
            if (curEntity != null)
            {
                // Reads the fashion ID from the hero model, keyed by this entity's TemplateID,
                // before RefreshFashion applies it.
                curEntity.FashionAvatarID = GameModel.ModelLayer.Instance.heroModel.GetAttrValueInt(curEntity.TemplateID, AttrID.HERO_ATTR_FASHION);
                curEntity.RefreshFashion(false);
                // 切换时装后,重新按Z位置排序
                DrawEntityBackToFrontBefore();
            }
        }

        public void RefreshCurEntityName()
        {
            if (curEntity != null)
            {
                curEntity.Hud.SetName(GameModel.ModelLayer.Instance.playerModel.GetPlayerAttrString(PlayerAttrID.IER_Name));
                string _nameFmt = "";
                string _titleFmt = "";
                int _DesignationID = GameModel.ModelLayer.Instance.playerModel.m_MasterModel.GetMasterDesignationId();
                // The returned bool tells SetDesignation whether a designation exists. The title
                // and name formats arrive through the out parameters.
                bool _hasDesignation = GameModel.ModelLayer.Instance.playerModel.m_MasterModel.GetMasterDesignation(_DesignationID, out _titleFmt, out _nameFmt);
                curEntity.Hud.SetDesignation(_hasDesignation, _titleFmt, _nameFmt);
            }
        }

        public virtual void RemoveCityEntity(long userId)
        {
        }

        public void RemoveEntity(CityEntity entity)
        {
            // Only queues the entity and detaches it at once. It keeps receiving Update calls
            // until DoRemoveEntity runs. Because entityList is not touched here, this can be
            // called inside a foreach over it.
            entityListToRemove.Add(entity);
            entity.DetachFromWorld();
        }

        public virtual void ShowNpc()
        {
        }

        public virtual void HideNpc()
        {

        }

        public virtual void Update()
        {
            // Sorting runs before the entity updates, so the render order uses the positions left
            // by the previous frame.
            DrawEntityBackToFrontBefore();

            foreach (CityEntity entity in entityList)
            {
                entity.Update();

                // 删除位于销毁列表的实体
                if (entity.Destorying)
                {
                    RemoveEntity(entity);
                }
            }

            // 在Update结束时统一删除
            DoRemoveEntity();

            // 遍历 场景实体预加载列表,全部加载完毕时 则可逐渐开启场景 （加速开启首场景）
            CheckSceneStartEntityLoadFinish();

            // Polls a pending self-change every frame until the controlled entity's preload is
            // ready.
            OnSelfChangeBuddyOK();
        }

        public virtual void LateUpdate()
        {
            foreach (CityEntity entity in entityList)
            {
                entity.LateUpdate();
            }
        }
        private void DrawEntityBackToFrontBefore()
        {
            // Sorts a reused copy rather than entityList itself, so the update order of entities
            // is not disturbed.
            m_listTempZSort.Clear();

            m_listTempZSort.AddRange(entityList);

            DrawEntityBackToFront();
        }

        // 从列表移除
        public void DoRemoveEntity()
        {
            for (int i = 0; i < entityListToRemove.Count; i++)
            {
                CityEntity entity = entityListToRemove[i];
                // The hook runs while the entity still has its components, and RemoveAllComp runs
                // afterwards. An entity queued twice goes through both steps twice; the second
                // List.Remove finds nothing and returns false.
                OnRemoveEntity(entity);
                entity.RemoveAllComp();

                if (curEntity == entity)
                {
                    curEntity = null;
                    // Clearing the flag here keeps OnSelfChangeBuddyOK from dereferencing
                    // curEntity after it has become null.
                    bInSelfChange = false;
                }

                entityList.Remove(entity);
            }

            entityListToRemove.Clear();
        }

        // 删除实体后执行
        public virtual void OnRemoveEntity(CityEntity entity)
        {
        }

        // 在Update循环内.其他调用循环不需要开启此方法
        // 场景启动时需要加载的模型加载完毕
        private void CheckSceneStartEntityLoadFinish()
        {
            if (CheckEntityLoadFinish)
            {
                // 记录已加载完毕的实体，然后从wait list里面移除
                for (int i = entityPreLoadList.Count - 1; i >= 0; i--)
                {
                    // An entry leaves the list when it is null, has no Preload, or its Preload
                    // reports PreLoadOK. Walking backwards keeps the lower indexes valid after
                    // each removal.
                    if (entityPreLoadList[i] != null && entityPreLoadList[i].Preload != null &&
                        !entityPreLoadList[i].Preload.PreLoadOK())
                    {
                        continue;
                    }

                    entityPreLoadList.Remove(entityPreLoadList[i]);
                }

                // If the list is already empty when the flag is set, the finish fires on the very
                // next Update.
                if (entityPreLoadList.Count == 0)
                {
                    CheckEntityLoadFinish = false;
                    // 所有实体都需要加载完毕 显示完成后调用自身的回调动作
                    OnSceneEntityFinish();
                }
            }
        }

        public CityEntity GetEntityByUserId(long useId)
        {
            // Returns the first entity whose PlayerGUID matches, or null. This is the same lookup
            // as GetCityEntityByPlayerID.
            foreach (CityEntity entity in entityList)
            {
                if (entity.PlayerGUID == useId)
                    return entity;
            }

            return null;
        }

        // 清除所有实体
        public virtual void ClearAllEntity()
        {
            // RemoveEntity does not shrink entityList, so this index loop reaches every entity
            // before DoRemoveEntity empties the list.
            for (int i = 0; i < entityList.Count; i++)
            {
                CityEntity entity = entityList[i];
                RemoveEntity(entity);
            }

            DoRemoveEntity();
        }

        public List<CityEntity> GetAllEntity()
        {
            // Returns the live list, not a copy. It still contains queued entities until
            // DoRemoveEntity runs.
            return entityList;
        }

        public virtual void OnSceneEntityFinish()
        {
            // 场景启动时将镜头指向自己
            ResetCityCamera();

            // The callback runs after the camera reset and before bSceneEntityOK is set.
            if (OnLoadFinished != null)
            {
                OnLoadFinished();
            }

            // CityEntity加载完毕
            city.bSceneEntityOK = true;
        }

        // 复位相机到自身模型处
        public virtual void ResetCityCamera()
        {
            // Leaves the camera alone when there is no controlled entity. Otherwise it sets both
            // the follow target and its position, converted with ToLVector3.
            if (curEntity != null)
            {
                ((CCameraManager)CameraManager.Instance).SetCameraTarget(curEntity.Transform.MainObj);
                ((CCameraManager)CameraManager.Instance).SetTargetPos(curEntity.Transform.MainObj.transform.position.ToLVector3());
            }
        }

        /// <summary>
        /// Set by SetSelfChangeFlag. It is cleared when the controlled entity's preload is ready or
        /// when that entity is removed.
        /// </summary>
        bool bInSelfChange = false;
        public void SetSelfChangeFlag()
        {
            bInSelfChange = true;
        }
        public void OnSelfChangeBuddyOK()
        {
            if (bInSelfChange)
            {
                // The entity is re-enabled and the camera recentred only once the preload is
                // ready. Until then this check repeats every Update.
                if (curEntity.Preload.PreLoadOK())
                {
                    bInSelfChange = false;
                    curEntity.SetEnable(true);
                    ResetCityCamera();
                }
            }
        }
        public virtual void Destory()
        {
            // Removes the entities first, then unregisters the three listeners added in the
            // constructor.
            ClearAllEntity();

            Global.Messenger.RemoveListener(WndMsgID.WND_MSG_WORLD_CHANGE_FASHION, RefreshCurEntityFashion);
            Global.Messenger.RemoveListener(WndMsgID.WND_MSG_WORLD_CHANGE_NAME, RefreshCurEntityName);
            Global.Messenger.RemoveListener(WndMsgID.WND_MSG_CITY_RESET_CAMERA, ResetCityCamera);
        }

        private long userConst = 1001L;

        int SortPlayerDistanceList(CityEntity target0, CityEntity target1)
        {
            // Orders entities by ascending Manhattan distance from curEntity in the x-z plane.
            // With curEntity at (0,0), an entity at (3,-4) scores 7 and one at (5,1) scores 6, so
            // the second one sorts first.
            long targetDistance0 = Math.Abs(target0.Transform.Pos.x - curEntity.Transform.Pos.x) + Math.Abs(target0.Transform.Pos.z - curEntity.Transform.Pos.z);
            long targetDistance1 = Math.Abs(target1.Transform.Pos.x - curEntity.Transform.Pos.x) + Math.Abs(target1.Transform.Pos.z - curEntity.Transform.Pos.z);

            if (targetDistance0 > targetDistance1)
            {
                return 1;
            }
            else if (targetDistance0 < targetDistance1)
            {
                return -1;
            }

            return 0;
        }
        int SortPlayerDistanceList(CityPlayerData target0, CityPlayerData target1)
        {
            // Same ordering, but it measures each player's bornPos against curEntity's current
            // position.
            long targetDistance0 = Math.Abs(target0.bornPos.x - curEntity.Transform.Pos.x) + Math.Abs(target0.bornPos.z - curEntity.Transform.Pos.z);
            long targetDistance1 = Math.Abs(target1.bornPos.x - curEntity.Transform.Pos.x) + Math.Abs(target1.bornPos.z - curEntity.Transform.Pos.z);

            if (targetDistance0 > targetDistance1)
            {
                return 1;
            }
            else if (targetDistance0 < targetDistance1)
            {
                return -1;
            }

            return 0;
        }

        protected void DrawEntityBackToFront()
        {

            // With zero or one entity there is nothing to order, and the render queues stay
            // unchanged.
            if (m_listTempZSort.Count <= 1)
                return;

            // 按z 从前往后渲染
            m_listTempZSort.Sort(CSZSort);
            // Entities at z 5, -3 and 10 sort to -3, 5, 10 and receive queues 2, 4 and 6.
            int Index = 0;
            for (int i = 0; i < m_listTempZSort.Count; i++)
            {
                CityEntity tEntity = m_listTempZSort[i];

                // Null entries and entries without a Transform are skipped and do not use up an
                // index.
                if (tEntity == null)
                    continue;

                if (tEntity.Transform == null)
                    continue;

                Index += 2;
                tEntity.Transform.SetZRenderQ(Index);

            }
        }

        private int CSZSort(CityEntity a, CityEntity b)
        {
            // Sorts by ascending z. A null on either side compares as equal.
            if (a == null || b == null)
                return 0;

            return a.Transform.Pos.z.CompareTo(b.Transform.Pos.z);
        }

        // 玩家进入城市会触发指引事件
        public void SendEnterTownTrigger()
        {
            PerformTriggerParam param = new PerformTriggerParam();
            param.type = PerformTriggerType.PT_EnterTown;
            // The trigger carries a single parameter, the current scene ID.
            param.paramList = new object[1];
            param.paramList[0] = city.CurScene.SceneID;
            Global.Messenger.Broadcast<PerformTriggerParam>(WndMsgID.WND_MSG_PERFORM_TRIGGER, param);
        }

        public CityEntity GetCityEntityByPlayerID(long playerGuid)
        {
            CityEntity entity = null;
            foreach (CityEntity _entity in entityList)
            {
                if (_entity.PlayerGUID == playerGuid)
                {
                    entity = _entity;
                    break;
                }
            }
            return entity;
        }

        //获取场景中玩家
        public CityEntity GetCityEntityByUid(int uid)
        {
            CityEntity entity = null;
            // Checks the controlled entity first, then returns the first UId match in the list, or
            // null.
            if (uid == curEntity.UId)
            {
                entity = curEntity;
            }
            else
            {
                foreach (CityEntity _entity in entityList)
                {
                    if (_entity.UId == uid)
                    {
                        entity = _entity;
                        break;
                    }
                }
            }
            return entity;
        }

        public CityEntity GetNpcCityEntityByUid(int uid)
        {
            CityEntity entity = null;
            foreach (CityEntity _entity in entityList)
            {
                // Matches only entities that both have the UId and are NPCs.
                if (_entity.UId == uid && _entity.IsNpc)
                {
                    entity = _entity;
                    break;
                }
            }
            return entity;
        }

        public CityEntity GetJumppointCityEntityByUid(int uid)
        {
            CityEntity entity = null;
            foreach (CityEntity _entity in entityList)
            {
                // Matches only entities that both have the UId and are jump points.
                if (_entity.UId == uid && _entity.IsJumpPoint)
                {
                    entity = _entity;
                    break;
                }
            }
            return entity;
        }
    }
}
