/*
 * Gathers every ZLUIRadioButton below it into the group in Awake and in editor Reset, and accepts
 * only radio buttons as items.
 */
using UnityEngine;

namespace ZalneLia.Extension.UIComponent
{
    /// <summary>
    /// ラジオボタンの管理コントローラー
    /// </summary>
    public class ZLUIRadioController : ZLUIGroupController
    {
        /// <summary>
        /// 初期化
        /// </summary>
        protected virtual void Awake()
        {
            AddAllChild();
        }

        /// <summary>
        /// エディタでリセットした際の呼出
        /// </summary>
        protected virtual void Reset()
        {
            AddAllChild();
        }

        /// <summary>
        /// ラジオボタンコンポーネントかどうか判定
        /// </summary>
        /// <param name="reactor"></param>
        /// <returns></returns>
        protected override bool IsMatchItem(ZLReactor reactor)
        {
            return reactor as ZLUIRadioButton!=null;
        }

        /// <summary>
        /// 子コンポーネントをすべて追加
        /// </summary>
        protected virtual void AddAllChild()
        {
            // Inactive buttons are skipped, and a button on this object itself is included.
            ZLUIRadioButton[] buttons
                = GetComponentsInChildren<ZLUIRadioButton>();

            // The list is rebuilt only when the counts differ, so replacing one button with
            // another keeps the old entry.
            if(buttons.Length!=listGroup.Count)
            {
                listGroup.Clear();
                foreach(var button in buttons)
                {
                    AddGroup(button);
                }
            }
        }
    }
}
