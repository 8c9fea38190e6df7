/*
 * Identifies one copy by copy, group and level ids, trial and abyss ids, a challenge type, a
 * MatchType and a GameStateType.
 */
using System.Collections.Generic;

namespace GameData
{
    public partial class sCopyUnit
    {
        public int abyssLevelId;
        public int ChallengeCopyType;
        public MatchType MatchType;
        public int nCopyID;
        public int nGroupID;
        public int nLevel;
        public int trialId;
        public GameStateType type;
    }
}
