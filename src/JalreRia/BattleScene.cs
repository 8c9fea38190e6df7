using BattleLogic;
using GameData;
using Global;
using protocol;
using Tableload;
using UnityEngine;
using System.Collections.Generic;
using GameModel;

namespace JalreRia
{
    public class BattleScene : Scene
    {
        protected Dictionary<int, List<int>> m_dictAllNeedKill = new Dictionary<int, List<int>>();
        public MatchModuleModel matchData
        {
            get
            {
                return ModelLayer.Instance.matchModuleModel;
            }
        }
        protected Queue<sToBeAddBatchData> m_queAddBatchData = new Queue<sToBeAddBatchData>();
        protected List<IDAndIndex> m_listNeedKill = null;
        //trigger
        protected List<sPosTrigger> m_listPosTri = null;
        protected List<sNorTrigger> m_listNorTri = null;
        protected List<sRemainTrigger> m_listRemainTri = null;
        protected List<sKillTrigger> m_listKillTri = null;
        protected List<sTimeTrigger> m_listTimeTri = null;
        protected List<sDoorTrigger> m_listDoorTri = null;
        protected PvmModel m_pvmModel;//pvm 个人数据
        private SceneCamera cameraComp;
        protected List<BatchTrigger> m_ToDeleteTri = null;//trigger batch remove
        protected List<int> m_TobeDeleteEntity = null;//待删除的怪物
        protected const int nNumDropX = 3;//怪物掉落点
        protected const int nNumDropY = 3;
        protected List<int> m_listExistBatch = null;
        protected EntityBase entity = null;

        protected List<Vector2_My> DeleteList = new List<Vector2_My>();

        protected bool m_bIsLateStartStageCute = false;//过连推图推迟一段时间写一次位置和创怪
        protected float m_fLateStartStageCuteTime = 2;//过连推图推迟时间
        protected TimeCounter m_timeCheck;
        public BattleScene(Copy stage)
            : base(stage)
        {
            m_listNeedKill = new List<IDAndIndex>();
            m_listPosTri = new List<sPosTrigger>();
            m_listNorTri = new List<sNorTrigger>();
            m_listRemainTri = new List<sRemainTrigger>();
            m_listKillTri = new List<sKillTrigger>();
            m_listTimeTri = new List<sTimeTrigger>();
            m_listDoorTri = new List<sDoorTrigger>();
            m_ToDeleteTri = new List<BatchTrigger>();
            m_TobeDeleteEntity = new List<int>();
            m_listExistBatch = new List<int>();
            m_pvmModel = ModelLayer.Instance.pvmModel;
            m_fLateStartStageCuteTime = DataLayer.Instance.gameConfigData.m_fPushMapLateTime;
            m_timeCheck = new TimeCounter(m_fLateStartStageCuteTime);
#if !LOGIC_SERVER
            m_dictBatchNode = new Dictionary<int, Transform>();
#endif
        }

        private void ClearAllInfo()
        {
            m_listNeedKill.Clear();
            m_listPosTri.Clear();
            m_listNorTri.Clear();
            m_listRemainTri.Clear();
            m_listKillTri.Clear();
            m_listTimeTri.Clear();
            m_listDoorTri.Clear();
            m_ToDeleteTri.Clear();
            ClearDictAllNeedKill();
        }

        /// <summary>
        /// 清理要杀的怪物（打断界面时候使用）
        /// </summary>
        private void ClearDictAllNeedKill()
        {
            int maxKey = 0;
            foreach (int index in m_dictAllNeedKill.Keys)
            {
                if (index >= maxKey)
                    maxKey = index;
            }
            m_dictAllNeedKill.Clear();
            if (maxKey > 0) Global.Messenger.Broadcast<int>(DgMsgID.STAGE_ALLNEEDKILL_KILLED, maxKey);
        }

        public override void CreateFinished()
        {
            base.CreateFinished();
        }
        public override void LoadAllFinished()
        {
            base.LoadAllFinished();
        }

        public override bool Create()
        {
            base.Create();
            this.entity = WorldManager.Instance().GetCurHero();
            if (!m_bCreated)
            {
                RegisterMsg(32, OnMonsterCleared);
                RegisterMsg<EntityBase>(25, OnMonsterKilled);
                RegisterMsg<object[]>(45, OnReqMonsKilled);
                RegisterMsg<object[]>(23, OnPitKilled);
                RegisterMsg<object[]>(24, OnBrokenKilled);
                RegisterMsg<EntityBase>(44, OnSummonMonsKilled);
                RegisterMsg(68, OnChangeHero);
                RegisterMsg<object[]>(277, OnAddNeedKill);
                RegisterMsg<int, int>(21, OnEnterDoor);

                AddObject();
                CheckTrigger();
            }

            m_bCreated = true;
            return true;
        }

        public void OnAddNeedKill(object[] objArry)
        {
            AddNeedKillList((long)objArry[0], (int)objArry[1]);
        }

        /// <summary>
        /// 切换英雄
        /// </summary>
        public void OnChangeHero()
        {
            this.entity = WorldManager.Instance().GetCurHero();
        }

        public override void AddObject()
        {
            base.AddObject();
        }


        public override void InitComponent()
        {
            base.InitComponent();
            cameraComp = AddComponent<SceneCamera>();
            AddDynamicSceneComp();
            AddComponent<SceneStateCtrl>();
            AddComponent<SceneAnimation>();
        }

