/*
 * Moves an entity along a precomputed path. On entry it reads the path mode, the facing flag and
 * the path type from the parameters, picks an animation and a per-axis speed, and fetches a
 * waypoint list from the city's path manager. Each update it points the transform's velocity at
 * the current waypoint and advances to the next one once that waypoint is within one frame's
 * travel; the transform does the actual moving. Reaching the end, a zero speed, a missing path,
 * direction input or an idle message all return to idle, and leaving broadcasts whether the target
 * was reached.
 */
using System.Collections.Generic;
using BattleLogic;
using GameData;

namespace JalreRia
{
    class CityEntityState_Path : CityEntityState
    {
        private List<DirMove> moveList;
        private PathWay pathWay = PathWay.Running;
        private bool facePosition = true;
        PathType type;
        private FindPathResult findPathResult;
		private CityGame game;

        private int nCurStep = 0;

        private int curTime = 0;
        private int lastTime = 0;

        private LSVector curVel = LSVector.Zero;

        LSVector velDir = LSVector.Zero;

        private int speedX = 0;
        private int speedZ = 0;

        public CityEntityState_Path(int stateid, State parent)
            : base(stateid, parent, null)
        {
        }

        protected override void OnStateInit()
        {
            RegisterMsg(CityBehavior.Idle_Msg, OnIdle);
            RegisterMsg<InputKeyDefine>(CityBehavior.KeyDown_Msg, OnKeyDown);
        }

        protected override void OnStateBegin(object[] parameter)
        {
            game = WorldManager.Instance().m_CityGame;

            // This is reset to Break on every entry, so any exit other than arriving or finding no
            // way is reported as not arrived.
            findPathResult = FindPathResult.Break;
            pathWay = (PathWay) parameter[0];
            facePosition = (bool) parameter[1];
            type = (PathType) parameter[2];

            // Parameter order is fixed: path mode, facing flag, path type, then this final flag.
            bool isfinal = (bool) parameter[3];

            // When resuming after the skill sub-state, the run or walk act is not restarted.
            bool bFromLateState = GetParentState().LastSubStateID == (int)CityEntityStateName.STATE_SKILL;

            if (pathWay == PathWay.Running)
            {
                if(!bFromLateState)
                {
                    CityEntityActing acting = Behavior.GetActiveActing("Run");
                    Behavior.PlayAct(acting);
                }
            }
            else if (pathWay == PathWay.Walking)
            {
                if(!bFromLateState)
                {
                    CityEntityActing acting = Behavior.GetActiveActing("City_Walk");
                    Behavior.PlayAct(acting);
                }
            }
            else if (pathWay == PathWay.AutoRunning)
            {
                Behavior.PlayAnimate("zoulu_02", 1000);
            }
            if (pathWay == PathWay.Running)
            {
                speedX = (int) Parent.Attribute.RunSpeed.x;
                speedZ = (int) Parent.Attribute.RunSpeed.z;
            }
            else if (pathWay == PathWay.AutoRunning)
            {
                speedX = 100;
                speedZ = 100;
            }
            else
            {
                speedX = (int) Parent.Attribute.WalkSpeed.x;
                speedZ = (int) Parent.Attribute.WalkSpeed.z;
            }
            // With zero speed on both axes the entity can make no progress, so the state ends at
            // once as NoWay.
            if (speedZ == 0 && speedX == 0)
            {
                findPathResult = FindPathResult.NoWay;
                GotoBrotherState((int) CityEntityStateName.STATE_IDLE);
            }
            else
            {
                // The step sizes passed in are per-frame distances: each speed times deltaTime,
                // truncated to whole units.
                moveList = game.EntityPathManager.GetEntityMoveList(Parent.BuddyID,
                    (int) (speedX*UnityEngine.Time.deltaTime), (int) (speedZ*UnityEngine.Time.deltaTime));

                if (moveList != null)
                {
                    // A single entry means the entity is already at the target, so it is placed on
                    // that point and the move succeeds without animating.
                    if (moveList.Count == 1)
                    {
                        Parent.Transform.Pos = moveList[0].vecPos;
                        findPathResult = FindPathResult.Success;
                        GotoBrotherState((int) CityEntityStateName.STATE_IDLE);
                    }
                    else
                    {
                        // Entry 0 is treated as the starting point, so movement heads toward entry
                        // 1 first.
                        nCurStep = 1;
                        curTime = lastTime = 0;
                        velDir = moveList[0].vecDir;

                        // Until the first waypoint is reached, facing follows the first entry's
                        // stored direction.
                        if (facePosition) Parent.Transform.SetFaceRight(velDir,false);

                        CalculateMoveVel();
                    }
                }
                else
                {
                    findPathResult = FindPathResult.NoWay;
                    GotoBrotherState((int) CityEntityStateName.STATE_IDLE);
                }
            }
        }

