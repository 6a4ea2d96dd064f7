/*
 * Runs the in-game pause menu, a vertical list of buttons whose order must match the Menu values.
 * Initialize numbers each button in menuGroup and binds it to OnClickMenu. Update then polls
 * keyboard and gamepad, moving the selection up or down through MoveCursorFocus, confirming
 * through the shared btnCursor, and dropping cursor focus on mouse input. m_FocusedBtn holds the
 * keyboard/gamepad selection and is kept in step by OnEnterFocus and OnExitFocus. Choosing an item
 * disables input, then resumes, reloads the play scene, opens an options or help child view, or
 * leaves behind a loading view.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using ZalneLia.Extension.UIComponent;

public class PausePopup : BasePopup
{
    // メニュー各項目
    enum Menu
    {
        Resume,
        Retry,
        Option,
        Help,
        Exit
    }

    [Space(10f)]
    [SerializeField]
    LoadingView loadingView;
    [SerializeField]
    SysconfPopup sysconfPopup;
    [SerializeField]
    HelpPopup helpPopup;
    [SerializeField]
    Text lblBack;
    [SerializeField]
    Text lblRetry;
    [SerializeField]
    Text lblOption;
    [SerializeField]
    Text lblHelp;
    [SerializeField]
    Text lblExit;

    /// <summary>
    /// Found by name in Initialize; the order of its listGroup defines each button's index.
    /// </summary>
    ImageRadioController menuGroup;

    GameValues gameValues;

    /// <summary>
    /// A null value means nothing is selected, and the next up or down press then starts at the
    /// first button.
    /// </summary>
    ImageIndexButton m_FocusedBtn = null;    //!< フォーカスしてるボタン

    float BtnCursorOffsetX = -500f;
    float BtnCursorOffsetY = 50f;

    // Use this for initialization
    protected override void Initialize()
    {
        base.Initialize();

        menuGroup = this.FindChildComponent<ImageRadioController>("menuGroup");

        gameValues = GameValues.Instance;


        // 各メニューにクリックイベント登録

        for (int i = 0; i < menuGroup.listGroup.Count; ++i)
        {
            // The cast assumes every entry is an ImageIndexButton. The index assigned here is what
            // both OnClickMenu and MoveCursorFocus read.
            var btn = menuGroup.listGroup[i] as ImageIndexButton;

            btn.ButtonIndex = i;
            // The handler is passed by method name, taken from a delegate so it follows any rename
            // of OnClickMenu.
            btn.SetActionMethod(this, new Action<ZLReactor>(this.OnClickMenu).Method.Name); 
        }
    }

    public override void ChangeLanguage()
    {
        base.ChangeLanguage();

        lblBack.text = Res.ToText(Res.Str.Back);
        lblRetry.text = Res.ToText(Res.Str.Retry);
        lblOption.text = Res.ToText(Res.Str.OptionPopup);
        lblHelp.text = Res.ToText(Res.Str.HelpPopup);
        lblExit.text = Res.ToText(Res.Str.StageSelect);

    }

    protected override void Update()
    {
        base.Update();

        if (IsEnable == false)
            return;

        CheckInput();

    }

    protected override void OnShowPrepare()
    {
        base.OnShowPrepare();

        // 選択をリセット
        menuGroup.listGroup.ForEach(btn => (btn as ImageButton).SetUnfocus());

        // Clearing the radio controller's current focus as well means no item appears selected
        // when the menu reopens.
        menuGroup.OnChangeFocus(null);
    }

    protected override void OnShowAnimFinish()
    {
        base.OnShowAnimFinish();

        if (InputManager.Instance.IsIuputGamePad)
        {
            OnEnterFocus(menuGroup.listGroup[0]);
        }

    }

    void CheckInput()
    {
        if (InputManager.Instance.IsIuputMouse && btnCursor.IsActive)
        {
            UnsetButtonCursorFocus();
        }

        if (Input.GetKeyDown(KeyCode.Return) ||
            Input.GetKeyDown(KeyCode.Space) ||
            PadInput.GetTriggerNow(PadInput.TriggerButtonA))
        {
            DecideFocusedStage();
        }
        else if (Input.GetKeyDown(KeyCode.UpArrow) ||
        Input.GetKeyDown(KeyCode.W) ||
        PadInput.GetTriggerNow(PadInput.TriggerUp))
        {
            // Up is -1 and down is +1 in list order.
            MoveCursorFocus(-1);
        }
        else if (Input.GetKeyDown(KeyCode.DownArrow) ||
        Input.GetKeyDown(KeyCode.S) ||
        PadInput.GetTriggerNow(PadInput.TriggerDown))
        {
            MoveCursorFocus(1);
        }
    }

    void MoveCursorFocus(int addindex)
    {
        if (m_FocusedBtn == null)
        {
            OnEnterFocus(menuGroup.listGroup[0]);
            Res.Play(Res.SE.MouseOver);
            return;
        }


        int currentindex = m_FocusedBtn.ButtonIndex;
        // With five buttons, pressing down on index 4 clamps 5 back to 4. The equality check then
        // returns without a sound, so the list does not wrap around.
        int nextindex = Mathf.Clamp(currentindex + addindex, 0, menuGroup.listGroup.Count - 1);


        if ((currentindex == nextindex))
            return;

        var btn = menuGroup.listGroup[nextindex] as ImageIndexButton;
        if (btn == null)
            return;

        OnEnterFocus(btn);
        Res.Play(Res.SE.MouseOver);

    }


    void DecideFocusedStage()
    {
        if (btnCursor.ClickFocusedButton())
        {
            Res.Play(Res.SE.Decide);
        }
    }


    void OnEnterFocus(ZLReactor sender)
    {
        ImageIndexButton btn = sender as ImageIndexButton;
        if (btn == null)
            return;

        //現在のプレイにカーソルがあたってしたら先にそっちのカーソル外す
        if (m_FocusedBtn != btn)
            m_FocusedBtn?.SetUnfocus();

        m_FocusedBtn = btn;

        m_FocusedBtn.SetFocus();



        if (btnCursor)
        {
            Rect rt = btn.rectTransform.rect;
            Rect cursor_rt = btnCursor.GetCursorRect();
            // For a 400 by 80 button the cursor sits at (200 - 500, -40 + 50, 0), which is (-300,
            // 10, 0).
            Vector3 pos = new Vector3(rt.width / 2f + BtnCursorOffsetX, -rt.height / 2f + BtnCursorOffsetY, 0);
            btnCursor.SetButtonPos(btn, pos);
            btnCursor.gameObject.SetActive(true);
            btn.onExitFocus = OnExitFocus;
        }
    }

    void OnExitFocus(ZLReactor sender)
    {
        ImageIndexButton btn = sender as ImageIndexButton;
        if (btn == null)
            return;

        // Clearing the stored selection makes the next direction press restart at the first item.
        if (m_FocusedBtn == btn)
        {
            m_FocusedBtn = null;
        }

        if (btnCursor)
        {
            ImageIndexButton CursorParent = btnCursor.ParentBtn as ImageIndexButton;

            if (CursorParent == null)
                return;

            btn.onExitFocus = null;

            if (btn == CursorParent)
            {
                btnCursor.UnsetButton();
                btnCursor.gameObject.SetActive(false);

            }
        }
    }

    void UnsetButtonCursorFocus()
    {
        ImageIndexButton CursorParent = btnCursor.ParentBtn as ImageIndexButton;

        if (CursorParent == null)
            return;

        OnExitFocus(CursorParent);
        CursorParent.SetUnfocus();
    }


    public void OnClickMenu(ZLReactor sender)
    {
        ImageIndexButton btn = sender as ImageIndexButton;
        if (btn == null)
            return;

        // From here Update returns early, so no further key or pad press is taken while the chosen
        // action runs.
        IsEnable = false;
        var m = (Menu)btn.ButtonIndex;

        switch (m)
        {
            // 戻る
            case Menu.Resume:
                ClosePopup((int)-1);
                break;

            // リトライ
            case Menu.Retry:
                // The retry flag is set before the load so that it is already in GameValues when
                // the play scene starts.
                GameValues.Instance.isRetry = true;
                SceneLoader.LoadScene(AppDefine.Scenes.GamePlay, true);
                break;

            // オプション
            case Menu.Option:
                ShowChildView(sysconfPopup, OnCloseMenuPopup);
                break;

            case Menu.Help:
                ShowChildView(helpPopup, OnCloseMenuPopup);
                break;

            // 退出
            case Menu.Exit:
                // The loading view is shown first, and the scene switch runs in its callback. The
                // destination depends on whether the game is in stage mode or not.
                this.ShowChildView(loadingView, null);

                loadingView.Show(() =>
                {
                    if(GameValues.Instance.gameMode == AppDefine.GameMode.StageMode)
                        SceneLoader.LoadScene(AppDefine.Scenes.StageSelect, true);
                    else
                        SceneLoader.LoadScene(AppDefine.Scenes.ChallengeMode, true);
                    // Values are released inside the same callback, right after the scene load is
                    // requested.
                    GameValues.Instance.ReleaseValues();
                });
                break;
        }
    }

    private void OnCloseMenuPopup(ZLView sender, int act)
    {
        // 子Popupが閉じられたときにフォーカスをはずす
        if (InputManager.Instance.IsIuputMouse)
        {
            if (menuGroup.Current != null)
            {
                menuGroup.Current.SetUnfocus();
                menuGroup.OnChangeFocus(null);
            }
        }
    }

    public void OnClickClose(ZLReactor sender)
    {
        ClosePopup((int)-1);
    }
}
