/*
 * Component that plays the round-get sound when PlayCompleteSE is called.
 */
using UnityEngine;
using UnityEngine.UI;

public class TableCompleteEffect : MonoBehaviour
{
    public void PlayCompleteSE()
    {
        Res.Play(Res.SE.RoundGet);
    }
}
