/*
 * Running state. On entry it turns the direction in parameter[0] into a velocity from the entity's
 * run speed and plays the run act. After that, direction input keeps steering, switches to walk
 * when running is released, or returns to idle when the direction is zero.
 */
using LSFrameWork;
using GameData;

namespace JalreRia
{
    class CityEntityState_Run : CityEntityState
    {
        private CityEntityActing acting;

        public CityEntityState_Run(int stateid, State parent)
            : base(stateid, parent, null)
        {
        }

        protected override void OnStateInit()
        {
            RegisterMsg<InputKeyDefine>(CityBehavior.KeyDown_Msg, OnKeyDown);
            // The acting is looked up once and replayed on every entry.
            acting = Behavior.GetActiveActing("City_Run");
        }

        protected override void OnStateBegin(object[] parameter)
        {
            base.OnStateBegin(parameter);

            LSVector vecDir = (LSVector) parameter[0];
            MoveToDir(vecDir);

            Behavior.PlayAct(acting);
        }

        protected override void OnStateEnd()
        {
            base.OnStateEnd();

            // Clearing through SetVelAndDir also calls SetFaceRight with a zero x, which returns
            // early, so the entity keeps its last facing.
            Parent.Transform.SetVelAndDir(LSVector.Zero);
        }

        protected override void OnUpdate()
        {
            base.OnUpdate();
        }

        public override void OnAnimateEnd(string strName)
        {
        }

        public override void OnKeyDown(InputKeyDefine input)
        {
            base.OnKeyDown(input);
        }

        public override void DirectInput(LSVector dir, bool bIsRun)
        {
            if (dir == LSVector.Zero)
            {
                GotoBrotherState((int) CityEntityStateName.STATE_IDLE);
            }
            else
            {
                if (bIsRun)
                {
                    // Staying in the run state only updates velocity and facing; the act is not
                    // replayed.
                    MoveToDir(dir);
                }
                else
                {
                    GotoBrotherState((int) CityEntityStateName.STATE_WALK, dir);
                }
            }
        }

        private void MoveToDir(LSVector vecDir)
        {
            LSVector logicalSpeed = LSVector.Zero;
            // Each axis scales the run speed by the direction component divided by 10000; for
            // example, x 5000 with RunSpeed.x 600 gives 300.
            logicalSpeed.x = vecDir.x * Parent.Attribute.RunSpeed.x / 10000;
            logicalSpeed.z = vecDir.z * Parent.Attribute.RunSpeed.z / 10000;

            Parent.Transform.SetVelAndDir(logicalSpeed);
        }

        public override void OnAnimationEvent(AniEventType type, object[] obj)
        {
            base.OnAnimationEvent(type, obj);

            switch (type)
            {
                case AniEventType.AET_SkillEffect:
                    break;
                case AniEventType.AET_ActMidSound:
                    break;
            }
        }
    }
}
