/*
 * Drives the stage select screen: character buttons, a grid of stage buttons for the chosen
 * character, the character portrait and voice, and keyboard or pad navigation with a cursor. Awake
 * reads the last choice from GameValues and wires up the buttons. It then waits for master data,
 * the save load and the stage checks before StartUp sets lock states and builds the stage buttons.
 * Input stays off until the voice clips load and OnFinishedLoading turns it on; after that, Update
 * routes at most one input per frame through CheckInput. Picking a stage writes the choice into
 * GameValues and loads the play scene behind the loading view.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using DG.Tweening;
using ZalneLia.Foundation;
using ZalneLia.Foundation.Math;
using ZalneLia.Extension.UIComponent;

public class StageSelectView: BaseView
{
    [Header("Character Info")]
    [SerializeField] private Character characterObj = null;
    [SerializeField] private Image imgCharaName = null;

    [Header("Buttons")]
    [SerializeField] private StageSelectButton btnStageBase = null;
    /// <summary>
    /// One position per character, indexed by the character enum value; the character cursor is
    /// moved there, and the editor gizmos draw these points.
    /// </summary>
    [SerializeField] Vector2[] m_CursorPositions = new Vector2[0];
    [SerializeField] private GridLayoutGroup stageGridGroup = null;
    [SerializeField] private ImageRadioController charaRadioController = null;
    [SerializeField] private ImageButton btnRank = null;
    [SerializeField] private ImageButton btnBack = null;
    [SerializeField] float m_GizmoRadius = 0.55f;

    [Header("Views")]
    [Space(10)]
    [SerializeField] private RankPopup rankPopup;

    [Space(10)]
    [SerializeField] private LoadingView loadingView;

    [Header("Cursors")]
    [Space(10)]
    [SerializeField] private ButtonCursor cursor;

    /// <summary>
    /// Stage buttons cloned for the current character; a button's place in this list equals its
    /// ButtonIndex.
    /// </summary>
    private List<StageSelectButton> btnStageList = new List<StageSelectButton>();
    private CharacterDef.Chara m_SelectedChara = CharacterDef.Chara.Kanon;
    private int m_SelectedCharaID = 0;
    private int m_SelectedStageID = 0;
    private AudioClip[] m_CharaVoiceClips = null;
    //---------------------------------------------------------
    private StageSelectButton m_CurrentFocusBtn = null;
    /// <summary>
    /// Index into btnStageList of the keyboard and pad focus, laid out Cols per row, so 0 to 2 is
    /// the top row and 3 to 5 the bottom row.
    /// </summary>
    private int m_StageIndex = 0;

    [SerializeField]
    private Image imgCharacterCursor;

    /// <summary>
    /// Grid shape used for keyboard and pad moves: 3 columns by 2 rows, six cells.
    /// </summary>
    private const int Cols = 3;
    private const int Rows = 2;
    /// <summary>
    /// Each access reads the cache from the DBModel singleton at that moment.
    /// </summary>
    private DBMCharaCache CharaMaster { get { return SingletonBase<DBModel>.Instance.dbmCharaCache; } }
    private DBTCharaCache CharaTransaction { get { return SingletonBase<DBModel>.Instance.dbtCharaCache; } }
    private DBMStageCache StageMaster { get { return SingletonBase<DBModel>.Instance.dbmStageCache; } }


    //---------------------------------------------------------
    protected override void Awake()
    {
        base.Awake();

        //選択されているキャラと現在のGameModeによって、表示の初期化を行う
        m_SelectedChara = GameValues.Instance.selectedChara;
        // Read before SetupButtonEvent, which indexes the character buttons with m_SelectedChara.
        m_SelectedStageID = GameValues.Instance.selectStageID;

        //ボタンイベントの取得
        SetupButtonEvent();

        characterObj.ToBottomInit();
        SetCharaCursor();

        // StartUp reads master and save data, so it runs only after this coroutine has loaded
        // them.
        StartCoroutine(WaitForLoadMaster(() =>
        {
            StartUp();
        }));
    }

    private IEnumerator WaitForLoadMaster(System.Action onFinish)
    {
        // Order matters: master data first, then the save or fresh data, then the stage check over
        // that data, then a save of the result, and only then the callback.
        yield return SingletonBase<DBModel>.Instance.WaitForMasterLoading();
        //セーブデータからのロードを行う
        if (!SingletonBase<DBModel>.Instance.Load(false))
        {
            //ロード出来なければ初回データを作成
            SingletonBase<AppModel>.Instance.StartupDB();
        }

        SingletonBase<StageModel>.Instance.AllCheckStages();

        //最後にセーブを行う
        SingletonBase<DBModel>.Instance.Save();

        onFinish?.Invoke();
    }

    //-----------------------------------------------------------------------
    //
    private void StartUp()
    {
        SetCharacter();

        // The cursor stays hidden until a stage is focused, and the template button stays
        // inactive; only its clones are shown.
        cursor.gameObject.SetActive(false);
        btnStageBase.gameObject.SetActive(false);

        m_SelectedChara = GameValues.Instance.selectedChara;
        // Sorted by character_id and then indexed by the enum value, so the enum order has to
        // match the sorted master order.
        var charaMaster = CharaMaster.GetAllRecords().OrderBy(ch => ch.character_id).ToList();
        var charaTransaction = CharaTransaction.GetAllRecords().OrderBy(ch => ch.chara_id).ToList();

        var charaData = charaMaster[(int)m_SelectedChara];
        m_SelectedCharaID = charaData.character_id;

        // Stops at whichever runs out first, the master records or the radio buttons; each
        // button's lock state comes from that character's saved record.
        for (int i = 0; i < charaMaster.Count; i++)
        {
            if (i >= charaRadioController.listGroup.Count)
                break;

            var btnChara = (CharacterSelectButton)charaRadioController.listGroup[i];

            var checkCharaData = CharaTransaction.Find(charaMaster[i].character_id);
            btnChara.SetLockState(checkCharaData);
            if(i == (int)m_SelectedChara)
            {
                btnChara.IsChecked = true;
            }

        }

        // Focus goes to the selected character's button once all lock states are set.
        charaRadioController.OnChangeFocus(charaRadioController.listGroup[(int)m_SelectedChara]);

        //
        ChangeFocus((int)m_SelectedChara);

        ReloadStageButtons();

        // Input stays off here; OnFinishedLoading turns it on after the voice clips are loaded.
        IsEnable = false;

        StartCoroutine(LoadVoiceClips());
    }

    //-----------------------------------------------------------------------
    //
    private void ReloadStageButtons()
    {
        // The cursor may be parented to a stage button, so it is detached first; otherwise
        // destroying the buttons would destroy it too.
        UnfocusCursor();

        //再取得/再生成に伴い、以前のフォーカスの類は無効になるので削除しておく
        foreach(var btnObj in btnStageList)
        {
            Destroy(btnObj.gameObject);
        }
        btnStageList.Clear();
        // Focus goes back to the first cell for the new set of buttons.
        m_StageIndex = 0;

        var charaMaster = CharaMaster.GetAllRecords().OrderBy(ch => ch.character_id).ToList();

        var charaData = charaMaster[(int)m_SelectedChara];

        List<DBMStage> stageData = SingletonBase<StageModel>.Instance.GetStagesMasterByChara(charaData.character_id);

        m_SelectedCharaID = charaData.character_id;

        // Each clone gets its position as ButtonIndex. OnClickStage looks the stage up by that
        // index in the character's stage list, so both lists must share the same order.
        for (int i = 0; i < stageData.Count; ++i)
        {
            var buid = Instantiate(btnStageBase);

            // Passing false keeps the clone's local layout values, so the grid group places it.
            buid.transform.SetParent(stageGridGroup.transform, false);
            buid.transform.localScale = Vector3.one;

            buid.ButtonIndex = i;
            buid.SetActionMethod(this, nameof(OnClickStage));

            var stageId = stageData[i].stage_id;
            var transData = SingletonBase<StageModel>.Instance.GetStageData(stageId);
            var masterData = StageMaster.Find(stageId).Value;
            buid.SetContent(masterData, transData);

            buid.gameObject.SetActive(true);
            btnStageList.Add(buid);
        }
    }

    //-----------------------------------------------------------------------
    //
    private void SetupButtonEvent()
    {
        // Each character button's ButtonIndex is its list position, which OnClickCharacter casts
        // straight to the character enum.
        for (int i = 0; i < charaRadioController.listGroup.Count; i++)
        {
            var charaBtn = (CharacterSelectButton)charaRadioController.listGroup[i];
            charaBtn.ButtonIndex = i;
            charaBtn.SetActionMethod(this, nameof(OnClickCharacter));
        }
        charaRadioController.OnChangeFocus(charaRadioController.listGroup[(int)m_SelectedChara]);

        //ランキングボタン
        btnRank.SetActionMethod(this, nameof(OnClickRanking));

        //戻るボタン
        btnBack.SetActionMethod(this, nameof(OnClickBack));

    }

    //-----------------------------------------------------------------------
    //
    public void OnClickCharacter(ZLReactor reactor)
    {
        CharacterSelectButton selectButton = reactor as CharacterSelectButton;
        if (selectButton == null)
        {
            //こなければ終了する
            return;
        }

        // Example: the third button, index 2, selects enum value 2; that same number picks the
        // cursor position, the portrait and the voice clip.
        m_SelectedChara = (CharacterDef.Chara)selectButton.ButtonIndex;

        imgCharacterCursor.transform.position = m_CursorPositions[(int)m_SelectedChara];
        SetCharacter();
        CharacterIn();

        // Rebuilds the stage grid for the new character, which also hides the cursor and resets
        // the focus index.
        ReloadStageButtons();

        charaRadioController.OnChangeFocus(selectButton);

    }

    //---------------------------------------------------------------
    //
    public void OnClickStage(ZLReactor reactor)
    {
        StageSelectButton stageSelectButton = reactor as StageSelectButton;
        if (stageSelectButton == null)
        {
            //こなければ終了する
            return;
        }

        var buttonIndex = stageSelectButton.ButtonIndex;

        // Indexed by the button's position; this list must line up with the stage list
        // ReloadStageButtons built the buttons from.
        DBMStage stageMaster = StageMaster.FindStageListByCharaID(m_SelectedCharaID)[stageSelectButton.ButtonIndex];
        m_SelectedStageID = stageMaster.stage_id;

        var gameValSt = GameValues.Instance;
        // Awake reads selectedChara and selectStageID back from GameValues, so the next visit to
        // this view opens on this choice.
        gameValSt.gameMode = AppDefine.GameMode.StageMode;
        gameValSt.selectedChara = m_SelectedChara;
        gameValSt.selectStageID = m_SelectedStageID;
        gameValSt.selectStageLv = stageMaster.stage_lv;
        gameValSt.isRetry = false;

        LoadSceneGamePlay();

    }

    private void LoadSceneGamePlay()
    {
        // The scene load starts only from the loading view's callback, and input is turned off at
        // once so no second choice gets in meanwhile.
        ShowChildView(loadingView);
        loadingView.Show(() =>
        {
            SceneLoader.LoadScene(AppDefine.Scenes.GamePlay, true);
        });
        IsEnable = false;
    }

    //---------------------------------------------------------------
    // 「戻る」ボタン
    //
    public void OnClickBack(ZLReactor reactor)
    {
        LoadTitleScene();
    }

    private void SelectNextChara()
    {
        m_SelectedChara++;
        // Wraps around the enum range: stepping past Nate returns to Kanon.
        if (m_SelectedChara > CharacterDef.Chara.Nate)
        {
            m_SelectedChara = CharacterDef.Chara.Kanon;
        }

        var selectButton = charaRadioController.listGroup[(int)m_SelectedChara];

        imgCharacterCursor.transform.position = m_CursorPositions[(int)m_SelectedChara];
        SetCharacter();
        CharacterIn();

        ReloadStageButtons();

        charaRadioController.OnChangeFocus(selectButton);

        // Only keyboard or pad users get focus moved to the first stage; mouse users are shown no
        // stage cursor.
        if (!InputManager.Instance.IsIuputMouse)
        {
            m_StageIndex = 0;
            FocusStage();
        }

        Res.Play(Res.SE.Decide);
    }

    private void SelectPrevChara()
    {
        m_SelectedChara--;
        // Wraps the other way: stepping below Kanon goes to Nate.
        if (m_SelectedChara < CharacterDef.Chara.Kanon)
        {
            m_SelectedChara = CharacterDef.Chara.Nate;
        }

        var selectButton = charaRadioController.listGroup[(int)m_SelectedChara];

        imgCharacterCursor.transform.position = m_CursorPositions[(int)m_SelectedChara];
        SetCharacter();
        CharacterIn();

        ReloadStageButtons();

        charaRadioController.OnChangeFocus(selectButton);

        if (!InputManager.Instance.IsIuputMouse)
        {
            m_StageIndex = 0;
            FocusStage();
        }

        Res.Play(Res.SE.Decide);
    }

    //---------------------------------------------------------------
    //フォーカスを変更する
    //
    private void ChangeFocus(int index)
    {
        // Drops the focus of the last decided button, if there is one.
        if(m_CurrentFocusBtn != null)
        {
            m_CurrentFocusBtn.SetUnfocus();
            m_CurrentFocusBtn = null;
        }

        index = ZLMath.IndexOperation(index, btnStageList.Count - 1);
    }

    //---------------------------------------------------------------
    //ランキングボタン
    //
    public void OnClickRanking(ZLReactor sender)
    {
        ShowRankingPopup();
    }

    //---------------------------------------------------------------
    //
    void Update()
    {
        // Input is off while loading, while the ranking popup is open and once a scene change has
        // started.
        if (!IsEnable) { return; }

        //入力系の処理
        CheckInput();
    }

    private int GetRow(int index)
    {
        // Example with Cols 3: index 4 is row 1, column 1.
        return index / Cols;
    }

    private int GetCol(int index)
    {
        return index % Cols;
    }

    private void InputStageRight()
    {
        // Every button is unfocused first, so only the one FocusStage picks stays focused.
        foreach (var btnStage in btnStageList)
        {
            btnStage.SetUnfocus();
        }

        // Right wraps within the row: index 2 goes to 0, and index 5 goes to 3.
        if (GetCol(m_StageIndex) >= (Cols - 1))
        {
            m_StageIndex -= (Cols - 1);
        }
        else
        {
            m_StageIndex++;
        }
        FocusStage();
    }

    private void InputStageLeft()
    {
        foreach (var btnStage in btnStageList)
        {
            btnStage.SetUnfocus();
        }

        // Left wraps within the row: index 0 goes to 2, and index 3 goes to 5.
        if (GetCol(m_StageIndex) <= 0)
        {
            m_StageIndex += (Cols - 1);
        }
        else
        {
            m_StageIndex--;
        }
        FocusStage();
    }

    private void InputStageUp()
    {
        foreach(var btnStage in btnStageList)
        {
            btnStage.SetUnfocus();
        }

        // With two rows, moving up swaps rows: index 1 goes to 4, and index 4 goes back to 1.
        if (GetRow(m_StageIndex)  == 0)
        {
            m_StageIndex += 3;
        }
        else
        {
            m_StageIndex -= 3;
        }
        FocusStage();
    }

    private void InputStageDown()
    {
        foreach (var btnStage in btnStageList)
        {
            btnStage.SetUnfocus();
        }

        // Same row swap as InputStageUp: index 5 goes to 2, and index 2 goes to 5.
        if (GetRow(m_StageIndex) == 1)
        {
            m_StageIndex -= 3;
        }
        else
        {
            m_StageIndex += 3;
        }

        FocusStage();
    }

    //フォーカス処理
    private void FocusStage()
    {
        // A character with fewer stages than the grid has cells can step past the last button;
        // the focus then goes to the last button.
        m_StageIndex = Mathf.Min(m_StageIndex, btnStageList.Count - 1);
        // Needs at least one stage button; with that, the clamp above keeps the index inside the
        // list.
        StageSelectButton focusBtn = btnStageList[m_StageIndex];
        focusBtn.SetFocus();

        Vector3 pos = focusBtn.transform.position;
        // Places the cursor 2 units left of and 0.75 units below the button's position, in world
        // space.
        Vector2 offset = new Vector2(2.0f, 0.75f);
        pos.x -= offset.x;
        pos.y -= offset.y;

        cursor.transform.position = pos;
        // Parenting keeps the world position just set; the scale is then reset so the cursor keeps
        // its own size under the button.
        cursor.transform.SetParent(focusBtn.transform, true);
        cursor.transform.localScale = Vector3.one;
        cursor.gameObject.SetActive(true);

        Res.Play(Res.SE.MouseOver);
    }

    //入力をチェックし、各処理に分岐する
    private void CheckInput()
    {
        // Any mouse use hides the stage cursor, but the keys below are still read in the same
        // frame.
        if (InputManager.Instance.IsIuputMouse)
        {
            if (cursor.IsActive)
            {
                UnfocusCursor();
            }
        }

        // The checks run in this order and each match returns, so at most one action happens per
        // frame, and back wins over all the others.
        if (PadInput.GetTriggerNow(PadInput.TriggerButtonB)
            || Input.GetKeyDown(KeyCode.Escape))// エスケープキー入力検知
        {
            LoadTitleScene();
            Res.Play(Res.SE.Cancel);
            return;
        }

        if (PadInput.GetTriggerNow(PadInput.TriggerButtonX)
            || Input.GetKeyDown(KeyCode.R))
        {
            ShowRankingPopup();
            Res.Play(Res.SE.Decide);
            return;
        }

        if (PadInput.GetTriggerNow(PadInput.TriggerButtonA)
            || Input.GetKeyDown(KeyCode.Return)
            || Input.GetKeyDown(KeyCode.Space)
            )
        {
            // The decided button is the one at the focus index, even when no cursor is showing.
            m_CurrentFocusBtn = btnStageList[m_StageIndex];

            DecideFocusedStage();
            return;
        }

        // Shoulder buttons or E step to the next character; triggers or Q step to the previous
        // one.
        if (PadInput.GetTriggerNow(PadInput.TriggerShiftLeft)
            || PadInput.GetTriggerNow(PadInput.TriggerShiftRight)
            || Input.GetKeyDown(KeyCode.E)
            )
        {
            SelectNextChara();
            return;
        }

        if (PadInput.GetTriggerNow(PadInput.TriggerLeftTrigger)
            || PadInput.GetTriggerNow(PadInput.TriggerRightTrigger)
            || Input.GetKeyDown(KeyCode.Q)
            )
        {
            SelectPrevChara();
            return;
        }

        if (PadInput.GetTriggerNow(PadInput.TriggerLeft)
            || Input.GetKeyDown(KeyCode.LeftArrow)
            || Input.GetKeyDown(KeyCode.A)
            )
        {
            //連続で入力するとおかしくなるので一旦全てのフォーカスを外す
            //フォーカス済みのボタンを押すと、イベントが無効になる対策
            InputStageLeft();
            return;
        }

        if (PadInput.GetTriggerNow(PadInput.TriggerRight)
            || Input.GetKeyDown(KeyCode.RightArrow)
            || Input.GetKeyDown(KeyCode.D)
            )
        {
            //連続で入力するとおかしくなるので一旦全てのフォーカスを外す
            //フォーカス済みのボタンを押すと、イベントが無効になる対策
            InputStageRight();
            return;
        }

        if (PadInput.GetTriggerNow(PadInput.TriggerUp)
            || Input.GetKeyDown(KeyCode.UpArrow)
            || Input.GetKeyDown(KeyCode.W)
            )
        {
            InputStageUp();
            return;
        }

        if (PadInput.GetTriggerNow(PadInput.TriggerDown)
            || Input.GetKeyDown(KeyCode.DownArrow)
            || Input.GetKeyDown(KeyCode.S)
            )
        {
            InputStageDown();
            return;
        }
    }

    //
    private void DecideFocusedStage()
    {
        if(m_CurrentFocusBtn == null)
        {
            return;
        }

        // A disabled stage button is ignored, and no sound plays for it.
        if(!m_CurrentFocusBtn.IsEnable)
        {
            return;
        }

        // Runs the button's event action, then plays the decide sound.
        m_CurrentFocusBtn.CallEventAction();

        Res.Play(Res.SE.Decide);
    }

    //
    private void OnExitFocus(ZLReactor sender)
    {
        StageSelectButton btn = sender as StageSelectButton;
        if(btn == null)
        {
            return;
        }

        if(cursor)
        {
            StageSelectButton parentBtn = cursor.ParentBtn as StageSelectButton;
            if(parentBtn == null)
            {
                return;
            }

            //コールバック設定を解除
            btn.onExitFocus = null;

            if(btn == parentBtn)
            {
                //カーソルがフォーカスを失った場合は、カーソルを消す
                cursor.UnsetButton();
                cursor.gameObject.SetActive(false);
            }
        }
    }

    //カーソル解除
    private void UnfocusCursor()
    {
        // Detaching keeps the cursor alive when the stage buttons it may sit under are destroyed.
        cursor.transform.SetParent(null);
        cursor.gameObject.SetActive(false);
    }

    //
    private IEnumerator LoadVoiceClips()
    {
        // One slot per character enum value, filled in enum order; each voice path is chosen
        // through GetRandomChoiceVoice once per load and reused by CharacterIn.
        m_CharaVoiceClips = new AudioClip[System.Enum.GetNames(typeof(CharacterDef.Chara)).Length];
        for(int i = 0; i < m_CharaVoiceClips.Length; ++i)
        {
            CharacterDef.Chara chara = (CharacterDef.Chara)i;
            ResourceRequest resReq = Resources.LoadAsync<AudioClip>(CharacterDef.GetVoicePath(chara, CharacterDef.GetRandomChoiceVoice()));
            // Loads one clip at a time, waiting for each request to complete before starting the
            // next.
            yield return resReq;
            m_CharaVoiceClips[i] = resReq.asset as AudioClip;
        }

        //読み込めたので、座標を更新しておく
        SetCharaCursor();

        // When a scene loader exists, finishing waits for its fade; otherwise it happens at once.
        if (SceneLoader.IsExist)
        {
            SceneLoader.SetFadeOutFlag(OnFinishedLoading);
        }
        else
        {
            OnFinishedLoading();
        }
    }

    //
    private void OnFinishedLoading()
    {
        IsEnable = true;

        // Leaves the title BGM alone if it is already playing, so it is not restarted.
        if(!SoundManager.Instance.IsPlayingBGMClip(Res.BGM.Title))
        {
            Res.Play(Res.BGM.Title, isLoop: true);
        }

        // Only keyboard or pad users start with a stage focused.
        if (!InputManager.Instance.IsIuputMouse)
        {
            FocusStage();
        }

        SetCharaCursor();
        CharacterIn();
    }

    //
    private void SetCharaCursor()
    {
        imgCharacterCursor.transform.position = m_CursorPositions[(int)m_SelectedChara];
    }

    //----------------------------------------------------------------------
    //
    private void LoadTitleScene()
    {
        IsEnable = false;

        ShowChildView(loadingView);
        loadingView.Show(() =>
        {
            SceneLoader.LoadScene(AppDefine.Scenes.Title, false);
        });
    }

    //ランキングポップアップ
    private void ShowRankingPopup()
    {
        IsEnable = false;
        // Input is off while the popup is open; OnCloseRankPop turns it back on whatever the close
        // action is.
        ShowChildView(rankPopup, new RankPopup.Param(AppDefine.GameMode.StageMode, m_SelectedChara), OnCloseRankPop);    //キャンセルは無いはず
    }
    private void OnCloseRankPop(ZLView view, int act)
    {
        IsEnable = true;
    }

    private void SetCharacter()
    {
        // テキスト画像を変更
        string imgTextResPath = Res.GetStageSelectCharaNameTextPath( m_SelectedChara );
        imgCharaName.sprite = Resources.Load<Sprite>( imgTextResPath );
        imgCharaName.SetNativeSize();

        // キャラクター変更
        Character character = Instantiate( Resources.Load<Character>( CharacterDef.GetCharacterPrefPath( m_SelectedChara, true ) ) );
        character.transform.SetParentAndZero( characterObj.transform.parent );
        character.transform.SetSiblingIndex( characterObj.transform.GetSiblingIndex() );
        character.ToBottomInit();
        Destroy( characterObj.gameObject );
        characterObj = null; // 安全のため
        Resources.UnloadUnusedAssets();
        characterObj = character;
    }

    /// <summary>
    /// キャラクターを出現させる
    /// </summary>
    private void CharacterIn()
    {
        // Plays the entry animation with an empty completion callback, then the selected
        // character's voice from the clips LoadVoiceClips filled by enum value.
        characterObj.ToBottomIn(()=> 
        {
        });
        // ボイスを設定
        soundManager.ActPlayVoice( m_CharaVoiceClips[(int)m_SelectedChara] );
    }    

    public override void ChangeLanguage()
    {
        // do nothing.
    }

    //----------------------------------------------------------------------
    //ギズモ描画
    void OnDrawGizmos()
    {
        // Draws each cursor position in the editor as a red wire sphere of m_GizmoRadius, so the
        // positions can be placed by eye.
        Gizmos.color = Color.red;
        foreach (var pos in m_CursorPositions)
        {
            Gizmos.DrawWireSphere(pos, m_GizmoRadius);
        }
    }
}
