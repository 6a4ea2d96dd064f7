/*
 * Wraps an Animator hide sequence: PlayHideAnim stores a callback and fires the trigger, and
 * FinishHideAnim later runs it.
 */
using System;
using UnityEngine;

public class TitleTop : BaseView
{
	public Action CompleteHideAnim;
	static readonly int TriggerActHide = Animator.StringToHash("toHide");
	static readonly int TriggerActHideIdle = Animator.StringToHash("HideIdle");

	public void PlaySE()
    {
        Res.Play(Res.SE.TitleHide);
    }

	public void PlayHideAnim(Action callback)
	{
		CompleteHideAnim = callback;

		GetComponent<Animator>().SetTrigger(TriggerActHide);
	}

	public void PlayHideIdleAnim()
    {
		GetComponent<Animator>().SetTrigger(TriggerActHideIdle);
	}

	public void FinishHideAnim()
	{
		// Needs PlayHideAnim to have stored a callback first.
		CompleteHideAnim.Invoke();
	}
}
