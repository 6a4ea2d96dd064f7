/*
 * Runs the title screen. It waits for master data, loads or creates save data, picks a random
 * character, then leads the player from a blinking "click screen" to the main menu and the Start
 * sub-menu. ViewStep records the stage: SplashScreen until a confirm input, SelectMenu once the
 * title top hides, and SelectSubMenu after Start is chosen. Update polls input only while IsEnable
 * is true, and each transition turns it off until a completion callback turns it back on. Keyboard
 * and pad focus lives in m_FocusedMenuBtn and is mirrored by the BtnCursor frame, which is dropped
 * as soon as mouse input is detected.
 */
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using ZalneLia.Extension.UIComponent;
using UnityEngine;
using UnityEngine.UI;

public class TitleView : BaseView
{
    /// <summary>
    /// The order must match topMenus.listGroup. Awake gives each button its list index as
    /// ButtonIndex, and OnClickTitleMenu casts that index back to this enum, so index 0 is Start
    /// and index 4 is Exit.
    /// </summary>
    private enum TopMenus
    {
        Start,
        DressingRoom,
        Option,
        Help,
        Exit
    }

    /// <summary>
    /// Only Bottom is ever compared. m_SelectYIndex is never assigned in this class, so it stays 0
    /// (Bottom).
    /// </summary>
    private enum YFocus
    {
        Bottom,
        Top
    }

    /// <summary>
    /// Chooses which branch of CheckInput handles input.
    /// </summary>
    public enum ViewStep
    {
        SplashScreen,
        SelectMenu,
        SelectSubMenu
    }
    
    /// <summary>
    /// The hashes are computed once. They name triggers in the Animator of this view.
    /// </summary>
    private static readonly int TriggerActShowMenu    = Animator.StringToHash("ShowMenus");
    private static readonly int TriggerActShowSubMenu = Animator.StringToHash("ShowSubMenus");
    
    [SerializeField] private Image imgClickScreen;
    [SerializeField] private Text lblVersion;

    [SerializeField] private ImageRadioController topMenus;

    [SerializeField] private Character characterObj;
    [SerializeField] private GameObject titleBackEffect;

    /// <summary>
    /// Loaded in PrepareCharacter. It is played when the menu first appears and again after a title
    /// back.
    /// </summary>
    private AudioClip charaVoice;
    
    [SerializeField] private ImageIndexButton btnStageMode;
    [SerializeField] private ImageIndexButton btnChallengeMode;

    [Space(10)][SerializeField] private SysconfPopup sysconfPopup;
    [SerializeField] private HelpPopup helpPopup;
    [SerializeField] private QuitPopup quitPopup;
    
    [Space(10)][SerializeField] private ButtonCursor BtnCursor;

    [Space(10)][SerializeField] private TitleTop titleTop;
    [Space(10)][SerializeField] private LoadingView loadingView;

    private Animator viewAnimator;
    /// <summary>
    /// Set by OnFinishTitleAnim. Together with isFinishCharacterAnim it gates the title-back
    /// shutter in WaitForTitleBack.
    /// </summary>
    private bool isViewAnimationFinished;

    private ViewStep m_ViewStep;

    private bool isFinishCharacterAnim;

    /// <summary>
    /// This is the fade-in length of the blink. With the 0.4s fade-out, one loop of the prompt
    /// lasts 1.2s.
    /// </summary>
    private const float CSLvlAnimTime = 0.8f;

    private Sequence txtLblSequence;
    /// <summary>
    /// Left and right navigation is allowed only while this equals YFocus.Bottom.
    /// </summary>
    private int      m_SelectYIndex;
    
    /// <summary>
    /// Can be null after a focus exit. It points either at a top menu button or at one of the two
    /// sub-menu buttons.
    /// </summary>
    private ImageIndexButton m_FocusedMenuBtn;

    /// <summary>
    /// These are local X targets for the character's parent. They are tweened over 0.5s when the
    /// sub-menu opens or closes.
    /// </summary>
    private const float SubMenuCharacterLayoutX = -360f;
    private const float MainMenuCharacterLayoutX = -600f;
    
    #region MonoBehavior methods --------------------------------

