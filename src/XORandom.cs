/// <summary>
/// シード付きの擬似乱数（xorshift）
/// 同じシードからは常に同じ列を返す
/// </summary>
public class XORandom
{
    private uint x = 123456789;
    private uint y = 362436069;
    private uint z = 521288629;
    private uint w;

    public XORandom(int seed)
    {
        w = (uint)seed;
        // The seed only sets w, so a few draws are skipped to mix it through the other words.
        for (int i = 0; i < 16; i++)
        {
            Next();
        }
    }

    /// <summary>
    /// xorshift128
    /// </summary>
    public uint Next()
    {
        uint t = x ^ (x << 11);
        x = y;
        y = z;
        z = w;
        w = (w ^ (w >> 19)) ^ (t ^ (t >> 8));
        return w;
    }

    /// <summary>
    /// min 以上 max 未満の整数
    /// </summary>
    public int Range(int min, int max)
    {
        if (max <= min)
        {
            return min;
        }
        return min + (int)(Next() % (uint)(max - min));
    }
}
