/*
 * Round-start cut-in that resizes its round-name image, cached from the child imgRoundName, to its
 * sprite's native size and then runs the base animator. It also offers the round-start and win
 * sounds. The round argument is not used in the resizing.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class RoundStartEffect : CutInEffect
{
    private Image imgRoundName = null;
    private Image ImageRoundName
    {
        get
        {
            if (this.imgRoundName == null)
            {
                this.imgRoundName = this.FindChildComponent<Image>("imgRoundName");
            }
            return this.imgRoundName;
        }
    }

    public void StartAnimator(int round, Action _callback)
    {
        this.ImageRoundName.SetNativeSize();

        this.StartAnimator(_callback);
    }

    public void PlayEffectSE()
    {
        Res.Play(Res.SE.RoundStart);
    }

    public void PlayGoSE()
    {
        SoundManager.PlaySE(Res.SE.WinEffect);
    }
}
