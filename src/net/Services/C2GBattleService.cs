/*
 * Client stub of the battle service. Each request method hands its wire name, controller, request
 * and optional done to RpcService.CallMethod, which routes through RpcNet to the connection named
 * by the controller. The string literal is the method name sent to the server, so it has to match
 * the server's name exactly. Notice methods are virtual and by default only log that the push went
 * unhandled; a subclass overrides the ones it handles.
 */
using System;
using net.Rpc;

namespace protocol
{
    /// <summary>
    /// Battle server service (through the gate): entering, starting, stopping and rejoining battles.
    /// </summary>
    public class C2GBattleService : RpcService
    {
        #region 请求
        /// <summary>
        /// A null controller routes to the gate. When done is given, it receives the reply cast
        /// with as to C2GCanReconnectResponse, so a reply of another type arrives as null.
        /// </summary>
        public void CanReconnect(IRpcController controller, C2GCanReconnectRequest request, Action<C2GCanReconnectResponse> done = null)
        {
            CallMethod("CanReconnect", controller, request, done);
        }

        /// <summary>
        /// The literal is not tied to the C# method name, so renaming the method leaves the wire
        /// name "Reconnect" unchanged unless the string is edited too.
        /// </summary>
        public void Reconnect(IRpcController controller, C2GReconnectRequest request, Action<C2GReconnectResponse> done = null)
        {
            CallMethod("Reconnect", controller, request, done);
        }

        public void EnterHeroesWarBattle(IRpcController controller, C2GEnterHeroesWarBattleRequest request, Action<C2GEnterHeroesWarBattleResponse> done = null)
        {
            CallMethod("EnterHeroesWarBattle", controller, request, done);
        }

        public void EnterAsyncBattle(IRpcController controller, C2GEnterAsyncBattleRequest request, Action<C2GEnterAsyncBattleResponse> done = null)
        {
            CallMethod("EnterAsyncBattle", controller, request, done);
        }

        public void EnterDynamicBattle(IRpcController controller, C2GEnterDynamicBattleRequest request, Action<C2GEnterDynamicBattleResponse> done = null)
        {
            CallMethod("EnterDynamicBattle", controller, request, done);
        }

        /// <summary>
        /// The request is sent as soon as this runs; nothing here waits for a connection, and when
        /// none is registered for the controller's type RpcNet only logs the call.
        /// </summary>
        public void EnterBattle(IRpcController controller, C2GEnterBattleRequest request, Action<C2GEnterBattleResponse> done = null)
        {
            CallMethod("EnterBattle", controller, request, done);
        }

        public void StopGame(IRpcController controller, C2GStopGameRequest request, Action<C2GStopGameResponse> done = null)
        {
            CallMethod("StopGame", controller, request, done);
        }

        /// <summary>
        /// StartGame and StopGame are independent sends with no ordering between them here, so any
        /// sequence has to be kept by the callers' callbacks.
        /// </summary>
        public void StartGame(IRpcController controller, C2GStartGameRequest request, Action<C2GStartGameResponse> done = null)
        {
            CallMethod("StartGame", controller, request, done);
        }
        #endregion

        #region 推送
        /// <summary>
        /// The done parameter is never invoked by these defaults; an override decides whether to
        /// call it.
        /// </summary>
        public virtual void BuddySelectingNtf(IRpcController controller, G2CBuddySelectingNtf request, Action<JalreRia.Void> done)
        {
            OnNoticeNotHandled("BuddySelectingNtf");
        }

        public virtual void BuddySelectNtf(IRpcController controller, G2CBuddySelectNtf request, Action<JalreRia.Void> done)
        {
            OnNoticeNotHandled("BuddySelectNtf");
        }

        public virtual void BuddySelectFocusPosNtf(IRpcController controller, G2CBuddySelectFocusPosNtf request, Action<JalreRia.Void> done)
        {
            OnNoticeNotHandled("BuddySelectFocusPosNtf");
        }

        public virtual void BuddySelectWaitFinalyNtf(IRpcController controller, G2CBuddySelectWaitFinalyNtf request, Action<JalreRia.Void> done)
        {
            OnNoticeNotHandled("BuddySelectWaitFinalyNtf");
        }

        public virtual void BuddySelectAllConfirmNtf(IRpcController controller, G2CBuddySelectAllConfirmNtf request, Action<JalreRia.Void> done)
        {
            OnNoticeNotHandled("BuddySelectAllConfirmNtf");
        }

        public virtual void MapSelectingNtf(IRpcController controller, G2CMapSelectingNtf request, Action<JalreRia.Void> done)
        {
            OnNoticeNotHandled("MapSelectingNtf");
        }

        public virtual void MapSelectNtf(IRpcController controller, G2CMapSelectNtf request, Action<JalreRia.Void> done)
        {
            OnNoticeNotHandled("MapSelectNtf");
        }

        public virtual void MapSelectFocusPosNtf(IRpcController controller, G2CMapSelectFocusPosNtf request, Action<JalreRia.Void> done)
        {
            OnNoticeNotHandled("MapSelectFocusPosNtf");
        }

        public virtual void MapSelectWaitFinalyNtf(IRpcController controller, G2CMapSelectWaitFinalyNtf request, Action<JalreRia.Void> done)
        {
            OnNoticeNotHandled("MapSelectWaitFinalyNtf");
        }

        public virtual void ArtifactSelectNtf(IRpcController controller, G2CArtifactSelectNtf request, Action<JalreRia.Void> done)
        {
            OnNoticeNotHandled("ArtifactSelectNtf");
        }

        /// <summary>
        /// Without an override, a kick-out push only writes a Debug.Log line and changes no client
        /// state.
        /// </summary>
        public virtual void KickOutPlayerNtf(IRpcController controller, G2CKickOutPlayerNtf request, Action<JalreRia.Void> done)
        {
            OnNoticeNotHandled("KickOutPlayerNtf");
        }

        public virtual void PlayerOffLineNtf(IRpcController controller, G2CPlayerOffLineNtf request, Action<JalreRia.Void> done)
        {
            OnNoticeNotHandled("PlayerOffLineNtf");
        }

        /// <summary>
        /// Online and offline pushes are separate methods, so a subclass that tracks player
        /// presence needs to override both.
        /// </summary>
        public virtual void PlayerOnLineNtf(IRpcController controller, G2CPlayerOnLineNtf request, Action<JalreRia.Void> done)
        {
            OnNoticeNotHandled("PlayerOnLineNtf");
        }
        #endregion
    }
}
