/*
 * Two guide trigger conditions. One passes when the guide data layer reports the given serial step
 * finished. The other limits how often a guide fires by comparing its finish count with its
 * allowed count.
 */
using GameData;

namespace JalreRia
{
    public class GuideStepTriggerCondition:ITriggerCondition
    {
        public bool CheckGuideCanTrigger(GuideSerialData data)
        {
            GuideNewData newData = DataLayer.Instance.guideNewData;
            if (newData.CheckStepFinish(data))
                return true;
            return false;
        }

        public GuideTriCheckData CheckData
        {
            get;
            set;
        }
    }

    public class FinishCountTriggerCondition : ITriggerCondition
    {
        public bool CheckGuideCanTrigger(GuideSerialData data)
        {
            // A Count of 0 means no limit; otherwise the check passes while there are fewer
            // finishes than Count, so Count 3 passes at 0 to 2 finishes and fails at 3.
            if (data.Count == 0)
            {
                return true;
            }
            else if (data.nowFinishCount < data.Count)
                return true;

            return false;
        }

        public GuideTriCheckData CheckData
        {
            get;
            set;
        }
    }
}
