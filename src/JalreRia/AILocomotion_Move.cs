/*
 * Move sub-state. A walk or run message becomes a one-entry waypoint path, and each update while
 * idle takes the next waypoint, checks it against the ground map and starts path finding toward
 * it. m_bIdle is the handshake between these steps: it is true when a new waypoint should be
 * started and false while the entity is moving, until MSG_MOVEEND with Success sets it back. Every
 * outcome (reached, unreachable, broken, no way) sets the matching flag on the AI system's
 * _locomotion, returns to idle and throws MSG_ACTION_END up so the parent can start its next
 * event.
 */
using System;
using UnityEngine;
using System.Collections.Generic;
using BehaviorTree;
using GameData;
namespace JalreRia
{
    /// <summary>
    /// AI 控制器 移动态
    /// </summary>
    class AILocomotion_Move : AIState
    {
        private AI_System m_AISystem;
        private bool m_bIdle = false;
        /// <summary>
        /// Waypoints still to visit, taken from the front.
        /// </summary>
        private List<wayPoint> m_path = new List<wayPoint>();
        /// <summary>
        /// Waypoint currently being moved to. SetDestination replaces it with a new object.
        /// </summary>
        private wayPoint _wayPoint = null;

        /// <summary>
        /// 构造函数
        /// </summary>
        public AILocomotion_Move(Int32 stateid, State parent)
            : base(stateid, parent)
        {
        }
        /// <summary>
        /// 状态初始化
        /// </summary>
        protected override void OnStateInit()
        {
            this.RegisterMsg<object>((int)MsgID.MSG_RUN2POINT, OnCommonMove);                      //添加跑事件
            this.RegisterMsg<FindPathResult>((int)MsgID.MSG_MOVEEND, OnMoveEnd);            //移动结束后，走、跑都发
            this.RegisterMsg<object>((int)MsgID.MSG_WALK2POINT, OnCommonMove);                     //添加走事件
            m_AISystem = this.GetEntity().GetComponent<AI_System>();
        }
        /// <summary>
        /// 状态进入时被调用一次
        /// </summary>
        protected override void OnStateBegin(object[] parameter)
        {
            this.m_bIdle = false;
        }
        /// <summary>
        /// 状态每帧都会被Update调用
        /// </summary>
        protected override void OnUpdate()    //状态更新
        {
            // An empty path while idle means the last waypoint was finished, and that is reported
            // as reached.
            if (this.m_bIdle)
            {
                if (m_path.Count == 0)
                {
                    SetDestinationReached();
                }
                else
                {
                    _wayPoint = m_path[0];
                    m_path.RemoveAt(0);
                    // On failure, DoMove has already reported the destination as unreachable and
                    // sent the state back to idle.
                    if (DoMove() == true)
                    { 
                        this.m_bIdle = false;
                    }
                    else
                    {
                        this.m_bIdle = true;
                    }
                }
            }
        }

        private bool DestinationReached()
        {
            if (_wayPoint != null)
            {
                // Counts as reached within about 0.32 units, because the squared distance must be
                // under 0.1. For example, an offset of (0.3, 0, 0) gives 0.09 and counts as
                // reached.
                if (Vector3.SqrMagnitude(_wayPoint.ptDestPos - GetEntity().GetPos()) < 0.1f) {
                    m_AISystem._locomotion._isDestinationReached = true;
                    return true;
                }
            }

            return false;
        }
        /// <summary>
        /// 事件消息处理
        /// </summary>
        /// <param name="result"></param>
        public void OnMoveEnd(FindPathResult result)
        {
            // Success only re-arms m_bIdle; the next update then starts another waypoint or, with
            // the path empty, reports reached. Break and NoWay end the action, and any other
            // result changes nothing here.
            if (result == FindPathResult.Success)
            {
                this.m_bIdle = true;
            }
            else
            {
                if (result == FindPathResult.Break)
                    SetDestinationBreak();
                else if (result == FindPathResult.NoWay)
                    SetDestinationNoWay();
            }

            base.SetDoEventReturnFlag(false);
        }
        /// <summary>
        /// 状态离开时被调用一次
        /// </summary>
        protected override void OnStateEnd()
        {
            // Leaving the state drops the remaining path, so a later walk or run starts fresh.
            m_path.Clear();

            _wayPoint = null;
            this.m_bIdle = false;
        }

