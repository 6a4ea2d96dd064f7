/*
 * Keeps one selected button among the group's items. OnChangeFocus walks listGroup, calls OnSelect
 * on the chosen item and OnDeselect on each other item, and records the chosen one in current.
 * IsMatchItem decides which items are accepted, and subclasses narrow it further.
 */
using UnityEngine;


namespace ZalneLia.Extension.UIComponent
{
    /// <summary>
    /// ボタングループ管理クラス
    /// </summary>
    public abstract class ZLUIGroupController : ZLGroupController
    {
        /// <summary>
        /// 現在選択されているもの
        /// </summary>
        [SerializeField]
        protected ZLUIGroupButton current = null;

        /// <summary>
        /// 現在選択されているもの
        /// </summary>
        public ZLUIGroupButton Current
        {
            get
            {
                return current;
            }
            set
            {
                // A value that fails IsMatchItem, null included, is ignored and current is left
                // unchanged.
                if(IsMatchItem(value))
                {
                    OnChangeFocus(value);
                }
            }
        }

        /// <summary>
        /// エディタで値を変更する際のコールバック
        /// </summary>
        protected override void OnValidate()
        {
            base.OnValidate();
            // Clears a serialized current that is not an acceptable item.
            if(IsMatchItem(current)==false)
            {
                current = null;
            }
        }

        /// <summary>
        /// アイテムの一致確認
        /// </summary>
        /// <param name="reactor"></param>
        /// <returns></returns>
        protected override bool IsMatchItem(ZLReactor reactor)
        {
            return (reactor as ZLUIGroupButton)!=null;
        }

        /// <summary>
        /// 項目の選択状態の変更
        /// </summary>
        /// <param name="reactor"></param>
        public override void OnChangeFocus(ZLReactor reactor)
        {
            // Choosing the item that is already current runs no select or deselect callbacks.
            if(current==reactor)
            {
                return;
            }
            // The foreach casts each entry to ZLUIGroupButton. If reactor is not in the list,
            // every item is deselected while current keeps its old value.
            foreach(ZLUIGroupButton button in listGroup)
            {
                if(button==reactor)
                {
                    button.OnSelect();
                    current = button;
                }
                else
                {
                    button.OnDeselect();
                }
            }
        }
    }
}
