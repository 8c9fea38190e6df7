/*
 * Short silent retry phase for the watch server: it reconnects at once, checks every 2 seconds,
 * and once more than 2 seconds have passed it hands over to the parent's visible reconnect state,
 * all without showing waiting UI.
 */
using GameData;
using Framework;

namespace JalreRia
{
    internal class NetworkState_Watch_SilentReconnect : State
    {
        readonly int CONNECT_MAX_TIME = 2;

        readonly int CONNECT_GAP_TIME = 2;

        public NetworkState_Watch_SilentReconnect(State parent, int stateID)
            : base(stateID, parent)
        {
        }

        protected override void OnStateInit()
        {
            base.OnStateInit();
        }

        float connectAccGapTime = 0;
        float connectAccMaxTime = 0;

        protected override void OnStateBegin(object[] parameter)
        {
            base.OnStateBegin(parameter);

            connectAccGapTime = 0;
            connectAccMaxTime = 0;
            Reconnect();
        }

        protected override void OnStateEnd()
        {
            base.OnStateEnd();
        }

        protected override void OnUpdate()
        {
            base.OnUpdate();

            connectAccGapTime += UnityEngine.Time.deltaTime;
            connectAccMaxTime += UnityEngine.Time.deltaTime;
            // Both timers add the same deltas, so at the first check the total equals the gap
            // time; unless that is exactly 2.0 it is already over the limit, and the machine
            // escalates after only the initial attempt.
            if (connectAccGapTime >= CONNECT_GAP_TIME)
            {
                connectAccGapTime = 0;
                if (connectAccMaxTime > CONNECT_MAX_TIME)
                {
                    ((NetworkState_Root)GetParentState()).SwitchToReconnect();
                }
                else
                {
                    Reconnect();
                }
            }
        }

        protected virtual void Reconnect()
        {
            RpcNet.Instance.ReConnect(ServerType.WatchServer, WatchServer.ip, WatchServer.port, WatchServer.serverID);
        }
    }
}
