/*
 * Cross-fades a character background. Each switch moves the current sprite onto an overlay
 * renderer and loads the new sprite into the base renderer. A coroutine then ramps the overlay
 * material's "_FadeLevel" from 0 to 1 over SwitchTime seconds, and a new switch stops any fade
 * still running.
 */
using System.Collections;
using UnityEngine;

public class CharaBGSwitcher : MonoBehaviour {
	[SerializeField]
	float SwitchTime = 0.3f;
	
	SpriteRenderer baseSprite;
	SpriteRenderer BaseSprite
	{
		get
		{
			if (baseSprite == null)
			{
				baseSprite = this.FindChildComponent<SpriteRenderer>("imgBase");
			}
			return baseSprite;
		}
	}
	SpriteRenderer fadeSprite;
	SpriteRenderer FadeSprite
	{
		get
		{
			if (fadeSprite == null)
			{
				fadeSprite = this.FindChildComponent<SpriteRenderer>("imgFade");
				// Keeps the overlay one sorting step above the base renderer, so the old sprite is
				// drawn on top of the new one.
				fadeSprite.sortingOrder = BaseSprite.sortingOrder + 1;
			}
			
			return fadeSprite;
		}
	}
	IEnumerator fadeRoutine;

	const string ShaderPropartyFadeLevel = "_FadeLevel";
	Material fadeMaterial;

	public void SwitchSprite (CharacterDef.Chara chara) {
		if (fadeMaterial == null) {
			fadeMaterial = FadeSprite.material;
		}

		if (fadeRoutine != null) {
			StopCoroutine(fadeRoutine);
			fadeRoutine = null;
		}
		
		var sprite = Resources.Load<Sprite>(Res.GetCharaBGImagePath(chara));

		FadeSprite.sprite = BaseSprite.sprite;
		BaseSprite.sprite = sprite;
		fadeRoutine = FadeRoutine();
		StartCoroutine(fadeRoutine);
	}
	
	IEnumerator FadeRoutine () {
		var startTime = Time.realtimeSinceStartup;
		while (true) {
			// Uses real time, so time scale has no effect; with SwitchTime 0.3, the level is 0.5
			// after 0.15 s and is clamped to exactly 1 before the loop ends.
			float time = (Time.realtimeSinceStartup - startTime) / SwitchTime;
			
			if (time >= 1) {
				time = 1;
			}
			
			fadeMaterial.SetFloat(ShaderPropartyFadeLevel, time);
			
			if (time >= 1) {
				break;
			}
			
			yield return null;
		}
		
		yield return null;
	}
}
