/*
 * VS cut-in instantiated from a Resources prefab under a given parent. SetChara spawns the
 * character model into the layout transform and, when a name image is assigned, loads the
 * character's name sprite. StartAnimator ignores its round argument and runs the base animator.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class VSCharacterDispEffect : CutInEffect
{
    private const string MyPath = "Prefabs/GamePlay/VSCharacterPanel";

    [SerializeField]
    private Image imgCharaName = null;
    [SerializeField]
    private Transform transformCharaLayout = null;

    public Action OnShowStart = null;

    private Character imgChara = null;

    /// <summary>
    /// VSのエフェクト生成
    /// </summary>
    /// <param name="parent">親</param>
    /// <returns></returns>
    public static VSCharacterDispEffect CreateEffect(Transform parent)
    {
        return GameObject.Instantiate(Resources.Load<VSCharacterDispEffect>(MyPath), parent);
    }

    public void StartAnimator(int round, Action _callback)
    {
        this.StartAnimator(_callback);
    }

    public void SetChara(CharacterDef.Chara chara)
    {
        // Only one character instance is kept, so the previous one is destroyed before the new one
        // is spawned.
        if (this.imgChara != null)
        {
            Destroy(this.imgChara.gameObject);
        }
        this.imgChara = GameObject.Instantiate(Resources.Load<Character>(CharacterDef.GetCharacterPrefPath(chara, true)), this.transformCharaLayout);
        if(this.imgCharaName != null)
        {
            this.imgCharaName.sprite = Resources.Load<Sprite>(Res.GetCharaNamePath(chara));
        }
    }

    public void PlayVsSE()
	{
	}

	public void PlayDoorOpenSE()
	{
	}
}
