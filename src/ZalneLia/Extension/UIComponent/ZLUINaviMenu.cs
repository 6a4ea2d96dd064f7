/*
 * Builds a left-to-right row of navigation buttons and reports clicks on them to the parent view.
 * The first button is cloned from refHomeNavi and later ones from refBaseNavi. Each new button is
 * parented here, passed this menu and its index through Init, appended to naviList, and then the
 * whole row is laid out again. A click notifies the parent view through IZLUIMenuEventDelegate,
 * then removes every button after the clicked one's level. Awake hides both templates and creates
 * naviList if none was serialized.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace ZalneLia.Extension.UIComponent
{
    /// <summary>
    /// ナビメニューの順番の並びを決定し，イベントを通知するコンポーネント
    /// </summary>
    [RequireComponent(typeof(RectTransform))]
    [AddComponentMenu("ZalneLia/UIComponent/UINaviMenu")]
    public class ZLUINaviMenu : ZLReactor
    {
        /// <summary>
        /// 現在のメニュー
        /// 0から順番にメニュー項目が入り，現在のメニューは最後のインデックスになる
        /// </summary>
        public List<ZLUINaviButton> naviList = null;

        /// <summary>
        /// ナビボタンのプレハブ
        /// </summary>
        [SerializeField]
        protected ZLUINaviButton refHomeNavi = null;

        /// <summary>
        /// ナビボタンのプレハブ
        /// </summary>
        [SerializeField]
        protected ZLUINaviButton refBaseNavi = null;

        /// <summary>
        /// 各メニュー項目の間隔
        /// </summary>
        public float menuPadding = 0f;

        /// <summary>
        /// RectTransformのキャッシュ
        /// </summary>
        private RectTransform refRectTransform = null;

        /// <summary>
        /// RectTransformの参照
        /// </summary>
        public RectTransform rectTransform
        {
            get
            {
                if(refRectTransform==null)
                {
                    // The cast covers the usual case; GetComponent is only a fallback when the
                    // transform is not a RectTransform.
                    refRectTransform = gameObject.transform as RectTransform;
                    if(refRectTransform==null)
                    {
                        refRectTransform = gameObject.GetComponent<RectTransform>();
                    }
                }
                return refRectTransform;
            }
        }

        /// <summary>
        /// 初期化
        /// </summary>
        protected override void Awake()
        {
            base.Awake();
            if(refHomeNavi!=null)
            {
                // The templates themselves stay hidden and serve only as sources for clones, each
                // of which is made visible again.
                refHomeNavi.IsVisible = false;
            }
            if(refBaseNavi!=null)
            {
                refBaseNavi.IsVisible = false;
            }
            if(naviList==null)
            {
                naviList = new List<ZLUINaviButton>();
            }
        }

        /// <summary>
        /// ナビボタンの追加
        /// </summary>
        /// <param name="text">テキスト</param>
        public void AddMenuButton(string text)
        {
            ZLUINaviButton button = null;
            // An empty list gets the home template; every later button uses the base template.
            if (naviList.Count <= 0)
            {
                if(refHomeNavi!=null)
                {
                    // The clone is created without a parent; SetParent below moves it under this
                    // menu.
                    button = Instantiate(refHomeNavi);
                    button.IsVisible = true;
                }
            }
            else
            {
                if (refBaseNavi != null)
                {
                    button = Instantiate(refBaseNavi);
                    button.IsVisible = true;
                }
            }
            if(button==null)
            {
                // Without a template, a bare button is created with its icon and label hidden; the
                // label is shown again below only if text is given.
                button = new GameObject("NaviButton").AddComponent<ZLUINaviButton>();
                button.Icon.gameObject.SetActive(false);
                button.Label.gameObject.SetActive(false);
            }
            if (button != null)
            {
                // The name carries the index the button is about to take in naviList; for example,
                // the third button is UINaviButton[2].
                button.name = "UINaviButton[" + naviList.Count + "]";
                button.transform.SetParent(transform);
                button.IsExclusiveAction = false;
                // A null text leaves the label as the template or bare button had it.
                if (text!=null)
                {
                    button.Label.gameObject.SetActive(true);
                    button.Label.text = text;
                    button.ResizeByText();
                }
                // Init receives the count before Add, so the value equals the button's own index
                // in naviList.
                button.Init(this, naviList.Count);
                naviList.Add(button);
                ResetNaviList();
            }
        }

        /// <summary>
        /// ナビボタンの追加
        /// </summary>
        public void AddMenuButton()
        {
            AddMenuButton(null);
        }

        /// <summary>
        /// 最後に追加されたナビボタンの削除
        /// </summary>
        public void RemoveLastMenuButton()
        {
            // The last remaining button is never removed here, so the row keeps at least one
            // entry.
            if(naviList.Count>1)
            {
                ZLUINaviButton button 
                    = naviList.Last();
                naviList.Remove(button);
                // The button leaves naviList at once, while Unity destroys its object at the end
                // of the frame.
                Object.Destroy(button.gameObject);
            }
        }

        /// <summary>
        /// ナビゲーションリストをすべてクリアする
        /// </summary>
        public void RemoveAllMenuButton()
        {
            // Unlike RemoveLastMenuButton, this also removes the first button and leaves the list
            // empty; a null list is replaced by an empty one.
            if(naviList==null)
            {
                naviList = new List<ZLUINaviButton>();
                return;
            }
            while(naviList.Count>0)
            {
                ZLUINaviButton button
                    = naviList.Last();
                naviList.Remove(button);
                Object.Destroy(button.gameObject);
            }
        }

                /// <summary>
        /// メニューの表示数を調整する
        /// </summary>
        /// <param name="depth"></param>
        public void UpdateDepth(int depth)
        {
            // Trims only for a positive depth. For example, with 5 buttons and depth 2, three
            // trailing buttons are removed. A depth of 0 or less removes nothing.
            if(naviList.Count>depth && depth>0)
            {
                while(naviList.Count>depth && depth>0)
                {
                    this.RemoveLastMenuButton();
                }
            }
            // Grows with unlabelled buttons; for example, 1 button and depth 3 adds two.
            if(naviList.Count<depth)
            {
                while(naviList.Count<depth)
                {
                    this.AddMenuButton();
                }
            }
        }

        /// <summary>
        /// ナビボタンリストのリセット
        /// </summary>
        private void ResetNaviList()
        {
            // Lays buttons out starting at minus half the menu's width. Each button's centre is
            // the running left edge plus half its scaled width, and the edge then advances by the
            // scaled width plus menuPadding. For example, a 600-wide menu with buttons 100 and 80
            // wide at scale 1 and padding 10 starts at -300. The first centre is at -250, the next
            // edge at -190 and the second centre at -150.
            float left = -rectTransform.sizeDelta.x * 0.5f;
            for (int i = 0; i < naviList.Count; i++)
            {
                ZLUINaviButton button = naviList[i];
                Vector3 pos = button.rectTransform.localPosition;
                Vector3 scale = button.rectTransform.localScale;
                Vector2 size = button.rectTransform.sizeDelta;
                pos.x = left + (size.x*0.5f*scale.x);
                pos.y = 0f;
                button.rectTransform.localPosition = pos;
                left += (size.x * scale.x) + menuPadding;
            }
        }

        /// <summary>
        /// ナビゲーションボタンを選択した際のイベント通知
        /// </summary>
        /// <param name="naviButton"></param>
        public void OnClickedNaviButton(ZLUINaviButton naviButton)
        {
            if(parentView!=null)
            {
                // A parent view that does not implement IZLUIMenuEventDelegate gets no
                // notification.
                IZLUIMenuEventDelegate naviEvent = parentView as IZLUIMenuEventDelegate;
                if(naviEvent!=null)
                {
                    naviEvent.OnSelectMenuItem(this, naviButton);
                }
            }
            // The delegate is told before trimming, so it still sees the full list. The loop then
            // keeps the buttons up to and including the clicked Level; with 4 buttons, clicking
            // Level 1 removes two and leaves indices 0 and 1.
            int index = naviButton.Level + 1;
            while (index < naviList.Count)
            {
                RemoveLastMenuButton();
            }
        }

        /// <summary>
        /// 画像のアニメーション処理
        /// </summary>
        /// <param name="button"></param>
        public void UpdateAnim(ZLUINaviButton button)
        {
            
        }
    }
}
