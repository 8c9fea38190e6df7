// Protocol (protobuf-net contracts): messages of the Async service and the data types they carry.
using System;
using System.Collections.Generic;
using ProtoBuf;

namespace protocol
{
    [ProtoContract]
    public class AsyncInfo : Extensible
    {
        [ProtoMember(1)]
        public int rank { get; set; }
    }

    [ProtoContract]
    public class C2SAsyncBattleRequest : Extensible
    {
        [ProtoMember(1)]
        public long async_player_id { get; set; }
        [ProtoMember(2)]
        public int copyid { get; set; }
        [ProtoMember(3)]
        public int rank { get; set; }
    }

    [ProtoContract]
    public class C2SAsyncBattleResponse : Extensible
    {
        /// <summary>
        /// Stays null when the decoded payload has no field 1, so callers should check it before
        /// reading through it.
        /// </summary>
        [ProtoMember(1)]
        public BattleAddrInfo response { get; set; }
    }

    /// <summary>
    /// This contract declares no members, so a fresh instance encodes to zero bytes. Because it
    /// derives from Extensible, any fields that arrive are kept and written back when the instance
    /// is re-encoded.
    /// </summary>
    [ProtoContract]
    public class C2SGetAsyncScoreRequest : Extensible
    {
    }

    [ProtoContract]
    public class C2SGetAsyncScoreResponse : Extensible
    {
    }

    [ProtoContract]
    public class C2SRefreshAsyncPlayerRequest : Extensible
    {
    }

    /// <summary>
    /// The single nested message sits under tag 1; a zero-length payload decodes with async_info
    /// left null.
    /// </summary>
    [ProtoContract]
    public class C2SRefreshAsyncPlayerResponse : Extensible
    {
        [ProtoMember(1)]
        public AsyncInfo async_info { get; set; }
    }
}
