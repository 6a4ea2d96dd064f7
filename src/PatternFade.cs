/*
 * Plays a one-second pattern fade on this object's SpriteRenderer, then invokes the callback and
 * destroys itself. StartFade picks a random pattern material and starts FadeRoutine, which raises
 * the shader's fade level from 0 to 1.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class PatternFade : MonoBehaviour
{
    //パターンの透過
    private const int PatternCount = 5;
    private const string ShaderPropartyFadeLevel = "_FadeLevel";
    private const float FadeTime = 1.0f;

    private Material fadeMaterial;

    private SpriteRenderer fadeSprite;

    private OnFadeFinish delegateFadeFinish;
    public delegate void OnFadeFinish();

    public void StartFade(OnFadeFinish callback) {
        fadeSprite = GetComponent<SpriteRenderer>();

        //どの指紋がランダムで起動
        int index = UnityEngine.Random.Range(1, PatternCount + 1);
        // Random.Range with ints excludes the upper bound, so index runs from 1 to 5 and is
        // formatted with two digits, as in 03.
        string path = "Materials/FadePattern/PatternFade" + string.Format("{0:00}", index);
        // A copy, so setting _FadeLevel leaves the shared asset unchanged.
        fadeMaterial = Material.Instantiate(Resources.Load<Material>(path));
        fadeSprite.material = fadeMaterial;

        delegateFadeFinish = callback;

        StartCoroutine(FadeRoutine());

    }

    private IEnumerator FadeRoutine() {
        // Real time keeps the fade running even when Time.timeScale is 0; at 0.25 seconds the
        // level is 0.25.
        float startTime = Time.realtimeSinceStartup;
        while(true)
        {
            float level = (Time.realtimeSinceStartup - startTime) / FadeTime;
            if(level >= 1) { level = 1; }

            //フェードの強さをshaderに反映
            fadeMaterial.SetFloat(ShaderPropartyFadeLevel, level);

            //フェードが終わったら
            if(level >= 1) { break; }
            yield return null;
        }
        yield return null;

        //callbackを読んだら終了
        if(delegateFadeFinish != null) {
            delegateFadeFinish();
        }
        Destroy(gameObject);
    }
}
