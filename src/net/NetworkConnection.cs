namespace net
{
    /// <summary>
    /// One server connection owned by RpcNet (gate or watch). Subclasses run their own login
    /// handshake over tcpProtocol and say when they count as connected.
    /// </summary>
    public abstract class NetworkConnection
    {
        protected TcpProtocol tcpProtocol;
        protected int serverID;

        /// <summary>
        /// Set by RpcNet.ReConnect and cleared by RpcNet.Connect before Connect is called, so
        /// OnConnected knows whether to resume the session or start a new one.
        /// </summary>
        protected internal bool bReconnect;

        public virtual void Update()
        {
            if (tcpProtocol != null)
            {
                tcpProtocol.Update();
                if (tcpProtocol.IsConnect())
                    tcpProtocol.ProcessPackets();
            }
        }

        public abstract void Connect(string strAdd, int nPort, int nServerID);

        public virtual bool IsConnect()
        {
            return tcpProtocol != null && tcpProtocol.IsConnect();
        }

        public virtual bool IsConnectTown()
        {
            return IsConnect();
        }

        public virtual void Close()
        {
            if (tcpProtocol != null)
            {
                tcpProtocol.CloseConnectByLocal();
                tcpProtocol.Final();
            }
        }

        public virtual void Shutdown()
        {
            if (tcpProtocol != null)
                tcpProtocol.CloseConnectByLocal();
        }

        public virtual void Finalized()
        {
            Close();
            tcpProtocol = null;
        }

        public virtual void GotoEnd()
        {
        }

        public virtual void GotoWait()
        {
        }

        public virtual long GetPing(ServerType sType, bool bClient = false)
        {
            return 0;
        }

        public virtual void ReqGateBattleConnect(int serverId)
        {
        }

        /// <summary>
        /// Sends one request frame on this connection; false when it is not open.
        /// </summary>
        public bool Send(net.Controller.Controller controller, string service, string method, ProtoBuf.IExtensible request, System.Type responseType, System.Action<ProtoBuf.IExtensible> done)
        {
            if (tcpProtocol == null)
                return false;
            return tcpProtocol.Send(controller, service, method, request, responseType, done);
        }
    }
}
