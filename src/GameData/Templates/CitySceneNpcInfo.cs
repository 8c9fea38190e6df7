/*
 * Places one NPC in a city scene: its uint id, template, position, trigger and HUD trigger areas,
 * name, HUD content and unlock condition string.
 */
using System.Collections.Generic;

namespace GameData
{
    public partial class CitySceneNpcInfo
    {
        public int nTemplateId;
        public int nHudTriggerAreaX;
        public int nHudTriggerAreaY;
        public uint nId;
        public int nTriggerAreaX;
        public int nTriggerAreaY;
        public string strHudCont;
        public string strName;
        public string strUnlockCondition;
        public LSVector vecPos;
    }
}
