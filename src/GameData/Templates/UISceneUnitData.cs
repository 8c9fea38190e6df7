/*
 * Holds a UI scene's scene and camera assets, music, background speeds, random action time, and
 * gyro use with its range.
 */
using System.Collections.Generic;

namespace GameData
{
    public partial class UISceneUnitData
    {
        public string bgm;
        public float[] bgSpeedArray;
        public string cameraAsset;
        public float gyroRange;
        public int randomActTime;
        public string sceneAsset;
        public bool useGyro;
    }
}
