/*
 * Shows a costume-change cut-in: the silhouette image is swapped to the character's stand sprite
 * for the chosen costume, then the base cut-in animation runs with the caller's callback.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using ZalneLia.Extension.UIComponent;

/// <summary>
/// 衣装変更演出
/// </summary>
public class CostumeChangeEffect : CutInEffect
{
	private Image imgSilhouette = null;

	private Image ImageSilhouette
	{
		get
		{
			// Found by child name on first use and cached for later calls.
			if ( this.imgSilhouette == null )
			{
				this.imgSilhouette = this.FindChildComponent<Image>( "imgSilhouette" );
			}
			return this.imgSilhouette;
		}
	}

    public void StartAnimator( CharacterDef.Chara chara, int costumeID, Action _callBack = null )
    {
		this.ImageSilhouette.sprite = Resources.Load<Sprite>( CharacterDef.GetStandImagePath( chara, costumeID ) );
        this.ImageSilhouette.SetNativeSize();

		this.StartAnimator( _callBack, true );
	}
}