    protected override void Awake()
    {
        base.Awake();

        viewAnimator = GetComponent<Animator>();

        StartCoroutine(WaitForLoadMaster());
        
        // Every listGroup entry must be an ImageIndexButton. Otherwise r is null and the next line
        // throws.
        for (int i = 0; i < topMenus.listGroup.Count; i++)
        {
            var r = topMenus.listGroup[i] as ImageIndexButton;
            r.ButtonIndex = i;
            r.SetActionMethod(this, nameof(OnClickTitleMenu));
        }
    }

    /// <summary>
    /// Steps run in order. Waiting for master data comes first, then loading the save. StartupDB
    /// runs only when loading fails. Stage checking follows, and Save runs on both paths so freshly
    /// created data is written too.
    /// </summary>
    private IEnumerator WaitForLoadMaster()
    {
        yield return SingletonBase<DBModel>.Instance.WaitForMasterLoading();
        
        // セーブデータを読み込めない場合（初プレイの場合）
        if (!SingletonBase<DBModel>.Instance.Load())
        {
            SingletonBase<AppModel>.Instance.StartupDB();
        }

        // ステージデータを全チェックする（シーダー対応）
        SingletonBase<StageModel>.Instance.AllCheckStages();

        // セーブ
        SingletonBase<DBModel>.Instance.Save();
    }

    /// <summary>
    /// Input stays disabled here. It is enabled only after the splash wait or the title-back
    /// sequence finishes.
    /// </summary>
    protected override void Start()
    {
        base.Start();

        isViewAnimationFinished = false;
        BtnCursor.gameObject.SetActive(false);
        
        PrepareCharacter();

        IsEnable = false;
        // The title BGM is not restarted if it is already playing.
        if (!SoundManager.Instance.IsPlayingBGMClip(Res.BGM.Title))
            Res.Play(Res.BGM.Title);

        ClickScreenLoopAnim();
        
        if (SceneLoader.IsExist)
        {
            if (SceneLoader.Instance.PrevScene == AppDefine.Scenes.Splash)
            {
                // ダミーシーンからの遷移の場合、ダミーシーンが終わるまで遷移しない
                SceneLoader.SetFadeOutFlag(() =>
                {
                    StartCoroutine(WaitForClickScreen());
                });
            }
            else
            {
                // Any previous scene other than Splash counts as a title back, which skips the
                // click screen.
                StartCoroutine(WaitForTitleBack());
            }
        }
        else
        {
            // Without a SceneLoader instance, the splash wait starts at once.
            StartCoroutine(WaitForClickScreen());
        }
    }
    
    private void ClickScreenLoopAnim()
    {
        // SetLoops(-1) repeats the blink forever. SetLink kills the tween when this gameObject is
        // destroyed.
        txtLblSequence = DOTween.Sequence()
                                .Append(imgClickScreen.DOFade(0.0f, 0.4f).SetEase(Ease.InOutSine))
                                .Append(imgClickScreen.DOFade(1.0f, CSLvlAnimTime).SetEase(Ease.InOutSine))
                                .SetLoops(-1, LoopType.Restart)
                                .SetLink(gameObject);
    }

    private void Update()
    {
        if (!IsEnable) return;
        CheckInput();
    }

    public override void ChangeLanguage()
    {
        base.ChangeLanguage();

        lblVersion.text = string.Format("Ver:{0}", "1.0.0");
    }

    #endregion
    
    #region ZLView methods --------------------------------------

    /// <summary>
    /// Checks the five confirm inputs every frame. The mouse counts on button release, not on
    /// press.
    /// </summary>
    private IEnumerator WaitForClickScreen()
    {
        m_ViewStep = ViewStep.SplashScreen;
        while (!Input.GetMouseButtonUp(0) && 
               !PadInput.GetTriggerNow(PadInput.TriggerButtonSelect) && 
               !PadInput.GetTriggerNow(PadInput.TriggerMenu) && 
               !Input.GetKeyDown(KeyCode.Return) && 
               !Input.GetKeyDown(KeyCode.Space))
        {
            yield return null;
        }

        // The step changes before the hide animation starts, but IsEnable stays false until
        // FinishTitleTopHideAnim runs.
        m_ViewStep = ViewStep.SelectMenu;
        Res.Play(Res.SE.ClickScreen);
        
        titleTop.PlayHideAnim(FinishTitleTopHideAnim);
        yield return null;
    }

