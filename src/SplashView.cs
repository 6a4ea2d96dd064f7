/*
 * Shows a splash screen: the canvas fades in, stays for DispTime seconds, then fades out and loads
 * the title scene. Once the fade-in has ended, a click, the decide key or pad A skips straight to
 * the title.
 */
using DG.Tweening;

using UnityEngine;
using UnityEngine.UI;

// スプラッシュ画面
public class SplashView : BaseView {

	[SerializeField]
	private CanvasGroup	canvasGroup;

	[SerializeField]
	private Text		txtNotice;

	[SerializeField]
	private float		LimitTime = 1.0f;

	[SerializeField]
	private float		DispTime = 3.0f;

	// 正規化された経過時間
	private float		normalizeTime;

	bool m_NoticeShowed;

	protected override void Start() {
		base.Start();
		m_NoticeShowed = false;
		StartCoroutine(WaitForFadeIn());
	}

	private void Update() {
		// 表示後、キーが押されたらタイトルへ遷移
		if (m_NoticeShowed) {
			if(Input.GetMouseButtonDown(0) || customInput.IsKeyDown(InputDef.ActType.Decide) || PadInput.GetTriggerNow(PadInput.TriggerButtonA)) {
				SceneLoader.LoadScene(AppDefine.Scenes.Title);
			}
		}
	}

	// フェードイン処理
	private System.Collections.IEnumerator WaitForFadeIn() {
		// The frame time is added before the comparison, and alpha equals the elapsed seconds, so
		// the first frame already shows one frame's delta.
		while ((normalizeTime += Time.deltaTime) < LimitTime) {
			// キャンバスの透明度を変更
			canvasGroup.alpha = normalizeTime;
			yield return null;
		}

		// Reset so the fade-out counts from zero again.
		normalizeTime = 0;

		m_NoticeShowed = true;
		// Disp is called by name through Invoke, so renaming the method stops the fade-out from
		// starting.
		Invoke("Disp", DispTime);
	}

	// 表示
	private void Disp() {
		StartCoroutine(WaitForFadeOut());
	}
	
	// フェードアウト
	private System.Collections.IEnumerator WaitForFadeOut() {
		while ((normalizeTime += Time.deltaTime) < LimitTime) {
			// キャンバスの透明度を変更
			canvasGroup.alpha = 1.0f - normalizeTime;
			yield return null;
		}

		SceneLoader.LoadScene(AppDefine.Scenes.Title, true);
	}

	public override void ChangeLanguage () {
		// 画面表示の更新
		base.ChangeLanguage();

		// 親の画面もアップデート
		if (this.parentView != null) {
			// Also refreshes the parent view when it is a BaseView, then sets the age notice text.
			BaseView parentViewByBaseView = (this.parentView as BaseView);
			if (parentViewByBaseView != null) {
				parentViewByBaseView.ChangeLanguage();
			}
		}
		txtNotice.text	= Res.ToText(Res.Str.CharactersAgeNotice);
	}
}
