/*
 * Static extension helpers used across the game: alpha setters for sprites and UI graphics,
 * reparenting with a reset, a duplicate-free list add, a two-key list sort, rich-text coloring of
 * strings, and conversions between vectors or quaternions and float arrays. None of them keeps any
 * state.
 */
using UnityEngine;
using System.Collections.Generic;
using ZalneLia.Foundation;

/// <summary>
/// ゲーム内の共通の値や処理を記述
/// </summary>
public static class AnyExtensions
{

    // Spriteのアルファをセット.
    public static void SetAlpha (this SpriteRenderer self, float alpha)
    {
        // Color is a struct, so a copy is edited and written back; assigning to self.color.a
        // directly would not compile.
        var color = self.color;
        color.a = alpha;
        self.color = color;
    }
    public static void SetAlpha (this UnityEngine.UI.Image self, float alpha)
    {
        // Any exception while reading or writing the color is swallowed, so a failure leaves the
        // graphic unchanged and the caller is not told.
        try{
            var color = self.color;
            color.a = alpha;
            self.color = color;
        }catch{

        }
    }

    public static void SetAlpha (this UnityEngine.UI.Text self, float alpha)
    {
        try{
            var color = self.color;
            color.a = alpha;
            self.color = color;
        }catch{
        }
    }

    public static void SetParentAndZero( this Transform self, Transform parent)
    {
        self.SetParent(parent);
        // After parenting, the scale is forced to one and the local position to zero; the local
        // rotation is left as it was.
        self.localScale = new Vector3(1,1,1);
        self.localPosition = Vector3.zero;
    }

    public static void AddWithoutOverlap<T>( this List<T> list, T item)
    {
        // Contains scans the whole list with default equality, so each add costs time linear in
        // the list length.
        if (!list.Contains (item)) {
            list.Add (item);
        }
    }

    // Linqわからんかった＞＜.
    public static void Sort<T, TResult>(this System.Collections.Generic.List<T> list, System.Func<T,TResult> selector1, System.Func<T,TResult> selector2) where TResult : System.IComparable {
        // Orders by selector1 and breaks ties with selector2: (2,b),(1,z),(1,a) sorts to
        // (1,a),(1,z),(2,b). List.Sort is not stable, so items equal on both keys may swap.
        list.Sort(delegate(T x, T y) {
            int result = selector1(x).CompareTo(selector1(y));
            if (result == 0) {

                return selector2(x).CompareTo(selector2(y));
            }
            return result;
        });
    }
    public static string Color( this string s, Color c)
    {
        {
            // ToHtmlStringRGBA gives eight hex digits, so Color.red wraps s as
            // <color=#FF0000FF>s</color>.
            var code = ColorUtility.ToHtmlStringRGBA(c);
            return "<color=#" + code + ">" + s + "</color>";
        }
    }

    public static float[] ToFloatArray(this Vector3 vec)
    {
        return new float[] {
            vec.x,
            vec.y,
            vec.z
        };
    }

    public static Vector3 Set( this Vector3 vec, float[] fa)
    {
        float[] ia = new float[ 3];
        // At most three values are copied into a zeroed buffer, so {1,2} gives (1,2,0) and extra
        // elements are ignored. vec is a copy, so callers must use the returned value.
        System.Array.Copy (fa, ia, Mathf.Min (ia.Length, fa.Length));
        vec.Set (ia [0], ia [1], ia [2]);

        return vec;
    }
    //################################################################//
    public static float[] ToFloatArray(this Quaternion q)
    {
        return new float[] {
            q.x,
            q.y,
            q.z,
            q.w
        };
    }
    
    public static Quaternion Set( this Quaternion q, float[] fa)
    {
        float[] ia = new float[ 4];
        // Uses four slots, so an empty array gives (0,0,0,0) rather than the identity rotation.
        System.Array.Copy (fa, ia, Mathf.Min (ia.Length, fa.Length));
        q.Set (ia [0], ia [1], ia [2], ia [3]);
        
        return q;
    }


}