        public override void RemoveComponentToDel()
        {
            base.RemoveComponentToDel();
            RemoveComponent<SceneCamera>();
            cameraComp = null;
            RemoveComponent<SceneStateCtrl>();
            BaseDynamicBg bdBg = GetComponent<BaseDynamicBg>();

            if(bdBg != null)
            {
                RemoveComponent<BaseDynamicBg>();
            }
        }
        //Scene动态背景
        public void AddDynamicSceneComp()
        {
            DyBg_Data bgData = m_configData.GetDynamicData(m_nSceneID);
            if (bgData != null)
            {
                AddComponent<BaseDynamicBg>(bgData);
            }
        }
        public static bool isLeaveBattleUIPause = false;
        public override void Update()
        {
            base.Update();
            /*
             * 检查trigger 状态
             */
            CheckPosTri();
            CheckTimeTri();
            if (m_bIsPartOk && !WorldManager.Instance().GetLayer<StageLayer>()._bIsInScenario)
            {
                StartStageCute();
                m_bIsPartOk = false;
            }

            if (m_bIsLateStartStageCute)
            {
                if (m_timeCheck != null)
                {
                    bool bFinish = m_timeCheck.Update();
                    if (bFinish)
                    {
                        m_timeCheck.Reset(m_fLateStartStageCuteTime);
                        LateStartStageCute();
                        m_bIsLateStartStageCute = false;
                    }
                }
            }
            if (m_bIsLateStartStageCute)
            {
                if (CheckPushMapPos())
                {
                    LateStartStageCute();
                    m_bIsLateStartStageCute = false;
                }
            }
            CheckPreAddData();
        }
        private bool CheckPushMapPos()
        {
            if (entity == null)
                return false;
            if (m_curPartInfo == null)
                return false;
            if (m_curPartInfo.vecPushMapGap == LVector2.zero)
                return false;
            float curX = entity.GetPos().x;
            if (curX > m_curPartInfo.vecPushMapGap.x && curX < m_curPartInfo.vecPushMapGap.y)
            {
                return true;
            }
            return false;
        }


