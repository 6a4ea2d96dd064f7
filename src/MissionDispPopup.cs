/*
 * Shows a stage's two mission goals in a popup and closes it on OK. SetMissionData reads both
 * mission kinds, counts and colors from a DBMStage record and writes an icon and a caption into
 * each of the two slots. While the popup is enabled, Update polls gamepad and keyboard every
 * frame. Confirm keys click the button under the shared btnCursor, direction keys focus btnOK and
 * attach the cursor, and mouse input detaches it. Confirming OK disables input and closes the
 * popup with result -1.
 */
using UnityEngine;
using UnityEngine.UI;
using ZalneLia.Extension.UIComponent;

public class MissionDispPopup : BasePopup
{
    [SerializeField]
    Image imgMissionKind1;

    [SerializeField]
    Text txtMissionCount1;

    [SerializeField]
    Image imgMissionKind2;

    [SerializeField]
    Text txtMissionCount2;

    [SerializeField]
    ImageButton btnOK;

    /// <summary>
    /// These offsets feed the cursor position in OnEnterFocus. X is subtracted there, so a negative
    /// value moves the cursor right by its magnitude.
    /// </summary>
    float BtnCursorOffsetX = -50f;
    float BtnCursorOffsetY = 50f;

    /// <summary>
    /// Both slots follow the same rules. MoveCount shows "&lt; N", targetBlock shows "× N", and
    /// TimeLimit shows N formatted by GameDef.TimeToString; each of these loads the icon from the
    /// path that Res.GetMissionIconPath builds from kind and color, then resizes the image to the
    /// sprite's native size. None hides both the icon and the text of its slot, and a kind with no
    /// case leaves the slot unchanged.
    /// </summary>
    public void SetMissionData(DBMStage m_dbmStageMasta)
    {
        switch(m_dbmStageMasta.GetMission1Kind)
        {
            case DBMStage.MissionKind.MoveCount:
                // For a mission1_cond_count of 30, the label reads "< 30".
                txtMissionCount1.text = string.Format("< {0}", m_dbmStageMasta.mission1_cond_count);
                imgMissionKind1.sprite = Resources.Load<Sprite>(Res.GetMissionIconPath(m_dbmStageMasta.GetMission1Kind, m_dbmStageMasta.GetMission1Color));
                imgMissionKind1.SetNativeSize();
                break;
            case DBMStage.MissionKind.targetBlock:
                txtMissionCount1.text = string.Format("× {0}", m_dbmStageMasta.mission1_cond_count);
                imgMissionKind1.sprite = Resources.Load<Sprite>(Res.GetMissionIconPath(m_dbmStageMasta.GetMission1Kind, m_dbmStageMasta.GetMission1Color));
                imgMissionKind1.SetNativeSize();
                break;
            case DBMStage.MissionKind.TimeLimit:
                imgMissionKind1.sprite = Resources.Load<Sprite>(Res.GetMissionIconPath(m_dbmStageMasta.GetMission1Kind, m_dbmStageMasta.GetMission1Color));
                imgMissionKind1.SetNativeSize();
                txtMissionCount1.text = GameDef.TimeToString(m_dbmStageMasta.mission1_cond_count);
                break;
            case DBMStage.MissionKind.None:
                imgMissionKind1.enabled = false;
                txtMissionCount1.enabled = false;
                break;

        }

        // The second slot repeats the first switch using the mission2 fields and GetMission2Color.
        switch(m_dbmStageMasta.GetMission2Kind)
        {

            case DBMStage.MissionKind.MoveCount:
                txtMissionCount2.text = string.Format("< {0}", m_dbmStageMasta.mission2_cond_count);
                imgMissionKind2.sprite = Resources.Load<Sprite>(Res.GetMissionIconPath(m_dbmStageMasta.GetMission2Kind, m_dbmStageMasta.GetMission2Color));
                imgMissionKind2.SetNativeSize();
                break;
            case DBMStage.MissionKind.targetBlock:
                txtMissionCount2.text = string.Format("× {0}", m_dbmStageMasta.mission2_cond_count);
                imgMissionKind2.sprite = Resources.Load<Sprite>(Res.GetMissionIconPath(m_dbmStageMasta.GetMission2Kind, m_dbmStageMasta.GetMission2Color));
                imgMissionKind2.SetNativeSize();
                break;
            case DBMStage.MissionKind.TimeLimit:
                // Here the text is set before the sprite, the reverse of the first slot's order;
                // the two steps are independent.
                txtMissionCount2.text = GameDef.TimeToString(m_dbmStageMasta.mission2_cond_count);
                imgMissionKind2.sprite = Resources.Load<Sprite>(Res.GetMissionIconPath(m_dbmStageMasta.GetMission2Kind, m_dbmStageMasta.GetMission2Color));
                imgMissionKind2.SetNativeSize();
                break;
            case DBMStage.MissionKind.None:
                imgMissionKind2.enabled = false;
                txtMissionCount2.enabled = false;
                break;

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
        // Mouse input while the cursor is active drops keyboard and gamepad focus first. The
        // checks below can set it again within the same frame.
        if (InputManager.Instance.IsIuputMouse && btnCursor.IsActive)
        {
            UnsetButtonCursorFocus();
        }
                

        // Confirm takes precedence: the direction branch is checked only when no confirm key was
        // pressed this frame.
        if (PadInput.GetTriggerNow(PadInput.TriggerButtonA) ||
            Input.GetKeyDown(KeyCode.Return) ||
            Input.GetKeyDown(KeyCode.Space))
        {
            DecideFocusedStage();
        }
        else if(PadInput.GetTriggerNow(PadInput.TriggerUp) ||
                PadInput.GetTriggerNow(PadInput.TriggerRight) ||
                PadInput.GetTriggerNow(PadInput.TriggerLeft) ||
                PadInput.GetTriggerNow(PadInput.TriggerDown) ||
                Input.GetKeyDown(KeyCode.UpArrow) ||
                Input.GetKeyDown(KeyCode.DownArrow) ||
                Input.GetKeyDown(KeyCode.RightArrow) ||
                Input.GetKeyDown(KeyCode.LeftArrow) ||
                Input.GetKeyDown(KeyCode.A) ||
                Input.GetKeyDown(KeyCode.D) ||
                Input.GetKeyDown(KeyCode.W) ||
                Input.GetKeyDown(KeyCode.S))
        {
            // Every direction leads to the same single button, so a direction press serves only to
            // bring up the focus and cursor.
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
            // With offsets of -50 and 50, a 200 by 60 button puts the cursor at (-200 + 50, -30 +
            // 50, 0), which is (-150, 20, 0).
            Vector3 pos = new Vector3(-rt.width - BtnCursorOffsetX, -rt.height /2f + BtnCursorOffsetY,0f );
            btnCursor.SetButtonPos(btn, pos);
            btnCursor.gameObject.SetActive(true);
            // The exit handler is registered here so that losing focus later runs OnExitFocus,
            // which hides the cursor again.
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

            // The handler is removed once the cursor has any parent; the cursor is hidden only if
            // that parent is btn.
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
        ImageButton CursorParent = btnCursor.ParentBtn as ImageButton;

        if (CursorParent == null)
            return;

        // The exit logic runs before SetUnfocus, so the cursor is already released when the button
        // loses its focus state.
        OnExitFocus(CursorParent);
        CursorParent.SetUnfocus();
    }

    public void OnClickOK(ZLReactor sender)
    {
        isEnable = false;
        // -1 is the result code passed to ClosePopup.
        ClosePopup((int)-1);
    }

    protected override void OnShowAnimFinish()
    {
        base.OnShowAnimFinish();

        // Focus is set only for non-mouse input, and unlike the direction path it plays no sound.
        if (InputManager.Instance.IsIuputMouse)
            return;

        OnEnterFocus(btnOK);
    }
}
