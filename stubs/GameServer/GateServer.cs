// Stand-in for the game's gate server: WebSocket RPC with the client's framing (src/net/Framing.cs).
using System;
using System.IO;
using System.Net;
using System.Net.WebSockets;
using System.Text.Json;
using System.Threading;
using System.Threading.Tasks;
using net.Network;
using RpcCommon;
using ProtoBuf;

namespace GameServer
{
    /// <summary>
    /// Accepts WebSocket connections; answers each request frame with the scenario's reply for its
    /// method (content or an error), else with an empty message of the reply type the frame names,
    /// and pushes the scenario's notices to each connection.
    /// </summary>
    public class GateServer
    {
        private readonly ServerSettings m_settings;
        private readonly Scenario m_scenario;
        private HttpListener m_listener;
        private int m_nConnections = 0;

        private static readonly JsonSerializerOptions s_json = new JsonSerializerOptions
        {
            IncludeFields = true,
        };

        public GateServer(ServerSettings settings, Scenario scenario)
        {
            m_settings = settings;
            m_scenario = scenario;
        }

        public void Start(CancellationToken token)
        {
            m_listener = new HttpListener();
            m_listener.Prefixes.Add("http://" + m_settings.host + ":" + m_settings.gatePort + "/");
            m_listener.Start();
            Task.Run(() => AcceptLoop(token));
        }

        public void Stop()
        {
            try
            {
                m_listener.Stop();
            }
            catch (ObjectDisposedException)
            {
            }
        }

        private async Task AcceptLoop(CancellationToken token)
        {
            while (!token.IsCancellationRequested)
            {
                HttpListenerContext ctx;
                try
                {
                    ctx = await m_listener.GetContextAsync();
                }
                catch (Exception)
                {
                    return;
                }
                if (!ctx.Request.IsWebSocketRequest)
                {
                    ctx.Response.StatusCode = 400;
                    ctx.Response.Close();
                    continue;
                }
                int id = Interlocked.Increment(ref m_nConnections);
                _ = Task.Run(() => Serve(ctx, id, token));
            }
        }

        private async Task Serve(HttpListenerContext ctx, int id, CancellationToken token)
        {
            WebSocket socket;
            try
            {
                socket = (await ctx.AcceptWebSocketAsync(null)).WebSocket;
            }
            catch (Exception e)
            {
                Program.Log("gate #" + id + " handshake failed: " + e.Message);
                return;
            }
            Program.Log("gate #" + id + " connected");

            Connection conn = new Connection(id, socket);
            foreach (Scenario.Entry entry in m_scenario.entries)
            {
                if (string.IsNullOrEmpty(entry.afterRequest))
                    SchedulePush(conn, entry, token);
            }

            try
            {
                byte[] buffer = new byte[64 * 1024];
                MemoryStream message = new MemoryStream();
                while (socket.State == WebSocketState.Open && !token.IsCancellationRequested)
                {
                    WebSocketReceiveResult result = await socket.ReceiveAsync(new ArraySegment<byte>(buffer), token);
                    if (result.MessageType == WebSocketMessageType.Close)
                    {
                        await socket.CloseOutputAsync(WebSocketCloseStatus.NormalClosure, "", CancellationToken.None);
                        break;
                    }
                    message.Write(buffer, 0, result.Count);
                    if (!result.EndOfMessage)
                        continue;
                    byte[] data = message.ToArray();
                    message.SetLength(0);
                    await OnFrame(conn, Framing.Unpack(data, data.Length), token);
                }
            }
            catch (WebSocketException)
            {
                // The client dropped the socket without the close handshake (its local close).
            }
            catch (Exception e)
            {
                if (!token.IsCancellationRequested)
                    Program.Log("gate #" + id + " " + e.GetType().Name + ": " + e.Message);
            }
            conn.closed = true;
            Program.Log("gate #" + id + " closed");
        }

        private async Task OnFrame(Connection conn, Frame frame, CancellationToken token)
        {
            if (frame.kind != FrameKind.Request)
            {
                Program.Log("gate #" + conn.id + " ignores a " + frame.kind + " frame");
                return;
            }

            Program.Log("gate #" + conn.id + " " + frame.service + "." + frame.method + " asks " + RequestJson(frame));
            Frame reply = new Frame();
            reply.kind = FrameKind.Response;
            reply.seq = frame.seq;
            reply.service = frame.service;
            reply.method = frame.method;
            reply.bodyType = frame.replyType;
            Type type = FindType(frame.replyType);
            Scenario.Reply answer = m_scenario.FindReply(frame.service, frame.method);
            if (answer != null && Interlocked.Decrement(ref answer.drop) >= 0)
            {
                Program.Log("gate #" + conn.id + " " + frame.service + "." + frame.method + " left unanswered (scenario line " + answer.line + ")");
                return;
            }
            if (answer != null && answer.isError)
            {
                reply.kind = FrameKind.Error;
                reply.bodyType = typeof(protocol.Error).FullName;
                reply.body = Serialize(new protocol.Error { code = answer.errorCode, info = answer.errorInfo });
            }
            else if (answer != null && answer.json != null && type != null)
            {
                reply.body = Serialize(JsonSerializer.Deserialize(answer.json, type, s_json));
            }
            else if (type != null)
            {
                reply.body = Serialize(NewMessage(type, 0));
            }
            else
            {
                // An empty message encodes as no bytes whatever its type.
                Program.Log("gate #" + conn.id + " reply type " + frame.replyType + " unknown here, answering it empty");
            }
            Program.Log("gate #" + conn.id + " " + frame.service + "." + frame.method + " -> "
                + (reply.kind == FrameKind.Error ? "error " + answer.errorCode : frame.replyType)
                + (answer != null ? " (scenario line " + answer.line + ")" : ""));
            await conn.Send(reply, token);

            if (conn.MarkFirstRequest(frame.method))
            {
                foreach (Scenario.Entry entry in m_scenario.entries)
                {
                    if (entry.afterRequest == frame.method)
                        SchedulePush(conn, entry, token);
                }
            }
        }