    /// <summary>
    /// This is the completion callback handed to titleTop.PlayHideAnim.
    /// </summary>
    public void FinishTitleTopHideAnim()
    {
        viewAnimator.SetTrigger(TriggerActShowMenu);

        characterObj.ToBottomIn();
        soundManager.ActPlayVoice(charaVoice);

        if (!SoundManager.Instance.IsPlayingBGMClip(Res.BGM.Title))
            Res.Play(Res.BGM.Title);
        
        titleBackEffect.SetActive(true);
        
        // コントローラの場合はファーストチョイスを決める
        if (!InputManager.Instance.IsIuputMouse)
        {
            // Focus starts on the Start button at index 0.
            var btn = topMenus.listGroup[0] as ImageIndexButton;
            OnEnterMenuFocus(btn);
        }
        
        IsEnable = true;
    }

    /// <summary>
    /// The mouse check runs first, so any mouse use removes the keyboard cursor before navigation
    /// keys are read.
    /// </summary>
    private void CheckInput()
    {
        // マウス操作優先
        if (InputManager.Instance.IsIuputMouse && BtnCursor.IsActive)
            UnsetButtonCursorFocus();

        switch (m_ViewStep)
        {
            case ViewStep.SelectSubMenu:
            // Up and down both toggle between the two sub-menu buttons. With nothing focused, or
            // Stage Mode focused, the press goes to Challenge Mode.
            if (PadInput.GetTriggerNow(PadInput.TriggerUp) || Input.GetKeyDown(KeyCode.UpArrow) || Input.GetKeyDown(KeyCode.W) ||
                PadInput.GetTriggerNow(PadInput.TriggerDown) || Input.GetKeyDown(KeyCode.DownArrow) || Input.GetKeyDown(KeyCode.S))
            {
                if (m_FocusedMenuBtn == null || m_FocusedMenuBtn == btnStageMode) {
                    m_FocusedMenuBtn = btnChallengeMode;
                    btnStageMode.SetUnfocus();
                }
                else
                {
                    m_FocusedMenuBtn = btnStageMode;
                    btnChallengeMode.SetUnfocus();
                }
                
                OnEnterMenuFocus(m_FocusedMenuBtn);
                Res.Play(Res.SE.MouseOver);
            }
            else if (PadInput.GetTriggerNow(PadInput.TriggerMenu) || Input.GetKeyDown(KeyCode.Return))
            {
                // Yボタンまたは決定キーでメニュー実行
                if (m_FocusedMenuBtn == btnStageMode)
                {
                    OnClickStageMode();
                    Res.Play(Res.SE.Decide);
                }
                else if (m_FocusedMenuBtn == btnChallengeMode)
                {
                    OnClickChallengeMode();
                    Res.Play(Res.SE.Decide);
                }
            }
            else if (PadInput.GetTriggerNow(PadInput.TriggerButtonX) || Input.GetKeyDown(KeyCode.Escape))
            {
                OnClickCloseSubMenu();
                Res.Play(Res.SE.Cancel);
            }
            
            break;
            // Handles the main menu, where Right and Left step through listGroup by one.
            default:
            {
                if (PadInput.GetTriggerNow(PadInput.TriggerRight) || Input.GetKeyDown(KeyCode.RightArrow) || Input.GetKeyDown(KeyCode.D))
                {
                    if (m_SelectYIndex == (int)YFocus.Bottom)
                    {
                        MoveCursorFocus(1);
                    }
                }
                else if (PadInput.GetTriggerNow(PadInput.TriggerLeft) || Input.GetKeyDown(KeyCode.LeftArrow) || Input.GetKeyDown(KeyCode.A))
                {
                    if (m_SelectYIndex == (int)YFocus.Bottom)
                    {
                        MoveCursorFocus(-1);
                    }
                }
                else if (PadInput.GetTriggerNow(PadInput.TriggerMenu) || Input.GetKeyDown(KeyCode.Return) || Input.GetKeyDown(KeyCode.Space))
                {
                    // The button the cursor is attached to gets clicked.
                    DecideFocusedMenu();
                }
                
                break;   
            }
        }
    }

