/*
 * Walks the local player to a task target, which is either a position or an NPC in some town, by
 * chaining jump points from a start town. init or the three-argument constructor parses the target
 * from a type|town|target array. startPath builds the node list with FindPath and asks the player
 * to path to the first node. Progress is driven from outside by OnEntityMovePos, which moves to
 * the next node after each town change, and by the path-end event. Completion or OnStopPathMove
 * clears the list and reports to the callbacks set with setDoPathCompletedCallback and
 * setDoPathFailedCallback.
 */
using Framework;
using GameData;
using System;
using System.Collections.Generic;
using System.Linq;
using Tableload;
namespace JalreRia
{
    public class NavNpcPath
    {
        public delegate void Callback(Int32 taskId);

        /**
        @param taskId 任务id
        @param srcCityId 出发的城镇id
        @param conditionArry 寻路类型|目标城镇id | 目标点或者npcid
        */
        public NavNpcPath()
        {

        }

        /// <summary>
        /// The parameterless constructor followed by init gives the same state as the
        /// three-argument constructor. A failed parse is only logged, and any fields initVar set
        /// before failing are kept.
        /// </summary>
        public void init(Int32 taskId, Int32 srcCityId, String[] conditionArry)
        {
            this.srcCityId = srcCityId;
            task_id_ = taskId;
            if (!initVar(taskId, conditionArry))
            {
                LSLog.LogError("NavNpcPath init error  taskId = " + taskId);
            }
        }

        public NavNpcPath(Int32 taskId, Int32 srcCityId, String[] conditionArry)
        {
            this.srcCityId = srcCityId;
            task_id_ = taskId;
            if (!initVar(taskId, conditionArry))
            {
                LSLog.LogError("NavNpcPath init error  taskId = " + taskId);
            }
        }

        ~NavNpcPath()
        {

        }

        public void onStartPathMove()
        {
        }

        /// <summary>
        /// Does nothing before startPath has set a node or after completion has cleared it.
        /// </summary>
        public void OnEntityMovePos(CityEntity entity)
        {
            if (currNode == null)
                return;
            Int32 currCityId = WorldManager.Instance().m_CityGame.city.CurScene.SceneID;
            currEntity = entity;
            // Completion by proximity: in the destination town, coming within 5 units of the
            // current node's destPos finishes the path just as the path-end event does.
            if (currCityId == destCityId && !firstCompleted)
            {
                Int64 distance = LSVector.Distance(entity.Transform.Pos, currNode.destPos);
                if (distance < 5)
                {
                    Global.Messenger.RemoveListener<Int64, object, object>(DgMsgID.ENTITY_PATH_NAV_END, OnEventPathNavEnd);
                    Global.Messenger.RemoveListener(DgMsgID.PLAYER_STOP_PATHE, OnStopPathMove);
                    Global.Messenger.RemoveListener(DgMsgID.PLAYER_CANCEL_PATH, OnStopPathMove);
                    s_DoPathCompletedCallback_(task_id_);
                    firstCompleted = true;
                    inPathing = false;
                    paths.Clear();
                    currNode = null;
                    Global.Messenger.RemoveListener<CityEntity>(DgMsgID.ENTITY_MOVE_NOTICE, OnEntityMovePos);
                    return;
                }
            }

            // When the player is no longer following a path and is now in the town the current
            // node leads into, that node is done and path finding starts toward the next one.
            // Example: with paths holding the jump to town 2 and then an NPC in town 2, arriving
            // in town 2 removes the first node, and the player paths to the NPC.
            if (!firstCompleted && entity.Behavior.StateMain.GetCurrentChildStateID() != EntityStateType.EST_Path)
            {
                if (currCityId == currNode.cityId)
                {
                    paths.Remove(currNode);
                    if (paths.Count > 0)
                    {
                        currNode = paths.First();
                        WorldManager.Instance().m_CityGame.city.entityManager.curEntity.Behavior.TryFindPath(currNode.destPos);
                    }
                }
            }
        }

