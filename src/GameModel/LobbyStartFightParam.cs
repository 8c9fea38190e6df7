namespace GameModel
{
    /// <summary>
    /// Which lobby room asks to start its fight (sent with MSG_Copy_ReqLobbyStartFight).
    /// </summary>
    public class LobbyStartFightParam
    {
        public int matchmaking_id;
        public long room_id;
        public LobbyRoomType room_type;
    }
}
