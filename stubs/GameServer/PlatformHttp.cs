// Stand-in for the game's platform HTTP api: server list, geolocation, anti-addiction, orders (always unpaid).
using System;
using System.IO;
using System.Net;
using System.Text;
using System.Text.Json;
using System.Threading;
using System.Threading.Tasks;

namespace GameServer
{
    /// <summary>
    /// Plain HTTP api. The platform api takes its method in the query (?method=...); the order
    /// api is a set of .php paths; everything answers JSON. Routes:
    /// <list type="bullet">
    /// <item>/serverlist or ?method=game.server.list: the one local server (this gate).</item>
    /// <item>?method=game.api.getlist: geolocation, with nothing known about the address.</item>
    /// <item>?method=anti_addiction.v2.client.aas.getConfig: every anti-addiction switch on (real-name
    /// popup, main switch, guest entrance), heartbeat every 60 seconds, so the client's checks run.</item>
    /// <item>order.commit.php, order.ck.php, order.finishset.php, order.finishget.php: no
    /// payment is ever made here, so every order is unpaid (code 1, no orders).</item>
    /// <item>anything else (anti-addiction, platform map, video, ...): code 0 and empty data.</item>
    /// </list>
    /// </summary>
    public class PlatformHttp
    {
        private readonly ServerSettings m_settings;
        private HttpListener m_listener;

        public PlatformHttp(ServerSettings settings)
        {
            m_settings = settings;
        }

        public void Start(CancellationToken token)
        {
            m_listener = new HttpListener();
            m_listener.Prefixes.Add("http://" + m_settings.host + ":" + m_settings.httpPort + "/");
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
                try
                {
                    Answer(ctx);
                }
                catch (Exception e)
                {
                    Program.Log("http " + ctx.Request.Url + ": " + e.Message);
                }
            }
        }

        private void Answer(HttpListenerContext ctx)
        {
            HttpListenerRequest req = ctx.Request;
            string body = "";
            if (req.HasEntityBody)
            {
                using (StreamReader reader = new StreamReader(req.InputStream, req.ContentEncoding))
                    body = reader.ReadToEnd();
            }
            string method = req.QueryString["method"] ?? "";
            string path = req.Url.AbsolutePath;

            string json;
            if (path.EndsWith("/serverlist") || method == "game.server.list")
                json = ServerList();
            else if (method == "game.api.getlist")
                json = "{\"code\":0,\"msg\":\"\",\"data\":{\"ipadd\":{\"country\":\"\",\"province\":\"\"},\"geo\":{}}}";
            else if (method == "anti_addiction.v2.client.aas.getConfig")
                json = "{\"code\":0,\"msg\":\"\",\"data\":{\"guest_pattern\":\"1\",\"popup_switch\":\"1\",\"main_switch\":\"1\",\"online_interval\":\"60\"}}";
            else if (path.EndsWith("order.commit.php") || path.EndsWith("order.ck.php")
                || path.EndsWith("order.finishset.php") || path.EndsWith("order.finishget.php"))
                json = "{\"code\":1,\"msg\":\"unpaid\",\"result\":[]}";
            else
                json = "{\"code\":0,\"msg\":\"\",\"data\":{}}";

            Program.Log("http " + req.HttpMethod + " " + req.Url.PathAndQuery + (body.Length > 0 ? " [" + body + "]" : "") + " -> " + json);
            byte[] bytes = Encoding.UTF8.GetBytes(json);
            ctx.Response.ContentType = "application/json; charset=utf-8";
            ctx.Response.ContentLength64 = bytes.Length;
            ctx.Response.OutputStream.Write(bytes, 0, bytes.Length);
            ctx.Response.Close();
        }

        /// <summary>
        /// Server list in the client's ServerListResponse layout: the one zone this stand-in serves.
        /// </summary>
        private string ServerList()
        {
            string now = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
            return "{\"code\":0,\"msg\":\"\",\"data\":{\"sid\":" + m_settings.zoneId + ",\"type\":0,\"current_time\":" + JsonSerializer.Serialize(now)
                + ",\"server_list\":[{\"zone\":" + m_settings.zoneId + ",\"name\":\"Local\",\"ip\":" + JsonSerializer.Serialize(m_settings.host)
                + ",\"port\":" + m_settings.gatePort + ",\"web_port\":" + m_settings.httpPort
                + ",\"server_status\":0,\"show_new_tips\":0,\"start_time\":" + JsonSerializer.Serialize(now) + ",\"end_time\":\"\""
                + ",\"online_count\":0,\"registered_count\":0,\"disable_role\":0,\"player_id\":\"\",\"disable_gift_code\":0,\"status\":0}]}}";
        }
    }
}