        /// <summary>
        /// A running path is stopped first, which reports failure for it. When no nodes are found,
        /// nothing starts and no listeners are added.
        /// </summary>
        public void startPath()
        {
          
            if (inPathing) {
                OnStopPathMove();
            }
            // FindPath appends to the list; the list is empty here after a stop or a completion.
            FindPath(ref paths);
            if (paths.Count > 0)
            {
               PathNode node = paths.First();
                currNode = node;
                Global.Messenger.AddListener<Int64, object, object>(DgMsgID.ENTITY_PATH_NAV_END, OnEventPathNavEnd);
                Global.Messenger.AddListener(DgMsgID.PLAYER_STOP_PATHE, OnStopPathMove);
                Global.Messenger.AddListener(DgMsgID.PLAYER_CANCEL_PATH, OnStopPathMove);
                WorldManager.Instance().m_CityGame.city.entityManager.curEntity.Behavior.TryFindPath(currNode.destPos);
                inPathing = true;
            }
        }
        /// <summary>
        /// Listeners are removed even when no path is running, but the idle state and the failure
        /// callback apply only to a running path.
        /// </summary>
        public void OnStopPathMove()
        {
            Global.Messenger.RemoveListener<Int64, object, object>(DgMsgID.ENTITY_PATH_NAV_END, OnEventPathNavEnd);
            Global.Messenger.RemoveListener(DgMsgID.PLAYER_STOP_PATHE, OnStopPathMove);
            Global.Messenger.RemoveListener(DgMsgID.PLAYER_CANCEL_PATH, OnStopPathMove);
            if (inPathing)
            {
                if (WorldManager.Instance().m_CityGame != null)
                {
                    if (WorldManager.Instance().m_CityGame.city != null)
                    {
                        CityEntity entity = WorldManager.Instance().m_CityGame.city.entityManager.curEntity;
                        entity.Behavior.StateMain.GotoSubState(EntityStateType.EST_Idle);
                    }
                }
                inPathing = false;
                paths.Clear();
                firstCompleted = false;
                if (s_DoPathFailedCallback_ != null)
                {
                    s_DoPathFailedCallback_(task_id_);
                }
            }
        }

        /// <summary>
        /// Its arguments are not inspected, so any path-end event received while the listener is
        /// registered completes the task.
        /// </summary>
        private void OnEventPathNavEnd(Int64 arg, object arg1, object arg2)
        {
            Global.Messenger.RemoveListener<Int64, object, object>(DgMsgID.ENTITY_PATH_NAV_END, OnEventPathNavEnd);
            Global.Messenger.RemoveListener(DgMsgID.PLAYER_STOP_PATHE, OnStopPathMove);
            Global.Messenger.RemoveListener(DgMsgID.PLAYER_CANCEL_PATH, OnStopPathMove);
            s_DoPathCompletedCallback_(task_id_);
            firstCompleted = true;
            inPathing = false;
            paths.Clear();
            currNode = null;
        }

        public void setDoPathCompletedCallback(Callback cb)
        {
            s_DoPathCompletedCallback_ = cb;
        }

        public void setDoPathFailedCallback(Callback cb)
        {
            s_DoPathFailedCallback_ = cb;
        }

        /// <summary>
        /// Each component is scaled by 10000 and truncated. Example: "\"1.5,0,-2\"" becomes (15000,
        /// 0, -20000). Fewer than three parts yields zero, and parts after the third are ignored.
        /// float.Parse throws on text that is not a number.
        /// </summary>
        protected LSVector ParseVec(String strVec, Char splitMark = ',') //x,y,z
        {
            LSVector v = LSVector.Zero;
            strVec = strVec.Replace("\"", "");
            string[] arry = strVec.Split(splitMark);
            if (arry.Length < 3) return v;
            v.x = (Int64)(float.Parse(arry[0]) * 10000);
            v.y = (Int64)(float.Parse(arry[1]) * 10000);
            v.z = (Int64)(float.Parse(arry[2]) * 10000);
            return v;
        }

