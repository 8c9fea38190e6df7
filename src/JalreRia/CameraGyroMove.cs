/*
 * Turns the device's sideways tilt into a yaw of this transform and broadcasts the transform with
 * the angle. SetRange must be called first, because maxRange starts at 0 and clamps every angle to
 * 0.
 */
using UnityEngine;

namespace JalreRia
{
    public class CameraGyroMove : MonoBehaviour
    { 
        private Gyroscope gyro;
        float lastNum = 0f;
        float curNum = 0f;
        private float maxRange;
        void Start()
        {
            gyro = Input.gyro;
            gyro.enabled = true;
            
        }
        public void SetRange(float x) {
            maxRange = x;
        }
        private void LateUpdate()
        {
            // Only acts when gravity's x changes, so a still device sends no repeated broadcasts.
            if (lastNum != gyro.gravity.x)
            {
                lastNum = gyro.gravity.x;
                // A gravity x of 0.4 gives 1.0 degree, and with a range of 0.8 that is clamped to
                // 0.8.
                curNum = 2.5f * lastNum;
                if (curNum > maxRange)
                {
                    curNum = maxRange;
                }
                if (curNum < -maxRange)
                {
                    curNum = -maxRange;
                }
                transform.localRotation = Quaternion.Euler(0f, curNum, 0);
                Global.Messenger.Broadcast<Transform, float>(DgMsgID.DgMsgID_MainScene_StartRoleSelect_XYRotate, transform, curNum);
            }
        }
    }
}
