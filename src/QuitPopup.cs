using UnityEngine;
using ZalneLia.Extension.UIComponent;
using ZalneLia.Foundation;

/// <summary>
/// Quit confirmation with two buttons: index 0 is OK and index 1 is Back.
/// </summary>
public class QuitPopup : BasePopup
{
	[SerializeField]
	private ImageButton[] focusBtns;

	/// <summary>
	/// -1 means no button has focus.
	/// </summary>
	private int m_IdxFocusedBtn = -1;

	private const int ButtonOk = 0;

	private const int ButtonBack = 1;

	protected override void OnShowPrepare()
	{
		base.OnShowPrepare();
		System.Array.ForEach(focusBtns, delegate(ImageButton btn)
		{
			SetUnFocusButton(btn);
		});
	}

	protected override void OnShowAnimFinish()
	{
		base.OnShowAnimFinish();
		if (InputManager.Instance.IsIuputGamePad)
		{
			SetFocusButton(focusBtns[0]);
		}
	}

	public override void ChangeLanguage()
	{
		focusBtns[0].lblCaption.text = Res.ToText(Res.Str.Ok);
	}

	protected override void Update()
	{
		base.Update();
		if (IsEnable)
		{
			CheckInput();
		}
	}

	private void CheckInput()
	{
		// Mouse input drops the keyboard or pad cursor so the two kinds of focus do not show at
		// the same time.
		if (InputManager.Instance.IsIuputMouse && btnCursor.IsActive)
		{
			UnsetButtonCursorFocus();
		}
		if (PadInput.GetTriggerNow(1) || Input.GetKeyDown(KeyCode.DownArrow) || Input.GetKeyDown(KeyCode.S))
		{
			MoveCursorFocus(1);
		}
		else if (PadInput.GetTriggerNow(0) || Input.GetKeyDown(KeyCode.UpArrow) || Input.GetKeyDown(KeyCode.W))
		{
			MoveCursorFocus(-1);
		}
		else if (PadInput.GetTriggerNow(4) || Input.GetKeyDown(KeyCode.Return) || Input.GetKeyDown(KeyCode.Space))
		{
			DecideFocusedButton();
		}
	}

	private void MoveCursorFocus(int addindex)
	{
		// The first key press with nothing focused lands on Back (index 1), not OK.
		if (m_IdxFocusedBtn == -1)
		{
			OnEnterFocus(focusBtns[1]);
			Res.Play(Res.SE.MouseOver);
			return;
		}
		int idxFocusedBtn = m_IdxFocusedBtn;
		// Clamped rather than wrapped, so moving past either end leaves the focus unchanged.
		int num = Mathf.Clamp(idxFocusedBtn + addindex, 0, focusBtns.Length - 1);
		if (idxFocusedBtn != num)
		{
			ImageButton imageButton = focusBtns[num];
			if (!(imageButton == null))
			{
				OnEnterFocus(imageButton);
				Res.Play(Res.SE.MouseOver);
			}
		}
	}

	private void SetFocusButton(ImageButton btn)
	{
		btn.SetFocus();
		OnEnterFocus(btn);
		Res.Play(Res.SE.MouseOver);
	}

	private void SetUnFocusButton(ImageButton btn)
	{
		btn.SetUnfocus();
		OnExitFocus(btn);
	}

	private void OnEnterFocus(ZLReactor sender)
	{
		ImageButton imageButton = sender as ImageButton;
		if (imageButton == null)
		{
			return;
		}
		int num = System.Array.IndexOf(focusBtns, imageButton);
		// Only one button shows focus at a time; the one focused before is unfocused first.
		if (m_IdxFocusedBtn != -1 && m_IdxFocusedBtn != num)
		{
			focusBtns[m_IdxFocusedBtn].SetUnfocus();
		}
		m_IdxFocusedBtn = num;
		imageButton.SetFocus();
		if ((bool)btnCursor)
		{
			Rect rect = imageButton.rectTransform.rect;
			Rect cursorRect = btnCursor.GetCursorRect();
			Vector3 zero = Vector3.zero;
			zero.x = rect.width / 2f - cursorRect.width / 2f;
			zero.y = (0f - rect.height) / 2f + cursorRect.height / 2f;
			// Fixed shift that puts the cursor 300 units left of and 20 units above the button's
			// bottom-right alignment.
			zero.x -= 300f;
			zero.y += 20f;
			btnCursor.SetButtonPos(imageButton, zero);
			btnCursor.gameObject.SetActive(value: true);
			imageButton.onExitFocus = OnExitFocus;
		}
	}

	private void OnExitFocus(ZLReactor sender)
	{
		ImageButton imageButton = sender as ImageButton;
		if (imageButton == null)
		{
			return;
		}
		if (m_IdxFocusedBtn >= 0 && focusBtns[m_IdxFocusedBtn] == imageButton)
		{
			m_IdxFocusedBtn = -1;
		}
		imageButton.SetUnfocus();
		if ((bool)btnCursor)
		{
			if (!(btnCursor.ParentBtn is ImageButton imageButton2))
			{
				return;
			}
			// The exit handler is detached only when a cursor parent exists; if the early return
			// is taken, it stays attached.
			imageButton.onExitFocus = null;
			if (imageButton == imageButton2)
			{
				btnCursor.UnsetButton();
				btnCursor.gameObject.SetActive(value: false);
			}
		}
	}

	private void DecideFocusedButton()
	{
		if (btnCursor.ClickFocusedButton())
		{
			if (btnCursor.ParentBtn == focusBtns[0])
			{
				Res.Play(Res.SE.Decide);
			}
			else
			{
				Res.Play(Res.SE.Cancel);
			}
		}
	}

	private void UnsetButtonCursorFocus()
	{
		if (!(btnCursor.ParentBtn is ImageButton imageButton))
		{
			return;
		}
		OnExitFocus(imageButton);
		imageButton.SetUnfocus();
	}

	public void OnClickOK(ZLReactor sender)
	{
		Application.Quit();
	}

	public void OnClickClose(ZLReactor sender)
	{
		if ((bool)btnCursor)
		{
			UnsetButtonCursorFocus();
		}
		ClosePopup(-1);
	}
}