        private void CalculateMoveVel()
        {
            if (moveList == null || moveList.Count < 2)
                return;

            if (nCurStep < 0 || nCurStep >= moveList.Count)
                return;

            var dir = moveList[nCurStep];

            velDir = (dir.vecPos - Parent.Transform.Pos).normalized;

            // Each axis speed is weighted by its squared direction component. If velDir were
            // (10000, 0), this gives speedX*10000*10000/10000/10000 = speedX, and curVel.x below
            // becomes speedX*10000/10000 = speedX.
            float nSpeedModified = (speedX*velDir.x*velDir.x + speedZ*velDir.z*velDir.z)/ 10000 / 10000;

            curVel.x = (long)(nSpeedModified * velDir.x/10000f) ;
            curVel.z = (long)(nSpeedModified * velDir.z/10000f);

            // Only the velocity is set here; CityTransform.UpdatePosition applies it on the
            // transform's next update.
            Parent.Transform.Vel = curVel;

            long nFinalSpeed = Parent.Transform.FinalVel.magnitude;
            long moveSpd = (long)(nFinalSpeed * UnityEngine.Time.deltaTime);

            long distance = (Parent.Transform.Pos - dir.vecPos).magnitude;
            // When the waypoint is no farther away than one frame of travel at the final velocity,
            // facing takes that waypoint's stored direction and the next waypoint becomes the
            // target.
            if (distance <= moveSpd)
            {
                velDir = moveList[nCurStep].vecDir;
                if (facePosition) Parent.Transform.SetFaceRight(velDir,false);
                nCurStep++;
            }

            if (nCurStep >= moveList.Count)
            {
                // Once past the last entry, the position is set exactly on the final waypoint, so
                // the truncated per-frame steps leave no gap.
                Parent.Transform.Pos = moveList[nCurStep - 1].vecPos;
                findPathResult = FindPathResult.Success;
                GotoBrotherState((int) CityEntityStateName.STATE_IDLE);
            }
        }

        protected override void OnUpdate()
        {
            CalculateMoveVel();
        }

        public override void DirectInput(LSVector dir, bool bIsRun)
        {
            if (dir != LSVector.Zero)
            {
                // Any non-zero direction input cancels the path and hands control back to idle.
                GotoBrotherState((int) CityEntityStateName.STATE_IDLE);
            }
        }

        public override void OnKeyDown(InputKeyDefine input)
        {
        }

        public void OnIdle()
        {
            GotoBrotherState((int) CityEntityStateName.STATE_IDLE);
        }

        protected override void OnStateEnd()
        {
            bool m_bArrive =(findPathResult == FindPathResult.Success)? true:false;

            // Velocity is cleared here because the transform would otherwise keep moving the
            // entity after the state ends.
            Parent.Transform.Vel = LSVector.Zero;

            // Listeners receive the buddy ID, the path type from entry and whether the path
            // finished successfully.
            Global.Messenger.Broadcast<long, object, object>(DgMsgID.LS_CityEntityMoveControllerEnd,
                (long) Parent.BuddyID, type, m_bArrive);

            moveList = null;
        }

    }
}
