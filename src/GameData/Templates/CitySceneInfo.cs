/*
 * Ties a city scene's map data and scene type to lists of function ids and jump point ids, both
 * starting empty.
 */
using System.Collections.Generic;

namespace GameData
{
    public partial class CitySceneInfo
    {
        public CitySceneMapData citySceneMapData;
        public SceneDefine sceneType;
        public List<int> CityFunIDList = new List<int>();
        public List<int> CityJumpPointId = new List<int>();
    }
}
