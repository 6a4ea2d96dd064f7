using UnityEngine;

namespace ZalneLia.Extension.UIComponent
{
    /// <summary>
    /// 画面の基底クラス
    /// 子画面の表示と、閉じた時の通知を行う
    /// </summary>
    public class ZLView : ZLReactor
    {
        /// <summary>
        /// 画面が閉じた時の通知
        /// </summary>
        /// <param name="view">閉じた画面</param>
        /// <param name="action">選択されたアクション</param>
        public delegate void OnViewClose(ZLView view, int action);

        /// <summary>
        /// 閉じた時の通知先
        /// </summary>
        protected OnViewClose delegateOnViewClose = null;

        /// <summary>
        /// 入力を受け付けるかどうか
        /// </summary>
        protected bool isEnable = true;

        /// <summary>
        /// 閉じる際に選択されたアクション
        /// </summary>
        protected int selectedAction = -1;

        private RectTransform refRectTransform = null;

        public bool IsEnable
        {
            get
            {
                return isEnable;
            }
            set
            {
                isEnable = value;
            }
        }

        public RectTransform rectTransform
        {
            get
            {
                if (refRectTransform == null)
                {
                    refRectTransform = transform as RectTransform;
                }
                return refRectTransform;
            }
        }

        /// <summary>
        /// 表示中の子画面
        /// </summary>
        public ZLView ChildView { get; private set; }

        public void ShowChildView(ZLView child)
        {
            ShowChildView(child, null);
        }

        public void ShowChildView(ZLView child, OnViewClose onClose)
        {
            AttachChild(child, onClose);
            child.OnShowPrepare();
        }

        public void ShowChildView<T>(ZLView child, T param, OnViewClose onClose)
        {
            AttachChild(child, onClose);
            child.OnParameter(param);
            child.OnShowPrepare();
        }

        private void AttachChild(ZLView child, OnViewClose onClose)
        {
            child.parentView = this;
            child.delegateOnViewClose = onClose;
            ChildView = child;
            IsEnable = false;
            child.gameObject.SetActive(true);
        }

        /// <summary>
        /// 画面を閉じて、通知する
        /// </summary>
        public void Hide()
        {
            gameObject.SetActive(false);
            if (parentView != null)
            {
                parentView.IsEnable = true;
                if (parentView.ChildView == this)
                {
                    parentView.ChildView = null;
                }
            }
            delegateOnViewClose?.Invoke(this, selectedAction);
        }

        /// <summary>
        /// 表示前の準備
        /// </summary>
        protected virtual void OnShowPrepare()
        {
        }

        /// <summary>
        /// 表示時のパラメータ
        /// </summary>
        protected virtual void OnParameter<T>(T param)
        {
        }
    }
}
