/*
 * Forwards the server's common-mission status notification, when non-null, to the model layer's
 * mission data.
 */
using Global;
using protocol;
using System;

namespace JalreRia
{
    public class C2SCommonMissionServiceImp : C2SCommonMissionService
    {
        public override void CommonMissionStatusNtf(IRpcController controller, S2CCommonMissionStatusNtf request, Action<Void> done)
        {
            if (request != null)
            {
                GameModel.ModelLayer.Instance.missionModelData.OnCommonMissionUpdateNtf(request);
            }
        }
    }
}
