using UnityEngine;

/// <summary>
/// RectTransform のアンカー座標等の拡張クラス
/// </summary>
public static class RectTransformExtentions
{
    /// <summary>
    /// 左右座標のみ const値で設定する
    /// </summary>
    /// <param name="rt">任意のRecttransform</param>
    /// <param name="x">左右座標</param>
    public static void SetAnchoredX(this RectTransform rt, float x)
    {
        // anchoredPosition is a struct copy; it must be written back whole for the change to take
        // effect.
        var pos = rt.anchoredPosition;
        pos.x = x;
        rt.anchoredPosition = pos;
    }

    /// <summary>
    /// 上下座標のみ const値で設定する
    /// </summary>
    /// <param name="rt">任意のRecttransform</param>
    /// <param name="y">上下座標</param>
    public static void SetAnchoredY(this RectTransform rt, float y)
    {
        var pos = rt.anchoredPosition;
        pos.y = y;
        rt.anchoredPosition = pos;
    }
    
}
