/*
 * Real-name verification panel kinds, with None at 0 and panels 1 to 3.
 */
namespace GameModel
{
    public enum eUIAddictionPanelType
    {
        None,

        RealName,//实名认证界面
        RealNameGuestBind,//游客绑定实名认证界面
        GuestBindTip,//游客绑定提示
    }
}
