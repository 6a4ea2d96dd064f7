/*
 * Shows the end-of-stage result popup: the caller fills in the time, steps, score and mission
 * data, and the popup then animates that content in and handles navigation to the next scene.
 * Start records where the texts sit, shifts them 10 units right and makes them transparent. It
 * also swaps in the selected character and drops the next-stage button when no following stage
 * exists. When the show animation finishes, staggered DOTween sequences slide each row back into
 * place. SetTime and SetScore must run before that moment, because the animation reads the
 * best-record flags they store. Update then moves a cursor over focusBtns from pad or keyboard
 * input, using m_IdxFocusedBtn, and the click handlers disable input and load a scene.
 */
using UnityEngine;
using DG.Tweening;
using System;
using UnityEngine.UI;
using ZalneLia.Extension.UIComponent;

//-----------------------
/// <summary>
/// ゲーム結果画面クラスです。
/// </summary>
//-----------------------

public class GameResultCharacter : BasePopup
{
    //-----------------------
    /// <summary>
    /// 表示データ
    /// </summary>
    //-----------------------

    public class ResultDispData
    {
        /// <summary>
        /// Shown in the mission text exactly as given, so any formatting must already be applied by
        /// the caller.
        /// </summary>
        public string mission1Count = "";
        public string mission2Count = "";
        /// <summary>
        /// SetMissionData handles only None, which hides the row, and MoveCount, targetBlock and
        /// TimeLimit, which fill the row from these fields.
        /// </summary>
        public DBMStage.MissionKind mission1Kind;
        public DBMStage.MissionKind mission2Kind;
        public Sprite spriteMission1Kind;
        public Sprite spriteMission2Kind;

        public DBMStage dbmStage;

        /// <summary>
        /// Switches the all-missions-complete image on or off.
        /// </summary>
        public bool isMissionAllClear;
        public bool isMission1Clear;
        public bool isMission2Clear;

        /// <summary>
        /// When true, the matching point image gets its "cleared" sprite loaded from Resources.
        /// </summary>
        public bool isRecievedStagePoint;
        public bool isRecievedMissionPoint;

        /// <summary>
        /// The total label shows clearPoint plus missionPoint, computed in SetMissionData rather
        /// than read from totalPoint.
        /// </summary>
        public int clearPoint;
        public int missionPoint;
        public int totalPoint;
    }

    #region SeriaalizeField

    [Header("Record")]
	[SerializeField] Text txtTime;
    [SerializeField] Text txtStep;
    [SerializeField] Text txtScore;

    /// <summary>
    /// A new-record image is shown only when its best-record flag is set; otherwise it stays at
    /// alpha 0.
    /// </summary>
    [SerializeField] Image imgTimeNewRecord;
    [SerializeField] Image imgScoreNewRecord;

    /// <summary>
    /// Starts as a placeholder in the layout that SetCharacter replaces with the selected
    /// character's prefab.
    /// </summary>
    [SerializeField] Character characterObj;

    [Header("Mission")]
    [SerializeField] Image imgMissionComp;

	[SerializeField] Image imgMissionKind1;
	[SerializeField] Image imgMissionCheck1;
	[SerializeField] Text txtMission1;

	[SerializeField] Image imgMissionKind2;
	[SerializeField] Image imgMissionCheck2;
	[SerializeField] Text txtMission2;

    [Header("Point")]
    [SerializeField] Image imgStageClearPoint;
    [SerializeField] Image imgMissionClearPoint;

    [SerializeField] Text txtClearPoint;
    [SerializeField] Text txtMissionPoint;
	[SerializeField] Text txtTotalPoint;

    [Header("UI")]
    [SerializeField]
    private ImageButton[] focusBtns;

    [SerializeField]
    private Transform pnlRecord;
    [SerializeField]
    private Transform pnlMission;
    [SerializeField]
    private Transform pnlPoints;
    
