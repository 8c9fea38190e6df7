namespace GameModel
{
    /// <summary>
    /// An online friend as the friend list keeps it.
    /// </summary>
    public class CFriendInfo
    {
        public long userid;
        public string nickName;
    }

    /// <summary>
    /// A player on the black list.
    /// </summary>
    public class BlackListInfo
    {
        public long userID;

        public BlackListInfo(protocol.BlackInfo info)
        {
            userID = info.user_id;
        }
    }
}
