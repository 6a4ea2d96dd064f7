/*
 * Runs the gameplay screen: it sets up the background, stage caption and character, hooks
 * EscapeManager's game events into score, move and mission displays, and drives the screen from
 * loading through play to the result. Start wires everything and locks the buttons. A chain of
 * callbacks then runs in order: master data load, mission setup, resource load, optional
 * tutorials, curtain, mission popup and ready cut-in. Only after that chain do the buttons unlock
 * and EscapeManager switch to Playing. During play, Update ticks the game, reads shortcuts,
 * watches for controller changes and rolls for character voices. A clear computes the result from
 * the previous saved record, then saves it and posts achievements and the leaderboard score. The
 * shared state is the stage master, the move, score and mission counters, and the isPause flag.
 */
using DG.Tweening;
using Steamworks;
using UnityEngine;
using UnityEngine.UI;
using ZalneLia.Steamworks;

namespace Escape
{
    /// <summary>
    /// ゲームプレイ画面。
    /// </summary>
    public class GamePlayView : BaseView {

        #region Enums.

        /// <summary>
        /// Values passed to OnFinishViewAnimator: Hide disables the pause button, ToStageSelect
        /// turns view input back on, and None does nothing.
        /// </summary>
        public enum ViewAnimatorEvent {
            None,
            Hide,            // 消灯.
            ToStageSelect,   // ステージセレクトへ.
        };

        private enum ViewStep {
            Start,          // 開始演出中.
            Play,           // プレイ中.
            Clear,          // ゲームクリア.
            GameOver,       // ゲームオーバー.
        }

        #endregion Enums.

        #region Serialize Fields.

        [Header("UI")]
        /// <summary>ポーズボタン.</summary>
        [SerializeField]
        private ImageButton btnPause;
        /// <summary>リトライボタン.</summary>
        [SerializeField]
        private ImageButton btnRetry;
        /// <summary>左移動.</summary>
        [SerializeField]
        private ImageButton btnLeftSlide;
        /// <summary>右移動.</summary>
        [SerializeField]
        private ImageButton btnRightSlide;
        /// <summary>ステージ前置テキスト.</summary>
        [SerializeField]
        private Image imgStageCaption;
        /// <summary>キャラクター名画像.</summary>
        [SerializeField]
        private Image imgStageName;
        /// <summary>ステージ番号.</summary>
        [SerializeField]
        private Image imgStageNum;
        /// <summary>ステージ番号(2桁目値).</summary>
        [SerializeField]
        private Image imgStageNum1;
        /// <summary>
        /// Stopwatch that starts when the ready cut-in ends and stops on pause, clear or game over;
        /// its CurrentTime feeds the result, the best time, time-limit missions and the
        /// leaderboard.
        /// </summary>
        [SerializeField]
        private TimeCounter timeCounter;
        /// <summary>
        /// Shows m_MoveCount, which only OnAddEfforts increments.
        /// </summary>
        [SerializeField]
        private Text txtStepCount;
        /// <summary>
        /// Running total formatted with "N0", so 12345 reads "12,345" under a culture that groups
        /// by thousands.
        /// </summary>
        [SerializeField]
        private Text txtScore;
        /// <summary>
        /// Floating "+N" label that the seqAddScore tween moves and fades for each score gain.
        /// </summary>
        [SerializeField]
        private Text txtAddScore;

        [Header("Popup")]
        [SerializeField]
        private MissionDispPopup missionDispPopup;
        [SerializeField]
        private PausePopup pausePopup;
        [SerializeField]
        private GameOverPopup gameOverPopup;
        /// <summary>
        /// Result panel that ShowGameResult fills with a ResultDispData and then opens as a child
        /// view.
        /// </summary>
        [SerializeField]
        private GameResultCharacter resultView;

        // ミッション.
        [Header("Mission")]
        /// <summary>ミッションへの見出し</summary>
        [SerializeField]
        private Image imgMissionCaption;
        /// <summary>ミッション達成時の画像.</summary>
        [SerializeField]
        private Image imgMissionAchieve;
        /// <summary>ミッションアイコン1.</summary>
        [SerializeField]
        private Image imgMissionKind1;
        /// <summary>ミッション表示テキスト1.</summary>
        [SerializeField]
        private Text txtMissionCount1;
        /// <summary>ミッションアイコン2.</summary>
        [SerializeField]
        private Image imgMissionKind2;
        /// <summary>ミッション表示テキスト2.</summary>
        [SerializeField]
        private Text txtMissionCount2;
        /// <summary>ミッション1の進捗.</summary>
        private int m_Mission1Count = 0;
        /// <summary>ミッション2の進捗.</summary>
        private int m_Mission2Count = 0;
        /// <summary>ミッションオールクリア.</summary>
        private bool m_IsMissionAllClear = false;
        
        // キャラクター.
        [Header("Character")]
        /// <summary>キャラクター</summary>
        [SerializeField]
        private Character characterObj;
        /// <summary>
        /// Seconds between voice rolls in CharacterSpeak; each roll waits this long, whether or not
        /// a voice played.
        /// </summary>
        [Space(10.0f)]
        [SerializeField]
        public float speakWaitTime = 30.0f;                // キャラスピーク間隔.
        /// <summary>
        /// Chance of a voice per roll: Random.Range(0, 100) yields 0–99 and a voice plays when the
        /// value is at or below this, so 60 passes on 61 of 100 outcomes.
        /// </summary>
        [SerializeField]
        public int speakPercentage = 60;                   // キャラスピーク確率 %.
        /// <summary>
        /// Offset added to VoiceType.Tweet1 for the next voice; it cycles 0 to voiceCount - 1.
        /// </summary>
        private int lastVoice = 0;                         // 前再生させたボイス.
        /// <summary>
        /// Set to 4 in Start, so voices cycle through Tweet1 and the three types that follow it.
        /// </summary>
        private int voiceCount;                            // ボイスの数.
        /// <summary>
        /// Absolute Time.time before which no roll happens; starting at 0 lets the first Update
        /// roll at once.
        /// </summary>
        private float speakTimer = 0.0f;                   // タイマー.
        /// <summary>
        /// Exclusive upper bound passed to Random.Range for the voice roll.
        /// </summary>
        private const int SpeakPercentageMax = 100;        // 100%(キャラがしゃべる処理に必要)

        // 背景.
        [Header("BG")]
        /// <summary>背景</summary>
        [SerializeField]
        private SpriteRenderer bg;
        /// <summary>ステージ情報)</summary>
        private DBMStage? m_dbmStageMasta;
        /// <summary>手数カウント</summary>
        private int m_MoveCount = 0;
        /// <summary>スコアカウント</summary>
        private int m_ScoreCount = 0;
        // Serialize終了.
        /// <summary>ポーズの状態(ポーズ中はTrue)</summary>
        private bool isPause;
        /// <summary>前回の操作状態(pad)</summary>
        private string[] cacheJoystickNames;
        /// <summary>
        /// Drives the init, curtain-opening and UI-hiding states; FinishOpenCurtain,
        /// PlayOpenCurtainSE and OnFinishViewAnimator are public so its events can reach them.
        /// </summary>
        [SerializeField]
        private Animator viewAnimator;
        /// <summary>
        /// Trigger names are hashed once so each SetTrigger call passes an int instead of looking
        /// up a string.
        /// </summary>
        private static int ViewAnimTriggerToHideUI = Animator.StringToHash ("ToHideUI");
        private static int ViewAnimTriggerToOpenCurtain = Animator.StringToHash ("ToOpenCurtain");
        private static int ViewAnimTriggerToInit = Animator.StringToHash("ToInit");
    

