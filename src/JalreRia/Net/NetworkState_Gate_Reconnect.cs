namespace JalreRia
{
    /// <summary>
    /// The gate's visible reconnect: the watch connection's reconnect state, aimed at the gate.
    /// </summary>
    internal class NetworkState_Gate_Reconnect : NetworkState_Watch_Reconnect
    {
        public NetworkState_Gate_Reconnect(State parent, int stateID)
            : base(parent, stateID)
        {
        }

        protected override void Reconnect()
        {
            ReconnectGate();
        }

        internal static void ReconnectGate()
        {
            // The gate is reached at the server chosen from the server list.
            HttpDes server = HttpServer.hCurServer;
            if (server == null)
            {
                LSLog.LogError("[NetworkState_Gate] no current server to reconnect to");
                return;
            }
            RpcNet.Instance.ReConnect(ServerType.GateServer, server.strHttpIP, int.Parse(server.strHttpPort), server.nZoneId);
        }
    }
}