        /// <summary>
        /// Walks one town hop per call and gives up after maxCount hops. The loop returns in both
        /// branches, so only the first of the town's jump points found in the jump point table is
        /// followed, and of that jump point's destinations only the first is used.
        /// </summary>
        private Boolean doFindCity(Int32 currCityId, Int32 destCityId, ref List<PathNode> pathNodes, Int32 maxCount)
        {
            if (maxCount <= 0)
            {
                //超时退出查找
                return false;
            }
            StrucCTblTown tTown = tablemgr.Instance.g_oTblTown.Get(currCityId);
            if (tTown != null)
            {
                String[] jumpPointsId = tTown.m_strJumpPoint.Split('|'); //jumpid 1|2|3;
                foreach (var jId in jumpPointsId)
                {
                    // Int32.Parse throws a FormatException if an id in the jump point list is not
                    // numeric.
                    Int32 jumpPointId = Int32.Parse(jId);
                    StrucCTblJumpPoint tJumpPoint = tablemgr.Instance.g_oTblJumpPoint.Get(jumpPointId);
                    if (tJumpPoint != null)
                    {
                        //下一个目标城镇
                        String[] destCitys = tJumpPoint.m_strDestinationId.Split(';');
                        Int32 nextCityId = Int32.Parse(destCitys[0]);
                        if (nextCityId == destCityId)  //目标城镇匹配
                        {
                            // Last hop: cityId is the target town, and destPos is the jump point's
                            // position in the current town, where the player walks to change town.
                            PathNode node = new PathNode(); //最终目标城镇
                            node.cityId = nextCityId;
                            node.destPos = ParseVec(tJumpPoint.m_strPosition); //目标点
                            pathNodes.Add(node);
                            return true;
                        }

                        // Intermediate hop: like the last hop, but it also stores the spawn range
                        // given as two vectors separated by '|'.
                        PathNode midNode = new PathNode(); //中间节点
                        midNode.cityId = nextCityId;
                        midNode.destPos = ParseVec(tJumpPoint.m_strPosition); //目标点
                        string strBornPos = tJumpPoint.m_strBornPos.Replace("\"", "");
                        string[] vecminmax = strBornPos.Split('|');
                        midNode.minBornPos = ParseVec(vecminmax[0]);
                        midNode.maxBornPos = ParseVec(vecminmax[1]);
                        pathNodes.Add(midNode);
                        return doFindCity(nextCityId, this.destCityId, ref pathNodes, maxCount - 1);
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// When the source and destination towns match, no hops are added. The limit of 50 caps the
        /// number of town hops. Types other than CityPos and NPC add no final node.
        /// </summary>
        public Boolean FindPath(ref List<PathNode> paths)
        {
            if (destCityId != srcCityId)
            {
                if (!doFindCity(srcCityId, destCityId, ref paths, 50))
                {
                    LSLog.LogError("findPath error");
                    return false;
                }
            }
            if (this.type == (Int32)eNavType.CityPos)
            {
                PathNode node = new PathNode();
                node.cityId = destCityId;
                node.destPos = this.destPos;
                paths.Add(node);
            }else if (this.type == (Int32)eNavType.NPC)
            {
                // The NPC's position comes from the town NPC table entry for npcId.
                StrucCTblTownNpc tNPc = tablemgr.Instance.g_oTblTownNpc.Get(this.npcId);
                PathNode node = new PathNode();
                node.cityId = destCityId;
                node.destPos = ParseVec(tNPc.m_strPosition);
                paths.Add(node);
            }
            return true;
        }

        /// <summary>
        /// conditionArry holds type, town and target. Fewer than three entries, or a type other
        /// than CityPos or NPC, returns false. The task table lookup only checks that the task
        /// exists.
        /// </summary>
        private Boolean initVar(Int32 taskId, String[] conditionArry)
        {
            StrucCTblTask tTask = tablemgr.Instance.g_oTblTask.Get(taskId);
            if (tTask == null)
            {
                LSLog.LogError("not find task table taskId = " + taskId);
                return false;
            }
            string strCond = tTask.m_strStartCondition.Replace("\"", ""); ;
            String[] startCond = strCond.Split(';');


            if (conditionArry.Length < 3)
            {
                LSLog.LogError("not find task table taskId = " + taskId + " startCond.Length < 3");
                return false;
            }

             type = Int32.Parse(conditionArry[0]);
            destCityId = Int32.Parse(conditionArry[1]);
            switch (type)
            {
                case (Int32)eNavType.CityPos:
                    destPos = ParseVec(conditionArry[2]);
                    return true;
                case (Int32)eNavType.NPC:
                    npcId = Int32.Parse(conditionArry[2]);
                    return true;
            }

            return false;
        }


        public int srcCityId = 0;
        private int destCityId = 0;
        public int npcId = 0;
        public int type = 0;
        public LSVector destPos = new LSVector();
        private Callback s_DoPathFailedCallback_ = null;
        private Callback s_DoPathCompletedCallback_ = null;
        /// <summary>
        /// Set once the target is reached; it stops OnEntityMovePos from advancing nodes until
        /// OnStopPathMove resets it during a running path.
        /// </summary>
        Boolean firstCompleted = false;
        Int32 task_id_ = 0;
        Stack<PathNode> nodelist = new Stack<PathNode>();
        /// <summary>
        /// Ordered hops; the first element is the node currently being walked to.
        /// </summary>
        public List<PathNode> paths = new List<PathNode>(); //存储目标寻路城镇
        public PathNode currNode = null;
        CityEntity currEntity = null;
        Boolean inPathing = false;
    }

    /// <summary>
    /// cityId is the town this node leads into, or the target town for the final node. destPos is
    /// where to walk. The spawn range is set only on intermediate hops.
    /// </summary>
    public class PathNode
    {
        public int cityId = 0;
        public LSVector destPos = LSVector.Zero;
        public LSVector minBornPos = LSVector.Zero;
        public LSVector maxBornPos = LSVector.Zero;
    }
}