        #endregion Serialize Fields.

        #region Field Values.

        /// <summary>
        /// Tween of the floating score label; it is killed before a new one starts, so back-to-back
        /// gains restart the animation rather than run two tweens on the same label.
        /// </summary>
        private Sequence seqAddScore;
        /// <summary>
        /// Local Y where the label rests hidden and returns to after each popup.
        /// </summary>
        private const float m_AddScoreStartPosY = -65.0f;       // スコア表示の開始Y座標.
        /// <summary>
        /// Local Y the label moves to while shown, 15 units below the rest position.
        /// </summary>
        private const float m_AddScoreMoveY = -80.0f;           // スコア表示の開始Y座標.
        /// <summary>
        /// Seconds for each move and fade. Because Join attaches to the interval, the return move
        /// and fade-out start at 0.3 s and end at 0.6 s, while the sequence runs to 0.8 s.
        /// </summary>
        private const float TweenMoveDulation = 0.3f;           // Tweenの動きにかかる時間.
        /// <summary>
        /// Length of the interval appended after the first move, which sets the total sequence
        /// length to 0.3 + 0.5 = 0.8 s.
        /// </summary>
        private const float TweenDispDulation = 0.5f;           // Tweenの動きにかかる時間.

        /// <summary>
        /// Result data built in ShowGameResult and kept after it is handed to resultView.
        /// </summary>
        private GameResultCharacter.ResultDispData m_ResultData;

        #endregion Field Values.

        #region Protected Methods.

        /// <summary>
        /// 初期化処理.
        /// </summary>
        protected override void Start () {
            // CheckInput only ticks the game and accepts shortcuts while this is false.
            isPause = false;
            // Baseline controller list that CheckControllerJoint compares against each frame.
            cacheJoystickNames = Input.GetJoystickNames();

            // 背景設定.
            bg.sprite = Resources.Load<Sprite>(Res.GetCharaStageBGPath(GameValues.Instance.selectedChara));
            // 手数.
            m_MoveCount = 0;
            // Move and score displays start at zero; OnAddEfforts and OnAddScore count up from
            // here.
            txtStepCount.text = 0.ToString();
            m_ScoreCount = 0;
            txtScore.text = 0.ToString();


            
            // ステージ名設定.
            if (GameValues.Instance.gameMode == AppDefine.GameMode.ChallengeMode) {
                // Challenge mode shows a caption graphic in place of the character name, and the
                // name image is hidden.
                imgStageCaption.sprite = Resources.Load <Sprite>("Image/GamePlay/GraphicText/txt_cap_challenge");
                imgStageCaption.SetNativeSize();
                imgStageName.gameObject.SetActive(false);

                // The stage number is built from single-digit sprites. For 12, "1" goes at the
                // caption's right edge and "2" at the right edge of that digit. SetNativeSize must
                // run before each sizeDelta is read, or the offsets use the old sizes.
                int stageLv = GameValues.Instance.selectStageLv;
                if (10 <= stageLv) {
                    // 2桁表示.
                    imgStageNum.sprite = Resources.Load<Sprite>(Res.GetSingleNumSprite(stageLv / 10));
                    imgStageNum.SetNativeSize();
                    imgStageNum.transform.SetLocalX(imgStageCaption.transform.localPosition.x + imgStageCaption.rectTransform.sizeDelta.x);
                    imgStageNum1.sprite = Resources.Load<Sprite>(Res.GetSingleNumSprite(stageLv % 10));
                    imgStageNum1.enabled = true;
                    imgStageNum1.SetNativeSize();
                    imgStageNum1.transform.SetLocalX(imgStageNum.transform.localPosition.x + imgStageNum.rectTransform.sizeDelta.x);

                } else {
                    // Levels below 10 use one digit; imgStageNum1 stays as placed in the scene
                    // because only the two-digit branch enables it.
                    imgStageNum.sprite = Resources.Load <Sprite>(Res.GetSingleNumSprite(GameValues.Instance.selectStageLv));
                    imgStageNum.SetNativeSize();
                    imgStageNum.transform.SetLocalX(imgStageCaption.transform.localPosition.x + imgStageCaption.rectTransform.sizeDelta.x);
                }

            } else {
                // キャラクター・ステージ番号.
                imgStageName.sprite = Resources.Load <Sprite>(Res.GetCharaNamePath(GameValues.Instance.selectedChara));
                // Normal mode shows the character-name image and a number sprite from
                // GetNumSpritePath, a different path from the challenge digits.
                imgStageName.SetNativeSize();
                imgStageNum.sprite = Resources.Load <Sprite>(Res.GetNumSpritePath(GameValues.Instance.selectStageLv));
                imgStageNum.SetNativeSize();
                // The number is placed at the right edge of the resized name image.
                imgStageNum.transform.SetLocalX(imgStageName.transform.localPosition.x + imgStageName.rectTransform.sizeDelta.x);
            }

            // The overlay callback is registered only when Steam started; the Callback object is
            // kept in a field because Steamworks.NET stops delivering to a Callback that is no
            // longer referenced.
            if (SteamManager.Initialized) {
                m_GameOverlayActivated = Steamworks.Callback<GameOverlayActivated_t>.Create(OnGameOverlayActivated);
            }
            // Swaps the placeholder character for the selected prefab before base.Start and before
            // the events are wired.
            SetCharacter();
            base.Start();
            // Wires the game callbacks, locks the buttons and starts the loading coroutine, which
            // continues the startup chain.
            SetupEvent();

            // Runs on every entry; the IsUnlocked check inside makes repeat unlocks a no-op.
            CheckStartUpAchievement();

            // Bounds the lastVoice cycle in CharacterSpeak.
            voiceCount = 4;

            // カーテン+背景+Stepを非表示.
            viewAnimator.SetTrigger(ViewAnimTriggerToInit);
        }

        /// <summary>
        /// ボタン設定.
        /// </summary>
        private void SetupEvent() {
            // ボタンイベント.
            btnPause.SetActionMethod (this, "OnClickPause");
            // The handler is bound by a method-name string, so the public OnClick method names
            // must keep matching these strings.
            btnRetry.SetActionMethod(this, "OnClickRetry");
            // The timer is initialised here but started only in OnFinishReadyAnim.
            timeCounter.Init();
            // Plain assignment, so each hook replaces whatever handler EscapeManager held before,
            // such as one from the previous scene instance after a retry.
            EscapeManager.Instance.onClearGame = this.OnClearGame;
            EscapeManager.Instance.onAddEfforts = this.OnAddEfforts;
            EscapeManager.Instance.onAddScore = this.OnAddScore;
            EscapeManager.Instance.onPerfectBlock = this.OnPerfectEff;
            EscapeManager.Instance.onGameOver = this.OnGameOver;
            // EscapeManager reports world X positions here so the slide buttons can line up with
            // the play field.
            EscapeManager.Instance.onBtnPos = this.SetSlideBtnPos;
            EscapeManager.Instance.onChangeCountMission = this.OnChangeCountMission;
            
            btnLeftSlide.SetActionMethod(this, "OnClickLeftSlide");
            btnRightSlide.SetActionMethod(this, "OnClickRightSlide");
            // ゲームループ開始はマスターロードが終了してから.
            this.ChangeAllBtnLock(true);
            // Everything after this depends on master data, so the rest of the startup continues
            // inside the coroutine.
            StartCoroutine(this.WaitForLoadMaster());
        }

