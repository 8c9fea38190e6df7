/*
 * A PerformTrigger that adds the id of one NPC, nNpcId.
 */
using System.Collections.Generic;

namespace GameData
{
    public partial class PerformTrigger_Npc_Menu : PerformTrigger
    {
        public int nNpcId;
    }
}
