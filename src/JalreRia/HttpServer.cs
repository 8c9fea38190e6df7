using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using Framework.DESEncrypt;
using SGDefine;
using GFramework;
using libClient;
using Data;

namespace JalreRia
{
    /// <summary>
    /// Class for handling server information from HTTP API
    /// </summary>
    public class HttpServer
    {
        /// <summary>Static list of all available servers.</summary>
        public static List<HttpDes> lstAllServerList = new List<HttpDes>();
        /// <summary>Recommended servers list.</summary>
        public static List<HttpDes> lstRecommend = new List<HttpDes>();
        /// <summary>User's own servers list.</summary>
        public static List<HttpDes> lstMyServerList = new List<HttpDes>();

        /// <summary>Currently selected server ID.</summary>
        public static string curChosenServerID = "";
        /// <summary>Last selected server ID.</summary>
        public static string lastChosenServerID = "";
        
        /// <summary>User ID from login.</summary>
        public static string LoginUID = "";
        /// <summary>Username from login.</summary>
        public static string LoginName = "";
        /// <summary>Authentication token from login.</summary>
        public static string LoginToken = "";
        /// <summary>Password from login.</summary>
        public static string LoginPassWord = "";
        /// <summary>SDK channel identifier.</summary>
        public static string LoginChannel = "";

        /// <summary>Currently selected server.</summary>
        public static HttpDes hCurServer = null;
        /// <summary>Time difference between server and client.</summary>
        public static long deltaTimeStamp = 0;

        /// <summary>Type of user.</summary>
        public static int UserType = 0;
        /// <summary>Whether user is logged in via third-party platform.</summary>
        public static bool thirdPlatformLogin = false;

        /// <summary>
        /// Checks if player has any servers assigned
        /// </summary>
        /// <returns>True if player has assigned servers</returns>
        public static bool HasMineServer()
        {
            // This tells only whether lstMyServerList has entries. It does not check that those
            // servers also appear in lstAllServerList, so GetServerInfo can still return null for
            // one of them.
            return lstMyServerList.Count > 0;
        }

        /// <summary>
        /// Gets server information by ID
        /// </summary>
        /// <param name="id">Server ID</param>
        /// <returns>Server info or null if not found</returns>
        public static HttpDes GetServerInfo(string id)
        {
            // A linear scan over the whole list, so the cost grows with its size. This returns
            // null whenever lstAllServerList is still empty, for example before the server list
            // has been filled.
            for(int i = 0; i < lstAllServerList.Count; ++i)
            {
                // This is an ordinal string comparison, so case and spacing must match exactly.
                // When two servers share an id, the first one in list order wins.
                if( lstAllServerList[i].strId == id)
                {
                    return lstAllServerList[i];
                }
            }
            // Callers must check for null here; SetChosenServer(string) does, and it skips the
            // update in that case.
            return null;
        }

        /// <summary>
        /// Sets current server by ID
        /// </summary>
        /// <param name="id">Server ID</param>
        public static void SetChosenServer(string id)
        {
            // An unknown id leaves both hCurServer and curChosenServerID as they were, so the
            // previous choice stays in effect with no signal to the caller. An id of null or ""
            // matches only a server whose strId is that same value.
            HttpDes des = GetServerInfo(id);
            if (des != null)
            {
                // Goes through the object overload so that hCurServer and curChosenServerID are
                // always assigned together and cannot drift apart.
                SetChosenServer(des);
            }
        }

        /// <summary>
        /// Sets current server by info object
        /// </summary>
        /// <param name="serverInfo">Server information</param>
        public static void SetChosenServer(HttpDes serverInfo)
        {
            hCurServer = serverInfo;
            // Reads strId back from hCurServer, so a null argument throws here, after hCurServer
            // has already been set to null and before curChosenServerID changes; callers must pass
            // a non-null server.
            curChosenServerID = hCurServer.strId;
            GameData.TimeUtil.OpenServerTimeStamp = GameData.TimeUtil.ParseServerConfigTimeStr(hCurServer.strStartTime);
        }

        /// <summary>
        /// SDK login type enumeration
        /// </summary>
        public enum SDKLoginType
        {
            /// <summary>No login type</summary>
            LOGIN_TYPE_NULL = 0,
            /// <summary>Platform account login</summary>
            LOGIN_TYPE_IXVOVEL,
            /// <summary>Phone number and password login</summary>
            LOGIN_TYPE_PHONE_PASSWORD,
            /// <summary>Phone number and verification code login</summary>
            LOGIN_TYPE_PHONE_CODE,
            /// <summary>Facebook account login</summary>
            LOGIN_TYPE_FACEBOOK = 5,
            /// <summary>Google account login</summary>
            LOGIN_TYPE_GOOGLE = 8,
            /// <summary>Guest login</summary>
            LOGIN_TYPE_GUEST = 9,
            /// <summary>Auto login</summary>
            LOGIN_TYPE_AUTO = 12,
            /// <summary>TikTok account login</summary>
            LOGIN_TYPE_TIKTOK = 21,
            /// <summary>Email and verification code login</summary>
            LOGIN_TYPE_EMAIL_CODE = 23,
            /// <summary>Email and password login</summary>
            LOGIN_TYPE_EMAIL_PASSWORD = 31,
        }
    }

    /// <summary>
    /// Battle server information
    /// </summary>
    public class BattleServer
    {
        /// <summary>Server IP address.</summary>
        public static string ip;
        /// <summary>Server port number.</summary>
        public static int port;
        /// <summary>Server ID.</summary>
        public static int serverID;
    }

    /// <summary>
    /// Watch server information
    /// </summary>
    public class WatchServer
    {
        /// <summary>Server IP address.</summary>
        public static string ip;
        /// <summary>Server port number.</summary>
        public static int port;
        /// <summary>Server ID.</summary>
        public static int serverID;
    }

    /// <summary>
    /// Server list response from API
    /// </summary>
    [Serializable]
    public class ServerListResponse
    {
        /// <summary>Response code.</summary>
        public int code;
        /// <summary>Response data.</summary>
        public ServerListResponseData data;
        /// <summary>Response message.</summary>
        public string msg;
    }

    /// <summary>
    /// Server list response data
    /// </summary>
    [Serializable]
    public class ServerListResponseData
    {
        /// <summary>Array of available servers.</summary>
        public ServerListData[] server_list;
        /// <summary>Server ID.</summary>
        public int sid;
        /// <summary>Response type.</summary>
        public int type;
        /// <summary>Current server time.</summary>
        public string current_time;
    }

    /// <summary>
    /// Individual server information
    /// </summary>
    [Serializable]
    public class ServerListData
    {
        /// <summary>Zone ID.</summary>
        public int zone;
        /// <summary>Server display name.</summary>
        public string name;
        /// <summary>Server IP address.</summary>
        public string ip;
        /// <summary>TCP port.</summary>
        public int port;
        /// <summary>Web API port.</summary>
        public int web_port;
        /// <summary>Server status code.</summary>
        public int server_status;
        /// <summary>Show new tips flag.</summary>
        public int show_new_tips;
        /// <summary>Server start time.</summary>
        public string start_time;
        /// <summary>Server end time.</summary>
        public string end_time;
        /// <summary>Current online players.</summary>
        public int online_count;
        /// <summary>Total registered accounts.</summary>
        public int registered_count;
        /// <summary>Role disable flag.</summary>
        public int disable_role;
        /// <summary>Player ID.</summary>
        public string player_id;
        /// <summary>Gift code disable flag.</summary>
        public int disable_gift_code;
        /// <summary>Server status.</summary>
        public int status;
    }
}
