/*
 * A group button for a ZLUITabController. The focused tab tints the base image colorFocus and the
 * others colorUnfocus. A press on an unfocused tab asks the controller to move focus to it. Awake
 * and Reset look up the controller among the parents, this object included.
 */
using UnityEngine;
using UnityEngine.UI;

namespace ZalneLia.Extension.UIComponent
{
    /// <summary>
    /// タブボタンのクラス
    /// </summary>
    [AddComponentMenu("ZalneLia/UIComponent/UITabButton")]
    public class ZLUITabButton : ZLUIGroupButton
    {
        /// <summary>
        /// フォーカスされたときの色
        /// </summary>
        [SerializeField]
        protected Color colorFocus = Color.blue;

        /// <summary>
        /// フォーカスされていないときの色
        /// </summary>
        [SerializeField]
        protected Color colorUnfocus = Color.white;

        /// <summary>
        /// フォーカス状態にあるかどうか
        /// </summary>
        [SerializeField]
        protected bool isFocused = false;

        /// <summary>
        /// フォーカス状態の設定
        /// </summary>
        public bool IsFocused
        {
            get
            {
                return isFocused;
            }
            set
            {
                // Changes only the flag; the tint changes only through SetFocus.
                isFocused = value;
            }
        }

        /// <summary>
        /// 初期化
        /// </summary>
        protected override void Awake()
        {
            base.Awake();
            SetGroupController(GetComponentInParent<ZLUITabController>());
        }

        /// <summary>
        /// エディタでオブジェクトをリセットした際の処理
        /// </summary>
        protected override void Reset()
        {
            base.Reset();
            SetGroupController(GetComponentInParent<ZLUITabController>());
        }

        /// <summary>
        /// アクションの更新
        /// </summary>
        protected override void UpdateReaction()
        {
        }

        /// <summary>
        /// アクション終了時の処理
        /// </summary>
        /// <param name="isCanceled">キャンセルされたかどうか</param>
        protected override void EndReact(bool isCanceled)
        {
            // CanReaction is false for the focused tab, so pressing the current tab again sends
            // nothing to the controller.
            if (groupController != null && CanReaction())
            {
                groupController.OnChangeFocus(this);
            }
        }

        /// <summary>
        /// アクションが可能かどうか判定
        /// </summary>
        /// <returns></returns>
        protected override bool CanReaction()
        {
            // A focused tab refuses reactions in addition to whatever the base conditions reject.
            if (base.CanReaction()&&!isFocused)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// 選択状態にする
        /// </summary>
        /// <param name="isfocus"></param>
        public void SetFocus(bool isfocus)
        {
            // The flag is set before the tint, so CanReaction reflects the new state right away;
            // baseImage must exist for the tint.
            isFocused = isfocus;
            if (isfocus)
            {
                baseImage.color = colorFocus;
            }
            else
            {
                baseImage.color = colorUnfocus;
            }
        }

        /// <summary>
        /// 選択時の処理
        /// </summary>
        protected override void OnSelectGroup()
        {
            SetFocus(true);
        }

        /// <summary>
        /// 選択解除時の処理
        /// </summary>
        protected override void OnDeselectGroup()
        {
            SetFocus(false);
        }
    }
}
