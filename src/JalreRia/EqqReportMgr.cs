/*
 * Sends conversion events (activation, registration, add-to-cart, cost) as a signed and
 * XOR-scrambled GET request, and records a success marker locally. Callers create the singleton
 * with CreateInstance, call Initialized to build the event-name table, then call ReportGdt once
 * per event. The HTTP response comes back through OnReportGdt. Reports are skipped entirely when
 * the region is the US.
 */
using System.Collections.Generic;
using LitJson;
using UnityEngine;

namespace JalreRia
{
    public enum conv_type
    {
        MOBILEAPP_ACTIVITE= 0,
        MOBILEAPP_REGISTER = 1,
        MOBILEAPP_ADDTOCART = 2,
        MOBILEAPP_COST = 3,
    }

    public class EqqReportMgr
    {
        private static EqqReportMgr m_tSingleton;
        private string IosAppId = "YOUR_GDT_APP_ID";
        private string uid = "YOUR_ADVERTISER_ID";
        private string encrypy_key = "YOUR_ENCRYPT_KEY";

        private string sign_key = "YOUR_SIGN_KEY";
    
        private Dictionary<int, string> m_dictConvType;
    
        /// <summary>
        /// Always replaces any existing singleton with a fresh one, so the table built by
        /// Initialized must be rebuilt after each call.
        /// </summary>
        public static EqqReportMgr CreateInstance()
        {
            if (null != m_tSingleton)
            {
                m_tSingleton = null;
            }
            m_tSingleton = new EqqReportMgr();
            return m_tSingleton;
        }

        /// <summary>
        /// Returns null before CreateInstance or after ReleaseInstance.
        /// </summary>
        public static EqqReportMgr Instance()
        {
            return m_tSingleton;
        }
    
        public static void ReleaseInstance()
        {
            if ( null != m_tSingleton )
            {
                m_tSingleton = null;
            }
        }

        /// <summary>
        /// Must run before ReportGdt, which reads the table built here; always returns true.
        /// </summary>
        public bool Initialized()
        {
            InitData();
            return true;
        }

        void InitData()
        {
            m_dictConvType = new Dictionary<int, string>
            {
                {(int) conv_type.MOBILEAPP_ACTIVITE, "MOBILEAPP_ACTIVITE"},
                {(int) conv_type.MOBILEAPP_REGISTER, "MOBILEAPP_REGISTER"},
                {(int) conv_type.MOBILEAPP_ADDTOCART, "MOBILEAPP_ADDTOCART"},
                {(int) conv_type.MOBILEAPP_COST, "MOBILEAPP_COST"}
            };
        }
    
        public void ReportGdt( conv_type type )
        {
            if (!CheckOpenState())
                return;
            
            string app_id = "";
            app_id = IosAppId;

            // muid is the lowercase MD5 hex of the uppercased advertising identifier.
            string advertId = EncryptUtil.MD5Encrypt(iOSPlugin.GetiOSIDFA().ToUpper()).ToLower();

            System.DateTime dt = System.DateTime.UtcNow;
            long conv_time = GameData.TimeUtil.GetTimeStamp(dt);

            string ip = GameUtil.GetLocalIP();

            string queryString = "muid=" + advertId + "&conv_time=" + conv_time.ToString() + "&client_ip="+ ip;

            string reportUrl = "http://t.gdt.qq.com/conv/app/" + app_id + "/conv?" + queryString;
            string urlEncoded = EncryptUtil.UrlEncode(reportUrl);
            // The signature input joins the sign key, the method and the URL-encoded full plain
            // request URL with "&", and its lowercase MD5 is appended as the sign parameter.
            string signTarget = sign_key + "&GET&" + urlEncoded;
            string sign = EncryptUtil.MD5Encrypt(signTarget).ToLower();
            string queryString1 = queryString + "&sign=" + sign;
            // The signed query is XORed with the encrypt key, Base64-encoded and URL-encoded so it
            // travels as the single v parameter, while event type, platform and advertiser id stay
            // in plain text.
            byte[] originBytes = EncryptUtil.SimpleXor(queryString1, encrypy_key);
            string base64Encode = System.Convert.ToBase64String(originBytes);
            string scrambledQueryString = base64Encode.Replace("\\n","");
            scrambledQueryString = EncryptUtil.UrlEncode(scrambledQueryString);

            // Throws if Initialized was never called, or if type holds a value outside the four
            // enum members.
            string olc_type = m_dictConvType[(int)type];
            string app_type = "ANDROID";
            app_type = "IOS";
            string advertiser_id = uid;
            string queryString2 = "conv_type=" + olc_type + "&app_type=" + app_type + "&advertiser_id=" + advertiser_id;
            string obfuscatedReportUrl = "http://t.gdt.qq.com/conv/app/" + app_id + "/conv?v=" + scrambledQueryString + "&" + queryString2;
            ProtoParam pp = new ProtoParam();
            pp.strUrl = obfuscatedReportUrl;
            pp.callfunc = new HttpManager.ResNetMsgHandler(OnReportGdt);
            WorldManager.manHttp.Get(pp,false,(int)ChannelMode.ReportMode);
        }

        bool CheckOpenState() {
            if (RegionCode.nNation == (int)eNation.US)
                return false;
            return true;
        }
        
        /// <summary>
        /// A null response is ignored; otherwise the JSON result code decides between storing a
        /// "Gdt" marker under the device's unique identifier and logging the code.
        /// </summary>
        void OnReportGdt( object json_data )
        {
            if (null != json_data)
            {
                string jsonData = (string)json_data;
                ResultDataGet rData = JsonMapper.ToObject<ResultDataGet>(jsonData);
                int nErrcode = rData.result;
                if (nErrcode == (int)comm_err_code.COMM_ERR_SUCCESS)
                {
                    PlayerPrefs.SetString(SystemInfo.deviceUniqueIdentifier, "Gdt");
                }
                else
                {
                    try
                    {
                        LSLog.LogError("ErrorID:" + nErrcode.ToString());
                    }
                    catch (System.Exception e)
                    {
                        LSLog.LogError(e.Message);
                    }
                }
            }
        }
    }
}
