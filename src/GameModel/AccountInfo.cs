/*
 * Holds the login details for one account, and turns the raw real-name code and account-type
 * string into two yes-or-no checks.
 */
namespace GameModel
{
    // 账号信息，用于账号登录
    public class AccountInfo
    {
        public string strAccount;           // 账户名
        public string strUID;               // 用户UID
        public string strPassword;          // 登陆密码
        public string strPhoneNum;          // 登陆手机号码
        public string strAccountType;       // 账号类型标识("0"：普通账户，"1"：游客账户）
        public int isRealname = 0;          // 是否实名认证
        // 是否已实名认证
        public bool IsRealName
        {
            get
            {
                return isRealname == 1;
            }
        }
        // 是否游客登录
        public bool IsGuest
        {
            get
            {
                // Only the exact string "1" counts as a guest, so null or any other value reads as
                // a normal account.
                return strAccountType == "1";
            }
        }

    }
}
