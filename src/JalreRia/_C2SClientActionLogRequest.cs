/*
 * Builds a client action-log request from one string or several and sends it over RPC. Send runs
 * the base sender first, then calls ClientActionLog with the callback from SetCallback.
 */
using Global;
using protocol;

namespace JalreRia
{
    /// <summary>
    /// 上报客户端日志
    /// </summary>
    public class _C2SClientActionLogRequest : RpcSenderSimple
    {
        private protocol.C2SClientActionLogRequest req;

        public _C2SClientActionLogRequest(string content)
        {
            req = new protocol.C2SClientActionLogRequest();
            req.content = content;
        }

        /// <summary>
        /// Joins the strings with commas and no spaces, so ("a", "b", "c") gives "a,b,c"; a call
        /// with a single string binds to the other constructor.
        /// </summary>
        public _C2SClientActionLogRequest(params string[] contentStrings)
        {
            var contentString = "";
            if (contentStrings != null)
            {
                for (var i = 0; i < contentStrings.Length; i++)
                {
                    if (i != 0)
                    {
                        contentString += ",";
                    }

                    contentString += contentStrings[i];
                }
            }

            req = new protocol.C2SClientActionLogRequest();
            req.content = contentString;
        }

        public override void Send()
        {
            base.Send();
            RpcNet.stubCommonS.ClientActionLog(SetCallback(), req, null);
        }
    }
}
