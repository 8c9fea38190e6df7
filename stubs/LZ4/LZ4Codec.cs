// Stand-in for lz4net (LZ4 namespace) and the LZ4Compress helper: raw LZ4 blocks through K4os.Compression.LZ4.
using System;

namespace LZ4
{
    public static class LZ4Codec
    {
        /// <summary>
        /// Decodes one raw LZ4 block into output; gives the number of bytes written, or a
        /// negative number when the block is corrupt or does not fit.
        /// </summary>
        public static int Decode(byte[] input, int inputOffset, int inputLength, byte[] output, int outputOffset, int outputLength)
        {
            return K4os.Compression.LZ4.LZ4Codec.Decode(input, inputOffset, inputLength, output, outputOffset, outputLength);
        }
    }
}

/// <summary>
/// Packs a whole buffer into one raw LZ4 block, the form LZ4.LZ4Codec.Decode reads back.
/// </summary>
public static class LZ4Compress
{
    public static byte[] Compress(byte[] input)
    {
        byte[] target = new byte[K4os.Compression.LZ4.LZ4Codec.MaximumOutputSize(input.Length)];
        int length = K4os.Compression.LZ4.LZ4Codec.Encode(input, 0, input.Length, target, 0, target.Length);
        if (length < 0)
        {
            throw new InvalidOperationException("LZ4 encoding failed");
        }
        byte[] result = new byte[length];
        Buffer.BlockCopy(target, 0, result, 0, length);
        return result;
    }
}
