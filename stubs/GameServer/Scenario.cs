// Stand-in for the game's servers: the scenario of notices the gate pushes.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;

namespace GameServer
{
    /// <summary>
    /// A scenario file lists the notices the gate pushes to each client connection and the replies
    /// it gives to requests, one JSON object per line (blank lines and lines starting with # are
    /// skipped):
    /// <code>
    /// {"after_ms": 500, "type": "protocol.S2CEnterLineNtf", "json": {"line": 1}}
    /// {"after_request": "LoginGate", "after_ms": 0, "type": "protocol.PlayerProfile", "json": {}}
    /// {"after_ms": 100, "type": "protocol.S2CLobbyRoomInfoNtf", "service": "C2SLobbyService", "method": "RoomInfoNtf", "json": {}}
    /// </code>
    /// after_ms: delay in milliseconds, counted from the connection's opening, or, with
    /// after_request, from the first request of that method name on the connection.
    /// type: full name of the message type; json: its fields by name (protobuf-net field names).
    /// service, method: optional; without them the client hands the notice to every registered
    /// notice method that takes this type.
    /// A line with "reply" answers each request of that method name (and of "service", if given)
    /// instead of the empty reply: "json" is the reply's content (fields of the reply type the
    /// request names), or "error" (a code, with optional "info") answers with an Error frame
    /// carrying protocol.Error:
    /// <code>
    /// {"reply": "GetTownInfo", "json": {"stageId": 1001}}
    /// {"reply": "CheckRoom", "error": 1, "info": "no room"}
    /// </code>
    /// Several reply lines for one method answer its requests in turn; the last answers the rest.
    /// "drop": N on a reply line leaves the first N requests of that method unanswered (a lost
    /// reply); later ones get the line's reply, or the empty one:
    /// <code>
    /// {"reply": "AllHonorInfo", "drop": 1}
    /// </code>
    /// </summary>
    public class Scenario
    {
        public class Entry
        {
            public int afterMs;
            public string afterRequest;
            public string type;
            public string service = "";
            public string method = "";
            /// <summary>The "json" object as text, deserialized when the notice is sent.</summary>
            public string json = "{}";
            public int line;
        }

        public class Reply
        {
            public string method;
            /// <summary>Set once the line has answered a request.</summary>
            public bool used;
            public string service = "";
            /// <summary>The reply's content as JSON text; null for an error reply.</summary>
            public string json;
            public int errorCode;
            public string errorInfo = "";
            public bool isError;
            /// <summary>Requests still to leave unanswered.</summary>
            public int drop;
            public int line;
        }

        public List<Entry> entries = new List<Entry>();
        public List<Reply> replies = new List<Reply>();

        /// <summary>
        /// The reply line for a request, or null for the empty reply. Several lines for one method
        /// answer its requests in turn, the last of them every later one.
        /// </summary>
        public Reply FindReply(string service, string method)
        {
            lock (replies)
            {
                Reply found = null;
                foreach (Reply reply in replies)
                {
                    if (reply.method == method && (reply.service.Length == 0 || reply.service == service))
                    {
                        found = reply;
                        if (!reply.used)
                            break;
                    }
                }
                if (found != null)
                    found.used = true;
                return found;
            }
        }

        public int Count
        {
            get { return entries.Count; }
        }

        public static Scenario Load(string path)
        {
            Scenario scenario = new Scenario();
            string[] lines = File.ReadAllLines(path);
            for (int i = 0; i < lines.Length; i++)
            {
                string text = lines[i].Trim();
                if (text.Length == 0 || text.StartsWith("#"))
                    continue;
                using (JsonDocument doc = JsonDocument.Parse(text))
                {
                    JsonElement root = doc.RootElement;
                    JsonElement v;
                    if (root.TryGetProperty("reply", out v))
                    {
                        Reply reply = new Reply();
                        reply.line = i + 1;
                        reply.method = v.GetString();
                        if (root.TryGetProperty("service", out v))
                            reply.service = v.GetString();
                        if (root.TryGetProperty("drop", out v))
                            reply.drop = v.GetInt32();
                        if (root.TryGetProperty("error", out v))
                        {
                            reply.isError = true;
                            reply.errorCode = v.GetInt32();
                            if (root.TryGetProperty("info", out v))
                                reply.errorInfo = v.GetString();
                        }
                        else if (root.TryGetProperty("json", out v))
                            reply.json = v.GetRawText();
                        scenario.replies.Add(reply);
                        continue;
                    }
                    Entry entry = new Entry();
                    entry.line = i + 1;
                    if (root.TryGetProperty("after_ms", out v))
                        entry.afterMs = v.GetInt32();
                    if (root.TryGetProperty("after_request", out v))
                        entry.afterRequest = v.GetString();
                    if (!root.TryGetProperty("type", out v))
                        throw new InvalidDataException(path + ":" + (i + 1) + ": no \"type\"");
                    entry.type = v.GetString();
                    if (root.TryGetProperty("service", out v))
                        entry.service = v.GetString();
                    if (root.TryGetProperty("method", out v))
                        entry.method = v.GetString();
                    if (root.TryGetProperty("json", out v))
                        entry.json = v.GetRawText();
                    scenario.entries.Add(entry);
                }
            }
            return scenario;
        }
    }
}
