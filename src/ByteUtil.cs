/*
 * Reads and writes big-endian integers at any offset in a byte array, most significant byte first:
 * four bytes for an int and two for a short. Each Copyba read undoes the matching write, so values
 * can be stored in a buffer and read back from it.
 */
using UnityEngine;

public static class ByteUtil
{

    /// <summary>Byteを任意の箇所からコピーしてIntにする</summary>
    public static int CopybaToInt(byte[] src, int src_pos)
    {
        return
                ((src[src_pos] & 0xff) << 24) |
                ((src[src_pos + 1] & 0xff) << 16) |
                ((src[src_pos + 2] & 0xff) << 8) |
                ((src[src_pos + 3] & 0xff));
    }

    /// <summary>IntからByteにして、第二引数のByte配列の任意の箇所に格納する</summary>
    public static void CopyintToBa(ref byte[] dst, int src, int dst_pos)
    {
        // The cast to byte keeps only the low eight bits, so negative values also round-trip: -1
        // is written as FF FF FF FF, and CopybaToInt shifts the first byte into the sign bit to
        // get -1 back.
        dst[dst_pos] = (byte)(src >> 24);
        dst[dst_pos + 1] = (byte)((src >> 16) & 0xff);
        dst[dst_pos + 2] = (byte)((src >> 8) & 0xff);
        dst[dst_pos + 3] = (byte)(src & 0xff);
    }

    /// <summary>Byteを任意の箇所からコピーしてShortにする</summary>
    public static int CopybaToShort(byte[] src, int src_pos)
    {
        // The result is not sign-extended, so bytes FF FF read back as 65535, not -1.
        return
                ((src[src_pos] & 0xff) << 8) |
                ((src[src_pos + 1] & 0xff));
    }

    /// <summary>ShortからByteにして、第二引数のByte配列の任意の箇所に格納する</summary>
    public static void CopyshortToBa(ref byte[] dst, int src, int dst_pos)
    {
        dst[dst_pos] = (byte)((src >> 8) & 0xff);
        dst[dst_pos + 1] = (byte)(src & 0xff);
    }
}
