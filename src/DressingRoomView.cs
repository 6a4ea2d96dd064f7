/*
 * Runs a dressing-room screen with three modes, switched by animator triggers and coroutines. In
 * normal mode the player picks a character and a costume. View mode lets the character be panned
 * and zoomed inside a ScrollRect. Diorama mode lets the player place, drag, scale and rotate
 * characters and stamps on a board, and cycle the background. Awake waits for the database, then
 * StartUp builds the buttons and loads voices before input is enabled. Every frame CheckInput
 * reads the mode flags (isViewMode, isDioramaMode, isDioramaAddMode) and the IsEnable gate to
 * decide which handler runs. Each transition sets isAnimating, and its coroutine waits until
 * OnFinishViewAnimator clears it.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Collections;
using DG.Tweening;
using System.Collections.Generic;
using System.Linq;
using ZalneLia.Extension.UIComponent;

public class DressingRoomView : BaseView
{
    /// <summary>
    /// Animator parameter hashes are computed once, so the mode transitions can call SetTrigger
    /// without hashing the string again.
    /// </summary>
    private static int AnimTriggerToViewMode = Animator.StringToHash("ToViewMode");
    private static int AnimTriggerToNormalMode = Animator.StringToHash("ToNormalMode");
    private static int AnimTriggerToDioramaMode = Animator.StringToHash("ToDioramaMode");
    private static int AnimTriggerToDioramaAddMode = Animator.StringToHash("ToDioramaAddMode");
    private static int AnimTriggerToDioramaNormalMode = Animator.StringToHash("ToDioramaNormalMode");

    #region インスペクタで設定
    // 通常モード
    [Header("通常モード")]
    [SerializeField]
    private ImageRadioController characterBtnGroup = null;  //キャラ選択ボタン群

    [SerializeField]
    private ImageRadioController costumeBtnGroup = null;    //衣装ボタン群
    [SerializeField]
    private Character characterObj = null;                  //キャラクター本体
    [SerializeField]
    private CostumeChangeEffect cutInEffectBase = null;     //カットイン
    [SerializeField]
    private Image imgCharaNameLabel = null;                 //キャラ名ラベル

    // ジオラマモード
    [Header("ジオラマモード")]
    [SerializeField]
    private RectTransform dioramaView = null;               //ジオラマ

    [SerializeField]
    private ImageRadioController dioramaCharacterAddBtnGroup = null;   //キャラ追加ボタン群

    [SerializeField]
    private ImageRadioController dioramaStampAddBtnGroup = null;       //スタンプ追加ボタン群

    [SerializeField]
    private CharacterControlButtonGroup charaControlBtnGroup = null;   //キャラ操作ボタン網

    [SerializeField]
    private StampControlButtonGroup stampControlBtnGroup = null;       //スタンプ操作ボタン網

    //スクロール関連
    [Header("スクロール関連")]
    [SerializeField]
    private ScrollRect characterScroller = null;                       //キャラスクロールビュー

    [SerializeField]
    private float maxOfScrollerScale = 3f;                             //キャラ拡大率最大

    [SerializeField]
    private float minOfScrollerScale = 1f;                             //キャラ拡大率最小

    [SerializeField]
    private float zoomRate = 5f;                                       //拡大率

    // View/Diorama モードメニュー
    [Header("ジオラマモードメニュー")]
    [SerializeField]
    private ImageButton btnCharacterAddMode = null;         //キャラ追加メニューボタン

    [SerializeField]
    private ImageButton btnStampAddMode = null;             //スタンプ追加メニューボタン

    [Space(10)]
    [SerializeField]
    private ExplanationPanels explanationPanels = null;     //説明パネル

    [SerializeField]
    private GameObject[] HideUIs = null;                    //一括非表示

    [SerializeField]
    private ImageButton m_CurrentFocusBtn = null;           //現在フォーカス対象のボタン

    [SerializeField]
    private PointExchangePopup pointExchangePopup = null;   //ポイント交換ポップアップ

    #endregion インスペクタで設定

    #region プロパティ

    /// <summary>
    /// Looks up the CanvasScaler on the root transform on first use and caches it in
    /// refRenderCanvas. ViewModeStartRoutine reads its referencePixelsPerUnit to convert world
    /// units into canvas points.
    /// </summary>
    private CanvasScaler RenderCanvas
    {
        get
        {
            if (refRenderCanvas == null)
                refRenderCanvas = transform.root.GetComponent<CanvasScaler>();
            return refRenderCanvas;
        }
    }

    /// <summary>
    /// These four properties give shortcuts to the character and exchange master and transaction
    /// caches on the DBModel singleton. They are read after WaitForLoadMaster has finished.
    /// </summary>
    private DBMCharaCache CharaMaster
    {
        get { return DBModel.Instance.dbmCharaCache; }
    }

    private DBTCharaCache CharaTransaction
    {
        get { return DBModel.Instance.dbtCharaCache; }
    }

    private DBMExchangeCache ExchangeMaster
    {
        get { return DBModel.Instance.dbmExchangeCache; }
    }

    private DBTExchangeCache ExchangeTransaction
    {
        get { return DBModel.Instance.dbtExchangeCache; }
    }

    #endregion プロパティ

    #region Unity関数

    /// <summary>
    /// BaseView.Awake runs first. Then the animator and the diorama mask are cached. The mask must
    /// be a child named DioramaViewMask under dioramaView, because the add-mode routines use it
    /// without a null check.
    /// </summary>
    protected override void Awake()
    {
        base.Awake();
        viewAnimator = GetComponent<Animator>();
        m_DioramaViewMask = dioramaView.FindChildComponent<RectTransform>("DioramaViewMask");

        EnableSubMenu(false, SubMenuMode.None);
        // Puts the scene-placed character into its bottom starting pose, so the CharacterIn slide
        // has a defined start.
        characterObj.ToBottomInit().ToNormal();

        // StartUp needs the master and transaction caches, so it is deferred until
        // WaitForLoadMaster reports that loading is done.
        StartCoroutine(WaitForLoadMaster(() =>
        {
            StartUp();
        }));
    }

    /// <summary>
    /// Rebuilds the costume buttons for m_SelectedChara. Button 0 is always unlocked as the base
    /// costume. Button i (i ≥ 1) maps to costumes[i-1] from the exchange master. Its unlock state
    /// comes from the matching exchange transaction, which may be missing. The costume list
    /// therefore needs at least one entry fewer than there are buttons.
    /// </summary>
    private void ReloadCostumeButtons()
    {
        var master = CharaMaster.IndexOf(m_SelectedChara);
        var costumes = ExchangeMaster.FindCostumeList(master.character_id);
        for (int i = 0; i < costumeBtnGroup.listGroup.Count; i++)
        {
            var costume = costumeBtnGroup.listGroup[i] as CostumeSelectButton;
            // Each button is rebound to OnClickCosutume by method name and given its index. That
            // index later becomes m_SelectedCostumeIdx.
            costume.SetActionMethod(this, nameof(OnClickCosutume));
            costume.ButtonIndex = i;
            if (i == 0)
            {
                costume.SetUnlock(m_SelectedChara, i);
                continue;
            }
            var exMaster = costumes[i - 1];
            var exTrans = ExchangeTransaction.Find(exMaster.goods_id);
            costume.SetContent(m_SelectedChara, i, exMaster, exTrans);
        }
    }

    /// <summary>
    /// Waits for the master data. If loading the saved data fails, the DB is started fresh. Stages
    /// are rechecked and the result is saved before onFinish is invoked, so StartUp always sees a
    /// loaded and saved database.
    /// </summary>
    private IEnumerator WaitForLoadMaster(Action onFinish)
    {
        yield return DBModel.Instance.WaitForMasterLoading();
        if (!DBModel.Instance.Load())
            AppModel.Instance.StartupDB();
        StageModel.Instance.AllCheckStages();
        DBModel.Instance.Save();
        onFinish?.Invoke();
    }

    /// <summary>
    /// 画面起動時に一度呼ばれる（キャラ・衣装データが揃ってから）
    /// </summary>
    private void StartUp()
    {
        // キャラクター準備
        PrepareCharacter();

        IsEnable = false;

        btnCursor?.Hide();

        // キャラクターの位置と大きさを記憶させておく
        var trans = characterObj.transform.parent;
        defaultCharaPosition = trans.position;
        defaultCharaScale = trans.localScale;

        // ScrollViewの機能停止
        characterScroller.enabled = false;

        // 衣装ボタンを準備
        ReloadCostumeButtons();

        // キャラボタンを準備
        var masterChara = CharaMaster.GetAllRecords();
        // Each character button gets its index, which OnClickCharacterButton casts back to
        // CharacterDef.Chara. Button order must therefore follow the enum order, and masterChara
        // must have at least as many records as there are buttons.
        for (int i = 0; i < characterBtnGroup.listGroup.Count; i++)
        {
            if (i >= characterBtnGroup.listGroup.Count) break;
            var master = masterChara[i];
            CharaTransaction.Find(master.character_id);
            var btn = characterBtnGroup.listGroup[i] as CharacterSelectButton;
            btn.ButtonIndex = i;

            //初期化処理
            btn.SetActionMethod(this, nameof(OnClickCharacterButton));
        }

        // Highlights the button of the initially selected character. The cast to int assumes a
        // button exists for every enum index.
        characterBtnGroup.OnChangeFocus(characterBtnGroup.listGroup[(int)m_SelectedChara]);

        // 操作デバイスがゲームパッドならば
        if (InputManager.Instance.IsIuputGamePad)
        {
            // 衣装ボタンの先頭をフォーカス
            FocusFirstCostumeBtn(false);
        }

        // Voice loading is asynchronous. CharacterIn plays from charaVoiceClips, so the screen is
        // only started at the end of this coroutine.
        StartCoroutine(LoadVoiceClips());
    }

    /// <summary>
    /// Builds one clip per CharacterDef.Chara value and loads them one after another. Each slot is
    /// picked once with GetRandomChoiceVoice, so a character keeps the same line for the whole
    /// visit. If the asset is not an AudioClip, its slot is null.
    /// </summary>
    private IEnumerator LoadVoiceClips()
    {
        charaVoiceClips = new AudioClip[Enum.GetNames(typeof(CharacterDef.Chara)).Length];
        for (int i = 0; i < charaVoiceClips.Length; i++)
        {
            var chara = (CharacterDef.Chara)i;
            var resReq = Resources.LoadAsync<AudioClip>(CharacterDef.GetVoicePath(chara, CharacterDef.GetRandomChoiceVoice()));
            yield return resReq;
            charaVoiceClips[i] = resReq.asset as AudioClip;
        }

        // With a SceneLoader present, input stays off and OnShutterOpened starts the BGM and
        // entrance when the fade ends. Without one, the same start-up runs at once.
        if (SceneLoader.IsExist)
        {
            // シーン遷移の完了を待ってから開始する
            IsEnable = false;
            SceneLoader.SetFadeOutFlag(OnShutterOpened);
        }
        else
        {
            // シーン遷移がない場合はそのまま開始する
            IsEnable = true;
            Res.Play(Res.BGM.DressingRoom, true);

            CharacterIn();
        }
    }

    /// <summary>
    /// In view and diorama modes, mouse input hides the pad cursor, applies wheel zoom and restores
    /// hidden UI on click. CheckInput then runs every frame regardless of mode.
    /// </summary>
    private void Update()
    {
        if(isViewMode || isDioramaMode)
        {
            if (InputManager.Instance.IsIuputMouse)
            {
                btnCursor.Hide();
                ScrollRectZoom();
                SetVisibleUIs();
            }
        }
        CheckInput();
    }

    #endregion Unity関数

    #region 入力
    /// <summary>
    /// 入力のチェックを
    /// </summary>
    private void CheckInput()
    {
        // Every keyboard and pad action is blocked while a transition coroutine has IsEnable
        // turned off.
        if (!IsEnable) return;

        // Add mode is checked before the general view/diorama handling, because add mode is only
        // ever entered on top of diorama mode.
        if (isViewMode || isDioramaMode)
        {
            // 追加モード
            if (isDioramaAddMode)
            {
                // キャラクター、スタンプの追加
                CheckInputDioramaAddMode();
            }
            else
            {
                // ビューモードまたはジオラマモードで入力をチェック
                CheckInputDioramaRootMode();
            }
        }
        else
        {
            // 通常モードで入力をチェック
            CheckInputNormalMode();
        }
    }

    /// <summary>
    /// 通常モードの入力をチェック
    /// </summary>
    private void CheckInputNormalMode()
    {
        //OnFocus中にマウス音で消す
        if (InputManager.Instance.IsIuputMouse && btnCursor.IsActive)
            this.UnsetButtonCursorFocus<CostumeSelectButton>();

        // The else-if chain gives a fixed priority. Only the first matching input in this order is
        // handled each frame: decide, back, view mode, point exchange, diorama, previous or next
        // character, then costume right or left.
        if (PadInput.GetTriggerNow(PadInput.TriggerButtonA) || Input.GetKeyDown(KeyCode.Return) || Input.GetKeyDown(KeyCode.Space))
        {
            //ボタン選択建定
            DecideFocusedBtn(costumeBtnGroup);
        }
        else if (PadInput.GetTriggerNow(PadInput.TriggerButtonB) || Input.GetKeyDown(KeyCode.Escape))
        {
            BackScene();
            Res.Play(Res.SE.Cancel);
        }
        else if (PadInput.GetTriggerNow(PadInput.TriggerButtonX))
        {
            btnCursor.Hide();
            ToViewMode();
            Res.Play(Res.SE.Decide);
        }
        else if (PadInput.GetTriggerNow(PadInput.TriggerButtonY))
        {
            btnCursor.Hide();
            OnClickPoint();
            Res.Play(Res.SE.Decide);
        }
        else if (PadInput.GetTriggerNow(PadInput.TriggerMenu))
        {
            //ジオラマモードへ
            btnCursor.Hide();
            OnClickDioramaMode(null);
            Res.Play(Res.SE.Decide);
        }
        else
        if (PadInput.GetTriggerNow(PadInput.TriggerShiftLeft) || PadInput.GetTriggerNow(PadInput.TriggerLeftTrigger) || Input.GetKeyDown(KeyCode.Q))
        {
            SelectPrevChara();
            Res.Play(Res.SE.Decide);
        }
        else
        if (PadInput.GetTriggerNow(PadInput.TriggerShiftRight) || PadInput.GetTriggerNow(PadInput.TriggerRightTrigger) || Input.GetKeyDown(KeyCode.E))
        {
            SelectNextChara();
            Res.Play(Res.SE.Decide);
        }
        else
        if (PadInput.GetTriggerNow(PadInput.TriggerRight) || Input.GetKeyDown(KeyCode.RightArrow) || Input.GetKeyDown(KeyCode.D))
        {
            // FocusCostume wraps the index. Pressing right on the last costume goes to 0, and
            // pressing left on 0 goes to the last one.
            FocusCostume(m_SelectedCostumeIdx + 1);
            Res.Play(Res.SE.MouseOver);
        }
        else
        if (PadInput.GetTriggerNow(PadInput.TriggerLeft) || Input.GetKeyDown(KeyCode.LeftArrow) || Input.GetKeyDown(KeyCode.A))
        {
            FocusCostume(m_SelectedCostumeIdx - 1);
            Res.Play(Res.SE.MouseOver);
        }
    }

    /// <summary>
    /// 衣装のボタンにフォーカスをセットする
    /// </summary>
    /// <param name="index">衣装の番号</param>
    private void FocusCostume(int index)
    {
        // フォーカスされているボタンのハイライトを解除
        if (m_CurrentFocusBtn != null)
        {
            m_CurrentFocusBtn.SetUnfocus();
            m_CurrentFocusBtn = null;
        }

        // 番号調整
        if (index >= costumeBtnGroup.listGroup.Count)
            index = 0;
        if (index < 0)
            index = costumeBtnGroup.listGroup.Count - 1;

        m_SelectedCostumeIdx = index;

        // フォーカスをセットする
        var btn = costumeBtnGroup.listGroup[index] as CostumeSelectButton;
        m_CurrentFocusBtn = btn;
        m_CurrentFocusBtn.SetFocus();

        // The cursor is placed one world unit to the left of the button and set to rotation zero,
        // which the add-mode code changes to -90 degrees.
        Vector3 pos = btn.transform.position;
        pos.x -= 1.0f;
        btnCursor.transform.localEulerAngles = Vector3.zero;
        btnCursor.Show(pos);
    }

    /// <summary>
    /// ジオラマモードのチェック
    /// </summary>
    private void CheckInputDioramaRootMode()
    {
        // 選択ジオラマオブジェクトの操作
        if (isDioramaMode && !isDioramaAddMode)
        {
            // This uses GetTrigger (held) rather than GetTriggerNow, so the shoulder works as a
            // modifier. The early return stops the face buttons below from also firing that frame.
            if (PadInput.GetTrigger(PadInput.TriggerShiftLeft))    //キャラ・スタンプ操作
            {
                if (SelectedDioramaObject == null)
                    return;

                if (PadInput.GetTriggerNow(PadInput.TriggerButtonB))
                {
                    if (SelectedDioramaObject.IsCharacter)
                        OnClickRemoveCharacter();
                    else if (SelectedDioramaObject.IsStamp)
                        OnClickRemoveStamp();
                    Res.Play(Res.SE.Cancel);
                }
                else if (PadInput.GetTriggerNow(PadInput.TriggerButtonX))
                {
                    if (SelectedDioramaObject.IsCharacter)
                        OnClickChangeFace();
                    else if (SelectedDioramaObject.IsStamp)
                        OnClickRotateLeftStamp(null);
                    Res.Play(Res.SE.Decide);
                }
                else if (PadInput.GetTriggerNow(PadInput.TriggerButtonY))
                {
                    if (SelectedDioramaObject.IsCharacter)
                        OnClickChangeCostume();
                    else if (SelectedDioramaObject.IsStamp)
                        OnClickRotateRightStamp(null);
                    Res.Play(Res.SE.Decide);
                }
                return;
            }
            else if (PadInput.GetTriggerNow(PadInput.TriggerButtonX))  //キャラ追加メニュー
            {
                // While the UI is hidden with the menu button, X shows it again instead of opening
                // the add menu.
                if (m_BtnHide)  //裏面表示中ならば表にする
                {
                    SetVisibleUIs(true);
                    Res.Play(Res.SE.Decide);
                }
                else
                {
                    if (!btnCharacterAddMode.IsEnable)
                        return;
                    //メニュー開く
                    ToDioramaAddMode();
                    Res.Play(Res.SE.Decide);
                }
                return;
            }
            else if (PadInput.GetTriggerNow(PadInput.TriggerShiftRight)) //選択切り替え
            {
                // The right shoulder cycles the selection through all placed characters and stamps
                // in the order they were added.
                SwitchDioramaCharacter();
                Res.Play(Res.SE.Decide);
                return;
            }
            else if (PadInput.GetTriggerNow(PadInput.TriggerButtonA))  //スタンプ追加メニュー
            {
                // OnClickAddStampMenu returns early when the button is disabled, so the sound
                // check below is the only place that depends on IsEnable.
                OnClickAddStampMenu(btnStampAddMode);
                if (btnStampAddMode.IsEnable)
                    Res.Play(Res.SE.Decide);
                return;
            }
        }

        // B or Escape first undoes a hidden-UI state. Only when the UI is showing does it leave
        // the mode through OnClickBack, and then it puts pad focus back on the first costume.
        if (PadInput.GetTriggerNow(PadInput.TriggerButtonB) || Input.GetKeyDown(KeyCode.Escape))     //戻る
        {
            if (m_BtnHide)  //裏面表示中ならば表にする
            {
                SetVisibleUIs(true);
                Res.Play(Res.SE.Decide);
            }
            else
            {
                OnClickBack(null);
                Res.Play(Res.SE.Decide);
                FocusFirstCostumeBtn(false);
            }
        }
        else if (PadInput.GetTriggerNow(PadInput.TriggerMenu))     //裏面見せる
        {
            if (m_BtnHide)  //裏面表示中ならば表にする
                SetVisibleUIs(true);
            else
                OnClickHideButtons();
            Res.Play(Res.SE.Decide);
        }
        else if (PadInput.GetTriggerNow(PadInput.TriggerButtonY))      //背景切り替え
        {
            OnClickChangeBGImage();
            if (btnChangeBG.IsEnable)
                Res.Play(Res.SE.Decide);
        }
        else if (PadInput.GetTriggerNow(PadInput.TriggerButtonSelect))
        {
            explanationPanels.OnClickSwitchFold();
        }
        else if (PadInput.GetTrigger(PadInput.TriggerRight) || PadInput.GetTrigger(PadInput.TriggerLeft) || PadInput.GetTrigger(PadInput.TriggerUp) || PadInput.GetTrigger(PadInput.TriggerDown))//キャラ移動操作
        {
            // ビューモード
            if (isViewMode)
            {
                MoveViewModeCharacter();
            }
            // ジオラマモード
            else if (isDioramaMode)
            {
                MoveDioramaModeCharacterOrStamp();
            }
        }
        else if (PadInput.GetTrigger(PadInput.TriggerLeftTrigger))    //キャラ拡大
        {
            // ビューモード
            if (isViewMode)
            {
                ViewModeTriggerZoom(-1);
            }
            // ジオラマモード
            else if (isDioramaMode)
            {
                DioramaModeTriggerZoom(-1);
            }
        }
        else if (PadInput.GetTrigger(PadInput.TriggerRightTrigger))    //キャラ縮小
        {
            // ビューモード
            if (isViewMode)
            {
                ViewModeTriggerZoom(1);
            }
            // ジオラマモード
            else if (isDioramaMode)
            {
                DioramaModeTriggerZoom(1);
            }
        }
    }

    /// <summary>
    /// Sets every add-menu button in both groups back to scale one, so that only the newly focused
    /// button shows any focus scaling.
    /// </summary>
    private void UnfocusAddCharacterOrStampGroup()
    {
        // フォーカス外をセットする
        foreach (var t in dioramaCharacterAddBtnGroup.listGroup)
            t.transform.localScale = Vector3.one;
        foreach (var t in dioramaStampAddBtnGroup.listGroup)
            t.transform.localScale = Vector3.one;
    }

    /// <summary>
    /// ジオラマモードメニューのチェック（どっちでも共通の操作要素は上に）
    /// </summary>
    private void CheckInputDioramaAddMode()
    {
        //OnFocus中にマウス音で消す
        if (InputManager.Instance.IsIuputMouse && btnCursor.IsActive)
            this.UnsetButtonCursorFocus<StageCharacterButton>();

        // Back leaves add mode through OnClickBack. Because isDioramaAddMode is set, that takes
        // the add-mode branch and returns to the diorama's normal state.
        if (PadInput.GetTriggerNow(PadInput.TriggerButtonB) || Input.GetKeyDown(KeyCode.Escape))
        {
            OnClickBack(null);
            this.UnsetButtonCursorFocus<StageCharacterButton>();
            Res.Play(Res.SE.Cancel);
        }
        // キャラ追加モード
        else if (m_AddMode == SubMenuMode.AddCharacter)
        {
            //  RIGHT
            if (PadInput.GetTriggerNow(PadInput.TriggerRight) || Input.GetKeyDown(KeyCode.RightArrow) || Input.GetKeyDown(KeyCode.D))
            {
                UnfocusAddCharacterOrStampGroup();
                m_CharaOrStampAddIndex++;
                if (m_CharaOrStampAddIndex >= dioramaCharacterAddBtnGroup.listGroup.Count)
                    m_CharaOrStampAddIndex = 0;

                var button = dioramaCharacterAddBtnGroup.listGroup[m_CharaOrStampAddIndex] as ImageRadioButton;
                button.SetFocus();
                m_FocusedBtn = button;        //フォーカス中ボタンという概念
                Res.Play(Res.SE.MouseOver);

                Vector3 pos = button.transform.position;
                pos.y += 1.0f;
                // In add mode the cursor is placed one unit above the button and rotated -90
                // degrees, so that it points down at the button.
                btnCursor.transform.localEulerAngles = Vector3.forward * -90f;
                btnCursor.Show(pos);
            }
            //	LEFT
            else if (PadInput.GetTriggerNow(PadInput.TriggerLeft) || Input.GetKeyDown(KeyCode.LeftArrow) || Input.GetKeyDown(KeyCode.A))
            {
                UnfocusAddCharacterOrStampGroup();
                m_CharaOrStampAddIndex--;
                if (m_CharaOrStampAddIndex < 0)
                    m_CharaOrStampAddIndex = dioramaCharacterAddBtnGroup.listGroup.Count - 1;

                var button = dioramaCharacterAddBtnGroup.listGroup[m_CharaOrStampAddIndex] as ImageRadioButton;
                button.SetFocus();
                m_FocusedBtn = button;        //フォーカス中ボタンという概念
                Res.Play(Res.SE.MouseOver);

                Vector3 pos = button.transform.position;
                pos.y += 1.0f;
                btnCursor.transform.localEulerAngles = Vector3.forward * -90f;
                btnCursor.Show(pos);
            }
            // 決定
            else if (PadInput.GetTriggerNow(PadInput.TriggerButtonA) || Input.GetKeyDown(KeyCode.Return) || Input.GetKeyDown(KeyCode.Space))
            {
                // m_FocusedBtn is set again from the index before deciding. The decide step then
                // works even if a mouse exit cleared m_FocusedBtn.
                m_FocusedBtn = dioramaCharacterAddBtnGroup.listGroup[m_CharaOrStampAddIndex] as ImageRadioButton;
                DecideFocusCharaBtn(characterBtnGroup);
            }
        }
        // スタンプ追加モード
        else if (m_AddMode == SubMenuMode.AddStamp)
        {
            // RIGHT
            if (PadInput.GetTriggerNow(PadInput.TriggerRight) || Input.GetKeyDown(KeyCode.RightArrow) || Input.GetKeyDown(KeyCode.D))
            {
                UnfocusAddCharacterOrStampGroup();
                m_CharaOrStampAddIndex++;
                if (m_CharaOrStampAddIndex >= dioramaStampAddBtnGroup.listGroup.Count)
                    m_CharaOrStampAddIndex = 0;

                var button = dioramaStampAddBtnGroup.listGroup[m_CharaOrStampAddIndex] as ImageRadioButton;
                button.SetFocus();
                m_FocusedBtn = button;        //フォーカス中ボタンという概念
                Vector3 pos = button.transform.position;
                pos.y += 1.0f;
                btnCursor.transform.localEulerAngles = Vector3.forward * -90f;
                btnCursor.Show(pos);
                Res.Play(Res.SE.MouseOver);
            }
            // LEFT
            else if (PadInput.GetTriggerNow(PadInput.TriggerLeft) || Input.GetKeyDown(KeyCode.LeftArrow) || Input.GetKeyDown(KeyCode.A))
            {
                UnfocusAddCharacterOrStampGroup();
                m_CharaOrStampAddIndex--;
                if (m_CharaOrStampAddIndex < 0)
                    m_CharaOrStampAddIndex = dioramaStampAddBtnGroup.listGroup.Count - 1;

                var button = dioramaStampAddBtnGroup.listGroup[m_CharaOrStampAddIndex] as ImageRadioButton;
                button.SetFocus();
                m_FocusedBtn = button;        //フォーカス中ボタンという概念
                Vector3 pos = button.transform.position;
                pos.y += 1.0f;
                // A rotation of 270 degrees here is the same orientation as the -90 degrees used
                // by the other branches.
                btnCursor.transform.localEulerAngles = Vector3.forward * 270f;
                btnCursor.Show(pos);
                Res.Play(Res.SE.MouseOver);
            }
            // 決定
            else if (PadInput.GetTriggerNow(PadInput.TriggerButtonA) || Input.GetKeyDown(KeyCode.Return) || Input.GetKeyDown(KeyCode.Space))
            {
                m_FocusedBtn = dioramaStampAddBtnGroup.listGroup[m_CharaOrStampAddIndex] as ImageRadioButton;
                DecideFocusStampBtn(dioramaStampAddBtnGroup);
            }
        }
    }
    #endregion 入力

    #region Cursor関係の処理

    /// <summary>
    /// Called when the pointer leaves a button of type T. If that button is m_FocusedBtn, the focus
    /// is dropped. If the cursor is attached to a button of type T, the sender's exit handler is
    /// cleared, and when the sender is that same button the cursor is detached and hidden.
    /// </summary>
    private void OnExitFocus<T>(ZLReactor sender) where T : ImageRadioButton
    {
        T btn = sender as T;
        if (btn == null) return;
        if (m_FocusedBtn == btn)
            m_FocusedBtn = null;
        if (btnCursor)
        {
            T cursolParentBtn = btnCursor.ParentBtn as T;
            if (cursolParentBtn == null)
                return;
            btn.onExitFocus = null;
            if (btn == cursolParentBtn)
            {
                btnCursor.UnsetButton();
                btnCursor.Hide();
            }
        }
    }

    //ボタンにオブジェクトを持ってくる
    private void FocusFirstCostumeBtn(bool playSE = true)
    {
        FocusCostume(0);
        if (playSE)
            Res.Play(Res.SE.MouseOver);
    }

    /// <summary>
    /// Only hides the cursor; the type parameter only fixes which button type the call site refers
    /// to.
    /// </summary>
    private void UnsetButtonCursorFocus<T>() where T : ImageRadioButton
    {
        btnCursor.Hide();
    }

    /// <summary>
    /// Decides the costume button that has pad focus. Disabled or missing focus does nothing.
    /// Otherwise the button runs its bound action (OnClickCosutume) and plays the decide sound.
    /// </summary>
    private void DecideFocusedBtn(ImageRadioController btnGroup)
    {
        if (m_CurrentFocusBtn == null || !m_CurrentFocusBtn.IsEnable)
            return;
        m_CurrentFocusBtn.CallEventAction();
        Res.Play(Res.SE.Decide);
    }

    /// <summary>
    /// Runs the action bound to the focused add-menu button when it is enabled. For character
    /// buttons this adds the character to the diorama. The cursor is then hidden, because add mode
    /// is being left.
    /// </summary>
    private void DecideFocusCharaBtn(ImageRadioController btnGroup)
    {
        if (m_FocusedBtn == null)
            return;

        if (m_FocusedBtn.IsEnable)
        {
            m_FocusedBtn.CallEventAction();
            Res.Play(Res.SE.Decide);
            btnCursor.Hide();
        }
    }

    private void DecideFocusStampBtn(ImageRadioController btnGroup)
    {
        if (m_FocusedBtn == null)
            return;

        if (m_FocusedBtn.IsEnable)
        {
            m_FocusedBtn.CallEventAction();
            Res.Play(Res.SE.Decide);
            btnCursor.Hide();
        }
    }

    /// <summary>
    /// Finds the first enabled character button and plays the hover sound if one exists and playSE
    /// is true.
    /// </summary>
    private void FocusFirstEnableCharacterBtn(bool playSE = true)
    {
        CharacterSelectButton btn = null;
        for (int i = 0; i < characterBtnGroup.listGroup.Count; i++)
        {
            CharacterSelectButton _btn = characterBtnGroup.listGroup[i] as CharacterSelectButton;
            if (_btn.IsEnable)
            {
                btn = _btn;
                break;
            }
        }
        if (btn == null)
            return;

        if (playSE)
            Res.Play(Res.SE.MouseOver);
    }

    #endregion Cursor関係の処理

    #region マウスの入力の処理
    /// <summary>
    /// ビューモードでキャラが動く（パッド）
    /// </summary>
    private void MoveViewModeCharacter()
    {
        // Panning only works once ViewModeStartRoutine has enabled the scroller, which happens
        // after the enter animation.
        if (!characterScroller.enabled)
            return;

        var axis = PadInput.GetPadAnalogAxis();
        var contentPos = characterScroller.content.localPosition;
        // The content moves by GamePadMove (5) times the analog axis each frame. For example, an
        // axis of (1, 0.5) shifts it by (5, 2.5) local units.
        var addPos = new Vector3(GamePadMove * axis.x, GamePadMove * axis.y, 0);
        characterScroller.content.localPosition = contentPos + addPos;
    }

    /// <summary>
    /// ビューモードでキャラが拡大縮小する（キー）
    /// </summary>
    /// <param name="direction">方向～＋を拡大、-を縮小</param>
    private void ViewModeTriggerZoom(int direction)
    {
        // Per-frame factor. With the default zoomRate of 5 at 60 fps, motion = 1 + 5 × 0.0167 ×
        // 0.1 ≈ 1.0083. A scale of 2 then becomes about 1.983 going out or 2.017 going in, always
        // clamped to [minOfScrollerScale, maxOfScrollerScale].
        float motion = 1f + zoomRate * Time.unscaledDeltaTime * TriggerRate;
        float newScaleFactor = 0.0f;
        if (direction > 0)
            newScaleFactor = Mathf.Clamp(characterScroller.content.localScale.y / motion, minOfScrollerScale, maxOfScrollerScale);
        else
            newScaleFactor = Mathf.Clamp(characterScroller.content.localScale.y * motion, minOfScrollerScale, maxOfScrollerScale);

        characterScroller.content.localScale = new Vector3(newScaleFactor, newScaleFactor, 1f);
    }

    /// <summary>
    /// ジオラマモードでキャラ・スタンプが動く（パッド）
    /// </summary>
    private void MoveDioramaModeCharacterOrStamp()
    {
        // Moves the selected diorama object by the analog axis, then clamps it with CalcDioramaPos
        // so that it stays on the board.
        if (SelectedDioramaObject == null)
            return;

        if (SelectedDioramaObject.IsCharacter)
        {
            var axis = PadInput.GetPadAnalogAxis();
            var rectTransform = SelectedDioramaObject.character.GetComponent<RectTransform>();
            Vector3 nowPos = rectTransform.localPosition;
            Vector3 addPos = new Vector3(GamePadMove * axis.x, GamePadMove * axis.y, 0);
            rectTransform.localPosition = nowPos + addPos;
            rectTransform.localPosition = CalcDioramaPos(rectTransform);
        }
        else if (SelectedDioramaObject.IsStamp)
        {
            var axis = PadInput.GetPadAnalogAxis();
            var rectTransform = SelectedDioramaObject.stamp.GetComponent<RectTransform>();
            Vector3 nowPos = rectTransform.localPosition;
            Vector3 addPos = new Vector3(GamePadMove * axis.x, GamePadMove * axis.y, 0);
            rectTransform.localPosition = nowPos + addPos;
            rectTransform.localPosition = CalcDioramaPos(rectTransform);
        }
    }

    /// <summary>
    /// ジオラマモードでキャラ・スタンプが拡大縮小する（キー）
    /// </summary>
    /// <param name="direction">方向～＋を拡大、-を縮小</param>
    private void DioramaModeTriggerZoom(int direction)
    {
        if (SelectedDioramaObject == null)
            return;

        if (SelectedDioramaObject.IsCharacter)
        {
            var rectTransform = SelectedDioramaObject.character.GetComponent<RectTransform>();
            Vector3 mousePos = Camera.main.ScreenToWorldPoint(Input.mousePosition);
            rectTransform.InverseTransformPoint(mousePos);
            float motion = 1f + zoomRate * Time.unscaledDeltaTime * TriggerRate;
            float newScaleFactor = 0.0f;
            if (direction > 0)
                newScaleFactor = Mathf.Clamp(rectTransform.localScale.y / motion, minOfScrollerScale, maxOfScrollerScale);
            else
                newScaleFactor = Mathf.Clamp(rectTransform.localScale.y * motion, minOfScrollerScale, maxOfScrollerScale);
            rectTransform.localScale = new Vector3(newScaleFactor, newScaleFactor, 1f);

            // 位置のリセット
            rectTransform.localPosition = CalcDioramaPos(rectTransform);

            // コントロールボタンのオフセットをリセット
            var offsetPos = CalcControlButtonOffset(rectTransform);
            charaControlBtnGroup.ResetOffset(offsetPos);
        }
        else if (SelectedDioramaObject.IsStamp)
        {
            var rectTransform = SelectedDioramaObject.stamp.GetComponent<RectTransform>();
            Vector3 mousePos = Camera.main.ScreenToWorldPoint(Input.mousePosition);
            rectTransform.InverseTransformPoint(mousePos);
            float motion = 1f + zoomRate * Time.unscaledDeltaTime * TriggerRate;
            float newScaleFactor = 0.0f;
            if (direction > 0)
                newScaleFactor = Mathf.Clamp(rectTransform.localScale.y / motion, minOfScrollerScale, maxOfScrollerScale);
            else
                newScaleFactor = Mathf.Clamp(rectTransform.localScale.y * motion, minOfScrollerScale, maxOfScrollerScale);
            rectTransform.localScale = new Vector3(newScaleFactor, newScaleFactor, 1f);

            // 位置のリセット
            rectTransform.localPosition = CalcDioramaPos(rectTransform);

            // コントロールボタンのオフセットをリセット
            var offsetPos = CalcControlButtonOffset(rectTransform);
            stampControlBtnGroup.ResetOffset(offsetPos);
        }
    }

    /// <summary>
    /// ジオラマ上の選択オブジェクトを次に切り替える
    /// </summary>
    private void SwitchDioramaCharacter()
    {
        if (m_DioramaObjects.Count <= 1)
            return;

        int nextIdx = m_IdxSelectedDioramaObject + 1;
        if (nextIdx > m_DioramaObjects.Count - 1)
            nextIdx = 0;

        var nextObj = m_DioramaObjects[nextIdx];
        if (nextObj.IsCharacter)
            SelectCharacterInDiorama(nextObj.character);
        if (nextObj.IsStamp)
            SelectStampInDiorama(nextObj.stamp);
    }
    #endregion マウスの入力の処理

    #region ジオラマ上のオブジェクト

    /// <summary>
    /// Stamp zoom steps: OnClickZoomStamp starts at 0.5 and adds 0.5 on each press.
    /// </summary>
    readonly Vector3 InitialScale = 0.5f * Vector3.one;
    readonly Vector3 EachScaleUp = 0.5f * Vector3.one;

    /// <summary>
    /// Every character and stamp on the diorama, in the order they were added.
    /// m_IdxSelectedDioramaObject points into this list, and -1 means nothing is selected.
    /// </summary>
    List<DraggableDioramaObject> m_DioramaObjects = new List<DraggableDioramaObject>();

    int m_IdxSelectedDioramaObject = -1;

    /// <summary>
    /// Holds one placed object. The constructor calls in this file always set exactly one of
    /// character or stamp, and the other stays null.
    /// </summary>
    class DraggableDioramaObject
    {
        public DragableCharacter character;
        public DragableStamp stamp;

        public bool IsCharacter { get { return character != null; } }
        public bool IsStamp { get { return stamp != null; } }

        public DraggableDioramaObject(DragableCharacter character_, DragableStamp stamp_)
        {
            character = character_;
            stamp = stamp_;
        }
    }

    int DioramaCharactersCount
    {
        get { return m_DioramaObjects.Count(x => x.IsCharacter); }
    }

    int DioramaStampsCount
    {
        get { return m_DioramaObjects.Count(x => x.IsStamp); }
    }

    /// <summary>
    /// Returns null for any out-of-range index, so callers can test the selection without checking
    /// the index themselves.
    /// </summary>
    DraggableDioramaObject SelectedDioramaObject
    {
        get
        {
            if (m_IdxSelectedDioramaObject < 0 || m_IdxSelectedDioramaObject >= m_DioramaObjects.Count)
                return null;
            return m_DioramaObjects[m_IdxSelectedDioramaObject];
        }
    }

    #endregion ジオラマ上のオブジェクト

    #region コールバック
    /// <summary>
    /// 扉が開いたら呼ばれる
    /// </summary>
    private void OnShutterOpened()
    {
        IsEnable = true;
        Res.Play(Res.BGM.DressingRoom, true);

        CharacterIn();
    }

    /// <summary>
    /// 衣装を変更
    /// </summary>
    /// <param name="sender">呼び主</param>
    public void OnClickCosutume(ZLReactor sender)
    {
        var costBtn = sender as CostumeSelectButton;
        if (costBtn == null)
            return;

        if (!costBtn.IsUnlocked)
        {
            OnClickPoint();
            return;
        }

        m_SelectedCostumeIdx = costBtn.ButtonIndex;
        imgCostumeCursor.transform.SetParent(costBtn.transform, false);
        imgCostumeCursor.transform.position = costBtn.transform.position;
        ChangeCostume();
    }

    /// <summary>
    /// ビュー表示
    /// </summary>
    /// <param name="sender">呼び主</param>
    public void OnClickZoom(ZLReactor sender)
    {
        ToViewMode();
    }

    /// <summary>
    /// ビューモードに変更
    /// </summary>
    private void ToViewMode()
    {
        ReloadBGButtonState();
        IsEnable = false;
        
        isViewMode = true;
        isAnimating = true;
        viewAnimator.SetTrigger(AnimTriggerToViewMode);
        StartCoroutine(ViewModeStartRoutine());
    }

    public void OnClickDioramaMode(ZLReactor sender)
    {
        ReloadBGButtonState();
        ToDioramaMode();
    }

    /// <summary>
    /// BGボタンの状態をDBに沿って更新
    /// </summary>
    private void ReloadBGButtonState()
    {
        CreateBgIndexList();
        btnChangeBG.IsEnable = m_UnlockBgIndexList.Count > 1;
    }

    /// <summary>
    /// ジオラマ表示
    /// </summary>
    private void ToDioramaMode()
    {
        IsEnable = false;
        isDioramaMode = true;
        isAnimating = true;
        viewAnimator.SetTrigger(AnimTriggerToDioramaMode);
        StartCoroutine(DioramaModeStartRoutine());

        ReloadStampAddButtonState();
    }

    private void ReloadStampAddButtonState()
    {
    }

    /// <summary>
    /// キャラボタン押下
    /// </summary>
    /// <param name="sender">呼び主</param>
    public void OnClickCharacterButton(ZLReactor sender)
    {
        var charaButton = sender as ImageIndexButton;
        if (charaButton == null)
            return;

        CharacterDef.Chara chara = (CharacterDef.Chara)charaButton.ButtonIndex;
        m_SelectedChara = chara;

        // DioramaModeの場合ボタン押下はDioramaにキャラを追加
        if (isDioramaMode)
        {
            IsEnable = false;
            isAnimating = true;
            viewAnimator.SetTrigger(AnimTriggerToDioramaNormalMode);
            AddCharacter(chara).TargetCharacter.ToBottomIn(OnFinishDioramaCharacterAdd);
            StartCoroutine(DioramaAddModeEndRoutine());
        }
        else
        {
            m_SelectedChara = chara;
            m_SelectedCostumeIdx = 0;

            // ReloadCostumeButtons runs before PrepareCharacter, and PrepareCharacter reads
            // m_SelectedCostumeIdx (now 0) to choose the prefab path.
            ReloadCostumeButtons();
            PrepareCharacter();
            CharacterIn();

            SetCharaCursor(chara);
            SetCostumeCursor(0);
        }
    }

    /// <summary>
    /// Same as OnClickCharacterButton, except that m_SelectedChara only changes outside diorama
    /// mode, and the costume index and cursors are left as they are.
    /// </summary>
    public void OnClickDioramaCharacterButton(ZLReactor sender)
    {
        var charaButton = sender as ImageIndexButton;
        if (charaButton == null)
            return;

        CharacterDef.Chara chara = (CharacterDef.Chara)charaButton.ButtonIndex;

        // DioramaModeの場合ボタン押下はDioramaにキャラを追加
        if (isDioramaMode)
        {
            IsEnable = false;
            isAnimating = true;
            viewAnimator.SetTrigger(AnimTriggerToDioramaNormalMode);
            AddCharacter(chara).TargetCharacter.ToBottomIn(OnFinishDioramaCharacterAdd);
            StartCoroutine(DioramaAddModeEndRoutine());
        }
        else
        {
            m_SelectedChara = chara;

            PrepareCharacter();
            CharacterIn();
        }
    }

    /// <summary>
    /// キャラ追加モードのトグル
    /// </summary>
    /// <param name="sender">呼び主</param>
    public void OnClickAddCharacterMenu(ZLReactor sender)
    {
        ToDioramaAddMode();
    }

    private void ToDioramaAddMode()
    {
        IsEnable = false;
        isAnimating = true;
        viewAnimator.SetTrigger(AnimTriggerToDioramaAddMode);
        StartCoroutine(DioramaAddModeStartRoutine(SubMenuMode.AddCharacter));
    }

    /// <summary>
    /// Switches the submenu to the stamp group and starts add mode for stamps. A disabled menu
    /// button does nothing.
    /// </summary>
    public void OnClickAddStampMenu(ZLReactor sender)
    {
        var btn = sender as ImageButton;
        if (!btn.IsEnable)
            return;
        dioramaCharacterAddBtnGroup.gameObject.SetActive(false);
        dioramaStampAddBtnGroup.gameObject.SetActive(true);
        IsEnable = false;
        isAnimating = true;
        viewAnimator.SetTrigger(AnimTriggerToDioramaAddMode);
        StartCoroutine(DioramaAddModeStartRoutine(SubMenuMode.AddStamp));
    }

    public void OnClickChangeFace()
    {
        if (SelectedDioramaObject == null)
            return;

        if (SelectedDioramaObject.IsCharacter)
            SelectedDioramaObject.character.ChangeCharacterFace();
    }

    public void OnClickChangeCostume()
    {
        if (SelectedDioramaObject == null)
            return;

        if (SelectedDioramaObject.IsCharacter)
            SelectedDioramaObject.character.ChangeCostume();
    }

    /// <summary>
    /// Plays the cut-in effect on a diorama character whose costume changed. It is parented to that
    /// character's SubRoot and placed last, so it draws above the character.
    /// </summary>
    private void OnChangeDioramaCharaCostume(DragableCharacter chara, int costumeId)
    {
        var effect = Instantiate(cutInEffectBase);
        effect.transform.SetParentAndZero(chara.TargetCharacter.SubRoot);
        effect.transform.SetAsLastSibling();
        effect.StartAnimator(chara.CharaType, costumeId);
    }

    /// <summary>
    /// Removes the selected character. The selection then falls to the first remaining character,
    /// then to the first stamp, or to -1 when the board is empty. The add-character button is
    /// enabled again once fewer characters are placed than there are character types.
    /// </summary>
    public void OnClickRemoveCharacter()
    {
        if (DioramaCharactersCount <= 0)
            return;

        if (!SelectedDioramaObject.IsCharacter)
            return;

        // The control buttons are detached before the object is destroyed, so they no longer
        // follow its RectTransform.
        ResetControllButtons();

        Destroy(SelectedDioramaObject.character.gameObject);
        m_DioramaObjects.RemoveAt(m_IdxSelectedDioramaObject);

        // ジオラマの追加ボタンの状態を更新
        btnCharacterAddMode.IsEnable = DioramaCharactersCount < Enum.GetNames(typeof(CharacterDef.Chara)).Length;

        if (DioramaCharactersCount > 0)
        {
            m_IdxSelectedDioramaObject = -1;
            for (int i = 0; i < m_DioramaObjects.Count; i++)
            {
                if (m_DioramaObjects[i].IsCharacter)
                {
                    m_IdxSelectedDioramaObject = i;
                    break;
                }
            }
            SelectDioramaCharacter(SelectedDioramaObject.character);
        }
        else if (DioramaStampsCount > 0)
        {
            m_IdxSelectedDioramaObject = -1;
            for (int i = 0; i < m_DioramaObjects.Count; i++)
            {
                if (m_DioramaObjects[i].IsStamp)
                {
                    m_IdxSelectedDioramaObject = i;
                    break;
                }
            }
            SelectDioramaStamp(SelectedDioramaObject.stamp);
        }
        else
        {
            m_IdxSelectedDioramaObject = -1;
        }

        ReloadStampAddButtonState();
    }

    /// <summary>
    /// Removes the selected stamp, the mirror of OnClickRemoveCharacter. The selection falls to the
    /// first remaining stamp first, then to the first character, and otherwise to -1.
    /// </summary>
    public void OnClickRemoveStamp()
    {
        if (DioramaStampsCount <= 0)
            return;

        if (!SelectedDioramaObject.IsStamp)
            return;

        ResetControllButtons();

        Destroy(SelectedDioramaObject.stamp.gameObject);
        m_DioramaObjects.RemoveAt(m_IdxSelectedDioramaObject);

        if (DioramaStampsCount > 0)
        {
            m_IdxSelectedDioramaObject = -1;
            for (int i = 0; i < m_DioramaObjects.Count; i++)
            {
                if (m_DioramaObjects[i].IsStamp)
                {
                    m_IdxSelectedDioramaObject = i;
                    break;
                }
            }
            SelectDioramaStamp(SelectedDioramaObject.stamp);
        }
        else if (DioramaCharactersCount > 0)
        {
            m_IdxSelectedDioramaObject = -1;
            for (int i = 0; i < m_DioramaObjects.Count; i++)
            {
                if (m_DioramaObjects[i].IsCharacter)
                {
                    m_IdxSelectedDioramaObject = i;
                    break;
                }
            }
            SelectDioramaCharacter(SelectedDioramaObject.character);
        }
        else
        {
            m_IdxSelectedDioramaObject = -1;
        }

        ReloadStampAddButtonState();
    }

    /// <summary>
    /// Turns the selected stamp by 15 degrees about the z axis, using the negative angle for right
    /// and the positive angle for left.
    /// </summary>
    public void OnClickRotateRightStamp(ZLReactor sender)
    {
        if (SelectedDioramaObject == null)
            return;

        if (!SelectedDioramaObject.IsStamp)
            return;

        SelectedDioramaObject.stamp.transform.Rotate(Vector3.forward * -15f);
    }

    public void OnClickRotateLeftStamp(ZLReactor sender)
    {
        if (SelectedDioramaObject == null)
            return;

        if (!SelectedDioramaObject.IsStamp)
            return;

        SelectedDioramaObject.stamp.transform.Rotate(Vector3.forward * 15f);
    }

    /// <summary>
    /// Steps the stamp scale by 0.5 per press and goes back to 0.5 once x reaches 2: 0.5 → 1.0 →
    /// 1.5 → 2.0 → 0.5.
    /// </summary>
    public void OnClickZoomStamp()
    {
        if (SelectedDioramaObject == null)
            return;

        if (!SelectedDioramaObject.IsStamp)
            return;

        var stamp = SelectedDioramaObject.stamp;
        if (stamp.transform.localScale.x >= 2.0f)
        {
            stamp.transform.localScale = InitialScale;
        }
        else
        {
            stamp.transform.localScale = stamp.transform.localScale + EachScaleUp;
        }
    }

    /// <summary>
    /// Detaches both control-button groups from their targets and hides them.
    /// </summary>
    private void ResetControllButtons()
    {
        // コントロールボタンを非表示
        charaControlBtnGroup.UnsetConstaint();
        charaControlBtnGroup.gameObject.SetActive(false);
        stampControlBtnGroup.UnsetConstaint();
        stampControlBtnGroup.gameObject.SetActive(false);
    }

    /// <summary>
    /// ひとつ前のキャラ選択
    /// </summary>
    private void SelectPrevChara()
    {
        // キャラ番号カウントダウン
        m_SelectedChara--;
        if ((int)m_SelectedChara < 0)
            m_SelectedChara = CharacterDef.Chara.Nate;
        m_SelectedCostumeIdx = 0;

        //キャラの差し替え
        PrepareCharacter();
        CharacterIn();
        // The rest of the sequence runs in order: focus the new character button, rebuild the
        // costume buttons for the new character, then focus and mark costume 0.
        characterBtnGroup.OnChangeFocus(characterBtnGroup.listGroup[(int)m_SelectedChara]);

        // 衣装ボタンの総入れ替え
        ReloadCostumeButtons();

        // 番号1の衣装にフォーカス
        FocusCostume(0);

        // 衣装カーソル移動
        SetCostumeCursor(0);

        // キャラカーソル移動
        SetCharaCursor(m_SelectedChara);
    }

    /// <summary>
    /// 次のキャラ選択
    /// </summary>
    private void SelectNextChara()
    {
        // キャラ番号カウントアップ
        m_SelectedChara++;
        // Any index above 7 wraps to Kanon, and the same refresh sequence as SelectPrevChara
        // follows.
        if ((int)m_SelectedChara > 7)
            m_SelectedChara = CharacterDef.Chara.Kanon;
        m_SelectedCostumeIdx = 0;

        //キャラの差し替え
        PrepareCharacter();
        CharacterIn();
        characterBtnGroup.OnChangeFocus(characterBtnGroup.listGroup[(int)m_SelectedChara]);

        // 衣装ボタンの総入れ替え
        ReloadCostumeButtons();

        // 番号1の衣装にフォーカス
        FocusCostume(0);

        // 衣装カーソル移動
        SetCostumeCursor(0);

        // キャラカーソル移動
        SetCharaCursor(m_SelectedChara);
    }

    /// <summary>
    /// Moves the character arrow to the editor-set point for this character. m_CursorPositions
    /// needs one entry per character index.
    /// </summary>
    private void SetCharaCursor(CharacterDef.Chara charaType)
    {
        // キャラ番号記憶
        m_SelectedChara = charaType;

        // 矢印移動
        imgCharacterCursor.transform.position = new Vector3(
            m_CursorPositions[(int)m_SelectedChara].x,
            m_CursorPositions[(int)m_SelectedChara].y,
            0);
    }

    private void SetCostumeCursor(int costumeIdx)
    {
        // 矢印移動
        ZLReactor costume = costumeBtnGroup.listGroup[costumeIdx];
        // The cursor is reparented to the costume button and then set to its world position, so it
        // stays attached if the button moves.
        imgCostumeCursor.transform.SetParent(costume.transform.transform, false);
        imgCostumeCursor.transform.position = costume.transform.position;
    }

    /// <summary>
    /// Disables input, shows the loading view, and loads the Title scene once the loading view
    /// reports that it is shown.
    /// </summary>
    private void BackScene()
    {
        IsEnable = false;
        ShowChildView(loadingView);
        loadingView.Show(() =>
        {
            SceneLoader.LoadScene(AppDefine.Scenes.Title);
        });
    }

    /// <summary>
    /// シーンをもどる
    /// </summary>
    /// <param name="sender">呼び主</param>
    public void OnClickBack(ZLReactor sender)
    {
        IsEnable = false;
        isAnimating = true;
        if (isViewMode)
        {
            viewAnimator.SetTrigger(AnimTriggerToNormalMode);
            StartCoroutine(ViewModeEndRoutine());
        }
        else if (isDioramaAddMode)
        {
            viewAnimator.SetTrigger(AnimTriggerToDioramaNormalMode);
            StartCoroutine(DioramaAddModeEndRoutine());
            // SetVisibleCharaControlBtn waits until DioramaAddModeEndRoutine clears
            // isDioramaAddMode before it shows the character controls again.
            StartCoroutine(SetVisibleCharaControlBtn());
        }
        else if (isDioramaMode)
        {
            viewAnimator.SetTrigger(AnimTriggerToNormalMode);
            StartCoroutine(DioramaModeEndRoutine());
        }
        else
        {
            BackScene();
        }
    }

    public void OnClickPoint()
    {
        ShowChildView(pointExchangePopup, OnClosePointExchangePopup);
    }

    /// <summary>
    /// The costume buttons are rebuilt from the exchange transactions after the popup closes, so
    /// any change to their state made while it was open is shown.
    /// </summary>
    private void OnClosePointExchangePopup(ZLView sender, int act)
    {
        // キャラに応じて表示を切り替え
        ReloadCostumeButtons();
    }
    #endregion コールバック

    #region 衣装差し替え
    /// <summary>
    /// キャラクター差し替え
    /// </summary>
    private void PrepareCharacter()
    {
        // キャラ名ラベル差し替え
        string labelPath = Res.GetStageSelectCharaNameTextPath(m_SelectedChara);
        imgCharaNameLabel.sprite = Resources.Load<Sprite>(labelPath);
        imgCharaNameLabel.SetNativeSize();

        // 操作デバイスがゲームパッドならば
        if (InputManager.Instance.IsIuputGamePad)
        {
            // 衣装ボタンの先頭をフォーカス
            FocusFirstCostumeBtn(true);
        }

        // カットイン
        PlayChangeCharaEffect(m_BGImageIndex != (int)m_SelectedChara);

        // キャラクター差し替え
        string path = CharacterDef.GetCharacterPrefPath(m_SelectedChara, m_SelectedCostumeIdx == 0);
        // The new instance takes over the old one's parent and draw order. This parent is the
        // transform that view mode reparents and that the stored default position and scale refer
        // to.
        var chara = Instantiate(Resources.Load<Character>(path));
        chara.transform.SetParentAndZero(characterObj.transform.parent);
        chara.transform.SetSiblingIndex(characterObj.transform.GetSiblingIndex());
        chara.ToBottomInit().ToNormal();
        Destroy(characterObj.gameObject);
        characterObj = chara;

        // アンロードをいれておく
        Resources.UnloadUnusedAssets();
    }

    /// <summary>
    /// キャラ変更演出
    /// </summary>
    /// <param name="isBGChanged"></param>
    private void PlayChangeCharaEffect(bool isBGChanged = false)
    {
    }

    /// <summary>
    /// コストボタンの移動
    /// </summary>
    private Vector3 CalcCostumeBtnPos(CostumeSelectButton btn, float startPos, int index)
    {
        Vector3 pos = btn.rectTransform.localPosition;
        pos.x = startPos + CosBtnSpace * index;
        return pos;
    }
    #endregion 衣装差し替え

    #region 演出
    static float CosBtnSpace = 147;

    Vector3 defaultCharaScale = Vector3.zero;
    Vector3 defaultCharaPosition = Vector3.zero;

    /// <summary>
    /// キャラクター登場演出
    /// </summary>
    private void CharacterIn()
    {
        // 声を再生
        soundManager.ActPlayVoice(charaVoiceClips[(int)m_SelectedChara]);

        characterObj.ToBottomIn();
    }

    /// <summary>
    /// 衣装変更演出
    /// </summary>
    private void ChangeCostume()
    {
        characterObj.SetCosutume(m_SelectedCostumeIdx);
        characterObj.ToSmile(FaceBackTime);

        // エフェクト生成
        var effect = Instantiate(cutInEffectBase);
        effect.transform.SetParentAndZero(characterObj.SubRoot);
        effect.transform.SetAsLastSibling();
        effect.StartAnimator(m_SelectedChara, m_SelectedCostumeIdx);
    }

    //background image change
    private List<Sprite> m_BGImages = new List<Sprite>();

    /// <summary>
    /// ビューモード開始
    /// </summary>
    private IEnumerator ViewModeStartRoutine()
    {
        RectTransform charaParent =
            characterObj.transform.parent.GetComponent<RectTransform>();
        Vector2 size = characterObj.GetBaseSize();

        // Converts the SubRoot's distance from the camera's bottom edge (-orthographicSize) into
        // canvas points. For example, an orthographicSize of 5.4, a SubRoot y of -3.4 and 100
        // points per unit give 200. A base height of 1600 then leaves 800 - 200 = 600 points.
        float subRootFromBottom = Mathf.Abs(Camera.main.orthographicSize + characterObj.SubRoot.position.y) * RenderCanvas.referencePixelsPerUnit;
        float leftOverPoints = characterObj.GetBaseSize().y / 2 - subRootFromBottom;

        // The content grows by twice the shortfall against the default screen height
        // (DefaultScreenHeight minus 600 in that example). It is clamped at 0, so a tall character
        // never shrinks the content.
        var extraHeight = (AppDefine.DefaultScreenHeight - leftOverPoints) * 2;

        // キャラクターの大きさから2160以下ならば2160になるように
        if (extraHeight <= 0) extraHeight = 0;
        size.y += extraHeight;

        characterScroller.content.sizeDelta = size;

        // コンテントの位置をキャラに合わせる
        characterScroller.content.transform.position = characterObj.SubRoot.position;
        yield return null;

        // 親子関係を変更したあとスクロールの範囲も拡大したい
        charaParent.SetParent(characterScroller.content.transform);

        // 移動待ち
        while (isAnimating)
        {
            yield return null;
        }

        //パネルを出す
        explanationPanels.EnablePanel(ExplanationPanels.PanelType.View, true, false);

        //ビューモード開始
        characterScroller.enabled = true;
        IsEnable = true;
    }

    /// <summary>
    /// ビューモード終了
    /// </summary>
    private IEnumerator ViewModeEndRoutine()
    {
        //パネルを消す
        explanationPanels.EnablePanel(ExplanationPanels.PanelType.View, false, true);

        // 現在の座標・サイズを取得
        Transform charaParent =
            characterObj.transform.parent;
        Vector3 currentScale = Vector3.Scale(characterScroller.content.transform.localScale, charaParent.localScale);
        Vector3 currentPosition = charaParent.position;

        // 親子関係元に戻す
        charaParent.SetParent(transform);
        // Placing the parent at the scroller's sibling index gives it the draw order of the
        // scroller slot it came out of.
        charaParent.SetSiblingIndex(characterScroller.transform.GetSiblingIndex());

        // ちょっとストローク演出
        float startTime = Time.realtimeSinceStartup;
        float countTime = 0.0f;
        while (countTime < ChangeViewModeTime)
        {
            countTime = Time.realtimeSinceStartup - startTime;
            charaParent.position = Vector3.Lerp(currentPosition, defaultCharaPosition, countTime / ChangeViewModeTime);
            charaParent.localScale = Vector3.Lerp(currentScale, defaultCharaScale, countTime / ChangeViewModeTime);
            yield return null;
        }
        charaParent.position = defaultCharaPosition;
        charaParent.localScale = defaultCharaScale;
        // サイズを元に戻す
        characterScroller.content.transform.localPosition = Vector3.zero;
        characterScroller.content.transform.localScale = Vector3.one;

        // ビューモード終了
        characterScroller.enabled = false;
        isViewMode = false;

        // アニメーションが終わるまで待つ
        while (isAnimating)
        {
            yield return null;
        }
        IsEnable = true;
    }

    /// <summary>
    /// ジオラマモード開始
    /// </summary>
    private IEnumerator DioramaModeStartRoutine()
    {
        // キャラクターを退場させる
        characterObj.ToBottomOut();

        // 移動待ち
        while (isAnimating)
        {
            yield return null;
        }
        explanationPanels.EnablePanel(ExplanationPanels.PanelType.Diorama, true, true);

        // メニュー開く
        EnableSubMenu(true, SubMenuMode.Diorama);

        // ジオラマのキャラ追加ボタン
        btnCharacterAddMode.IsEnable = DioramaCharactersCount < Enum.GetNames(typeof(CharacterDef.Chara)).Length;

        // ジオラマモード開始
        characterScroller.gameObject.SetActive(false);
        IsEnable = true;
    }

    /// <summary>
    /// ジオラマモード終了
    /// </summary>
    private IEnumerator DioramaModeEndRoutine()
    {
        //パネルを消す
        explanationPanels.EnablePanel(ExplanationPanels.PanelType.View, false, true);

        // サブメニューを非表示
        EnableSubMenu(false, SubMenuMode.None);

        // コントロールボタンを非表示
        ResetControllButtons();

        //オブジェクトを削除
        for (int i = 0; i < m_DioramaObjects.Count; i++)
        {
            var dDObj = m_DioramaObjects[i];
            if (dDObj.IsCharacter)
            {
                Destroy(dDObj.character.gameObject);
            }
            else
            {
                Destroy(dDObj.stamp.gameObject);
            }
            yield return null;
        }

        // 管理リストをクリア
        m_DioramaObjects.Clear();
        m_IdxSelectedDioramaObject = -1;

        // 追加ボタンの設定を戻す
        for (int i = 0; i < characterBtnGroup.listGroup.Count; i++)
        {
            var btn = characterBtnGroup.listGroup[i] as ImageIndexButton;
            btn.IsChecked = (int)m_SelectedChara == i;
            btn.IsEnable = true;
        }

        // isDioramaMode is cleared before the wait, so input handlers stop treating the screen as
        // a diorama while the exit animation plays.
        isDioramaMode = false;
        // 移動待ち
        while (isAnimating)
        {
            yield return null;
        }

        // キャラクターを表示
        characterObj.ToBottomIn();
        characterScroller.gameObject.SetActive(true);
        IsEnable = true;
    }

    /// <summary>
    /// ビュー演出後のコールバック
    /// </summary>
    public void OnFinishViewAnimator()
    {
        isAnimating = false;
    }
    #endregion 容量

    #region マウス入力
    /// <summary>
    /// Once the UI has been hidden, any held left mouse button shows it again.
    /// </summary>
    private void SetVisibleUIs()
    {
        if (!m_BtnHide)
            return;

        //Dragableを合わせてクリックしたときTrueになるボタンの汎用化が難しい
        if (Input.GetMouseButton(0))
            SetVisibleUIs(true);
    }

    /// <summary>
    /// The wheel axis is negated, so a wheel-up (positive axis) gives a negative value, which the
    /// zoom helpers treat as grow. View zoom needs the scroller enabled, and diorama zoom is off in
    /// add mode.
    /// </summary>
    private void ScrollRectZoom()
    {
        if (!IsEnable)
            return;

        // ホイールの回転方向算出
        float scrollWheel = -Input.GetAxis("Mouse ScrollWheel");
        if (scrollWheel == 0.0f)
            return;

        if (isViewMode && characterScroller.enabled)
        {
            ViewModeScrollRectZoom(scrollWheel);
        }
        else if (isDioramaMode && !isDioramaAddMode)
        {
            DioramaModeScrollZoom(scrollWheel);
        }
    }

    /// <summary>
    /// ビューモードでのスクロール
    /// </summary>
    /// <param name="scrollWheel"></param>
    private void ViewModeScrollRectZoom(float scrollWheel)
    {
        // マウス原点保存
        var mousePos = Camera.main.ScreenToWorldPoint(Input.mousePosition);
        Vector3 originalPos = characterScroller.content.transform.InverseTransformPoint(mousePos);

        // 比率で拡大
        float motion = 1f + zoomRate * Time.unscaledDeltaTime;
        float newScaleFactor = 0.0f;
        if (scrollWheel > 0.0f)
            newScaleFactor = Mathf.Clamp(characterScroller.content.transform.localScale.y / motion, minOfScrollerScale, maxOfScrollerScale);
        else
            newScaleFactor = Mathf.Clamp(characterScroller.content.transform.localScale.y * motion, minOfScrollerScale, maxOfScrollerScale);
        characterScroller.content.transform.localScale = new Vector3(newScaleFactor, newScaleFactor, 1f);

        // マウス中心で拡縮するように位置調整
        Vector3 offsetPos = originalPos - characterScroller.content.transform.InverseTransformPoint(mousePos);  
        var viewPos = characterScroller.content.transform.localPosition;
        viewPos = viewPos - offsetPos * newScaleFactor;
        characterScroller.content.transform.localPosition = viewPos;

    }

    /// <summary>
    /// ジオラマモードでのスクロール
    /// </summary>
    private void DioramaModeScrollZoom(float scrollWheel)
    {
        if (SelectedDioramaObject == null)
            return;

        if (SelectedDioramaObject.IsCharacter)
        {
            // ドラッグ中オブジェクトがあれば拡大縮小を行う
            var rectTransform = SelectedDioramaObject.character.GetComponent<RectTransform>();

            // マウス原点保存
            var mousePos = Camera.main.ScreenToWorldPoint(Input.mousePosition);
            Vector3 originalPos = rectTransform.InverseTransformPoint(mousePos);

            // 比率で拡大
            float motion = 1f + zoomRate * Time.unscaledDeltaTime;
            float newScaleFactor = 0.0f;
            if (scrollWheel > 0.0f)
                newScaleFactor = Mathf.Clamp(rectTransform.localScale.y / motion, minOfScrollerScale, maxOfScrollerScale);
            else
                newScaleFactor = Mathf.Clamp(rectTransform.localScale.y * motion, minOfScrollerScale, maxOfScrollerScale);
            rectTransform.localScale = new Vector3(newScaleFactor, newScaleFactor, 1f);

            // マウス中心で拡縮するように位置調整
            Vector3 offsetPos = originalPos - rectTransform.InverseTransformPoint(mousePos);
            var dragPos = rectTransform.localPosition;
            dragPos = dragPos - offsetPos * newScaleFactor;
            rectTransform.localPosition = dragPos;

            // 位置補正
            rectTransform.localPosition = CalcDioramaPos(rectTransform);

            // コントロールボタンのオフセットをリセット
            var buttonOffset = CalcControlButtonOffset(rectTransform);
            charaControlBtnGroup.ResetOffset(buttonOffset);
        }
        else if (SelectedDioramaObject.IsStamp)
        {
            // ドラッグ中オブジェクトがあれば拡大縮小を行う
            var rectTransform = SelectedDioramaObject.stamp.GetComponent<RectTransform>();

            // マウス原点保存
            var mousePos = Camera.main.ScreenToWorldPoint(Input.mousePosition);
            Vector3 originalPos = rectTransform.InverseTransformPoint(mousePos);

            // 比率で拡大
            float motion = 1f + zoomRate * Time.unscaledDeltaTime;
            float newScaleFactor = 0.0f;
            if (scrollWheel > 0.0f)
                newScaleFactor = Mathf.Clamp(rectTransform.localScale.y / motion, minOfScrollerScale, maxOfScrollerScale);
            else
                newScaleFactor = Mathf.Clamp(rectTransform.localScale.y * motion, minOfScrollerScale, maxOfScrollerScale);
            rectTransform.localScale = new Vector3(newScaleFactor, newScaleFactor, 1f);

            // マウス中心で拡縮するように位置調整
            Vector3 offsetPos = originalPos - rectTransform.InverseTransformPoint(mousePos);
            var dragPos = rectTransform.localPosition;
            dragPos = dragPos - offsetPos * newScaleFactor;
            rectTransform.localPosition = dragPos;

            // 位置補正
            rectTransform.localPosition = CalcDioramaPos(rectTransform);

            // コントロールボタンのオフセットをリセット
            var buttonOffset = CalcControlButtonOffset(rectTransform);
            stampControlBtnGroup.ResetOffset(buttonOffset);
        }
    }
    #endregion マウス入力

    #region ジオラマモードのあれこれ

    /// <summary>
    /// Opens the add submenu for characters or stamps. Every button whose character type or stamp
    /// type is already on the board is disabled, so each type can be placed only once. After the
    /// animation, the mask is brought to the front and the submenu enabled.
    /// </summary>
    private IEnumerator DioramaAddModeStartRoutine(SubMenuMode mode = SubMenuMode.AddCharacter)
    {
        IsEnable = false;
        btnCursor.Hide();

        m_AddMode = mode;

        //パネルを消す
        explanationPanels.EnablePanel(ExplanationPanels.PanelType.Diorama, false, true);

        // ボタンを非表示
        charaControlBtnGroup.gameObject.SetActive(false);
        stampControlBtnGroup.gameObject.SetActive(false);
        dioramaCharacterAddBtnGroup.gameObject.SetActive(false);
        dioramaStampAddBtnGroup.gameObject.SetActive(false);

        if (mode == SubMenuMode.AddCharacter)
        {
            dioramaCharacterAddBtnGroup.gameObject.SetActive(true);
        }
        if (mode == SubMenuMode.AddStamp)
        {
            dioramaStampAddBtnGroup.gameObject.SetActive(true);
        }

        for (int i = 0; i < dioramaCharacterAddBtnGroup.listGroup.Count; i++)
        {
            var btn = dioramaCharacterAddBtnGroup.listGroup[i] as ImageIndexButton;
            btn.IsChecked = false;
            // A character button is disabled when some placed character's CharaType index equals
            // the button index. The buttons must therefore follow the enum order.
            var disableChara = m_DioramaObjects.Find(x => x.IsCharacter && (int)x.character.CharaType == i);
            btn.IsEnable = disableChara == null;
            btn.transform.localScale = Vector3.one;
        }

        for (int i = 0; i < dioramaStampAddBtnGroup.listGroup.Count; i++)
        {
            var btn = dioramaStampAddBtnGroup.listGroup[i] as ImageIndexButton;
            btn.IsChecked = false;
            var disableChara = m_DioramaObjects.Find(x => x.IsStamp && (int)x.stamp.StampType == i);
            btn.IsEnable = disableChara == null;
            btn.transform.localScale = Vector3.one;
        }

        // 移動待ち
        while (isAnimating)
        {
            yield return null;
        }

        // ビューのマスクを表示
        m_DioramaViewMask.SetAsLastSibling();
        m_DioramaViewMask.gameObject.SetActive(true);

        EnableSubMenu(true, mode);

        isDioramaAddMode = true;
        IsEnable = true;

        // 追加モード開始
        m_CharaOrStampAddIndex = 0;
        // With pad or keyboard input, the first button gets focus and the cursor is shown above
        // it. m_CharaOrStampAddIndex has just been reset to 0 to match.
        if (!InputManager.Instance.IsIuputMouse)
        {
            ImageIndexButton btn = null;
            if (mode == SubMenuMode.AddCharacter)
            {
                btn = dioramaCharacterAddBtnGroup.listGroup[0] as ImageIndexButton;
            }
            else if (mode == SubMenuMode.AddStamp)
            {
                btn = dioramaStampAddBtnGroup.listGroup[0] as ImageIndexButton;
            }

            if (btn.isActiveAndEnabled)
                btn.SetFocus();

            Vector3 pos = btn.transform.position;
            pos.y += 1.0f;
            btnCursor.transform.localEulerAngles = Vector3.forward * -90f;
            btnCursor.Show(pos);
        }
    }

    /// <summary>
    /// Returns from add mode after the animation. The mask is hidden and sent back behind the
    /// board, the diorama menu and panel return, the add-character button is updated, and input is
    /// turned back on.
    /// </summary>
    private IEnumerator DioramaAddModeEndRoutine()
    {
        // 移動待ち
        while (isAnimating)
        {
            yield return null;
        }

        // ビューのマスクを非表示
        m_DioramaViewMask.gameObject.SetActive(false);
        m_DioramaViewMask.SetAsFirstSibling();

        EnableSubMenu(true, SubMenuMode.Diorama);

        explanationPanels.EnablePanel(ExplanationPanels.PanelType.Diorama, true, true);

        // ジオラマのキャラ追加ボタン
        btnCharacterAddMode.IsEnable = DioramaCharactersCount < Enum.GetNames(typeof(CharacterDef.Chara)).Length;

        var charaMenuImg = characterBtnGroup.GetComponent<Image>();
        if (charaMenuImg != null)
            charaMenuImg.enabled = true;

        // 追加モード終了
        isDioramaAddMode = false;

        IsEnable = true;
    }

    /// <summary>
    /// キャラコントロールボタンの表示
    /// </summary>
    private IEnumerator SetVisibleCharaControlBtn()
    {
        // 移動待ち
        while (isDioramaAddMode)
        {
            yield return null;
        }

        // キャラコントロールボタンを表示
        if (DioramaCharactersCount > 0)
            charaControlBtnGroup.gameObject.SetActive(true);
    }

    /// <summary>
    /// キャラをジオラマに追加
    /// </summary>
    private DragableCharacter AddCharacter(CharacterDef.Chara charaType)
    {
        // キャラクターを生成（Prefabから）
        string path = CharacterDef.GetCharacterPrefPath(charaType, true);
        var chara = Instantiate(Resources.Load<Character>(path));

        // ジオラマ上にベースオブジェクトを生成
        GameObject go = new GameObject("ShowCharacterBase");
        go.transform.SetParentAndZero(dioramaView);
        RectTransform bRect = go.AddComponent<RectTransform>();

        GameObject layoutObj = new GameObject("CharacterLayout");
        var gRect = layoutObj.AddComponent<RectTransform>();
        gRect.transform.SetParentAndZero(go.transform);
        gRect.localPosition -= chara.SubRoot.localPosition;

        // キャラクターをレイアウトに配置
        chara.transform.SetParentAndZero(gRect);

        // ベースの大きさをキャラに合わせる
        bRect.sizeDelta = chara.GetBaseSize();

        //ボトムインで邪魔なので,chara.localpositionを合わせる
        Vector3 charaParentPos = characterObj.transform.parent.GetComponent<RectTransform>().localPosition + chara.SubRoot.localPosition;
        bRect.localPosition = new Vector3(0, charaParentPos.y, charaParentPos.z);
    
        chara.ToBottomInit().ToNormal();

        // アンロードをいれておく
        Resources.UnloadUnusedAssets();

        // キャラの入手状態
        var master = CharaMaster.IndexOf(charaType);
        var masterCostumeList = ExchangeMaster.FindCostumeList(master.character_id);
        List<int> unlockCostumeList = new List<int>();
        unlockCostumeList.Add(0);
        int costumeIdx = 1;
        foreach (var costume in masterCostumeList)
        {
            var exTrans = ExchangeTransaction.Find(costume.goods_id);
            if (exTrans != null)
            {
                if (exTrans.Value.goodsState == DBTExchange.GoodsState.Get)
                {
                    unlockCostumeList.Add(costumeIdx);
                }
            }
            costumeIdx++;
        }

        // ドラッグコンポーネントを付ける
        var dragObj = go.AddComponent<DragableCharacter>();
        dragObj.SetCharacter(chara, charaType);
        dragObj.SetUnlockCostumes(unlockCostumeList);
        dragObj.EnableDrag = true;
        // Clicking selects the character, dragging is clamped to the board, and costume changes
        // play the cut-in effect.
        dragObj.OnClick = OnClickCharacterInDiorama;
        dragObj.OnCharaDrag = OnDragCharacter;
        dragObj.OnChangeCostume = OnChangeDioramaCharaCostume;

        // 管理リストに追加
        m_DioramaObjects.Add(new DraggableDioramaObject(dragObj, null));
        m_IdxSelectedDioramaObject = m_DioramaObjects.Count - 1;

        ReloadStampAddButtonState();

        return dragObj;
    }

    /// <summary>
    /// Runs after the new diorama character has finished sliding in. AddCharacter made it the
    /// selection, so its controls are attached to it here.
    /// </summary>
    private void OnFinishDioramaCharacterAdd()
    {
        SetCharacterControllButton(SelectedDioramaObject.character);
    }

    /// <summary>
    /// Attaches the character control buttons to the character's RectTransform at a scale-dependent
    /// offset. Costume change is enabled if the character can switch costume, and face change if it
    /// has more than one face. The stamp controls are hidden, so only one control group shows at a
    /// time.
    /// </summary>
    private void SetCharacterControllButton(DragableCharacter chara)
    {
        var rectTransform = chara.GetComponent<RectTransform>();
        var size = rectTransform.rect.size;

        // コントロールボタンの位置調整
        Vector3 offset = CalcControlButtonOffset(rectTransform);

        // コントロールボタンの現在の選択をセットしなおす
        charaControlBtnGroup.SetConstaint(rectTransform, offset);
        charaControlBtnGroup.SetEnableChangeCostume(chara.CanSwitchCostume);
        charaControlBtnGroup.SetEnableChangeFace(chara.FaceCount > 1);

        charaControlBtnGroup.gameObject.SetActive(true);
        stampControlBtnGroup.gameObject.SetActive(false);
    }

    private void SetStampControlButton(DragableStamp stamp)
    {
        var rectTransform = stamp.GetComponent<RectTransform>();
        var size = rectTransform.rect.size;

        // コントロールボタンの位置調整
        Vector3 offset = CalcControlButtonOffset(rectTransform);

        // コントロールボタンの現在の選択をセットしなおす
        stampControlBtnGroup.SetConstaint(rectTransform, offset);
        stampControlBtnGroup.gameObject.SetActive(true);
        charaControlBtnGroup.gameObject.SetActive(false);
    }

    //キャラ操作ボタンのパネルのオフセット
    private float OffsetXBaseCharaControlBtn = -160;   // キャラ操作ボタンオフセットX
    private float OffsetXCoefficientCharaControlBtn = -200;   // キャラ操作ボタンオフセットX  係数
    private float OffsetYCharaControlBtn = -200;   // キャラ操作ボタンオフセットY
    /// <summary>
    /// Offset of the control panel from the object. x = -160 - 200 × scale.x and y = (-200 + height
    /// / 2) × scale.y. For example, scale 1 and height 800 give (-360, 200), and scale 2 gives
    /// (-560, 400).
    /// </summary>
    private Vector3 CalcControlButtonOffset(RectTransform rectTransform)
    {
        // 拡大率による位置
        Vector3 scale = rectTransform.localScale;
        float x = OffsetXBaseCharaControlBtn + OffsetXCoefficientCharaControlBtn * scale.x;
        float y = (OffsetYCharaControlBtn + rectTransform.rect.size.y / 2f) * scale.y;
        return new Vector3(x, y, 0);
    }

    private void OnClickCharacterInDiorama(DragableCharacter chara)
    {
        SelectCharacterInDiorama(chara);
        Res.Play(Res.SE.Decide);
    }

    /// <summary>
    /// Selects a clicked diorama character. It does nothing outside diorama mode, and nothing when
    /// the character is already selected or not in the list. Otherwise the character is brought to
    /// the front and the controls are attached.
    /// </summary>
    private void SelectCharacterInDiorama(DragableCharacter chara)
    {
        if (!isDioramaMode)
            return;

        int idxSelect = -1;
        for (int i = 0; i < m_DioramaObjects.Count; i++)
        {
            if (m_DioramaObjects[i].character == chara)
            {
                idxSelect = i;
                break;
            }
        }
        if (idxSelect >= 0 && idxSelect != m_IdxSelectedDioramaObject)
        {
            m_IdxSelectedDioramaObject = idxSelect;
            SelectDioramaCharacter(SelectedDioramaObject.character);
        }
    }

    private void OnClickStampInDiorama(DragableStamp stamp)
    {
        SelectStampInDiorama(stamp);
        Res.Play(Res.SE.Decide);
    }

    /// <summary>
    /// Works the same way as SelectCharacterInDiorama, but matches the stamp reference.
    /// </summary>
    private void SelectStampInDiorama(DragableStamp stamp)
    {
        if (!isDioramaMode)
            return;

        int idxSelect = -1;
        for (int i = 0; i < m_DioramaObjects.Count; i++)
        {
            if (m_DioramaObjects[i].stamp == stamp)
            {
                idxSelect = i;
                break;
            }
        }

        if (idxSelect >= 0 && idxSelect != m_IdxSelectedDioramaObject)
        {
            m_IdxSelectedDioramaObject = idxSelect;
            SelectDioramaStamp(SelectedDioramaObject.stamp);
        }
    }

    private void SelectDioramaCharacter(DragableCharacter chara)
    {
        // 最前面へ
        chara.transform.SetAsLastSibling();

        // コントロールボタンの表示
        SetCharacterControllButton(chara);
    }

    private void SelectDioramaStamp(DragableStamp stamp)
    {
        // 最前面へ
        stamp.transform.SetAsLastSibling();

        // コントロールボタンの表示
        SetStampControlButton(stamp);
    }

    private void OnDragCharacter(RectTransform rect)
    {
        // 位置補正
        rect.localPosition = CalcDioramaPos(rect);
    }

    /// <summary>
    /// Keeps an object's centre inside the board. x is held to ±width / 2 of this view's
    /// RectTransform. y may go beyond the edges by a quarter of the object's scaled height. For
    /// example, a board 1080 high and an object 800 high at scale 1 give y in [-740, 740].
    /// </summary>
    private Vector3 CalcDioramaPos(RectTransform charaRect)
    {
        // Dioramaの大きさ
        float selfWidth = rectTransform.rect.width;
        float selfHeght = rectTransform.rect.height;

        // 拡縮を行ったキャラクターに余白をつける
        float charaMarginY = charaRect.rect.height / 4f * charaRect.localScale.y;
        if (charaMarginY < 0)
        {
            charaMarginY = 0;
        }

        //はみ出さないようにScaleに応じて調整する
        Vector3 pos = charaRect.localPosition;
        pos.x = Mathf.Clamp(pos.x, selfWidth / 2f * -1f, selfWidth / 2f);
        pos.y = Mathf.Clamp(pos.y, selfHeght / 2f * -1f - charaMarginY, selfHeght / 2f + charaMarginY);
        return pos;
    }
    #endregion ジオラマモードのあれこれ

    #region 表示非表示

    /// <summary>
    /// UIをすべて非表示
    /// </summary>
    public void OnClickHideButtons()
    {
        SetVisibleUIs(false);
    }

    /// <summary>
    /// UIを一括表示非表示
    /// </summary>
    /// <param name="enable"></param>
    private void SetVisibleUIs(bool enable)
    {
        // Null entries are skipped. m_BtnHide records the hidden state, which the input handlers
        // check before their normal actions.
        for (int i = 0; i < HideUIs.Length; i++)
        {
            if (HideUIs[i] != null)
            {
                HideUIs[i].SetActive(enable);
            }
        }
        m_BtnHide = !enable;
    }

    /// <summary>
    /// サブメニューの表示非表示
    /// </summary>
    /// <param name="enable"></param>
    private void EnableSubMenu(bool enable, SubMenuMode mode = SubMenuMode.None)
    {
        if (mode == SubMenuMode.AddStamp)
        {
            dioramaCharacterAddBtnGroup.gameObject.SetActive(false);
            dioramaStampAddBtnGroup.gameObject.SetActive(true);
            for (int i = 0; i < dioramaStampAddBtnGroup.listGroup.Count; i++)
            {
                var btn = dioramaStampAddBtnGroup.listGroup[i] as ImageIndexButton;
                btn.IsChecked = false;
                var disableChara = m_DioramaObjects.Find(x => x.IsStamp && (int)x.stamp.StampType == i);
                btn.IsEnable = disableChara == null;
            }

            ReloadStampAddButtonState();
        }
        else if (mode == SubMenuMode.AddCharacter)
        {
            dioramaCharacterAddBtnGroup.gameObject.SetActive(true);
            dioramaStampAddBtnGroup.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Creates a stamp of the button's type on the board and makes it the selection. It then
    /// returns the diorama from add mode to its normal state and attaches the stamp controls.
    /// </summary>
    public void OnClickDioramaStampButton(ZLReactor sender)
    {
        var btn = sender as ImageIndexButton;
        var type = (DragableStamp.Type)btn.ButtonIndex;

        // スタンプを生成
        var stamp = Instantiate(stampBase);
        stamp.EnableDrag = true;
        stamp.transform.SetParent(dioramaView, false);

        stamp.SetStamp(type);
        stamp.onClickStamp = OnClickStampInDiorama;
        // When the stamp is dragged, the selection moves to the first placed stamp of the same
        // StampType. Since each stamp type can only be added once, that is the dragged stamp.
        stamp.onDragStamp = (x) =>
        {
            m_IdxSelectedDioramaObject = -1;
            for (int i = 0; i < m_DioramaObjects.Count; i++)
            {
                if (m_DioramaObjects[i].IsStamp && x.StampType == m_DioramaObjects[i].stamp.StampType)
                {
                    m_IdxSelectedDioramaObject = i;
                    break;
                }
            }
        };

        var rectTransform = stamp.GetComponent<RectTransform>();
        var size = rectTransform.rect.size;
        Vector3 offset = CalcControlButtonOffset(rectTransform);
        stampControlBtnGroup.SetConstaint(rectTransform, offset);

        // 管理リストに追加
        m_DioramaObjects.Add(new DraggableDioramaObject(null, stamp));
        m_IdxSelectedDioramaObject = m_DioramaObjects.Count - 1;
        ReloadStampAddButtonState();

        IsEnable = false;
        isAnimating = true;
        viewAnimator.SetTrigger(AnimTriggerToDioramaNormalMode);
        StartCoroutine(DioramaAddModeEndRoutine());

        SetStampControlButton(stamp);
    }

    #endregion 表示非表示

    #region 背景差し替え

    /// <summary>
    /// Builds the list of usable backgrounds. -1 stands for the default sprite, followed by the
    /// position in the master BG list of every entry whose exchange state is Get. For example, with
    /// positions 0 and 3 obtained the list is [-1, 0, 3].
    /// </summary>
    private void CreateBgIndexList()
    {
        // 解禁されている背景のIndexを探す
        var masterBGList = ExchangeMaster.FindBGList();
        m_UnlockBgIndexList.Clear();
        m_UnlockBgIndexList.Add(-1);    //-1はデフォルト背景
        for (int i = 0; i < masterBGList.Count; i++)
        {
            var bg = masterBGList[i];
            var exTrans = ExchangeTransaction.Find(bg.goods_id);
            if (exTrans != null)
            {
                if (exTrans.Value.goodsState == DBTExchange.GoodsState.Get)
                {
                    m_UnlockBgIndexList.Add(i);
                }
            }
        }
    }

    public void OnClickChangeBGImage()
    {
        if (!btnChangeBG.IsEnable)
            return;
        InitBGImages();
        ChangeBGImage();
    }

    /// <summary>
    /// Advances to the next unlocked background and wraps. In the [-1, 0, 3] example, moving on
    /// from position 2 goes to 0, which is the default sprite. The change is hidden by fading the
    /// overlay to 0.75 alpha over 0.25 s, swapping the sprite, then fading back to 0.
    /// </summary>
    private void ChangeBGImage()
    {
        if (m_UnlockBgIndexList.Count <= 0)
            return;

        // 切り替え処理
        ++m_BGImageIndex;
        if (m_BGImageIndex >= m_UnlockBgIndexList.Count)
        {
            m_BGImageIndex = 0;
        }
        int sprIdx = m_UnlockBgIndexList[m_BGImageIndex];
        var seq = DOTween.Sequence();
        //フェードで隠す
        seq.Append(rendererFadeBG.DOFade(0.75f, 0.25f));

        //デフォルト背景の場合
        if (sprIdx == -1)
        {
            seq.AppendCallback(() => { rendererBG.sprite = m_DefaultBg; });
        }
        else
        {
            // sprIdx indexes m_BGImages, which InitBGImages fills by character index. The callback
            // captures sprIdx, so the sprite is only read when the fade reaches this step.
            seq.AppendCallback(() => { rendererBG.sprite = m_BGImages[sprIdx]; });
        }

        seq.Append(rendererFadeBG.DOFade(0f, 0.25f));

        seq.Play();
    }

    [SerializeField]
    private SpriteRenderer rendererBG = null;       // 背景用SpriteRenderer
    [SerializeField]
    private SpriteRenderer rendererFadeBG = null;   // 背景変換用SpriteRenderer

    /// <summary>
    /// Reloads all 8 stage backgrounds, indexed 0 to 7 by character, each time the BG button is
    /// pressed.
    /// </summary>
    private void InitBGImages()
    {
        m_BGImages.Clear();

        for (int i = 0; i < 8; i++)
        {
            Sprite spr = Resources.Load<Sprite>(Res.GetCharaStageBGPath((CharacterDef.Chara)i));
            m_BGImages.Add(spr);
        }
    }
    #endregion 背景差し替え

    #region Gizmo
    /// <summary>
    /// World positions of the character cursor, one per character index. SetCharaCursor reads them,
    /// and OnDrawGizmos draws each as a red wire sphere in the editor.
    /// </summary>
    [SerializeField]
    private Vector2[] m_CursorPositions = new Vector2[0];

    [SerializeField]
    private float m_GizmoRadius = 0.55f;

    void OnDrawGizmos()
    {
        Gizmos.color = Color.red;
        foreach (var pos in m_CursorPositions)
        {
            Gizmos.DrawWireSphere(pos, m_GizmoRadius);
        }
    }
    #endregion Gizmo

    #region インスペクタで設定
    [SerializeField]
    private Image imgCharacterCursor = null;                //キャラクターのカーソル
    [SerializeField]
    private Image imgCostumeCursor = null;                  //衣装のカーソル
    #endregion インスペクタで設定


    private RectTransform m_DioramaViewMask = null;         //ジオラマ用マスク
    private CanvasScaler refRenderCanvas = null;
    private Animator viewAnimator = null;                   //ビューモードアニメーター

    /// <summary>
    /// Currently selected character. Its int value indexes the character buttons, the cursor
    /// positions and charaVoiceClips.
    /// </summary>
    private CharacterDef.Chara m_SelectedChara;
    private int m_SelectedCostumeIdx = 0;
    private AudioClip[] charaVoiceClips = null;             //キャラの声

    private bool isViewMode = false;                        //ビューモード中
    private bool isDioramaMode = false;                     //ジオラマモード中
    private bool isDioramaAddMode = false;                  //追加モード中
    /// <summary>
    /// Set when an animator transition starts and cleared by OnFinishViewAnimator. Every mode
    /// coroutine waits on it.
    /// </summary>
    private bool isAnimating = false;                       //アニメーション中

    private const float ChangeViewModeTime = 0.3f;          //画面遷移の時間
    private const float FaceBackTime = 1.5f;                //表情が戻るまでの時間
    private const float OffsetCursorX = 1f;                 //カーソルのオフセットX
    private const float OffsetCursorY = 1f;                 //カーソルのオフセットY

    #region 背景演出
    /// <summary>
    /// Position within m_UnlockBgIndexList, not a sprite index. PrepareCharacter compares it with
    /// the selected character's index.
    /// </summary>
    private int m_BGImageIndex = 0;
    private List<int> m_UnlockBgIndexList = new List<int>();

    [SerializeField]
    private ImageButton btnChangeBG = null;                 //背景切り替えボタン

    [SerializeField]
    private Sprite m_DefaultBg = null;                      //デフォルト背景
    #endregion 背景演出

    /// <summary>
    /// True while HideUIs are hidden. The back, menu and X inputs check it before their normal
    /// action.
    /// </summary>
    private bool m_BtnHide = false;

    /// <summary>
    /// Add-menu button with pad focus. It is set by left, right or decide, and cleared in
    /// OnExitFocus when the pointer leaves that button.
    /// </summary>
    private ImageRadioButton m_FocusedBtn = null;       // フォーカスしているボタン

    private const float GamePadMove = 5f;                   //パッドでの移動量
    private const float TriggerRate = 0.1f;                 //トリガーでの拡縮率
    private const float RotateButtonWeight = 15f;           //スタンプの回転角度

    #region ジオラマモード

    /// <summary>
    /// Which add submenu is open. It is set at the start of DioramaAddModeStartRoutine and read by
    /// CheckInputDioramaAddMode.
    /// </summary>
    private SubMenuMode m_AddMode;

    private enum SubMenuMode
    {
        None,
        Diorama,
        AddCharacter,
        AddStamp,
    }

    /// <summary>
    /// Index of the focused button in the open add group, reset to 0 each time add mode opens.
    /// </summary>
    private int m_CharaOrStampAddIndex;

    #endregion ジオラマモード

    #region 追加演出

    [Space(10)]
    [SerializeField]
    private ButtonCursor btnCursor = null;

    #endregion 追加演出

    #region スタンプ
    [Header("スタンプ")]
    [SerializeField]
    private DragableStamp stampBase = null;                 // スタンプ基本データ
    #endregion スタンプ

    [SerializeField]
    private LoadingView loadingView = null;                 //終了イベントに使用

}
