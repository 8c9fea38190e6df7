// Protocol (protobuf-net contracts): messages of the Chat service and the data types they carry.
using System;
using System.Collections.Generic;
using ProtoBuf;

namespace protocol
{
    /// <summary>
    /// Defines the chat contracts sent through the main server. A client sends a channel, message
    /// text, optional lobby room info, type and user_id. G2CBattleChatNtf relays battle words with
    /// a user id. S2CChatAuthNtf hands out channel, passport, passport_ex and verify_code; these
    /// appear as the same-numbered channel, passport and passport_ex fields of
    /// C2ChtEnterRoomRequest in Cht.cs.
    /// </summary>
    [ProtoContract]
    public class C2SChatMessageRequest : Extensible
    {
        [ProtoMember(1)]
        public string channel { get; set; }
        [ProtoMember(2)]
        public string chat_message { get; set; }
        /// <summary>
        /// A nested LobbyRoomUnitInfo from Common.cs that is null when absent.
        /// </summary>
        [ProtoMember(3)]
        public LobbyRoomUnitInfo lobby_room_info { get; set; }
        [ProtoMember(4)]
        public int type { get; set; }
        [ProtoMember(5)]
        public long user_id { get; set; }
    }

    [ProtoContract]
    public class C2SChatMessageResponse : Extensible
    {
    }

    [ProtoContract]
    public class G2CBattleChatNtf : Extensible
    {
        [ProtoMember(1)]
        public long user_id { get; set; }
        [ProtoMember(2)]
        public string words { get; set; }
    }

    [ProtoContract]
    public class S2CChatAuthNtf : Extensible
    {
        [ProtoMember(1)]
        public string channel { get; set; }
        /// <summary>
        /// passport and passport_ex are two separate 64-bit fields, sent and checked as a pair by
        /// whatever reads them.
        /// </summary>
        [ProtoMember(2)]
        public long passport { get; set; }
        [ProtoMember(3)]
        public long passport_ex { get; set; }
        /// <summary>
        /// A signed int here, while the verify_code in C2TEnterLineRequest is a uint.
        /// </summary>
        [ProtoMember(4)]
        public int verify_code { get; set; }
    }
}