    [SerializeField]
    private LoadingView loadingView;

    #endregion

    /// <summary>
    /// -1 means nothing is focused, so the first cursor move always focuses index 0. An index of -1
    /// also results when a focused button is not found in focusBtns.
    /// </summary>
    private int m_IdxFocusedBtn = -1;

    /// <summary>
    /// Set by SetScore and SetTime, and read only when the show animation finishes.
    /// </summary>
    bool m_IsBestScore;
    bool m_IsBestTime;

    int m_Score;
    float m_Time;
    int m_Step;

    /// <summary>
    /// Resting X positions captured in InitTextPos; each row tweens from base+10 back to these
    /// values.
    /// </summary>
    float recordBaseX;
    float newRecordBaseX;

    float missionBaseX;
    float pointBaseX;

    /// <summary>
    /// The cursor is placed at (width/2 + offsetX, -height/2 + offsetY) relative to the button. For
    /// example, a 400x100 button gives (200-500, -50+50) = (-300, 0).
    /// </summary>
    private float BtnCursorOffsetX = -500.0f;
    private float BtnCursorOffsetY = 50.0f;

    //表示時間
    const float DispDulation = 0.2f;
    //次の表示までの待機時間
    const float NextDispWaitTime = 0.2f;

    /// <summary>
    /// クリアテキストパス
    /// </summary>
    public const string StageClearedTxtPath = "Image/GamePlay/GraphicText/txt_pt_stagecleared";

    /// <summary>
    /// ミッションクリアテキストパス
    /// </summary>
    public const string MissionClearedTxtPath = "Image/GamePlay/GraphicText/txt_pt_missioncleared";

    // ゲームオブジェクト開始イベントです。
    protected override void Start()
    {
        base.Start();

        // Must run before the show animation ends, so the base positions exist before
        // ShowTextEffect tweens back to them.
        InitTextPos();

        SetCharacter();

        // 次ステージがない場合次ステージボタン削除
        if ( SingletonBase<DBModel>.Instance.dbmStageCache.Find(GameValues.Instance.selectStageID + 1) == null )
        {
            // Assumes the inspector order is next, retry, stage select. After the rebuild, index 0
            // is retry, so keyboard focus starts on retry when there is no next stage.
            var retry = focusBtns[ 1 ];
            var stageSelect = focusBtns[ 2 ];

            Destroy( focusBtns[ 0 ].gameObject );
            focusBtns = new ImageButton[ 2 ];
            focusBtns[ 0 ] = retry;
            focusBtns[ 1 ] = stageSelect;
        }
    }

    //! タイムを設定
    public void SetTime( float time, bool isBestRecord )
    {
        m_Time = time;

        // The flag is kept for ShowTextEffect; the time text itself is filled in at once and only
        // revealed later.
        txtTime.text = GameDef.TimeToString(time);

        m_IsBestTime = isBestRecord;
    }

    //! ステップを設定
    public void SetStep( int step )
    {
        m_Step = step;

        txtStep.text = step.ToString();
    }

    //! スコアを設定
    public void SetScore( int score, bool isBestRecord )
    {
        m_Score = score;

        // "N0" adds group separators, for example 1234567 as "1,234,567".
        txtScore.text = score.ToString("N0");

        // Disabled here and enabled again in ShowTextEffect only when m_IsBestScore is true.
        imgScoreNewRecord.enabled = false;

        m_IsBestScore = isBestRecord;
    }

    //! 表示アニメーション終了イベント
    //! BasePopup.ShowAnimFinish()のオーバーライド
    protected override void OnShowAnimFinish()
    {
        // Starts the staggered text reveal before the base handler runs. Without mouse input, the
        // first button is then focused silently, because playSE is false.
        ShowTextEffect();

        base.OnShowAnimFinish();

        if( !InputManager.Instance.IsIuputMouse )
        {
            MoveCursorFocus( 0, false );
        }
    }


