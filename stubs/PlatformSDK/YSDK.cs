// Stand-in for com.tencent.ysdk (a channel SDK plugin). The game imports the namespace; its
// sign-in and toolbar requests go through the game's own messenger, so the bridge takes no calls here.
namespace com.tencent.ysdk
{
    public static class YSDKBridge
    {
    }
}
