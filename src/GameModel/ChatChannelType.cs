namespace GameModel
{
    /// <summary>
    /// Channel ids of a chat message (ChatMessageData.iChannelId) that the chat screens tell apart.
    /// </summary>
    public enum ChatChannelType
    {
        None = 0,
        Team = 1,
        Lobby = 2,
    }
}
