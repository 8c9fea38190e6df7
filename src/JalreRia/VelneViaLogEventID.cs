/*
 * An int id-and-index pair, plus log event ids numbered 0 to 2.
 */
namespace JalreRia
{
    public struct IDAndIndex
    {
        public int nID;
        public int nIndex;
    }

    public enum VelneViaLogEventID
    {
        registert,
        login,
        recharge
    }
}
