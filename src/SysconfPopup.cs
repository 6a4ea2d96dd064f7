/*
 * A settings popup for BGM, SE and voice volume, screen mode, language and resolution.
 * OnShowPrepare copies the saved values into the sliders and labels. Each change is written
 * straight into appData.saveData.sysConfData and applied right away, and OK persists it with
 * appData.Save. Mouse and slider input work through the slider listeners and the public OnClick
 * handlers. With keyboard or gamepad, CheckInput moves a highlighted row up and down, changes the
 * focused row's value with left and right, and fires the row's action on confirm. It reuses those
 * same handlers.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using ZalneLia.Extension.UIComponent;
using UnityEngine.UI;

public class SysconfPopup : BasePopup
{

    [Header("BGM")] [SerializeField] Text lblBGM = null;
    [SerializeField] Slider volumeSliderBGM = null;
    [Header("SE")] [SerializeField] Text lblSE = null;
    [SerializeField] Slider volumeSliderSE = null;
    [Header("Voice")] [SerializeField] Text lblVoice = null;
    [SerializeField] Slider volumeSliderVoice = null;
    [Header("ScreenMode")] [SerializeField] Text lblScreen = null;
    [SerializeField] Text lblScreenMode = null;
    [Header("Language")] [SerializeField] Text lblLanguage = null;
    [SerializeField] Text lblLanguageName = null;
    [Header("Resolution")] [SerializeField] Text lblResolution = null;
    [SerializeField] Text lblResolutionMode = null;

    [Header("SampleVoice")]
    [SerializeField] private AudioClip charaVoice = null;
    
    [Space(10)]
    [SerializeField] Text[] SysconfLabels = null;

    private readonly Color32 ColorNormal = AppDefine.ColorNormalText;
    private readonly Color32 ColorSelected = AppDefine.ColorFocusText;

    /// <summary>
    /// Values 0 to 5 double as SysconfLabels indices and as the clamp range in MoveFocusConfItem;
    /// None means no row is highlighted.
    /// </summary>
    private enum SysconfItems
    {
        None = -1,
        VolumeBGM,
        VolumeSE,
        VolumeVoice,
        ScreenType,
        Language,
        Resolution
    }

    private SysconfItems m_FocusedConfItem = SysconfItems.None;
    /// <summary>
    /// Step per left or right press, so ten presses cover the full 0 to 1 range.
    /// </summary>
    float VolumeAddRate = 0.1f;

    protected override void Initialize()
    {
        base.Initialize();

        // Setup Volume Slider
        this.volumeSliderBGM.onValueChanged.AddListener(SetVolumeBGM);
        this.volumeSliderSE.onValueChanged.AddListener(SetVolumeSE);
        this.volumeSliderVoice.onValueChanged.AddListener(SetVolumeVoice);
    }

    protected override void OnShowPrepare()
    {
        base.OnShowPrepare();

        this.volumeSliderBGM.value = appData.saveData.sysConfData.volumeBGM;
        this.volumeSliderSE.value = appData.saveData.sysConfData.volumeSE;
        this.volumeSliderVoice.value = appData.saveData.sysConfData.volumeVoice;

        Res.Str screenTxt = appData.saveData.sysConfData.isFullScreen ? Res.Str.FullScreen : Res.Str.Windowed;
        lblScreenMode.text = Res.ToText(screenTxt, 0);

        lblLanguageName.text = Res.ToText(Res.Str.LanguageNameEn, (int)appData.saveData.sysConfData.language);
        lblResolutionMode.text = AppDefine.GetResolutionText(appData.saveData.sysConfData.resolution);
        // Clears any highlight left from an earlier showing, so keyboard focus starts empty.
        UnFocusConfItem();
    }

    protected override void OnShowAnimFinish()
    {
        base.OnShowAnimFinish();

        // Gamepad users have no pointer, so the first row is highlighted once the show animation
        // ends.
        if (InputManager.Instance.IsIuputGamePad)
        {
            FocusConfItem(SysconfItems.VolumeBGM);
        }
    }

    public override void ChangeLanguage()
    {
        base.ChangeLanguage();

        lblBGM.text = Res.ToText(Res.Str.Bgm, 0);
        lblSE.text = Res.ToText(Res.Str.Se, 0);
        lblVoice.text = Res.ToText(Res.Str.Voice, 0);
        lblScreen.text = Res.ToText(Res.Str.ScreenMode, 0);
        lblLanguage.text = Res.ToText(Res.Str.Language, 0);
        lblResolution.text = Res.ToText(Res.Str.ScreenResolution, 0);

        // Refreshes the view behind the popup as well, so its text follows a language switch made
        // here.
        if (parentView != null)
        {
            BaseView baseview = parentView as BaseView;
            if (baseview != null) baseview.ChangeLanguage();
        }
    }

    protected override void Update()
    {
        base.Update();

        // No keys are handled while the popup is disabled.
        if (!this.IsEnable) return;

        this.CheckInput();
    }

    private void CheckInput()
    {
        // Mouse use drops the keyboard highlight, but keys pressed in the same frame are still
        // read below.
        if (InputManager.Instance.IsIuputMouse)
        {
            if (m_FocusedConfItem != SysconfItems.None)
            {
                UnFocusConfItem();
            }
        }

        // Only the first match in this chain acts in a frame; right or D adds 1 and left or A
        // subtracts 1.
        if (PadInput.GetTriggerNow(PadInput.TriggerRight) || Input.GetKeyDown(KeyCode.RightArrow) || Input.GetKeyDown(KeyCode.D))
        {
            SetSysconfValue(1);
            return;
        }
        else if (PadInput.GetTriggerNow(PadInput.TriggerLeft) || Input.GetKeyDown(KeyCode.LeftArrow) || Input.GetKeyDown(KeyCode.A))
        {
            SetSysconfValue(-1);
            return;
        }
        else if (PadInput.GetTriggerNow(PadInput.TriggerUp) || Input.GetKeyDown(KeyCode.UpArrow) || Input.GetKeyDown(KeyCode.W))
        {
            MoveFocusConfItem(-1);
            return;
        }
        else if (PadInput.GetTriggerNow(PadInput.TriggerDown) || Input.GetKeyDown(KeyCode.DownArrow) || Input.GetKeyDown(KeyCode.S))
        {
            MoveFocusConfItem(1);
            return;
        }
        else if (PadInput.GetTriggerNow(PadInput.TriggerButtonA) || Input.GetKeyDown(KeyCode.KeypadEnter) || Input.GetKeyDown(KeyCode.Return) || Input.GetKeyDown(KeyCode.Space))
        {
            UniqueAction();
            return;
        }
    }

    private void MoveFocusConfItem(int addIndex)
    {
        // With nothing highlighted, either direction highlights the first row.
        if (m_FocusedConfItem == SysconfItems.None)
        {
            FocusConfItem(SysconfItems.VolumeBGM);
            return;
        }

        int nextInt = (int)m_FocusedConfItem + addIndex;
        // No wrapping: from Resolution (5), down gives 6, which clamps to 5, equals the current
        // row and returns with no sound.
        nextInt = Mathf.Clamp(nextInt, (int)SysconfItems.VolumeBGM, (int)SysconfItems.Resolution);

        var nextItem = (SysconfItems)nextInt;

        if (nextItem == m_FocusedConfItem) return;

        FocusConfItem(nextItem);
    }

    private void FocusConfItem(SysconfItems item)
    {
        if (m_FocusedConfItem != SysconfItems.None)
        {
            // The old row's label is reset before the new one is coloured, so only one label is
            // highlighted at a time.
            SysconfLabels[(int)m_FocusedConfItem].color = ColorNormal;
        }

        Res.Play(Res.SE.MouseOver);

        m_FocusedConfItem = item;
        SysconfLabels[(int)m_FocusedConfItem].color = ColorSelected;
    }

    private void UnFocusConfItem()
    {
        if (m_FocusedConfItem != SysconfItems.None)
        {
            SysconfLabels[(int)m_FocusedConfItem].color = ColorNormal;
        }

        m_FocusedConfItem = SysconfItems.None;
    }

    private void SetSysconfValue(int inputVal)
    {
        // Left and right do nothing until a row is highlighted.
        if (m_FocusedConfItem == SysconfItems.None) return;

        switch (m_FocusedConfItem)
        {
            case SysconfItems.VolumeBGM:
            case SysconfItems.VolumeSE:
            case SysconfItems.VolumeVoice:
                SetVolumeVal(inputVal);
                break;
            case SysconfItems.ScreenType:
            case SysconfItems.Language:
            case SysconfItems.Resolution:
                SetConfVal(inputVal);
                break;
        }
    }

    /// <summary>
    /// Only the SE and voice rows have a confirm action, a test sound and the sample voice; confirm
    /// on any other row does nothing.
    /// </summary>
    private void UniqueAction()
    {
        switch (m_FocusedConfItem)
        {
            case SysconfItems.VolumeSE:
                OnClickTestSE(null);
                break;
            case SysconfItems.VolumeVoice:
                OnClickSampleVoicePlay();
                break;
        }
    }

    private void SetVolumeVal(int inputVal)
    {
        float volumeVal = 0;
        Slider target = null;

        switch (m_FocusedConfItem)
        {
            case SysconfItems.VolumeBGM:
                target = this.volumeSliderBGM;
                volumeVal = appData.saveData.sysConfData.volumeBGM;

                // Example: 0.95 plus 1 × 0.1 is 1.05, which clamps to 1; 0.05 minus 0.1 clamps to
                // 0.
                volumeVal = Mathf.Clamp(volumeVal + inputVal * VolumeAddRate, 0, 1);
                SetVolumeBGM(volumeVal);

                break;
            case SysconfItems.VolumeSE:
                target = this.volumeSliderSE;
                volumeVal = appData.saveData.sysConfData.volumeSE;

                volumeVal = Mathf.Clamp(volumeVal + inputVal * VolumeAddRate, 0, 1);
                SetVolumeSE(volumeVal);

                break;
            case SysconfItems.VolumeVoice:
                target = this.volumeSliderVoice;
                volumeVal = appData.saveData.sysConfData.volumeVoice;

                volumeVal = Mathf.Clamp(volumeVal + inputVal * VolumeAddRate, 0, 1);
                SetVolumeVoice(volumeVal);

                break;
            default:
                return;
        }

        // Moves the slider to match; this can fire the listener added in Initialize, which writes
        // the same value again.
        target.value = volumeVal;
    }

    private void SetConfVal(int inputVal)
    {
        switch (m_FocusedConfItem)
        {
            case SysconfItems.ScreenType:
                // Any input other than 1 counts as left.
                if (inputVal == 1) OnClickScreenRight(null);
                else OnClickScreenLeft(null);
                break;
            case SysconfItems.Language:
                if (inputVal == 1) OnClickLanguageRight(null);
                else OnClickLanguageLeft(null);
                break;
            case SysconfItems.Resolution:
                if (inputVal == 1) OnClickResolutionRight(null);
                else OnClickResolutionLeft(null);
                break;
            default:
                return;
        }

        // Played after the value has changed; rows without a handler return earlier and stay
        // silent.
        Res.Play(Res.SE.Decide);
    }

    #region Volume

    private void SetVolumeBGM(float value)
    {
        if (appData != null)
        {
            appData.saveData.sysConfData.volumeBGM = value;
            // Each volume setter stores the value, then passes it to ZLSoundPlayer.SetVolume with
            // that category's channel number: 1 for BGM, 0 for SE, 2 for voice.
            ZalneLia.Foundation.Audio.ZLSoundPlayer.SetVolume(1, appData.saveData.sysConfData.volumeBGM);
        }
    }

    private void SetVolumeSE(float value)
    {
        if (appData != null)
        {
            appData.saveData.sysConfData.volumeSE = value;
            ZalneLia.Foundation.Audio.ZLSoundPlayer.SetVolume(0, appData.saveData.sysConfData.volumeSE);
        }
    }

    private void SetVolumeVoice(float value)
    {
        if (appData != null)
        {
            appData.saveData.sysConfData.volumeVoice = value;
            ZalneLia.Foundation.Audio.ZLSoundPlayer.SetVolume(2, appData.saveData.sysConfData.volumeVoice);
        }
    }

    #endregion

    public void OnClickTestSE(ZLReactor sender)
    {
        Res.Play(Res.SE.Decide);
    }

    public void OnClickScreenLeft(ZLReactor sender)
    {
        // Screen mode has two states, so left and right both just toggle it and reapply the stored
        // resolution.
        appData.saveData.sysConfData.isFullScreen = !appData.saveData.sysConfData.isFullScreen;

        Res.Str screenTxt = appData.saveData.sysConfData.isFullScreen ? Res.Str.FullScreen : Res.Str.Windowed;
        lblScreenMode.text = Res.ToText(screenTxt, 0);

        ScreenManager.SetScreenResolution(appData.saveData.sysConfData.resolution, appData.saveData.sysConfData.isFullScreen);
    }

    public void OnClickScreenRight(ZLReactor sender)
    {
        appData.saveData.sysConfData.isFullScreen = !appData.saveData.sysConfData.isFullScreen;

        Res.Str screenTxt = appData.saveData.sysConfData.isFullScreen ? Res.Str.FullScreen : Res.Str.Windowed;
        lblScreenMode.text = Res.ToText(screenTxt, 0);

        ScreenManager.SetScreenResolution(appData.saveData.sysConfData.resolution, appData.saveData.sysConfData.isFullScreen);
    }

    public void OnClickLanguageLeft(ZLReactor sender)
    {
        // Wraps to the last index, worked out from the count of enum names: with N languages, 0
        // goes to -1, then to N-1.
        appData.saveData.sysConfData.language--;

        if ((int)appData.saveData.sysConfData.language < 0)
        {
            appData.saveData.sysConfData.language = (Res.Language)(System.Enum.GetNames(typeof(Res.Language)).Length - 1);
        }
        

        // Set before ChangeLanguage so the labels refresh in the new language.
        GameText.Instance.Language = appData.saveData.sysConfData.language;

        // Uses the language index as the second argument to look up the new language's name.
        lblLanguageName.text = Res.ToText(Res.Str.LanguageNameEn, (int)appData.saveData.sysConfData.language);
        this.ChangeLanguage();
    }

    public void OnClickLanguageRight(ZLReactor sender)
    {
        appData.saveData.sysConfData.language++;

        if ((int)appData.saveData.sysConfData.language > System.Enum.GetNames(typeof(Res.Language)).Length - 1)
        {
            // Going past the last index wraps to Res.Language.English.
            appData.saveData.sysConfData.language = Res.Language.English;
        }
        

        GameText.Instance.Language = appData.saveData.sysConfData.language;

        lblLanguageName.text = Res.ToText(Res.Str.LanguageNameEn, (int)appData.saveData.sysConfData.language);
        this.ChangeLanguage();
    }

    public void OnClickResolutionLeft(ZLReactor sender)
    {
        appData.saveData.sysConfData.resolution--;

        if ((int)appData.saveData.sysConfData.resolution < 0)
        {
            // Like the language list, stepping below 0 wraps to the index given by the name count
            // minus one.
            appData.saveData.sysConfData.resolution = (AppDefine.ScreenResolution)(System.Enum.GetNames(typeof(AppDefine.ScreenResolution)).Length - 1);
        }
        
        lblResolutionMode.text = AppDefine.GetResolutionText(appData.saveData.sysConfData.resolution);
        ScreenManager.SetScreenResolution(appData.saveData.sysConfData.resolution, appData.saveData.sysConfData.isFullScreen);
    }

    public void OnClickResolutionRight(ZLReactor sender)
    {
        appData.saveData.sysConfData.resolution++;

        if ((int)appData.saveData.sysConfData.resolution > System.Enum.GetNames(typeof(AppDefine.ScreenResolution)).Length - 1)
        {
            // Going past the last index wraps to FullHD.
            appData.saveData.sysConfData.resolution = AppDefine.ScreenResolution.FullHD;
        }
        
        lblResolutionMode.text = AppDefine.GetResolutionText(appData.saveData.sysConfData.resolution);
        ScreenManager.SetScreenResolution(appData.saveData.sysConfData.resolution, appData.saveData.sysConfData.isFullScreen);
    }

    public void OnClickOK(ZLReactor sender)
    {
        // Closes with -1, then saves the settings that the handlers above changed in place.
        this.ClosePopup(-1);
        appData.Save();
    }
    
    public void OnClickSampleVoicePlay()
    {
        // Plays the charaVoice clip set in the inspector through soundManager.
        soundManager.ActPlayVoice(charaVoice);
    }
}