        #region chec trigger
        protected void CheckPosTri()
        {
            int nCount = m_listPosTri.Count;
            for (int i = 0; i < nCount; i++)
            {
                if (m_listPosTri[i].IsTrigger(m_listExistBatch, entity.GetPos().x))
                {
                    ReqCopyEntity(m_nSceneID, m_nCurPartID, m_listPosTri[i].GetBatch());
                    m_listPosTri.Remove(m_listPosTri[i]);
                    break;
                }
            }
        }
        protected void CheckTimeTri()
        {
            int nCount = m_listTimeTri.Count;
            for (int i = 0; i < nCount; i++)
            {
                if (m_listTimeTri[i].IsTrigger(m_listExistBatch))
                {
                    ReqCopyEntity(m_nSceneID, m_nCurPartID, m_listTimeTri[i].GetBatch());
                    if (m_listTimeTri[i].IsRemove())
                    {
                        m_listTimeTri.Remove(m_listTimeTri[i]);
                    }
                    break;
                }
                else
                {
                    if (m_listTimeTri[i].IsRemove())
                    {
                        m_listTimeTri.Remove(m_listTimeTri[i]);
                        nCount--;
                        i--;
                    }
                }
            }
        }
        protected void CheckNorTri()
        {
            int nCount = m_listNorTri.Count;
            for (int i = 0; i < nCount; i++)
            {
                if (m_listNorTri[i].IsTrigger(m_listExistBatch))
                {
                    ReqCopyEntity(m_nSceneID, m_nCurPartID, m_listNorTri[i].GetBatch());
                    m_listNorTri.Remove(m_listNorTri[i]);
                    break;
                }
            }
        }
        protected void CheckKillTri(int nKillID)
        {
            for (int i = 0; i < m_listKillTri.Count; i++)
            {
                if (m_listKillTri[i].IsTrigger(m_listExistBatch, nKillID))
                {
                    ReqCopyEntity(m_nSceneID, m_nCurPartID, m_listKillTri[i].GetBatch());
                    m_listKillTri.Remove(m_listKillTri[i]);
                    i--;
                }
            }
        }
        protected void CheckDoorTri(int nStageID, int nDoorID)
        {
            for (int i = 0; i < m_listDoorTri.Count; i++)
            {
                if (m_listDoorTri[i].IsTrigger(m_listExistBatch, nStageID, nDoorID))
                {
                    ReqCopyEntity(m_nSceneID, m_nCurPartID, m_listDoorTri[i].GetBatch());
                    m_listDoorTri.Remove(m_listDoorTri[i]);
                    i--;
                }
            }
        }
        protected void CheckRemainTri(int nRemain)
        {
            for (int i = 0; i < m_listRemainTri.Count; i++)
            {
                if (m_listRemainTri[i].IsTrigger(m_listExistBatch, nRemain))
                {
                    ReqCopyEntity(m_nSceneID, m_nCurPartID, m_listRemainTri[i].GetBatch());
                    m_listRemainTri.Remove(m_listRemainTri[i]);
                    i--;
                }
            }
        }
        protected bool CheckPvmDiff(int nMinDiff, int nMaxDiff)
        {
            int nPvmLevel = this.m_pvmModel.level;
            return nPvmLevel >= nMinDiff && nPvmLevel <= nMaxDiff;
        }
        protected override void CheckTrigger()
        {
            PartInfo info = m_configData.GetPartInfo(m_nSceneID, m_nCurPartID);
            if (info != null)
            {
                foreach (var partItem in info.dictStageBatch)
                {
                    List<int> listNeedKill = new List<int>();
                    if (partItem.Value.bNeedKill)
                    {
                        foreach (KeyValuePair<int, ObjInfo> pair in partItem.Value.dictEntityInfo)
                        {
                            if (!CheckPvmDiff(pair.Value.nMinDiff, pair.Value.nMaxDiff))//设计要求pvm难度区分
                                continue;
                            if (pair.Value.bNeedKilled)
                            {
                                listNeedKill.Add(pair.Key);
                                //添加
                                IDAndIndex addItem;
                                addItem.nID = pair.Key;
                                addItem.nIndex = partItem.Key;
                                m_listNeedKill.Add(addItem);
                            }
                        }
                    }

                    if (!m_dictAllNeedKill.ContainsKey(partItem.Key) && listNeedKill.Count > 0)
                    {
                        m_dictAllNeedKill.Add(partItem.Key, listNeedKill);
                    }

                    if (partItem.Key == 1)
                    {
                        if (partItem.Value.paramBat.trigType == BatTriType.TRI_NULL)
                        {
                            // No server makes a part's first batch here: it waits for no other.
                            sNorTrigger norTri = new sNorTrigger();
                            norTri.nBatchIndex = partItem.Key;
                            m_listNorTri.Add(norTri);
                        }
                        else if (partItem.Value.paramBat.trigType == BatTriType.TRI_POS)
                        {
                            sPosTrigger posTri = new sPosTrigger();
                            posTri.vecGap = LSDataHelper.LSVector22U3DVector(partItem.Value.paramBat.vecGap).ToVector3();
                            posTri.nPreBatIndex = partItem.Value.paramBat.nPreIndex;
                            posTri.nBatchIndex = partItem.Key;
                            m_listPosTri.Add(posTri);
                        }
                    }
                    else
                    {
                        if (partItem.Value.paramBat.trigType == BatTriType.TRI_NULL)
                        {
                            sNorTrigger norTri = new sNorTrigger();
                            norTri.nBatchIndex = partItem.Key;
                            norTri.nPreBatIndex = partItem.Value.paramBat.nPreIndex;
                            m_listNorTri.Add(norTri);
                        }
                        else if (partItem.Value.paramBat.trigType == BatTriType.TRI_POS)
                        {
                            sPosTrigger posTri = new sPosTrigger();
                            posTri.vecGap = LSDataHelper.LSVector22U3DVector(partItem.Value.paramBat.vecGap).ToVector3();
                            posTri.nBatchIndex = partItem.Key;
                            posTri.nPreBatIndex = partItem.Value.paramBat.nPreIndex;
                            m_listPosTri.Add(posTri);
                        }
                        else if (partItem.Value.paramBat.trigType == BatTriType.TRI_REMAIN)
                        {
                            sRemainTrigger remainTri = new sRemainTrigger();
                            remainTri.nBatchIndex = partItem.Key;
                            remainTri.nPreBatIndex = partItem.Value.paramBat.nPreIndex;
                            remainTri.nRemainCount = partItem.Value.paramBat.nRemainCount;
                            m_listRemainTri.Add(remainTri);
                        }
                        else if (partItem.Value.paramBat.trigType == BatTriType.TRI_KILL)
                        {
                            sKillTrigger killTri = new sKillTrigger();
                            killTri.nBatchIndex = partItem.Key;
                            killTri.nKillPID = partItem.Value.paramBat.nKillPID;
                            killTri.nPreBatIndex = partItem.Value.paramBat.nPreIndex;
                            m_listKillTri.Add(killTri);
                        }
                        else if (partItem.Value.paramBat.trigType == BatTriType.TRI_TIME)
                        {
                            sTimeTrigger timeTri = new sTimeTrigger();
                            timeTri.nBatchIndex = partItem.Key;
                            timeTri.nPreBatIndex = partItem.Value.paramBat.nPreIndex;
                            timeTri.nCount = partItem.Value.paramBat.nTimeCount;
                            timeTri.fTimeGap = partItem.Value.paramBat.nTimeGap;
                            m_listTimeTri.Add(timeTri);
                        }
                        else if (partItem.Value.paramBat.trigType == BatTriType.TRI_DOOR)
                        {
                            sDoorTrigger doorTrigger = new sDoorTrigger();
                            doorTrigger.nBatchIndex = partItem.Key;
                            doorTrigger.nPreBatIndex = partItem.Value.paramBat.nPreIndex;
                            doorTrigger.nStageId = partItem.Value.paramBat.nStageID;
                            doorTrigger.nDoorId = partItem.Value.paramBat.nDoorID;
                            m_listDoorTri.Add(doorTrigger);
                        }
                    }
                }
            }
            if (m_bFirstPartBatch)
            {
                CheckNorTri();
                m_bFirstPartBatch = false;
            }
            CheckStageFinished();
        }

