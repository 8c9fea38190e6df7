namespace GameData
{
    /// <summary>
    /// Small conversions used by the models.
    /// </summary>
    public static class UseMethod
    {
        /// <summary>
        /// The four bytes of an int; with bLowFirst the lowest byte comes first, so bit n of the
        /// value is bit n of the bytes read as a bit array.
        /// </summary>
        public static byte[] intToBytes(int value, bool bLowFirst)
        {
            byte[] bytes = new byte[4];
            for (int i = 0; i < 4; i++)
            {
                byte b = (byte)((value >> (8 * i)) & 0xFF);
                if (bLowFirst)
                {
                    bytes[i] = b;
                }
                else
                {
                    bytes[3 - i] = b;
                }
            }
            return bytes;
        }
    }
}
