using ProtoBuf;
using protocol;

namespace net.Controller
{
    /// <summary>
    /// Reply callback of one request: the request sent, then either the response or the error
    /// (protocol.Error); the other of the two is null.
    /// </summary>
    public delegate void MessageCBDelegate(IExtensible requestStub, IExtensible responseStub, IExtensible errorStub);

    /// <summary>
    /// Controller of one call, made by RpcNet.SetCallBack: it names the connection the call goes
    /// to and carries the reply callback.
    /// </summary>
    public class Controller : IRpcController
    {
        public MessageCBDelegate callback;
        public ServerType serverType;

        public Controller(MessageCBDelegate cb, ServerType type)
        {
            callback = cb;
            serverType = type;
        }
    }
}
