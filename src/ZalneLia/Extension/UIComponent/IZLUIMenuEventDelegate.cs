/*
 * Declares the callback through which a ZLUINaviMenu reports which ZLUINaviButton was chosen in
 * it.
 */
using UnityEngine;


namespace ZalneLia.Extension.UIComponent
{
    /// <summary>
    /// メニューなどで、要素が選ばれた時に呼ばれるメソッドのインターフェース
    /// </summary>
    public interface IZLUIMenuEventDelegate
    {
        void OnSelectMenuItem(ZLUINaviMenu sender, ZLUINaviButton menuItem);
    }
}