        protected bool CheckStageFinished()
        {
            if (m_dictAllNeedKill.Count == 0)
            {
                ReqChangePart();
                return true;
            }
            else
                return false;
        }
        protected override void ReqChangePartEnd()
        {
        }
        /// <summary>
        /// 通过id查找列表中是否存在
        /// </summary>
        /// <param name="nID"></param>
        /// <returns></returns>
        public bool IsMonsterInNeedKillList(int nID)
        {
            int nCount = m_listNeedKill.Count;
            for (int i = 0; i < nCount; i++)
            {
                if (m_listNeedKill[i].nID == nID)
                    return true;
            }
            return false;
        }
        private bool RemoveNeedKillList(int pid)
        {
            bool bRemoved = false;
            int nCount = m_listNeedKill.Count;
            for (int i = 0; i < nCount; i++)
            {
                if (m_listNeedKill[i].nID == pid)
                {
                    bRemoved = true;
                    ReMoveToAllNeedKill(m_listNeedKill[i].nIndex, pid);
                    m_listNeedKill.Remove(m_listNeedKill[i]);
                    break;
                }
            }
            return bRemoved;
        }
        /// <summary>
        /// 默认的检查要杀的怪物是否杀完（如果杀完并且没有下一个batch满足条件则通知服务端杀完了）
        /// </summary>
        /// <param name="nID"></param>
        protected bool CheckStageFinished(int nID)
        {
            //remove from need kill list
            bool removed = RemoveNeedKillList(nID);

            if (!removed)
            {
                return false;
            }

            //check is kill OK 
            if (CheckStageFinished())
            {
                Global.Messenger.Broadcast<long>(DgMsgID.STAGE_MONSTER_DEAD, nID);
                return true;
            }
            else
                return false;
        }

        public void AddNeedKillList(long nPID, int nIndex = -1)
        {
            IDAndIndex addItem;
            addItem.nID = (int)nPID;
            addItem.nIndex = nIndex;
            m_listNeedKill.Add(addItem);

            if (m_dictAllNeedKill.ContainsKey(nIndex))
            {
                if (m_dictAllNeedKill[nIndex] == null)
                {
                    m_dictAllNeedKill[nIndex] = new List<int>();
                }
                m_dictAllNeedKill[nIndex].Add(addItem.nID);
            }
            else
            {
                var nIDList = new List<int>();
                m_dictAllNeedKill.Add(nIndex, nIDList);
                m_dictAllNeedKill[nIndex].Add(addItem.nID);
            }
        }
        #endregion
        /// <summary>
        /// 英雄过场景
        /// </summary>
        /// <param name="bRight"></param>
        /// <param name="fDeltaX"></param>
        public override void OnHeroPushMap(bool bRight, float fDeltaX)
        {
            EntityBase entity = WorldManager.Instance().GetCurHero();
            if(!entity.IsAlive())
                return;
            entity.stateMain.GotoSubState(2);
            Vector3 vecMyPos = entity.GetPos();
            if (bRight)
            {
                if (fDeltaX <= vecMyPos.x)
                {
                    vecMyPos.x = m_curPartInfo.nWalkBoundLeft - 0.5f;
                    entity.TryFindPathToPoint(vecMyPos);
                }
            }
            else
            {
                if (fDeltaX >= vecMyPos.x)
                {
                    vecMyPos.x = m_curPartInfo.nWalkBoundRight + 0.5f;
                    entity.TryFindPathToPoint(vecMyPos);
                }
            }
        }


        private void ResetStageInfo(bool bNeedPushMap)
        {
            //get cur info
            m_curPartInfo = m_configData.GetPartInfo(m_nSceneID, m_nCurPartID);
            if (m_curPartInfo == null)
            {
                LSLog.LogError(string.Format("找不到过场数据 SceneID：{0}PartID:{1}", m_nSceneID, m_nCurPartID));
                return;
            }
            //临时修改
            float oldLeftX = m_curPartInfo.nWalkBoundLeft;
            m_bFirstPartBatch = true;

            //set cameraoffset
            LSSingleton<CameraManager>.Instance.SetCameraBoundOffset(m_curPartInfo.nCameraLeftOffset, m_curPartInfo.nCameraRightOffset);
            // camera bound
            LSSingleton<CameraManager>.Instance.CalculateCameraBound(m_curPartInfo, WorldManager.Instance().CurLSGame != null ? WorldManager.Instance().CurLSGame.seedType : CopyAndSceneType.None);
            //补动态地图副本数据
            WorldManager.Instance().pickManager.SetBoundMode(oldLeftX, m_curPartInfo.nWalkBoundRight, true);

            LSSingleton<CameraManager>.Instance.SetBoundMode(m_curPartInfo.nCameraBoundLeft, m_curPartInfo.nCameraBoundRight, bNeedPushMap);
        }

        /// <summary>
        /// 真正启动过连推图
        /// </summary>
        private void LateStartStageCute()
        {
            if(WorldManager.Instance().IsTeam)
                OnPushMapBegin();
            ResetStageInfo(false);
            GetEntityManager().OnCheckEntityWhileSwitchPart(m_nCurPartID);
            // StageObj numbers a part's batches from 1 again: the new part has made none yet.
            m_listExistBatch.Clear();
            OnStageCuteOK();
        }
        /// <summary>
        /// 判断当前Part是否为最后一个
        /// </summary>
        private bool IsCurStageLastPart()
        {
            if (!m_PartDict.ContainsKey(m_nCurPartID + 1))
                return true;

            return false;
        }


        /// <summary>
        /// 连推图
        /// </summary>
        public void StartStageCute()
        {
            m_nCurPartID++;
            if (m_PartDict.ContainsKey(m_nCurPartID))
            {
                //单机模式直接启动连推图
                if (WorldManager.Instance().IsTeam)
                {
                    //延迟启动
                    m_bIsLateStartStageCute = true;
                }
                else
                {
                    LateStartStageCute();
                }

                ShowGoGoEffect();
            }
            else
            {
                ThrowMsg_Up(592);
                SetCurStageOk(true);
                m_nCurPartID--;
            }
        }

