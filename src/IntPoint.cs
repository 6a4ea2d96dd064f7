/*
 * An integer 2D point that converts implicitly to Vector2 and Vector3 (with z = 0), so float math
 * such as Distance runs on Unity vectors.
 */
using UnityEngine;

/// <summary>
/// 整型的点
/// </summary>
[System.Serializable]
public struct IntPoint
{
    public int x;
    public int y;

    static IntPoint zeroPoint = new IntPoint(0, 0);
    /// <summary>
    /// 0,0点
    /// </summary>
    public static IntPoint zero
    {
        get
        {
            return zeroPoint;
        }
    }

    /// <summary>
    /// 初始化
    /// </summary>
    /// <param name="_x"></param>
    /// <param name="_y"></param>
    public IntPoint(int _x, int _y)
    {
        x = _x;
        y = _y;
    }
    public static int Distance(IntPoint pointA,IntPoint pointB)
    {
        // The float distance is truncated toward zero, so (0,0) to (1,1) gives about 1.414, which
        // is returned as 1.
        return (int)Vector2.Distance(pointA, pointB);
    }
    //转型
    public static implicit operator Vector2(IntPoint point)
    {
        return new Vector2(point.x, point.y);
    }

    public static implicit operator Vector3(IntPoint point)
    {
        return new Vector3(point.x, point.y, 0);
    }

    //加
    public static IntPoint operator +(IntPoint a, IntPoint b)
    {
        // Sums are unchecked by default, so an int overflow wraps around instead of throwing.
        return new IntPoint(a.x + b.x, a.y + b.y);
    }


    public override string ToString()
    {
        return string.Format("({0},{1})", x, y);
    }

}