        private void SchedulePush(Connection conn, Scenario.Entry entry, CancellationToken token)
        {
            Task.Run(async () =>
            {
                try
                {
                    if (entry.afterMs > 0)
                        await Task.Delay(entry.afterMs, token);
                    if (conn.closed)
                        return;
                    Type type = FindType(entry.type);
                    if (type == null)
                    {
                        Program.Log("scenario line " + entry.line + ": unknown type " + entry.type);
                        return;
                    }
                    object message = JsonSerializer.Deserialize(entry.json, type, s_json);
                    Frame frame = new Frame();
                    frame.kind = FrameKind.Notice;
                    frame.service = entry.service ?? "";
                    frame.method = entry.method ?? "";
                    frame.bodyType = entry.type;
                    frame.body = Serialize(message);
                    await conn.Send(frame, token);
                    Program.Log("gate #" + conn.id + " pushed " + entry.type + " (scenario line " + entry.line + ")");
                }
                catch (OperationCanceledException)
                {
                }
                catch (Exception e)
                {
                    Program.Log("scenario line " + entry.line + ": " + e.Message);
                }
            });
        }

        /// <summary>
        /// An empty message of the type, with each single sub-message present and empty too (as
        /// a server that fills its replies sends them), down to a few levels; lists stay empty.
        /// </summary>
        private static object NewMessage(Type type, int depth)
        {
            object message = Activator.CreateInstance(type);
            if (depth >= 4)
            {
                return message;
            }
            foreach (System.Reflection.PropertyInfo property in type.GetProperties())
            {
                Type fieldType = property.PropertyType;
                if (property.CanWrite && property.GetIndexParameters().Length == 0
                    && Attribute.IsDefined(property, typeof(ProtoMemberAttribute))
                    && Attribute.IsDefined(fieldType, typeof(ProtoContractAttribute))
                    && fieldType.GetConstructor(Type.EmptyTypes) != null
                    && property.GetValue(message) == null)
                {
                    property.SetValue(message, NewMessage(fieldType, depth + 1));
                }
            }
            return message;
        }

        /// <summary>The request's content as JSON: each request is logged with it, so the log shows what the client sent.</summary>
        private static string RequestJson(Frame frame)
        {
            Type type = FindType(frame.bodyType);
            if (type == null)
                return "{}";
            using (MemoryStream ms = new MemoryStream(frame.body))
            {
                return JsonSerializer.Serialize(Serializer.NonGeneric.Deserialize(type, ms), type, s_json);
            }
        }

        private static Type FindType(string fullName)
        {
            if (string.IsNullOrEmpty(fullName))
                return null;
            return typeof(GateServer).Assembly.GetType(fullName);
        }

        private static byte[] Serialize(object message)
        {
            using (MemoryStream ms = new MemoryStream())
            {
                Serializer.NonGeneric.Serialize(ms, message);
                return ms.ToArray();
            }
        }

        /// <summary>
        /// One client connection: sends are serialized, as a WebSocket allows one at a time.
        /// </summary>
        private class Connection
        {
            public readonly int id;
            public volatile bool closed;
            private readonly WebSocket m_socket;
            private readonly SemaphoreSlim m_sendLock = new SemaphoreSlim(1, 1);
            private readonly System.Collections.Generic.HashSet<string> m_requested = new System.Collections.Generic.HashSet<string>();

            public Connection(int id, WebSocket socket)
            {
                this.id = id;
                m_socket = socket;
            }

            /// <summary>True the first time a request of this method arrives.</summary>
            public bool MarkFirstRequest(string method)
            {
                lock (m_requested)
                {
                    return m_requested.Add(method ?? "");
                }
            }

            public async Task Send(Frame frame, CancellationToken token)
            {
                byte[] data = Framing.Pack(frame);
                await m_sendLock.WaitAsync(token);
                try
                {
                    if (m_socket.State == WebSocketState.Open)
                        await m_socket.SendAsync(new ArraySegment<byte>(data), WebSocketMessageType.Binary, true, token);
                }
                finally
                {
                    m_sendLock.Release();
                }
            }
        }
    }
}
