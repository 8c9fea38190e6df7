/*
 * Sends a player report request to the Robort server when connected and applies the reply: a
 * profile update broadcast, the activity flag and a season title broadcast. Errors and null
 * replies are only logged.
 */
using GameData;
using Global;
using protocol;

namespace JalreRia
{
    public class PlayerReportService
    {
        public static void ReportLobby()
        {
            // With no connection nothing is sent and the callback never runs.
            if (RpcNet.Instance.IsConnect(ServerType.Robort))
            {
                var request = new C2SPlayerReportDataRequest();
                RpcNet.stubPlayerS.ReportData(RpcNet.Instance.SetCallBack(OnResReport, ServerType.Robort), request, null);
            }
        }

        static void OnResReport(ProtoBuf.IExtensible requestStub, ProtoBuf.IExtensible responseStub, ProtoBuf.IExtensible errorStub)
        {

            if (errorStub != null)
            {
                protocol.Error error = errorStub as protocol.Error;
                LSLog.LogError(error.code + "OnResReport" + error.info);
            }
            else if (responseStub == null)
            {
                LSLog.LogError("C2SPlayerReportDataRequest responseStub==null");
            }
            else
            {
                C2SPlayerReportDataResponse response = null;
                try
                {
                    response = (C2SPlayerReportDataResponse)responseStub;

                    // sourceFromUpdateNotice is raised around the profile broadcast so listeners
                    // can see where the update came from, then lowered again.
                    GameModel.ModelLayer.Instance.playerModel.sourceFromUpdateNotice = true;
                    Global.Messenger.Broadcast<PlayerProfile>(DgMsgID.PlayerDataUpdate_u3d, response.profile);
                    GameModel.ModelLayer.Instance.playerModel.sourceFromUpdateNotice = false;
                    // The flag is only ever set here, never cleared, so a false reply keeps its
                    // earlier value.
                    if (response.activity_notify)
                    {
                        GameModel.ModelLayer.Instance.playerModel.activityNotify = true;
                    }

                    Global.Messenger.Broadcast<int>(DgMsgID.UpdateSeasonTitle, response.season);
                    
                }
                catch (System.Exception exception)
                {
                    // A failed cast or an exception from a listener is logged instead of
                    // propagating.
                    LSLog.LogError(exception.Message);
                }
            }
        }
    }
}