        /// <summary>
        /// ミッションタスクの設定.
        /// </summary>
        private void MissionInit() {
            // 条件1.
            switch (m_dbmStageMasta?.GetMission1Kind) {
            // Count-type missions show progress as "current/target", starting at "0/target", e.g.
            // "0/20" for a target of 20; OnChangeCountMission updates it later.
            case DBMStage.MissionKind.MoveCount:
            case DBMStage.MissionKind.targetBlock:
                txtMissionCount1.text = string.Format("{0}/{1}", 0, m_dbmStageMasta?.mission1_cond_count);
                imgMissionKind1.sprite = Resources.Load<Sprite>(Res.GetMissionIconPath(m_dbmStageMasta.Value.GetMission1Kind, m_dbmStageMasta.Value.GetMission1Color));
                imgMissionKind1.SetNativeSize();
                break;
                
            // Time-limit missions show only the limit formatted by GameDef.TimeToString, with no
            // progress counter.
            case DBMStage.MissionKind.TimeLimit:
                imgMissionKind1.sprite = Resources.Load<Sprite>(Res.GetMissionIconPath(m_dbmStageMasta.Value.GetMission1Kind, m_dbmStageMasta.Value.GetMission1Color));
                imgMissionKind1.SetNativeSize();

                txtMissionCount1.text = GameDef.TimeToString(m_dbmStageMasta?.mission1_cond_count ?? 0);
                break;
            // An unused slot hides both its icon and its text.
            case DBMStage.MissionKind.None:
                imgMissionKind1.enabled = false;
                txtMissionCount1.enabled = false;
                break;
            }
            // 条件2.
            switch (m_dbmStageMasta?.GetMission2Kind) {
                // Slot 2 follows the same rules as slot 1, using the mission2 fields.
                case DBMStage.MissionKind.MoveCount:
                case DBMStage.MissionKind.targetBlock:    
                    txtMissionCount2.text = string.Format("{0}/{1}", 0, m_dbmStageMasta?.mission2_cond_count);
                    imgMissionKind2.sprite = Resources.Load<Sprite>(Res.GetMissionIconPath(m_dbmStageMasta.Value.GetMission2Kind, m_dbmStageMasta.Value.GetMission2Color));
                    imgMissionKind2.SetNativeSize();
                    break;
                    
                case DBMStage.MissionKind.TimeLimit:
                    txtMissionCount2.text = GameDef.TimeToString(m_dbmStageMasta?.mission2_cond_count ?? 0);
                    imgMissionKind2.sprite = Resources.Load<Sprite>(Res.GetMissionIconPath(m_dbmStageMasta.Value.GetMission2Kind, m_dbmStageMasta.Value.GetMission2Color));
                    imgMissionKind2.SetNativeSize();
                    break;
                case DBMStage.MissionKind.None:
                    imgMissionKind2.enabled = false;
                    txtMissionCount2.enabled = false;
                    break;
                }

            // 条件なしならミッションタイトルも非表示
            if (m_dbmStageMasta?.GetMission1Kind == DBMStage.MissionKind.None) {
                if (m_dbmStageMasta?.GetMission2Kind == DBMStage.MissionKind.None) {
                    imgMissionCaption.enabled = false;
                }
            }

            // ステージ情報.
            var stageState = SingletonBase<DBModel>.Instance.dbtStageCache.Find(m_dbmStageMasta.Value.stage_id);
            if (stageState != null) {
                // ミッション達成済み
                if (stageState.Value.missionState == DBTStage.MissionState.Achieved) {
                    // The achieved badge shows when the saved record says the mission was already
                    // met.
                    imgMissionAchieve.enabled = true;
                }
            }
            // チャレンジモードではミッションは達成済みにしない.
            if (GameValues.Instance.gameMode == AppDefine.GameMode.ChallengeMode) {
                // Runs after the record check so that challenge mode always hides the badge, even
                // for an achieved stage.
                imgMissionAchieve.enabled = false;
            }
        }
        /// <summary>
        /// スライド移動用のボタンのポジション変更
        /// </summary>
        /// <param name="leftPosX">左ボタンの座標変更値</param>
        /// <param name="rightPosX">右ボタンの座標変更値</param>
        public void SetSlideBtnPos(float leftPosX, float rightPosX) {
            Canvas rootCanvas = this.transform.root.GetComponent<Canvas>();

            // Each world X is mapped as (x, 0, 0) to a screen point through the main camera, then
            // back onto the root canvas plane through its child "UICamera", so the buttons sit
            // over the same spot on screen.
            Vector3 worldPos = new Vector3(leftPosX, 0, 0);
            Camera cam = Camera.main;
            // Needs a main camera with a child named "UICamera" and a Canvas on the root; without
            // them this throws.
            Camera uiCam = cam.transform.Find("UICamera").GetComponent<Camera>();
            Vector2 screenPos = RectTransformUtility.WorldToScreenPoint(cam, worldPos);
            Vector3 pos = Vector3.zero;
            RectTransformUtility.ScreenPointToWorldPointInRectangle(rootCanvas.transform as RectTransform, screenPos, uiCam, out pos);

            worldPos = new Vector3(rightPosX, 0, 0);
            screenPos = RectTransformUtility.WorldToScreenPoint(cam, worldPos);
            Vector3 pos2 = Vector3.zero;
            RectTransformUtility.ScreenPointToWorldPointInRectangle(rootCanvas.transform as RectTransform, screenPos, uiCam, out pos2);

            // Only X is applied; the buttons keep their own Y and Z.
            btnLeftSlide.transform.SetPosX(pos.x);
            btnRightSlide.transform.SetPosX(pos2.x);
        }

        #endregion Protected Methods.

        #region Private Methods.

        /// <summary>
        /// ロードが終わるまでゲーム開始を待機.
        /// </summary>
        /// <returns></returns>
        private System.Collections.IEnumerator WaitForLoadMaster() {
            // Waits until the master tables are loaded before reading any stage data.
            yield return SingletonBase<DBModel>.Instance.WaitForMasterLoading();
            // ステージ情報を初期化.
            m_dbmStageMasta = SingletonBase<DBModel>.Instance.dbmStageCache.Find(GameValues.Instance.selectStageID);
            MissionInit();

            // EscapeManager receives the same nullable stage master used by this view.
            EscapeManager.Instance.SetStageMasta(m_dbmStageMasta);
            // OnLoadResourcesFinished continues the startup chain once loading ends.
            GameValues.Instance.LoadResources(OnLoadResourcesFinished);
        }

        /// <summary>
        /// ポーズボタン押下時コールバック.
        /// </summary>
        public void OnClickPause (ZalneLia.Extension.UIComponent.ZLReactor sender) {
            // Ignored when the game is not controllable; keyboard, controller-change and overlay
            // pauses all come through here, so the same gate applies to them.
            if (!EscapeManager.Instance.IsControllable) return;
            // The popup closing, with any action, calls ResumeGame through OnClosePausePopup.
            ShowChildView(pausePopup, OnClosePausePopup);
            PauseGame();
        }
        /// <summary>
        /// リトライボタン押下時コールバック.
        /// </summary>
        public void OnClickRetry (ZalneLia.Extension.UIComponent.ZLReactor sender) {
            if (!EscapeManager.Instance.IsControllable) return;
            // Makes ShowMissionPopup in the reloaded scene skip the mission popup.
            GameValues.Instance.isRetry = true;

            // 操作ロック
            this.ChangeAllBtnLock(true);
            // シーンを再ロード
            SceneLoader.LoadScene(AppDefine.Scenes.GamePlay, true);
        }

        /// <summary>
        /// 左移動ボタン更新
        /// </summary>
        public void OnClickLeftSlide(ZalneLia.Extension.UIComponent.ZLReactor sender) {
            // There is no IsControllable check here; these buttons are disabled by
            // ChangeAllBtnLock until play starts and again on clear or game over.
            EscapeManager.Instance.LeftMoveBlocks();
        }

