using System.Collections.Generic;
using protocol;

namespace BattleLogic
{
    /// <summary>
    /// What the win screen of a PvE battle shows: the score reply of the server
    /// (C2SBattleGetScoreResponse) or, for a stand-alone battle, the local result.
    /// </summary>
    public class BattleScoreData
    {
        public List<PrizeShowItem> prize_show_item = new List<PrizeShowItem>();
        public List<ConvertItem> convert_show_item = new List<ConvertItem>();
        public int copyId;
        public int level;
        public int score;
        public int grade;
        public int stars;
        public int score_Blood;
        public int score_Boss;
        public int score_Fight;
        public long score_Time;
        public long time;
        public int time_best;
    }

    /// <summary>
    /// Actions that a battle asks of the UI through DgMsgID.UI_DELEGATE_DOACTION.
    /// </summary>
    public enum EnumUIDelegateAction_Sub
    {
        /// <summary>Show or hide the battle timer (param: bool show).</summary>
        SHOW_HIDE_TIMECAL = 1,
    }
}
