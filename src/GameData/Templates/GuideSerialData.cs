using System.Collections.Generic;

namespace GameData
{
    public partial class GuideSerialData
    {
        public int Count;
        public List<ITriggerCondition> exceptCondition = new List<ITriggerCondition>();
        /// <summary>Rows of the conditions that exclude the serial (built by GuideSerialEx).</summary>
        public List<GuideTriCheckData> exceptCheckList = new List<GuideTriCheckData>();
        public int Guide_Mode;
        public int nowFinishCount;
        public int nowStepIdx;
        public List<GuideOneStepData> stepList = new List<GuideOneStepData>();
        public List<ITriggerCondition> triggerCondition = new List<ITriggerCondition>();
        /// <summary>Rows of the conditions the serial needs before it starts (built by GuideSerialEx).</summary>
        public List<GuideTriCheckData> triggerCheckList = new List<GuideTriCheckData>();
    }
}
