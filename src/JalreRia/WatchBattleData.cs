using GameData;
using protocol;

namespace JalreRia
{
    /// <summary>
    /// The battle being watched (live) or replayed: CopyEntryCtrl fills it when a watch or a
    /// replay starts, connects to the watch servers with the room id, and builds the battle from
    /// the seed. A room id of 0 means no watch is going on.
    /// </summary>
    public static class WatchBattleData
    {
        public static long watchBattleRoomId;
        /// <summary>Length of the replayed battle in seconds (reported when the replay is left).</summary>
        public static int battleTotalTime;
        public static GameStateType stateType;
        public static RoomAngleOfView watchView;
        public static BattleSeedData watchBattleSeed;
        public static MatchType matchType;
    }

    /// <summary>How a replay was left (C2SLogPlayBattleRecordRequest.exitType).</summary>
    public enum EPlayExitType
    {
        /// <summary>The replay played to its end.</summary>
        PlayEnd = 0,
        /// <summary>The viewer left before the end.</summary>
        UserExit = 1,
    }
}
