using System.Collections.Generic;
using net;

namespace JalreRia
{
    /// <summary>
    /// Battle pings of the players in a battle, as the battle server reports them (onUpdatePing);
    /// a player with no report yet, or a robot, shows this client's social ping.
    /// </summary>
    class BattleServerPingHelper : ServerPingHelper
    {
        private Dictionary<long, int> m_dictPing = new Dictionary<long, int>();
        private Dictionary<long, int> m_dictNetType = new Dictionary<long, int>();
        private bool m_bListening = false;

        public override void OnConnected()
        {
            base.OnConnected();
            m_dictPing.Clear();
            m_dictNetType.Clear();
            if (!m_bListening)
            {
                Global.Messenger.AddListener<List<protocol.PingInfo>>(DgMsgID.onUpdatePing, OnUpdatePing);
                m_bListening = true;
            }
        }

        public override void ClosePing()
        {
            base.ClosePing();
            if (m_bListening)
            {
                Global.Messenger.RemoveListener<List<protocol.PingInfo>>(DgMsgID.onUpdatePing, OnUpdatePing);
                m_bListening = false;
            }
        }

        /// <summary>
        /// The battle server pushes the pings itself, so the client sends no battle ping request.
        /// </summary>
        public override bool PingReq()
        {
            return false;
        }

        public long GetPing(long playerGuid, bool isRobot)
        {
            int ping;
            if (!isRobot && m_dictPing.TryGetValue(playerGuid, out ping))
                return ping;
            return connection != null ? connection.GetPing(ServerType.Gate) : 0;
        }

        public int GetNetType(long playerGuid, bool isRobot)
        {
            int netType;
            if (!isRobot && m_dictNetType.TryGetValue(playerGuid, out netType))
                return netType;
            return 0;
        }

        private void OnUpdatePing(List<protocol.PingInfo> pingInfo)
        {
            if (pingInfo == null)
                return;
            for (int i = 0; i < pingInfo.Count; i++)
            {
                m_dictPing[pingInfo[i].user_id] = pingInfo[i].ping;
                m_dictNetType[pingInfo[i].user_id] = pingInfo[i].client_net_type;
            }
        }
    }
}
