/*
 * Sends RPC requests for one connection and routes the replies and pushed notices back to the
 * game. Send gives each request a sequence number and parks its callbacks in m_pending. They stay
 * there until OnReply sees a reply with that number, or a timeout in Update clears them all.
 * Connect and CloseSocket both raise a generation counter, and every queued connect result or
 * error carries the value it was created under, so results from a replaced socket are ignored.
 * Callers run Init, then RegisterService, then Connect, and after that keep calling Update and
 * ProcessPackets.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Net.WebSockets;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;
using net.Network;
using RpcCommon;
using net.Rpc;
using ProtoBuf;
using protocol;
using UnityEngine;

namespace net
{
    /// <summary>
    /// RPC transport of one connection: framed protobuf messages (see Framing) over a
    /// ClientWebSocket. The socket is read on a background task; connect results, errors and
    /// received frames are queued and handled on the game thread by Update and ProcessPackets.
    /// </summary>
    public class TcpProtocol
    {
        #region 定义
        /// <summary>
        /// One unanswered request, stored in m_pending under its frame seq. It is removed when a
        /// reply with that seq arrives, or when Update (on timeout), Init or Final clears the whole
        /// map. sendTime is Time.realtimeSinceStartup at the moment of sending.
        /// </summary>
        private class PendingCall
        {
            public net.Controller.Controller controller;
            public IExtensible request;
            public Type responseType;
            public Action<IExtensible> done;
            public float sendTime;
        }

        /// <summary>A request unanswered this long (seconds) counts as a request timeout.</summary>
        private const float REQUEST_TIMEOUT = 30f;
        /// <summary>
        /// Size of each ReceiveAsync chunk, not a limit on message size: ReceiveLoop appends chunks
        /// until EndOfMessage. A 150,000-byte message takes at least three reads (65,536 + 65,536 +
        /// 18,928).
        /// </summary>
        private const int RECEIVE_BUFFER = 64 * 1024;
        #endregion

        /// <summary>
        /// Runs on the thread that calls Update, after m_bConnected is set and before the
        /// onConnected passed to Connect.
        /// </summary>
        public Action OnConnected;
        /// <summary>
        /// Raised only through RaiseError, and only for the current generation. m_bConnected is
        /// already false when it runs, so the handler may call Connect again.
        /// </summary>
        public Action<CloseType> OnError;

        private int m_nID;
        private TCPType m_type;

        /// <summary>
        /// Replaced by Connect and set to null by CloseSocket. Send checks it together with
        /// m_bConnected.
        /// </summary>
        private ClientWebSocket m_socket;
        private CancellationTokenSource m_cts;
        // Raised by each Connect, so events of an older socket are dropped.
        private int m_nGeneration;
        /// <summary>
        /// Set true only inside the queued success action of Connect. Cleared by RaiseError and
        /// CloseSocket.
        /// </summary>
        private volatile bool m_bConnected;

        /// <summary>
        /// Filled by the socket task, by SetPingTimeOutError and by failed connects or sends.
        /// Update runs the actions in the order they were queued.
        /// </summary>
        private ConcurrentQueue<Action> m_events = new ConcurrentQueue<Action>();
        /// <summary>
        /// Filled by ReceiveLoop. Drained by ProcessPackets, or thrown away by Final.
        /// </summary>
        private ConcurrentQueue<Frame> m_frames = new ConcurrentQueue<Frame>();
        private Dictionary<uint, PendingCall> m_pending = new Dictionary<uint, PendingCall>();
        private List<RpcService> m_services = new List<RpcService>();
        /// <summary>
        /// Starts at 1 and is never reset, not even by Connect or Init, so sequence numbers keep
        /// rising across reconnects. After 4,294,967,295 sends it wraps to 0.
        /// </summary>
        private uint m_nNextSeq = 1;
        private uint m_nSerial = 0;

        /// <summary>
        /// Static, so all instances share it. A name that does not resolve is cached as null and is
        /// not searched for again.
        /// </summary>
        private static Dictionary<string, Type> s_types = new Dictionary<string, Type>();

        public TcpProtocol(int id, TCPType type)
        {
            m_nID = id;
            m_type = type;
        }

        #region 接口
        /// <summary>
        /// Clears the registered services and unanswered requests; services are registered again
        /// after it.
        /// </summary>
        public void Init()
        {
            m_services.Clear();
            // Requests dropped here never get their controller callback or done called.
            m_pending.Clear();
        }

        public void RegisterService(RpcService service)
        {
            // Null and duplicate registrations are ignored, so each matching notice method of a
            // service runs once per frame.
            if (service != null && !m_services.Contains(service))
                m_services.Add(service);
        }

        /// <summary>
        /// Opens ws://host:port/. onConnected, when given, runs after OnConnected.
        /// </summary>
        public void Connect(string host, int port, Action onConnected)
        {
            // Closes the previous socket first. That stops its receive loop and raises the
            // generation, so anything that socket still has queued is dropped.
            CloseSocket();

            // For example, with m_nGeneration at 4: CloseSocket makes it 5 and this line makes it
            // 6. Every event of the new socket then carries 6, and events of the old one carry 4
            // and fail the check in RaiseError.
            int generation = ++m_nGeneration;
            ClientWebSocket socket = new ClientWebSocket();
            CancellationTokenSource cts = new CancellationTokenSource();
            m_socket = socket;
            m_cts = cts;

            Uri uri;
            try
            {
                // The host is inserted as given. If the result is not a valid URI, the catch below
                // reports CONNECTFAILED.
                uri = new Uri("ws://" + host + ":" + port + "/");
            }
            catch (Exception e)
            {
                Debug.LogError("[TcpProtocol " + m_nID + "] bad address " + host + ":" + port + " " + e.Message);
                // The error is queued rather than raised here, so OnError fires during the next
                // Update and never inside Connect itself.
                m_events.Enqueue(() => RaiseError(generation, CloseType.CONNECTFAILED));
                return;
            }

            Debug.Log("[TcpProtocol " + m_nID + " " + m_type + "] connect " + uri);
            // Connecting and receiving run off the calling thread. They affect game state only
            // through m_events and m_frames.
            Task.Run(async () =>
            {
                try
                {
                    // CloseSocket can cancel this token in the middle of a connect. The
                    // cancellation lands in the catch, but the error it queues carries a stale
                    // generation and RaiseError drops it.
                    await socket.ConnectAsync(uri, cts.Token);
                }
                catch (Exception e)
                {
                    Debug.LogError("[TcpProtocol " + m_nID + "] connect failed: " + e.Message);
                    m_events.Enqueue(() => RaiseError(generation, CloseType.CONNECTFAILED));
                    return;
                }
                m_events.Enqueue(() =>
                {
                    // If Connect or CloseSocket ran after this socket started, the success is
                    // ignored and neither callback fires.
                    if (generation != m_nGeneration)
                        return;
                    m_bConnected = true;
                    if (OnConnected != null)
                        OnConnected();
                    if (onConnected != null)
                        onConnected();
                });
                // Receiving starts at once, possibly before Update has run the success action.
                // Frames that arrive early wait in m_frames.
                await ReceiveLoop(socket, cts.Token, generation);
            });
        }

        public bool IsConnect()
        {
            return m_bConnected;
        }

        /// <summary>
        /// Runs the queued connect results and errors, and turns an old unanswered request into a
        /// RequestTimeOut error.
        /// </summary>
        public void Update()
        {
            Action evt;
            while (m_events.TryDequeue(out evt))
                evt();

            // Timeouts are checked only while connected. Once RaiseError clears m_bConnected, old
            // entries wait for a reconnect.
            if (m_bConnected && m_pending.Count > 0)
            {
                float now = Time.realtimeSinceStartup;
                foreach (KeyValuePair<uint, PendingCall> kv in m_pending)
                {
                    // For example, a request sent at 100.0 s times out at an Update at 130.5 s
                    // (30.5 > 30), but not at exactly 130.0 s.
                    if (now - kv.Value.sendTime > REQUEST_TIMEOUT)
                    {
                        Debug.LogError("[TcpProtocol " + m_nID + "] request " + kv.Value.request.GetType().Name + " timed out");
                        // One late request clears every pending call, and none of their callbacks
                        // run.
                        m_pending.Clear();
                        RaiseError(m_nGeneration, CloseType.RequestTimeOut);
                        // Leaves the loop right after Clear, so enumeration does not continue over
                        // the changed dictionary.
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// Handles every frame received so far: replies go to their request's callbacks, notices
        /// to the registered services.
        /// </summary>
        public void ProcessPackets()
        {
            Frame frame;
            while (m_frames.TryDequeue(out frame))
            {
                // Counted before handling, so a frame whose handler throws, or whose kind is
                // unexpected, still counts toward the serial number.
                m_nSerial++;
                // An exception is logged for that frame only, and the loop goes on with the next
                // one.
                try
                {
                    switch (frame.kind)
                    {
                        // Both kinds carry the seq of the request they answer. An Error frame
                        // differs only in how OnReply reads its body.
                        case FrameKind.Response:
                        case FrameKind.Error:
                            OnReply(frame);
                            break;
                        case FrameKind.Notice:
                            OnNotice(frame);
                            break;
                        default:
                            Debug.LogError("[TcpProtocol " + m_nID + "] unexpected frame kind " + frame.kind);
                            break;
                    }
                }
                catch (Exception e)
                {
                    Debug.LogError("[TcpProtocol " + m_nID + "] " + frame.kind + " " + frame.bodyType + ": " + e);
                }
            }
        }

        public bool Send(net.Controller.Controller controller, string service, string method, IExtensible request, Type responseType, Action<IExtensible> done)
        {
            // A dropped request is not recorded, so neither its controller callback nor done will
            // ever run. The false return is the caller's only signal.
            if (!m_bConnected || m_socket == null)
            {
                Debug.LogError("[TcpProtocol " + m_nID + "] not connected, " + service + "." + method + " dropped");
                return false;
            }

            Frame frame = new Frame();
            frame.kind = FrameKind.Request;
            // Post-increment, so the first request of this instance gets seq 1, the next gets 2,
            // and so on.
            frame.seq = m_nNextSeq++;
            frame.service = service;
            frame.method = method;
            // A null request sends an empty body type name and a zero-length body.
            frame.bodyType = request != null ? request.GetType().FullName : "";
            frame.replyType = responseType != null ? responseType.FullName : "";
            frame.body = Serialize(request);

            PendingCall call = new PendingCall();
            call.controller = controller;
            call.request = request;
            call.responseType = responseType;
            call.done = done;
            call.sendTime = Time.realtimeSinceStartup;
            // Recorded before sending. If SendFrame fails, the entry stays until Init or Final
            // clears it, or until a timeout check after a reconnect.
            m_pending[frame.seq] = call;

            SendFrame(frame);
            // True means the frame was handed to SendFrame, not that it reached the socket. Send
            // failures arrive later as a queued InitiativeDisconnect.
            return true;
        }

        /// <summary>
        /// Closes the socket from this side; no error is raised for it.
        /// </summary>
        public void CloseConnectByLocal()
        {
            // No error follows because CloseSocket raises the generation, which turns every error
            // already queued for this socket stale.
            CloseSocket();
        }

        /// <summary>
        /// Drops the unanswered requests and the frames not yet handled.
        /// </summary>
        public void Final()
        {
            // Neither closes the socket nor empties m_events, so queued connect results and errors
            // still run on the next Update.
            m_pending.Clear();
            Frame frame;
            while (m_frames.TryDequeue(out frame))
            {
            }
        }

        /// <summary>
        /// Number of server frames handled by this protocol, over all its sockets; sent when
        /// resuming a session, so it is not reset by a reconnect.
        /// </summary>
        public uint GetSerialNumber()
        {
            return m_nSerial;
        }

        public void SetPingTimeOutError()
        {
            // The generation is taken now, so if a reconnect happens before Update runs the
            // action, the ping error is dropped.
            int generation = m_nGeneration;
            m_events.Enqueue(() => RaiseError(generation, CloseType.PingTimeOut));
        }
        #endregion

        #region 私有函数
        private void RaiseError(int generation, CloseType type)
        {
            // A result from an older Connect is dropped without touching state.
            if (generation != m_nGeneration)
                return;
            m_bConnected = false;
            if (OnError != null)
                OnError(type);
        }

        private void CloseSocket()
        {
            // Raised before the socket is aborted, so events the old socket task queues from here
            // on are ignored.
            m_nGeneration++;
            m_bConnected = false;
            ClientWebSocket socket = m_socket;
            CancellationTokenSource cts = m_cts;
            m_socket = null;
            m_cts = null;
            if (socket != null)
            {
                try
                {
                    // Cancel comes before Abort, so the receive loop sees a cancelled token in its
                    // catch and stays silent instead of queuing an error.
                    cts.Cancel();
                    socket.Abort();
                    socket.Dispose();
                }
                catch (Exception e)
                {
                    Debug.Log("[TcpProtocol " + m_nID + "] close: " + e.Message);
                }
            }
        }

        private async Task ReceiveLoop(ClientWebSocket socket, CancellationToken token, int generation)
        {
            byte[] buffer = new byte[RECEIVE_BUFFER];
            MemoryStream message = new MemoryStream();
            try
            {
                while (!token.IsCancellationRequested)
                {
                    // Each call fills at most RECEIVE_BUFFER bytes. A larger message comes in over
                    // several calls, each with EndOfMessage false until the last.
                    WebSocketReceiveResult result = await socket.ReceiveAsync(new ArraySegment<byte>(buffer), token);
                    if (result.MessageType == WebSocketMessageType.Close)
                    {
                        // A close message ends the loop and reports CloseByServer. Bytes already
                        // collected for an unfinished message are discarded.
                        m_events.Enqueue(() => RaiseError(generation, CloseType.CloseByServer));
                        return;
                    }
                    // Text messages are not told apart from binary ones; both are appended and
                    // unpacked the same way.
                    message.Write(buffer, 0, result.Count);
                    if (result.EndOfMessage)
                    {
                        // ToArray copies the bytes, so SetLength(0) can reuse the stream for the
                        // next message. Unpack runs on this task, and if it throws, the catch
                        // reports InitiativeDisconnect.
                        byte[] data = message.ToArray();
                        message.SetLength(0);
                        m_frames.Enqueue(Framing.Unpack(data, data.Length));
                    }
                }
            }
            catch (Exception e)
            {
                // When CloseSocket caused the exception, the token is already cancelled and
                // nothing is reported.
                if (!token.IsCancellationRequested)
                {
                    Debug.LogError("[TcpProtocol " + m_nID + "] receive: " + e.Message);
                    m_events.Enqueue(() => RaiseError(generation, CloseType.InitiativeDisconnect));
                }
            }
        }

        private void SendFrame(Frame frame)
        {
            // A snapshot of the current socket, token and generation, so an error from this send
            // is tagged with this connection.
            ClientWebSocket socket = m_socket;
            CancellationToken token = m_cts.Token;
            int generation = m_nGeneration;
            byte[] data = Framing.Pack(frame);
            try
            {
                // One frame per message; sends are serialized because ClientWebSocket allows one
                // send at a time.
                lock (socket)
                {
                    // Blocks the calling thread until the send completes. The lock keeps a second
                    // caller from starting another send on the same socket meanwhile.
                    socket.SendAsync(new ArraySegment<byte>(data), WebSocketMessageType.Binary, true, token).GetAwaiter().GetResult();
                }
            }
            catch (Exception e)
            {
                Debug.LogError("[TcpProtocol " + m_nID + "] send: " + e.Message);
                m_events.Enqueue(() => RaiseError(generation, CloseType.InitiativeDisconnect));
            }
        }

        private void OnReply(Frame frame)
        {
            PendingCall call;
            // A reply whose request was cleared by a timeout, Init or Final ends up here and is
            // dropped.
            if (!m_pending.TryGetValue(frame.seq, out call))
            {
                Debug.Log("[TcpProtocol " + m_nID + "] reply to unknown request " + frame.seq);
                return;
            }
            // Removed before any callback runs, so a callback that throws cannot leave the entry
            // behind to time out later.
            m_pending.Remove(frame.seq);

            IExtensible response = null;
            IExtensible error = null;
            if (frame.kind == FrameKind.Error)
            {
                // An error body is always read as Error, and response stays null.
                error = (IExtensible)Deserialize(typeof(Error), frame.body);
            }
            else
            {
                // The type given to Send wins. The body type named in the frame is used only when
                // the caller passed null.
                Type type = call.responseType ?? FindType(frame.bodyType);
                response = (IExtensible)Deserialize(type, frame.body);
            }

            // The controller callback runs on both success and error, with exactly one of response
            // and error set.
            if (call.controller != null && call.controller.callback != null)
                call.controller.callback(call.request, response, error);
            // done runs only on success.
            if (call.done != null && response != null)
                call.done(response);
        }

        /// <summary>
        /// A notice goes to the named method when the frame names one, otherwise to every notice
        /// method (third parameter Action&lt;JalreRia.Void&gt;) of the registered services that takes the body type.
        /// </summary>
        private void OnNotice(Frame frame)
        {
            // The body type is resolved by its full name through FindType. A name it cannot
            // resolve is logged and the notice is dropped.
            Type bodyType = FindType(frame.bodyType);
            if (bodyType == null)
            {
                Debug.LogError("[TcpProtocol " + m_nID + "] notice of unknown type " + frame.bodyType);
                return;
            }
            object body = Deserialize(bodyType, frame.body);

            bool handled = false;
            for (int i = 0; i < m_services.Count; i++)
            {
                RpcService service = m_services[i];
                // An empty service name in the frame means every registered service is searched.
                if (!string.IsNullOrEmpty(frame.service) && service.ServiceName != frame.service)
                    continue;
                // Public instance methods include inherited ones, and Invoke on a virtual method
                // runs the subclass override.
                MethodInfo[] methods = service.GetType().GetMethods(BindingFlags.Public | BindingFlags.Instance);
                for (int j = 0; j < methods.Length; j++)
                {
                    MethodInfo m = methods[j];
                    if (!string.IsNullOrEmpty(frame.method) && m.Name != frame.method)
                        continue;
                    ParameterInfo[] ps = m.GetParameters();
                    // The second parameter must be exactly the body type, not a base class.
                    // Request stubs such as MovingReq take Action of their response type, so this
                    // check skips them.
                    if (ps.Length != 3 || ps[1].ParameterType != bodyType || ps[2].ParameterType != typeof(Action<JalreRia.Void>))
                        continue;
                    // Controller and done are passed as null. If a handler throws, Invoke wraps
                    // the exception, ProcessPackets logs it, and the remaining services are
                    // skipped for this frame.
                    m.Invoke(service, new object[] { null, body, null });
                    handled = true;
                }
            }
            if (!handled)
                Debug.Log("[TcpProtocol " + m_nID + "] notice " + frame.bodyType + " has no handler");
        }

        private static byte[] Serialize(IExtensible message)
        {
            // A null message becomes zero bytes, the same as an instance with no fields set.
            if (message == null)
                return new byte[0];
            using (MemoryStream ms = new MemoryStream())
            {
                Serializer.NonGeneric.Serialize(ms, message);
                return ms.ToArray();
            }
        }

        private static object Deserialize(Type type, byte[] body)
        {
            // A null body is read as zero bytes.
            using (MemoryStream ms = new MemoryStream(body ?? new byte[0]))
            {
                return Serializer.NonGeneric.Deserialize(type, ms);
            }
        }

        /// <summary>
        /// Message type by full name, looked up in the assembly of the protocol messages.
        /// </summary>
        private static Type FindType(string fullName)
        {
            // Null and empty names return null and are not cached.
            if (string.IsNullOrEmpty(fullName))
                return null;
            Type type;
            if (!s_types.TryGetValue(fullName, out type))
            {
                // Searches only the assembly that defines Error. A type defined anywhere else
                // resolves to null.
                type = typeof(Error).Assembly.GetType(fullName);
                s_types[fullName] = type;
            }
            return type;
        }
        #endregion
    }
}
