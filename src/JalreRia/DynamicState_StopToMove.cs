/*
 * Starts a dynamic object moving. It waits fDelayTime seconds, then raises speed from zero by
 * _accspeed per second while moving the object, and switches to the move state once MoveSpeed is
 * reached. A non-positive acceleration skips the ramp and switches as soon as the delay ends.
 * Every field is reset in OnStateBegin, so each entry waits and ramps again.
 */
using UnityEngine;
using GameData;

namespace JalreRia
{
    class DynamicState_StopToMove : DynamicState
    {
        private Dynamic_Object Dynamic;
        private float _speed = 0;
        private float _acceleration = 0;
        private float fLastTime = 0;
        private bool bActive = false;

        public DynamicState_StopToMove(int stateid, State parent) : base(stateid, parent, null)
        { }

        public DynamicState_StopToMove(int stateid, State parent, Dynamic_Object baseDyBg) : base(stateid, parent, baseDyBg)
        { }

        protected override void OnStateInit()
        {
            Dynamic = GetBaseDynamic();
        }

        protected override void OnStateBegin(object[] parameter)
        {
            _speed = 0;
            _acceleration = Dynamic._accspeed;
            bActive = false;
            fLastTime = Dynamic.fDelayTime;
        }

        protected override void OnUpdate()
        {
            if (!bActive)
            {
                fLastTime -= Time.deltaTime;
                if (fLastTime <= 0)
                {
                    // The ramp starts on the same frame the delay runs out, because the active
                    // check follows directly.
                    bActive = true;
                }
            }

            if (bActive)
            {
                if (_acceleration <= 0)
                {
                    _speed = Dynamic.MoveSpeed;
                    GotoBrotherState((int)DynamicStateType.Dy_State_Move);
                }
                else
                {
                    _speed += _acceleration * Time.deltaTime;
                    // On the frame speed reaches MoveSpeed the object is not moved, and the move
                    // state takes over. With MoveSpeed 4 and _accspeed 8 the ramp lasts about half
                    // a second.
                    if (_speed >= Dynamic.MoveSpeed)
                    {
                        _speed = Dynamic.MoveSpeed;
                        GotoBrotherState((int)DynamicStateType.Dy_State_Move);
                    }
                    else
                    {
                        Dynamic.SetDynamicSpeed(_speed, true);
                        Dynamic.MoveProcess();
                    }
                }
            }
        }

        protected override void OnStateEnd()
        {
        }
    }
}
