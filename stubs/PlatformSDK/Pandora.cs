// Stand-in for com.tencent.pandora.utils (platform SDK utilities). The game imports the
// namespace; its Pandora messages are the game's own ids, so the namespace holds only this marker.
namespace com.tencent.pandora.utils
{
    public static class PandoraUtils
    {
    }
}
