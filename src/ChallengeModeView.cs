/*
 * Challenge-mode stage select screen. Awake waits for master data, makes sure save data is loaded
 * and stages are checked, then builds one button per challenge stage from a hidden template and
 * shows the clear count. Input stays blocked until loading finishes. After that, Update reads pad
 * and keyboard to move a selection index over a grid of Cols columns, moving the cursor and scroll
 * position with it, and can confirm, open the ranking popup or return to the title. Choosing a
 * stage writes stage, level and character into GameValues before the gameplay scene loads.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using ZalneLia.Extension.UIComponent;
using ZalneLia.Foundation;

public class ChallengeModeView : BaseView
{
    [Header("Views")]
    [Space(10)]
    [SerializeField] private RankPopup rankPopup;
    [Space(10)]
    [SerializeField] private LoadingView loadingView;
    [SerializeField] private ScrollRect scrStageList;
    [SerializeField] private GridLayoutGroup stageGridLayoutGroup;
    [SerializeField] private StageSelectButton btnStageBase;
    [SerializeField] private Text txtClearCount;

    [Header("Cursors")]
    [Space(10)]
    [SerializeField] private ButtonCursor cursor;

    /// <summary>
    /// Holds the buttons in master-list order. A list position is m_StageIndex, which the grid
    /// helpers map to a row and column.
    /// </summary>
    private List<StageSelectButton> btnStageList = new List<StageSelectButton>();

    private int m_StageIndex;        // 選択ステージのIndex
    private int m_SelectedStageID;     // スタートの出番号
    private StageSelectButton m_CurrentFocusBtn;

    private const int Cols = 5;
    private const int VisiblePageRows = 3;

    private DBMStageCache StageMaster
    {
        get { return DBModel.Instance.dbmStageCache; }
    }

    private DBTStageCache StageTransaction
    {
        get { return DBModel.Instance.dbtStageCache; }
    }

    protected override void Awake()
    {
        base.Awake();

        // StartUp runs only after the coroutine has finished loading, so buttons and counts are
        // built from loaded data.
        StartCoroutine(WaitForLoadMaster(()=>StartUp()));
    }

    private IEnumerator WaitForLoadMaster(System.Action onFinish)
    {
        // マスターデータロードとリモートマスターロード待機
        yield return DBModel.Instance.WaitForMasterLoading();
        // When Load(false) reports failure, the database is set up through StartupDB before stages
        // are checked and saved.
        if (!DBModel.Instance.Load(false))
        {
            AppModel.Instance.StartupDB();
        }

        StageModel.Instance.AllCheckStages();
        DBModel.Instance.Save();

        onFinish?.Invoke();
    }

    private void StartUp()
    {
        cursor.gameObject.SetActive(false);
        btnStageBase.gameObject.SetActive(false);

        // Counts the stages whose transaction record exists and has playState Clear; a stage
        // without a record counts as not cleared.
        var stageList = StageMaster.GetModeOfStageList(DBMStage.StageKind.ChallengeMode);
        var count = 0;
        foreach (var mStage in stageList)
        {
            var result = StageTransaction.Find(mStage.stage_id);
            if (result.HasValue)
            {
                if (result.Value.playState == DBTStage.PlayState.Clear)
                {
                    count++;
                }
            }
        }

        CreateStageList();
        SetStageClearCount(count, stageList.Count);

        // Input stays off until OnFinishedLoading runs. When a SceneLoader exists, that call is
        // handed to it instead of being made at once.
        IsEnable = false;

        if (SceneLoader.IsExist)
        {
            SceneLoader.SetFadeOutFlag(OnFinishedLoading);
        }
        else
        {
            OnFinishedLoading();
        }
    }

    private void Update()
    {
        if (!IsEnable)
        {
            return;
        }

        CheckInput();
    }

    private void CheckInput()
    {
        // マウス入力中はカーソルを非表示
        if (InputManager.Instance.IsIuputMouse)
        {
            if (cursor.IsActive)
            {
                UnfocusCursor();
            }
        }

        // The branches form an else-if chain, so at most one action is handled per frame, in
        // priority order: back, ranking, confirm, then movement. These checks still run in the
        // same frame after the mouse check above hides the cursor.
        if (PadInput.GetTriggerNow(PadInput.TriggerButtonB) || Input.GetKeyDown(KeyCode.Escape))
        {
            LoadTitleScene();

            Res.Play(Res.SE.Cancel);
        }
        else if (PadInput.GetTriggerNow(PadInput.TriggerButtonX) || Input.GetKeyDown(KeyCode.R))
        {
            ShowRankingPopup();

            Res.Play(Res.SE.Decide);
        }
        else if (PadInput.GetTriggerNow(PadInput.TriggerButtonA) || Input.GetKeyDown(KeyCode.Return) || Input.GetKeyDown(KeyCode.Space))
        {
            // Confirms the button at m_StageIndex, so at least one stage button must exist;
            // DecideFocusedStage then ignores the press if that button is disabled.
            m_CurrentFocusBtn = btnStageList[m_StageIndex];
            DecideFocusedStage();
        }
        else if (PadInput.GetTriggerNow(PadInput.TriggerLeft) || Input.GetKeyDown(KeyCode.LeftArrow) || Input.GetKeyDown(KeyCode.A))
        {
            InputStageLeft();
        }
        else if (PadInput.GetTriggerNow(PadInput.TriggerRight) || Input.GetKeyDown(KeyCode.RightArrow) || Input.GetKeyDown(KeyCode.D))
        {
            InputStageRight();
        }
        else if (PadInput.GetTriggerNow(PadInput.TriggerUp) || Input.GetKeyDown(KeyCode.W) || Input.GetKeyDown(KeyCode.UpArrow))
        {
            InputStageUp();
        }
        else if (PadInput.GetTriggerNow(PadInput.TriggerDown) || Input.GetKeyDown(KeyCode.S) || Input.GetKeyDown(KeyCode.DownArrow))
        {
            InputStageDown();
        }
    }

    private void DecideFocusedStage()
    {
        if (m_CurrentFocusBtn == null || !m_CurrentFocusBtn.IsEnable)
        {
            return;
        }

        m_CurrentFocusBtn.CallEventAction();

        Res.Play(Res.SE.Decide);
    }

    /// <summary>
    /// The layout is row-major with Cols = 5: index 12 is row 2, column 2, and GetIndex(2, 2) gives
    /// 12 back.
    /// </summary>
    private int GetIndex(int col, int row)
    {
        return row * Cols + col;
    }

    private int GetRow(int stageIndex)
    {
        return stageIndex / Cols;
    }

    private int GetCol(int stageIndex)
    {
        return stageIndex % Cols;
    }

    private void InputStageRight()
    {
        foreach (StageSelectButton btn in btnStageList)
        {
            btn.SetUnfocus();
        }

        // Wraps within the same row: index 4 goes to 0, and 9 goes to 5; the last button of a
        // shorter final row goes to that row's first.
        if (GetCol(m_StageIndex) == Cols - 1 || m_StageIndex == btnStageList.Count - 1)
        {
            // 右端なら
            m_StageIndex -= GetCol(m_StageIndex);
        }
        else
        {
            m_StageIndex++;
        }
        FocusStage();

        Res.Play(Res.SE.MouseOver);
    }

    private void InputStageLeft()
    {
        foreach (StageSelectButton btn in btnStageList)
        {
            btn.SetUnfocus();
        }

        // Wraps within the same row: index 5 goes to 9, or to the last button of a shorter final
        // row.
        if (GetCol(m_StageIndex) == 0)
        {
            // 左端なら
            m_StageIndex = Mathf.Min(m_StageIndex + Cols - 1, btnStageList.Count - 1);
        }
        else
        {
            m_StageIndex--;
        }
        FocusStage();

        Res.Play(Res.SE.MouseOver);
    }

    private void InputStageUp()
    {
        foreach (StageSelectButton btn in btnStageList)
        {
            btn.SetUnfocus();
        }

        int row = GetRow(m_StageIndex);
        var col = GetCol(m_StageIndex);
        var lastRow = GetRow(btnStageList.Count - 1);

        if (row == 0)
        {
            // 上端
            m_StageIndex = GetIndex(col, lastRow);
            // With 12 buttons lastRow is 2. From index 3 the wrap target 13 is past the end, so
            // the same column in row 1, index 8, is used instead; from index 1 the target is 11.
            if (m_StageIndex > btnStageList.Count - 1)
            {
                m_StageIndex = GetIndex(col, lastRow - 1);
            }
        }
        else
        {
            m_StageIndex -= Cols;
        }
        FocusStage();

        Res.Play(Res.SE.MouseOver);
    }

    private void InputStageDown()
    {
        foreach (StageSelectButton btn in btnStageList)
        {
            btn.SetUnfocus();
        }

        int row = GetRow(m_StageIndex);
        var col = GetCol(m_StageIndex);
        // With 12 buttons, index 8 has no button at 13 below it, so it wraps to index 3 even
        // though its row 1 is not the last row.
        var lastRow = GetRow(btnStageList.Count - 1);

        // From the last row, or with no button below, moves to the same column in row 0.
        if (row == lastRow || m_StageIndex + Cols > btnStageList.Count - 1)
        {
            // 最下端
            m_StageIndex = GetIndex(col, 0);
        }
        else
        {
            m_StageIndex += Cols;
        }
        FocusStage();

        Res.Play(Res.SE.MouseOver);
    }

    /// <summary>
    /// Uses only two scroll positions: top (1) or bottom (0). This overload does not clear focus on
    /// other buttons, so the input handlers unfocus all of them before calling it.
    /// </summary>
    private void FocusStage()
    {
        int row = GetRow(m_StageIndex) + 1;
        // row counts from 1 here, so index 10 (grid row 2) gives 3 and scrolls to the bottom,
        // while index 7 gives 2 and shows the top.
        if (row >= VisiblePageRows)
        {
            scrStageList.verticalNormalizedPosition = 0;
        }
        else
        {
            scrStageList.verticalNormalizedPosition = 1;
        }
        var currentObj = btnStageList[m_StageIndex];
        currentObj.SetFocus();

        var pos = currentObj.transform.position;
        // Places the cursor 2 units left of and 0.75 units below the button's world position.
        // Reparenting with worldPositionStays true keeps that spot, and the scale is reset to one
        // afterwards.
        var posOffset = new Vector2(2.0f, 0.75f);
        pos.x -= posOffset.x;
        pos.y -= posOffset.y;
        cursor.transform.position = pos;
        cursor.transform.SetParent(currentObj.transform, true);
        cursor.transform.localScale = Vector3.one;
        cursor.gameObject.SetActive(true);
    }

    /// <summary>
    /// Unlike FocusStage(), this overload wraps an out-of-range index: below 0 goes to the last
    /// button and past the end goes to 0. It only sets button focus and leaves the cursor and
    /// scroll position untouched.
    /// </summary>
    private void FocusStage(int stageIndex)
    {
        // 全てのボタンのフォーカスを外す
        foreach (StageSelectButton btn in btnStageList)
        {
            btn.SetUnfocus();
        }
        m_StageIndex = stageIndex;

        // カーソルが上端だった。
        if (stageIndex < 0)
        {
            // 一番下にまきもどってくる
            m_StageIndex = btnStageList.Count - 1;
        }

        // カーソルが下端だった。
        if (stageIndex >= btnStageList.Count)
        {
            // 一番上にまきもどってくる
            m_StageIndex = 0;
        }

        btnStageList[m_StageIndex].SetFocus();
    }

    private void UnfocusCursor()
    {
        cursor.gameObject.SetActive(false);
    }

    /// <summary>
    /// ボタンのフォーカス終了時のイベント
    /// </summary>
    private void OnExitFocus(ZLReactor sender)
    {
        StageSelectButton reactor = sender as StageSelectButton;
        if (reactor == null)
        {
            return;
        }

        // Acts only when the cursor's parent button is a StageSelectButton. In that case the
        // handler is removed from the exiting button, and the cursor is detached and hidden only
        // if that button is its parent.
        if (cursor)
        {
            StageSelectButton parentBtn = cursor.ParentBtn as StageSelectButton;
            if (parentBtn == null)
            {
                return;
            }

            // 登録解除
            reactor.onExitFocus = null;

            if (reactor == parentBtn)
            {
                // 親を解除する
                cursor.UnsetButton();
                cursor.gameObject.SetActive(false);
            }
        }
    }


    private void OnFinishedLoading()
    {
        IsEnable = true;
        if (!SoundManager.Instance.IsPlayingBGMClip(Res.BGM.Title))
        {
            // BGM再生
            Res.Play(Res.BGM.Title, true);
        }
        // With mouse input active, the cursor stays hidden and no stage is focused.
        if (!InputManager.Instance.IsIuputMouse)
        {
            FocusStage();
        }
    }

    private void SetStageClearCount(int clearCount, int stageCount)
    {
        txtClearCount.text = string.Format("{0} / {1}", clearCount, stageCount);
    }

    private void CreateStageList()
    {
        var stageList = StageMaster.GetModeOfStageList(DBMStage.StageKind.ChallengeMode);
        var count = 0;
        foreach (var mStage in stageList)
        {
            var result = StageTransaction.Find(mStage.stage_id);
            var obj = Instantiate(btnStageBase);
            // ButtonIndex holds the stage_id, not the list position; OnClickStage looks the stage
            // up by this value.
            obj.ButtonIndex = mStage.stage_id;
            obj.gameObject.SetActive(true);
            obj.transform.SetParent(scrStageList.content, false);
            obj.transform.localScale = Vector3.one;
            obj.SetChallengeModeContent(mStage, result);
            // Clicks come back through OnClickStage, which is passed to SetActionMethod by name.
            obj.SetActionMethod(this, nameof(OnClickStage));
            btnStageList.Add(obj);
            count++;
        }

        // スクロールバーは上に
        scrStageList.verticalNormalizedPosition = 1.0f;
    }

    private void ShowRankingPopup()
    {
        IsEnable = false;
        // Input stays off while the popup is open; OnCloseRankPop turns it back on.
        ShowChildView(rankPopup, new RankPopup.Param(AppDefine.GameMode.ChallengeMode), OnCloseRankPop);
    }

    public void OnClickRanking(ZLReactor reactor)
    {
        ShowRankingPopup();
    }

    private void OnCloseRankPop(ZLView view, int act)
    {
        IsEnable = true;
    }

    public void OnClickStage(ZLReactor reactor)
    {
        StageSelectButton button = reactor as StageSelectButton;
        if (button == null)
        {
            return;
        }

        m_SelectedStageID = button.ButtonIndex;
        var selectStage = StageMaster.Find(m_SelectedStageID);
        var gv = GameValues.Instance;
        gv.gameMode = AppDefine.GameMode.ChallengeMode;
        var chara = DBModel.Instance.dbmCharaCache.Find(selectStage.Value.character_id);
        // Falls back to a random character when the stage's character_id has no master record.
        // Unity's integer Random.Range excludes the upper bound, giving 0 to 7.
        if (chara.HasValue)
        {
            gv.selectedChara = (CharacterDef.Chara)chara.Value.chara_index;
        }
        else
        {
            gv.selectedChara = (CharacterDef.Chara)Random.Range(0, 8);
        }
        gv.selectStageID = m_SelectedStageID;
        gv.selectStageLv = selectStage.Value.stage_lv;
        gv.isRetry = false;

        LoadGamePlayScene();
    }

    public void OnClickBack(ZLReactor reactor)
    {
        LoadTitleScene();
    }

    private void LoadTitleScene()
    {
        IsEnable = false;
        ShowChildView(loadingView); // OnFinishedShowedは設定しない。（戻ることがないから）

        // The scene load runs as the callback of loadingView.Show.
        loadingView.Show(() => SceneLoader.LoadScene(AppDefine.Scenes.Title));
    }

    private void LoadGamePlayScene()
    {
        ShowChildView(loadingView);
        loadingView.Show(() => SceneLoader.LoadScene(AppDefine.Scenes.GamePlay, true));
        IsEnable = false;
    }
}
