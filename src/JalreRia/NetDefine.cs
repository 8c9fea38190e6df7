namespace JalreRia
{
    /// <summary>
    /// 网络链接报错原因
    /// </summary>
    public enum NetDisconnectReason
    {
        /// <summary>
        /// client is 0, so an unset reason reads as client.
        /// </summary>
        client,
        server,
    }

    /// <summary>
    /// 网络状态
    /// </summary>
    public enum NetStateID
    {
        /// <summary>
        /// Start is 0, and the states follow declared order through End at 4; Root, after them, is 5.
        /// </summary>
        Start,
        Wait,
        SilentReconnect,
        Reconnect,
        End,
        Root,
    }

    public enum TryRequeatType
    {
        TryRequeatType_BossWar,
        TryRequeatType_Challenge,
        TryRequeatType_OfflinePk,
        TryRequeatType_Pvm,
        TryRequeatType_Pvp,
        TryRequeatType_TSport,
        TryRequeatType_Team,
        TryRequeatType_CloseSession,
    }
}
