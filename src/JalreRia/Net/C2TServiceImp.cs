/*
 * Forwards the two line-entry pushes, the line to enter and the confirmation that it was entered,
 * to Global.Messenger under the gate-server IDs, and drops null payloads.
 */
using System;
using protocol;

namespace JalreRia
{
    /// <summary>
    /// Town server pushes: the line to enter and its success, for GateServerConnection.
    /// </summary>
    public class C2TServiceImp : protocol.C2TService
    {
        public override void EnterLineNtf(IRpcController controller, S2CEnterLineNtf ntf, Action<Void> done)
        {
            if (ntf != null)
            {
                Global.Messenger.Broadcast<S2CEnterLineNtf>(DgMsgID.DgMsgID_GateServer_EnterLine, ntf);
            }
        }

        public override void EnterLineSuccessNtf(IRpcController controller, S2CEnterLineSuccessNtf ntf, Action<Void> done)
        {
            if (ntf != null)
            {
                // Each push has its own ID and type, so a listener for one does not receive the
                // other.
                Global.Messenger.Broadcast<S2CEnterLineSuccessNtf>(DgMsgID.DgMsgID_GateServer_EnterLineSuccess, ntf);
            }
        }
    }
}