        /// <summary>
        /// 右移動ボタン更新
        /// </summary>
        public void OnClickRightSlide(ZalneLia.Extension.UIComponent.ZLReactor sender) {
            EscapeManager.Instance.RightMoveBlocks();
        }

        /// <summary>
        /// ポーズボタン・リトライボタンの有効化・無効化
        /// </summary>
        /// <param name="isLock"></param>
        private void ChangeAllBtnLock(bool isLock) {
            // Locks all four buttons, the slide buttons included.
            btnRetry.IsEnable = !isLock;
            btnPause.IsEnable = !isLock;
            btnLeftSlide.IsEnable = !isLock;
            btnRightSlide.IsEnable = !isLock;
        }

        /// <summary>
        /// ブロック行動時コールバック &&
        /// カーソル使用コールバック.
        /// </summary>
        private void OnAddEfforts () {
            // どちらもコールバックなので同じ処理を実行.
            m_MoveCount++;
            // The same count is passed for both slots, so a move-count mission in either slot gets
            // the same value.
            txtStepCount.text = m_MoveCount.ToString();
            // ミッション：手数を達成.
            OnChangeCountMission(DBMStage.MissionKind.MoveCount, m_MoveCount, m_MoveCount);
        }

        /// <summary>
        /// ブロック行動時コールバック.
        /// </summary>
        private void OnAddScore (int count) {
            // The gain is GameDef.ScoreCalculation(count), formatted with thousands separators,
            // e.g. "+1,200"; the same call is repeated below for the total.
            txtAddScore.text = string.Format("+{0:#,0}", GameDef.ScoreCalculation(count));
            // Stops the previous popup mid-flight so the new gain restarts from the rest position.
            if (seqAddScore != null) {
                seqAddScore.Kill();
            }
            // Resets the label so the new tween always starts from the rest Y.
            txtAddScore.transform.SetLocalY(m_AddScoreStartPosY);
            // The label moves to -80 while fading in over 0.3 s, then moves back to -65 while
            // fading out; a linear ease applies across the whole sequence.
            seqAddScore = DOTween.Sequence()
                .Append(txtAddScore.transform.DOLocalMoveY(m_AddScoreMoveY, TweenMoveDulation))
                .Join(txtAddScore.DOFade(1.0f, TweenMoveDulation))
                .AppendInterval(TweenDispDulation)
                .Join(txtAddScore.transform.DOLocalMoveY(m_AddScoreStartPosY, TweenMoveDulation))
                .Join(txtAddScore.DOFade(0.0f, TweenMoveDulation))
                .SetEase(Ease.Linear);

            m_ScoreCount += GameDef.ScoreCalculation(count);
            // The total is redrawn after every gain.
            txtScore.text = m_ScoreCount.ToString("N0");
        }

        /// <summary>
        /// Updates only the slot whose mission kind equals kind. The shown numerator is capped at
        /// the target, but the raw count is stored. Example: target 20 and 23 moves shows "20/20"
        /// while m_Mission1Count stays 23, so ShowGameResult's check of 23 &lt;= 20 fails.
        /// </summary>
        private void OnChangeCountMission(DBMStage.MissionKind kind, int count1, int count2) {
            // 種類1.
            if (kind == m_dbmStageMasta?.GetMission1Kind) {
                switch (m_dbmStageMasta?.GetMission1Kind) {
                    case DBMStage.MissionKind.None:
                    // Time-limit and unused slots have no counter to update.
                    case DBMStage.MissionKind.TimeLimit:
                        // 無効な場合.
                        break;

                    case DBMStage.MissionKind.MoveCount:
                    case DBMStage.MissionKind.targetBlock:
                        // 進捗更新.
                        m_Mission1Count = count1;
                        // If the stage master is null, the lifted comparison is false and the raw
                        // count is shown.
                        int cond1 = (m_dbmStageMasta?.mission1_cond_count < count1) ? m_dbmStageMasta?.mission1_cond_count ?? 0 : count1;
                        txtMissionCount1.text = string.Format("{0}/{1}", cond1, m_dbmStageMasta?.mission1_cond_count);
                        break;
                }
            }
            // 種類2.
            if (kind == m_dbmStageMasta?.GetMission2Kind) {
                switch (m_dbmStageMasta?.GetMission2Kind) {
                    case DBMStage.MissionKind.None:
                    case DBMStage.MissionKind.TimeLimit:
                        // 無効な場合.
                        break;

                    case DBMStage.MissionKind.MoveCount:
                    case DBMStage.MissionKind.targetBlock:
                        // 進捗更新.
                        m_Mission2Count = count2;
                        int cond2 = (m_dbmStageMasta?.mission2_cond_count < count2) ? m_dbmStageMasta?.mission2_cond_count ?? 0 : count2;
                        txtMissionCount2.text = string.Format("{0}/{1}", cond2, m_dbmStageMasta?.mission2_cond_count);
                        break;
                }
            }

        }

        // アセットバンドル読み込み終了
        private void OnLoadResourcesFinished() {
            // With a SceneLoader present, play waits for its fade-out and then runs the tutorial
            // checks. Without one, the scene loads the DB itself and opens the curtain directly,
            // so no tutorials show.
            if (SceneLoader.IsExist) {
                SceneLoader.SetFadeOutFlag(OnShutterOpened);
            } else {
                StartCoroutine (this.WaitForLoadDBModel());
            }
        }

        /// <summary>
        /// Used when the scene runs without SceneLoader.
        /// </summary>
        private System.Collections.IEnumerator WaitForLoadDBModel() {
            // DBModel.
            yield return SingletonBase<DBModel>.Instance.WaitForMasterLoading ();
            // If Load(false) fails, StartupDB is called to build the data, and the stage unlock
            // check and save follow either way.
            if (!SingletonBase<DBModel>.Instance.Load (false)) {
                SingletonBase<AppModel>.Instance.StartupDB ();
            }
            // 解放できるステージの解放.
            SingletonBase<StageModel>.Instance.AllCheckStages ();
            // 変更を保存.
            SingletonBase<DBModel>.Instance.Save ();
            // This path skips tutorials and goes straight to the curtain.
            OpenCurtain();
        }

        /// <summary>
        /// The first tutorial shows only if it has not been seen and the previous scene was stage
        /// select or challenge mode; otherwise the block tutorial checks run.
        /// </summary>
        private void OnShutterOpened() {
            // 初回起動時、チュートリアルを見せる.
            var player = SingletonBase<DBModel>.Instance.dbtPlayerCache.GetFirst().Value;
            if (!player.isSeenTutorial && (SceneLoader.Instance.PrevScene == AppDefine.Scenes.StageSelect || SceneLoader.Instance.PrevScene == AppDefine.Scenes.ChallengeMode)) {
                // A fresh popup is created from the prefab each time it is shown.
                var tutorial = GameObject.Instantiate(Resources.Load <TutorialPopup>("Prefabs/Popup/TutorialPopup"));
                tutorial.transform.SetParentAndZero(this.transform);
                tutorial.IsVisible = true;
                ShowChildView(tutorial, OnFinishTutorial);
                tutorial.SetPage(TutorialPopup.PageType.FirstTutorial);
            } else {
                CheckShowBlockTutorial();
            }
        }

        /// <summary>
        /// Records the first tutorial as seen and saves, then chains into the block tutorials.
        /// </summary>
        private void OnFinishTutorial(ZalneLia.Extension.UIComponent.ZLView view, int action) {
            var cache = SingletonBase<DBModel>.Instance.dbtPlayerCache;
            var data = cache.GetFirst().Value;
            data.isSeenTutorial = true;
            cache.Upsert(data);
            SingletonBase<DBModel>.Instance.Save();
            // Keeps view input off; OnFinishReadyAnim turns it back on when play starts.
            this.IsEnable = false;
            CheckShowBlockTutorial();
        }

