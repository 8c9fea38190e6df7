namespace JalreRia
{
    /// <summary>
    /// The gate's quick reconnect with no UI: the watch connection's, aimed at the gate.
    /// </summary>
    internal class NetworkState_Gate_SilentReconnect : NetworkState_Watch_SilentReconnect
    {
        public NetworkState_Gate_SilentReconnect(State parent, int stateID)
            : base(parent, stateID)
        {
        }

        protected override void Reconnect()
        {
            NetworkState_Gate_Reconnect.ReconnectGate();
        }
    }
}
