using UnityEngine.UI;

namespace ZalneLia.Extension.UIComponent
{
    /// <summary>
    /// テキスト表示用のラベル
    /// </summary>
    public class ZLUILabel : Text
    {
    }
}
