/*
 * Cut-in effect that runs the base animator with a completion callback and plays the round-start
 * sound.
 */
using UnityEngine;
using System;

public class ChallengeStartEffect : CutInEffect
{
    public Action OnShowStart = null;

	public void StartAnimation(Action onComplete)
	{
		this.StartAnimator (onComplete);
	}

	public void PlayStartSE()
	{
		SoundManager.PlaySE(Res.SE.RoundStart);
	}
}
