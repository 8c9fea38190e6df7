/*
 * Restricts player input to a list of allowed InputKeyDefine values, given as the Init object or
 * through SetUseKey. A null list allows everything. Otherwise CheckCanUse tests single keys, and
 * CheckInput zeroes each movement axis whose stick direction is not allowed.
 */
using System;
using System.Collections.Generic;
using GameData;
using UnityEngine;
namespace JalreRia
{
    public class PlayerOperationLimitCom : GameFramework.IComponent
    {
        private List<int> m_canUseKeyList = null;
        public void SetUseKey(List<int> _list)
        {
            // The list is kept by reference, so later changes made by the caller affect the
            // checks.
            m_canUseKeyList = _list;
        }
         
        public override void Init(object obj)
        {
            // An Init object that is not a List<int> gives null, which means no restriction.
            m_canUseKeyList = obj as List<int>;
            base.Init(obj);
        }

        public override void Update()
        {
            base.Update();
        }

        public override void Destroy()
        {
            base.Destroy();
        }
        public bool CheckCanUse(InputKeyDefine _input)
        {
            // Keys are compared by their integer enum value.
            int index = (int)_input;
            if (m_canUseKeyList == null)
                return true;
            else if (m_canUseKeyList.Contains(index))
                return true;
            else
                return false;
        }
        public void CheckInput(ref Vector3 dir)
        {
            if (dir == Vector3.zero)
                return;
            if (m_canUseKeyList == null)
                return;
            int up = (int)InputKeyDefine.KEY_BTN_STICK_UP;
            // Up maps to negative z and down to positive z. With only STICK_RIGHT allowed,
            // (1,0,-1) becomes (1,0,0) and (-1,0,0) stays zero.
            if (!m_canUseKeyList.Contains(up)&&dir.z<0)
            {
                dir.z = 0f;
            } 
            int down = (int)InputKeyDefine.KEY_BTN_STICK_DOWN;
            if (!m_canUseKeyList.Contains(down) && dir.z>0)
            {
                dir.z = 0f;
            } 
            int right = (int)InputKeyDefine.KEY_BTN_STICK_RIGHT;
            if (!m_canUseKeyList.Contains(right)&&dir.x>0)
            {
                dir.x = 0f;
            }
            int left = (int)InputKeyDefine.KEY_BTN_STICK_LEFT;
            if (!m_canUseKeyList.Contains(left)&&dir.x<0)
            {
                dir.x = 0f;
            } 
        }
    }

}
