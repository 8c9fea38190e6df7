/*
 * One guild player skill level: attributes keyed by int id and a consume list, both starting
 * empty.
 */
using System.Collections.Generic;

namespace GameData
{
    public partial class GuildPlayerSkillLevel
    {
        public Dictionary<int, int> attrDic = new Dictionary<int, int>();
        public List<DoubleIntClass> consumeList = new List<DoubleIntClass>();
    }
}