        private void ShowGoGoEffect()
        {
            bool bstageByRight = false;
            if (m_curPartInfo != null)
            {
                float oldLeftX = m_curPartInfo.nWalkBoundLeft;
                PartInfo partInfo = m_configData.GetPartInfo(m_nSceneID, m_nCurPartID);
                if (partInfo == null)
                {
                    LSLog.LogError(string.Format("找不到过场数据 SceneID：{0}PartID:{1}", m_nSceneID, m_nCurPartID));
                    return;
                }
                float newLeftX = partInfo.nWalkBoundLeft;
                if (newLeftX > oldLeftX)
                {
                    bstageByRight = false;
                    m_curPartInfo.vecPushMapGap.x = m_curPartInfo.nWalkBoundLeft - 2;
                    m_curPartInfo.vecPushMapGap.y = m_curPartInfo.nWalkBoundLeft;
                }
                else
                {
                    bstageByRight = true;
                    m_curPartInfo.vecPushMapGap.x = m_curPartInfo.nWalkBoundRight;
                    m_curPartInfo.vecPushMapGap.y = m_curPartInfo.nWalkBoundRight + 2;
                }
            }
            
        }
        /// <summary>
        /// remove the index
        /// </summary>
        /// <param name="nID"></param>
        private void ReMoveToAllNeedKill(int nIndex, int nID)
        {
            if (m_dictAllNeedKill.ContainsKey(nIndex))
            {
                if (m_dictAllNeedKill[nIndex].Contains(nID))
                {
                    m_dictAllNeedKill[nIndex].Remove(nID);
                }
                if (m_dictAllNeedKill[nIndex].Count == 0)
                {
                    m_dictAllNeedKill.Remove(nIndex);
                    Global.Messenger.Broadcast<int>(DgMsgID.STAGE_ALLNEEDKILL_KILLED, nIndex);
                }
            }
        }
        #region event
        /// <summary>
        /// event 需要杀的怪物Clear
        /// </summary>
        public void OnMonsterCleared()
        {
            CheckNorTri();
            SetDoEventReturnFlag(false);
        }

        public void OnEnterDoor(int stageId, int doorId)
        {
            CheckDoorTri(stageId, doorId);
            SetDoEventReturnFlag(false);
        }

        
        /// <summary>
        /// 杀死怪物的事件
        /// </summary>
        /// <param name="nID"></param>
        /// <returns></returns>
        public void ReqKillEntity(object[] obj)
        {
            int nID = (int)obj[0];
            Vector3 vecPos = (Vector3)obj[1];
            BeHitData data = (BeHitData)obj[2];
            bool killself = false;

            ReqKillEntity(nID, vecPos, data, killself);
            SetDoEventReturnFlag(false);
        }

        /// <summary>
        /// 怪物被杀死关卡检查
        /// </summary>
        /// <param name="nMonsterID"></param>
        public void OnMonsterKilled(EntityBase obj)
        {
            EntityBase entity = (EntityBase)obj;

            int nGUID = (int)entity.NetID;

            DoMonsterKilled(nGUID);
            //掉宝箱
            Vector3 vecDropPos = entity.GetPos();


            if (!entity.IsPvmBoss())
            {
                ReqKillEntity(nGUID, vecDropPos, entity.GetBeHitData());
            }
            else
            {
                ProcessBossDead(entity);
            }
        }

        public void DoMonsterKilled(int nGUID)
        {
            //check if stage  finished
            CheckStageFinished(nGUID);
            CheckKillTri(nGUID);

            m_configData.CurMonsterNum--;
            CheckRemainTri(m_configData.CurMonsterNum);
            SetDoEventReturnFlag(false);
        }


        public void DoBrokenOrPitKilled(int nGUID)
        {
            //check if stage  finished
            CheckStageFinished(nGUID);
            CheckKillTri(nGUID);
            SetDoEventReturnFlag(false);
        }

        private void DoBossDead(int nType)
        {
            //清除副本影响其他关卡的信息
            if (nType == 3)
            {
                ClearAllInfo();
            }
            //cur scene all the ohter monster dead
            WorldManager.Instance().GetCurEntityMgr().KillAllMonster_Local();
            Global.Messenger.Broadcast<string>(DgMsgID.UI_FADE_ALLOW_PICKUPWND, "UIPvmController");

            PlaySceneBGM();
        }
        /// <summary>
        /// 它要杀死boss,
        /// 处理终极boss,小boss的死亡, 关卡完成条件判断之类的
        /// </summary>
        public void ProcessBossDead(EntityBase bossMons)
        {
            EntityManager mgr = GetEntityManager();
            if (mgr != null)
            {
                int npcType = (int)bossMons.GetAttrDouble(GameData.AttrID.NPCType);
                if (npcType == 3)
                {
                    //终结boss
                    int count = mgr.GetPvmBossCount() - 1;
                    mgr.SetPvmBossCount(count);
                    if (count <= 0)
                    {
                        DoBossDead(npcType);
                        if (!WorldManager.Instance().IsInScenario())
                            GotoEnemyBreakState(bossMons);
                    }
                }
                else if (npcType == 5)
                {
                    //小boss
                    int count = mgr.GetPvmLittleBossCount() - 1;
                    mgr.SetPvmLittleBossCount(count);
                    if (count <= 0)
                    {
                        DoBossDead(npcType);

                        bool bHasZhongJieShaoBoss = false;
                        StrucCTblStage stage = tablemgr.Instance.g_oTblStage.Get(m_nSceneID);
                        if (stage != null)
                            bHasZhongJieShaoBoss = stage.m_nIsBiSha <= 0 ? false : true;
                        bool isStoryMode = WorldManager.Instance().IsInScenario();
                        int leftboss = mgr.GetPvmBossCount();
                        if ((IsCurStageLastPart() && bHasZhongJieShaoBoss && !isStoryMode && leftboss <= 0))
                        {
                            GotoEnemyBreakState(bossMons);
                        }
                    }
                }
            }
        }
        
