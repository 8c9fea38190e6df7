/*
 * Wraps the gate's session and login calls as eight request methods. Each one passes a fixed name
 * string, the caller's controller, the request message and an optional reply callback to the
 * inherited CallMethod. The class declares no fields, and none of its methods calls another, so it
 * keeps no shared state and imposes no order on session or login calls.
 */
using System;
using net.Rpc;

namespace protocol
{
    /// <summary>
    /// Gate session service: new/resume/close session and the logins to the social, town, battle and chat servers behind the gate.
    /// </summary>
    public class C2NGateService : RpcService
    {
        #region 请求
        public void CloseSession(IRpcController controller, C2NCloseSessionRequest request, Action<C2NCloseSessionResponse> done = null)
        {
            // The string literal, not the C# method name, is the name CallMethod receives.
            // Renaming this method leaves the passed name unchanged, while editing the string
            // changes it.
            CallMethod("CloseSession", controller, request, done);
        }

        public void LogoutGateBattle(IRpcController controller, C2NLogoutGateBattleRequest request, Action<C2NLogoutGateBattleResponse> done = null)
        {
            CallMethod("LogoutGateBattle", controller, request, done);
        }

        public void NewSession(IRpcController controller, C2NNewSessionRequest request, Action<C2NNewSessionResponse> done = null)
        {
            CallMethod("NewSession", controller, request, done);
        }

        /// <summary>
        /// ReconnectSession and NewSession are independent calls here. Nothing in this class
        /// records whether a session exists before either is sent.
        /// </summary>
        public void ReconnectSession(IRpcController controller, C2NReconnectSessionRequest request, Action<C2NReconnectSessionResponse> done = null)
        {
            CallMethod("ReconnectSession", controller, request, done);
        }

        /// <summary>
        /// The siblings' reply types share the C2N prefix of their requests, but this callback is
        /// typed as C2SLoginResponse. Since done defaults to null, a caller may omit it.
        /// </summary>
        public void LoginGate(IRpcController controller, C2NLoginGateRequest request, Action<C2SLoginResponse> done = null)
        {
            CallMethod("LoginGate", controller, request, done);
        }

        public void LoginGateTown(IRpcController controller, C2NLoginGateTownRequest request, Action<C2NLoginGateTownResponse> done = null)
        {
            CallMethod("LoginGateTown", controller, request, done);
        }

        public void LoginGateBattle(IRpcController controller, C2NLoginGateBattleRequest request, Action<C2NLoginGateBattleResponse> done = null)
        {
            CallMethod("LoginGateBattle", controller, request, done);
        }

        public void LoginGateChat(IRpcController controller, C2NLoginGateChatRequest request, Action<C2NLoginGateChatResponse> done = null)
        {
            CallMethod("LoginGateChat", controller, request, done);
        }
        #endregion
    }
}
