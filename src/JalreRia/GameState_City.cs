/*
 * Enters the town once the town server can be reached. Each frame checks a pending flag set at
 * state begin. When RpcNet reports that a town connection is possible, it chains three town-server
 * requests: get town info, then enter town, then get the town player list. Each request is sent
 * from the previous request's success callback. Every success callback returns early unless
 * isCityStateActive is set, so replies that arrive after the state ends stop the chain. Ending the
 * state clears both flags and asks the city game to leave town.
 */
namespace JalreRia
{
    using protocol;
    using System;
    using System.Collections.Generic;

    internal class GameState_City : GameState
    {
        /// <summary>
        /// Set at every state begin and cleared just before the first request goes out, so each
        /// activation starts the request chain at most once.
        /// </summary>
        private bool needCheckEnterTown = false;
        /// <summary>
        /// Stays 0 within this class; it is passed as the door id to EnterCityNormal once the
        /// player list arrives.
        /// </summary>
        private int nDestDoorId = 0;
        /// <summary>
        /// True between begin and end of the state. Replies that arrive outside that window are ignored.
        /// </summary>
        private bool isCityStateActive = false;

        public GameState_City(int stateid, State parent) : base(stateid, parent)
        {
        }

        protected override void OnStateBegin(object[] parameter)
        {
            base.OnStateBegin(parameter);
            // Entry is deferred to OnUpdate rather than requested here, because the town
            // connection may not be usable yet.
            this.needCheckEnterTown = true;
            this.isCityStateActive = true;
        }

        protected override void OnStateEnd()
        {
            // Both flags are cleared before ReqLeaveTown, so any town reply still in flight is
            // dropped by the callbacks' active checks.
            this.needCheckEnterTown = false;
            this.isCityStateActive = false;
            WorldManager.Instance().m_CityGame.ReqLeaveTown();
            base.OnStateEnd();
        }

        protected override void OnStateInit()
        {
            base.OnStateInit();
        }

        protected override void OnUpdate()
        {
            base.OnUpdate();
            // Polled every frame until both conditions hold. While CanConnectTown stays false,
            // nothing is sent and the flag stays set.
            if (this.needCheckEnterTown && RpcNet.Instance.CanConnectTown())
            {
                // Cleared before sending so later frames, where CanConnectTown is still true, do
                // not send duplicate requests.
                this.needCheckEnterTown = false;
                this.RequestEnterTown();
            }
        }

        /// <summary>
        /// Step one of the chain sends an empty request and registers GetTownInfoCallBack for the
        /// town server. Calling this method directly bypasses the needCheckEnterTown gate.
        /// </summary>
        public void RequestEnterTown()
        {
            C2SGetTownInfoRequest req = new C2SGetTownInfoRequest();
            (RpcNet.townService as C2STownService).GetTownInfo(RpcNet.Instance.SetCallBack(new net.Controller.MessageCBDelegate(this.GetTownInfoCallBack), ServerType.TownServer), req, null);
        }

        /// <summary>
        /// The error and null-response branches run whether or not the state is active. An error
        /// shows the tips prompt with the error code and logs it, and the chain stops there.
        /// </summary>
        protected void GetTownInfoCallBack(ProtoBuf.IExtensible requestStub, ProtoBuf.IExtensible responseStub, ProtoBuf.IExtensible errorStub)
        {
            if (errorStub != null)
            {
                protocol.Error stub = (protocol.Error) errorStub;
                Global.Messenger.Broadcast<string, object>(DgMsgID.MSG_UI_TOGGLEVIEW, "UGUI_Prompt_TipsCtrl", stub.code);
                LSLog.LogError(stub.code.ToString() + " C2SGetTownInfoRequest " + stub.info);
            }
            else if (responseStub == null)
            {
                LSLog.LogError("C2SGetTownInfoResponse responseStub==null");
            }
            else
            {
                if (!this.isCityStateActive)
                {
                    return;
                }
                C2SGetTownInfoResponse response = null;
                // A failed cast or a throw from UpdateWorldMapInfo is logged, and the enter-town
                // request is then not sent.
                try
                {
                    response = (C2SGetTownInfoResponse) responseStub;
                    GameModel.ModelLayer.Instance.worldMapModel.UpdateWorldMapInfo(response);
                    // The enter request takes its stage id and coordinates directly from the town
                    // info reply.
                    C2SEnterTownRequest req = new C2SEnterTownRequest();
                    req.stageId = response.stageId;
                    req.x = response.x;
                    req.y = response.y;
                    (RpcNet.townService as C2STownService).EnterTown(RpcNet.Instance.SetCallBack(new net.Controller.MessageCBDelegate(this.EnterTownCallBack), ServerType.TownServer), req, null);
                }
                catch (Exception exception)
                {
                    LSLog.LogError(exception.Message);
                }
            }
        }

