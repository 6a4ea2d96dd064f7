/*
 * Popup showing Steam leaderboard rankings for one stage at a time. OnParameter stores the game
 * mode and character and resets the stage index. OnShowPrepare shows the first page and, when
 * Steam is initialized, calls LoadRank. LoadRank clears the list and runs a coroutine that first
 * downloads global entries, building one row per entry from a hidden template cell, and then
 * fetches the local user's own entry. Left/right input or the buttons change stage and reload;
 * up/down scrolls the list in fixed steps, throttled by an input interval.
 */
using System.Collections;
using System.Collections.Generic;
using Steamworks;
using UnityEngine;
using UnityEngine.UI;
using ZalneLia.Extension.UIComponent;
using ZalneLia.Steamworks;

/// <summary>
/// ランキング表示
/// </summary>
public class RankPopup : BasePopup {
    /// <summary>
    /// Parameters passed through OnParameter. The one-argument constructor leaves charaType at its
    /// enum default.
    /// </summary>
    public class Param {
        public AppDefine.GameMode gameMode;
        public CharacterDef.Chara charaType;

        public Param(AppDefine.GameMode _gameMode) {
            this.gameMode = _gameMode;
        }

        public Param(AppDefine.GameMode _gameMode, CharacterDef.Chara _charaType) {
            this.gameMode = _gameMode;
            this.charaType = _charaType;
        }
    }

    /// <summary>
    /// One leaderboard row. time and stepCount come from the entry's two detail values, and rank
    /// starts as the global rank.
    /// </summary>
    public struct RankElement {
        public CSteamID steamID;
        public int score;
        public int stepCount;
        public int time;
        public int rank;
    }

    /// <summary>
    /// ステージ切り替え時のタイトル文字列
    /// </summary>
    private const string FormatStageTitle = "{0}-{1}";
    /// <summary>
    /// ステージ切り替え時のタイトル文字列(チャレンジモード用)
    /// </summary>
    private const string FormatChallengeTitle = "CHALLENGE:{0}";
    private const int EachCharaStageCount = 6;
    /// <summary>
    /// スクロール時の移動距離
    /// </summary>
    private const float ScrollY = 100;
    private const float PageCount = 8f;

    [Header("Button")]
	[SerializeField]
	ImageButton btnNext = null;
	[SerializeField]
	ImageButton btnPreview = null;

    [Header("Ranking")]
    [SerializeField] private ScrollRect scrollRank = null;
    // ランキング名前表示
    [SerializeField] private Text lblRankingName = null;
    // 名前キャプション
	[SerializeField] private Text lblNameCaption = null;
	// スコアキャプション
    [SerializeField] private Text lblRankScoreCaption = null;
    // 自分のスコア
    [SerializeField] private RankCell rankCellMe = null;
	// スコア基準用
	[SerializeField] private RankCell rankCellBase = null;

	List<RankCell> cells = new List<RankCell> ();
    List<RankElement> ranks = new List<RankElement> ();

    // ランキングの取得
    private AppDefine.GameMode m_GameMode;
    private CharacterDef.Chara m_SelectedChara;
	// 何ステージか
	int m_StageIndex = 0;
    DBMStageCache StageCache
    {
        get
        {
            return DBModel.Instance.dbmStageCache;
        }
    }

    // チャレンジモードのステージ数
    private int ChallengeModeStageCount
    {
        get
        {
            // Recounted from the stage cache on every read.
            return StageCache.GetModeOfStageList(DBMStage.StageKind.ChallengeMode).Count;
        }
    }
    // ステージ番号 UI表示に利用
    int StageNo
    {
        get
        {
            // Converts the zero-based index to the 1-based number shown in titles.
            return this.m_StageIndex + 1;
        }
    }
	// ランキング取得数
	int m_RankCount = 0;
    // 最新のフォーカスされたボタン
    ImageButton m_FocusedBtn = null;
    // 最後に入力検知をした時間
    private float m_PrevInputTime = 0.0f;
    // 入力を受け付ける間隔
    private const float INPUT_INTERVAL_TIME = 0.25f;


