/*
 * Static counters of assets loaded and total assets expected, kept separately for scene and city
 * loading; all start at 0.
 */
using FrameWork;
using Global;
using GameData;
using GameModel;
using protocol;
using ProtoBuf;
using System.Runtime.Serialization.Formatters.Binary;
using tsf4g_tdr_csharp;
using BattleLogic;

namespace JalreRia
{
    public class LoadSceneModel
    {
        public static int CurAssetCount = 0;
        public static int MaxAssetCount = 0;
        public static int CurCityAssetCount = 0;
        public static int MaxCityAssetCount = 0;

    }
}