        private void GotoEnemyBreakState(EntityBase bossMons)
        {
            if (bossMons == null || bossMons.action == null || bossMons.IsRemote)
                return;
            ((IMsgPipe)WorldManager.Instance().GetLayer<StageLayer>()).ProcessMsg(38, MsgDispatchDir.Down, null, 0);
        }

        public void OnReqMonsKilled(object[] obj)
        {
            int nID = (int)obj[0];
            Vector3 vecPos = (Vector3)obj[1];
            BeHitData data = (BeHitData)obj[2];
            bool killself = false;

            ReqKillEntity(nID, vecPos, data, killself);
        }


        public void OnPitKilled(object[] obj)
        {
            ReqKillEntity(obj);
            DoBrokenOrPitKilled((int)obj[0]);

            SetDoEventReturnFlag(false);
        }

        public void OnBrokenKilled(object[] obj)
        {
            ReqKillEntity(obj);
            DoBrokenOrPitKilled((int)obj[0]);
            SetDoEventReturnFlag(false);
        }

        public void OnSummonMonsKilled(EntityBase entity)
        {
            int nGUID =(int)entity.NetID;
            Vector3 vecPos = entity.GetPos();
            ReqKillEntity(nGUID, vecPos, entity.GetBeHitData());
        }
        /// <summary>
        /// 通过网络id进行判断是否是boss
        /// </summary>
        /// <param name="nPID"></param>
        /// <returns></returns>
        public bool IsPvmBossByPID(int nPID)
        {
            PartInfo info = m_configData.GetPartInfo(m_nSceneID, m_nCurPartID);
            if (info != null)
            {
                int nBuddyConfigID = -1;
                foreach (var item in m_curPartInfo.dictStageBatch.Values)
                {
                    if (item.dictEntityInfo.ContainsKey(nPID))
                    {
                        nBuddyConfigID = item.dictEntityInfo[nPID].nTemplateID;
                        break;
                    }

                }
                if (nBuddyConfigID != -1)
                {
                    StrucCTblBuddy buddy = tablemgr.Instance.g_oTblBuddy.Get(nBuddyConfigID);
                    if (buddy != null)
                    {
                        if (buddy.m_nNPCtype == 3 || buddy.m_nNPCtype == 5)
                        {
                            return true;
                        }
                        else
                            return false;
                    }
                }
            }
            return false;
        }
        /// <summary>
        /// 杀死怪物通知到服务器
        /// </summary>
        /// <param name="nEntityPID"></param>
        private void ReqKillEntity(int nPID, Vector3 vecPos, BeHitData biHitData, bool isKillSelf = false)
        {
            GetEntityManager().RemoveEntity((long)nPID);
        }

        /// <summary>
        /// 掉落物刷新到地图
        /// </summary>
        /// <param name="info"></param>
        public void DoDropByKillMonster(int nPID, Vector3 vecPos,List<DropItem> dropEntity, List<DropItem> dropItem)
        {
            if (dropEntity != null)
            {
                List<DropItem> itemList = dropEntity;
                for (int i = 0; i < itemList.Count; i++)
                {
                    DropItem info = itemList[i];
                    if (info == null)
                        continue;

                    for (int j = 0; j < info.count; j++)
                    {
                        ObjInfo bi = new ObjInfo();
                        bi.nNetID = info.pid;
                        bi.nTemplateID = info.template_id;
                        WorldManager.Instance().GetLayer<StageLayer>().GetCurCopy().AddObjToScene(bi);
                    }
                }
            }
            Vector3 vecRealPos = vecPos;
            bool isBoss = IsPvmBossByPID(nPID);

            if (isBoss && m_curPartInfo.vecBossDropPoint != GlobleDefine.InValid_BossDropPos)//如果boss死亡且配了刷新点
                vecRealPos = m_curPartInfo.vecBossDropPoint.ToVector3();
            else
                vecRealPos = vecPos;

            DoDrop(dropItem, vecRealPos, isBoss);
        }

