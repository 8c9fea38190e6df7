using System;
using System.IO;
using System.Text;
using RpcCommon;

namespace RpcCommon
{
    /// <summary>
    /// Kind of a frame on the gate WebSocket.
    /// </summary>
    public enum FrameKind : byte
    {
        /// <summary>client to server: a service method call that waits for a reply</summary>
        Request = 1,
        /// <summary>server to client: the reply to the request with the same sequence id</summary>
        Response = 2,
        /// <summary>server to client: the request with the same sequence id failed; body is protocol.Error</summary>
        Error = 3,
        /// <summary>server to client: a push with no reply; delivered to the registered services</summary>
        Notice = 4,
    }

    /// <summary>
    /// One RPC frame. Every WebSocket binary message carries exactly one frame. The frame types
    /// are common to the client (net.TcpProtocol) and the server stand-in.
    /// </summary>
    public class Frame
    {
        public FrameKind kind;
        /// <summary>Request sequence id, echoed by its Response/Error; 0 for notices.</summary>
        public uint seq;
        /// <summary>Service name (e.g. "C2SBagService"); may be empty on a notice.</summary>
        public string service = "";
        /// <summary>Method name (e.g. "GetAllBagInfo"); may be empty on a notice.</summary>
        public string method = "";
        /// <summary>Full type name of the body message (e.g. "protocol.C2SAllBagInfoRequest").</summary>
        public string bodyType = "";
        /// <summary>Request only: full type name of the expected response message.</summary>
        public string replyType = "";
        /// <summary>Protobuf-encoded body.</summary>
        public byte[] body = new byte[0];
    }
}

namespace net.Network
{
    /// <summary>
    /// Wire layout of a frame, shared by the client (TcpProtocol) and the server stand-in:
    /// <code>
    /// byte   kind
    /// uint32 seq            (little endian)
    /// string service        (uint16 byte length + UTF-8)
    /// string method
    /// string bodyType
    /// string replyType
    /// uint32 bodyLength, then bodyLength bytes of protobuf
    /// </code>
    /// </summary>
    public static class Framing
    {
        public static byte[] Pack(Frame frame)
        {
            using (MemoryStream ms = new MemoryStream())
            using (BinaryWriter w = new BinaryWriter(ms))
            {
                w.Write((byte)frame.kind);
                w.Write(frame.seq);
                WriteString(w, frame.service);
                WriteString(w, frame.method);
                WriteString(w, frame.bodyType);
                WriteString(w, frame.replyType);
                byte[] body = frame.body ?? new byte[0];
                w.Write((uint)body.Length);
                w.Write(body);
                w.Flush();
                return ms.ToArray();
            }
        }

        /// <summary>
        /// Reads one frame from data[0..count); throws InvalidDataException on a short or malformed frame.
        /// </summary>
        public static Frame Unpack(byte[] data, int count)
        {
            try
            {
                using (MemoryStream ms = new MemoryStream(data, 0, count))
                using (BinaryReader r = new BinaryReader(ms))
                {
                    Frame frame = new Frame();
                    frame.kind = (FrameKind)r.ReadByte();
                    frame.seq = r.ReadUInt32();
                    frame.service = ReadString(r);
                    frame.method = ReadString(r);
                    frame.bodyType = ReadString(r);
                    frame.replyType = ReadString(r);
                    uint len = r.ReadUInt32();
                    if (len > count)
                        throw new InvalidDataException("frame body length " + len + " exceeds frame size " + count);
                    frame.body = r.ReadBytes((int)len);
                    if (frame.body.Length != len)
                        throw new InvalidDataException("frame body truncated");
                    return frame;
                }
            }
            catch (EndOfStreamException e)
            {
                throw new InvalidDataException("frame truncated", e);
            }
        }

        private static void WriteString(BinaryWriter w, string s)
        {
            byte[] bytes = Encoding.UTF8.GetBytes(s ?? "");
            if (bytes.Length > ushort.MaxValue)
                throw new ArgumentException("frame string too long");
            w.Write((ushort)bytes.Length);
            w.Write(bytes);
        }

        private static string ReadString(BinaryReader r)
        {
            int len = r.ReadUInt16();
            byte[] bytes = r.ReadBytes(len);
            if (bytes.Length != len)
                throw new EndOfStreamException();
            return Encoding.UTF8.GetString(bytes);
        }
    }
}