    //! テキストのposを保存、テキストを非表示に
    void InitTextPos()
    {
        // The time text's X serves as the shared base for all three record rows.
        recordBaseX = txtTime.transform.localPosition.x;

        txtTime.transform.SetLocalX(recordBaseX + 10.0f);
        txtStep.transform.SetLocalX(recordBaseX + 10.0f);
        txtScore.transform.SetLocalX(recordBaseX + 10.0f);

        txtTime.color = new Color(1, 1, 1, 0);
        txtStep.color = new Color(1, 1, 1, 0);
        txtScore.color = new Color(1, 1, 1, 0);

        newRecordBaseX = imgTimeNewRecord.transform.localPosition.x;
        imgTimeNewRecord.transform.SetLocalX(newRecordBaseX + 10.0f);
        imgScoreNewRecord.transform.SetLocalX(newRecordBaseX + 10.0f);

        imgTimeNewRecord.color = new Color(1, 1, 1, 0);
        imgScoreNewRecord.color = new Color(1, 1, 1, 0);

        missionBaseX = txtMission1.transform.localPosition.x;
        pointBaseX = txtClearPoint.transform.localPosition.x;

        txtMission1.transform.SetLocalX(missionBaseX + 10.0f);
        txtMission2.transform.SetLocalX(missionBaseX + 10.0f);

        txtMission1.color = new Color(1, 1, 1, 0);
        txtMission2.color = new Color(1, 1, 1, 0);

        pointBaseX = txtClearPoint.transform.localPosition.x;

        txtClearPoint.transform.SetLocalX(pointBaseX + 10.0f);
        txtMissionPoint.transform.SetLocalX(pointBaseX + 10.0f);
        txtTotalPoint.transform.SetLocalX(pointBaseX + 10.0f);

        txtClearPoint.color = new Color(1, 1, 1, 0);
        txtMissionPoint.color = new Color(1, 1, 1, 0);
        // The total keeps its yellow tint and starts at alpha 0. DOFade changes only alpha, so it
        // ends fully visible in yellow.
        txtTotalPoint.color = new Color(244.0f / 255.0f, 255.0f / 255.0f, 33.0f / 255.0f, 0 );
    }

