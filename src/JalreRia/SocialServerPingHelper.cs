/*
 * Measures the social server ping through ReportPing RPCs and publishes the server's average. Init
 * reads the interval and the fill value from misc data. PingReq allows one request at a time
 * through pingOnceOK, and the callback stores the average and the next value to report. While a
 * reply is outstanding or the link is down, the fill value is added periodically, and
 * CheckPingPacketError flags missed heartbeats to GateServerConnection.
 */
using System;
using net.Controller;
using Framework;
using GameData;
using GameModel;
using ProtoBuf;

namespace JalreRia
{
    class SocialServerPingHelper : ServerPingHelper
    {
        public override void Init(GateServerConnection connect)
        {
            base.Init(connect);
            MiscData md = DataLayer.Instance.miscData;
            if (null != md)
            {
                // The config value is scaled by 1000 and truncated, so 2.5 becomes 2500.
                gapTime = (int)(md.PingSocialGapTime * 1000);
                unReceivedPingFillValue = md.UnreceivedPingFillValue;
            }
        }

        public override void UpdateClientUnReceivePingFillValue()
        {
            if (!pingOnceOK || !IsConnect())
            {
                if (unreceivedping_counter.Update())
                {
                    unreceivedping_counter.Reset(unreceivedping_checktime);

                    // The published ping grows with each period, so 80 with a fill of 100 becomes
                    // 180 and then 280 until a real reply overwrites it.
                    average_ping += unReceivedPingFillValue;

                    Global.Messenger.Broadcast<int>(DgMsgID.DgMsgID_GlobalPingNotify, average_ping);
                }
            }
        }

        public override bool CheckPingPacketError()
        {
            if (checkPing)
            {
                if (BEATTIM_COUNTER != null && BEATTIM_COUNTER.Update())
                {
                    //开始计数
                    BEATTIM_COUNTER.Reset(BEATTIM_COUNTER_TIME);

                    //超过上限表示心跳包遗漏
                    if (GetPing(true) > BEATTIM_OVER)
                    {
                        return true;
                    }
                }
            }
            return false;
        }

        public override bool PingReq()
        {
            // pingOnceOK is cleared here and set again at the top of the reply callback, even on
            // an error reply, which allows the next request.
            if (pingOnceOK)
            {
                if (RpcNet.stubSLBS != null)
                {
                    pingOnceOK = false;

                    // The shared request object is reused, and send_ping holds the value computed
                    // from the previous reply.
                    request.ping = send_ping;

                    RpcNet.stubPlayerS.ReportPing(RpcNet.Instance.SetCallBack(ResPingSocialServer), request, null);
                    unreceivedping_counter.Reset(unreceivedping_checktime);

                    //开始计时
                    pingOnceBeginTime = RpcNet.CurSysTime;
                    frameCount = 0;

                    return true;
                }
            }

            return false;
        }

        private void ResPingSocialServer(IExtensible requestStub, IExtensible responseStub, IExtensible errorStub)
        {
            pingOnceOK = true;

            pingOnceEndTime = RpcNet.CurSysTime;

            if (errorStub != null)
            {
                protocol.Error error = (protocol.Error)errorStub;
                return;
            }

            if (responseStub == null)
            {
                return;
            }

            try
            {
                var response = (protocol.C2SPlayerReportPingResponse)responseStub;
                var request = (protocol.C2SPlayerReportPingRequest)requestStub;

                average_ping = response.average_ping;
                if (WorldManager.Instance().GetFPS() <= 0)
                {
                    send_ping = 0;
                }
                else
                {       
                    // Reported value is frame time in ms times frameCount; at 50 FPS and
                    // frameCount 6 it is 1/50*1000*6 = 120. An FPS of 0 or below yields 0 and
                    // skips the division.
                    send_ping = (int)(1 / WorldManager.Instance().GetFPS() * 1000 * frameCount);
                }
                Global.Messenger.Broadcast<int>(DgMsgID.DgMsgID_GlobalPingNotify, average_ping);

            }
            catch (Exception e)
            {
                LSLog.Log(LSLogTag.fatal, e.Message);
            }
        }

        /// <summary>
        /// One request instance is reused for every report.
        /// </summary>
        private protocol.C2SPlayerReportPingRequest request = new protocol.C2SPlayerReportPingRequest();
    }
}
