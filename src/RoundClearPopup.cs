/*
 * Shows the clear time of a finished round and waits for the next-round button, which closes the
 * popup with result -1. SetData formats a time in seconds into the time label. While the popup is
 * enabled, Update polls keyboard and gamepad: directions focus the button, confirm keys run it,
 * and mouse input drops the focus. Focusing here never positions the shared cursor; it only hooks
 * the exit handler.
 */
using UnityEngine;
using UnityEngine.UI;
using ZalneLia.Extension.UIComponent;

public class RoundClearPopup : BasePopup
{
    [SerializeField]
    Text lblCaption;

    [SerializeField]
    Text lblRoundClearTime;

    [SerializeField]
    ImageButton btnNextRound;

    const float ScoreSetTime = 0.5f;
    
    // ラウンドタイムをセットする
    public void SetData(float time)
    {
        float hours = Mathf.Floor(time / 3600);
        float mins = Mathf.Floor((time / 60) % 60);
        float secs = time % 60;

        string strTimeRound = "";
        if(hours > 0)
        {
            strTimeRound += string.Format("{0:0}:{1:00}\'", hours, mins);
        }
        else
        {
            strTimeRound += string.Format("{0:0}\'", mins);
        }

        // Seconds keep their fraction and are padded to two digits on each side of the point, so
        // 5.5 becomes 05.50.
        strTimeRound += string.Format("{0:00.00}\"", secs);

        lblRoundClearTime.text = strTimeRound;


    }

    protected override void Update()
    {
        base.Update();

        if (!IsEnable)
            return;
        CheckInput();
    }

    void CheckInput()
    {
        if(InputManager.Instance.IsIuputMouse && btnCursor.IsActive)
        {
            UnsetButtonCursorFocus();
        }

        if (Input.GetKeyDown(KeyCode.Return) ||
            Input.GetKeyDown(KeyCode.Space) ||
            PadInput.GetTriggerNow(PadInput.TriggerButtonA))
        {
            DecideFocusedStage();
        }
        else if(
                (Input.GetKeyDown(KeyCode.UpArrow) ||
                Input.GetKeyDown(KeyCode.DownArrow) ||
                Input.GetKeyDown(KeyCode.RightArrow) ||
                Input.GetKeyDown(KeyCode.LeftArrow) ||
                PadInput.GetTriggerNow(PadInput.TriggerUp) ||
                PadInput.GetTriggerNow(PadInput.TriggerRight) ||
                PadInput.GetTriggerNow(PadInput.TriggerLeft) ||
                PadInput.GetTriggerNow(PadInput.TriggerDown))
                )
        {
            OnEnterFocus(btnNextRound);
            Res.Play(Res.SE.MouseOver);

        }
    }

    void DecideFocusedStage()
    {
        //カーソル有無でクリック動作に
        if (btnCursor && btnCursor.ClickFocusedButton())
        {
            Res.Play(Res.SE.Decide);
        }

        if (btnNextRound.HasFocus)
        {
            btnNextRound.CallEventAction();
            Res.Play(Res.SE.MouseOver);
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
            // Only the exit handler is hooked; the cursor is neither moved nor activated here.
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

            btn.onExitFocus = null;

            // The cursor is detached from the button but not deactivated here.
            if (btn == CursorParent)
            {
                btnCursor.UnsetButton();

            }
        }
    }

    void UnsetButtonCursorFocus()
    {
        ImageButton CursorParent = btnCursor.ParentBtn as ImageButton;

        if (CursorParent == null)
            return;

        // The exit logic runs before SetUnfocus, so the cursor is already detached when the button
        // loses its focus state.
        OnExitFocus(CursorParent);
        CursorParent.SetUnfocus();
    }

    public override void ChangeLanguage()
    {
        base.ChangeLanguage();

        lblCaption.text = Res.ToText(Res.Str.Time);
    }

    protected override void OnShowAnimFinish()
    {
        base.OnShowAnimFinish();

        if (InputManager.Instance.IsIuputGamePad)
        {
            OnEnterFocus(btnNextRound);
            Res.Play(Res.SE.MouseOver);

        }
    }

    public void OnClickNextRoud(ZLReactor sender)
    {
        // Input is switched off before closing, so Update ignores further presses while the popup
        // closes.
        IsEnable = false;
        ClosePopup((int)-1);
    }
}
