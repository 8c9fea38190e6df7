/*
 * Holds a path id, its system id and a star level.
 */
using System.Collections.Generic;

namespace GameData
{
    public partial class GrowthPathTemplate
    {
        public int nPathID;
        public int nPathSystemID;
        public int nStarLevel;
    }
}
