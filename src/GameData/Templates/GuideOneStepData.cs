/*
 * One step of a guide serial: its events, begin flag, previous step index, wait time, handle type
 * and parameters, disappear list, and a link back to its GuideSerialData.
 */
using System.Collections.Generic;

namespace GameData
{
    public partial class GuideOneStepData
    {
        public int EventId;
        public int FinishEvent;
        public bool isBegin;
        public int PreStepSerialIdx;
        public int waitTime;
        public int HandleType;
        public GuideSerialData mySerialData;
        public List<int> disAppearList = new List<int>();
        public List<string> HandleParam = new List<string>();
    }
}
