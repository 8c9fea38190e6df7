/*
 * Chat channels; None is 0, so World through Lobby are 1 to 6.
 */
namespace GameData
{
    public enum eChatChannel
    {
        None = 0,
        World,
        Guild,
        Private,
        System,
        Room,
        Lobby,
    }
}
