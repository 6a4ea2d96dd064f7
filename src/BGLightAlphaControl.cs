/*
 * Loops a sprite's alpha along an Inspector-set animation curve, using unscaled time so it keeps
 * running when the time scale changes. Awake caches the SpriteRenderer, and the coroutine started
 * in Start uses it every frame.
 */
using UnityEngine;
using System.Collections;

public class BGLightAlphaControl : MonoBehaviour {
    [SerializeField]
    private AnimationCurve animCurve;
    [SerializeField]
    private float cycleTime = 3.0f;

    private SpriteRenderer myRenderer;

    private void Awake()
    {
        this.myRenderer = this.GetComponent<SpriteRenderer>();
    }

    private void Start()
    {
        this.StartCoroutine(AnimRoutine());
    }

    IEnumerator AnimRoutine()
    {
        var countTime = 0.0f;

        while (true)
        {
            // 何度もまわす
            countTime += Time.unscaledDeltaTime;
            // Subtracting instead of zeroing keeps the overshoot. With cycleTime 3 and countTime
            // 3.02, the next cycle starts at 0.02.
            if (countTime >= this.cycleTime)
            {
                countTime = countTime - this.cycleTime;
            }

            // カウントタイムから全体の Perを取りアニメーションカーブをまわす
            var per = countTime / this.cycleTime;
            this.myRenderer.SetAlpha(animCurve.Evaluate(per));

            yield return null;
        }
    }
}