    /// <summary>
    /// 引数のindex値に設定されているボタンにカーソル枠を集中させる.
    /// </summary>
    private void MoveCursorFocus(int addindex)
    {
        // Bottomがフルボタンビュー、Topがサブメニュービュー
        
        if (m_FocusedMenuBtn == null)
        {
            // 左下のスタートボタンに集合する
            var focusBtn = topMenus.listGroup[0] as ImageIndexButton;
            // When nothing is focused, the first arrow press only lands on Start. It does not move
            // the focus.
            OnEnterMenuFocus(focusBtn);
            Res.Play(Res.SE.MouseOver);
            return;
        }

        var nowIndex = m_FocusedMenuBtn.ButtonIndex;
        // The index is clamped with no wrap. With 5 buttons and focus on index 4, pressing +1
        // clamps to 4, so the method returns without a sound.
        var focusedIndex = Mathf.Clamp(nowIndex + addindex, 0, topMenus.listGroup.Count - 1);
        
        if (nowIndex == focusedIndex) return;
        
        var focusBtnSecond = topMenus.listGroup[focusedIndex] as ImageIndexButton;
        if (focusBtnSecond == null)
            return;
        
        OnEnterMenuFocus(focusBtnSecond);
        Res.Play(Res.SE.MouseOver);
    }

    private void DecideFocusedMenu()
    {
        // The decide sound plays only when ClickFocusedButton reports success.
        if (BtnCursor.ClickFocusedButton())
            Res.Play(Res.SE.Decide);
    }
    
    private void OnEnterMenuFocus(ZalneLia.Extension.UIComponent.ZLReactor sender)
    {
        // Serves both as a reactor callback and as a direct call from keyboard navigation. Senders
        // that are not ImageIndexButton are ignored.
        var button = sender as ImageIndexButton;
        if (button == null) return;

        // 元のボタンからフォーカスを外す
        if (m_FocusedMenuBtn != button)
            m_FocusedMenuBtn?.SetUnfocus();
        
        // 引数のボタンにフォーカスすることにする
        m_FocusedMenuBtn = button;
        m_FocusedMenuBtn.SetFocus();
        
        if (BtnCursor)
        {
            var btnRect = button.rectTransform.rect;
            var cursorRect = BtnCursor.GetCursorRect();

            // The offset is (-w/2 + cw/2, h/2 + ch/2). For a 200x60 button and a 40x20 cursor that
            // gives (-80, 40).
            var cursorPos = new Vector3(-btnRect.width / 2f + (cursorRect.width / 2f), btnRect.height / 2f + (cursorRect.height / 2f));
            
            BtnCursor.SetButtonPos(button, cursorPos);
            BtnCursor.gameObject.SetActive(true);
            
            // Exitした時にカーソルを消すのでイベントを登録する
            button.onExitFocus = OnExitMenuFocus;
        }
    }

    private void OnExitMenuFocus(ZalneLia.Extension.UIComponent.ZLReactor sender)
    {
        // Focus is cleared only when the exiting button is the current one.
        var ibutton = sender as ImageIndexButton;
        if (ibutton == null) return;

        // 現在のフォーカススタートボタンなら
        if (ibutton == m_FocusedMenuBtn)
            m_FocusedMenuBtn = null;
        
        if (BtnCursor)
        {
            // The handler removes itself from the button only when the cursor is attached to a
            // button. The cursor is hidden only if it belongs to the exiting button.
            var focusedBtn = BtnCursor.ParentBtn as ImageIndexButton;
            if (focusedBtn == null) return;

            ibutton.onExitFocus = null;

            // 同一の場合はボタンとの関連付けを解除する
            if (ibutton == focusedBtn)
            {
                BtnCursor.UnsetButton();
                BtnCursor.gameObject.SetActive(false);
            }
        }
    }

    private void UnsetButtonCursorFocus()
    {
        // Routes through OnExitMenuFocus to detach and hide the cursor, then clears the button's
        // own focus look.
        var focusedBtn = BtnCursor.ParentBtn as ImageIndexButton;
        if (focusedBtn == null) return;
        
        OnExitMenuFocus(focusedBtn);
        focusedBtn.SetUnfocus();
    }
    
