namespace GameModel
{
    /// <summary>
    /// The guild's state in one guild challenge: times used and bought, best damage and boss
    /// level, and when it closes.
    /// </summary>
    public class CGuildChallengeInfo
    {
        public int id;
        public int copyID;
        public int battleTimes;
        public int buyTimes;
        public long maxHurtHp;
        public int maxKillBossLevel;
        public long overTime;
    }
}
