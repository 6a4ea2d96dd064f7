/*
 * Cut-in effect that runs the base animator with a completion callback and plays the round-finish
 * sound.
 */
using UnityEngine;
using System;

public class FinishEffect:CutInEffect
{
	public void StartAnimation(Action onComplete)
	{
		this.StartAnimator (onComplete);
	}

	public void PlayFinishSE()
	{
		SoundManager.PlaySE(Res.SE.RoundFinish);
	}
}
