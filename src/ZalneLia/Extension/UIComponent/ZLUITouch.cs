using UnityEngine.EventSystems;

namespace ZalneLia.Extension.UIComponent
{
    /// <summary>
    /// タッチで反応するコンポーネントの基底クラス
    /// 押して離した時に反応を開始する
    /// </summary>
    public abstract class ZLUITouch : ZLReactor, IPointerDownHandler, IPointerUpHandler, IPointerEnterHandler, IPointerExitHandler
    {
        public delegate void OnTouchEvent(ZLReactor sender);

        /// <summary>
        /// タッチ中かどうか
        /// </summary>
        protected bool isTouch = false;

        public virtual void OnPointerDown(PointerEventData eventData)
        {
            isTouch = true;
        }

        public virtual void OnPointerUp(PointerEventData eventData)
        {
            if (isTouch)
            {
                BeginReact();
            }
            isTouch = false;
        }

        public virtual void OnPointerEnter(PointerEventData eventData)
        {
        }

        /// <summary>
        /// 外れた場合はタッチを取り消す
        /// </summary>
        public virtual void OnPointerExit(PointerEventData eventData)
        {
            isTouch = false;
        }
    }
}
