/*
 * Holds an event id, an integer enter flag and an LVector3 target position.
 */
using System.Collections.Generic;

namespace GameData
{
    public partial class EntityTriggerData
    {
        public int EventId;
        public int isEnterTrigger;
        public LVector3 targetPosition;
    }
}
