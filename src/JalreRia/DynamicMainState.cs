/*
 * Top-level state of a dynamic object. It owns the five movement sub-states and starts in
 * Dy_State_Init; the sub-states then switch among themselves with GotoBrotherState, and this
 * state's own hooks do nothing.
 */
using UnityEngine;
using GameData;

namespace JalreRia
{
    class DynamicMainState : DynamicState
    {
        public DynamicMainState(int stateid, State parent) : base(stateid, parent, null)
        { }

        public DynamicMainState(int stateid, State parent, Dynamic_Object baseDyBg) : base(stateid, parent, baseDyBg)
        { }

        protected override void OnStateInit()
        {
            AddSubState(DynamicStateFactory.CreateState(DynamicStateType.Dy_State_Init, this));
            AddSubState(DynamicStateFactory.CreateState(DynamicStateType.Dy_State_Stop, this));
            AddSubState(DynamicStateFactory.CreateState(DynamicStateType.Dy_State_StopToMove, this));
            AddSubState(DynamicStateFactory.CreateState(DynamicStateType.Dy_State_Move, this));
            AddSubState(DynamicStateFactory.CreateState(DynamicStateType.Dy_State_MoveToStop, this));

            // The sub-states are added before the base init and before SetSubState, because
            // SetSubState picks the start state by id among those already added.
            base.OnStateInit();

            SetSubState((int)DynamicStateType.Dy_State_Init, null);
        }

        protected override void OnStateBegin(object[] parameter)
        {
        }

        protected override void OnUpdate()
        {
        }

        protected override void OnStateEnd()
        {
        }
    }
}
