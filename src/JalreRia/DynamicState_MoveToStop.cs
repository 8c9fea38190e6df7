/*
 * Slows a dynamic object from its full MoveSpeed by _accspeed per second until its travelled
 * distance reaches fMaxMoveDis, then clamps the distance and hands over to the stop state.
 */
using UnityEngine;
using GameData;

namespace JalreRia
{
    class DynamicState_MoveToStop : DynamicState
    {
        private Dynamic_Object Dynamic;
        private float _speed = 0;
        private float _acceleration = 0;

        public DynamicState_MoveToStop(int stateid, State parent) : base(stateid, parent, null)
        { }

        public DynamicState_MoveToStop(int stateid, State parent, Dynamic_Object baseDyBg) : base(stateid, parent, baseDyBg)
        { }

        protected override void OnStateInit()
        {
            Dynamic = GetBaseDynamic();
        }

        protected override void OnStateBegin(object[] parameter)
        {
            // Slows down from the full speed the move state ran at.
            _speed = Dynamic.MoveSpeed;
            _acceleration = -Dynamic._accspeed;
        }

        protected override void OnUpdate()
        {
            _speed += _acceleration * Time.deltaTime;
            // Speed never drops below 1, so the object keeps moving until the distance check
            // succeeds. For example, MoveSpeed 5 and _accspeed 2 reach the floor after 2 seconds.
            if (_speed < 1)
                _speed = 1;
            Dynamic.SetDynamicSpeed(_speed, true);
            Dynamic.MoveProcess();

            if (Dynamic._addDistance >= Dynamic.fMaxMoveDis)
            {
                Dynamic._addDistance = Dynamic.fMaxMoveDis;
                GotoBrotherState((int)DynamicStateType.Dy_State_Stop);
            }
        }

        protected override void OnStateEnd()
        {
        }
    }
}
