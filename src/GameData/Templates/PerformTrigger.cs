/*
 * Base trigger carrying its PerformTriggerType; PerformTrigger_Npc_Menu derives from it.
 */
using System.Collections.Generic;

namespace GameData
{
    public partial class PerformTrigger
    {
        public PerformTriggerType eType;
    }
}
