/*
 * Shows a clear popup with a list of focusable buttons. m_IdxFocusedBtn tracks which entry of
 * focusBtns has focus, with -1 meaning none. Up and down input on the gamepad or keyboard moves
 * that focus, and a decide key clicks the button under the shared cursor. Mouse input hides the
 * cursor. The retry and stage-select handlers turn the popup off and load another scene.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using ZalneLia.Foundation;
using ZalneLia.Extension.UIComponent;

/// <summary>
/// ワールドクリア表示ポップアップ
/// </summary>
public class StageClearPopup : BasePopup {
	private GameValues gameValues;

	[SerializeField]
	private Text lblRoundClearTimeCaption;

	[SerializeField]
	private Text lblStageClearTime;

	[SerializeField]
	private ImageButton[] focusBtns;

	private float currentTime;

	protected override void Initialize() {
		base.Initialize();
		gameValues = GameValues.Instance;
	}
	
	protected override void OnShowPrepare() {
		base.OnShowPrepare();
		if(InputManager.Instance.IsIuputGamePad) {
			// focusBtns must hold at least one button, because entry 0 is focused here when a
			// gamepad is in use.
			OnEnterFocus(focusBtns[0]);
			Res.Play(Res.SE.MouseOver);
		}
	}

	public void SetData(bool isWin) {
	}

	private void SetAsNormalMode(bool isWin) {
		lblRoundClearTimeCaption.text = Res.Str.Time.ToString();
		lblStageClearTime.text = GameDef.TimeToString(currentTime);
	}

	protected override void OnShowAnimFinish() {
		base.OnShowAnimFinish();
		if(InputManager.Instance.IsIuputGamePad) {
			OnEnterFocus(focusBtns[0]);
			Res.Play(Res.SE.MouseOver);
		}
	}

	/// <summary>
	/// Index into focusBtns of the focused button, or -1 when none is focused.
	/// </summary>
	int m_IdxFocusedBtn = -1;

	float BtnCursorOffsetX = -50;
	float BtnCursorOffsetY = 30;

	protected override void Update() {
		base.Update();

		if (!isEnable) {
			return;
		}
		CheckInput(); 
	}

	void CheckInput() {
		// マウス操作入力でカーソルが表示されていれば、非表示に
		if(InputManager.Instance.IsIuputMouse && btnCursor.IsActive) {
			UnsetButtonCursorFocus();
		}

		// ゲームパッド入力で決定ボタンを押した
		if(PadInput.GetTriggerNow(PadInput.TriggerButtonA) || Input.GetKeyDown(KeyCode.Return) || Input.GetKeyDown(KeyCode.Space)) {
			DecideFocusedStage();
			return;
		}
		// ゲームパッド入力で上ボタンを押した
		if(PadInput.GetTriggerNow(PadInput.TriggerUp) || Input.GetKeyDown(KeyCode.UpArrow) || Input.GetKeyDown(KeyCode.W)) {
			MoveCursorFocus(-1);
			return;
		}
		// ゲームパッド入力で下ボタンを押した
		if(PadInput.GetTriggerNow(PadInput.TriggerDown) || Input.GetKeyDown(KeyCode.DownArrow) || Input.GetKeyDown(KeyCode.S)) {
			MoveCursorFocus(1);
			return;
		}
	}

	void MoveCursorFocus(int addindex) {
		// With nothing focused, any direction focuses the first button instead of moving.
		if(m_IdxFocusedBtn == -1) {
			OnEnterFocus(focusBtns[0]);
			Res.Play(Res.SE.MouseOver);
			return;
		}

		int preFocusIdx = m_IdxFocusedBtn;
		// Clamped, not wrapped: with three buttons, down at index 2 stays at 2 and returns without
		// a sound.
		int nowFocusIdx = Mathf.Clamp(preFocusIdx + addindex, 0, focusBtns.Length-1);

		if(preFocusIdx == nowFocusIdx) {
			return;
		}

		var nextFocusBtn = focusBtns[nowFocusIdx];
		if(nextFocusBtn == null) {
			return;
		}
		
		OnEnterFocus(nextFocusBtn);
		Res.Play(Res.SE.MouseOver);	
	}

	void DecideFocusedStage() {
		if(btnCursor.ClickFocusedButton()) {
			Res.Play(Res.SE.Decide);
		}
	}

	void OnEnterFocus(ZLReactor sender) {		
		var btn = sender as ImageButton;
		if(btn == null) {
			return;
		}

		// IndexOf gives -1 for a button not in focusBtns, so nothing is then tracked as focused.
		var idx = System.Array.IndexOf(focusBtns, btn);

		// 選択中のボタンがあったら解除
		if(m_IdxFocusedBtn != -1 && m_IdxFocusedBtn != idx) {
			focusBtns[m_IdxFocusedBtn].SetUnfocus();
		}

		// フォーカスボタン設定
		m_IdxFocusedBtn = idx;
		btn.SetFocus();

		if(btnCursor) {
			var rect = btn.rectTransform.rect;
			// For a 300x80 button the offset is (100, -10, 0).
			Vector3 offset = new Vector3(rect.width/2 + BtnCursorOffsetX, -rect.height/2 + BtnCursorOffsetY, 0.0f);
			btnCursor.SetButtonPos(btn, offset);
			btnCursor.gameObject.SetActive(true);

			btn.onExitFocus = OnExitFocus;
		}

	}

	void OnExitFocus(ZLReactor sender) {
		var btn = sender as ImageButton;
		if(btn == null) {
			return;
		}

		// 選択中のボタンだったら解除
		if(m_IdxFocusedBtn != -1 && focusBtns[m_IdxFocusedBtn] == btn) {
			m_IdxFocusedBtn = -1;
		}

		btn.SetUnfocus();

		if(btnCursor) {
			var parent = btnCursor.ParentBtn as ImageButton;
			// If the cursor has no parent, the exit handler stays registered and the cursor is
			// left as it is.
			if(parent == null) {
				return;
			}

			btn.onExitFocus = null;

			if(btn == parent) {
				btnCursor.UnsetButton();
				btnCursor.gameObject.SetActive(false);
			}
		}
	}

	void UnsetButtonCursorFocus() {
		var parent = btnCursor.ParentBtn as ImageButton;
		if(parent == null) {
			return;
		}

		OnExitFocus(parent);
		parent.SetUnfocus();
	}

	public void OnClickRetry (ZLReactor sender) {
		IsEnable = false;
		SceneLoader.LoadScene(AppDefine.Scenes.GamePlay, true);
	}

	public void OnClickStageSelect(ZLReactor sender) {
		IsEnable = false;
		SceneLoader.LoadScene(AppDefine.Scenes.StageSelect, true);
		// Shared game values are released only on the way to stage select, not on retry.
		GameValues.Instance.ReleaseValues();
	}

}
