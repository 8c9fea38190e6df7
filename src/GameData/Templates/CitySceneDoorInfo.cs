/*
 * Describes one door of a city scene: its id, template, trigger area x and y, jump type and jump
 * point, the destination scene and door, and an entry area.
 */
using System.Collections.Generic;

namespace GameData
{
    public partial class CitySceneDoorInfo
    {
        public LSVector jumpPointPosition;
        public int nDestinationDoorId;
        public int nDestinationId;
        public int nId;
        public int nJumpType;
        public int nTemplateId;
        public int nTriggerAreaX;
        public int nTriggerAreaY;
        public EnterBornPos enterBornPos;
        public string strName;
    }
}
