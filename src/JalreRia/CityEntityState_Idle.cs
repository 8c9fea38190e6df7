/*
 * Idle state for a city entity. On entry it stops physical movement and loops the idle act. While
 * idle, a character plays a relax animation at random intervals and goes back to the idle loop
 * when that animation ends. Key and direction input send the entity to its sibling walk, run or
 * roll-down states.
 */
using LSFrameWork;
using UnityEngine;
using GameData;

namespace JalreRia
{
    class CityEntityState_Idle : CityEntityState
    {
        private CityEntityActing acting;

        protected string idleNormal = "City_Idle";

        protected string idleRelax1;

		protected string idle = "Act1";

        private float curIdleTime;

        private float PlayRelaxActTime = 8;

        public CityEntityState_Idle(int stateid, State parent)
            : base(stateid, parent, null)
        {
        }

        protected override void OnStateInit()
        {
            RegisterMsg<InputKeyDefine>(CityBehavior.KeyDown_Msg, OnKeyDown);
            // This lookup happens once, at init. If there is no "City_Idle" acting, idleRelax1
            // stays null, so the relax timer never fires and DoIdle does nothing.
            acting = Behavior.GetActiveActing(idleNormal);
            if (acting != null)
            {
                idleRelax1 = acting.GetActingAnimNameBySymbolName("Act2");
            }
        }

        protected override void OnStateBegin(object[] parameter)
        {
            curIdleTime = 0;
            // The int overload of Random.Range excludes its upper bound, so the wait before a
            // relax is a whole number from 6 to 11 seconds.
            PlayRelaxActTime = Random.Range(6, 12);
            base.OnStateBegin(parameter);

            if (Parent.Transform != null)
            {
                Parent.Transform.StopPhysicalTranslate();
            }

            DoIdle();
        }

        protected override void OnUpdate()
        {
            base.OnUpdate();
            curIdleTime += Time.deltaTime;

            // Only characters with a resolved relax animation take this branch. The timer and the
            // next wait are reset before playing, so every relax is followed by a fresh random
            // interval.
            if (curIdleTime > PlayRelaxActTime && Parent.IsCharacter && idleRelax1 != null)
            {
                PlayRelaxActTime = Random.Range(6, 12);
                curIdleTime = 0;

                if (CheckCanRelex())
                    Behavior.PlayActingAnim("Act2");
                else
                {
                    DoIdle();
                }
            }
        }

        public override void OnAnimateEnd(string strName)
        {
            // The end of the relax animation is matched by its resolved name, and this sends the
            // entity back into the idle loop.
            if (idleRelax1 != null && idleRelax1 == strName)
            {
                DoIdle();
            }
        }

        bool CheckCanRelex()
        {
            return true;
        }

        public override void OnKeyDown(InputKeyDefine input)
        {
            if (InputKeyDefine.BasicAttack == input)
            {
                GotoBrotherState((int) CityEntityStateName.STATE_RUN);
            }
            else if (InputKeyDefine.Dodge == input)
            {
                GotoBrotherState((int) CityEntityStateName.STATE_ROLL_DOWN);
            }
        }

        public override void DirectInput(LSVector dir, bool bIsRun)
        {
            bool bIsOldBg = GameSetManager.Instance().GetOldBg();
            // When this setting is on, direction input is ignored and the entity stays idle.
            if (bIsOldBg) return;

            if (dir != LSVector.Zero)
            {
                if (Parent.IsCharacter)
                {
                    // Each move state receives the direction as its first parameter.
                    if(!bIsRun)
                        GotoBrotherState((int) CityEntityStateName.STATE_WALK, dir);
                    else
                        GotoBrotherState((int) CityEntityStateName.STATE_RUN, dir);
                }
            }
        }

        protected override void OnStateEnd()
        {
            base.OnStateEnd();
        }

        private void DoIdle()
        {
            if (acting == null)
                return;

            curIdleTime = 0;

            Behavior.PlayAct(acting);
			Behavior.PlayActingAnim(idle);
        }
    }
}
