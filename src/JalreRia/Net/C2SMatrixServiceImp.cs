/*
 * Forwards the two formation pushes, the player's own built matrix and another player's fight
 * matrix, to Global.Messenger under separate IDs, and drops null payloads.
 */
using System;
using protocol;

namespace JalreRia
{
    /// <summary>
    /// Matrix (formation) pushes: the own build and another player's fight matrix.
    /// </summary>
    public class C2SMatrixServiceImp : protocol.C2SMatrixService
    {
        public override void BuildMatrixInfoNtf(IRpcController controller, MatrixInfo ntf, Action<Void> done)
        {
            if (ntf != null)
            {
                Global.Messenger.Broadcast<MatrixInfo>(DgMsgID.eBroadCast_NotifyBuildMatrixInfo, ntf);
            }
        }

        public override void OtherMatrixNtf(IRpcController controller, MatrixFightInfo ntf, Action<Void> done)
        {
            if (ntf != null)
            {
                // The other player's matrix arrives as MatrixFightInfo rather than MatrixInfo, so
                // its listeners take that type.
                Global.Messenger.Broadcast<MatrixFightInfo>(DgMsgID.eBroadCast_NotifyOtherMatrix, ntf);
            }
        }
    }
}