        public bool CheckIsCanReach()
        {
            // Rejects a destination that is outside the horizontal bounds or blocked, using the
            // bound-aware check when the entity calculates its bound. It also rejects one that
            // lies below the computed ground height when that height is above 1.0. Example: height
            // 2.5 with destination y 1.0 is rejected, while a height of 0.8 skips the height test.
            if (_wayPoint == null)
                return false;

            GroundPickManager pickManager = WorldManager.Instance().pickManager;
            if (this.GetEntity().CaculateBound)
            {
                if (pickManager.PointInBoundH(_wayPoint.ptDestPos.x, _wayPoint.ptDestPos.z) == false)
                    return false;

                if (pickManager.PointBeBlocked(ref _wayPoint.ptDestPos))
                    return false;
            }
            else
            {
                if (pickManager.PointBeBlockedNoBound(ref _wayPoint.ptDestPos.x, ref _wayPoint.ptDestPos.z))
                    return false;
            }

            float _y = pickManager.CalculatePointHeigh(ref _wayPoint.ptDestPos);
            if (_y > 1.0f)
            {
                if (_wayPoint.ptDestPos.y < _y)
                {
                    return false;
                }
            }
            return true;
        }
        public void OnCommonMove(object obj)
        {
            // A new walk or run replaces any path in progress and clears all four outcome flags
            // before it queues the single new waypoint.
            m_path.Clear();
            _wayPoint = null;
            AIActionEvent MoveActEvent = (AIActionEvent)obj;
            m_AISystem._locomotion._isDestinationReached = false;
            m_AISystem._locomotion._isDestinationUnreachable = false;
            m_AISystem._locomotion._isDestinationBreak = false;
            m_AISystem._locomotion._isDestinationNoWay = false;

            AddWayPointPath(ref MoveActEvent.MoveInfo);
            // Setting idle lets the next update start the move.
            m_bIdle = true;
           
        }

        private void SetDestinationBreak()
        {
            m_AISystem._locomotion._isDestinationBreak = true;
            GotoBrotherState((int)AI_State.AI_STATE_IDLE);
            ThrowMsg_Up((int)MsgID.MSG_ACTION_END);
        }

        private void SetDestinationUnreachable()
        {
            m_AISystem._locomotion._isDestinationUnreachable = true;
            GotoBrotherState((int)AI_State.AI_STATE_IDLE);
            ThrowMsg_Up((int)MsgID.MSG_ACTION_END);
        }

        private void SetDestinationNoWay()
        {
            m_AISystem._locomotion._isDestinationNoWay = true;
            GotoBrotherState((int)AI_State.AI_STATE_IDLE);
            ThrowMsg_Up((int)MsgID.MSG_ACTION_END);
        }

        private void SetDestinationReached()
        {
            m_AISystem._locomotion._isDestinationReached = true;
            GotoBrotherState((int)AI_State.AI_STATE_IDLE);
            ThrowMsg_Up((int)MsgID.MSG_ACTION_END);
        }

        public bool DoMove()
        {
            if (!CheckIsCanReach())
            {
                SetDestinationUnreachable();
                return false;
            }
             

            // Facing the target is handed to the AI system; otherwise the side from IsFacing is
            // applied. The last argument to TryFindPathToPoint is the inverse of bFaceTarget.
            if (_wayPoint.bFaceTarget)//面向英雄
            {
                m_AISystem.FaceTarget(_wayPoint.bFaceTarget);
            }
            else
            {
                GetEntity().SetFaceRight(_wayPoint.bFaceRight);
            }

            BattleLogic.PathWay pathWay = _wayPoint.bRunFlag ? BattleLogic.PathWay.Running : BattleLogic.PathWay.Walking;
            if ( !GetEntity().GetComponent<Action>().TryFindPathToPoint(_wayPoint.ptDestPos, pathWay, !_wayPoint.bFaceTarget)) {
                SetDestinationUnreachable();
                return false;
            }

            return true;
        }

        /// <summary>Queues the move's point as the next waypoint (run when its pace is Run).</summary>
        public void AddWayPointPath(ref AI_Move MoveEvent)
        {
            // SetDestination creates a new waypoint object on each call, so entries in m_path are
            // distinct and _wayPoint refers to the last one queued.
            SetDestination(ref MoveEvent);
            // Any pace other than Run, including Undefined, walks.
            _wayPoint.bRunFlag = MoveEvent.pace == Pace.Run;
            m_path.Add(_wayPoint);
        }

        public void SetDestination(ref AI_Move MoveEvent)
        {
            _wayPoint = new wayPoint();
            _wayPoint.ptDestPos = MoveEvent.position;
            _wayPoint.bFaceTarget = MoveEvent.bFaceHero;
            _wayPoint.bFaceRight = IsFacing(_wayPoint.ptDestPos);
        }

        /// <summary>
        /// Returns false when the target lies to the right of the entity on x, and true otherwise,
        /// including when x is equal. SetDestination stores this value as bFaceRight.
        /// </summary>
        public bool IsFacing(Vector3 target)
        {
            if (GetEntity().GetPos().x < target.x)
                return false;

            return true;
        }

        /// <summary>
        /// Per-destination move data: target point, whether to face the target, facing side and run
        /// flag.
        /// </summary>
        public class wayPoint
        {
            public Vector3 ptDestPos;
            public bool bFaceTarget;
            public bool bFaceRight;
            public bool bRunFlag;
        } 
    }
}
