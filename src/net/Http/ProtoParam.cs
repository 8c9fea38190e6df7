using LitJson;
using UnityEngine;

namespace JalreRia
{
    /// <summary>
    /// One HTTP request for HttpManager: the url (absolute, or relative to the platform service
    /// url), the form to post, and the callbacks for the reply.
    /// </summary>
    public class ProtoParam
    {
        public string strUrl;
        public WWWForm form;
        /// <summary>Gets the reply text (a string).</summary>
        public HttpManager.ResNetMsgHandler callfunc;
        /// <summary>Gets a JSON reply routed through NetMsgRoute.</summary>
        public System.Action<JsonData> callBack;
    }
}
