using System.Collections.Generic;

namespace GameData
{
    public partial class GuideSerialData
    {
        public int Count;
        public List<ITriggerCondition> exceptCondition = new List<ITriggerCondition>();
        public int Guide_Mode;
        public int nowFinishCount;
        public int nowStepIdx;
        public List<GuideOneStepData> stepList = new List<GuideOneStepData>();
        public List<ITriggerCondition> triggerCondition = new List<ITriggerCondition>();
    }
}
