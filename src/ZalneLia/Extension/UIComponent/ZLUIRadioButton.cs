/*
 * A group button that shows a checked or unchecked sprite on the panel's base image and, when
 * pressed, asks its ZLUIRadioController to make it the checked item. The controller's
 * OnChangeFocus calls OnSelectGroup or OnDeselectGroup, which set IsChecked and so swap the
 * sprite. Reset and Awake look up the controller among the parents. Without a controller the
 * button can still be checked through IsChecked, but no other button is unchecked.
 */
using UnityEngine;
using UnityEngine.UI;

namespace ZalneLia.Extension.UIComponent
{
    /// <summary>
    /// ラジオボタンコンポーネントのクラス
    /// </summary>
    [AddComponentMenu("ZalneLia/UIComponent/UIRadioButton")]
    public class ZLUIRadioButton : ZLUIGroupButton
    {
        /// <summary>
        /// チェックがつかない時の画像
        /// </summary>
        [SerializeField]
        private Sprite uncheckedImage = null;

        /// <summary>
        /// チェックがついた時の画像
        /// </summary>
        [SerializeField]
        private Sprite checkedImage = null;

        /// <summary>
        /// チェック状態
        /// </summary>
        [SerializeField]
        protected bool isChecked = false;

        /// <summary>
        /// チェックがついているかどうか
        /// </summary>
        public bool IsChecked
        {
            get
            {
                return isChecked;
            }
            set
            {
                isChecked = value;
                // The sprite is redrawn on every set, even when the value does not change.
                OnChangeImage();
            }
        }

        /// <summary>
        /// エディタでオブジェクトをリセットした際の処理
        /// </summary>
        protected override void Reset()
        {
            base.Reset();
            // GetComponentInParent also checks this object itself before walking up the parents.
            SetGroupController(GetComponentInParent<ZLUIRadioController>());
        }

        /// <summary>
        /// 初期化
        /// </summary>
        protected override void Awake()
        {
            base.Awake();
            SetGroupController(GetComponentInParent<ZLUIRadioController>());
        }

        /// <summary>
        /// エディタでオブジェクトの値を変更した際の処理
        /// </summary>
        protected override void OnValidate()
        {
            base.OnValidate();
            OnChangeImage();
            // A button ticked in the inspector takes the selection and the controller unchecks the
            // others; unticking sends nothing, so current can still point at this button.
            if(groupController!=null)
            {
                if(isChecked==true)
                {
                    groupController.OnChangeFocus(this);
                }
            }
        }

        /// <summary>
        /// アクションの終了時の処理
        /// </summary>
        /// <param name="isCanceled">キャンセルされたかどうか</param>
        protected override void EndReact(bool isCanceled)
        {
            if (groupController != null && !isCanceled)
            {
                // A cancelled press leaves the group as it was.
                groupController.OnChangeFocus(this);
            }
        }

        /// <summary>
        /// 表示画像の変更
        /// </summary>
        protected virtual void OnChangeImage()
        {
            if(baseImage==null)
            {
                return;
            }
            // If the sprite for the new state is missing, the image keeps whatever sprite it had.
            if(isChecked==true)
            {
                if(checkedImage!=null)
                {
                    baseImage.sprite = checkedImage;
                }
            }
            else
            {
                if(uncheckedImage!=null)
                {
                    baseImage.sprite = uncheckedImage;
                }
            }
        }

        /// <summary>
        /// 準備状態にする際のイベント処理
        /// </summary>
        public override void OnPrepare()
        {
            base.OnPrepare();
            // Sets the inherited reactionTime to zero on prepare, then redraws the image from
            // isChecked.
            reactionTime = 0f;
            OnChangeImage();
        }

        /// <summary>
        /// 選択時の処理
        /// </summary>
        protected override void OnSelectGroup()
        {
            // Only the controller's OnChangeFocus reaches here, so checking a button this way goes
            // together with unchecking the rest of the group.
            IsChecked = true;
        }

        /// <summary>
        /// 選択解除時の処理
        /// </summary>
        protected override void OnDeselectGroup()
        {
            IsChecked = false;
        }
    }
}
