// Protocol (protobuf-net contracts): messages of the Gate service and the data types they carry.
using System;
using System.Collections.Generic;
using ProtoBuf;

namespace protocol
{
    /// <summary>
    /// A message with no members encodes to an empty body. Because it derives from Extensible,
    /// unknown fields sent by a newer peer are still kept across a decode and re-encode.
    /// </summary>
    [ProtoContract]
    public class C2NCloseSessionRequest : Extensible
    {
    }

    [ProtoContract]
    public class C2NCloseSessionResponse : Extensible
    {
    }

    [ProtoContract]
    public class C2NLoginGateBattleRequest : Extensible
    {
        [ProtoMember(1)]
        public int server_id { get; set; }
    }

    [ProtoContract]
    public class C2NLoginGateBattleResponse : Extensible
    {
    }

    [ProtoContract]
    public class C2NLoginGateChatRequest : Extensible
    {
        [ProtoMember(1)]
        public int server_id { get; set; }
    }

    [ProtoContract]
    public class C2NLoginGateChatResponse : Extensible
    {
    }

    /// <summary>
    /// channel and uid are strings with tag bytes 10 and 26, computed as (1 &lt;&lt; 3) | 2 and (3
    /// &lt;&lt; 3) | 2. A null string is left off the wire rather than sent as empty.
    /// </summary>
    [ProtoContract]
    public class C2NLoginGateRequest : Extensible
    {
        [ProtoMember(1)]
        public string channel { get; set; }
        [ProtoMember(2)]
        public int region_id { get; set; }
        [ProtoMember(3)]
        public string uid { get; set; }
    }

    [ProtoContract]
    public class C2NLoginGateTownRequest : Extensible
    {
        [ProtoMember(1)]
        public int server_id { get; set; }
    }

    [ProtoContract]
    public class C2NLoginGateTownResponse : Extensible
    {
    }

    [ProtoContract]
    public class C2NLogoutGateBattleRequest : Extensible
    {
        [ProtoMember(1)]
        public int server_id { get; set; }
    }

    [ProtoContract]
    public class C2NLogoutGateBattleResponse : Extensible
    {
    }

    [ProtoContract]
    public class C2NNewSessionRequest : Extensible
    {
    }

    /// <summary>
    /// The session_id and token returned here have the same types as fields 2 and 3 of
    /// C2NReconnectSessionRequest. Both use unsigned varints, so a value of 0 is never written and
    /// decodes as 0.
    /// </summary>
    [ProtoContract]
    public class C2NNewSessionResponse : Extensible
    {
        [ProtoMember(1)]
        public ulong session_id { get; set; }
        [ProtoMember(2)]
        public uint token { get; set; }
    }

    [ProtoContract]
    public class C2NReconnectSessionRequest : Extensible
    {
        /// <summary>
        /// serial is field 1 ahead of the session pair. Renaming these properties leaves the wire
        /// format unchanged, because protobuf-net matches fields by number rather than by name.
        /// </summary>
        [ProtoMember(1)]
        public uint serial { get; set; }
        [ProtoMember(2)]
        public ulong session_id { get; set; }
        [ProtoMember(3)]
        public uint token { get; set; }
    }

    [ProtoContract]
    public class C2NReconnectSessionResponse : Extensible
    {
    }
}
