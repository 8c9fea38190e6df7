/*
 * SDK user data held as string fields, plus the SDK login types.
 */
namespace JalreRia
{
    public struct SDKUserParam
    {
        public string strUserID;
        public string strUserAccount;
        public string strServer;
        public string strPackageVersion;
        public string strUpdateVersion;
        public string strPlayerID;
        public string strTransHost;
        public string strTransPort;
    }

    // sdk登陆类型
    public enum SDKLoginType 
    {
        /// <summary>
        /// SignInWithApple is pinned to 2; no member has 0, so a default value names none.
        /// </summary>
        SignInWithApple = 2,        //iOS平台
    }
}
