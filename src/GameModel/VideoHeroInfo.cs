/*
 * Serialises one player's hero entry for a battle video in a fixed binary order. The order is an
 * int32 sectionId, a one-byte length followed by the UTF-8 name, an int32 server_id, a one-byte
 * hero_count, then that many int32 hero ids. pack writes and unpack reads the fields in exactly
 * this order. Both stop at the first failing buffer call, tracing it and returning its error code.
 */
using System;
using System.Text;
using tsf4g_tdr_csharp;

namespace GameModel
{
    /// <summary>
    /// 对战视频英雄信息
    /// </summary>
    public class VideoHeroInfo
    {
        public Int32 sectionId;

        /// <summary>
        /// 玩家名称
        /// </summary>
        public string player_name;

        public Int32 server_id;

        /// <summary>
        /// hero_ids数组长度
        /// </summary>
        public byte hero_count;

        /// <summary>
        /// 英雄ID
        /// </summary>
        public Int32[] hero_ids;

        public VideoHeroInfo()
        {
            // Starts with one slot; unpack resizes the array to match hero_count.
            hero_ids = new Int32[1];
        }

        public TdrError.ErrorType pack(ref TdrWriteBuf destBuf)
        {
            TdrError.ErrorType ret = TdrError.ErrorType.TDR_NO_ERROR;

            ret = destBuf.writeInt32(sectionId);
            if (ret != TdrError.ErrorType.TDR_NO_ERROR)
            {
                TdrDebug.tdrTrace();
                return ret;
            }

            {

                // player_name must not be null, or GetBytes throws. The length prefix is a single
                // byte, so a name over 255 UTF-8 bytes gets its length modulo 256 as the prefix:
                // 300 bytes give 44.
                byte[] dyn_player_nameMetaBuf = System.Text.Encoding.UTF8.GetBytes(player_name);
                ret = destBuf.writeUInt8((byte)dyn_player_nameMetaBuf.Length);
                if (TdrError.ErrorType.TDR_NO_ERROR != ret)
                {
                    TdrDebug.tdrTrace();
                    return ret;

                }
                ret = destBuf.writeCString(dyn_player_nameMetaBuf, dyn_player_nameMetaBuf.Length);
                if (TdrError.ErrorType.TDR_NO_ERROR != ret)
                {
                    TdrDebug.tdrTrace();

                    return ret;

                }
            }

            ret = destBuf.writeInt32(server_id);
            if (ret != TdrError.ErrorType.TDR_NO_ERROR)
            {
                TdrDebug.tdrTrace();
                return ret;
            }

            ret = destBuf.writeUInt8(hero_count);
            if (ret != TdrError.ErrorType.TDR_NO_ERROR)
            {
                TdrDebug.tdrTrace();
                return ret;
            }

            // hero_count, not the array length, decides how many ids are written. Extra elements
            // are ignored, while too few returns an error after the count byte has already been
            // written.
            if (hero_ids.Length < hero_count)
            {

                TdrDebug.tdrTrace();

                return TdrError.ErrorType.TDR_ERR_DYN_ARRAY_ACT_ELMENT_NOT_ENOUGH;

            }

            for (int i = 0; i < (int)hero_count; i++)
            {
                ret = destBuf.writeInt32(hero_ids[i]);
                if (ret != TdrError.ErrorType.TDR_NO_ERROR)
                {
                    TdrDebug.tdrTrace();
                    return ret;
                }

            }

            return ret;
        }

        public TdrError.ErrorType unpack(ref TdrReadBuf srcBuf)
        {
            TdrError.ErrorType ret = TdrError.ErrorType.TDR_NO_ERROR;

            ret = srcBuf.readInt32( ref sectionId);
            if (ret != TdrError.ErrorType.TDR_NO_ERROR)
            {
                TdrDebug.tdrTrace();
                return ret;
            }

            byte player_nameStrLen = 0;

            ret = srcBuf.readUInt8( ref player_nameStrLen);
            if (ret != TdrError.ErrorType.TDR_NO_ERROR)
            {

                TdrDebug.tdrTrace();

                return ret;

            }
            // A zero length yields an empty string rather than null.
            player_name = "";
            if(player_nameStrLen > 0)
            {
                byte[] player_nameMetaBuf = new byte[(int)player_nameStrLen];
                ret = srcBuf.readCString( ref player_nameMetaBuf,(int)player_nameStrLen);
                if (TdrError.ErrorType.TDR_NO_ERROR != ret)
                {
                    TdrDebug.tdrTrace();

                    return ret;

                }
                player_name = System.Text.Encoding.UTF8.GetString(player_nameMetaBuf);
            }

            ret = srcBuf.readInt32( ref server_id);
            if (ret != TdrError.ErrorType.TDR_NO_ERROR)
            {
                TdrDebug.tdrTrace();
                return ret;
            }

            ret = srcBuf.readUInt8( ref hero_count);
            if (ret != TdrError.ErrorType.TDR_NO_ERROR)
            {
                TdrDebug.tdrTrace();
                return ret;
            }

            // The array is reallocated only when the size differs, so a reused instance keeps its
            // array when the count is unchanged.
            if (hero_ids.Length != hero_count)
            {
                hero_ids = new Int32[hero_count];
            }
            // hero_count is a byte, so at most 255 ids are read.
            for (int i = 0; i < (int)hero_count; i++)
            {
                ret = srcBuf.readInt32( ref hero_ids[i]);
                if (ret != TdrError.ErrorType.TDR_NO_ERROR)
                {
                    TdrDebug.tdrTrace();
                    return ret;
                }

            }

            return ret;
        }

    }
}
