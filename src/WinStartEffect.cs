/*
 * Cut-in effect whose StartAnimation runs the base animator with the completion callback.
 */
using UnityEngine;
using System;

public class WinStartEffect : CutInEffect
{
    public void StartAnimation(Action onComplete)
    {
        this.StartAnimator(onComplete);
    }
}
