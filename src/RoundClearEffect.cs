/*
 * Round-clear cut-in that plays the round-start sound and can detach its child RoundClearParticle,
 * which is found by name on first use and cached.
 */
using UnityEngine;
using UnityEngine.UI;

public class RoundClearEffect : CutInEffect
{
    Transform roundClearparticle = null;
    Transform RoundClearparticle
    {
        get
        {
            if (this.roundClearparticle == null)
            {
                this.roundClearparticle = this.transform.Find("RoundClearParticle");
            }
            return this.roundClearparticle;
        }
    }

    public void StartRoundClearParticle()
    {
        RoundClearparticle.gameObject.SetActive(true);
        // Reparenting the particle to this effect's parent keeps it independent of this transform.
        // Taking the effect's sibling index places it just before the effect.
        RoundClearparticle.SetParent(this.transform.parent);
        RoundClearparticle.SetSiblingIndex(this.transform.GetSiblingIndex());
    }

    public void PlayEffectSE()
    {
        Res.Play(Res.SE.RoundStart);
    }
}
