/*
 * Manages the TCP link to a watch gate. Connect opens the socket, the connected callback sends a
 * battle login, and a successful login marks the link usable and moves the root network state to
 * Start. Update drives the socket, processes packets while connected and ticks the state machine
 * every frame. Errors clear the login flag: a close by the server ends the state machine, and
 * other closes lead to a silent reconnect from Start.
 */
using System;
using C2GBattle;
using net;
using protocol;
using ProtoBuf;

namespace JalreRia
{
    /// <summary>
    /// Connection to the watch gate of a spectated battle (address from the watch center, see
    /// CopyEntryCtrl.OnResGetWatchIP). After the socket opens it logs in to the battle behind that
    /// gate; battle pushes then arrive as on the main gate.
    /// </summary>
    public class WatchServerConnection : NetworkConnection
    {
        private NetworkState_Root rootState;
        /// <summary>
        /// Set only by a successful login reply. IsConnect needs it, so an open socket that has not
        /// logged in yet counts as disconnected.
        /// </summary>
        private bool bLogin = false;

        public WatchServerConnection()
        {
            tcpProtocol = new TcpProtocol(3, TCPType.WatchTCP);
            tcpProtocol.OnConnected = OnConnected;
            tcpProtocol.OnError = OnError;
            rootState = new NetworkState_Root(TCPType.WatchTCP);
            rootState.Init();
        }

        public override void Update()
        {
            if (tcpProtocol == null)
                return;
            tcpProtocol.Update();
            if (tcpProtocol.IsConnect())
                tcpProtocol.ProcessPackets();
            // The state machine is ticked even while the socket is down, so reconnect states keep
            // running.
            rootState.Update();
        }

        public override void Connect(string strAdd, int nPort, int nServerID)
        {
            serverID = nServerID;
            tcpProtocol.Init();
            // The battle handler is registered after Init and before Connect, so it is in place
            // before the socket can deliver pushes.
            tcpProtocol.RegisterService(new C2GBattleServiceImp());
            tcpProtocol.Connect(strAdd, nPort, null);
        }

        public override bool IsConnect()
        {
            return tcpProtocol != null && tcpProtocol.IsConnect() && bLogin;
        }

        public override void Close()
        {
            bLogin = false;
            base.Close();
            rootState.SwitchToWait();
        }

        public override void Shutdown()
        {
            bLogin = false;
            base.Shutdown();
        }

        public override void Finalized()
        {
            if (tcpProtocol != null)
            {
                // Close runs before the protocol is dropped, and the null check makes a second
                // call do nothing. Update also returns early once the protocol is null.
                Close();
                tcpProtocol = null;
            }
        }

        public override void GotoEnd()
        {
            rootState.SwitchToEnd(NetDisconnectReason.client);
        }

        public override void GotoWait()
        {
            rootState.SwitchToWait();
        }

        private void OnConnected()
        {
            bLogin = false;
            var request = new C2NLoginGateBattleRequest();
            request.server_id = serverID;
            RpcNet.stubGateS.LoginGateBattle(RpcNet.Instance.SetCallBack(OnLoginResponse, ServerType.WatchServer), request, null);
        }

        private void OnLoginResponse(IExtensible requestStub, IExtensible responseStub, IExtensible errorStub)
        {
            // On an error reply the flag stays false and the state is not switched, so IsConnect
            // keeps returning false.
            if (errorStub != null)
            {
                Error error = (Error)errorStub;
                LSLog.LogError(error.code + " WatchServerConnection login " + error.info);
                return;
            }
            if (responseStub == null)
            {
                LSLog.LogError("WatchServerConnection login responseStub = null");
                return;
            }

            bLogin = true;
            rootState.SwitchToStart();
            Global.Messenger.Broadcast(DgMsgID.MSG_Video_ConnectWatchSuccess);
        }

        private void OnError(CloseType errorID)
        {
            LSLog.LogError("观战网络断开了: " + errorID);
            bLogin = false;
            tcpProtocol.Final();
            tcpProtocol.CloseConnectByLocal();

            // A close by the server ends the state machine with the server reason. Any other close
            // reconnects silently only when the root is in Start, which OnLoginResponse switches
            // to; otherwise only the flag is cleared and the socket closed.
            if (errorID == CloseType.CloseByServer)
            {
                rootState.SwitchToEnd(NetDisconnectReason.server);
                Global.Messenger.Broadcast(DgMsgID.MSG_Video_DisconnectWatch);
            }
            else if (rootState.RootSubStateID == NetStateID.Start)
            {
                rootState.SwitchToSilentReconnect();
            }
        }
    }
}