        /// <summary>
        /// 刷新掉落
        /// </summary>
        /// <param name="dropItem"></param>
        /// <param name="vecPos"></param>
        /// <param name="isBoss"></param>
        public void DoDrop(List<DropItem> dropItem, Vector3 vecPos, bool isBoss)
        {
            if (dropItem != null)
            {
                List<DropItem> itemList = dropItem;
                Vector3 tempPos = vecPos;
                //如果是boss，强制走点计算
                if (isBoss || itemList.Count >= 3)
                {
                    int curheight = 0;
                    int curwidth = 0;
                    WorldManager.Instance().pickManager.PointToIndex(tempPos, out curheight, out curwidth);
                    List<Vector2_My> listPos = new List<Vector2_My>();
                    for (int i = 0; i < itemList.Count; i++)
                    {
                        if (i < GlobleDefine.bossDropPos.Length)
                        {
                            listPos.Clear();

                            Vector2_My gap = GlobleDefine.bossDropPos[i];
                            int nNewX = gap.x + curheight;
                            int nNewY = gap.y + curwidth;
                            for (int x = nNewX + nNumDropX; x > nNewX - nNumDropX; x--)
                            {
                                for (int y = nNewY + nNumDropY; y > nNewY - nNumDropY; y--)
                                {
                                    listPos.Add(new Vector2_My(x, y));
                                }
                            }
                            int randID = UnityEngine.Random.Range(0, listPos.Count);
                            Vector3 vecRand = Vector3.zero;
                            Vector2_My temp = new Vector2_My(-1, -1);
                            if (randID < listPos.Count)
                            {
                                temp = listPos[randID];
                                GroundPickInfo pickinfo = WorldManager.Instance().pickManager.GetPointInfo(temp.x, temp.y);
                                if (pickinfo != null)
                                {
                                    vecRand = pickinfo.vecPos;
                                }
                            }
                            if (vecRand == Vector3.zero)
                            {
                                vecRand = tempPos;
                            }
                            bool canEnter = false;
                            bool canFit = false;
                            WorldManager.Instance().pickManager.TestCanGo(ref tempPos, ref vecRand, out canEnter, out canFit);
                            if (!canEnter || !canFit)
                            {
                                vecRand = new Vector3(tempPos.x, tempPos.y, tempPos.z);
                            }
                            WorldManager.Instance().GetCurEntityMgr().DropItem(vecRand, itemList[i]);
                            
                        }
                    }
                }
                else
                {
                    for (int i = 0; i < itemList.Count; i++)
                    {
                        WorldManager.Instance().GetCurEntityMgr().DropItem(tempPos, itemList[i]);
                    }
                }
                if (itemList.Count >= 3)
                {
                    LVector3 boomPos = tempPos.ToLVector3();
                    AbstractVisual.EffectManager.Instance().ActiveEffect("EFF_boss_diaoluo_01", null, ref boomPos, false, true);
                }
            }
        }
        #endregion
        /// <summary>
        /// 刷新过场下一阶段
        /// </summary>
        public void DoChangePart(int partID)
        {
            if (partID.Equals(m_nCurPartID))
            {
                SetCurPartOk(true);
                Global.Messenger.Broadcast<object, object, DgMsgID>(DgMsgID.STAGE_PART_CHANGED, m_nCurPartID, null, DgMsgID.STAGE_PART_CHANGED);
            }
        }

        /// <summary>
        /// 和服务器交互的过场处理
        /// </summary>
        protected virtual void ReqChangePart()
        {
            DoChangePart(m_nCurPartID);
        }


        public override void OnEntityEnterScene(EntityBase entity)
        {
        }
        public override void EntityFinish()
        {
        }
#if !LOGIC_SERVER
        protected Dictionary<int, Transform> m_dictBatchNode = null;
#endif
        protected void CreateBatchNode(int nBatch)
        {
#if !LOGIC_SERVER
            if (this.matchData != null && m_objScene != null && this.m_dictBatchNode != null)
            {
                if (this.matchData.m_curSubMatchType == MatchSubType.TerritorialWarfare)
                {
                    GameObject obj = new GameObject("BatchNode" + nBatch);
                    Transform trans = obj.transform;
                    trans.SetParent(m_objScene.transform);
                    this.m_dictBatchNode.Add(nBatch, trans);
                }
            }
#endif
        }
        protected virtual void DoPreAddCopyEntiry(int nStageID, int nPartID, int nBatch)
        {
            if (m_listExistBatch.Contains(nBatch))
                return;
            AddExitBatch(nBatch);
            Global.Messenger.Broadcast<int>(DgMsgID.STAGE_PRE_ADD_COPY_ENTIRY, nBatch);
            CreateBatchNode(nBatch);
            int nAllEntityNum = 0;
            PartInfo info = m_configData.GetPartInfo(nStageID, nPartID);
            if (info == null || info.dictStageBatch == null)
            {
                LSLog.LogWarning("the batch dict not exist!");
            }
            else
            {
                if (info.dictStageBatch.ContainsKey(nBatch))
                {
                    ThrowMsg_Down(42, nBatch);
                    StageBatch batchData = info.dictStageBatch[nBatch];
                    foreach (KeyValuePair<int, ObjInfo> pair in batchData.dictEntityInfo)
                    {
                        if (!CheckPvmDiff(pair.Value.nMinDiff, pair.Value.nMaxDiff))
                            continue;
                        m_CopyStage.AddObjToScene(pair.Value);
                        nAllEntityNum++;
                    }
                }
                else
                {
                    LSLog.LogWarning("the batch not exist!");
                }
                CheckRemainTri(m_configData.CurMonsterNum);
            }
        }
        /// <summary>
        /// A triggered batch: no server places this battle's monsters, so the batch is queued and
        /// made on the next update (CheckPreAddData).
        /// </summary>
        protected virtual void ReqCopyEntity(int nStageID, int nPartID, int nBatch)
        {
            sToBeAddBatchData data;
            data.nSceneID = nStageID;
            data.nPartID = nPartID;
            data.nBatch = nBatch;
            m_queAddBatchData.Enqueue(data);
        }
        private void CheckPreAddData()
        {
            if (m_queAddBatchData.Count == 0)
                return;
            sToBeAddBatchData data = m_queAddBatchData.Dequeue();
            DoPreAddCopyEntiry(data);
        }
        private void DoPreAddCopyEntiry(sToBeAddBatchData batchData)
        {
            DoPreAddCopyEntiry(batchData.nSceneID, batchData.nPartID, batchData.nBatch);
        }
        private void LoadTrigger(int nPartID)
        {
            m_nCurPartID = nPartID;
            CheckTrigger();
        }
        private void AddCopyEntity(EntityListInfo list)
        {
            for (int i = 0; i < list.entity_list.Count; i++)
            {
                ObjInfo data = GetReconnectCopyEntity(list.entity_list[i].part, list.entity_list[i].batch, list.entity_list[i].pid);
                if (data != null)
                {
                    data.bRemote = list.entity_list[i].is_remote;
                    var ret = m_CopyStage.AddObjToScene(data);
                    if (ret != null && ret.mEntity != null)
                    {
                        ret.mEntity.m_bNeedBorn_Trigger_Scenario = false;
                    }
                }
            }
        }
        public ObjInfo GetReconnectCopyEntity(int partId, int batchId, int pId)
        {
            ObjInfo objData = null;
            PartInfo info = m_configData.GetPartInfo(m_nSceneID, partId);
            if (info != null)
            {
                StageBatch batch = null;
                info.dictStageBatch.TryGetValue(batchId, out batch);
                if (batch != null)
                {
                    batch.dictEntityInfo.TryGetValue(pId, out objData);
                }
                else
                {
                    LSLog.LogError("NtfReconnectCopyEntity no partinfo batchId:" + batchId);
                }
            }
            else
            {
                LSLog.LogError("NtfReconnectCopyEntity no partinfo Sceneid:" + m_nSceneID + "CurPartID" + partId);
            }
            return objData;
        }
        private void AddExitBatch(int nBatch)
        {
            if (!m_listExistBatch.Contains(nBatch))
                m_listExistBatch.Add(nBatch);
        }


