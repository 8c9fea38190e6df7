/*
 * Holds one int-to-int dictionary, teamPropExtra, which starts null until it is assigned.
 */
using System.Collections.Generic;

namespace GameData
{
    public partial class CopyTeamPropExtra
    {
        public Dictionary<int, int> teamPropExtra;
    }
}
