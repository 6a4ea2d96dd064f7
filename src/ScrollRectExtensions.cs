/*
 * Extension methods that scroll a ScrollRect by writing its content's localPosition directly
 * instead of its normalized position. ToScrollYTarget changes only y, moving the content just
 * enough for a target item, padded by spaceY, to fall within the viewport height.
 */
using UnityEngine;
using UnityEngine.UI;

public static class ScrollRectExtensions
{
    public static void ToScrollTop(this ScrollRect scrollRect)
    {
        // マスク背景画像の Y座標を 指定することで ScrollViewを上端へ移動させる
        Vector3 pos = scrollRect.content.transform.localPosition;
        // Only y is zeroed; the content's x and z keep their values.
        pos.y = 0;
        scrollRect.content.transform.localPosition = pos;
    }

    public static void ToScrollLeft(this ScrollRect scrollRect)
    {
        Vector3 pos = scrollRect.content.transform.localPosition;
        pos.x = 0;
        scrollRect.content.transform.localPosition = pos;
    }

    /// <summary>
    /// 表示領域の 左上 浮かんでいる状態とする
    /// </summary>
    /// <param name="scrollRect"></param>
    public static void ToScrollLeftTop(this ScrollRect scrollRect)
    {
        Vector3 pos = scrollRect.content.transform.localPosition;
        pos.x = 0;
        pos.y = 0;
        scrollRect.content.transform.localPosition = pos;
    }

    /// <summary>
    /// 特定のオブジェクトを中央にもってくる
    /// </summary>
    /// <param name="scrollRect">scrollView</param>
    /// <param name="ts">中央にもってくるオブジェクトのrecttransform</param>
    public static void ToScrollYTarget(this ScrollRect scrollRect, RectTransform ts, float spaceY = 0)//（スペースを空けるか否か）
    {
        Vector2 selectorSize = ts.sizeDelta;//対象オブジェクトのサイズを取得

        Vector3 targetPos = ts.transform.localPosition;////スクロールビュー内の座標


        //対象オブジェクトの上下の端の、スクロールビュー内の座標０からの距離を計算
        float offsetTop = Mathf.Abs(targetPos.y + selectorSize.y * 0.5f + spaceY);
        float offsetBottom = Mathf.Abs(targetPos.y - selectorSize.y * 0.5f - spaceY);
        Vector2 scrollArea = (scrollRect.transform as RectTransform).rect.size;  //ScrollViewの表示範囲の幅を取得

        //表示領域内に収まる様にスクロールビュー内の座標を調整
        Vector3 scrollPos = scrollRect.content.transform.localPosition;
        // Example: an item at y -300 with height 100, spaceY 10 and viewport height 200 gives
        // offsetTop 240 and offsetBottom 360. A content y of 300 becomes 240, a content y of 100
        // becomes 160, and anything from 160 to 240 stays.
        if (scrollPos.y > offsetTop)
        {
            scrollPos.y = offsetTop;
            if (offsetTop < spaceY) scrollPos.y = 0;//先頭は最上部に行くのを防ぐ
        }
        else if (scrollPos.y + scrollArea.y < offsetBottom)
        {
            scrollPos.y = offsetBottom - scrollArea.y;
        }
        scrollRect.content.transform.localPosition = scrollPos;
    }
}
