/*
 * Network connection state machine built on State. NetworkState_Root owns a Wait sub-state plus
 * Start, SilentReconnect, Reconnect and End sub-states, whose classes depend on TCPType. The
 * Switch methods change sub-state only when the target differs from the current one. Any arguments
 * are passed as an object array that the entered state reads by position. NetworkState_Wait only
 * logs when it is entered.
 */
using UnityEngine;
using BattleLogic;

namespace JalreRia
{
    internal class NetworkState_Root : State
    {
        TCPType type;
        /// <summary>
        /// The type is fixed at construction and decides which sub-state classes OnStateInit
        /// registers.
        /// </summary>
        public NetworkState_Root(TCPType type) : base((int)NetStateID.Root)
        {
            this.type = type;
        }

        /// <summary>
        /// Wait is registered for every type. For a type other than GateTCP or WatchTCP, Wait is
        /// the only sub-state. All sub-states are added before base.OnStateInit runs.
        /// </summary>
        protected override void OnStateInit()
        {
            AddSubState(new NetworkState_Wait(this, (int)NetStateID.Wait));
            if (type == TCPType.GateTCP)
            {
                AddSubState(new NetworkState_Gate_Start(this, (int)NetStateID.Start));
                AddSubState(new NetworkState_Gate_SilentReconnect(this, (int)NetStateID.SilentReconnect));
                AddSubState(new NetworkState_Gate_Reconnect(this, (int)NetStateID.Reconnect));
                AddSubState(new NetworkState_Gate_End(this, (int)NetStateID.End));

            }
            else if (type == TCPType.WatchTCP)
            {
                AddSubState(new NetworkState_Watch_Start(this, (int)NetStateID.Start));
                AddSubState(new NetworkState_Watch_SilentReconnect(this, (int)NetStateID.SilentReconnect));
                AddSubState(new NetworkState_Watch_Reconnect(this, (int)NetStateID.Reconnect));
                AddSubState(new NetworkState_Watch_End(this, (int)NetStateID.End));
            }

            base.OnStateInit();
        }

        protected override void OnStateBegin(object[] parameter)
        {
            base.OnStateBegin(parameter);
        }

        protected override void OnStateEnd()
        {
            base.OnStateEnd();
        }

        protected override void OnUpdate()
        {
            base.OnUpdate();
        }

        /// <summary>
        /// Requesting the current sub-state is ignored, so that state is not restarted.
        /// </summary>
        public void SwitchToStart()
        {
            if (GetCurSubStateID() != (int)NetStateID.Start)
                SetSubState((int)NetStateID.Start);
        }

        public void SwitchToWait()
        {
            if (GetCurSubStateID() != (int)NetStateID.Wait)
                SetSubState((int)NetStateID.Wait);
        }

        /// <summary>
        /// A repeated Reconnect request is ignored, and its new parameters are dropped. The entered
        /// state receives reconnectMaxTime at index 0 and showNetworkException at index 1.
        /// </summary>
        public void SwitchToReconnect(float reconnectMaxTime = 0,bool showNetworkException=true)
        {
            if (GetCurSubStateID() != (int)NetStateID.Reconnect)
                SetSubState((int)NetStateID.Reconnect, new object[] { reconnectMaxTime ,showNetworkException});
        }
        
        /// <summary>
        /// Passes reconnectMaxTime as the only parameter. Like the other switches, it is ignored
        /// while SilentReconnect is already current.
        /// </summary>
        public void SwitchToSilentReconnect(float reconnectMaxTime = 0)
        {
            if (GetCurSubStateID() != (int)NetStateID.SilentReconnect)
                SetSubState((int)NetStateID.SilentReconnect, new object[] { reconnectMaxTime});
        }

        /// <summary>
        /// The disconnect reason is passed as the only parameter and defaults to client.
        /// </summary>
        public void SwitchToEnd(NetDisconnectReason reason = NetDisconnectReason.client)
        {
            if (GetCurSubStateID() != (int)NetStateID.End)
                SetSubState((int)NetStateID.End, new object[] { reason });
        }

        /// <summary>
        /// Exposes the current sub-state ID cast to NetStateID.
        /// </summary>
        public NetStateID RootSubStateID { get { return (NetStateID)GetCurSubStateID(); } }
    }



    internal class NetworkState_Wait : State
    {
        public NetworkState_Wait(State parent, int stateID)
           : base(stateID, parent)
        {

        }
        protected override void OnStateInit()
        {
            base.OnStateInit();
        }

        /// <summary>
        /// Logs only when debug logging is enabled and a current game with a debug logger exists.
        /// </summary>
        protected override void OnStateBegin(object[] parameter)
        {
            if (LSLogger.ENABLE_DEBUGLOG)
            {
                if (WorldManager.Instance().CurLSGame != null && WorldManager.Instance().CurLSGame.DebugLogger != null)
                    WorldManager.Instance().CurLSGame.DebugLogger.LogDebugTimeFormat("[NetworkState_Wait] network wait......", null, GameLogModule.BATTLE_NETWORK);
            }

            base.OnStateBegin(parameter);

        }

        protected override void OnStateEnd()
        {
            base.OnStateEnd();
        }

        protected override void OnUpdate()
        {
            base.OnUpdate();

        }
    }
}
