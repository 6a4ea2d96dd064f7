using UnityEngine;
using System;

/// <summary>
/// 整型的矩形区域，包含左右上下。这是[左,上,宽,高]表示的
/// </summary>
[Serializable]
public struct IntRect
{
    public int left;
    public int top;
    public int width;
    public int height;

    static IntRect zeroRect = new IntRect(0, 0, 0, 0);
    /// <summary>
    /// 0区域
    /// </summary>
    public static IntRect zero
    {
        get
        {
            return zeroRect;
        }
    }
    /// <summary>
    /// 表示区域范围的构造
    /// </summary>
    /// <param name="_left"></param>
    /// <param name="_top"></param>
    /// <param name="_width"></param>
    /// <param name="_height"></param>
    public IntRect(int _left, int _top, int _width, int _height)
    {
        left = _left;
        top = _top;
        width = _width;
        height = _height;
    }
    /// <summary>
    /// 返回区域右边
    /// </summary>
    public int right
    {
        get
        {
            // Right and bottom are inclusive: left 2 with width 3 gives right 4, and a zero width
            // gives right = left - 1.
            return left + width - 1;
        }
        set
        {
            // Setting right keeps width and moves left.
            left = value - width + 1;
        }
    }

    /// <summary>
    /// 返回区域底边
    /// </summary>
    public int bottom
    {
        get
        {
            return top + height - 1;
        }
        set
        {
            // Setting bottom keeps height and moves top.
            top = value - height + 1;
        }
    }
    /// <summary>
    /// 区域中点
    /// </summary>
    public IntPoint MidPoint
    {
        get
        {
            // Half sizes truncate: from left 0, width 3 gives x 1 and width 4 gives x 2.
            return new IntPoint(left + width / 2, top + height / 2);
        }
    }
    /// <summary>
    /// 返回左右上下表示的范围
    /// </summary>
    /// <param name="_left"></param>
    /// <param name="_top"></param>
    /// <param name="_right"></param>
    /// <param name="_bottom"></param>
    /// <returns></returns>
    public static IntRect MakeRect(int _left, int _top, int _right, int _bottom)
    {
        // The edges are inclusive, so MakeRect(2,1,4,3) is 3 wide and 3 high.
        return new IntRect(_left, _top, _right - _left + 1, _bottom - _top + 1);
    }

    /// <summary>
    /// 返回相交区域
    /// </summary>
    /// <param name="rectA"></param>
    /// <param name="rectB"></param>
    /// <returns></returns>
    public static IntRect Intersect(IntRect rectA,IntRect rectB)
    {
        // Rects that share only an edge cell still overlap, giving a width or height of 1.
        if (rectA.left>rectB.right||rectA.right<rectB.left||rectA.top>rectB.bottom||rectA.bottom<rectB.top)
        {
            return IntRect.zero;
        }
        return MakeRect(rectA.left > rectB.left? rectA.left: rectB.left,rectA.top > rectB.top? rectA.top : rectB.top,
            rectA.right<rectB.right?rectA.right:rectB.right,
            rectA.bottom <rectB.bottom?rectA.bottom:rectB.bottom);
    }
}
