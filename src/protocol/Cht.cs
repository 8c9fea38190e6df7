// Protocol (protobuf-net contracts): messages of the Cht service and the data types they carry.
using System;
using System.Collections.Generic;
using ProtoBuf;

namespace protocol
{
    /// <summary>
    /// Defines the contracts for the chat channel server: authenticate with user_id and
    /// verify_code, then enter or leave a room by channel, with entry also carrying passport and
    /// passport_ex. Incoming chat arrives as Cht2CChatMessageNtf. It repeats the request's channel,
    /// chat_message and lobby_room_info under the same numbers 1 to 3 and adds sender info,
    /// timestamp, a top flag, type and voice_key. The response types declare no members.
    /// </summary>
    [ProtoContract]
    public class C2ChtAuthRequest : Extensible
    {
        /// <summary>
        /// Unsigned 64-bit here, while user_id in ChatPlayerInfo and the chat messages is a signed
        /// long, so passing one to the other needs a cast.
        /// </summary>
        [ProtoMember(1)]
        public ulong user_id { get; set; }
        [ProtoMember(2)]
        public int verify_code { get; set; }
    }

    [ProtoContract]
    public class C2ChtAuthResponse : Extensible
    {
    }

    [ProtoContract]
    public class C2ChtEnterRoomRequest : Extensible
    {
        /// <summary>
        /// channel, passport and passport_ex use the same numbers and types as fields 1 to 3 of
        /// S2CChatAuthNtf, so those values can be copied across directly.
        /// </summary>
        [ProtoMember(1)]
        public string channel { get; set; }
        [ProtoMember(2)]
        public long passport { get; set; }
        [ProtoMember(3)]
        public long passport_ex { get; set; }
    }

    [ProtoContract]
    public class C2ChtEnterRoomResponse : Extensible
    {
    }

    [ProtoContract]
    public class C2ChtLeaveRoomRequest : Extensible
    {
        [ProtoMember(1)]
        public string channel { get; set; }
    }

    [ProtoContract]
    public class C2ChtLeaveRoomResponse : Extensible
    {
    }

    [ProtoContract]
    public class ChatPlayerInfo : Extensible
    {
        [ProtoMember(1)]
        public MasterShowInfo master_show_info { get; set; }
        /// <summary>
        /// Spelled nickName, while other contracts use nick_name. The wire uses only the number, so
        /// the spelling matters to C# callers alone.
        /// </summary>
        [ProtoMember(2)]
        public string nickName { get; set; }
        [ProtoMember(3)]
        public long user_id { get; set; }
    }

    [ProtoContract]
    public class Cht2CChatMessageNtf : Extensible
    {
        [ProtoMember(1)]
        public string channel { get; set; }
        [ProtoMember(2)]
        public string chat_message { get; set; }
        [ProtoMember(3)]
        public LobbyRoomUnitInfo lobby_room_info { get; set; }
        [ProtoMember(4)]
        public ChatPlayerInfo player_info { get; set; }
        /// <summary>
        /// A long; the message does not define its unit.
        /// </summary>
        [ProtoMember(5)]
        public long timestamp { get; set; }
        [ProtoMember(6)]
        public bool top { get; set; }
        [ProtoMember(7)]
        public int type { get; set; }
        /// <summary>
        /// A string that may be null when the message has no voice part.
        /// </summary>
        [ProtoMember(8)]
        public string voice_key { get; set; }
    }
}
