/*
 * Visible reconnect state for the watch server. It retries at a fixed interval until a total time
 * limit runs out, then ends the connection. OnStateInit takes both times from the reconnect config
 * table and keeps 4 and 600 if none is found; OnStateBegin resets the timers, tries at once and
 * shows the waiting circle.
 */
using GameData;
using UnityEngine;
using Framework;

namespace JalreRia
{
    internal class NetworkState_Watch_Reconnect : State
    {
        public NetworkState_Watch_Reconnect(State parent, int stateID)
            : base(stateID, parent)
        {
        }

        protected override void OnStateInit()
        {
            base.OnStateInit();

            // 重连配置表
            GameConfigData gameConfigData = DataLayer.Instance.gameConfigData;
            ReConnectData data = gameConfigData.GetReConnectData();
            if (null != data)
            {
                connect_gap_time = data.socialConnect_gap_time;
                connect_max_time = data.socialConnect_max_time;
            }
        }

        float connectAccGapTime = 0;
        float connectAccMaxTime = 0;

        float connect_gap_time = 4;

        readonly float CIRCLE_MAX_TIME = 5;

        float connect_max_time = 600;

        protected override void OnStateBegin(object[] parameter)
        {
            base.OnStateBegin(parameter);
            bool bUINetWait = true;
            // With only one parameter, bUINetWait stays true; it is passed to the circle UI
            // together with the time limit.
            if(parameter.Length == 2)
                bUINetWait = (bool)parameter[1];

            connectAccGapTime = 0;
            connectAccMaxTime = 0;
            Reconnect();

            Global.Messenger.Broadcast<string, object>(DgMsgID.DgMsgID_GameStatus_State, "UICircleCtrl", new object[2] { connect_max_time, bUINetWait });
            Global.Messenger.Broadcast<bool>(DgMsgID.DgMsgID_GameStatus_Circle, true);
        }

        protected override void OnStateEnd()
        {
            base.OnStateEnd();
        }

        protected override void OnUpdate()
        {
            base.OnUpdate();

            connectAccGapTime += Time.deltaTime;
            connectAccMaxTime += Time.deltaTime;
            // Example with gap 4 and max 600: a retry is made every 4 s; at the check near 600 s
            // the total is not yet over the limit, so the check near 604 s ends the connection
            // with reason client. The parent must be a NetworkState_Root or the cast throws.
            if (connectAccGapTime >= connect_gap_time)
            {
                connectAccGapTime = 0;
                if (connectAccMaxTime > connect_max_time)
                {
                    ((NetworkState_Root)GetParentState()).SwitchToEnd(NetDisconnectReason.client);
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
