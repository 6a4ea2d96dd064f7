/*
 * Extends the UI InputField with a hint text that shows only while the field is empty and not
 * being edited, and raises the caret objects to the front when the field is selected. The hint is
 * a Text on a child named Hint, found lazily. CheckDisplayHint sets its visibility from the
 * current text after Awake, when editing ends, on deselect and when InputText is set; selection
 * hides it outright. Caret objects are searched by name among all descendants and cached after the
 * first search that finds any.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Linq;

namespace ZalneLia.Extension.UIComponent
{
    /// <summary>
    /// テキスト入力コンポーネントのクラス
    /// </summary>
    [AddComponentMenu("ZalneLia/UIComponent/UIInputField")]
    public class ZLUIInputField : InputField
    {
        /// <summary>
        /// ヒントのテキストの名前
        /// </summary>
        protected const string HintObjectName = "Hint";

        /// <summary>
        /// ヒントのテキストコンポーネント
        /// </summary>
        protected Text hint = null;

        /// <summary>
        /// ヒントのテキストコンポーネント
        /// </summary>
        public Text Hint
        {
            get
            {
                if (hint == null)
                {
                    // A missing "Hint" child leaves the hint null.
                    hint = transform.Find(HintObjectName)?.GetComponent<Text>();
                }
                return hint;
            }
        }

        /// <summary>
        /// ヒントテキストの文字列
        /// </summary>
        public string HintText
        {
            get
            {
                if(Hint!=null)
                {
                    return Hint.text;
                }
                // Returns null, not an empty string, when there is no hint.
                return null;
            }
            set
            {
                if(Hint!=null)
                {
                    Hint.text = value;
                }
            }
        }

        /// <summary>
        /// テキストフィールドの入力テキスト
        /// </summary>
        public string InputText
        {
            get
            {
                return text;
            }
            set
            {
                // Assigning through InputText refreshes the hint, which a plain write to text does
                // not do.
                text = value;
                CheckDisplayHint();
            }
        }

        /// <summary>
        /// 入力欄のカーソルの名前
        /// </summary>
        protected const string ObjNameCaret = " Input Caret";

        /// <summary>
        /// 入力欄のカーソルオブジェクト
        /// </summary>
        protected RectTransform[] inputCaret = null;

        /// <summary>
        /// 初期化
        /// </summary>
        protected override void Awake()
        {
            base.Awake();
            // Refreshes the hint whenever editing ends, so a field the user emptied shows its hint
            // again.
            onEndEdit.AddListener(OnSubmitInput);
            CheckDisplayHint();
        }

        /// <summary>
        /// カーソルの検索
        /// </summary>
        protected void FindCaret()
        {
            if (inputCaret == null)
            {
                // The expected caret name is this object's name followed by " Input Caret"; a
                // field named Name looks for "Name Input Caret".
                string caretName = name + ObjNameCaret;
                // Inactive descendants are included, so a caret that is currently hidden is still
                // found.
                var carets = gameObject.GetComponentsInChildren<RectTransform>(true)
                    .Where(ic => ic.name.Equals(caretName));
                // When nothing matches, inputCaret stays null and the search repeats on the next
                // call; once filled, the array is never refreshed.
                if(carets.Count()>0)
                {
                    inputCaret = new RectTransform[carets.Count()];
                    int index = 0;
                    foreach (var c in carets)
                    {
                        inputCaret[index] = c;
                        index++;
                    }
                }
            }
        }

        /// <summary>
        /// カーソル位置の最前面化
        /// </summary>
        protected void ShowCaret()
        {
            FindCaret();
            if (inputCaret != null)
            {
                foreach (var c in inputCaret)
                {
                    // Skips cached carets whose objects have since been destroyed.
                    if (c != null)
                    {
                        // As the last sibling the caret is drawn after the other children, so it
                        // appears on top of them.
                        c.transform.SetAsLastSibling();
                    }
                }
            }
        }

        /// <summary>
        /// ヒントの状態を確認
        /// </summary>
        protected void CheckDisplayHint()
        {
            if (Hint == null)
            {
                return;
            }
            string current = InputText;
            // Null or empty text shows the hint; any character hides it.
            if (current!=null && current.Length>0)
            {
                Hint.gameObject.SetActive(false);
            }
            else
            {
                Hint.gameObject.SetActive(true);
            }
        }

        /// <summary>
        /// ヒントの非表示
        /// </summary>
        protected void HideHint()
        {
            if (Hint != null)
            {
                Hint.gameObject.SetActive(false);
            }
        }

        /// <summary>
        /// 編集完了時にヒントの状態を確認
        /// </summary>
        /// <param name="inputstring"></param>
        protected void OnSubmitInput(string inputstring)
        {
            CheckDisplayHint();
        }

        /// <summary>
        /// オブジェクトが選択された際の処理
        /// </summary>
        /// <param name="eventData"></param>
        public override void OnSelect(UnityEngine.EventSystems.BaseEventData eventData)
        {
            base.OnSelect(eventData);
            // The hint is hidden on selection even when the text is empty; it returns on deselect
            // or end of edit if the field is still empty.
            HideHint();
            ShowCaret();
        }

        /// <summary>
        /// オブジェクトが選択解除された際の処理
        /// </summary>
        /// <param name="eventData"></param>
        public override void OnDeselect(UnityEngine.EventSystems.BaseEventData eventData)
        {
            base.OnDeselect(eventData);
            CheckDisplayHint();
        }
    }
}
