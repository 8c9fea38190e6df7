using System;
using System.Reflection;
using ProtoBuf;
using protocol;
using UnityEngine;

namespace net.Rpc
{
    /// <summary>
    /// Base of every service class (protocol.C2S*Service and the rest). Request methods of a
    /// service send through RpcNet; notice methods (third parameter Action&lt;Void&gt;) are virtual
    /// and are called when the server pushes that notice, so an *Imp subclass overrides the
    /// notices it handles and registers with the connection's TcpProtocol.
    /// </summary>
    public abstract class RpcService
    {
        private string m_strServiceName;

        /// <summary>
        /// Name of the service class itself (the class right under RpcService), so an Imp and
        /// the client stub of one service share it.
        /// </summary>
        public string ServiceName
        {
            get
            {
                if (m_strServiceName == null)
                {
                    Type t = GetType();
                    while (t.BaseType != null && t.BaseType != typeof(RpcService))
                        t = t.BaseType;
                    m_strServiceName = t.Name;
                }
                return m_strServiceName;
            }
        }

        /// <summary>
        /// Sends request as ServiceName.method; the reply goes to the controller's callback and
        /// then to done.
        /// </summary>
        protected void CallMethod<TResponse>(string method, IRpcController controller, IExtensible request, Action<TResponse> done)
            where TResponse : class, IExtensible
        {
            Action<IExtensible> onDone = null;
            if (done != null)
                onDone = (response) => done(response as TResponse);
            RpcNet.Instance.Send(controller as net.Controller.Controller, ServiceName, method, request, typeof(TResponse), onDone);
        }

        /// <summary>
        /// Default of every notice method: the push reached a service that does not handle it.
        /// </summary>
        protected void OnNoticeNotHandled(string method)
        {
            Debug.Log("[RpcService] " + ServiceName + "." + method + " notice not handled");
        }
    }
}
