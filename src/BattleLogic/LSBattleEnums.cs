using System;
using GameData;

namespace BattleLogic
{
    /// <summary>Copy and scene kinds a battle seed names (copy_scene_type).</summary>
    public enum CopyAndSceneType
    {
        None = 0,
        SceneBattle = 1,
        EliteBattle = 2,
        EliteSecret = 3,
        NightmareBattle = 4,
        NightmareSecret = 5,
        SceneTeamFight = 6,
        BattleTeam = 7,
        Battle1v1 = 8,
        Battle2v2 = 9,
        Battle3v3 = 10,
        Battle5v5 = 11,
        MoBaBattle3v3 = 12,
        FreeFight = 13,
        FreeFight22 = 14,
        Arena = 15,
        OmegaArena = 16,
        PeakTopLast = 17,
        PvpEquip = 18,
        RaidPvp = 19,
        WorldBoss = 20,
        WorldBossEx = 21,
        Trial = 22,
        Turntable = 23,
        GrowthFund = 24,
        GuildMarriage = 25,
        PigBOSSQuest = 26,
        ZergRush = 27,
        BuildInfoGame = 28,
        CPYSCE_COMBATTEST = 29,
    }

    /// <summary>How an entity moves along a path.</summary>
    public enum PathWay
    {
        Walking = 0,
        Running = 1,
        AutoRunning = 2,
        Cruise = 3,
        PathInSkill = 4,
        WallAware = 5,
    }

    /// <summary>What limits a path search.</summary>
    public enum PathType
    {
        PathTypeNormal = 0,
        Auto = 1,
        LimitEnemy = 2,
    }

    /// <summary>
    /// One node of a ground path search: its grid cell, logic position, the costs of the search
    /// (g from the start, h to the goal) and the node it was reached from.
    /// </summary>
    [Serializable]
    public class sPathNode
    {
        public int x;
        public int y;
        public LSVector pos;
        public long g;
        public long h;
        public sPathNode parent;

        public sPathNode()
        {
        }

        public sPathNode(int _x, int _y, LSVector _pos)
        {
            x = _x;
            y = _y;
            pos = _pos;
        }

        /// <summary>Total estimated cost through this node.</summary>
        public long f
        {
            get { return g + h; }
        }
    }

    /// <summary>Where the battle logs are written.</summary>
    public static class LoggerConfig
    {
        public static string FileBasePath = ".";
    }

    /// <summary>Switches of the lockstep debug logs.</summary>
    public static class LSLogger
    {
        public static bool ENABLE_DEBUGLOG = false;
        public static bool ENABLE_TEMP_DEBUGLOG = false;
        public static bool ENABLE_ROLLBACK_LOG = false;

        public static string PrintStackTrack()
        {
            return Environment.StackTrace;
        }
    }

    /// <summary>Modules of the battle debug log.</summary>
    public enum GameLogModule
    {
        DebugNoFlag = 0,
        PredictPos = 1,
        PredictRollback = 2,
        Command = 3,
        Net = 4,
        BATTLE_NETWORK = 5,
    }

    /// <summary>What the common settlement panel shows: win or not, the copy's name and the fight time in seconds.</summary>
    public class CommonSettlementParam
    {
        public bool bIsWin;
        public string strCopyName = string.Empty;
        public int nEndTime;
    }
}
