/*
 * Shows one label as a scrollable document inside the scroll view's scroll area and sizes that
 * area to fit the label's text. The Document property finds and caches the label. InitDocument
 * creates one under the scroll area when Reset or Awake finds none. Setting Text writes the label
 * and then calls FitScrollTextSize. FitScrollTextSize reads the cached document field, so the
 * label must have been found or created first; Awake does this before it fits.
 */
using UnityEngine;

namespace ZalneLia.Extension.UIComponent
{
    /// <summary>
    /// ドキュメントスクロール用のコンポーネント
    /// </summary>
    [AddComponentMenu("ZalneLia/UIComponent/UIDocView")]
    public class ZLUIDocView : ZLUIScrollView
    {
        /// <summary>
        /// ドキュメントオブジェクトの名前
        /// </summary>
        private const string ObjNameDocument = "Document";
        /// <summary>
        /// ドキュメントオブジェクト
        /// </summary>
        protected ZLUILabel document = null;

        /// <summary>
        /// スクロールエリアのその他の余白サイズ
        /// </summary>
        [SerializeField]
        protected float areaPadding = 0f;

        /// <summary>
        /// ドキュメントオブジェクト
        /// </summary>
        public ZLUILabel Document
        {
            get
            {
                if (document == null)
                {
                    // The lookup runs again on every read until a label is found and accepted, so
                    // a missing document costs a search each time.
                    document = this.RefComponent<ZLUILabel>(document, ObjNameDocument);
                    // A "Document" object is accepted only when it is a direct child of the scroll
                    // area; otherwise, or when there is none, the property returns null.
                    if (document != null && document.transform.parent != scrollArea)
                    {
                        document = null;
                    }
                }
                return document;
            }
        }

        /// <summary>
        /// ドキュメントの文字列
        /// </summary>
        public string Text
        {
            get
            {
                if (Document != null)
                {
                    return Document.text;
                }
                // With no document the text reads as an empty string.
                return "";
            }
            set
            {
                if (Document != null)
                {
                    Document.text = value;
                    // Refits after every assignment so the scroll area follows the new text; with
                    // no document the value is dropped.
                    FitScrollTextSize();
                }
            }
        }

        /// <summary>
        /// エディタでオブジェクトの値を変更した際
        /// </summary>
        protected override void OnValidate()
        {
            base.OnValidate();
        }

        /// <summary>
        /// ドキュメントスクロールスクロールビューのサイズ調整
        /// </summary>
        public virtual void FitScrollTextSize()
        {
            // Uses the cached field rather than the Document property, so it does nothing until
            // Document has been read or InitDocument has run.
            if (document == null)
            {
                return;
            }
            if (document.text == null || document.text.Length <= 0)
            {
                // Null or empty text collapses both the scroll area and the label to the view's
                // own size and puts the label at the local origin.
                scrollArea.sizeDelta = rectTransform.sizeDelta;
                document.rectTransform.sizeDelta = rectTransform.sizeDelta;
                Vector3 posc = document.transform.localPosition;
                posc.x = 0f;
                posc.y = 0f;
                document.transform.localPosition = posc;
                return;
            }
            // The label takes its preferred text size on each scrolling axis; a non-scrolling axis
            // keeps the label's current size on that axis.
            Vector2 bsize = new Vector2(document.preferredWidth, document.preferredHeight);
            if(ScrollRect.horizontal==false)
            {
                bsize.x = document.rectTransform.sizeDelta.x;
            }
            if (ScrollRect.vertical == false)
            {
                bsize.y = document.rectTransform.sizeDelta.y;
            }
            document.rectTransform.sizeDelta = bsize;
            // Scaled by the label's local scale before sizing the area. For example, a preferred
            // size of 300 by 800 at scale 1, with areaPadding 10 and a 400 by 500 view, gives 320
            // by 820. The clamp below widens that to 400 by 820.
            bsize.Scale((Vector2)document.transform.localScale);
            Vector2 recSize = rectTransform.sizeDelta;
            Vector2 size = bsize;
            size.x += areaPadding * 2;
            size.y += areaPadding * 2;
            // The area is never smaller than the view on either axis.
            if (size.x < recSize.x)
            {
                size.x = recSize.x;
            }
            if (size.y < recSize.y)
            {
                size.y = recSize.y;
            }
            scrollArea.sizeDelta = size;
            Vector3 pos = document.transform.localPosition;
            // Moves the label's position in from the area origin by half its scaled size plus the
            // padding, rightward and downward; for the example above that is (160, -410).
            pos.x = bsize.x * 0.5f + areaPadding;
            pos.y = - (bsize.y * 0.5f + areaPadding);
            document.transform.localPosition = pos;
        }

        /// <summary>
        /// ドキュメントオブジェクトの初期化
        /// </summary>
        protected virtual void InitDocument()
        {
            // Created with a RectTransform and parented to the scroll area, so the Document
            // property's direct-child check accepts it afterwards.
            GameObject docObj = new GameObject(ObjNameDocument, new System.Type[] { typeof(RectTransform) });
            docObj.transform.SetParent(scrollArea);
            document = docObj.AddComponent<ZLUILabel>();
            // Local position is reset after parenting, so the label sits at the area's origin
            // whatever its earlier world position was.
            docObj.transform.localPosition = Vector3.zero;
            (docObj.transform as RectTransform).sizeDelta = new Vector2(100f, 100f);
        }

        /// <summary>
        /// エディタでのリセット実行時
        /// </summary>
        protected override void Reset()
        {
            base.Reset();
            if (Document == null)
            {
                InitDocument();
            }
        }

        /// <summary>
        /// 初期化
        /// </summary>
        protected override void Awake()
        {
            base.Awake();
            if (Document == null)
            {
                InitDocument();
            }
            if (Document != null)
            {
                // Fits the area once at startup to whatever text the label already holds.
                FitScrollTextSize();
            }
        }
    }
}
