using UnityEngine;
using UnityEngine.UI;

/// <summary>
///  メッセージダイアログ処理.
/// </summary>
public class MessageDialog : BasePopup
{
    /// <summary>
    /// とじる.
    /// </summary>
    public const int ActionCancel = -1;

    /// <summary>
    /// Ok.
    /// </summary>
    public const int ActionOK = 1;

    /// <summary>
    /// はい.
    /// </summary>
    public const int ActionYes = 1;

    /// <summary>
    /// いいえ.
    /// </summary>
    public const int ActionNo = 2;

    /// <summary>
    /// 表示タイプ
    /// </summary>
    public enum DialogType
    {
        /// <summary>
        /// Values are explicit; keep them fixed if they are stored or compared as numbers.
        /// </summary>
        Ok = 0,             //OKのみ表示
        YesOeNo = 1,        //はい　いいえ
        YesNoAndCancel = 2, //　はい　いいえ　キャンセル.
    }
}