    //! テキストエフェクト
    void ShowTextEffect()
    {
        // The rows start NextDispWaitTime apart: time 0s, step 0.2s, score 0.4s, mission1 0.6s,
        // mission2 0.8s, clear points 1.0s, mission points 1.2s and total 1.4s. Each lasts 0.2s,
        // so the last finishes at 1.6s. SetLink kills each sequence if its object is destroyed.
        var sqDispTime = DOTween.Sequence()
        .Append(txtTime.DOFade(1.0f, DispDulation))
        .Join(txtTime.transform.DOLocalMoveX(recordBaseX, DispDulation))
        .SetLink(txtTime.gameObject)
        .Play()
        ;

        if (m_IsBestTime)
        {
            // InitTextPos only zeroes alpha, and SetScore disables the score image, so the image
            // is enabled here before it fades in.
            imgTimeNewRecord.enabled = true;

            var sqDispNew = DOTween.Sequence()
            .Append(imgTimeNewRecord.DOFade(1.0f, DispDulation))
            .Join(imgTimeNewRecord.transform.DOLocalMoveX(newRecordBaseX, DispDulation))
            .SetLink(imgTimeNewRecord.gameObject)
            .Play()
            ;
        }

        var sqDispStep = DOTween.Sequence()
        .AppendInterval(NextDispWaitTime)
        .Append(txtStep.DOFade(1.0f, DispDulation))
        .Join(txtStep.transform.DOLocalMoveX(recordBaseX, DispDulation))
        .SetLink(txtStep.gameObject)
        .Play()
        ;

        var sqDispScore = DOTween.Sequence()
        .AppendInterval(NextDispWaitTime * 2)
        .Append(txtScore.DOFade(1.0f, DispDulation))
        .Join(txtScore.transform.DOLocalMoveX(recordBaseX, DispDulation))
        .SetLink(txtScore.gameObject)
        .Play()
        ;

        if (m_IsBestScore)
        {
            imgScoreNewRecord.enabled = true;

            // Uses the same delay as the score text, so the badge appears together with the score.
            var sqDisp = DOTween.Sequence()
            .AppendInterval(NextDispWaitTime * 2)
            .Append(imgScoreNewRecord.DOFade(1.0f, DispDulation))
            .Join(imgScoreNewRecord.transform.DOLocalMoveX(newRecordBaseX, DispDulation))
            .SetLink(imgScoreNewRecord.gameObject)
            .Play()
            ;
        }

        // 記録表示
        var sqDispM1 = DOTween.Sequence()
            .AppendInterval(NextDispWaitTime * 3)
            .Append(txtMission1.DOFade(1.0f, DispDulation))
            .Join(txtMission1.transform.DOLocalMoveX(missionBaseX, DispDulation))
            .SetLink(txtMission1.gameObject)
            .Play()
            ;
        var sqDispM2 = DOTween.Sequence()
            .AppendInterval(NextDispWaitTime * 4)
            .Append(txtMission2.DOFade(1.0f, DispDulation))
            .Join(txtMission2.transform.DOLocalMoveX(missionBaseX, DispDulation))
            .SetLink(txtMission2.gameObject)
            .Play()
            ;

        var sqDispP1 = DOTween.Sequence()
            .AppendInterval(NextDispWaitTime * 5)
            .Append(txtClearPoint.DOFade(1.0f, DispDulation))
            .Join(txtClearPoint.transform.DOLocalMoveX(pointBaseX, DispDulation))
            .SetLink(txtClearPoint.gameObject)
            .Play()
            ;
        var sqDispP2 = DOTween.Sequence()
            .AppendInterval(NextDispWaitTime * 6)
            .Append(txtMissionPoint.DOFade(1.0f, DispDulation))
            .Join(txtMissionPoint.transform.DOLocalMoveX(pointBaseX, DispDulation))
            .SetLink(txtMissionPoint.gameObject)
            .Play()
            ;
        var sqDispP3 = DOTween.Sequence()
            .AppendInterval(NextDispWaitTime * 7)
            .Append(txtTotalPoint.DOFade(1.0f, DispDulation))
            .Join(txtTotalPoint.transform.DOLocalMoveX(pointBaseX, DispDulation))
            .SetLink(txtTotalPoint.gameObject)
            .Play()
            ;
    }

