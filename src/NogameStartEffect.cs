/*
 * Cut-in effect whose StartAnimation runs the base animator with the completion callback.
 */
using UnityEngine;
using System;

public class NogameStartEffect : CutInEffect
{
	public void StartAnimation(Action onComplete)
	{
		this.StartAnimator (onComplete);
	}
}
