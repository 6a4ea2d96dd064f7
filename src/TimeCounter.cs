using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using DG.Tweening.Plugins.Options;

/// <summary>
/// 時間表示カウンター
/// </summary>
public class TimeCounter : MonoBehaviour {
	[SerializeField]
	Text lblCaption;

	Text lblTime;

	[SerializeField]
	Text lblAddTime;

	/// <summary>
	/// 表示する最大時間（秒）
	/// </summary>
	public const float MaxOfTime = 359999;

	/// <summary>
	/// Local Y of lblAddTime while hidden; the bonus label rises from here to TweenMovedPos and
	/// then returns.
	/// </summary>
	private readonly float TweenDefaultPos = 55f;
	private readonly float TweenMovedPos = -5.19f;

	/// <summary>
	/// 移動アニメーションの再生時間（秒）
	/// </summary>
	private const float TweenMoveDulation = 0.3f;

	private const float TweenDispDulation = 0.5f;

	private float time = 0;

	public float CurrentTime {
		get { return time; }
	}

	/// <summary>
	/// カウンター処理を初期化
	/// </summary>
	public void Init () {
		// Looked up here rather than serialized, so OpenPanel, ClosePanel and SetTimeText need
		// Init to have run first.
		lblTime = this.FindChildComponent<Text>("lblTime");

		time = 0;
		SetTimeText();

		// タイマー処理用コルーチンを生成        
		timerRoutine = TimerUpdateRoutine();

		OpenPanel();

		if (lblCaption) {
			lblCaption.text = Res.ToText(Res.Str.Time);			
		}
	}

	public void OpenPanel() {
		if (lblCaption) {
			lblCaption.enabled = true;
		}
		lblTime.enabled = true;
	}

	public void ClosePanel () {
		if (lblCaption) {
			lblCaption.enabled = false;
		}
		lblTime.enabled = false;
	}

	private IEnumerator timerRoutine;


	/// <summary>
	/// Uses unscaled delta time, so the count keeps going while Time.timeScale is zero.
	/// </summary>
	IEnumerator TimerUpdateRoutine () {
		while(true) {
			// タイマーをすすめる
			time += Time.unscaledDeltaTime;

			// MaxOfTime に達したらそれ以上はすすめない
			if(time > MaxOfTime) {
				time = MaxOfTime;
				SetTimeText();

				// Clearing the field lets a later StartTimer build a fresh routine, because a
				// finished enumerator cannot be restarted.
				timerRoutine = null;
				yield break;
			}

			// テキストに反映
			SetTimeText();
			yield return null;
		}
	}
	
	/// <summary>
	/// タイマーのカウントアップを開始させる
	/// </summary>
	public void StartTimer() {
		if(timerRoutine == null) {
			timerRoutine = TimerUpdateRoutine();
		}
		
		// A routine already running is stopped first, so the enumerator is never driven twice.
		StopTimer();
		StartCoroutine(timerRoutine);
	}
	
	/// <summary>
	/// タイマーのカウントアップを停止させる
	/// </summary>
	public void StopTimer() {
		if(timerRoutine != null) {
			StopCoroutine(timerRoutine);
		}
	}
	

	/// <summary>
	/// タイマーの時間をリセットする
	/// </summary>
	public void ResetTime() {
		time = 0;
		SetTimeText();
	}

	/// <summary>
	/// テキストに表示する
	/// </summary>
	public void SetTimeText () {
		// 時間
		float hour = Mathf.Floor(time / 3600);
		// 分
		float min = Mathf.Floor((time / 60) % 60);
		// 秒
		float sec = time % 60;

		// 表示時間テキストを作成する
		string text = "";

		// もし 1 時間以上であれば
		if (hour > 0) {
			// 3725 seconds gives hour 1 and min 2, so the label reads 1:02'05.00".
			text += string.Format("{0:0}:{1:00}'", hour, min);
		} else {
			text += string.Format("{0:0}'", min);
		}
		text += string.Format("{0:00.00}\"", sec);

		lblTime.text = text;
	}

	/// <summary>
	/// 指定された時間(秒)を タイマーに加算する
	/// </summary>
	/// <param name="addSecond"></param>
	public void AddTime (float addSecond) {
		// Capped and shown here, so a stopped timer shows the new time too.
		time = Mathf.Min(time + addSecond, MaxOfTime);
		SetTimeText();

		if(lblAddTime != null) {
			// The DOTween sequence is not stored or killed, so a second AddTime while one is
			// playing overlaps its tweens.
			lblAddTime.text = string.Format("+{0}sec", addSecond);
			DOTween.Sequence()
				.Append(lblAddTime.transform.DOLocalMoveY(TweenMovedPos, TweenMoveDulation))
				.Join(lblAddTime.DOFade(1, TweenMoveDulation))
				.AppendInterval(TweenDispDulation)
				.Append(lblAddTime.transform.DOLocalMoveY(TweenDefaultPos, TweenMoveDulation))
				.Join(lblAddTime.DOFade(0, TweenMoveDulation));
		}
	}
}
