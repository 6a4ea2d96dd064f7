/*
 * Cut-in effect that runs the base animator with a completion callback and plays the ready sound.
 */
using UnityEngine;
using System;

public class ReadyStartEffect : CutInEffect
{
	public void StartAnimation(Action onComplete)
	{
		this.StartAnimator (onComplete);
	}

	public void PlayReadySE()
	{
		SoundManager.PlaySE(Res.SE.Ready);
	}
}
