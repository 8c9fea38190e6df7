/*
 * Holds an event id, a dispatch type and a UI child name.
 */
using System.Collections.Generic;

namespace GameData
{
    public partial class UITriggerData
    {
        public int DispatchType;
        public int EventId;
        public string UIChild;
    }
}
