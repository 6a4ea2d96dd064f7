/*
 * Confirmation popup for a point exchange. It shows the item icon and a Back button, plus either
 * an OK button or a not-enough-points message. OK closes with ActionOk and Back closes with -1;
 * the caller reads that code. Keyboard and gamepad input moves a cursor between the two buttons
 * and activates the one in focus. btnFocus tracks the focused button and is first set when the
 * show animation ends, unless mouse input is active.
 */
using UnityEngine;
using UnityEngine.UI;

public class PointExchangeConfirmPopup : BasePopup {
    [SerializeField]
    private Image imgIcon;

    [SerializeField]
    private Text txtMessage;

    [SerializeField]
    private ImageButton btnOk;

    [SerializeField]
    private ImageButton btnBack;

    /// <summary>
    /// Button under the cursor; stays null until SetFocus runs, and the input handlers treat null
    /// as "Back".
    /// </summary>
    private ImageButton btnFocus;
    private const int ActionOk = 1;

    /// <summary>
    /// The cursor is placed this many world units left of the focused button.
    /// </summary>
    private const float OffsetCursorX = 2.0f;

    protected override void Start() {
        base.Start();
        btnOk.SetActionMethod(this, nameof(OnClickOk));
        btnBack.SetActionMethod(this, nameof(OnClickCancel));
    }

    protected override void Update() {
        base.Update();
        CheckInput();
    }

    private void CheckInput() {
        if (!IsEnable) return;

        if(InputManager.Instance.IsIuputMouse) {
            btnCursor.Hide();
        }

        // Checks follow the if/else order, so at most one action runs per frame and confirm takes
        // priority over cancel and focus moves.
        if(PadInput.GetTriggerNow(PadInput.TriggerButtonB) || Input.GetKeyDown(KeyCode.Return) || Input.GetKeyDown(KeyCode.Space)) {
            InputDecide();
        }
         else if(PadInput.GetTriggerNow(PadInput.TriggerButtonA) || Input.GetKeyDown(KeyCode.Escape)) {
            btnBack.CallEventAction(); 
            Res.Play(Res.SE.Cancel);
        }
        else if(PadInput.GetTriggerNow(PadInput.TriggerUp) || Input.GetKeyDown(KeyCode.UpArrow) || Input.GetKeyDown(KeyCode.W)) {
            ChangeFocus();
        }
        else if(PadInput.GetTriggerNow(PadInput.TriggerDown) || Input.GetKeyDown(KeyCode.DownArrow) || Input.GetKeyDown(KeyCode.S)) {
            ChangeFocus();
        }
    } 

    private void InputDecide() {
        // Before any focus is set, or while OK is hidden, confirming acts as Back.
        if(btnFocus == null || !btnOk.isActiveAndEnabled) {
            btnBack.CallEventAction(); 
            Res.Play(Res.SE.Cancel);
            return;
        }

        if(btnFocus != null && btnFocus.isActiveAndEnabled) {
            btnFocus.CallEventAction();
            if (btnFocus == btnOk) Res.Play(Res.SE.Decide);
            else Res.Play(Res.SE.Cancel);
        }
    }

    private void ChangeFocus() {
        btnCursor.gameObject.SetActive(true);
        Res.Play(Res.SE.MouseOver);
        // If OK is hidden, up and down always land on Back; otherwise they toggle between the two
        // buttons.
        if (btnFocus == null || !btnOk.isActiveAndEnabled) 
        {
            SetFocus(btnBack);
            return; 
        }

        if (btnFocus == btnOk) {
            SetFocus(btnBack);
        } else if (btnFocus == btnBack) {
            SetFocus(btnOk);
        }
    }

    private void SetFocus(ImageButton btn) {
        btnCursor.gameObject.SetActive(true);
        // The cursor is parented to the button, then its world position is set and its scale reset
        // to 1 so the new parent's scale does not show.
        btnCursor.transform.SetParent(btn.transform, false);
        var pos = btn.transform.position;
        pos.x -= OffsetCursorX;
        btnCursor.transform.position = pos;
        btnCursor.transform.localScale = Vector3.one;

        btnFocus = btn;

        if (btnFocus == btnOk) {
            // OK may be hidden by SetInfo, so its focus visuals are changed only while it is
            // visible.
            if (btnOk.IsVisible) {
                btnOk.SetFocus();
            }
            btnBack.SetUnfocus();
        } else {
            btnBack.SetFocus();
            if (btnOk.IsVisible) {
                btnOk.SetUnfocus();
            }
        }
    }

    private void OnClickOk() {
        ClosePopup(ActionOk);
    }

    private void OnClickCancel() {
        ClosePopup(-1);
    }

    public void SetInfo(Sprite sprIcon, bool canExchange) {
        imgIcon.sprite = sprIcon;

        // When canExchange is false, the message is shown and OK is hidden, leaving Back as the
        // only choice.
        txtMessage.gameObject.SetActive(!canExchange);
        txtMessage.text = Res.ToText(Res.Str.PointNotEnough);

        btnOk.gameObject.SetActive(canExchange);
    }

    protected override void OnShowPrepare() {
        base.OnShowPrepare();
        SetUnfocusAll();
    }

    protected override void OnShowAnimFinish() {
        base.OnShowAnimFinish();

        // Only keyboard or gamepad users get a preset focus: OK if it is visible, otherwise Back.
        if(!InputManager.Instance.IsIuputMouse) {
            if(btnOk.IsVisible) {
                SetFocus(btnOk);
            } else {
                SetFocus(btnBack);
            }
        }
    }

    private void SetUnfocusAll() {
        if(btnOk.IsVisible) { 
            btnOk.SetUnfocus();
        }
        
        btnBack.SetUnfocus();
    }
}
