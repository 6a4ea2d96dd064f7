/*
 * Builds Unity rich-text strings by wrapping text in color, bold, italic or size tags, each with a
 * StringBuilder sized from the tag lengths. It also classifies chars as single or double width and
 * uses that count to cut strings to a width budget without splitting a char.
 */
using System.Linq;
using UnityEngine;

/// <summary>
/// 文字列（string）に対する拡張メソッド<br />
/// 独自実装<br />
/// 記述拡張メソッド： 「using」で名前空間を開放しているクラスであれば、どこからでも .ToColor() メソッドとして使用可
/// </summary>
public static class StringExtention {


  /// <summary>
  /// カラータグを処理します。
  /// </summary>
  /// <param name="s">色指定を適用する文字列</param>
  /// <param name="c">指定色</param>
  private const string TagClose = ">";
  private const string ColorTagStart = "<color=#";
  private const string ColorTagClose = "</color>";
  public static string ToColor(this string s, Color c)
  {
    // ToHtmlStringRGBA gives eight hex digits with alpha last, so opaque red yields
    // color=#FF0000FF.
    string htmlColor = ColorUtility.ToHtmlStringRGBA(c);//ARGBは未対応
    int length = ColorTagStart.Length;
    length += htmlColor.Length;
    length += TagClose.Length;
    length += ColorTagClose.Length;
    var buf = new System.Text.StringBuilder(s.Length + length);
    buf.Append(ColorTagStart).Append(htmlColor).Append(TagClose).Append(s).Append(ColorTagClose);
    return buf.ToString();
  }


  /// <summary>
  /// 太文字タグを処理します
  /// </summary>
  /// <param name="s">太文字にしたい文字列</param>
  private const string BoldTagStart = "<b>";
  private const string BoldTagClose = "</b>";
  public static string ToBold(this string s)
  {
    int length = BoldTagStart.Length;
    length += BoldTagClose.Length;
    var buf = new System.Text.StringBuilder(s.Length + length);
    buf.Append(BoldTagStart).Append(s).Append(BoldTagClose);
    return buf.ToString();
  }


  /// <summary>
  /// イタリックタグを処理します
  /// </summary>
  /// <param name="s">斜体にしたい文字列</param>
  private const string ItalicTagStart = "<i>";
  private const string ItalicTagClose = "</i>";
  public static string ToItalic(this string s)
  {
    int length = ItalicTagStart.Length;
    length += ItalicTagClose.Length;
    var buf = new System.Text.StringBuilder(s.Length + length);
    buf.Append(ItalicTagStart).Append(s).Append(ItalicTagClose);
    return buf.ToString();
  }

  /// <summary>
  /// サイズタグを処理します<br />
  /// 
  /// </summary>
  /// <param name="s">サイズを適用する文字列</param>
  private const string SizeTagStart = "<size=";
  private const string SizeTagClose = "</size>";
  public static string Size(this string s, int size)
  {
    // Zero or negative sizes become 1, so the tag always holds a positive number.
    if (size <= 0)
    {
      size = 1;
    }
    int length = SizeTagStart.Length;
    // The capacity is only an estimate; StringBuilder grows when needed, so the output does not
    // depend on it.
    length += (int)Mathf.Log10(size);
    length += SizeTagClose.Length;
    length += ColorTagClose.Length;
    var buf = new System.Text.StringBuilder(s.Length + length);
    buf.Append(SizeTagStart).Append(size).Append(TagClose).Append(s).Append(SizeTagClose);
    return buf.ToString();
  }

  /// <summary>
  /// 半角・全角判定の拡張メソッド
  /// </summary>
  /// <param name="c"></param>
  /// <returns></returns>
  public static bool IsSingleByte(this char c){
    // Chars below 0x81, 0xF8F0 to 0xF8F3 and 0xFF61 to 0xFF9F count as single width; every other
    // char, surrogate halves included, counts as two.
    if( ((ushort)c >= 0x00 && (ushort)c < 0x81) || // 半角文字
      c == 0xF8F0 ||                     // 半角文字の一部はシフトJISの機能文字
      ((ushort)c >= 0xFF61 && (ushort)c < 0xFFA0) || // 半角カタカナ
      ((ushort)c >= 0xF8F1  && (ushort)c < 0xF8F4))    // 半角カタカナ(シフトJIS)
      return true;
    return false;
  }

  /// <summary>
  /// 半角・全角を考慮した文字数判定<br />
  /// 1文字まるごと切る
  /// </summary>
  /// <param name="self"></param>
  /// <param name="length">長さ</param>
  /// <returns></returns>
  public static string RoundByByteLength(this string self, int length)
  {
    // Example with length 3: for a, b, あ, c the count goes 1, 2, then 4, which exceeds 3, so the
    // result is ab; with length 4 it is abあ. Zero or negative length gives an empty string.
    int stringLength = 0; // string Length 計算用
    var result = new System.Text.StringBuilder();
    for (int i = 0; i < self.Length; i++)
    {
      if (IsSingleByte(self[i]))
      {
        stringLength++;
      }
      else
      {
        stringLength += 2;
      }

      if (stringLength > length)
        break;

      result.Append(self[i].ToString());
    }
    return result.ToString();
  }
}
