using net;
using UnityEngine;

namespace JalreRia
{
    /// <summary>
    /// Base of the gate ping helpers: sends a ping request every gapTime milliseconds while the
    /// connection is logged in, one at a time, and keeps the round trip and the server's average.
    /// </summary>
    abstract class ServerPingHelper
    {
        /// <summary>
        /// Counts down seconds of game time; Update reports true once the time is used up.
        /// </summary>
        protected class PingCounter
        {
            private float m_fLeft;

            public PingCounter(float seconds)
            {
                m_fLeft = seconds;
            }

            public bool Update()
            {
                m_fLeft -= Time.deltaTime;
                return m_fLeft <= 0;
            }

            public void Reset(float seconds)
            {
                m_fLeft = seconds;
            }
        }

        protected GateServerConnection connection;

        /// <summary>Milliseconds between two ping requests.</summary>
        protected int gapTime = 2000;
        /// <summary>Added to the shown ping every check interval while no reply comes.</summary>
        protected int unReceivedPingFillValue = 100;
        protected float unreceivedping_checktime = 1f;
        protected PingCounter unreceivedping_counter = new PingCounter(1f);

        /// <summary>True while no ping is in flight.</summary>
        protected bool pingOnceOK = true;
        protected bool checkPing = false;
        protected int average_ping = 0;
        protected int send_ping = 0;
        protected long pingOnceBeginTime = 0;
        protected long pingOnceEndTime = 0;
        /// <summary>Frames since the last ping was sent.</summary>
        protected int frameCount = 0;

        /// <summary>A client-side ping above this many milliseconds means a missed heartbeat.</summary>
        protected long BEATTIM_OVER = 15000;
        protected float BEATTIM_COUNTER_TIME = 1f;
        protected PingCounter BEATTIM_COUNTER = null;

        private long m_lLastPingTime = 0;

        public virtual void Init(GateServerConnection connect)
        {
            connection = connect;
        }

        public bool IsConnect()
        {
            return connection != null && connection.IsConnect();
        }

        /// <summary>
        /// Starts pinging after a login; the first ping goes out on the next Update.
        /// </summary>
        public virtual void OnConnected()
        {
            checkPing = true;
            pingOnceOK = true;
            m_lLastPingTime = 0;
            pingOnceBeginTime = RpcNet.CurSysTime;
            pingOnceEndTime = pingOnceBeginTime;
            BEATTIM_COUNTER = new PingCounter(BEATTIM_COUNTER_TIME);
            unreceivedping_counter.Reset(unreceivedping_checktime);
        }

        public virtual void ClosePing()
        {
            checkPing = false;
            pingOnceOK = true;
            BEATTIM_COUNTER = null;
        }

        public virtual void Update()
        {
            if (!checkPing)
                return;

            frameCount++;
            UpdateClientUnReceivePingFillValue();

            long now = RpcNet.CurSysTime;
            if (IsConnect() && now - m_lLastPingTime >= gapTime)
            {
                if (PingReq())
                    m_lLastPingTime = now;
            }
        }

        public virtual void UpdateClientUnReceivePingFillValue()
        {
        }

        public virtual bool CheckPingPacketError()
        {
            return false;
        }

        /// <summary>
        /// Sends one ping request; false when none was sent.
        /// </summary>
        public abstract bool PingReq();

        /// <summary>
        /// bClient: the client-side time of the current ping (time waited so far while a ping is
        /// in flight, else the last round trip); otherwise the server's average ping.
        /// </summary>
        public virtual long GetPing(bool bClient)
        {
            if (bClient)
            {
                if (!pingOnceOK)
                    return RpcNet.CurSysTime - pingOnceBeginTime;
                return pingOnceEndTime - pingOnceBeginTime;
            }
            return average_ping;
        }
    }
}
