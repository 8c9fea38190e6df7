namespace JalreRia
{
    /// <summary>
    /// One game server of the platform's server list (HttpServer.lstAllServerList): its id, name
    /// and the gate address the client connects to.
    /// </summary>
    public class HttpDes
    {
        /// <summary>Server id as text (the zone number); HttpServer looks servers up by it.</summary>
        public string strId = "";
        /// <summary>Display name.</summary>
        public string strDes = "";
        /// <summary>Gate host.</summary>
        public string strHttpIP = "";
        /// <summary>Gate port as text.</summary>
        public string strHttpPort = "";
        /// <summary>Zone (region) id sent with the gate login.</summary>
        public int nZoneId = 0;
        /// <summary>Server status code of the list (0: open).</summary>
        public int nStatus = 0;
        /// <summary>True when the list marks the server as new.</summary>
        public bool bNew = false;
        /// <summary>Opening time of the server as the list gives it (TimeUtil.ParseServerConfigTimeStr reads it).</summary>
        public string strStartTime = "";

        public static HttpDes FromListData(ServerListData data)
        {
            HttpDes des = new HttpDes();
            des.strId = data.zone.ToString();
            des.strDes = data.name;
            des.strHttpIP = data.ip;
            des.strHttpPort = data.port.ToString();
            des.nZoneId = data.zone;
            des.nStatus = data.server_status;
            des.bNew = data.show_new_tips != 0;
            des.strStartTime = data.start_time;
            return des;
        }
    }
}