        /// <summary>
        /// Shows at most one block tutorial per call, checking in a fixed order: black, wall,
        /// spike, key, box, piston. Each flag is set and upserted before its popup, and
        /// OnFinishBlockTutorial saves and calls back here. Example: a stage with unseen wall and
        /// key blocks shows wall, then key, and the third call opens the curtain.
        /// </summary>
        private void CheckShowBlockTutorial() {
            var player = SingletonBase<DBModel>.Instance.dbtPlayerCache.GetFirst().Value;
            var cache = SingletonBase<DBModel>.Instance.dbtPlayerCache;

            // Once every block tutorial has been seen, the per-block checks are skipped entirely.
            if (player.IsAllCheckBlockTutorial()) {
                // 解説を見終わってる.
                OpenCurtain();
                return;
            }

            // ブロックごとに解説をみたかを判定し、その場にあるブロックごとに解説を見せる.
            if (!player.isSeenBlackBlockTutorial && EscapeManager.Instance.IsSetBlackBlock) {
                // 黒ブロック解説.
                player.isSeenBlackBlockTutorial = true;
                cache.Upsert(player);
                ShowBlockTutorial(TutorialPopup.PageType.BlackBlock);
                return;
            }

            if (!player.isSeenWallBlockTutorial && EscapeManager.Instance.IsSetWallBlock) {
                // 壁ブロック解説.
                player.isSeenWallBlockTutorial = true;
                cache.Upsert(player);
                ShowBlockTutorial(TutorialPopup.PageType.WallBlock);
                return;
            }

            if (!player.isSeenSpikeBlockTutorial && EscapeManager.Instance.IsSetSpikeBlock) {
                // トゲブロック解説.
                player.isSeenSpikeBlockTutorial = true;
                cache.Upsert(player);
                ShowBlockTutorial(TutorialPopup.PageType.SpikeBlock);
                return;
            }

            if (!player.isSeenKeyBlockTutorial && EscapeManager.Instance.IsSetKeyBlock) {
                // カギブロック解説.
                player.isSeenKeyBlockTutorial = true;
                cache.Upsert(player);
                ShowBlockTutorial(TutorialPopup.PageType.KeyBlock);
                return;
            }

            if (!player.isSeenBoxBlockTutorial && EscapeManager.Instance.IsSetBoxBlock) {
                // 箱ブロック解説.
                player.isSeenBoxBlockTutorial = true;
                cache.Upsert(player);
                ShowBlockTutorial(TutorialPopup.PageType.BoxBlock);
                return;
            }

            if (!player.isSeenPistonBlockTutorial && EscapeManager.Instance.IsSetPistonBlock) {
                // ピストンブロック解説.
                player.isSeenPistonBlockTutorial = true;
                cache.Upsert(player);
                ShowBlockTutorial(TutorialPopup.PageType.PistonBlock);
                return;
            }

            OpenCurtain();
        }

        /// <summary>
        /// The page is set after the popup is made visible and before it is shown as a child view;
        /// closing it runs OnFinishBlockTutorial.
        /// </summary>
        private void ShowBlockTutorial(TutorialPopup.PageType page) {
            var tutorial = GameObject.Instantiate(Resources.Load <TutorialPopup>("Prefabs/Popup/TutorialPopup"));
            tutorial.transform.SetParentAndZero(this.transform);
            tutorial.IsVisible = true;
            tutorial.SetPage(page);
            ShowChildView(tutorial, OnFinishBlockTutorial);
        }

        private void OnFinishBlockTutorial(ZalneLia.Extension.UIComponent.ZLView view, int action) {
            // The seen-flag upserted before the popup is written to storage only here, when the
            // popup closes.
            SingletonBase<DBModel>.Instance.Save();
            CheckShowBlockTutorial();
        }

        /// <summary>
        /// The curtain animation takes over from here; the flow resumes in FinishOpenCurtain.
        /// </summary>
        private void OpenCurtain() {
            // カーテンを開く.
            viewAnimator.SetTrigger(ViewAnimTriggerToOpenCurtain);
        }
        // カーテンが開き終わる時に呼ばれる.
        public void FinishOpenCurtain() {
            // The comment above says this runs when the curtain has finished opening; it continues
            // the chain to the mission popup.
            ShowMissionPopup();
        }


        /// <summary>
        /// Goes straight to the ready cut-in when the stage has no saved record, after a retry,
        /// when the mission is already achieved, or when the stage has no missions; otherwise the
        /// popup shows first and StartReady runs when it closes.
        /// </summary>
        public void ShowMissionPopup() {
            // 表示してよいか判定.
            var stageState = SingletonBase<DBModel>.Instance.dbtStageCache.Find(m_dbmStageMasta.Value.stage_id);
            if (stageState == null) {
                StartReady();
            } else if (GameValues.Instance.isRetry) {
                // リトライ.
                StartReady();
            } else if (stageState.Value.missionState == DBTStage.MissionState.Achieved) {
                // ミッション達成.
                StartReady();
            } else if (m_dbmStageMasta.Value.GetMission1Kind == DBMStage.MissionKind.None && m_dbmStageMasta.Value.GetMission2Kind == DBMStage.MissionKind.None) {
                // ステージにもともとミッションが設定されていない.
                StartReady();
            } else {
                // 表示するのはミッションを設定している場合.
                missionDispPopup.SetMissionData(m_dbmStageMasta.Value);
                ShowChildView(missionDispPopup, OnCloseMissionPopup);
            }

        }

        private void OnCloseMissionPopup(ZalneLia.Extension.UIComponent.ZLView view, int action) {
            StartReady();
        }

        /// <summary>
        /// Plays the curtain sound; the view's animation can call it because it is public.
        /// </summary>
        public void PlayOpenCurtainSE() {
            Res.Play(Res.SE.OpenCurtain);
        }

        /// <summary>
        /// Creates the round-start cut-in under this view; OnFinishReadyAnim runs when its
        /// animation ends.
        /// </summary>
        private void StartReady() {
            var effectPrefab = Resources.Load <RoundStartEffect>("Prefabs/GamePlay/CutIn/RoundStartEffect");
            var effect = GameObject.Instantiate<RoundStartEffect>(effectPrefab);
            effect.transform.SetParentAndZero(this.transform);
            effect.StartAnimator(0, OnFinishReadyAnim);
        }

        /// <summary>
        /// This is the only place play begins: BGM, the timer, view input and the buttons all start
        /// here, and EscapeManager moves to Playing.
        /// </summary>
        private void OnFinishReadyAnim() {
            this.PlayGameBGM();
            timeCounter.StartTimer();

            this.IsEnable = true;       // 入力受付.
            ChangeAllBtnLock(false);    // ポーズボタン・リトライボタンの有効化.
            EscapeManager.Instance.InitializeCursor();
            EscapeManager.Instance.ChangeStep(EscapeManager.Step.Playing);
        }

        /// <summary>
        /// パーフェクト演出.
        /// </summary>
        private void OnPerfectEff() {
            // The effect calls OnPerfectAddScore through onAddScore at a moment the effect itself
            // decides.
            var effectPrefab = Resources.Load <BlockPerfectEffect>("Prefabs/GamePlay/CutIn/BlockPerfectEffect");
            var effect = GameObject.Instantiate<BlockPerfectEffect>(effectPrefab);
            effect.onAddScore = OnPerfectAddScore;
            effect.transform.SetParentAndZero(this.transform);
            effect.StartAnimator ();
        }