	protected override void Initialize()
	{
		base.Initialize();

        // Buttons are bound by method name. The name is read from a delegate, so it always matches
        // the handler method.
        this.btnNext.SetActionMethod(this, new System.Action<ZLReactor>(OnSelectNext).Method.Name);
        this.btnPreview.SetActionMethod(this, new System.Action<ZLReactor>(OnSelectPrevious).Method.Name);

        if (SteamDef.IsDisableSteam)
        {
            rankCellMe.gameObject.SetActive(false);
            return;
        }
    }
    //最大取得数
    const int MaxLoadCount = 100;

    /// <summary>
    /// パラメーター渡し
    /// </summary>
    /// <typeparam name="T"></typeparam>
    /// <param name="param"></param>
    protected override void OnParameter<T>(T param)
    {
        base.OnParameter(param);

        // Arguments that are not a Param are ignored after the base call.
        var p = (param as RankPopup.Param);
        if (p == null)
        {
            return;
        }

        // 初期化一度もしていない場合初期化
        if (!this.isInitialized)
        {
            // Running Initialize here if the base hasn't marked it done makes sure the buttons are
            // bound before the popup is shown.
            this.Initialize();
        }

        // パラメータ設定
        this.m_GameMode = p.gameMode;
        this.m_SelectedChara = p.charaType;

        // Every new parameter set starts viewing from the first stage.
        this.m_StageIndex = 0;
    }

	public override void ChangeLanguage ()
	{
		base.ChangeLanguage ();
		// 名前とスコアキャプション
		this.lblNameCaption.text = Res.ToText (Res.Str.RankingName);
		this.lblRankScoreCaption.text = Res.ToText (Res.Str.RankingScore);
	}

	protected override void OnShowPrepare()
	{
		base.OnShowPrepare();

		// The template row stays hidden; each row LoadRank creates is an activated clone of it.
		this.rankCellBase.gameObject.SetActive(false);

        SetPage(0);

		// Steamが使用できないときはランキングデータを取らない
		if(SteamManager.Initialized == false)
		{
			// Without Steam, only a placeholder own-score row is shown and nothing is downloaded.
			this.rankCellMe.SetScoreAsNull();
			return;
		}

		this.LoadRank();
	}

    /// <summary>
    /// 更新処理
    /// </summary>
    protected override void Update()
    {
        base.Update();

        if (!IsEnable)
        {
            return;
        }
        // Input is read only while the popup is enabled.
        CheckInput();
    }

