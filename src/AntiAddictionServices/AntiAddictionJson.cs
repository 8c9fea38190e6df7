using JalreRia;

namespace AntiAddictionServices
{
    /// <summary>
    /// Reply of a platform api call that carries no data (heartbeat).
    /// </summary>
    public class JsonDefaultInfo : JsonInfoBase
    {
    }

    /// <summary>
    /// Reply of a passport post (guest binding).
    /// </summary>
    public class PostData : JsonInfoBase
    {
    }

    /// <summary>
    /// One platform setting row (platform_map.client.map.getList).
    /// </summary>
    public class JsonPlateformSettingData
    {
        public string close_invite_friend;
        public string appstore_review_url;
    }

    public class JsonPlateformSettingInfo : JsonInfoBase
    {
        public JsonPlateformSettingData[] data;
    }

    /// <summary>
    /// Anti-addiction state of a third-party account as the platform stored it.
    /// </summary>
    public class JsonThirdAccountSDKData
    {
        /// <summary>1: the account is a guest.</summary>
        public int guest;
    }

    public class JsonThirdAccountSDKInfo : JsonInfoBase
    {
        public JsonThirdAccountSDKData data;
    }

    /// <summary>
    /// Anti-addiction switches (anti_addiction.v2.client.aas.getConfig); "1" means on.
    /// </summary>
    public class JsonAntiAddictionConfigData
    {
        public string guest_pattern;
        public string popup_switch;
        public string main_switch;
        /// <summary>Seconds between heartbeats.</summary>
        public string online_interval;
    }

    public class JsonAntiAddictionConfigInfo : JsonInfoBase
    {
        public JsonAntiAddictionConfigData data;
    }
}
