// Stand-in for the game's platform HTTP api: server list, geolocation, anti-addiction, orders (always unpaid).
using System;
using System.Collections.Generic;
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
    /// <item>?method=game.api.video.canupload, .upload, .publish, .remove: the video platform. Uploads
    /// (a multipart form: player_id, title, version, content, record_file) are kept in memory and
    /// numbered from 1; the reply lists the new record, whose url (/video/INDEX) serves the file back.</item>
    /// <item>anything else (anti-addiction, platform map, ...): code 0 and empty data.</item>
    /// </list>
    /// </summary>
    public class PlatformHttp
    {
        private readonly ServerSettings m_settings;
        private HttpListener m_listener;

        /// <summary>An uploaded recording.</summary>
        private class VideoRecord
        {
            public int index;
            public string playerId;
            public string title;
            public string content;
            public string sendTime;
            public byte[] file;
        }

        private readonly List<VideoRecord> m_videos = new List<VideoRecord>();
        private int m_nextVideoIndex = 1;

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
            byte[] raw = new byte[0];
            if (req.HasEntityBody)
            {
                using (MemoryStream ms = new MemoryStream())
                {
                    req.InputStream.CopyTo(ms);
                    raw = ms.ToArray();
                }
            }
            bool multipart = (req.ContentType ?? "").StartsWith("multipart/form-data");
            string body = multipart ? raw.Length + " bytes of form data" : req.ContentEncoding.GetString(raw);
            string method = req.QueryString["method"] ?? "";
            string path = req.Url.AbsolutePath;

            string json;
            if (path.StartsWith("/video/"))
            {
                VideoRecord record = FindVideo(null, path.Substring("/video/".Length));
                byte[] file = record != null ? record.file : new byte[0];
                Program.Log("http " + req.HttpMethod + " " + req.Url.PathAndQuery + " -> " + file.Length + " bytes");
                ctx.Response.StatusCode = record != null ? 200 : 404;
                ctx.Response.ContentType = "application/octet-stream";
                ctx.Response.ContentLength64 = file.Length;
                ctx.Response.OutputStream.Write(file, 0, file.Length);
                ctx.Response.Close();
                return;
            }
            else if (method == "game.api.video.canupload")
                json = "{\"result\":{\"error_code\":0,\"can_upload\":1}}";
            else if (method == "game.api.video.upload" && multipart)
                json = UploadVideo(ParseForm(raw, req.ContentType), req.Url);
            else if (method == "game.api.video.publish")
                json = "{\"result\":{\"error_code\":" + (FindVideo(req.QueryString["player_id"], req.QueryString["index"]) != null ? 0 : 1) + "}}";
            else if (method == "game.api.video.remove")
            {
                VideoRecord record = FindVideo(req.QueryString["player_id"], req.QueryString["index"]);
                if (record != null)
                    m_videos.Remove(record);
                json = "{\"result\":{\"error_code\":" + (record != null ? 0 : 1) + "}}";
            }
            else if (path.EndsWith("/serverlist") || method == "game.server.list")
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

        private VideoRecord FindVideo(string playerId, string index)
        {
            foreach (VideoRecord record in m_videos)
            {
                if (record.index.ToString() == index && (playerId == null || record.playerId == playerId))
                    return record;
            }
            return null;
        }

        /// <summary>Keeps an uploaded recording and answers with it (the client's UploadFilePost).</summary>
        private string UploadVideo(Dictionary<string, byte[]> form, Uri url)
        {
            VideoRecord record = new VideoRecord();
            record.index = m_nextVideoIndex++;
            record.playerId = Field(form, "player_id");
            record.title = Field(form, "title");
            record.content = Field(form, "content");
            record.sendTime = DateTime.Now.Ticks.ToString();
            byte[] file;
            record.file = form.TryGetValue("record_file", out file) ? file : new byte[0];
            m_videos.Add(record);
            string recordJson = "{\"url\":" + JsonSerializer.Serialize("http://" + url.Authority + "/video/" + record.index)
                + ",\"content\":" + JsonSerializer.Serialize(record.content) + ",\"title\":" + JsonSerializer.Serialize(record.title)
                + ",\"send_time\":" + JsonSerializer.Serialize(record.sendTime) + ",\"index\":" + record.index + "}";
            return "{\"result\":{\"error_code\":0,\"record_info\":{\"cd\":0,\"records\":[" + recordJson + "]}}}";
        }

        private static string Field(Dictionary<string, byte[]> form, string name)
        {
            byte[] value;
            return form.TryGetValue(name, out value) ? Encoding.UTF8.GetString(value) : "";
        }

        /// <summary>The parts of a multipart form by name (the engine's WWWForm layout).</summary>
        private static Dictionary<string, byte[]> ParseForm(byte[] body, string contentType)
        {
            Dictionary<string, byte[]> form = new Dictionary<string, byte[]>();
            int at = contentType.IndexOf("boundary=");
            if (at < 0)
                return form;
            byte[] boundary = Encoding.ASCII.GetBytes("--" + contentType.Substring(at + "boundary=".Length).Trim('"'));
            byte[] headerEnd = Encoding.ASCII.GetBytes("\r\n\r\n");
            int pos = IndexOf(body, boundary, 0);
            while (pos >= 0)
            {
                int start = pos + boundary.Length + 2;
                int next = IndexOf(body, boundary, start);
                int dataStart = IndexOf(body, headerEnd, start);
                if (next < 0 || dataStart < 0 || dataStart > next)
                    break;
                string headers = Encoding.UTF8.GetString(body, start, dataStart - start);
                int nameAt = headers.IndexOf("name=\"") + "name=\"".Length;
                string name = headers.Substring(nameAt, headers.IndexOf('"', nameAt) - nameAt);
                dataStart += headerEnd.Length;
                byte[] value = new byte[next - 2 - dataStart];
                Buffer.BlockCopy(body, dataStart, value, 0, value.Length);
                form[name] = value;
                pos = next;
            }
            return form;
        }

        private static int IndexOf(byte[] data, byte[] pattern, int from)
        {
            for (int i = from; i <= data.Length - pattern.Length; i++)
            {
                int j = 0;
                while (j < pattern.Length && data[i + j] == pattern[j])
                    j++;
                if (j == pattern.Length)
                    return i;
            }
            return -1;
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
