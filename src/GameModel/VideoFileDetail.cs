/*
 * Builds a recorded battle's header and converts it to and from the TDR binary format. Init fills
 * the fields from a running LSGame and the list of player seeds, capping the player count and each
 * player's hero count at 255 so they fit the byte-sized counts. pack writes the fields in a fixed
 * order, and unpack reads them back in the same order into new arrays. Both stop at the first
 * error the buffer reports and return it, leaving the later fields unwritten or unread.
 */
using System;
using System.Collections.Generic;
using BattleLogic;
using tsf4g_tdr_csharp;

namespace GameModel
{
    /// <summary>
    /// Header of a battle recording, saved beside the frame file and uploaded as the record's
    /// content: recording id, client version, battle type and copy, and each player's heroes.
    /// fileData holds the packed bytes it was read from and is not packed itself.
    /// </summary>
    public class VideoFileDetail
    {
        public long fileId;
        public string versionId = "";
        public int battleType;
        public int copyID;
        public byte heroInfoCount;
        public VideoHeroInfo[] heroInfos = new VideoHeroInfo[0];
        public byte[] fileData;

        /// <summary>
        /// Fills the header from a finished battle; the id is the recording time in ticks.
        /// </summary>
        public void Init(LSGame game, List<protocol.PlayerSeedData> players)
        {
            // Ticks are 100-nanosecond units of local time, so the id grows with the recording
            // time.
            fileId = DateTime.Now.Ticks;
            versionId = GameConfig.localVersion;
            battleType = game.BattleSeedData.type;
            copyID = game.BattleSeedData.copyID;

            // With 300 players, count is 255, so the byte cast on the next line never wraps. A
            // null list gives 0 and an empty heroInfos array.
            int count = players != null ? Math.Min(players.Count, byte.MaxValue) : 0;
            heroInfoCount = (byte)count;
            heroInfos = new VideoHeroInfo[count];
            for (int i = 0; i < count; i++)
            {
                VideoHeroInfo info = new VideoHeroInfo();
                info.player_name = players[i].nick_name ?? "";
                int heroCount = Math.Min(players[i].buddys.Count, byte.MaxValue);
                info.hero_count = (byte)heroCount;
                // At least one slot is allocated. A player with no heroes therefore gets a
                // one-element array holding 0, while hero_count stays 0.
                info.hero_ids = new Int32[Math.Max(heroCount, 1)];
                for (int j = 0; j < heroCount; j++)
                {
                    info.hero_ids[j] = players[i].buddys[j].template_id;
                }
                heroInfos[i] = info;
            }
        }

        /// <summary>
        /// Wire order: int64 fileId, uint8 version byte length, version bytes, int32 battleType,
        /// int32 copyID, uint8 heroInfoCount, then the hero infos.
        /// </summary>
        public TdrError.ErrorType pack(ref TdrWriteBuf destBuf)
        {
            TdrError.ErrorType ret = destBuf.writeInt64(fileId);
            if (ret != TdrError.ErrorType.TDR_NO_ERROR)
                return ret;

            // The length counts UTF-8 bytes, not characters. A version of 4 ASCII characters
            // writes a length of 4, while each non-ASCII character adds 2 to 4 bytes.
            byte[] versionBuf = System.Text.Encoding.UTF8.GetBytes(versionId ?? "");
            ret = destBuf.writeUInt8((byte)versionBuf.Length);
            if (ret != TdrError.ErrorType.TDR_NO_ERROR)
                return ret;
            ret = destBuf.writeCString(versionBuf, versionBuf.Length);
            if (ret != TdrError.ErrorType.TDR_NO_ERROR)
                return ret;

            ret = destBuf.writeInt32(battleType);
            if (ret != TdrError.ErrorType.TDR_NO_ERROR)
                return ret;
            ret = destBuf.writeInt32(copyID);
            if (ret != TdrError.ErrorType.TDR_NO_ERROR)
                return ret;

            // Packing stops with an error when heroInfoCount claims more entries than the array
            // holds, before the count byte is written. Array entries beyond the count are not
            // written.
            if (heroInfos.Length < heroInfoCount)
                return TdrError.ErrorType.TDR_ERR_DYN_ARRAY_ACT_ELMENT_NOT_ENOUGH;
            ret = destBuf.writeUInt8(heroInfoCount);
            if (ret != TdrError.ErrorType.TDR_NO_ERROR)
                return ret;
            for (int i = 0; i < heroInfoCount; i++)
            {
                ret = heroInfos[i].pack(ref destBuf);
                if (ret != TdrError.ErrorType.TDR_NO_ERROR)
                    return ret;
            }
            return ret;
        }

        public TdrError.ErrorType unpack(ref TdrReadBuf srcBuf)
        {
            TdrError.ErrorType ret = srcBuf.readInt64(ref fileId);
            if (ret != TdrError.ErrorType.TDR_NO_ERROR)
                return ret;

            byte versionLen = 0;
            ret = srcBuf.readUInt8(ref versionLen);
            if (ret != TdrError.ErrorType.TDR_NO_ERROR)
                return ret;
            // Reset first, so a length of zero leaves an empty version rather than the value the
            // object held before.
            versionId = "";
            if (versionLen > 0)
            {
                byte[] versionBuf = new byte[versionLen];
                ret = srcBuf.readCString(ref versionBuf, versionLen);
                if (ret != TdrError.ErrorType.TDR_NO_ERROR)
                    return ret;
                versionId = System.Text.Encoding.UTF8.GetString(versionBuf);
            }

            ret = srcBuf.readInt32(ref battleType);
            if (ret != TdrError.ErrorType.TDR_NO_ERROR)
                return ret;
            ret = srcBuf.readInt32(ref copyID);
            if (ret != TdrError.ErrorType.TDR_NO_ERROR)
                return ret;

            ret = srcBuf.readUInt8(ref heroInfoCount);
            if (ret != TdrError.ErrorType.TDR_NO_ERROR)
                return ret;
            // A new array sized exactly to the read count replaces the old one. If an entry fails
            // to unpack, the slots after it stay null.
            heroInfos = new VideoHeroInfo[heroInfoCount];
            for (int i = 0; i < heroInfoCount; i++)
            {
                heroInfos[i] = new VideoHeroInfo();
                ret = heroInfos[i].unpack(ref srcBuf);
                if (ret != TdrError.ErrorType.TDR_NO_ERROR)
                    return ret;
            }
            return ret;
        }
    }
}
