/*
 * A TplNumber time point with a list of skill ids, which starts empty.
 */
using System.Collections.Generic;

namespace GameData
{
    public partial class BehaviorTimeSkillData
    {
        public TplNumber fTimePoint;
        public List<int> probSkillList = new List<int>();
    }
}