    /// <summary>
    /// タイトルメニューをクリックした時に呼び出すメソッド
    /// </summary>
    /// <param name="sender"></param>
    public void OnClickTitleMenu(ZalneLia.Extension.UIComponent.ZLReactor sender)
    {
        // Registered by name on every top menu button in Awake.
        var button = sender as ImageIndexButton;
        if (button == null) return;
        
        IsEnable = false;
        
        // ButtonIndex is cast straight to TopMenus, so it relies on the ordering set up in Awake.
        switch ((TopMenus)button.ButtonIndex)
        {
            // サブメニューにチェンジ
            case TopMenus.Start:
                OnClickSubMenu();
                break;
            // 着せ替え画面に遷移
            case TopMenus.DressingRoom:
                // The scene loads only once the loading view's Show completes.
                ShowChildView(loadingView);
                loadingView.Show(() =>
                {
                    SceneLoader.LoadScene(AppDefine.Scenes.DressingRoom, true);
                });
                break;
            // オプション
            case TopMenus.Option:
                // OnCloseMenuPopup is passed as the close callback for all three popups.
                ShowChildView(sysconfPopup, OnCloseMenuPopup);
                break;
            // HELP
            case TopMenus.Help:
                ShowChildView(helpPopup, OnCloseMenuPopup);
                break;
            // EXIT
            case TopMenus.Exit:
                ShowChildView(quitPopup, OnCloseMenuPopup);
                break;
        }
    }

    #endregion
    
    #region Local methods ---------------------------------------

    /// <summary>
    /// サブメニューを表示にする
    /// </summary>
    private void OnClickSubMenu()
    {
        // すでにサブメニューを開いている場合は無視する
        if (m_ViewStep == ViewStep.SelectSubMenu) return;

        (topMenus.listGroup[0] as ImageIndexButton).IsEnable = false;

        // The Start button stays disabled while the sub-menu is open. OnFinishHideSubMenuAnim
        // enables it again.
        m_ViewStep = ViewStep.SelectSubMenu;
        IsEnable = false;
        viewAnimator.SetTrigger(TriggerActShowSubMenu);
        // The parent is tweened, not the character. PrepareCharacter places the spawned character
        // under that same parent.
        characterObj.transform.parent.DOLocalMoveX(SubMenuCharacterLayoutX, 0.5f);
    }
    
    /// <summary>
    /// サブメニューを閉じる（TopMenuボタンを閉じる）
    /// </summary>
    public void OnClickCloseSubMenu()
    {
        // タイトル画面にいる場合は実行しない.
        if (m_ViewStep == ViewStep.SelectMenu) return;

        // Input remains off until OnFinishHideSubMenuAnim runs.
        m_ViewStep = ViewStep.SelectMenu;
        IsEnable = false;
        viewAnimator.SetTrigger(TriggerActShowMenu);
        characterObj.transform.parent.DOLocalMoveX(MainMenuCharacterLayoutX, 0.5f);
    }

    /// <summary>
    /// ステージモードの決定時に呼ばれるコールバック
    /// </summary>
    public void OnClickStageMode()
    {
        IsEnable = false;
        // Stage mode always starts with this fixed character value.
        GameValues.Instance.selectedChara = CharacterDef.Chara.Kanon;
        ShowChildView(loadingView);
        loadingView.Show(() =>
        {
            SceneLoader.LoadScene(AppDefine.Scenes.StageSelect);
        });
    }

    /// <summary>
    /// チャレンジモードの決定時に呼ばれるコールバック
    /// </summary>
    public void OnClickChallengeMode()
    {
        IsEnable = false;
        
        ShowChildView(loadingView);
        loadingView.Show(() =>
        {
            SceneLoader.LoadScene(AppDefine.Scenes.ChallengeMode);
        });
    }
    
    /// <summary>
    /// タイトル画面メニューのコールバック
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="act"></param>
    private void OnCloseMenuPopup(ZLView sender, int act)
    {
        // For mouse users, this clears the radio group focus so no menu button stays highlighted
        // after a popup closes.
        if (InputManager.Instance.IsIuputMouse && topMenus.Current != null)
        {
            topMenus.Current.SetUnfocus();
            topMenus.OnChangeFocus(null);
        }
    }

    /// <summary>
    /// タイトルバックした時の遷移
    /// </summary>
    private IEnumerator WaitForTitleBack()
    {
        m_ViewStep = ViewStep.SelectMenu;
        // The idle hide variant is used in place of the click screen.
        titleTop.PlayHideIdleAnim();
        
        viewAnimator.SetTrigger(TriggerActShowMenu);
        
        if (!SoundManager.Instance.IsPlayingBGMClip(Res.BGM.Title))
            Res.Play(Res.BGM.Title);
        
        titleBackEffect.SetActive(true);
        
        // OnFinishCharaAnim sets the character half of the IsReadyTitleMenu condition.
        characterObj.ToBottomIn(OnFinishCharaAnim);
        
        // Waits until both the view animation and the character animation report completion.
        while (!IsReadyTitleMenu())
            yield return null;
        
        SceneLoader.SetFadeOutFlag(OnOpenedShutter);
    }