    //! 表示データ設定
    public void SetMissionData(ResultDispData data)
    {
        // Challenge mode hides the mission and point panels, moves the record panel to local Y
        // 130, and ignores the mission data entirely.
        if (GameValues.Instance.gameMode == AppDefine.GameMode.ChallengeMode)
        {
            pnlMission.gameObject.SetActive(false);
            pnlPoints.gameObject.SetActive(false);

            pnlRecord.transform.SetLocalY(130);
        }
        else
        {
            switch (data.mission1Kind)
            {
                case DBMStage.MissionKind.None:
                    txtMission1.enabled = false;
                    imgMissionKind1.enabled = false;
                    // Deactivates the check image's parent, so the whole check holder disappears,
                    // not just the mark.
                    imgMissionCheck1.transform.parent.gameObject.SetActive(false);
                    break;
                case DBMStage.MissionKind.MoveCount:
                case DBMStage.MissionKind.targetBlock:
                case DBMStage.MissionKind.TimeLimit:
                    txtMission1.text = data.mission1Count;
                    imgMissionKind1.sprite = data.spriteMission1Kind;
                    // Resizes the image to the sprite's own pixel size, since mission-kind sprites
                    // can differ in size.
                    imgMissionKind1.SetNativeSize();
                    // The check mark shows only for a cleared mission; the row stays visible
                    // either way.
                    imgMissionCheck1.enabled = data.isMission1Clear;
                    break;
            }

            switch (data.mission2Kind)
            {
                case DBMStage.MissionKind.None:
                    imgMissionKind2.enabled = false;
                    txtMission2.enabled = false;
                    imgMissionCheck2.transform.parent.gameObject.SetActive(false);
                    break;
                case DBMStage.MissionKind.MoveCount:
                case DBMStage.MissionKind.targetBlock:
                case DBMStage.MissionKind.TimeLimit:
                    txtMission2.text = data.mission2Count;
                    imgMissionKind2.sprite = data.spriteMission2Kind;
                    imgMissionKind2.SetNativeSize();
                    imgMissionCheck2.enabled = data.isMission2Clear;
                    break;
            }
            // Applies to both non-challenge paths, regardless of how many mission rows are shown.
            imgMissionComp.enabled = data.isMissionAllClear;

            if (data.isRecievedStagePoint)
            {
                // When the flag is false, the image keeps whatever sprite it was given in the
                // scene.
                imgStageClearPoint.sprite = Resources.Load <Sprite>(StageClearedTxtPath);
                imgStageClearPoint.SetNativeSize();
            }

            if (data.isRecievedMissionPoint)
            {
                imgMissionClearPoint.sprite = Resources.Load<Sprite>(MissionClearedTxtPath);
                imgMissionClearPoint.SetNativeSize();
            }

            // "{0:#,0}" groups digits with no decimals, so 1234 shows as "1,234pt" and 0 as "0pt".
            txtClearPoint.text      = string.Format("{0:#,0}pt", data.clearPoint);
            txtMissionPoint.text    = string.Format("{0:#,0}pt", data.missionPoint);
            txtTotalPoint.text      = string.Format("{0:#,0}pt", data.missionPoint + data.clearPoint);

        }


    }

    //! キャラクタを続行するのと同じものに変更
    void SetCharacter()
    {
        // The prefab path depends on the selected character and on whether costumeID is 0.
        var newChar = Instantiate(Resources.Load<Character>(CharacterDef.GetCharacterPrefPath(GameValues.Instance.selectedChara, (GameValues.Instance.costumeID == 0))));
        
        newChar.transform.SetParentAndZero(characterObj.transform.parent);
        // Taking over the placeholder's parent and sibling index keeps its layout slot and drawing
        // order.
        newChar.transform.SetSiblingIndex(characterObj.transform.GetSiblingIndex());
        newChar.ToSmile(0);


        // The placeholder is destroyed only after the new character is in place, and the field
        // then points at the replacement.
        Destroy(characterObj.gameObject);
        characterObj = null;

        characterObj = newChar;
    }

    //! キャラの音声再生
    public void PlayCharaVoice()
    {
        // The integer Range(0, 2) returns 0 or 1, so each clear voice plays about half the time.
        if (UnityEngine.Random.Range(0, 2) % 2 == 0)
        {
            GameValues.PlayCharaVoice(CharacterDef.VoiceType.GameClear1);
        }
        else
        {
            GameValues.PlayCharaVoice(CharacterDef.VoiceType.GameClear2);
        }
    }

    /// <summary>
    /// 勝利のSEの再生
    /// </summary>
    public void PlayWinSE()
    {
        Res.Play(Res.SE.GameWinVoice);
    }

    // 更新イベント
    protected override void Update () {

        base.Update();

        // The click handlers set IsEnable to false, which stops further cursor input once a scene
        // change starts.
        if (IsEnable)
        {
            CheckInput();
        }

    }

