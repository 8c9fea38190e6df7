using System.Collections.Generic;
using GameData;
using UnityEngine;

namespace JalreRia
{
    /// <summary>
    /// Keyboard side of the game's input: the move axis from W/A/S/D or the arrow keys (it wins
    /// over the joystick while a key is held; Shift runs), and the keys pressed since the last
    /// clear (outside normal mode the stage queues its keys here).
    /// </summary>
    public class GameInput
    {
        private UGUIJoystick_City m_joyStick;
        private readonly List<InputKeyDefine> m_listKeyDown = new List<InputKeyDefine>();

        public void SetJoyStick_Diff(UGUIJoystick_City joy)
        {
            m_joyStick = joy;
        }

        public UGUIJoystick_City GetJoyStick()
        {
            return m_joyStick;
        }

        public void OnKeyDown(InputKeyDefine key)
        {
            if (!m_listKeyDown.Contains(key))
                m_listKeyDown.Add(key);
        }

        /// <summary>True when the key was pressed since the last clear.</summary>
        public bool IsKeyDown(InputKeyDefine key)
        {
            return m_listKeyDown.Contains(key);
        }

        public void ClearKetDown()
        {
            m_listKeyDown.Clear();
        }

        /// <summary>
        /// The keyboard's move axis written into axis when a move key is held, as the joystick's
        /// (reversed) axis gives it for the same direction: right is -x, up is -z; false, leaving
        /// axis as it is, when none is.
        /// </summary>
        public bool HasAxis(ref Vector3 axis)
        {
            float x = 0f;
            float z = 0f;
            if (Input.GetKey(KeyCode.A) || Input.GetKey(KeyCode.LeftArrow))
                x -= 1f;
            if (Input.GetKey(KeyCode.D) || Input.GetKey(KeyCode.RightArrow))
                x += 1f;
            if (Input.GetKey(KeyCode.W) || Input.GetKey(KeyCode.UpArrow))
                z += 1f;
            if (Input.GetKey(KeyCode.S) || Input.GetKey(KeyCode.DownArrow))
                z -= 1f;
            if (x == 0f && z == 0f)
                return false;
            Vector3 dir = new Vector3(x, 0f, z).normalized;
            axis = -dir;
            return true;
        }

        /// <summary>True while a run key (Shift) is held.</summary>
        public bool IsRunHeld()
        {
            return Input.GetKey(KeyCode.LeftShift) || Input.GetKey(KeyCode.RightShift);
        }
    }
}