    /// <summary>
    /// Animationのコールバック
    /// </summary>
    public void OnFinishTitleAnim()
    {
        isViewAnimationFinished = true;
    }
    
    /// <summary>
    /// Animationのコールバック
    /// </summary>
    public void OnFinishShowSubMenuAnim()
    {
        // The focus is set to Stage Mode even for mouse users. A later up or down press then
        // toggles to Challenge Mode.
        IsEnable = true;
        
        // コントローラならフォーカスボタンをセットする
        m_FocusedMenuBtn = btnStageMode;
        if (!InputManager.Instance.IsIuputMouse)
            OnEnterMenuFocus(m_FocusedMenuBtn);
    }
    
    /// <summary>
    /// Animationのコールバック
    /// </summary>
    public void OnFinishHideSubMenuAnim()
    {
        IsEnable = true;

        // Restores Start, which OnClickSubMenu disabled.
        m_FocusedMenuBtn = topMenus.listGroup[0] as ImageIndexButton;
        m_FocusedMenuBtn.IsEnable = true;
        
        // コントローラならフォーカスボタンをセットする
        if (!InputManager.Instance.IsIuputMouse)
            OnEnterMenuFocus(m_FocusedMenuBtn);
    }
    
    private bool IsReadyTitleMenu()
    {
        return isViewAnimationFinished && isFinishCharacterAnim;
    }

    private void OnFinishCharaAnim()
    {
        isFinishCharacterAnim = true;
    }

    private void OnOpenedShutter()
    {
        // Repeats the closing steps of FinishTitleTopHideAnim for the title-back path.
        IsEnable = true;
        
        soundManager.ActPlayVoice(charaVoice);
        
        // コントローラの場合はファーストチョイスを決める
        if (!InputManager.Instance.IsIuputMouse)
        {
            var btn = topMenus.listGroup[0] as ImageIndexButton;
            OnEnterMenuFocus(btn);
        }
    }

    /// <summary>
    /// Master and transaction character caches held by DBModel.
    /// </summary>
    private DBMCharaCache CharaMaster => SingletonBase<DBModel>.Instance.dbmCharaCache;
    private DBTCharaCache CharaTransaction => SingletonBase<DBModel>.Instance.dbtCharaCache;
    
    private void PrepareCharacter()
    {
        // Adds one enum value per master record, in order from the first value. It stops before
        // Count, so with 5 records and Count equal to 3 the list holds only the first three
        // values.
        List<CharacterDef.Chara> charaList = new List<CharacterDef.Chara>();
        var tReOpenCharaList = CharaMaster.GetAllRecords();

        CharacterDef.Chara targetChara = CharacterDef.Chara.Kanon;
        foreach (var data in tReOpenCharaList)
        {
            CharaTransaction.Find(data.character_id);
            charaList.Add(targetChara);
            
            if (++targetChara == CharacterDef.Chara.Count) break;
        }

        // At least one master record is needed. With none, Random.Range(0, 0) returns 0 and
        // indexing the empty list throws.
        var randId = UnityEngine.Random.Range(0, charaList.Count);
        var targetCharaType = charaList[randId];
        
        // 使用するキャラクター画像の作成
        charaVoice = Resources.Load<AudioClip>(CharacterDef.GetVoicePath(targetCharaType, CharacterDef.GetRandomChoiceVoice()));
        var parentObj = characterObj;
        var path = CharacterDef.GetCharacterPrefPath(targetCharaType);
        // The serialized character acts as a placeholder. The prefab instance takes its parent and
        // sibling index, and then the placeholder is destroyed.
        characterObj = Instantiate(Resources.Load<Character>(path));
        characterObj.SetCosutume();
        characterObj.transform.SetParentAndZero(parentObj.transform.parent);
        characterObj.transform.SetSiblingIndex(parentObj.transform.GetSiblingIndex());
        Destroy(parentObj.gameObject);
        parentObj = null;
        
        // Sets the starting pose that ToBottomIn later animates from.
        characterObj.ToBottomInit().ToSmile();
    }

    #endregion
}
