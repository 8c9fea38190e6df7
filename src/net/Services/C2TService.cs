/*
 * Client stub for the town server. Each request method hands its method name, controller, request
 * and optional done callback to RpcService.CallMethod. The two notice methods are virtual and only
 * call OnNoticeNotHandled until a subclass overrides them. Their third parameter,
 * Action<JalreRia.Void>, is the signature TcpProtocol.OnNotice looks for when it routes a pushed
 * S2C message.
 */
using System;
using net.Rpc;

namespace protocol
{
    /// <summary>
    /// Town server service: enter the line, town players, moving, leaving; its pushes go to C2TServiceImp.
    /// </summary>
    public class C2TService : RpcService
    {
        #region 请求
        public void MovingReq(IRpcController controller, C2TMovingRequest request, Action<C2TMovingResponse> done = null)
        {
            CallMethod("MovingReq", controller, request, done);
        }

        public void GetTownPlayerList(IRpcController controller, C2TGetTownPlayerListRequest request, Action<C2TGetTownPlayerListResponse> done = null)
        {
            CallMethod("GetTownPlayerList", controller, request, done);
        }

        public void EnterLine(IRpcController controller, C2TEnterLineRequest request, Action<C2TEnterLineResponse> done = null)
        {
            CallMethod("EnterLine", controller, request, done);
        }

        public void LeaveTown(IRpcController controller, C2TLeaveTownRequest request, Action<C2TLeaveTownResponse> done = null)
        {
            CallMethod("LeaveTown", controller, request, done);
        }
        #endregion

        #region 推送
        /// <summary>
        /// TcpProtocol calls this with null for both controller and done, so an override must not
        /// invoke done.
        /// </summary>
        public virtual void EnterLineNtf(IRpcController controller, S2CEnterLineNtf request, Action<JalreRia.Void> done)
        {
            OnNoticeNotHandled("EnterLineNtf");
        }

        public virtual void EnterLineSuccessNtf(IRpcController controller, S2CEnterLineSuccessNtf request, Action<JalreRia.Void> done)
        {
            OnNoticeNotHandled("EnterLineSuccessNtf");
        }
        #endregion
    }
}
