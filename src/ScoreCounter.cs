using UnityEngine;
using UnityEngine.UI;
using System.Collections;

/// <summary>
/// 汎用スコアカウンター
/// </summary>
public class ScoreCounter : MonoBehaviour {

    /// <summary> スコア値の初期化 </summary>
    private bool isInitialized;
    /// <summary> スコアの表示変化時間 </summary>
    private float ScoreSetTime = 0.3f;
    /// <summary> スコア最大値 </summary>
    private const int MaxOfScore = 999999999;
    /// <summary> スコア </summary>
    private int score;
    /// <summary> スコアの表示用のバックアップ </summary>
    private int scoreBackup;

    /// <summary> スコア表示ラベル </summary>
    private Text lblScore;
    private IEnumerator scoreSetRoutine;
    private float routineCountTime = 0;

    /// <summary>
    /// スコア値
    /// </summary>
    public int Score
    {
        get { return score; }
    }

    /// <summary>
    /// 初期化処理
    /// </summary>
    private void Initialize()
    {
        lblScore = this.FindChildComponent<Text>("lblScore");
        isInitialized = true;
    }

    /// <summary>
    /// スコアをセットする（アニメーションはなし）
    /// </summary>
    /// <remarks>
    /// スコア値を大幅に書き換える場合はSetScoreを使用すること！
    /// </remarks>
    /// <param name="_score">セットする値</param>
    public void SetScore(int _score)
    {
        if (!isInitialized)
        {
            Initialize();
        }

        score = _score;
        ShowScoreText(score);
    }

    /// <summary>
    /// スコアを加算する
    /// </summary>
    /// <param name="_score">加算数</param>
    public void AddScore(int _score)
    {
        if (!isInitialized)
        {
            Initialize();
        }

        // The animation runs from the score before this add to the new score; a second add during
        // a running animation restarts the timer from the latest value.
        scoreBackup = score;
        score += _score;
        // The score is clamped to 999,999,999, and in that case no animation is started; the label
        // shows the clamped score at once.
        if (score > ScoreCounter.MaxOfScore)
        {
            score = ScoreCounter.MaxOfScore;
            ShowScoreText(score);
            return;
        }

        routineCountTime = 0;
        // Only one coroutine runs; resetting routineCountTime extends the one already running.
        if (scoreSetRoutine != null) return;
        scoreSetRoutine = ScoreSetRoutine();
        StartCoroutine(scoreSetRoutine);
    }


    /// <summary>
    /// 表示数値の更新コルーチン
    /// </summary>
    private IEnumerator ScoreSetRoutine()
    {
        while (routineCountTime < ScoreSetTime)
        {
            routineCountTime += Time.deltaTime;
            float t = routineCountTime / ScoreSetTime;
            // For example, from 100 to 400 at t=0.5 the label shows 250; t can pass 1 on the last
            // frame, and Lerp clamps it.
            int dispScore = (int)Mathf.Lerp(scoreBackup, score, t);
            ShowScoreText(dispScore);

            yield return null;
        }

        // The final value is written exactly, after any truncation in the interpolated frames.
        ShowScoreText(score);
        scoreSetRoutine = null;
    }



    // スコア表示テキストの更新
    private void ShowScoreText(int _score)
    {
        if (_score > ScoreCounter.MaxOfScore)
        {
            _score = ScoreCounter.MaxOfScore;
        }

        lblScore.text = GameDef.ScoreToString(_score, false);
    }
}
