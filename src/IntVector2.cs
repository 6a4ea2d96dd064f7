/*
 * Serializable integer 2D vector with component-wise addition and a zero value.
 */
using System;
using UnityEngine;

[Serializable]
public struct IntVector2
{
    public int x;
    public int y;

    public IntVector2(int x, int y)
    {
        this.x = x;
        this.y = y;
    }

    /// <summary>
    /// a is a copy, so changing it leaves the caller's value unchanged.
    /// </summary>
    public static IntVector2 operator+(IntVector2 a, IntVector2 b)
    {
        a.x += b.x;
        a.y += b.y;
        return a;
    }

    public static IntVector2 zero
    {
        get
        {
            return new IntVector2(0, 0);
        }
    }
}