        /// <summary>
        /// パーフェクト演出でスコアが変化するとき.
        /// </summary>
        public void OnPerfectAddScore() {
            // A fixed 1000 points, not passed through ScoreCalculation; e.g. a total of 2,400
            // becomes 3,400. The same label tween as OnAddScore is used.
            var addScore = 1000;
            txtAddScore.text = string.Format("+{0:#,0}", addScore);
            if (seqAddScore != null) {
                seqAddScore.Kill();
            }
            txtAddScore.transform.SetLocalY(m_AddScoreStartPosY);
            seqAddScore = DOTween.Sequence()
                .Append(txtAddScore.transform.DOLocalMoveY(m_AddScoreMoveY, TweenMoveDulation))
                .Join(txtAddScore.DOFade(1.0f, TweenMoveDulation))
                .AppendInterval(TweenDispDulation)
                .Join(txtAddScore.transform.DOLocalMoveY(m_AddScoreStartPosY, TweenMoveDulation))
                .Join(txtAddScore.DOFade(0.0f, TweenMoveDulation))
                .SetEase(Ease.Linear);

            m_ScoreCount += addScore;
            txtScore.text = m_ScoreCount.ToString("N0");
        }

        /// <summary>
        /// ゲーム中BGM再生.
        /// </summary>
        private void PlayGameBGM() {
            // Picks a looping track at random; the int Random.Range upper bound is exclusive, so
            // indexes are 0–1 here and 0–2 below.
            if (GameValues.Instance.gameMode == AppDefine.GameMode.ChallengeMode) {
                var array = new Res.BGM[2] {Res.BGM.ChallengeGame1, Res.BGM.ChallengeGame2};
                Res.Play(array[Random.Range(0, array.Length)], true);
            } else {
                var array = new Res.BGM[3] {Res.BGM.Game1, Res.BGM.Game2, Res.BGM.Game3};
                Res.Play(array[Random.Range(0, array.Length)], true);
            }
        }
        /// <summary>
        /// ビューのアニメーターイベント.
        /// </summary>
        public void OnFinishViewAnimator(ViewAnimatorEvent ev) {
            // Hide disables only the pause button; ToStageSelect turns view input on.
            switch (ev) {
            case ViewAnimatorEvent.Hide:
                btnPause.IsEnable = false;
                break;
            case ViewAnimatorEvent.ToStageSelect:
                this.IsEnable = true;
                break;
            case ViewAnimatorEvent.None:
                break;
            default:
                break;
            }
        }



        private void PauseGame() {
            // Freezes the character and the timer; isPause stops UpdateGame, shortcuts and voice
            // rolls.
            characterObj.SetPause ();
            timeCounter.StopTimer();

            isPause = true;
            
        }

        /// <summary>
        /// Reverses PauseGame; the timer continues from where it stopped.
        /// </summary>
        private void ResumeGame() {
            characterObj.SetResume ();
            timeCounter.StartTimer();

            isPause = false;
        }

        /// <summary>
        /// Any close action of the pause popup resumes play.
        /// </summary>
        private void OnClosePausePopup(ZalneLia.Extension.UIComponent.ZLView view, int action) {
            ResumeGame();
        }

        // Update is called once per frame
        private void Update () {
            // Order per frame: voice roll, then input (which also ticks the game), then the
            // controller check.
            CharacterSpeak (speakPercentage);

            this.CheckInput();
            this.CheckControllerJoint();
        }

        /// <summary>
        /// Compares only the first controller name. Empty cache: adopt the new list. No controllers
        /// now: ignore and keep the cache. Same count with a different first name: pause and adopt.
        /// More controllers: adopt. Fewer but not zero: if the first name matches, ignore;
        /// otherwise pause and adopt. Example: ["A","B"] to ["B"] pauses, while ["A","B"] to ["A"]
        /// leaves the cache unchanged.
        /// </summary>
        private void CheckControllerJoint() {
            var newJoyNames = Input.GetJoystickNames();
            if (cacheJoystickNames.Length == 0) {
                cacheJoystickNames = newJoyNames;
            } else if (newJoyNames.Length == 0) {
                // コントローラーが取れたとき.
                return;
            } else if (cacheJoystickNames.Length == newJoyNames.Length) {
                // もともと1つしかコントローラーが刺さってない場合.
                if (cacheJoystickNames[0] != newJoyNames[0]) {
                    // OnClickPause may ignore the request when the game is not controllable, but
                    // the cache is updated anyway.
                    this.OnClickPause(btnPause);
                    cacheJoystickNames = newJoyNames;
                }
            } else if (cacheJoystickNames.Length < newJoyNames.Length) {
                // コントローラーが刺さった.
                cacheJoystickNames = newJoyNames;

            } else {
                if (cacheJoystickNames[0] == newJoyNames[0]) {
                    // コントローラーが2つ刺さってる＆コントローラーが外れるけどコールバックなし.
                    return;

                } else {
                    // コントローラーが2つ刺さってる＆ポーズ中に入れ替えて新しくささったコントローラーが反応しない.
                    this.OnClickPause(btnPause);
                    cacheJoystickNames = newJoyNames;
                }
            }
        }

        /// <summary>
        /// The game ticks every frame while not paused, including during cut-ins when it is not
        /// controllable; only the shortcuts below are gated.
        /// </summary>
        private void CheckInput() {
            // 動かしても大丈夫か.
            if (!isPause) EscapeManager.Instance.UpdateGame();

            // 不可なタイミングでは通さない.
            if (!EscapeManager.Instance.IsControllable || isPause) return;

            // Escape or the pad menu button pauses, and X or the pad X button retries; each
            // returns, so only one shortcut acts per frame.
            if (Input.GetKeyDown(KeyCode.Escape) || PadInput.GetTriggerNow(PadInput.TriggerMenu)) {
                Res.Play(Res.SE.Decide);
                OnClickPause(btnPause);
                return;
            }
            if (Input.GetKeyDown(KeyCode.X) || PadInput.GetTriggerNow(PadInput.TriggerButtonX)) {
                Res.Play(Res.SE.Decide);
                OnClickRetry(btnRetry);
                return;
            }
            // Debug keys work only while a DebugManager exists: F7 forces a clear, and F8 switches
            // between 4x speed and 1x (any scale of 1 or less goes to 4).
            if (DebugManager.IsExist()) {
                if (Input.GetKeyDown(KeyCode.F7)) {
                    OnClearGame();
                    return;
                }
                if (Input.GetKeyDown(KeyCode.F8)) {
                    Time.timeScale = Time.timeScale <= 1.0f ? 4.0f : 1.0f;
                    return;
                }
            }
        }

