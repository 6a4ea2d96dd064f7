/*
 * Shows a modal dialog with a single OK button that, once confirmed, sends the player back to the
 * stage select scene and releases the current GameValues. While the popup is enabled, Update polls
 * input every frame. Gamepad directions focus btnOK and place the shared btnCursor on it, button A
 * clicks whatever the cursor points at, and mouse input detaches the cursor again. OnEnterFocus
 * registers OnExitFocus as the button's exit-focus handler, so the two always work as a pair.
 */
using UnityEngine;
using UnityEngine.UI;
using ZalneLia.Extension.UIComponent;

public class BreakDataDialog : BasePopup
{
    private Text lblCaption;
    private Text lblMessage;
    private ImageButton btnOK;

    // Use this for initialization
    protected override void Initialize()
    {
        base.Initialize();
      
        // Children are looked up by name, so the prefab must contain objects called lblCaption,
        // lblMessage and btnOK that carry these component types.
        lblCaption = this.FindChildComponent<Text>("lblCaption");
        lblMessage = this.FindChildComponent<Text>("lblMessage");
        btnOK = this.FindChildComponent<ImageButton>("btnOK");    

    }


    public override void ChangeLanguage()
    {
        base.ChangeLanguage();
    }

    protected override void OnShowAnimFinish()
    {
        base.OnShowAnimFinish();

        // Only gamepad users get a focused button when the popup opens; mouse users start with
        // nothing selected.
        if(InputManager.Instance.IsIuputGamePad)
        {
            OnEnterFocus(btnOK);
            Res.Play(Res.SE.MouseOver);

        }
    }

    protected override void Update()
    {
        base.Update();

        if (!isEnable)
            return;

        CheckInput();
    }

    void CheckInput()
    {
        if (InputManager.Instance.IsIuputMouse && btnCursor.IsActive)
        {
            UnsetButtonCursorFocus();
        }


        // Confirm and direction checks are exclusive within a frame, and confirm wins when both
        // are pressed. Only the gamepad A trigger confirms here; there is no keyboard branch.
        if (PadInput.GetTriggerNow(PadInput.TriggerButtonA))
        {
            DecideFocusedStage();
        }
        else if(PadInput.GetTriggerNow(PadInput.TriggerUp) ||
                PadInput.GetTriggerNow(PadInput.TriggerRight) ||
                PadInput.GetTriggerNow(PadInput.TriggerLeft) ||
                PadInput.GetTriggerNow(PadInput.TriggerDown))
        {
            OnEnterFocus(btnOK);
            Res.Play(Res.SE.MouseOver);

        }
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
        ImageButton btn = sender as ImageButton;
        if (btn == null)
            return;

        btn.SetFocus();

        if (btnCursor)
        {
            Rect rt = btn.rectTransform.rect;
            // The cursor offset is half the button's size: for a 200 by 60 button it is (100, -30,
            // 0), passed to SetButtonPos together with the button.
            Vector3 pos = new Vector3(rt.width / 2f, -rt.height / 2f, 0f);
            btnCursor.SetButtonPos(btn, pos);
            btnCursor.gameObject.SetActive(true);
            btn.onExitFocus = OnExitFocus;
        }
    }

    void OnExitFocus(ZLReactor sender)
    {
        ImageButton btn = sender as ImageButton;
        if (btn == null)
            return;

        if (btnCursor)
        {
            ImageButton CursorParent = btnCursor.ParentBtn as ImageButton;

            if (CursorParent == null)
                return;

            // The handler is removed as soon as the cursor has any parent button, but the cursor
            // is hidden only when that parent is btn itself.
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
        // The cursor's parent is the OK button, an ImageButton.
        ImageButton CursorParent = btnCursor.ParentBtn as ImageButton;

        if (CursorParent == null)
            return;

        OnExitFocus(CursorParent);
        CursorParent.SetUnfocus();
    }
    public void OnClickOK(ZLReactor sender)
    {
        // Input is switched off before the scene load, so Update returns early for the rest of the
        // transition.
        isEnable = false;
        SceneLoader.LoadScene(AppDefine.Scenes.StageSelect,true);
        GameValues.Instance.ReleaseValues();
    }
}
