/*
 * Static flag for 64-bit Android, writable only through SetAndroid64.
 */
namespace JalreRia
{
    public class FrameworkConfig
    {
        public static bool isAndroid64 { get; private set; }
        public static void SetAndroid64(bool b)
        {
            isAndroid64 = b;
        }
    }
}
