/*
 * Chat emotion sizes and server channel codes, the channels pinned to 1 through 4.
 */
namespace GameModel
{
    public enum eChatEmotionType
    {
        None,
        Small,//小表情
        Big,//大表情
    }

    public enum eServerChannel
    {
        world_channel = 1,
        guild_channel = 2,
        room_channel = 3,
        none_channel = 4,
    }
}