        /// <summary>
        /// キャラクター設定.
        /// </summary>
        private void SetCharacter () {
            // 変更しても処理がかぶったりしないいように既存はDeleteする.
            var prefab = Resources.Load <Character>(CharacterDef.GetCharacterPrefPath (GameValues.Instance.selectedChara, GameValues.Instance.costumeID == 0));
            var newChara = GameObject.Instantiate <Character>(prefab);
            newChara.transform.SetParentAndZero(characterObj.transform.parent);
            newChara.transform.SetSiblingIndex(characterObj.transform.GetSiblingIndex());
            GameObject.Destroy(characterObj.gameObject);

            // characterObj now points at the new instance, so later pause, resume and face calls
            // reach it.
            characterObj = null;
            characterObj = newChara;
        }
        /// <summary>
        /// 起動後、時間経過でキャラクターがしゃべる.
        /// </summary>
        private void CharacterSpeak(int probability) {
            // Rolls at most once per speakWaitTime seconds.
            if (speakTimer > Time.time) {
                return;
            }
            // 音がしていなければチェックしていく.
            int soundCheck = SoundManager.IsPlayingVoice() ? 0 : 1;
            // キャラが話しているかチェック.
            Random.InitState (System.DateTime.Now.Millisecond);
            int ranValue = Random.Range (0, SpeakPercentageMax);
            int rate = 0;
            // 判定.
            if (ranValue > probability) {
                rate = 0;
            } else {
                rate = 1;
            }

            // A voice plays only when no voice is already playing, the roll hit, the game is
            // controllable and not paused.
            if (soundCheck != 0 && rate != 0 && EscapeManager.Instance.IsControllable && !this.isPause) {
                // キャラのボイスを再生.
                CharacterDef.VoiceType voice = CharacterDef.VoiceType.Tweet1;
                // lastVoice cycles 0, 1, 2, 3, 0 with voiceCount 4, so successive voices step
                // through Tweet1 and the next three types in turn.
                voice = voice + lastVoice;
                GameValues.PlayCharaVoice (voice);
                this.characterObj.ChangeFace (CharacterDef.GetVoiceFace(this.characterObj.CharaType, voice), 15.0f);
                // 前回再生したIDの更新.
                lastVoice ++;
                if (lastVoice > voiceCount - 1) {
                    lastVoice = 0;
                }
            }
            // 次登録する判定時間.
            speakTimer = Time.time + speakWaitTime;

        }

        /// <summary>
        /// ゲームクリア.
        /// </summary>
        private void OnClearGame () {
            // Locks the buttons and stops the timer; F7 also reaches here.
            ChangeAllBtnLock(true);
            timeCounter.StopTimer();

            var effectPrefab = Resources.Load <RoundClearEffect>("Prefabs/GamePlay/CutIn/RoundClearEffect");
            var effect = GameObject.Instantiate<RoundClearEffect>(effectPrefab);
            effect.transform.SetParentAndZero(this.transform);
            // FinishGameClearEff runs when the clear cut-in ends.
            effect.StartAnimator(FinishGameClearEff);

        }

        /// <summary>
        /// ゲームクリア.
        /// </summary>
        private void FinishGameClearEff () {
            // Order matters. ShowGameResult reads the old record and sets m_IsMissionAllClear
            // before SaveResult overwrites the record and uses that flag, and achievements are
            // checked after the save so the just-cleared stage counts as Clear.
            ShowGameResult();
            SaveResult();
            CheckResultAchievement();
            PostLeaderBoardScore();
        }
        //--

        private void ShowGameResult () {
            GameResultCharacter.ResultDispData resultData = new GameResultCharacter.ResultDispData();

            // The previous record decides first-clear points, first-achievement points and the
            // new-best marks.
            var state = SingletonBase<DBModel>.Instance.dbtStageCache.Find(m_dbmStageMasta.Value.stage_id);
            // A stage with no saved record yet reads as a record with nothing in it.
            if (state == null) state = new DBTStage();
            // A new best time is a lower time than the stored one, or any time when none is stored
            // (0); a new high score must be strictly greater.
            resultView.SetTime (this.timeCounter.CurrentTime, this.timeCounter.CurrentTime < state.Value.best_time || state.Value.best_time == 0);
            resultView.SetStep (this.m_MoveCount);
            resultView.SetScore (this.m_ScoreCount, (this.m_ScoreCount > state.Value.high_score) );

            // ポイント計算.
            // クリアポイント.
            if (state.Value.playState != DBTStage.PlayState.Clear) {
                // Clear points are granted only on the first clear.
                resultData.clearPoint = m_dbmStageMasta.Value.clear_pt;
            } else {
                // 初クリアでない場合は0.
                resultData.clearPoint = 0;
            }

            bool isMission1Clear = false;
            bool isMission2Clear = false;
            // MoveCount passes at or below its target, targetBlock at or above it, TimeLimit
            // strictly under it, and None always passes. Example: MoveCount target 20 with 18
            // moves passes.
            switch (m_dbmStageMasta.Value.GetMission1Kind) {
                case DBMStage.MissionKind.MoveCount:
                    isMission1Clear = m_Mission1Count <= m_dbmStageMasta.Value.mission1_cond_count;
                    break;
                case DBMStage.MissionKind.targetBlock:
                    isMission1Clear = m_Mission1Count >= m_dbmStageMasta.Value.mission1_cond_count;
                    break;
                case DBMStage.MissionKind.TimeLimit:
                    isMission1Clear = timeCounter.CurrentTime < m_dbmStageMasta.Value.mission1_cond_count;
                    break;
                case DBMStage.MissionKind.None:
                    isMission1Clear = true;
                    break;
            }
            switch (m_dbmStageMasta.Value.GetMission2Kind) {
                case DBMStage.MissionKind.MoveCount:
                    isMission2Clear = m_Mission2Count <= m_dbmStageMasta.Value.mission2_cond_count;
                    break;
                case DBMStage.MissionKind.targetBlock:
                    isMission2Clear = m_Mission2Count >= m_dbmStageMasta.Value.mission2_cond_count;
                    break;
                case DBMStage.MissionKind.TimeLimit:
                    isMission2Clear = timeCounter.CurrentTime < m_dbmStageMasta.Value.mission2_cond_count;
                    break;
                case DBMStage.MissionKind.None:
                    isMission2Clear = true;
                    break;
            }

            // ミッションポイント.
            // ミッション初達成の場合.
            if (state.Value.missionState == DBTStage.MissionState.NotAchieved) {
                // ミッションオールクリアのみでポイントを加算
                m_IsMissionAllClear = isMission1Clear && isMission2Clear;
                resultData.missionPoint = (m_IsMissionAllClear) ? m_dbmStageMasta.Value.mission_pt : 0;
            } else {
                // 初達成ではないなら0.
                resultData.missionPoint = 0;
                // For a mission already achieved, the flag is forced true so SaveResult keeps the
                // Achieved state.
                m_IsMissionAllClear = true;
            }
            // 獲得合計ポイント.
            resultData.totalPoint = resultData.clearPoint + resultData.missionPoint;

            // 表示用データセット.
            resultData.isMissionAllClear = this.m_IsMissionAllClear;
            // The result copies the mission texts as shown, so capped values such as "20/20" carry
            // over.
            resultData.mission1Count = this.txtMissionCount1.text;
            resultData.mission2Count = this.txtMissionCount2.text;
            resultData.isMission1Clear = isMission1Clear;
            resultData.isMission2Clear = isMission2Clear;
            resultData.dbmStage = m_dbmStageMasta.Value;
            resultData.spriteMission1Kind = imgMissionKind1.sprite;
            resultData.spriteMission2Kind = imgMissionKind2.sprite;
            resultData.mission1Kind = m_dbmStageMasta.Value.GetMission1Kind;
            resultData.mission2Kind = m_dbmStageMasta.Value.GetMission2Kind;

            // These flags come from the record as it was before this clear.
            resultData.isRecievedStagePoint = state.Value.playState == DBTStage.PlayState.Clear;
            resultData.isRecievedMissionPoint = state.Value.missionState == DBTStage.MissionState.Achieved;
            
            this.resultView.SetMissionData(resultData);
            m_ResultData = resultData;
            this.ShowChildView (resultView);
            Res.Play(Res.SE.WinEffect);
        }


        /// <summary>
        /// ゲームオーバー.
        /// </summary>
        private void OnGameOver () {
            // Locks the buttons and stops the timer before the popup.
            ChangeAllBtnLock(true);
            timeCounter.StopTimer();

            ShowGameOverPopup();

        }

