/*
 * Holds a city scene map's asset ids, background music and ambient sound, the left and right
 * camera and walk bounds, and an ambient list that starts empty.
 */
using System.Collections.Generic;

namespace GameData
{
    public partial class CitySceneMapData
    {
        public List<SceneAmbient> ambientList = new List<SceneAmbient>();
        public int nCameraBoundLeft;
        public int nCameraBoundRight;
        public int nWalkBoundLeft;
        public int nWalkBoundRight;
        public string strBaseAssetID;
        public string strBGM;
        public string strCameraAssetID;
        public string strPickDataAssetID;
        public string strSoundAmb;
    }
}
