/*
 * Asks whether to resume, with Yes and No buttons usable by mouse or gamepad. A cursor object from
 * the base popup marks the focused button; the left and right triggers move focus between the two
 * buttons, and A clicks the focused one. Yes is reported to the close delegate as ActionYes, while
 * No either closes the popup with ActionCancel or reports ActionNo, depending on the isSelectStage
 * flag passed in as a Param.
 */
using UnityEngine;
using UnityEngine.UI;
using ZalneLia.Foundation;
using ZalneLia.Extension.UIComponent;

public class ResumeCheckDialog : BasePopup {
	public const int	ActionCancel			= -1;
	public const int 	ActionYes				= 1;
	public const int	ActionNo				= 2;

	private Text		lblCaption;
	private Text		lblStageName;
	private Text		lblMessage;
	private Text		lblWarning;

	[SerializeField]
	private ImageButton btnYes;
	[SerializeField]
	private ImageButton btnNo;

	private bool isSelectStage;

	public class Param {
		public bool isSelectStage;
		public Param(bool _isSelectStage) {
			isSelectStage = _isSelectStage;
		}
	}

	protected override void Initialize() {
		base.Initialize();

		// The labels are looked up by child object name, so the children must carry exactly these
		// names.
		lblCaption			= this.FindChildComponent<Text>("lblCaption");
		lblStageName			= this.FindChildComponent<Text>("lblStageName");
		lblMessage			= this.FindChildComponent<Text>("lblMessage");
		lblWarning			= this.FindChildComponent<Text>("lblWarning");
	}

	protected override void OnShowPrepare() {
		base.OnShowPrepare();
	}

	protected override void OnShowAnimFinish() {
		base.OnShowAnimFinish();

		// With a gamepad, focus starts on No once the show animation ends.
		if(InputManager.Instance.IsIuputGamePad) {		
			SetFocusButton(btnNo);
		} 
	}

	protected override void Update() {
		// 親クラスの更新
		base.Update();

		if (!IsEnable) {
			return;
		}

		// 入力チェック
		CheckInput();

	}
	
	void CheckInput() {
		// マウス操作入力でカーソルが表示されていれば、非表示に
		if(InputManager.Instance.IsIuputMouse && btnCursor.IsActive) {
			UnsetButtonCursorFocus();
		}

		// Only one pad action is handled per frame because each branch returns; left moves focus
		// only from Yes to No and right only from No to Yes.
		if (PadInput.GetTriggerNow(PadInput.TriggerLeft)) {
			if(btnYes.HasFocus) {
				// Unfocusing first hides the cursor through OnExitFocus before SetFocusButton
				// shows it on the other button.
				SetUnFocusButton(btnYes);
				SetFocusButton(btnNo);
			}
			return;
		}
		if (PadInput.GetTriggerNow(PadInput.TriggerRight)) {
			if(btnNo.HasFocus) {
				SetUnFocusButton(btnNo);
				SetFocusButton(btnYes);			
			}
			return;
		}
		if (PadInput.GetTriggerNow(PadInput.TriggerButtonA)) {
			DecideFocusedMenu();
			return;
		}
	}

	void SetFocusButton(ImageButton btn) {
		btn.SetFocus();	
		OnEnterFocus(btn);			
		Res.Play(Res.SE.MouseOver);
	}

	void SetUnFocusButton(ImageButton btn) {
		btn.SetUnfocus();	
		OnExitFocus(btn);
	}

	void DecideFocusedMenu() {
		// The decide sound plays only if the cursor reports that it clicked a button.
		if(btnCursor.ClickFocusedButton()) {
			Res.Play(Res.SE.Decide);
		}
	}

	void OnEnterFocus(ZLReactor sender) {		
		var btn = sender as ImageButton;
		if(btn == null) {
			return;
		}

		if(btnCursor) {	
			var rect = btn.rectTransform.rect;
			var cursorRect = btnCursor.GetCursorRect();

			// For example, a 200x60 button and a 40x20 cursor give an offset of (80, -20, 0).
			Vector3 offset = new Vector3(rect.width/2- cursorRect.width/2, -rect.height/2 + cursorRect.height/2, 0.0f);
			btnCursor.SetButtonPos(btn, offset);
			btnCursor.gameObject.SetActive(true);

			// Registers the exit handler so losing focus hides the cursor again; OnExitFocus
			// clears the handler afterwards.
			btn.onExitFocus = OnExitFocus;
		}

	}

	void OnExitFocus(ZLReactor sender) {
		var btn = sender as ImageButton;
		if(btn == null) {
			return;
		}

		if(btnCursor) {
			var parent = btnCursor.ParentBtn as ImageButton;
			if(parent == null) {
				return;
			}

			// The cursor is hidden only when it sits on the button losing focus, so exiting some
			// other button leaves it in place.
			if(btn == parent) {
				btnCursor.UnsetButton();
				btnCursor.gameObject.SetActive(false);
			}

			btn.onExitFocus = null;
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

	#region 以下、UI関係
	


	/// <summary>
	/// ロケールの更新通知が来た最に呼ばれる
	/// </summary>
	public override void ChangeLanguage() {
		// 親クラスの更新
		base.ChangeLanguage();
	}

	protected override void OnParameter<T>(T param) {
		// Parameters of any other type are ignored, and isSelectStage keeps its current value.
		var tempparam = (param as ResumeCheckDialog.Param);
		if(tempparam == null) {
			return;
		}

		isSelectStage = tempparam.isSelectStage;
	}

	public void OnClickYes(ZLReactor sender) {
		if(delegateOnViewClose != null) {
			delegateOnViewClose(this, ActionYes);
		}
	}

	public void OnClickNo(ZLReactor sender) {			
		// Without stage select, No closes the popup with the same code as cancel.
		if(!isSelectStage) {
			ClosePopup(ActionCancel);
			return;
		}

		if(delegateOnViewClose != null) {
			delegateOnViewClose(this, ActionNo);
		}
	}

    /// <summary>
    /// 「閉じる」ボタン
    /// </summary>
    public void OnClickCancel(ZLReactor sender) {
		ClosePopup(ActionCancel);
    }

	#endregion

}