        /// <summary>
        /// Step two of the chain. On success it shows the city joystick UI and then requests the
        /// town player list.
        /// </summary>
        protected void EnterTownCallBack(ProtoBuf.IExtensible requestStub, ProtoBuf.IExtensible responseStub, ProtoBuf.IExtensible errorStub)
        {
            if (errorStub != null)
            {
                protocol.Error stub = (protocol.Error) errorStub;
                Global.Messenger.Broadcast<string, object>(DgMsgID.MSG_UI_TOGGLEVIEW, "UGUI_Prompt_TipsCtrl", stub.code);
                LSLog.LogError(stub.code.ToString() + "TownTransportReq" + stub.info);
            }
            else if (responseStub == null)
            {
                LSLog.LogError("TownTransportReq responseStub==null");
            }
            else
            {
                if (!this.isCityStateActive)
                {
                    return;
                }
                C2SEnterTownRequest decode = null;
                C2SEnterTownResponse response = null;
                try
                {
                    // These casts only check the stub types. A mismatch throws into the catch,
                    // which skips the UI and the player-list request.
                    decode = (C2SEnterTownRequest) requestStub;
                    response = (C2SEnterTownResponse) responseStub;
                    Global.Messenger.Broadcast<string>(DgMsgID.MSG_UI_SHOW, "UIJoystickCity_Ctrl");
                    this.ReqC2TGetTownPlayerListRequest();
                }
                catch (Exception exception)
                {
                    LSLog.LogError(exception.Message);
                    LSLog.LogError(exception.StackTrace);
                }
            }
        }

        /// <summary>
        /// Step three of the chain goes through the town stub service. Its reply is handled by
        /// OnC2TGetTownPlayerListResponse.
        /// </summary>
        private void ReqC2TGetTownPlayerListRequest()
        {
            C2TGetTownPlayerListRequest req = new C2TGetTownPlayerListRequest();
            (RpcNet.stubTService as C2TService).GetTownPlayerList(RpcNet.Instance.SetCallBack(new net.Controller.MessageCBDelegate(this.OnC2TGetTownPlayerListResponse), ServerType.TownServer), req, null);
        }

        /// <summary>
        /// This is the final step. When the state is active it enters the city using the stage id
        /// from this reply, then broadcasts the other players' list to the UI.
        /// </summary>
        private void OnC2TGetTownPlayerListResponse(ProtoBuf.IExtensible requestStub, ProtoBuf.IExtensible responseStub, ProtoBuf.IExtensible errorStub)
        {
            if (errorStub != null)
            {
                protocol.Error stub = (protocol.Error) errorStub;
                Global.Messenger.Broadcast<string, object>(DgMsgID.MSG_UI_TOGGLEVIEW, "UGUI_Prompt_TipsCtrl", stub.code);
                LSLog.LogError(stub.code.ToString() + "C2TGetTownPlayerListResponse" + stub.info);
            }
            else if (responseStub == null)
            {
                LSLog.LogError("C2TGetTownPlayerListResponse responseStub==null");
            }
            else
            {
                if (!this.isCityStateActive)
                {
                    return;
                }
                C2TGetTownPlayerListResponse response = (C2TGetTownPlayerListResponse) responseStub;
                WorldManager.Instance().m_CityGame.EnterCityNormal(response.stageId, this.nDestDoorId);
                // The broadcast is sent after EnterCityNormal, so listeners receive the player
                // items once the city has been entered.
                Global.Messenger.Broadcast<List<TownPlayerItem>>(DgMsgID.TCore2UGUI_NtfOtherPlayers, response.items);
            }
        }
    }
}
