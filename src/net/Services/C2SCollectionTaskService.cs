using System;
using net.Rpc;

namespace protocol
{
    /// <summary>
    /// Service with no request or push that this version of the client uses; its Imp registers it on the gate.
    /// </summary>
    public class C2SCollectionTaskService : RpcService
    {
    }
}
