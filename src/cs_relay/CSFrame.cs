/*
 * Packs and unpacks one relayed frame with TDR buffers: CSFrame writes the frame index and command
 * count, then hands each command to CSFrameCommand, and unpack reads the same fields in the same
 * order. The field order in pack and unpack must stay identical on both sides or every later field
 * is misread. ToCommand turns a decoded command into the logic's GameData.Command. The cutVer
 * arguments are not read.
 */
using System;
using System.Collections.Generic;
using tsf4g_tdr_csharp;

namespace cs_relay
{
    /// <summary>
    /// One relayed lockstep frame as the sync server sends it and replays store it: the frame
    /// index and the commands of every seat for that frame, packed with TDR (big-endian).
    /// Layout: uint frameIndex, ushort count, then per command: byte seat, byte type,
    /// ushort input, short moveAngle, byte keyPress, int brotherTemplateID.
    /// </summary>
    public class CSFrame
    {
        public const uint CURRVERSION = 1;
        /// <summary>Most commands one frame may carry.</summary>
        public const int MAX_COMMANDS = 64;

        public uint frameIndex;
        public List<CSFrameCommand> commands = new List<CSFrameCommand>();

        public TdrError.ErrorType pack(ref TdrWriteBuf destBuf, uint cutVer)
        {
            TdrError.ErrorType ret = destBuf.writeUInt32(frameIndex);
            if (ret != TdrError.ErrorType.TDR_NO_ERROR) return ret;
            // The frame index is already in the buffer when this check fails, so the caller should
            // discard the buffer.
            if (commands.Count > MAX_COMMANDS) return TdrError.ErrorType.TDR_ERR_DYN_ARRAY_ACT_ELMENT_NOT_ENOUGH;
            // The cast cannot truncate because the count is at most 64 here.
            ret = destBuf.writeUInt16((ushort)commands.Count);
            if (ret != TdrError.ErrorType.TDR_NO_ERROR) return ret;
            // Each command takes 11 bytes (1+1+2+2+1+4), so three commands make a 4+2+33 = 39-byte
            // frame.
            for (int i = 0; i < commands.Count; i++)
            {
                ret = commands[i].pack(ref destBuf);
                if (ret != TdrError.ErrorType.TDR_NO_ERROR) return ret;
            }
            return TdrError.ErrorType.TDR_NO_ERROR;
        }

        public TdrError.ErrorType unpack(ref TdrReadBuf srcBuf, uint cutVer)
        {
            // Clearing first keeps a reused frame from carrying earlier commands; after an error
            // the list holds only the commands decoded so far.
            commands.Clear();
            TdrError.ErrorType ret = srcBuf.readUInt32(ref frameIndex);
            if (ret != TdrError.ErrorType.TDR_NO_ERROR) return ret;
            ushort count = 0;
            ret = srcBuf.readUInt16(ref count);
            if (ret != TdrError.ErrorType.TDR_NO_ERROR) return ret;
            // A corrupt count such as 65535 is rejected before any command is read.
            if (count > MAX_COMMANDS) return TdrError.ErrorType.TDR_ERR_DYN_ARRAY_ACT_ELMENT_NOT_ENOUGH;
            for (int i = 0; i < count; i++)
            {
                CSFrameCommand cmd = new CSFrameCommand();
                ret = cmd.unpack(ref srcBuf);
                if (ret != TdrError.ErrorType.TDR_NO_ERROR) return ret;
                commands.Add(cmd);
            }
            return TdrError.ErrorType.TDR_NO_ERROR;
        }
    }

    /// <summary>One seat's command inside a relayed frame.</summary>
    public class CSFrameCommand
    {
        public byte seatIndex;
        public byte type;
        public ushort input;
        /// <summary>
        /// These defaults apply only to commands built in code; unpack overwrites both.
        /// </summary>
        public short moveAngle = -1;
        public byte keyPress = 1;
        public int brotherTemplateID;

        public GameData.Command ToCommand()
        {
            GameData.Command cmd = new GameData.Command();
            cmd.type = type;
            cmd.input = input;
            cmd.moveAngle = moveAngle;
            // Any nonzero byte counts as pressed.
            cmd.isKeyPress = keyPress != 0;
            cmd.brotherTemplateID = brotherTemplateID;
            cmd.seatIndex = seatIndex;
            return cmd;
        }

        public TdrError.ErrorType pack(ref TdrWriteBuf destBuf)
        {
            // Each write runs only if the previous one succeeded, so the first error is returned
            // and the remaining fields are skipped.
            TdrError.ErrorType ret = destBuf.writeUInt8(seatIndex);
            if (ret == TdrError.ErrorType.TDR_NO_ERROR) ret = destBuf.writeUInt8(type);
            if (ret == TdrError.ErrorType.TDR_NO_ERROR) ret = destBuf.writeUInt16(input);
            if (ret == TdrError.ErrorType.TDR_NO_ERROR) ret = destBuf.writeInt16(moveAngle);
            if (ret == TdrError.ErrorType.TDR_NO_ERROR) ret = destBuf.writeUInt8(keyPress);
            if (ret == TdrError.ErrorType.TDR_NO_ERROR) ret = destBuf.writeInt32(brotherTemplateID);
            return ret;
        }

        public TdrError.ErrorType unpack(ref TdrReadBuf srcBuf)
        {
            TdrError.ErrorType ret = srcBuf.readUInt8(ref seatIndex);
            if (ret == TdrError.ErrorType.TDR_NO_ERROR) ret = srcBuf.readUInt8(ref type);
            if (ret == TdrError.ErrorType.TDR_NO_ERROR) ret = srcBuf.readUInt16(ref input);
            if (ret == TdrError.ErrorType.TDR_NO_ERROR) ret = srcBuf.readInt16(ref moveAngle);
            if (ret == TdrError.ErrorType.TDR_NO_ERROR) ret = srcBuf.readUInt8(ref keyPress);
            if (ret == TdrError.ErrorType.TDR_NO_ERROR) ret = srcBuf.readInt32(ref brotherTemplateID);
            return ret;
        }
    }
}
