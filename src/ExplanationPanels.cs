/*
 * Shows the mouse and gamepad control guides and switches their labels between a character mode
 * (View) and an object mode (Diorama). The player can fold the guide away. m_CanDisplay holds the
 * fold state. EnablePanel shows the guide content only when both the caller's flag and
 * m_CanDisplay are true. The close button follows the caller's flag alone, so it stays reachable
 * while the guide is folded. OnClickSwitchFold toggles the fold state, swaps the close-button
 * sprite and plays a sound.
 */
using UnityEngine;
using UnityEngine.UI;

public class ExplanationPanels : BaseView {
    [SerializeField]
    private GameObject PnlMouseExplanation;

    [SerializeField]
    private GameObject PnlGamePadExplanation;

    [SerializeField]
    private GameObject RotateExplanation;


    [SerializeField]
    private Image imgBase;

    [Space(10)]
    [SerializeField]
    private GameObject SwitchChara;

    [Space(10)]
    [SerializeField]
    private Text lblCaption;


    [SerializeField]
    private Text LblMouseExplanationCaption;

    [SerializeField]
    private Text LblMouseMoveChara;

    [SerializeField]
    private Text LblMouseZoomChara;

    [SerializeField]
    private Text LblMouseRotateStamp;


    [SerializeField]
    private Text LblGamepadExplanationCaption;

    [SerializeField]
    private Text LblGamepadMoveChara;

    [SerializeField]
    private Text LblGamepadZoomInChara;

    [SerializeField]
    private Text LblGamepadZoomOutChara;

    [SerializeField]
    private Text LblGamepadSwitchChara;

    [Header("ButtonClose")]
    [SerializeField]
    private ImageButton btnClose;

    [SerializeField]
    private Sprite sprOn;

    [SerializeField]
    private Sprite sprOff;

    /// <summary>
    /// Fold state, set in the inspector and toggled by OnClickSwitchFold; EnablePanel reads it but
    /// never changes it.
    /// </summary>
    [SerializeField]
    private bool m_CanDisplay = true;

    /// <summary>
    /// Height of the gamepad panel when the switch row is shown; HeightViewMode is used when that
    /// row is hidden.
    /// </summary>
    private const float HeightNormal = 270f;
    private const float HeightViewMode = 215f;

    public enum PanelType {
        View,
        Diorama,
    }

    public void EnablePanel(PanelType type, bool isEnable, bool isEnableSwitchChara = true) {
        // For example, isEnable true with the guide folded (m_CanDisplay false) hides the panels,
        // background and caption but still shows the close button.
        bool isEnableChildren = isEnable && m_CanDisplay;

        PnlMouseExplanation.SetActive(isEnableChildren);
        PnlGamePadExplanation.SetActive(isEnableChildren);
        imgBase.gameObject.SetActive(isEnableChildren);
        lblCaption.gameObject.SetActive(isEnableChildren);
        btnClose.gameObject.SetActive(isEnable);

        if(type == PanelType.Diorama) {
            SetDioramaModeText();
        } else {
            SetViewModeText();
        }

        // sizeDelta is a Vector2 value, so it is copied, changed and written back for the height
        // to take effect.
        var rt = PnlGamePadExplanation.GetComponent<RectTransform>().sizeDelta;
        // With the switch row shown the panel is 270 high; without it, 215.
        rt.y = isEnableSwitchChara ? HeightNormal : HeightViewMode;
        PnlGamePadExplanation.GetComponent<RectTransform>().sizeDelta = rt;
        SwitchChara?.SetActive(isEnableSwitchChara);
    }

    private void SetDioramaModeText() {
        // Object mode shows the rotate row and uses the object-move and object-zoom texts.
        RotateExplanation.SetActive(true);

        LblMouseExplanationCaption.text = Res.ToText(Res.Str.GuideMouse);
        LblMouseMoveChara.text = Res.ToText(Res.Str.GuideObjectMove);
        LblMouseZoomChara.text = Res.ToText(Res.Str.GuideObjectZoom);
        LblMouseRotateStamp.text = Res.ToText(Res.Str.GuideStanpRotate);

        LblGamepadExplanationCaption.text = Res.ToText(Res.Str.GuideGamePad);
        LblGamepadMoveChara.text = Res.ToText(Res.Str.GuideObjectMove);
        LblGamepadZoomInChara.text = Res.ToText(Res.Str.GuideObjectZoomIn);
        LblGamepadZoomOutChara.text = Res.ToText(Res.Str.GuideObjectZoomOut);
        LblGamepadSwitchChara.text = Res.ToText(Res.Str.GuideObjectChange);
    }

    private void SetViewModeText() {
        // Character mode hides the rotate row; LblMouseRotateStamp keeps whatever text it had.
        RotateExplanation.SetActive(false);

        LblMouseExplanationCaption.text = Res.ToText(Res.Str.GuideMouse);
        LblMouseMoveChara.text = Res.ToText(Res.Str.GuideCharaMove);
        LblMouseZoomChara.text = Res.ToText(Res.Str.GuideCharaZoom);

        LblGamepadExplanationCaption.text = Res.ToText(Res.Str.GuideGamePad);
        LblGamepadMoveChara.text = Res.ToText(Res.Str.GuideCharaMove);
        LblGamepadZoomInChara.text = Res.ToText(Res.Str.GuideCharaZoomIn);
        LblGamepadZoomOutChara.text = Res.ToText(Res.Str.GuideCharaZoomOut);
        LblGamepadSwitchChara.text = Res.ToText(Res.Str.GuideCharaChange);
    }

    /// <summary>
    /// Rewrites all captions with the object-mode texts, except the switch label, which gets the
    /// character-change text. The labels keep these texts until the next EnablePanel call picks a
    /// mode.
    /// </summary>
    public override void ChangeLanguage() {
        base.ChangeLanguage();

        lblCaption.text = Res.ToText(Res.Str.DressingRoomGuide);

        LblMouseExplanationCaption.text = Res.ToText(Res.Str.GuideMouse);
        LblMouseMoveChara.text = Res.ToText(Res.Str.GuideObjectMove);
        LblMouseZoomChara.text = Res.ToText(Res.Str.GuideObjectZoom);
        LblMouseRotateStamp.text = Res.ToText(Res.Str.GuideStanpRotate);

        LblGamepadExplanationCaption.text = Res.ToText(Res.Str.GuideGamePad);
        LblGamepadMoveChara.text = Res.ToText(Res.Str.GuideObjectMove);
        LblGamepadZoomInChara.text = Res.ToText(Res.Str.GuideObjectZoomIn);
        LblGamepadZoomOutChara.text = Res.ToText(Res.Str.GuideObjectZoomOut);
        LblGamepadSwitchChara.text = Res.ToText(Res.Str.GuideCharaChange);
    }

    /// <summary>
    /// Changes only the guide content and the sprite, not the close button's active state; Decide
    /// plays on unfolding and Cancel on folding.
    /// </summary>
    public void OnClickSwitchFold() {
        m_CanDisplay = !m_CanDisplay;
        btnClose.baseImage.sprite = m_CanDisplay ? sprOn : sprOff;
        PnlMouseExplanation.SetActive(m_CanDisplay);
        PnlGamePadExplanation.SetActive(m_CanDisplay);
        imgBase.gameObject.SetActive(m_CanDisplay);
        lblCaption.gameObject.SetActive(m_CanDisplay);
        if(m_CanDisplay) {
            Res.Play(Res.SE.Decide);
        } else {
            Res.Play(Res.SE.Cancel);
        }
    }
}
