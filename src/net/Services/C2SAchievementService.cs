using System;
using net.Rpc;

namespace protocol
{
    /// <summary>
    /// Client stub of the C2SAchievementService service. A request method sends its request through RpcNet; the reply goes to the
    /// controller's callback, then to done. A notice method is a server push, overridden by the Imp registered on the gate.
    /// </summary>
    public class C2SAchievementService : RpcService
    {
        #region 请求
        public void ActiveDegreeInfo(IRpcController controller, C2SAchievementActiveDegreeInfoRequest request, Action<C2SAchievementActiveDegreeInfoResponse> done = null)
        {
            CallMethod("ActiveDegreeInfo", controller, request, done);
        }
        #endregion

        #region 推送
        public virtual void AchieveListNtf(IRpcController controller, AchievementList request, Action<JalreRia.Void> done)
        {
            OnNoticeNotHandled("AchieveListNtf");
        }
        #endregion
    }
}
