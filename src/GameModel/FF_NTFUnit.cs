namespace GameModel
{
    /// <summary>
    /// Lobby room notices kept in LobbyRoomModel's queue until the room state can run them.
    /// </summary>
    public enum EFFNtfType
    {
        FFNET_LobbyRoomInfo,
        FFNET_LobbyChangeLeader,
        FFNET_LobbyLobbyRoomAddMember,
        FFNET_LobbyLobbyRoomRemoveMember,
        FFNET_LobbyKicked,
        FFNET_LobbyReady,
        FFNET_LobbySwitchCamp,
        FFNET_LobbySwitchWatch,
        FFNET_LobbyAddWatcher,
        FFNET_LobbyRemoveWatcher,
        FFNET_LobbySetLockState,
        FFNET_LobbyChangeLevelNtf,
        FFNET_LobbyChangeScoreState,
        FFNET_LobbyBuddyUp,
        FFNET_LobbyPickHeroData,
        FFNET_LobbyStartFight,
    }

    /// <summary>
    /// One queued lobby room notice: its kind and the message.
    /// </summary>
    public class FF_NTFUnit
    {
        public EFFNtfType type;
        public ProtoBuf.IExtensible ntf;
    }
}
