using System.Collections.Generic;

namespace GameData
{
    public partial class MythicLevelRewardTbl
    {
    }
}