    void CheckInput()
    {
        // マウスでの入力があったらフォーカスを消す
        if (InputManager.Instance.IsIuputMouse && btnCursor.IsActive )
        {
            UnsetButtonCursorFocus();
        }

        // The else-if chain allows one action per frame, and confirming takes priority over
        // moving.
        if ( PadInput.GetTriggerNow( PadInput.TriggerButtonA )
             || Input.GetKeyDown( KeyCode.Return )
             || Input.GetKeyDown( KeyCode.Space ) )
        {
            DecideFocusedStage();
        }
        else if( PadInput.GetTriggerNow(PadInput.TriggerUp)
                 || Input.GetKeyDown( KeyCode.UpArrow )
                 || Input.GetKeyDown( KeyCode.W ) )
        {
            MoveCursorFocus( -1 );
        }
        else if (PadInput.GetTriggerNow(PadInput.TriggerDown)
                 || Input.GetKeyDown( KeyCode.DownArrow )
                 || Input.GetKeyDown( KeyCode.S ) )
        {
            MoveCursorFocus( 1 );
        }
    }

    private void MoveCursorFocus( int addindex, bool playSE = true )
    {
        // The first move ignores addindex and the direction, and always focuses the first button.
        if (m_IdxFocusedBtn == -1)
        {
            // 最初はフォーカスが無いので、最初のボタンをフォーカスする
            OnEnterFocus(focusBtns[ 0 ]);

            if (playSE)
            {
                Res.Play( Res.SE.MouseOver );
            }

            return;
        }

        int dir = m_IdxFocusedBtn;

        // Clamped, with no wrap-around. With 3 buttons focused at index 2, +1 clamps to 2, equals
        // the current index, and returns without a sound.
        int idx = Mathf.Clamp(dir + addindex, 0, focusBtns.Length - 1);
        if( dir == idx )
        {
            return;
        }

        ImageButton btn = focusBtns[idx];
        if (btn == null)
        {
            return;
        }

        OnEnterFocus( btn );
        Res.Play( Res.SE.MouseOver );
    }

    /// <summary>
    /// フォーカスしているボタンを押す
    /// </summary>
    private void DecideFocusedStage()
    {
        // The decide sound plays only when the cursor reports that it actually clicked a button.
        if( btnCursor.ClickFocusedButton() )
        {
            Res.Play( Res.SE.Decide );
        }
    }

    private void OnEnterFocus(ZLReactor sender)
    {
        var btn = sender as ImageButton;
        if (btn == null)
        {
            return;
        }

        // The index is read from the current focusBtns, so it stays correct after Start shrinks
        // the array.
        var idx = Array.IndexOf( focusBtns, btn );

        // 現在選択しているボタンを未選択状態に戻す
        if ( 0 <= m_IdxFocusedBtn && m_IdxFocusedBtn != idx )
        {
            focusBtns[ m_IdxFocusedBtn ].SetUnfocus();
        }

        // 選択状態にする
        m_IdxFocusedBtn = idx;
        btn.SetFocus();

        // フォーカスマークを移動させる
        if (btnCursor)
        {
            Rect rect = btn.rectTransform.rect;
            Vector3 pos = new Vector3( rect.width / 2 + BtnCursorOffsetX, ( -rect.height / 2 ) + BtnCursorOffsetY, 0f );
            btnCursor.SetButtonPos(btn, pos);

            btnCursor.gameObject.SetActive( true );

            // Hooks the exit handler only while a cursor exists, so the cursor can be hidden when
            // this button loses focus.
            btn.onExitFocus = OnExitFocus;
        }
        
    }

    private void OnExitFocus(ZLReactor sender)
    {
        var btn = sender as ImageButton;
        if (btn == null)
        {
            return;
        }

        // Handles exit for a button that is no longer the cursor's target: it unfocuses it and
        // unhooks the handler, but leaves the cursor visible on the current button.
        btn.SetUnfocus();

        // バグ対策
        if (btnCursor)
        {
            var curBtn = btnCursor.ParentBtn as ImageButton;

            if (curBtn == null)
            {
                return;
            }

            // 既に別のボタンをフォーカスしている場合は無視する
            // マウス操作でフォーカスしたボタンのハイライトが消えるバグへの対処
            btn.onExitFocus = null;

            // The cursor is hidden only when the exiting button is the one it is attached to.
            if (btn == curBtn)
            {
                btnCursor.UnsetButton();
                btnCursor.gameObject.SetActive(false);
            }
        }
    }

