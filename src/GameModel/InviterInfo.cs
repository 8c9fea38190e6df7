using GameData;
using JalreRia;

namespace GameModel
{
    /// <summary>
    /// An invitation the player received: who invites to which match and room, the copy it is
    /// for, the difficulty label and when it arrived (Time.time).
    /// </summary>
    public class InviterInfo
    {
        public long userID;
        public int matchmakingID;
        public long roomid;
        public stUICopyDesInfo copyInfo;
        public int nMatchType;
        public string strDiff;
        public float systime;

        public InviterInfo(InviteInstance instance, stUICopyDesInfo copyInfo, int matchType, string diffStr, float time)
        {
            userID = instance.userID;
            matchmakingID = instance.matchmakingID;
            roomid = instance.room_id;
            this.copyInfo = copyInfo;
            nMatchType = matchType;
            strDiff = diffStr;
            systime = time;
        }
    }
}
