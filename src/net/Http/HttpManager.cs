using System;
using System.Collections;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Net.Http;
using System.Threading.Tasks;
using UnityEngine;

namespace JalreRia
{
    /// <summary>
    /// HTTP requests of the game (platform api, video server, order checks). Requests run on the
    /// thread pool; each reply's callback runs on the game thread in Update.
    /// </summary>
    public class HttpManager : Manager
    {
        /// <summary>
        /// Reply callback: the reply body as a string.
        /// </summary>
        public delegate void ResNetMsgHandler(object data);

        /// <summary>
        /// Runs coroutines for callers that load with WWW themselves (video upload, map switch).
        /// </summary>
        public class HttpProtocol : MonoBehaviour
        {
            public Coroutine StartCor(IEnumerator routine)
            {
                return StartCoroutine(routine);
            }
        }

        #region 静态
        /// <summary>Set when the player switches account; the login screen reads it.</summary>
        public static bool switchAccount = false;
        /// <summary>Login platform name ("OldServer" logs in by name).</summary>
        public static string strPlatForm = "";
        /// <summary>True while a locking request is out; released by its reply or an error.</summary>
        public static bool m_bLockReq = false;
        #endregion

        private const int TIMEOUT_SECONDS = 15;

        public HttpProtocol pretocol;

        private HttpClient m_client;
        // System.Action: JalreRia has a class named Action.
        private ConcurrentQueue<System.Action> m_replies = new ConcurrentQueue<System.Action>();

        public override bool Initialized()
        {
            m_client = new HttpClient();
            m_client.Timeout = TimeSpan.FromSeconds(TIMEOUT_SECONDS);

            GameObject go = new GameObject("HttpManager");
            UnityEngine.Object.DontDestroyOnLoad(go);
            pretocol = go.AddComponent<HttpProtocol>();
            return true;
        }

        public override void Update()
        {
            System.Action reply;
            while (m_replies.TryDequeue(out reply))
                reply();
        }

        public override void Finalized()
        {
            if (m_client != null)
            {
                m_client.Dispose();
                m_client = null;
            }
            if (pretocol != null)
            {
                UnityEngine.Object.Destroy(pretocol.gameObject);
                pretocol = null;
            }
        }

        #region 接口
        /// <summary>
        /// Posts param.form (an empty body without one) to param.strUrl.
        /// </summary>
        public void Post(ProtoParam param, bool bLock, int nType)
        {
            HttpRequestMessage msg = new HttpRequestMessage(HttpMethod.Post, MakeUrl(param.strUrl));
            msg.Content = MakeContent(param.form);
            Send(msg, param.callfunc, bLock, nType);
        }

        public void Get(ProtoParam param, bool bLock, int nType = 0)
        {
            HttpRequestMessage msg = new HttpRequestMessage(HttpMethod.Get, MakeUrl(param.strUrl));
            Send(msg, param.callfunc, bLock, nType);
        }

        /// <summary>
        /// Anti-addiction api of the platform: posts the parameters to gapiURL with the method.
        /// </summary>
        public void AntiAddictionSendPost(string gapiURL, string method, System.Action<string> callback, Dictionary<string, string> paramDict)
        {
            PlatformSendPost(gapiURL, method, callback, paramDict);
        }

        /// <summary>
        /// Platform api: posts the parameters as a form to {scheme}{gapiURL}/?method={method}.
        /// </summary>
        public void PlatformSendPost(string gapiURL, string method, System.Action<string> callback, Dictionary<string, string> paramDict)
        {
            string url = string.Format("{0}{1}/?method={2}", GameConfig.bUseHttps ? "https://" : "http://", gapiURL, Uri.EscapeDataString(method));
            HttpRequestMessage msg = new HttpRequestMessage(HttpMethod.Post, url);
            Dictionary<string, string> fields = new Dictionary<string, string>();
            if (paramDict != null)
            {
                foreach (KeyValuePair<string, string> kv in paramDict)
                    fields[kv.Key] = kv.Value ?? "";
            }
            msg.Content = new FormUrlEncodedContent(fields);
            ResNetMsgHandler handler = null;
            if (callback != null)
                handler = (data) => callback((string)data);
            Send(msg, handler, false, (int)eHttpType.HTTP_TYPE_DEFAULT);
        }
        #endregion

        #region 私有函数
        /// <summary>
        /// A url without a scheme is relative to the platform service url of the settings.
        /// </summary>
        private static string MakeUrl(string strUrl)
        {
            if (strUrl != null && strUrl.Contains("://"))
                return strUrl;
            string root = string.Format("{0}{1}", GameConfig.bUseHttps ? "https://" : "http://", GameConfig.platformUrlData.serviceURL);
            return root.TrimEnd('/') + "/" + (strUrl ?? "").TrimStart('/');
        }

        private static HttpContent MakeContent(WWWForm form)
        {
            if (form == null)
                return new ByteArrayContent(new byte[0]);
            ByteArrayContent content = new ByteArrayContent(form.data ?? new byte[0]);
            string contentType;
            if (form.headers != null && form.headers.TryGetValue("Content-Type", out contentType))
                content.Headers.TryAddWithoutValidation("Content-Type", contentType);
            return content;
        }

        private void Send(HttpRequestMessage msg, ResNetMsgHandler handler, bool bLock, int nType)
        {
            if (m_client == null)
            {
                Debug.LogError("[HttpManager] not initialized, " + msg.RequestUri + " dropped");
                return;
            }
            if (bLock)
                m_bLockReq = true;

            HttpClient client = m_client;
            Task.Run(async () =>
            {
                string text = null;
                string error = null;
                try
                {
                    HttpResponseMessage res = await client.SendAsync(msg);
                    text = await res.Content.ReadAsStringAsync();
                    if (!res.IsSuccessStatusCode)
                        error = "HTTP " + (int)res.StatusCode;
                }
                catch (Exception e)
                {
                    error = e.Message;
                }

                m_replies.Enqueue(() =>
                {
                    if (bLock)
                        m_bLockReq = false;
                    if (error != null)
                    {
                        Debug.LogError("[HttpManager] type " + nType + " " + msg.RequestUri + " failed: " + error);
                        return;
                    }
                    if (handler != null)
                        handler(text);
                });
            });
        }
        #endregion
    }
}
