/*
 * Pairs a PerformTriggerType with an untyped object array of parameters.
 */
using System.Collections.Generic;

namespace GameData
{
    public partial class PerformTriggerParam
    {
        public object[] paramList;
        public PerformTriggerType type;
    }
}
