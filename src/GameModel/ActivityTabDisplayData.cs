using System.Collections.Generic;

namespace GameModel
{
    /// <summary>
    /// The tabs of the recharge event panel, gathered from the activity models that offer them.
    /// </summary>
    public class ActivityTabDisplayData : ModelData
    {
        public List<RechargeEventTabInfo> GetRechargeEventTabInfos()
        {
            ModelLayer layer = ModelLayer.Instance;
            List<RechargeEventTabInfo> tabs = new List<RechargeEventTabInfo>();
            tabs.AddRange(layer.festivalEvtData.GetRechargeEventTabInfos());
            tabs.AddRange(layer.communityMediaData.GetRechargeEventTabInfos());
            tabs.AddRange(layer.groupPurchMulData.GetRechargeEventTabInfos());
            tabs.AddRange(layer.generalsAward.GetRechargeEventTabInfos());
            tabs.Sort((a, b) => a.sortID.CompareTo(b.sortID));
            return tabs;
        }

        /// <summary>
        /// Activity id of the first tab of that event type; 0 when no such tab is shown.
        /// </summary>
        public int GetRechargeEventActID(RechargeEventType type)
        {
            List<RechargeEventTabInfo> tabs = GetRechargeEventTabInfos();
            for (int i = 0; i < tabs.Count; i++)
            {
                if (tabs[i].type == type)
                    return tabs[i].actID;
            }
            return 0;
        }
    }
}