        private void RemoveTri(int batch)
        {
            m_ToDeleteTri.Clear();
            for (int i = 1; i <= batch; i++)
            {
                AddExitBatch(i);
                for (int j = 0; j < m_listPosTri.Count; j++)
                {
                    if (m_listPosTri[j].nBatchIndex == i)
                        m_ToDeleteTri.Add(m_listPosTri[j]);
                }
                RemovePosTri();
                for (int j = 0; j < m_listNorTri.Count; j++)
                {
                    if (m_listNorTri[j].nBatchIndex == i)
                        m_ToDeleteTri.Add(m_listNorTri[j]);
                }
                RemoveNorTri();
                for (int j = 0; j < m_listRemainTri.Count; j++)
                {
                    if (m_listRemainTri[j].nBatchIndex == i)
                        m_ToDeleteTri.Add(m_listRemainTri[j]);
                }
                RemoveRemainTri();
                for (int j = 0; j < m_listKillTri.Count; j++)
                {
                    if (m_listKillTri[j].nBatchIndex == i)
                        m_ToDeleteTri.Add(m_listKillTri[j]);
                }
                RemoveKillTri();
                for (int j = 0; j < m_listTimeTri.Count; j++)
                {
                    if (m_listTimeTri[j].nBatchIndex == i)
                        m_ToDeleteTri.Add(m_listTimeTri[j]);
                }
                RemoveTimeTri();
                for (int j = 0; j < m_listDoorTri.Count; j++)
                {
                    if (m_listDoorTri[j].nBatchIndex == i)
                        m_ToDeleteTri.Add(m_listDoorTri[j]);
                }
                RemoveDoorTri();
            }
        }
        private void RemovePosTri()
        {
            if (m_listPosTri != null)
            {
                for (int i = 0; i < m_ToDeleteTri.Count; i++)
                    m_listPosTri.Remove(m_ToDeleteTri[i] as sPosTrigger);
            }
            m_ToDeleteTri.Clear();
        }
        private void RemoveNorTri()
        {
            if (m_listNorTri != null)
            {
                for (int i = 0; i < m_ToDeleteTri.Count; i++)
                    m_listNorTri.Remove(m_ToDeleteTri[i] as sNorTrigger);
            }
            m_ToDeleteTri.Clear();
        }
        private void RemoveRemainTri()
        {
            if (m_listRemainTri != null)
            {
                for (int i = 0; i < m_ToDeleteTri.Count; i++)
                    m_listRemainTri.Remove(m_ToDeleteTri[i] as sRemainTrigger);
            }
            m_ToDeleteTri.Clear();
        }
        private void RemoveKillTri()
        {
            if (m_listKillTri != null)
            {
                for (int i = 0; i < m_ToDeleteTri.Count; i++)
                    m_listKillTri.Remove(m_ToDeleteTri[i] as sKillTrigger);
            }
            m_ToDeleteTri.Clear();
        }
        private void RemoveTimeTri()
        {
            if (m_listTimeTri != null)
            {
                for (int i = 0; i < m_ToDeleteTri.Count; i++)
                    m_listTimeTri.Remove(m_ToDeleteTri[i] as sTimeTrigger);
            }
            m_ToDeleteTri.Clear();
        }
        private void RemoveDoorTri()
        {
            if (m_listDoorTri != null)
            {
                for (int i = 0; i < m_ToDeleteTri.Count; i++)
                    m_listDoorTri.Remove(m_ToDeleteTri[i] as sDoorTrigger);
            }
            m_ToDeleteTri.Clear();
        }
	}
}
