/*
 * Holds a login type string and an integer register flag.
 */
namespace JalreRia
{
    public class IxvovelExt
    {
        public string loginType;

        public int isRegister;
    }
}
