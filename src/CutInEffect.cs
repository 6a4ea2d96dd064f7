using System;
using UnityEngine;

/// <summary>
/// カットイン演出を司るクラス
/// </summary>
[RequireComponent(typeof(Animator))]
public class CutInEffect : MonoBehaviour
{
    /// <summary>カットインのアニメーションがアタッチされたTransform</summary>
    protected Animator refAnimator;

    /// <summary>カットインのアニメーションがアタッチされたTransform</summary>
    protected Animator myAnimator
    {
        get
        {
            if (refAnimator == null)
            {
                refAnimator = GetComponent<Animator>();
            }
            return refAnimator;
        }
    }

    /// <summary>アニメーションスタートトリガーのID</summary>
    protected static int AnimationTriggerStart = Animator.StringToHash("Start");

    /// <summary>アニメーションが終わった後に実行するメソッドのデリゲート</summary>
    protected Action callBack;

    /// <summary>アニメーションが終わった後にオブジェクトを破棄するかどうか(自動:true/標準)</summary>
    protected bool isAutoDestroy = true;

    /// <summary>アニメーションを有効にする</summary>
    /// <param name="_callBack">アニメーションが終わった後に実行するデリゲート(カットインはこれを使いたいケースが多いのでsetを省略できるようにしました</param>
    public virtual void StartAnimator(Action _callBack = null, bool _isAutoDestroy = true)
    {
        this.callBack = _callBack;
        this.isAutoDestroy = _isAutoDestroy;
        gameObject.SetActive(true);
        myAnimator.SetTrigger(AnimationTriggerStart);
    }

    /// <summary>アニメーションが終わったらこれ呼んで</summary>
    public void OnFinishAnimation()
    {
        if (callBack != null)
        {
            callBack();
        }

        // 指定されてる限りゲーム側でDestroyしてくれます
        // なのでアニメーションが終わったらここ必ず呼んで
        if (isAutoDestroy)
        {
            // Auto destroy runs after the callback, so the callback still sees this object alive.
            Destroy(gameObject);
        }
    }
}