    /// <summary>
    /// 入力チェック
    /// </summary>
    private void CheckInput()
    {
        // タッチ時カーソル解除
        if (InputManager.Instance.IsIuputMouse && btnCursor.IsActive)
        {
            UnsetButtonCursorFocus();
        }

        // ランキングのスクロール
        if (PadInput.GetTriggerNow(PadInput.TriggerUp) || Input.GetKey(KeyCode.UpArrow) || Input.GetKey(KeyCode.W))
        {
            // Scrolling is ignored while no ranking rows exist.
            if (0 >= m_RankCount)
            {
                return;
            }
            if (!InputIntervalCheck())
            {
                return;
            }
            ScrollUp();
        }
        else if (PadInput.GetTrigger(PadInput.TriggerDown) || Input.GetKey(KeyCode.DownArrow) || Input.GetKey(KeyCode.S))
        {
            if (0 >= m_RankCount)
            {
                return;
            }
            if (!InputIntervalCheck())
            {
                return;
            }
            ScrollDown();
        }
        // ステージ切り替え
        // 前のステージ
        else if (PadInput.GetTriggerNow( PadInput.TriggerLeft) || Input.GetKeyDown(KeyCode.LeftArrow) || Input.GetKeyDown(KeyCode.A))
        {
            // Stage changes are not throttled by the input interval, and each one plays the decide
            // sound.
            OnSelectPrevious(btnPreview);
            Res.Play(Res.SE.Decide);
        }
        // 次のステージ
        else if (PadInput.GetTriggerNow(PadInput.TriggerRight) || Input.GetKeyDown(KeyCode.RightArrow) || Input.GetKeyDown(KeyCode.D))
        {
            OnSelectNext(btnNext);
            Res.Play(Res.SE.Decide);
        }
    }
    // 現在のScrollposition
    private void ScrollUp()
    {
        var rectContent = scrollRank.content.sizeDelta;
        var rectViewport = ((RectTransform)scrollRank.transform).sizeDelta;
        var pos = scrollRank.content.anchoredPosition;
        // anchoredPosition.y of 0 is the top of the list. Lowering it by ScrollY and clamping at 0
        // scrolls up by one step.
        pos.y -= ScrollY;
        if (pos.y <= 0f)
        {
            pos.y = 0f;
        }
        scrollRank.content.anchoredPosition = pos;
    }
    // 現在のScrollposition
    private void ScrollDown()
    {
        var rectViewport = ((RectTransform)scrollRank.transform).sizeDelta;
        var rectContent = scrollRank.content.sizeDelta;
        var pos = scrollRank.content.anchoredPosition;
        pos.y += ScrollY;
        // If the content is shorter than the viewport, nothing scrolls. Otherwise the position is
        // clamped to content height minus viewport height: with content 1000, viewport 600 and pos
        // 350, the step gives 450, which is clamped to 400.
        if (rectContent.y < rectViewport.y)
        {
            return;
        }
        if (pos.y >= rectContent.y - rectViewport.y)
        {
            pos.y = rectContent.y - rectViewport.y;
        }
        scrollRank.content.anchoredPosition = pos;
    }

    /// <summary>
    /// 入力間隔チェック
    /// </summary>
    /// <returns></returns>
    private bool InputIntervalCheck()
    {
        // Time.time only advances the stamp when input is accepted, so a held key passes once
        // every 0.25 seconds.
        if (Time.time - m_PrevInputTime >= INPUT_INTERVAL_TIME)
        {
            m_PrevInputTime = Time.time;
            return true;
        }
        return false;
    }
    /// <summary>
    /// Moves focus to the entered button: the previous button is unfocused, this one is focused,
    /// and the cursor is placed on it offset half the width right and half the height down. The
    /// exit handler is hooked so that leaving hides the cursor.
    /// </summary>
    private void OnEnterFocus(ZLReactor sender)
    {
        var args = sender as ImageIndexButton;
        if (args == null)
        {
            return;
        }

        // 最新のフォーカースされた更新
        if (m_FocusedBtn != args)
        {
            if (m_FocusedBtn != null)
            {
                m_FocusedBtn.SetUnfocus();
            }
        }
        m_FocusedBtn = args;
        m_FocusedBtn.SetFocus();

        if (btnCursor)
        {
            var rect = args.rectTransform.rect;
            var cursorRect = btnCursor.GetCursorRect();
            var vec = new Vector3(rect.width / 2, -rect.height / 2, 0);

            btnCursor.SetButtonPos(args, vec);
            btnCursor.gameObject.SetActive(true);

            args.onExitFocus = OnExitFocus;
        }
    }
    private void OnExitFocus(ZLReactor sender)
    {
        var args = sender as ImageIndexButton;
        if (args == null)
        {
            return;
        }

        if (btnCursor)
        {
            // Nothing changes unless the cursor is attached to a button. The cursor is hidden only
            // when the exiting button is the one it is attached to.
            var targetBtn = btnCursor.ParentBtn as ImageIndexButton;
            if (targetBtn == null)
            {
                return;
            }
            // フォーカスイベントを外す
            args.onExitFocus = null;

            if (args == targetBtn)
            {
                btnCursor.UnsetButton();
                btnCursor.gameObject.SetActive(false);
            }
        }
    }
    /// <summary>
    /// ボタンのカーソルのフォーカスの解除
    /// </summary>
    private void UnsetButtonCursorFocus()
    {
        // Used when mouse input is detected, so the pad cursor and its button focus are dropped.
        ImageIndexButton btn = btnCursor.ParentBtn as ImageIndexButton;
        if (btn == null)
        {
            return;
        }
        OnExitFocus(btn);
        btn.SetUnfocus();
    }

