// Connection enums of the network layer; in the global namespace, as RpcNet, because files of every
// namespace name them without a using.
/// <summary>
/// Which connection a call or a check goes to. The game talks to all its servers through the
/// gate, so every gate-side name is the gate connection; the watch (spectate) names are the
/// watch connection.
/// </summary>
public enum ServerType
{
    Gate = 0,
    Default = Gate,
    GateServer = Gate,
    ST_GATE = Gate,
    Center = Gate,
    LOBBY_SERVER = Gate,
    LOGIC = Gate,
    Master = Gate,
    TownServer = Gate,
    Robort = Gate,

    Watch = 1,
    WatchServer = Watch,
    GateWacthBattle = Watch,
}

/// <summary>
/// Transport and reconnect flavour of a connection. The gate runs over the WebSocket, so
/// WebSocket names the gate's states too.
/// </summary>
public enum TCPType
{
    GateTCP = 0,
    WebSocket = GateTCP,
    WatchTCP = 1,
}

/// <summary>
/// Why a connection was closed or failed; passed to TcpProtocol.OnError.
/// </summary>
public enum CloseType
{
    Uninitialized = 0,
    CONNECTFAILED,
    CloseByServer,
    InitiativeDisconnect,
    RequestTimeOut,
    ReconnectErrorTimeOut,
    PingTimeOut,
    CloseByLocal,
}
