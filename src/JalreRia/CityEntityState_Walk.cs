/*
 * Walking sub-state for a city entity. It sets the entity's velocity from a direction and the walk
 * speed and plays the City_Walk acting on entry. It hands off to sibling states: Idle when
 * directional input stops, Run when running is requested or the attack key is pressed, and state
 * 67 on the skill key. Leaving the state zeroes the velocity.
 */
using System;
using BattleLogic;
using GameData;


namespace JalreRia
{
    internal class CityEntityState_Walk : CityEntityState
    {
        private const int SkillStateID = 67;

        private CityEntityActing acting;
        private string eleAct;
        private LSVector lastDir;

        public CityEntityState_Walk(int stateid, State parent)
            : base(stateid, parent)
        {
        }
        protected override void OnStateInit()
        {
            // Key-down messages are routed to OnKeyDown. The acting and its Act1 animation name
            // are looked up once here and reused on every entry, and both stay null if City_Walk
            // is not active at init.
            base.RegisterMsg<InputKeyDefine>((int)InnerMsgID.IMI_InputKeyDown, OnKeyDown);

            acting = Behavior.GetActiveActing("City_Walk");
            if (acting is not null)
            {
                eleAct = acting.GetActingAnimNameBySymbolName("Act1");
            }
        }

        protected override void OnStateBegin(object[] parameter)
        {
            base.OnStateBegin(parameter);
            // 方向
            LSVector dir = (LSVector)parameter[0];

            MoveToDir(dir);

            // 动作执行
            if (acting is not null)
            {
                Behavior.PlayAct(acting);
                Behavior.PlayActingAnim(eleAct);
            }
        }

        protected override void OnUpdate()
        {
            base.OnUpdate();
        }

        #region AniEvent
        // 动作播放完毕
        public override void OnAnimateEnd(string strName)
        {
        }
        #endregion

        #region input
        // 按键
        public override void OnKeyDown(InputKeyDefine input)
        {
            base.OnKeyDown(input);
            switch (input)
            {
                case InputKeyDefine.IKD_Attack:
                    // Run is entered with the last walking direction.
                    GotoBrotherState((int)EntityStateType.EST_Run, new object[] { lastDir });
                    break;
                case InputKeyDefine.IKD_Skill:
                    GotoBrotherState(SkillStateID);
                    break;
            }
        }
        public override void DirectInput(LSVector dir, bool bIsRun)
        {
            // 不动
            if (dir == LSVector.Zero)
            {
                GotoBrotherState((int)EntityStateType.EST_Idle);
                return;
            }

            // Running moves to the sibling Run state with the same direction; walking only updates
            // the velocity and does not re-enter this state.
            if (bIsRun)
            {
                GotoBrotherState((int)EntityStateType.EST_Run, new object[] { dir });
            }
            else
            {
                MoveToDir(dir);
            }
        }
        #endregion

        protected override void OnStateEnd()
        {
            base.OnStateEnd();
            // Stops the entity so the next state starts from rest.
            Parent.Transform.SetVelAndDir(LSVector.Zero, true);
        }

        #region private

        private void MoveToDir(LSVector vecDir)
        {
            // Remembered so the attack key can enter Run with it.
            lastDir = vecDir;
            var velDir = LSVector.Zero;
            // WalkSpeed is scaled by 1/10000, so direction X 1 with WalkSpeed.x 30000 gives
            // velocity X 3. Y stays zero, so walking is horizontal only.
            velDir.x = vecDir.x * Parent.Attribute.WalkSpeed.x / 10000;
            velDir.z = vecDir.z * Parent.Attribute.WalkSpeed.z / 10000;
            Parent.Transform.SetVelAndDir(velDir, true);
        }
        #endregion
    }
}
