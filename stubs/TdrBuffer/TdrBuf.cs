// Stand-in for tsf4g_tdr_csharp (the TDR buffer runtime): TdrError, TdrDebug, TdrReadBuf, TdrWriteBuf (big-endian).
using System;
using System.Diagnostics;

namespace tsf4g_tdr_csharp
{
    public class TdrError
    {
        public enum ErrorType
        {
            TDR_NO_ERROR = 0,
            TDR_ERR_SHORT_BUF_FOR_WRITE = -1,
            TDR_ERR_SHORT_BUF_FOR_READ = -2,
            TDR_ERR_STR_LEN_TOO_BIG = -3,
            TDR_ERR_ARG_IS_NULL = -4,
            TDR_ERR_DYN_ARRAY_ACT_ELMENT_NOT_ENOUGH = -5
        }
    }

    public class TdrDebug
    {
        /// <summary>
        /// Notes where a pack or unpack failed, in debug builds only.
        /// </summary>
        [Conditional("DEBUG")]
        public static void tdrTrace()
        {
            StackFrame frame = new StackTrace(1, true).GetFrame(0);
            if (frame != null)
            {
                System.Diagnostics.Debug.WriteLine("tdr error at " + frame.GetMethod());
            }
        }
    }

    /// <summary>
    /// Reads big-endian values from a byte buffer, front to back, never past the length given.
    /// </summary>
    public class TdrReadBuf
    {
        private byte[] m_Buf;
        private int m_Pos;
        private int m_Length;

        public TdrReadBuf(ref byte[] ptr, int len)
        {
            m_Buf = ptr;
            m_Pos = 0;
            m_Length = ptr == null ? 0 : Math.Min(len, ptr.Length);
        }

        public int getUsedSize()
        {
            return m_Pos;
        }

        public int getLeftSize()
        {
            return m_Length - m_Pos;
        }

        private bool Take(int count, out int at)
        {
            at = m_Pos;
            if (count < 0 || m_Length - m_Pos < count)
            {
                return false;
            }
            m_Pos += count;
            return true;
        }

        private TdrError.ErrorType ReadBits(int count, out ulong value)
        {
            value = 0;
            int at;
            if (!Take(count, out at))
            {
                return TdrError.ErrorType.TDR_ERR_SHORT_BUF_FOR_READ;
            }
            for (int i = 0; i < count; i++)
            {
                value = (value << 8) | m_Buf[at + i];
            }
            return TdrError.ErrorType.TDR_NO_ERROR;
        }

        public TdrError.ErrorType readUInt8(ref byte dest)
        {
            ulong v;
            TdrError.ErrorType ret = ReadBits(1, out v);
            if (ret == TdrError.ErrorType.TDR_NO_ERROR)
            {
                dest = (byte)v;
            }
            return ret;
        }

        public TdrError.ErrorType readInt16(ref short dest)
        {
            ulong v;
            TdrError.ErrorType ret = ReadBits(2, out v);
            if (ret == TdrError.ErrorType.TDR_NO_ERROR)
            {
                dest = unchecked((short)v);
            }
            return ret;
        }

        public TdrError.ErrorType readUInt16(ref ushort dest)
        {
            ulong v;
            TdrError.ErrorType ret = ReadBits(2, out v);
            if (ret == TdrError.ErrorType.TDR_NO_ERROR)
            {
                dest = (ushort)v;
            }
            return ret;
        }

        public TdrError.ErrorType readInt32(ref int dest)
        {
            ulong v;
            TdrError.ErrorType ret = ReadBits(4, out v);
            if (ret == TdrError.ErrorType.TDR_NO_ERROR)
            {
                dest = unchecked((int)v);
            }
            return ret;
        }

        public TdrError.ErrorType readUInt32(ref uint dest)
        {
            ulong v;
            TdrError.ErrorType ret = ReadBits(4, out v);
            if (ret == TdrError.ErrorType.TDR_NO_ERROR)
            {
                dest = (uint)v;
            }
            return ret;
        }

        public TdrError.ErrorType readInt64(ref long dest)
        {
            ulong v;
            TdrError.ErrorType ret = ReadBits(8, out v);
            if (ret == TdrError.ErrorType.TDR_NO_ERROR)
            {
                dest = unchecked((long)v);
            }
            return ret;
        }

        /// <summary>
        /// Copies count raw bytes into dest (which must hold them).
        /// </summary>
        public TdrError.ErrorType readCString(ref byte[] dest, int count)
        {
            if (dest == null)
            {
                return TdrError.ErrorType.TDR_ERR_ARG_IS_NULL;
            }
            if (count > dest.Length)
            {
                return TdrError.ErrorType.TDR_ERR_STR_LEN_TOO_BIG;
            }
            int at;
            if (!Take(count, out at))
            {
                return TdrError.ErrorType.TDR_ERR_SHORT_BUF_FOR_READ;
            }
            Buffer.BlockCopy(m_Buf, at, dest, 0, count);
            return TdrError.ErrorType.TDR_NO_ERROR;
        }
    }

    /// <summary>
    /// Writes big-endian values into a byte buffer, front to back, never past the length given.
    /// </summary>
    public class TdrWriteBuf
    {
        private byte[] m_Buf;
        private int m_Pos;
        private int m_Length;

        public TdrWriteBuf(ref byte[] ptr, int len)
        {
            m_Buf = ptr;
            m_Pos = 0;
            m_Length = ptr == null ? 0 : Math.Min(len, ptr.Length);
        }

        public int getUsedSize()
        {
            return m_Pos;
        }

        public int getLeftSize()
        {
            return m_Length - m_Pos;
        }

        public byte[] getBeginPtr()
        {
            return m_Buf;
        }

        private TdrError.ErrorType WriteBits(ulong value, int count)
        {
            if (m_Length - m_Pos < count)
            {
                return TdrError.ErrorType.TDR_ERR_SHORT_BUF_FOR_WRITE;
            }
            for (int i = count - 1; i >= 0; i--)
            {
                m_Buf[m_Pos + i] = (byte)value;
                value >>= 8;
            }
            m_Pos += count;
            return TdrError.ErrorType.TDR_NO_ERROR;
        }

        public TdrError.ErrorType writeUInt8(byte src)
        {
            return WriteBits(src, 1);
        }

        public TdrError.ErrorType writeInt16(short src)
        {
            return WriteBits(unchecked((ushort)src), 2);
        }

        public TdrError.ErrorType writeUInt16(ushort src)
        {
            return WriteBits(src, 2);
        }

        public TdrError.ErrorType writeInt32(int src)
        {
            return WriteBits(unchecked((uint)src), 4);
        }

        public TdrError.ErrorType writeUInt32(uint src)
        {
            return WriteBits(src, 4);
        }

        public TdrError.ErrorType writeInt64(long src)
        {
            return WriteBits(unchecked((ulong)src), 8);
        }

        /// <summary>
        /// Writes the first count bytes of src as they are.
        /// </summary>
        public TdrError.ErrorType writeCString(byte[] src, int count)
        {
            if (src == null)
            {
                return TdrError.ErrorType.TDR_ERR_ARG_IS_NULL;
            }
            if (count > src.Length)
            {
                return TdrError.ErrorType.TDR_ERR_STR_LEN_TOO_BIG;
            }
            if (m_Length - m_Pos < count)
            {
                return TdrError.ErrorType.TDR_ERR_SHORT_BUF_FOR_WRITE;
            }
            Buffer.BlockCopy(src, 0, m_Buf, m_Pos, count);
            m_Pos += count;
            return TdrError.ErrorType.TDR_NO_ERROR;
        }
    }
}
