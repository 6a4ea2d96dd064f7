/*
 * Shows paged help, where the active page object follows currentPage and a label shows its number
 * against the count of Page names. Previous and next, from the buttons or a left or right press,
 * both go through SetHelpPage. Held up or down input scrolls the content in 100-unit steps,
 * throttled by InputIntervalCheck.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using ZalneLia.Extension.UIComponent;
using ZalneLia.Foundation;
using ZalneLia.Foundation.Math;

public class HelpPopup : BasePopup
{
	/// <summary>
	/// Declaration order is the page order, and the eight names give the total in the page label.
	/// </summary>
	private enum Page
	{
		Help01,
		Help02,
		Help03,
		Help04,
		Help05,
		Help06,
		Help07,
		Credit
	}

	[Header("Button")]
	[SerializeField]
	private ImageButton btnPreview;

	[SerializeField]
	private ImageButton btnNext;

	[SerializeField]
	private ImageButton btnClose;

	[Space(20f)]
	[SerializeField]
	private Text lblPageNum;

	[SerializeField]
	private ScrollRect scrollRect;

	[Header("Help Page Object")]
	[SerializeField]
	private List<GameObject> listHelpObj = new List<GameObject>();

	[Header("Help Message")]
	[SerializeField]
	private List<Text> listHelpText = new List<Text>();

	private Page currentPage;

	private const float ScrollY = 100f;

	private const float INPUT_INTERVAL_TIME = 0.2f;

	private float prevInputTime;

	protected override void OnShowPrepare()
	{
		base.OnShowPrepare();
		ChangeLanguage();
		SetHelpPage(0);
	}

	public override void ChangeLanguage()
	{
		for (int i = 0; i < listHelpText.Count; i++)
		{
			listHelpText[i].text = Res.ToText(Res.Str.HelpPage1, i);
		}
	}

	private void SetupEvent()
	{
		btnClose.SetActionMethod(this, "OnClickClose");
		btnPreview.SetActionMethod(this, "OnClickPrev");
		btnNext.SetActionMethod(this, "OnClickNext");
	}

	public void OnClickPrev(ZLReactor sender)
	{
		SetHelpPage((int)currentPage - 1);
	}

	public void OnClickNext(ZLReactor sender)
	{
		SetHelpPage((int)currentPage + 1);
	}

	public void OnClickClose(ZLReactor sender)
	{
		ClosePopup(-1);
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
		// Page turns react only on the frame a press starts, while scrolling reacts for as long as
		// the input is held.
		if (PadInput.GetTriggerNow(PadInput.TriggerRight) || Input.GetKeyDown(KeyCode.RightArrow) || Input.GetKeyDown(KeyCode.D))
		{
			OnClickNext(null);
			Res.Play(Res.SE.Decide);
		}
		else if (PadInput.GetTriggerNow(PadInput.TriggerLeft) || Input.GetKeyDown(KeyCode.LeftArrow) || Input.GetKeyDown(KeyCode.A))
		{
			OnClickPrev(null);
			Res.Play(Res.SE.Decide);
		}
		else if ((PadInput.GetTrigger(PadInput.TriggerUp) || Input.GetKey(KeyCode.UpArrow) || Input.GetKey(KeyCode.W)) && InputIntervalCheck())
		{
			ScrollUp();
		}
		else if ((PadInput.GetTrigger(PadInput.TriggerDown) || Input.GetKey(KeyCode.DownArrow) || Input.GetKey(KeyCode.S)) && InputIntervalCheck())
		{
			ScrollDown();
		}
	}

	private void ScrollUp()
	{
		Vector2 anchoredPosition = scrollRect.content.anchoredPosition;
		anchoredPosition.y -= 100f;
		if (anchoredPosition.y <= 0f)
		{
			anchoredPosition.y = 0f;
		}
		scrollRect.content.anchoredPosition = anchoredPosition;
	}

	private void ScrollDown()
	{
		Vector2 viewSize = (scrollRect.transform as RectTransform).sizeDelta;
		Vector2 contentSize = scrollRect.content.sizeDelta;
		Vector2 anchoredPosition = scrollRect.content.anchoredPosition;
		anchoredPosition.y += 100f;
		// Content shorter than the view never scrolls; otherwise y stops at contentSize.y -
		// viewSize.y, e.g. content 800 and view 500 cap it at 300, so a step from 250 lands on
		// 300.
		if (!(contentSize.y < viewSize.y))
		{
			if (anchoredPosition.y >= contentSize.y - viewSize.y)
			{
				anchoredPosition.y = contentSize.y - viewSize.y;
			}
			scrollRect.content.anchoredPosition = anchoredPosition;
		}
	}

	private bool InputIntervalCheck()
	{
		// The time updates only when a step is allowed, so held up or down input scrolls at most
		// once per 0.2 seconds.
		if (Time.time - prevInputTime >= 0.2f)
		{
			prevInputTime = Time.time;
			return true;
		}
		return false;
	}

	private void SetHelpPage(int index)
	{
		// Hides the old page before currentPage changes; on the first show both are page 0.
		listHelpObj[(int)currentPage].SetActive(false);
		// The index wraps into 0 to 7, so the Credit page is reached this way too.
		index = ZLMath.IndexOperation(index, 7);
		currentPage = (Page)index;
		listHelpObj[(int)currentPage].SetActive(true);
		scrollRect.verticalNormalizedPosition = 1f;
		// Passes the 1-based page number and the name count, e.g. Credit gives 8 and 8.
		lblPageNum.text = string.Format(Res.ToText(Res.Str.HelpPage, 0), (int)(currentPage + 1), System.Enum.GetNames(typeof(Page)).Length);
	}
}
