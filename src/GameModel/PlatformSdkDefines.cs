namespace GameModel
{
    /// <summary>
    /// Kind of platform SDK module (a section of PlatformSdkConfig.json per nation).
    /// </summary>
    public enum eSDKSysType
    {
        Voice = 1,
    }

    /// <summary>
    /// Module names of PlatformSdkConfig.json.
    /// </summary>
    public static class PlatformSdkDefine
    {
        public const string GVoiceModuleName = "GVoice";
    }

    /// <summary>
    /// Why role data is submitted to the platform (SDKSubmitRoleParam.dataType).
    /// </summary>
    public enum SDKDataType
    {
        /// <summary>The role entered the game.</summary>
        ENTER_GAME = 1,
        /// <summary>The role's level changed.</summary>
        CHANGE_LV = 3,
    }

    /// <summary>
    /// An account of the passport server as it answers an account query.
    /// </summary>
    public class AccountItem
    {
        /// <summary>-1: the query failed (error_message says why).</summary>
        public int error_code;
        public string error_message;
        public string account;
        public string uid;
        public string password;
        public string mobile_phone;
        public string account_type;
    }
}