    // ステージページの設定
    private void SetPage(int stageIndex)
    {
        var gameMode = this.m_GameMode;
        if (gameMode == AppDefine.GameMode.StageMode)
        {
            // The index is passed through IndexOperation with 5 here and with the challenge stage
            // count minus 1 below, and the result becomes the current index. For index 2 the title
            // is the character name, a dash and 3.
            stageIndex = ZalneLia.Foundation.Math.ZLMath.IndexOperation(stageIndex, 5);

            m_StageIndex = stageIndex;

            // 表示切り替え
            this.lblRankingName.text = string.Format(FormatStageTitle, m_SelectedChara, this.StageNo);
        }
        else
        {
            stageIndex = ZalneLia.Foundation.Math.ZLMath.IndexOperation(stageIndex, this.ChallengeModeStageCount - 1);

            m_StageIndex = stageIndex;

            // 表示切り替え
            this.lblRankingName.text = string.Format(FormatChallengeTitle, this.StageNo);
        }

        // スクロールを一番最初に持ってくる
        scrollRank.verticalNormalizedPosition = 1.0f;
    }


    // イベント
    // 次を選択
    void OnSelectNext(ZLReactor sender)
    {
        // The index is passed to SetPage without any range check; SetPage decides the final index.
        SetPage(this.m_StageIndex + 1);

        // ランキングの読み込み
        this.LoadRank();
    }

    // 前を選択
    void OnSelectPrevious(ZLReactor sender)
    {
        SetPage(this.m_StageIndex - 1);

        // ランキングの読み込み
        this.LoadRank();
    }

    /// <summary>
    /// Destroys every cloned row, clears both lists and the counters, and shows the user's own row
    /// as a dash placeholder until OnLoadFinishMyRank fills it.
    /// </summary>
    void DeleteList()
    {
        foreach (RankCell cell in cells)
        {
            UnityEngine.Object.Destroy(cell.gameObject);
        }

        this.cells.Clear();
        this.ranks.Clear();
        rejectCount = 0;

        this.rankCellMe.SetScoreAsNull(SteamManager.steamUserID);

        m_RankCount = 0;
    }

    // ランキングを読む
	void LoadRank()
	{
		if(SteamManager.Initialized == false)
		{
			return;
		}

		// リストを消す
		this.DeleteList();
		
		// Only one load coroutine runs at a time, so a previous one is stopped before the new one
		// starts.
		if(this.loadRankRoutine != null)
		{
			this.StopCoroutine(this.loadRankRoutine);
			this.loadRankRoutine = null;
		}

		// The World step makes the new coroutine wait until OnFinishLoadRank switches it to Me.
		this.loadRankStep = LoadRankStep.World;
		this.loadRankRoutine = this.LoadRankRoutine();

		StartCoroutine(this.loadRankRoutine);
	}

	IEnumerator loadRankRoutine;
	enum LoadRankStep
	{
		World,
        Me,
	}
	LoadRankStep loadRankStep;
	int rejectCount;
	System.Collections.IEnumerator LoadRankRoutine()
	{
		SteamLeaderboard steamLB = SteamLeaderboard.Instance;

		// インデックスの取得
		int lbIndex;
        // ステージランキング
        {
            // The leaderboard is chosen from the game mode, the character and the stage index.
            lbIndex = SteamDef.GetLeaderboardIndex(m_GameMode, m_SelectedChara, this.m_StageIndex);
        }

		// 世界
		steamLB.GetLeaderboardByIndex(lbIndex, SteamLeaderboard.LeaderboardGetOpt.Global, 0, MaxLoadCount, OnFinishLoadRank);
		// Polls every frame, so the own-rank request is made only after the global list has been
		// built.
		while(this.loadRankStep == LoadRankStep.World)
		{
			yield return null;
		}

		// 自分
		steamLB.GetUserLeaderboardByIndex(lbIndex, new CSteamID[]{ SteamManager.steamUserID }, 1, OnLoadFinishMyRank);
		// Clearing the field marks the load as finished, so a later LoadRank has nothing to stop.
		this.loadRankRoutine = null;
	}

