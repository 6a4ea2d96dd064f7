/*
 * Moves a bonus object to a target point over half a second and passes the score to a callback on
 * arrival. It then hides its image, stops its glitter particles and destroys itself one second
 * later. The image and particle system are found by child name on first use and cached.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class TimeBonusTransporter : MonoBehaviour
{
    private float moveTime = 0.5f;
    private Image imgCore = null;
    private Image ImageCore
    {
        get
        {
            if (this.imgCore == null)
            {
                this.imgCore = this.FindChildComponent<Image>("imgCandy");
            }
            return this.imgCore;
        }
    }

    private ParticleSystem gitterParticle = null;
    private ParticleSystem GitterParticle
    {
        get
        {
            if (this.gitterParticle == null)
            {
                this.gitterParticle = this.FindChildComponent<ParticleSystem>("gitter");
            }
            return this.gitterParticle;
        }
    }

    public void StartMove(Vector3 endPoint, int score, Action<int> callBack)
    {
        this.StartCoroutine(MoveRoutine(endPoint, score, callBack));
    }

    private IEnumerator MoveRoutine(Vector3 endPoint, int score, Action<int> callBack)
    {
        var startPoint = this.transform.position;

        float countTime = 0.0f;
        // t can pass 1 on the last frame, but Lerp clamps it and the position is set to endPoint
        // afterward, so arrival is exact.
        while (countTime < this.moveTime)
        {
            countTime += Time.deltaTime;
            var t = countTime / this.moveTime;

            this.transform.position = Vector3.Lerp(startPoint, endPoint, t);

            yield return null;
        }

        this.transform.position = endPoint;
        // The callback gets the score exactly once, before the fade; a null callback is skipped.
        if (callBack != null)
        {
            callBack(score);
        }


        //演出
        ImageCore.SetAlpha(0.0f);

        this.GitterParticle.Stop();

        // Waiting one second gives the stopped particle system time before the whole object is
        // destroyed.
        yield return new WaitForSeconds(1.0f);

        Destroy(this.gameObject);
    }
}
