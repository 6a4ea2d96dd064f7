using UnityEngine;

namespace ZalneLia.Extension.UIComponent
{
    /// <summary>
    /// UI パネル生成クラス
    /// </summary>
    [AddComponentMenu("ZalneLia/UIComponent/UIPanelButton")]
    public class ZLUIPanelButton : ZLUITouchPanel
    {

        /// <summary>
        /// 有効無効の切り替え時
        /// </summary>
        /// <param name="enable"></param>
        protected override void OnChangeEnable(bool enable)
        {
            // Only the shader state changes here; sprites and colours are left as they are.
            ChangeShaderEnable(enable);
        }
    }
}
