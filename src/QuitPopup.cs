/*
 * Asks whether to quit, with OK at index 0 and Back at index 1 of focusBtns, and keyboard or pad
 * input moves between them. m_IdxFocusedBtn holds the focused index, or -1 for none. OnEnterFocus
 * and OnExitFocus keep that index, the buttons' focus state and btnCursor in step. Confirm clicks
 * whatever btnCursor points at; OK quits the application, and closing clears the cursor before the
 * popup closes.
 */
using UnityEngine;
using ZalneLia.Extension.UIComponent;
using ZalneLia.Foundation;

public class QuitPopup : BasePopup
{
	[SerializeField]
	private ImageButton[] focusBtns;

	private int m_IdxFocusedBtn = -1;

	private const int ButtonOk = 0;

	private const int ButtonBack = 1;

	protected override void OnShowPrepare()
	{
		base.OnShowPrepare();
		// Every button starts unfocused on each show; only pad users get OK focused, once the show
		// animation ends.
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
		if (InputManager.Instance.IsIuputMouse && btnCursor.IsActive)
		{
			UnsetButtonCursorFocus();
		}
		if (PadInput.GetTriggerNow(PadInput.TriggerDown) || Input.GetKeyDown(KeyCode.DownArrow) || Input.GetKeyDown(KeyCode.S))
		{
			MoveCursorFocus(1);
		}
		else if (PadInput.GetTriggerNow(PadInput.TriggerUp) || Input.GetKeyDown(KeyCode.UpArrow) || Input.GetKeyDown(KeyCode.W))
		{
			MoveCursorFocus(-1);
		}
		else if (PadInput.GetTriggerNow(PadInput.TriggerButtonA) || Input.GetKeyDown(KeyCode.Return) || Input.GetKeyDown(KeyCode.Space))
		{
			DecideFocusedButton();
		}
	}

	private void MoveCursorFocus(int addindex)
	{
		// With nothing focused, the first up or down press focuses index 1, the Back button,
		// instead of moving.
		if (m_IdxFocusedBtn == -1)
		{
			OnEnterFocus(focusBtns[1]);
			Res.Play(Res.SE.MouseOver);
			return;
		}
		// There is no wrap-around: with two buttons, up from index 0 clamps back to 0, so nothing
		// changes and no sound plays.
		int nextIdx = Mathf.Clamp(m_IdxFocusedBtn + addindex, 0, focusBtns.Length - 1);
		if (m_IdxFocusedBtn != nextIdx)
		{
			ImageButton imageButton = focusBtns[nextIdx];
			if (imageButton != null)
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
		int index = System.Array.IndexOf(focusBtns, imageButton);
		if (m_IdxFocusedBtn != -1 && m_IdxFocusedBtn != index)
		{
			focusBtns[m_IdxFocusedBtn].SetUnfocus();
		}
		m_IdxFocusedBtn = index;
		imageButton.SetFocus();
		if (btnCursor)
		{
			Rect rect = imageButton.rectTransform.rect;
			Rect cursorRect = btnCursor.GetCursorRect();
			Vector3 offset = Vector3.zero;
			// For example, a 400 by 100 button with a 100 by 40 cursor gives x = 150 - 300 = -150
			// and y = -30 + 20 = -10.
			offset.x = rect.width / 2f - cursorRect.width / 2f;
			offset.y = -rect.height / 2f + cursorRect.height / 2f;
			offset.x -= 300f;
			offset.y += 20f;
			btnCursor.SetButtonPos(imageButton, offset);
			btnCursor.gameObject.SetActive(true);
			// Leaving focus on this button later runs OnExitFocus, which clears this hook again.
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
		// Only the focused button resets the index, so exiting some other button leaves the
		// current focus alone.
		if (m_IdxFocusedBtn >= 0 && focusBtns[m_IdxFocusedBtn] == imageButton)
		{
			m_IdxFocusedBtn = -1;
		}
		imageButton.SetUnfocus();
		if (btnCursor)
		{
			if (!(btnCursor.ParentBtn is ImageButton cursorButton))
			{
				return;
			}
			imageButton.onExitFocus = null;
			// The cursor is hidden only when it was attached to the button that is losing focus.
			if (imageButton == cursorButton)
			{
				btnCursor.UnsetButton();
				btnCursor.gameObject.SetActive(false);
			}
		}
	}

	private void DecideFocusedButton()
	{
		// A sound plays only when the click goes through: OK gets the decide sound, and any other
		// button gets the cancel sound.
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
		if (btnCursor)
		{
			UnsetButtonCursorFocus();
		}
		ClosePopup(-1);
	}
}
