using JalreRia;

namespace GameModel
{
    /// <summary>
    /// A friend or recent teammate as the level-team invite list shows them, with the invite
    /// status derived from their online / fighting state.
    /// </summary>
    public class CLevelTeamFrinedInfo
    {
        /// <summary>
        /// check_can_battle value of a player who has no battle times left.
        /// </summary>
        public const int NO_BATTLE_TIMES = 31;

        public long userid;
        public string nickName;
        public int nheadIcon;
        public int nLevel;
        public int nSeverid;
        public int ncur_entity;
        public int ncur_star;
        public int ncur_rouse;
        public int ncur_break;
        public long nfight_score;
        public long nfight_score_pvp;
        public long nLastLogoutTime;
        public int nLeaveTime;
        public bool isOnline;
        /// <summary>
        /// Server status: 0 offline, 1 fighting, otherwise online.
        /// </summary>
        public int nstatus;
        public int check_can_battle;
        /// <summary>
        /// 0 not invited yet, 1 invited, 2 accepted.
        /// </summary>
        public int nInvited;
        public LevelTeamStatus status;

        /// <summary>
        /// Offline and fighting come first, then no battle times left, then the invite state.
        /// </summary>
        public void SetStatus()
        {
            if (nstatus == 0)
            {
                status = LevelTeamStatus.OffLine;
            }
            else if (nstatus == 1)
            {
                status = LevelTeamStatus.Fighting;
            }
            else if (check_can_battle == NO_BATTLE_TIMES)
            {
                status = LevelTeamStatus.TimesNoEnough;
            }
            else
            {
                switch (nInvited)
                {
                    case 0:
                        status = LevelTeamStatus.Invite;
                        break;
                    case 1:
                        status = LevelTeamStatus.HasInvite;
                        break;
                    case 2:
                        status = LevelTeamStatus.AsseptInvite;
                        break;
                    default:
                        break;
                }
            }
        }
    }
}
