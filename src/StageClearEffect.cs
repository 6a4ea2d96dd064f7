/*
 * Stage-clear cut-in with no behavior of its own beyond CutInEffect.
 */
using UnityEngine;
using UnityEngine.UI;

public class StageClearEffect : CutInEffect
{
}
