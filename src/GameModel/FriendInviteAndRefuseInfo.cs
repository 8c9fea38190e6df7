namespace GameModel
{
    /// <summary>
    /// How often a friend refused the player's invites, and when last, for the invite cool-down.
    /// </summary>
    public class FriendInviteAndRefuseInfo
    {
        public long userid;
        public int refuseTimes;
        public float lastRefuseTime;
        public bool bNeedShowCountDown;
    }
}
