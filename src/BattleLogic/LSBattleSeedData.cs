using System;
using System.Collections.Generic;
using BattleLogic;

namespace GameData
{
    /// <summary>
    /// Everything a lockstep battle starts from, converted from the server's battle seed
    /// (LSBattleHelper.ConstructBattleSeed). Serializable so a replay file can store it.
    /// </summary>
    [Serializable]
    public class LSBattleSeedData
    {
        public int type;
        public int copySceneType;
        public long roomID;
        public int copyID;
        public int levelID;
        /// <summary>The stage the battle starts in (its batches come from the stage data).</summary>
        public int firstStageID;
        public int matchmakingID;
        public int randomSeed;
        public int selfSeatIndex;
        public int frameNum;
        public bool isReconnect;
        public protocol.RoomAngleOfView selfView;
        public List<LSPlayerSeedData> listPlayerSeeds = new List<LSPlayerSeedData>();
        /// <summary>The server's player entries as received (replay details read them).</summary>
        [NonSerialized]
        public List<protocol.PlayerSeedData> lstPlayersFromServer = new List<protocol.PlayerSeedData>();

        /// <summary>Seed of the local player's seat, or null when watching.</summary>
        public LSPlayerSeedData lsLocalPlayerSeedData
        {
            get
            {
                for (int i = 0; i < listPlayerSeeds.Count; i++)
                {
                    if (listPlayerSeeds[i].seatIndex == selfSeatIndex)
                    {
                        return listPlayerSeeds[i];
                    }
                }
                return null;
            }
        }
    }

    /// <summary>One player's seat in the battle seed.</summary>
    [Serializable]
    public class LSPlayerSeedData
    {
        public int seatIndex;
        public int camp;
        public long playerGUID;
        public string playerName = string.Empty;
        public bool isRobot;
        public List<LSHeroSeedData> lstHeros = new List<LSHeroSeedData>();
        /// <summary>Gate items (treasures) the player brings into the battle.</summary>
        [NonSerialized]
        public List<protocol.GateItemInfo> listGateItemInfo = new List<protocol.GateItemInfo>();
    }

    /// <summary>One hero of a player's seat.</summary>
    [Serializable]
    public class LSHeroSeedData
    {
        public int templateID;
        public int fashionID;
        public int level;
        public long maxHp;
        /// <summary>Per mille of its life the hero starts with (hp_percent).</summary>
        public int hpPercent;
        /// <summary>Skill ids in the order of the keys they are bound to (normal attack first).</summary>
        public List<int> skills = new List<int>();
        /// <summary>Battle attributes (AttrID -> value).</summary>
        public Dictionary<int, long> props = new Dictionary<int, long>();
    }

    /// <summary>Which framework drives a battle (local, server-synced, watch, replay).</summary>
    public enum FrameworkType
    {
        FT_Real = 0,
        FT_Practice = 1,
        FT_Watch = 2,
        LS = 3,
        Server = 4,
        EFW_LookOn = 5,
        EFW_Video = 6,
    }
}

namespace BattleLogic
{
    /// <summary>Converts the server's battle seed into the lockstep seed.</summary>
    public static class LSBattleHelper
    {
        public static GameData.LSBattleSeedData ConstructBattleSeed(protocol.BattleSeedData seed)
        {
            GameData.LSBattleSeedData data = new GameData.LSBattleSeedData();
            if (seed == null)
            {
                return data;
            }
            data.type = seed.type;
            data.copySceneType = seed.copy_scene_type;
            data.roomID = (long)seed.room_id;
            data.copyID = seed.copy_id;
            data.levelID = seed.level_id;
            data.firstStageID = seed.first_stage_id;
            data.matchmakingID = seed.matchmaking_id;
            data.randomSeed = seed.random_seed;
            data.selfSeatIndex = seed.self_seat_id;
            data.frameNum = seed.frame_num;
            data.isReconnect = Convert.ToBoolean(seed.is_reconnect);
            for (int i = 0; i < seed.players.Count; i++)
            {
                protocol.PlayerSeedData player = seed.players[i];
                data.lstPlayersFromServer.Add(player);
                GameData.LSPlayerSeedData playerSeed = new GameData.LSPlayerSeedData();
                playerSeed.seatIndex = player.seat_index;
                playerSeed.camp = player.camp;
                playerSeed.playerGUID = player.player_guid;
                playerSeed.playerName = player.nick_name;
                playerSeed.isRobot = Convert.ToBoolean(player.is_robot);
                for (int j = 0; j < player.buddys.Count; j++)
                {
                    protocol.BuddySeedData buddy = player.buddys[j];
                    GameData.LSHeroSeedData hero = new GameData.LSHeroSeedData();
                    hero.templateID = buddy.template_id;
                    hero.fashionID = buddy.fashion_id;
                    hero.level = buddy.level;
                    hero.maxHp = buddy.max_hp;
                    hero.hpPercent = buddy.hp_percent;
                    for (int k = 0; k < buddy.skills.Count; k++)
                    {
                        hero.skills.Add(buddy.skills[k].id);
                    }
                    for (int k = 0; k < buddy.props.Count; k++)
                    {
                        hero.props[buddy.props[k].id] = buddy.props[k].value;
                    }
                    playerSeed.lstHeros.Add(hero);
                }
                data.listPlayerSeeds.Add(playerSeed);
            }
            return data;
        }
    }

    /// <summary>Address bookkeeping of the lockstep sync server.</summary>
    public static class LibLockstepHelper
    {
        public static string SyncServerHost = string.Empty;
        public static int SyncServerPort;
        public static int SyncServerArea;

        /// <summary>Keeps the sync server address the battle connection will use.</summary>
        public static void ConvertHostAddresses(string host, int port, int area)
        {
            SyncServerHost = host ?? string.Empty;
            SyncServerPort = port;
            SyncServerArea = area;
        }
    }
}