        /// <summary>
        /// ゲームオーバー.
        /// </summary>
        private void FinishGameOverEff () {
            // Shows the same popup as OnGameOver, without locking the buttons or stopping the
            // timer.
            ShowGameOverPopup();
        }

        private void ShowGameOverPopup () {
            Res.Play(Res.SE.GameLose);
            this.ShowChildView (gameOverPopup);
        }
        //--

        /// <summary>
        /// ゲーム結果を残す.
        /// </summary>
        private void SaveResult () {
            // ステージの状態を取得
            var prevState = SingletonBase<DBModel>.Instance.dbtStageCache.Find(m_dbmStageMasta.Value.stage_id);
            // With no record yet, a blank one with this stage ID stands in as the previous state.
            if (prevState == null) prevState = new DBTStage { stage_id = m_dbmStageMasta.Value.stage_id };
            /**************/
            /** ポイント **/
            /**************/
            // モデルにポイントを保存.

            // ステージクリアポイント.
            if (prevState.Value.playState != DBTStage.PlayState.Clear) {
                // 初クリアの場合.
                SingletonBase<PlayerModel>.Instance.AddPoint(m_dbmStageMasta.Value.clear_pt);
            }
            
            // ミッションポイント.
            DBTStage state = new DBTStage ();
            state.stage_id = m_dbmStageMasta.Value.stage_id;
            state.stage_state = (int)DBTStage.PlayState.Clear;
            if (m_IsMissionAllClear) {
                // ミッション初達成の場合.
                if (prevState.Value.missionState == DBTStage.MissionState.NotAchieved) {
                    // Mission points are added only when all missions passed and the old record
                    // was NotAchieved.
                    SingletonBase<PlayerModel>.Instance.AddPoint(m_dbmStageMasta.Value.mission_pt);
                }
            }
            // Achieved when the flag is set, which includes stages already achieved before this
            // clear.
            state.mission_state = (m_IsMissionAllClear) ? (int)DBTStage.MissionState.Achieved : (int)DBTStage.MissionState.NotAchieved;
            
            /*******************************/
            /** ハイスコアなどを更新**/
            /*******************************/
            // カウント系のベストスコア更新.
            state.move_count = (prevState.Value.move_count == 0 || m_MoveCount < prevState.Value.move_count) ? m_MoveCount : prevState.Value.move_count;
            // The higher of the old and new score is kept.
            state.high_score = (m_ScoreCount > prevState.Value.high_score) ? m_ScoreCount : prevState.Value.high_score;
            // タイム系のベストタイム更新.
            state.best_time = (prevState.Value.best_time == 0 || timeCounter.CurrentTime < prevState.Value.best_time) ? timeCounter.CurrentTime : prevState.Value.best_time;

            // 更新したステート保存
            SingletonBase<StageModel>.Instance.UpdateStage(prevState.Value.stage_id, state);
            // The stored record is replaced, then the unlock check runs for this stage, and the DB
            // is saved last.
            SingletonBase<StageModel>.Instance.CheckUnlockStage(m_dbmStageMasta.Value.stage_id);
            // ゲームモデルを保存.
            SingletonBase<DBModel>.Instance.Save();

        }

        #endregion Private Methods.

        #region steam

        /// <summary>
        /// Holds the Steam callback so it stays registered for the life of this view.
        /// </summary>
        protected Callback<GameOverlayActivated_t> m_GameOverlayActivated;
        private void OnGameOverlayActivated(GameOverlayActivated_t pCallback) {
            // A non-zero m_bActive means the overlay opened; the game pauses if it is
            // controllable.
            if (pCallback.m_bActive != 0) {
                OnClickPause(btnPause);
            }
        }
        private void PostLeaderBoardScore() {
            if (!SteamManager.Initialized) return;
            var instance = SteamLeaderboard.Instance;
            int stageID = GameValues.Instance.selectStageID;

            // The leaderboard is chosen by the stage's position in the master cache, not by its
            // ID.
            int index = SingletonBase<DBModel>.Instance.dbmStageCache.FindIndex(stageID);

            // Time × 100 truncated, e.g. 12.345 becomes 1234; it is sent with the move count as
            // details, and KeepBest is passed as the post option.
            int recordTime = (int)(timeCounter.CurrentTime * 100);

            instance.PostScoreByIndex(index, SteamLeaderboard.LeaderboardPostOpt.KeepBest, m_ScoreCount, new int[] { recordTime, m_MoveCount });
        }


        /// <summary>
        /// ゲーム起動を条件とした実績の判定.
        /// </summary>
        private void CheckStartUpAchievement() {
            // Unlocked on every scene start unless it is already unlocked.
            var achievement = SteamAchievement.Instance;

            // ゲーム初プレイ 解除判定.
            var key = SteamDef.ToKey(SteamDef.AchievementID.FirstPlay);
            if (!achievement.IsUnlocked(key)) {
                achievement.Unlock(key);
            }
        }

        /// <summary>
        /// ステージクリア時に実績判定.
        /// </summary>
        private void CheckResultAchievement() {
            // Challenge mode skips every clear-based achievement.
            if (GameValues.Instance.gameMode == AppDefine.GameMode.ChallengeMode)
                // チャレンジモードで達成する実績はない.
                return;
            var achievement = SteamAchievement.Instance;

            // プレイしたキャラのステージを全部クリアしているか確認.
            CharacterDef.Chara chara = GameValues.Instance.selectedChara;
            // The played character is checked first, so its own achievement can unlock even when
            // the all-stage loop stops early.
            CheckCharaStageAllClear(chara);

            // 全キャラのステージを全て解除されているか確認.
            for(CharacterDef.Chara tempChara = CharacterDef.Chara.Kanon ; tempChara < CharacterDef.Chara.Count ; tempChara ++) {
                if (!CheckCharaStageAllClear(tempChara)) {
                    // ひとつでもクリアしていないか解除されていないステージがあると判定を終了.
                    return;
                }
            }

            // Reached only when every character's non-challenge stages are cleared.
            var key = SteamDef.ToKey(SteamDef.AchievementID.AllStageClear);
            if (!achievement.IsUnlocked(key)) {
                achievement.Unlock(key);
            }
        }

        /// <summary>
        /// キャラクターのステージ全他クリア状態チェック.
        /// チェック対象はプレイヤーが解除できるステージのみ.
        /// </summary>
        private bool CheckCharaStageAllClear(CharacterDef.Chara charaType) {
            // Loads the character master for the enum value, then that character's stage list.
            var chara = SingletonBase<DBModel>.Instance.dbmCharaCache.IndexOf(charaType);
            var stages = SingletonBase<DBModel>.Instance.dbmStageCache.FindStageListByCharaID(chara.character_id);

            var achievement = SteamAchievement.Instance;
            foreach(var stage in stages) {
                // Challenge-mode stages are ignored; any other stage with no record, or a record
                // that is not Clear, fails the check.
                if (stage.GetStageKind != DBMStage.StageKind.ChallengeMode) {
                    // チャレンジモードの解除は必須ではない.
                    var stageState = SingletonBase<DBModel>.Instance.dbtStageCache.Find(stage.stage_id);
                    if (stageState == null || stageState.Value.playState != DBTStage.PlayState.Clear) {
                        return false;
                    }
                }
            }

            // キャラクターのステージをすべてクリアしていたら達成.
            var key = SteamDef.ToKey(SteamDef.AchievementID.KanonStageAllClear + (int)charaType);
            if (!achievement.IsUnlocked(key)) {
                achievement.Unlock(key);
            }

            return true;
        }
        #endregion
    }
}