    /// <summary>
    /// 選択マーカーとボタンの選択を解除する
    /// </summary>
    private void UnsetButtonCursorFocus()
    {
        // Does nothing when the cursor has no ImageButton attached, for example after it was
        // already unset.
        var curBtn = btnCursor.ParentBtn as ImageButton;
        if (curBtn == null)
        {
            return;
        }

        // Routes through OnExitFocus so the handler is unhooked and the cursor hidden, then
        // unfocuses the button.
        OnExitFocus( curBtn );
        curBtn.SetUnfocus();
    }

    #region UI操作メソッド

	// 次ステージをクリックした時のイベントです。
	public void OnClickNext( ZLReactor	sender	) { 
        // The next-stage data is resolved inside the loading view's callback, so the lookups
        // happen only after the loading screen is shown.
        IsEnable	= false;

		ShowChildView( loadingView, null );

        loadingView.Show(() =>
        { 
            GameValues.Instance.isRetry = false;

            // Looked up with selectStageID + 1 before the ID is incremented. The .Value accesses
            // rely on Start having removed this button when no such stage exists.
            DBMStage? dbmStage = SingletonBase<DBModel>.Instance.dbmStageCache.Find(GameValues.Instance.selectStageID + 1);
            DBMChara? dbmChara = SingletonBase<DBModel>.Instance.dbmCharaCache.Find(dbmStage.Value.character_id);
            // The next stage's own character becomes the selection, so the following stage can use
            // a different character.
            GameValues.Instance.selectedChara = (CharacterDef.Chara)dbmChara.Value.chara_index;

            GameValues.Instance.selectStageID++;
            GameValues.Instance.selectStageLv = dbmStage.Value.stage_lv;
            GameValues.Instance.ReleaseValues();

            SceneLoader.LoadScene(AppDefine.Scenes.GamePlay, true);
        });
	}

    // リトライをクリックした時のイベントです。
    public void OnClickRetry( ZLReactor	sender	) { 
        IsEnable	= false;
		// Keeps the current stage ID and sets isRetry, then reloads GamePlay directly without the
		// loading view.
		GameValues.Instance.isRetry = true;
        SceneLoader.LoadScene( AppDefine.Scenes.GamePlay, true );
	}


    // ステージ選択に行くをクリックした時のイベントです。
    public void OnClickStageSelect(ZLReactor sender)
    {
        IsEnable = false;

        // Stage mode returns to stage select; every other mode goes to the challenge mode scene.
        if (GameValues.Instance.gameMode == AppDefine.GameMode.StageMode)
        {
            LoadSceleWithEffect(AppDefine.Scenes.StageSelect);
        }else
        {
            LoadSceleWithEffect(AppDefine.Scenes.ChallengeMode);
        }

        // Runs right after the load is started. When a loading view exists, the scene load itself
        // happens later in the view's callback.
        GameValues.Instance.ReleaseValues();
    }

    void LoadSceleWithEffect(AppDefine.Scenes scene)
    {

        // Looks for a sibling object named "LoadingView" under this popup's parent. If there is
        // none, the scene loads at once with no transition.
        if (transform.parent.Find("LoadingView") == null)
        {
            SceneLoader.LoadScene(scene, true);

        }
        else
        {
            // The lookup is repeated here to get the LoadingView component of the object found
            // above.
            var loadView = transform.parent.Find("LoadingView").GetComponent<LoadingView>();

            ShowChildView(loadView, null);

            loadView.Show(() =>
            {

                SceneLoader.LoadScene(scene, true);
            });
        }

    }

    #endregion
}
