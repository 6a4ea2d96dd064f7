/*
 * Gathers child tab buttons into the group in Awake and Reset and picks the first as current when
 * none is set. Start then shows current as selected.
 */
using UnityEngine;

namespace ZalneLia.Extension.UIComponent
{
    /// <summary>
    /// タブボタンの管理コントローラー
    /// </summary>
    public class ZLUITabController : ZLUIGroupController
    {
        /// <summary>
        /// エディタでのリセット時
        /// </summary>
        protected virtual void Reset()
        {
            AddAllChild();
            if(current==null && listGroup.Count>0)
            {
                // If the first entry is not a tab button, the as cast leaves current null.
                current = listGroup[0] as ZLUITabButton;
            }
        }

        /// <summary>
        /// 初期値
        /// </summary>
        protected virtual void Start()
        {
            if (current != null)
            {
                // current is selected directly because OnChangeFocus returns early for the item
                // that is already current.
                current.OnSelect();
            }
            OnChangeFocus(current);
        }

        /// <summary>
        /// 初期化
        /// </summary>
        protected virtual void Awake()
        {
            AddAllChild();
            if (current == null && listGroup.Count > 0)
            {
                current = listGroup[0] as ZLUITabButton;
            }
        }

        /// <summary>
        /// 子コンポーネントの追加
        /// </summary>
        protected virtual void AddAllChild()
        {
            ZLUITabButton[] buttons
                = GetComponentsInChildren<ZLUITabButton>();

            // The list is rebuilt only when the child count differs from the stored count.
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
