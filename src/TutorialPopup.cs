/*
 * A tutorial popup that shows one page of help chosen by an enum value and lets the player scroll
 * its text with keys or a pad. Update runs CheckInput each enabled frame, which closes the popup,
 * moves focus to the OK button, or scrolls by a fixed step with key repeat while held. When a
 * scroll reaches either end, focus moves to OK; otherwise OK loses focus. The two timer fields
 * hold the key-repeat state and are cleared whenever no scroll key is held.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using ZalneLia;
using ZalneLia.Extension.UIComponent;

public class TutorialPopup : BasePopup
{
    [SerializeField] List<GameObject> pageList = new List<GameObject>();
    [SerializeField] List<Text> lblTutorialTexts;

    [SerializeField] ImageButton btnOK;

    [SerializeField] ScrollRect scrollTutorial;

    float m_PressLongStartTime;
    float m_PressLongIntervalTime;

    const float ScrollY = 100f;

    const float INPUT_REPEAT_STARTTIME = 0.3f;
    const float INPUT_INTERVAL_TIME = 0.15f;

    public enum PageType
    {
        FirstTutorial,
        BlackBlock,
        WallBlock,
        SpikeBlock,
        KeyBlock,
        BoxBlock,
        PistonBlock


    }

    /// <summary>
    /// Hides every page, then shows the one whose list index equals the enum's value, so pageList
    /// must be ordered like PageType; a shorter list throws.
    /// </summary>
    public void SetPage(PageType pageType)
    {
        foreach(GameObject page in pageList)
        {
            page.gameObject.SetActive(false);
        }

        pageList[(int)pageType].gameObject.SetActive(true);
    }


    protected override void OnShowPrepare()
    {
        base.OnShowPrepare();
        // A normalized vertical position of 1 is the top of the scroll view, so each showing
        // starts at the top.
        scrollTutorial.verticalNormalizedPosition = 1f;
    }
    public override void ChangeLanguage()
    {
        for (int i = 0; i < lblTutorialTexts.Count; i++)
        {
            Text t = lblTutorialTexts[i];
            // Each label gets the text for its own index i, so label order must match the order of
            // those texts.
            t.text = Res.ToText(Res.Str.HelpPage1, i);
        }
    }

    protected override void Update()
    {
        base.Update();
        if (!IsEnable) return;

        CheckInput();
    }
    /// <summary>長押し開始判定用</summary>
    bool IsLongPressStart()
    {
        // Adds this frame's time and reports true on every call once 0.3 seconds have built up,
        // until CheckInput clears it.
        m_PressLongStartTime += UnityEngine.Time.deltaTime;
        if (m_PressLongStartTime >= INPUT_REPEAT_STARTTIME)
        {
            return true;
        }

        return false;
    }
    /// <summary>長押し判定用</summary>
    bool IsLongPress()
    {
        // Called only after the start delay has passed, so the first repeat comes about 0.45
        // seconds into a hold. After that, a repeat comes every 0.15 seconds, because the caller
        // resets this timer.
        m_PressLongIntervalTime += UnityEngine.Time.deltaTime;
        if (m_PressLongIntervalTime >= INPUT_INTERVAL_TIME)
        {
            return true;
        }

        return false;
    }


    void CheckInput()
    {
        // The checks run in priority order and each returns, so a confirm press wins over any
        // arrow pressed in the same frame.
        if (UnityEngine.Input.GetKeyDown(KeyCode.Return) || UnityEngine.Input.GetKeyDown(KeyCode.Space) || PadInput.GetTriggerNow(PadInput.TriggerButtonA))
        {
            Res.Play(Res.SE.Decide);
            OnClickOK(null);
            return;
        }

        if (UnityEngine.Input.GetKeyDown(KeyCode.LeftArrow) || UnityEngine.Input.GetKeyDown(KeyCode.RightArrow) || PadInput.GetTriggerNow(PadInput.TriggerLeft) || PadInput.GetTriggerNow(PadInput.TriggerRight))
        {
            OnEnterFocus(btnOK);
            return;
        }

        if (UnityEngine.Input.GetKeyDown(KeyCode.UpArrow) || UnityEngine.Input.GetKeyDown(KeyCode.W) || PadInput.GetTriggerNow(PadInput.TriggerUp))
        {
            ScrollUp();
            // A scrollbar value of 1 means the top has been reached, so focus returns to OK.
            if (scrollTutorial.verticalScrollbar.value >= 1f)
            {
                OnEnterFocus(btnOK);
                return;
            }

            OnExitFocus(btnOK);
            return;
        }

        if (UnityEngine.Input.GetKeyDown(KeyCode.DownArrow) || UnityEngine.Input.GetKeyDown(KeyCode.S) || PadInput.GetTriggerNow(PadInput.TriggerDown))
        {
            ScrollDown();
            if (scrollTutorial.verticalScrollbar.value <= 0f)
            {
                OnEnterFocus(btnOK);
                return;
            }

            OnExitFocus(btnOK);
            return;
        }

        /// 長押し
        if (UnityEngine.Input.GetKey(KeyCode.UpArrow) || UnityEngine.Input.GetKey(KeyCode.W) || PadInput.GetTrigger(PadInput.TriggerUp))
        {
            if (!IsLongPressStart()) return;  //定められた長押し判定開始時間経過前リピートさせないので以下を実行しない。
            if (!IsLongPress()) return; //定められたインターバル間隔にならないのでリピートさせないので以下を実行しない。

            // Restarts only the interval. The start timer stays above its limit, so repeats keep
            // coming while the key is held.
            m_PressLongIntervalTime = 0f;
            ScrollUp();

            if (scrollTutorial.verticalScrollbar.value >= 1f)
            {
                OnEnterFocus(btnOK);
                return;
            }

            OnExitFocus(btnOK);
            return;
        }

        if (UnityEngine.Input.GetKey(KeyCode.DownArrow) || UnityEngine.Input.GetKey(KeyCode.S) || PadInput.GetTrigger(PadInput.TriggerDown))
        {
            if (!IsLongPressStart()) return;  //定められた長押し判定開始時間経過前リピートさせないので以下を実行しない。
            if (!IsLongPress()) return; //定められたインターバル間隔にならないのでリピートさせないので以下を実行しない。

            m_PressLongIntervalTime = 0f;
            ScrollDown();

            if (scrollTutorial.verticalScrollbar.value <= 0f)
            {
                OnEnterFocus(btnOK);
                return;
            }

            OnExitFocus(btnOK);
            return;
        }

        // Reached only when no scroll key is held, so the next hold waits out the full start delay
        // again.
        m_PressLongStartTime = m_PressLongIntervalTime = 0f;

    }

    void OnEnterFocus(ZLReactor sender)
    {
        var ib = sender as ImageButton;
        if (ib == null) return;

        ib.SetFocus();
        Res.Play(Res.SE.MouseOver);

        if (btnCursor)
        {
            // Parents the cursor to OK and places it 2 world units to its left.
            btnCursor.transform.SetParent(btnOK.transform, false);
            var ibPos = btnOK.transform.position;
            ibPos.x -= 2f;
            btnCursor.transform.position = ibPos;
            btnCursor.gameObject.SetActive(true);

            ib.onExitFocus = OnExitFocus;
        }
    }
    void OnExitFocus(ZLReactor sender)
    {
        // Always hides the cursor and unfocuses OK, whatever the sender is.
        btnCursor.gameObject.SetActive(false);
        btnOK.SetUnfocus();
    }
    void UnsetButtonCursorFocus()
    {
        var ib = btnCursor.ParentBtn as ImageIndexButton;
        if (ib == null) return;
        OnExitFocus(ib);
        ib.SetUnfocus();
    }

    void ScrollUp()
    {
        var wnd = scrollTutorial.transform as RectTransform;
        var wndSize = wnd.sizeDelta;

        var content = scrollTutorial.content;

        var contentSize = content.sizeDelta;
        var pos = content.anchoredPosition;
        // Lowering anchored y by 100 moves the content toward its top. For example, 150 becomes 50
        // and the content moves, while 80 would become -20, so the branch below sets the scrollbar
        // to the top instead.
        pos.y -= ScrollY;
        if (contentSize.y < wndSize.y)
        {//スクロールできる長さでないなら
            scrollTutorial.verticalScrollbar.value = 1f;
            return;
        }

        if (pos.y <= 0f)
        {//上限超えるなら止める
            pos.y = 0f;
            scrollTutorial.verticalScrollbar.value = 1f;
            return;
        }

        //位置更新
        content.anchoredPosition = pos;
    }

    void ScrollDown()
    {
        var wnd = scrollTutorial.transform as RectTransform;
        var wndSize = wnd.sizeDelta;

        var content = scrollTutorial.content;

        var contentSize = content.sizeDelta;
        var pos = content.anchoredPosition;

        pos.y += ScrollY;

        if (contentSize.y < wndSize.y)
        {
            scrollTutorial.verticalScrollbar.value = 0f;
            return;
        }

        //下限超えるなら
        if (pos.y >= contentSize.y - wndSize.y)
        {
            pos.y = contentSize.y - wndSize.y;
            scrollTutorial.verticalScrollbar.value = 0f;
            return;
        }

        content.anchoredPosition = pos;
    }

    /// <summary>
    /// 閉じる
    /// </summary>
    public void OnClickOK(ZLReactor sender)
    {
        ClosePopup(-1);
    }


    protected override void OnShowAnimFinish()
    {
        base.OnShowAnimFinish();
        // With mouse input, no keyboard focus is given.
        if (InputManager.Instance.IsIuputMouse) return;

        // スクロールしないならOKボタンにフォーカスする。
        var trans = scrollTutorial.transform as RectTransform;
        var height = trans.sizeDelta.y;
        // When the content fits in the window, the arrow keys have nothing to scroll, so OK is
        // focused right away.
        if (scrollTutorial.content.sizeDelta.y < height)
        {
            OnEnterFocus(btnOK);
        }
    }

}
