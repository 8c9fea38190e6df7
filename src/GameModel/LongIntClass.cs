/*
 * Plain holder pairing a long key with an int value.
 */
using protocol;
using GameData;

namespace GameModel
{
    /// <summary>
    /// 长整数-整数
    /// </summary>
    public class LongIntClass
    {
        public long lKey;
        public int nValue;

    }
}
