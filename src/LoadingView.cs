/*
 * Tints every listed text image with one randomly chosen colour, then fires one of ten show
 * triggers picked at random. The caller's callback is stored so that FinishAnimation can invoke it
 * later.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class LoadingView : BaseView
{
	public System.Action CompleteShowAnim;

	[SerializeField]
	private List<Image> imgTextList;

	[SerializeField]
	private List<Color> imgTextColors;

	private static readonly int[] TriggerActShow = new int[10]
	{
		Animator.StringToHash("toShow1"),
		Animator.StringToHash("toShow2"),
		Animator.StringToHash("toShow3"),
		Animator.StringToHash("toShow4"),
		Animator.StringToHash("toShow5"),
		Animator.StringToHash("toShow6"),
		Animator.StringToHash("toShow7"),
		Animator.StringToHash("toShow8"),
		Animator.StringToHash("toShow9"),
		Animator.StringToHash("toShow10")
	};

	public void Show(System.Action callback)
	{
		SetTextColor();
		CompleteShowAnim = callback;
		Animator animator = GetComponent<Animator>();
		// Random.Range with int arguments excludes the upper bound, so indices 0 to 9 are all
		// possible.
		int trigger = TriggerActShow[Random.Range(0, TriggerActShow.Length)];
		animator.SetTrigger(trigger);
	}

	private void SetTextColor()
	{
		Color color = imgTextColors[Random.Range(0, imgTextColors.Count)];
		for (int i = 0; i < imgTextList.Count; i++)
		{
			imgTextList[i].color = color;
		}
	}

	public void FinishAnimation()
	{
		CompleteShowAnim();
	}
}