	// 自分の順位のロードが終わった
	void OnLoadFinishMyRank(LeaderboardScoresDownloaded_t scores)
	{
		// 自分のランキングを見つける
		if(scores.m_cEntryCount <= 0)
		{
			this.rankCellMe.SetScoreAsNull(SteamManager.steamUserID);
			return;
		}

		LeaderboardEntry_t desc = new LeaderboardEntry_t();

		RankElement elem	= new RankElement();
		int[] details		= new int[2];

		// Reads the first entry with two detail ints: time first, then step count.
		SteamUserStats.GetDownloadedLeaderboardEntry(scores.m_hSteamLeaderboardEntries, 0, out desc, details, 2);

		elem.steamID   = desc.m_steamIDUser;
		elem.score     = desc.m_nScore;
		elem.time      = details[0];
		elem.stepCount = details[1];
		// The shown rank is the global rank minus rejectCount, which DeleteList resets to 0.
		elem.rank      = desc.m_nGlobalRank - rejectCount;

		// ランキングを出す
		this.rankCellMe.SetScore(elem);
	}

	// ロードが終わった
	void OnFinishLoadRank(LeaderboardScoresDownloaded_t scores)
	{
        // リストが生成出来たらスコアを作っていく
        // ここの数でランクを作る
		int[] details 			= new int[2];
		LeaderboardEntry_t desc = new LeaderboardEntry_t();
		for (int i = 0; i < scores.m_cEntryCount; i++)
		{
			SteamUserStats.GetDownloadedLeaderboardEntry (scores.m_hSteamLeaderboardEntries, i, out desc, details,2);

			RankElement elem = new RankElement();
			elem.steamID = desc.m_steamIDUser;
			elem.score = desc.m_nScore;
			elem.time = details [0];
			elem.stepCount = details [1];
			elem.rank = desc.m_nGlobalRank;

			ranks.Add(elem);
		}
		
		// ソートする(2017/05/26 縦長のデータになった時、取得順で並ぶのを防いでいる)
		ranks.Sort((RankElement a, RankElement b) => { return a.rank - b.rank; });

		// ランキング画面を表示
		this.m_RankCount = ranks.Count;
        // No more than MaxLoadCount rows are built, even if more entries came back.
        if (this.m_RankCount > MaxLoadCount)
        {
            this.m_RankCount = MaxLoadCount;
        }
        for (int i = 0; i < this.m_RankCount; i++)
		{
			var rankCell = UnityEngine.Object.Instantiate(this.rankCellBase).GetComponent<RankCell>();
            //順位の設定
            var elem = ranks[i];
            // The displayed rank is renumbered from the sorted position, so tied or gapped global
            // ranks show as 1, 2, 3 and so on.
            elem.rank = i + 1;
            ranks[i] = elem;
			rankCell.gameObject.SetActive(true);
			rankCell.SetScore(ranks[i]);
			// Clones share the template's parent, so they appear in the same scroll content.
			rankCell.transform.SetParentAndZero(this.rankCellBase.transform.parent);

			cells.Add(rankCell);
		}

		// The element buffer is emptied once the rows hold their data.
		ranks.Clear();
		// 終了
		this.loadRankStep = LoadRankStep.Me;
	}

    // ポップアップを閉じる
    public void OnClickClose(ZLReactor sender)
    {
        ClosePopup(-1);
    }
}
