namespace GameData
{
    /// <summary>
    /// An effect of the action data (played by an action event or a buff): which effect, what it
    /// follows and at which offset, and when it is cleared.
    /// </summary>
    public struct SEffectPlay
    {
        public string strEffectID;
        public bool bFollow;
        public string strFollowObj;
        public FlowType flowType;
        public LSVector RelatePos;
        public bool bAutoSwap;
        public bool bSlowByAni;
        public bool bNeedClearWhileAniEnd;
        public bool bNeedClearWhileStateEnd;
        public bool bNeedClearWhileActingEnd;
        public bool bNeedFaceRight;
        public string strAniName;
        public string strActingName;

        /// <summary>Defaults: no effect, not following, no offset, empty names.</summary>
        public static SEffectPlay Clear
        {
            get
            {
                SEffectPlay play = new SEffectPlay();
                play.strEffectID = string.Empty;
                play.strFollowObj = string.Empty;
                play.RelatePos = LSVector.Zero;
                play.strAniName = string.Empty;
                play.strActingName = string.Empty;
                return play;
            }
        }
    }
}
