/*
 * Cut-in effect offering a completion sound and an onAddScore callback, which is invoked only when
 * set.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class BlockPerfectEffect : CutInEffect
{
    public Action onAddScore;

    public void PlayEffectSE()
    {
        Res.Play(Res.SE.CompleteEffect);
    }

    public void AddPerfectScore()
    {
        if (this.onAddScore != null)
        {
            this.onAddScore();
        }
    }
}
