using UnityEngine;
using UnityEngine.UI;

namespace ZalneLia.Extension.UIComponent
{
    /// <summary>
    /// スクロール用のコンポーネントの基底クラス
    /// </summary>
    public class ZLUIScrollView : ZLReactor
    {
        /// <summary>
        /// スクロールする領域（ScrollRectのcontent）
        /// </summary>
        protected RectTransform scrollArea = null;

        private ScrollRect refScrollRect = null;

        public ScrollRect ScrollRect
        {
            get
            {
                if (refScrollRect == null)
                {
                    refScrollRect = GetComponent<ScrollRect>();
                }
                return refScrollRect;
            }
        }

        public RectTransform rectTransform
        {
            get
            {
                return transform as RectTransform;
            }
        }

        protected override void Awake()
        {
            base.Awake();
            SetupScrollArea();
        }

        protected override void Reset()
        {
            base.Reset();
            SetupScrollArea();
        }

        protected virtual void OnValidate()
        {
        }

        private void SetupScrollArea()
        {
            if (ScrollRect != null)
            {
                scrollArea = ScrollRect.content;
            }
        }
    }
}
