using System.Collections;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// ゲームプレイ中に表示するキャラを扱うクラス
/// </summary>
public class Character : MonoBehaviour
{
    /// <summary>このキャラのタイプ, Prefabで設定</summary>
    [SerializeField]
    private CharacterDef.Chara charaType;
    /// <summary>このキャラのタイプ</summary>
    public CharacterDef.Chara CharaType { get { return charaType; } }

    /// <summary>ベースとなる画像</summary>
    private Image imgBase;

    /// <summary>着替え途中の画像、完成時に表示する</summary>
    private Image imgCostume;

    /// <summary>ベースのImage</summary>
    private Image ImageBase
    {
        get
        {
            if (imgBase == null)
            {
                imgBase = this.FindChildComponent<Image>("imgBase");
                // Base is filled from the bottom and the costume from the top, so the two share
                // one boundary when their amounts add up to 1.
                imgBase.type = Image.Type.Filled;
                imgBase.fillMethod = Image.FillMethod.Vertical;
                imgBase.fillOrigin = (int)Image.OriginVertical.Bottom;
            }
            return imgBase;
        }
    }

    /// <summary>着替え用のImage</summary>
    private Image ImageCostume
    {
        get
        {
            if (imgCostume == null)
            {
                imgCostume = this.FindChildComponent<Image>("imgCostume");
                imgCostume.type = Image.Type.Filled;
                imgCostume.fillMethod = Image.FillMethod.Vertical;
                imgCostume.fillOrigin = (int)Image.OriginVertical.Top;
            }
            return imgCostume;
        }
    }

    /// <summary>キャラ動作用TransformがアタッチされているルートのTransform</summary>
    private Transform refCharacterRoot;

    /// <summary>キャラ動作用TransformがアタッチされているルートのTransform</summary>
    public Transform CharacterRoot
    {
        get
        {
            if (refCharacterRoot == null)
            {
                refCharacterRoot = transform.Find("characterRoot");
            }
            return refCharacterRoot;
        }
    }

    /// <summary>マスクRectTransform</summary>
    private RectTransform refSubRoot;

    /// <summary>マスクRectTransform</summary>
    public RectTransform SubRoot
    {
        get
        {
            if (refSubRoot == null)
            {
                refSubRoot = CharacterRoot.FindChildComponent<RectTransform>("SubRoot");
            }
            return refSubRoot;
        }
    }

    /// <summary>マスクキャンセル地点を決めるオブジェクトのTransform</summary>
    Transform maskTopPoint;

    /// <summary>マスクキャンセル地点を決めるオブジェクトのTransform</summary>
    private Transform MaskTopPoint
    {
        get
        {
            if (maskTopPoint == null)
            {
                maskTopPoint = SubRoot.Find("maskTopPoint");
            }
            return maskTopPoint;
        }
    }

    /// <summary>Canvasをゲットする</summary>
    private CanvasScaler refRenderCanvas;

    /// <summary>Canvasをゲットする</summary>
    private CanvasScaler renderCanvas
    {
        get
        {
            if (refRenderCanvas == null)
            {
                refRenderCanvas = this.transform.root.GetComponent<CanvasScaler>();
            }
            return refRenderCanvas;
        }
    }

    /// <summary>ベース画像のWidthとHeightをゲットする</summary>
    /// <remarks>単位はピクセル</remarks>
    /// <returns>80pxの人形で480.0,596.8を返す</returns>
    public Vector2 GetBaseSize()
    {
        Vector2 baseSize;
        baseSize = ImageBase.rectTransform.sizeDelta;
        // Scale and pixels-per-unit turn the rect size into pixels, for example 80px becomes 480.0
        // x 596.8.
        baseSize.x *= ImageBase.rectTransform.lossyScale.x * renderCanvas.referencePixelsPerUnit;
        baseSize.y *= ImageBase.rectTransform.lossyScale.y * renderCanvas.referencePixelsPerUnit;
        return baseSize;
    }

    /// <summary>着替え設定する</summary>
    /// <param name="costumeID">着るコスチュームのID、0を指定したらベース画像のみ表示</param>
    /// <param name="isShowCostume">着替え中に表示するのを着替えたい服にしたらtrue</param>
    public void SetCosutume(int costumeID = CharacterDef.CostumeDefault, bool isShowCostume = true)
    {
        // A fill shift still running would overwrite the fill set here.
        if (shiftFillRoutine != null)
        {
            StopCoroutine(shiftFillRoutine);
            shiftFillRoutine = null;
        }

        // 服が0の時の対応
        if (costumeID == CharacterDef.CostumeDefault)
        {
            ImageBase.fillAmount = 1.0f;
            ImageCostume.fillAmount = 0f;
            ImageCostume.enabled = false;

            return;
        }

        // フルパスはアセットごとに異なります
        string standImagePath = CharacterDef.GetStandImagePath(charaType, costumeID);
        // 着替え用のImageにリソースを読み込みます
        var sprite = Resources.Load<Sprite>(CharacterDef.GetStandImagePath(charaType, costumeID));
        ImageCostume.sprite = sprite;
        ImageCostume.SetNativeSize();
        ImageCostume.enabled = true;

        // The fill values are always overwritten by the if/else below.
        ImageBase.fillAmount = isShowCostume ? 0f : 1.0f;
        ImageCostume.fillAmount = isShowCostume ? 1.0f : 1.0f;

        // 着た服の方のfillAmountを1.0にする
        if (isShowCostume)
        {
            ImageBase.fillAmount = 0f;
            ImageCostume.fillAmount = 1.0f;
        }
        else
        {
            ImageBase.fillAmount = 1.0f;
            ImageCostume.fillAmount = 0f;
        }
    }

    /// <summary>服のfillAmount値を設定する</summary>
    /// <remarks>0.7を指定したら上から7割分のキャラが表示される</remarks>
    /// <param name="per">0.0-1.0</param>
    public void SetCostumeFillAmount(float per)
    {
        // プロパティでfillAmount値セットできるようにしようと思ったけど
        // 子でコルーチン動かすと親がdisableになる度nullになるから何回もセットできない
        var sizeH = ImageBase.rectTransform.sizeDelta.y;
        // -540 is half of the 1080 default height, so the canvas bottom edge is used as the
        // origin.
        var sizeY = -540f;
        var _current = ((SubRoot.transform.position.y * renderCanvas.referencePixelsPerUnit) + (sizeH / 2f) - sizeY) * per;
        // The target is the base fill left over. A larger per shows more costume, and the value is
        // measured from the top.
        var _target = (sizeH - _current) / sizeH;
        // Only one fill coroutine runs at a time, and a new request replaces the old one from the
        // current fill.
        if (shiftFillRoutine != null)
        {
            StopCoroutine(shiftFillRoutine);
        }
        shiftFillRoutine = ShiftFillAmountRoutine(_target);
        StartCoroutine(shiftFillRoutine);
    }

    /// <summary>fillAmountをシフトする時間</summary>
    float fillShiftTime = 0.5f;

    /// <summary>シフトのコルーチンのリファレンス</summary>
    IEnumerator shiftFillRoutine;

    /// <summary>服のfillAmount値をコルーチンに従ってシフトさせる</summary>
    /// <param name="targetFillAmount">fillAmountが何秒後にこの値になるか</param>
    IEnumerator ShiftFillAmountRoutine(float targetFillAmount)
    {
        // The lerp starts from the live base fill, so an interrupted shift continues without a
        // jump.
        float currentFillAmount = ImageBase.fillAmount;
        float countTime = 0f;
        while (countTime < fillShiftTime) 
        {
            countTime += Time.deltaTime;
            var f = Mathf.Lerp(currentFillAmount, targetFillAmount, countTime / fillShiftTime);
            ImageBase.fillAmount = f;
            ImageCostume.fillAmount = 1.0f - f;
            yield return null;
        }
        // The loop can stop short of the target because of the frame delta, so the final values
        // are set exactly.
        ImageBase.fillAmount = targetFillAmount;
        ImageCostume.fillAmount = 1.0f - targetFillAmount;
        shiftFillRoutine = null;
    }

    /// <summary>いまfillAmountの位置の座標を調べる</summary>
    public Vector3 GetFilledPosition()
    {
        Vector3 sp = SubRoot.position;
        // The fill edge is measured from the image center: fill 0.5 gives offset 0 and fill 1.0
        // gives +height/2.
        float f = (ImageBase.fillAmount * ImageBase.rectTransform.sizeDelta.y);
        f -= ImageBase.rectTransform.sizeDelta.y / 2f;
        var s = this.transform.lossyScale.y * renderCanvas.referencePixelsPerUnit;
        f *= s;
        sp.y += f / renderCanvas.referencePixelsPerUnit;
        return sp;
    }

    /// <summary>いまfillAmountの位置がマスク設定ポイントを超えたか調べる</summary>
    /// <returns>True:fillAmountの位置がマスク設定ポイントより下にある False:マスク設定ポイント以上にある</returns>
    public bool IsFillAmountOverTopPoint()
    {
        return (GetFilledPosition().y < MaskTopPoint.position.y);
    }

    /// <summary>FillAmountを100%にする</summary>
    public void SetFillAmountAll()
    {
        if (shiftFillRoutine != null)
        {
            StopCoroutine(shiftFillRoutine);
        }

        // A base fill of 0 means the costume covers the whole figure.
        shiftFillRoutine = ShiftFillAmountRoutine(0.0f);
        StartCoroutine(shiftFillRoutine);
    }

    /// <summary>アニメーションするアニメーター</summary>
    Animator refActAnimator;

    /// <summary>アニメーションするアニメーター</summary>
    Animator actAnimator
    {
        get
        {
            if (refActAnimator == null)
            {
                refActAnimator = GetComponent<Animator>();
            }
            return refActAnimator;
        }
    }

    /// <summary>下からの出現初期化アニメットリガー</summary>
    static readonly int TriggerActBottomInit = Animator.StringToHash("ToBottomInit");

    /// <summary>下からの出現アニメットリガー</summary>
    static readonly int TriggerActBottomIn = Animator.StringToHash("ToBottomIn");

    /// <summary>下からの退出アニメットリガー</summary>
    static readonly int TriggerActBottomOut = Animator.StringToHash("ToBottomOut");

    /// <summary>左からの出現初期化アニメットリガー</summary>
    static readonly int TriggerActLeftInit = Animator.StringToHash("ToLeftInit");

    /// <summary>左からの出現アニメットリガー</summary>
    static readonly int TriggerActLeftIn = Animator.StringToHash("ToLeftIn");

    /// <summary>右からの出現初期化アニメットリガー</summary>
    static readonly int TriggerActRightInit = Animator.StringToHash("ToRightInit");

    /// <summary>右からの出現アニメットリガー</summary>
    static readonly int TriggerActRightIn = Animator.StringToHash("ToRightIn");

    /// <summary>アニメーション終了のコールバック</summary>
    OnFinishAnimation delegateFinishAnimation;

    /// <summary>アニメーション終了のデリゲート</summary>
    public delegate void OnFinishAnimation();

    /// <summary>下から出現、初期化</summary>
    public Character ToBottomInit()
    {
        actAnimator.SetTrigger(TriggerActBottomInit);
        return this;
    }

    /// <summary>下から出現</summary>
    public Character ToBottomIn(OnFinishAnimation callback = null)
    {
        delegateFinishAnimation = callback;
        // In and Out cancel each other's pending trigger, so a fast switch does not leave a stale
        // trigger that fires later.
        actAnimator.ResetTrigger(TriggerActBottomOut);
        actAnimator.SetTrigger(TriggerActBottomIn);
        return this;
    }

    /// <summary>下から退出</summary>
    public Character ToBottomOut(OnFinishAnimation callback = null)
    {
        delegateFinishAnimation = callback;
        actAnimator.ResetTrigger(TriggerActBottomIn);
        actAnimator.SetTrigger(TriggerActBottomOut);
        return this;
    }

    /// <summary>左から出現、初期化</summary>
    public Character ToleftInit()
    {
        actAnimator.SetTrigger(TriggerActLeftInit);
        return this;
    }

    /// <summary>左から出現</summary>
    public Character ToLeftIn(OnFinishAnimation callback = null)
    {
        delegateFinishAnimation = callback;
        actAnimator.SetTrigger(TriggerActLeftIn);
        return this;
    }

    /// <summary>右から出現、初期化</summary>
    public Character ToRightInit()
    {
        actAnimator.SetTrigger(TriggerActRightInit);
        return this;
    }

    /// <summary>右から出現</summary>
    public Character ToRightIn(OnFinishAnimation callback = null)
    {
        delegateFinishAnimation = callback;
        actAnimator.SetTrigger(TriggerActRightIn);
        return this;
    }

    /// <summary>アニメーション終了時に呼ばれる</summary>
    public void OnFinishedAnimation()
    {
        if (delegateFinishAnimation != null)
        {
            delegateFinishAnimation();
        }
    }

    /// <summary>顔アニメーションするアニメーターのキャッシュ</summary>
    private Animator refFaceAnimator;

    /// <summary>顔アニメーションするアニメーターのキャッシュ</summary>
    Animator faceAnimator
    {
        get
        {
            if (refFaceAnimator == null)
            {
                refFaceAnimator = this.FindChildComponent<Animator>("faces");
            }
            return refFaceAnimator;
        }
    }

    /// <summary>笑顔を持っているか</summary>
    bool m_HasSmile;

    /// <summary>笑顔を持っているか</summary>
    public bool HasSmile
    {
        get
        {
            if (!isFaceChecked)
            {
                FaceCheck();
            }
            return m_HasSmile;
        }
    }

    /// <summary>恥顔を持っているか</summary>
    bool m_HasShame;

    /// <summary>恥顔を持っているか</summary>
    public bool HasShame
    {
        get
        {
            if (!isFaceChecked)
            {
                FaceCheck();
            }
            return m_HasShame;
        }
    }

    /// <summary>顔チェック済み</summary>
    bool isFaceChecked;

    /// <summary>顔のチェックを行う</summary>
    void FaceCheck()
    {
        // The flag is set first, and missing face children are cached as absent, so the lookup
        // runs only once.
        isFaceChecked = true;
        m_HasSmile = faceAnimator.FindChildComponent<Transform>("face_smile") != null;
        m_HasShame = faceAnimator.FindChildComponent<Transform>("face_flamed") != null;
    }

    /// <summary>通常顔に変える</summary>
    int FaceTriggerToNormal = Animator.StringToHash("ToNormal");

    /// <summary>通常顔に変える</summary>
    public Character ToNormal(float backTime = 0f)
    {
        faceAnimator.SetTrigger(FaceTriggerToNormal);
        SetRainState(backTime);
        return this;
    }

    /// <summary>笑顔に変える</summary>
    int FaceTriggerToSmile = Animator.StringToHash("ToSmile");

    /// <summary>笑顔に変える</summary>
    public Character ToSmile(float backTime = 0f)
    {
        if (!isFaceChecked)
        {
            FaceCheck();
        }
        // A character without the face object ignores the request, and any pending revert timer
        // stays as it was.
        if (!m_HasSmile)
        {
            return this;
        }
        faceAnimator.SetTrigger(FaceTriggerToSmile);
        SetRainState(backTime);
        return this;
    }

    /// <summary>恥顔に変える</summary>
    int FaceTriggerToShame = Animator.StringToHash("ToShame");

    /// <summary>恥顔に変える</summary>
    public Character ToShame(float backTime = 0f)
    {
        if (!isFaceChecked)
        {
            FaceCheck();
        }
        if (!m_HasShame)
        {
            return this;
        }
        faceAnimator.SetTrigger(FaceTriggerToShame);
        SetRainState(backTime);
        return this;
    }

    /// <summary>顔アニメ解消までのコルーチンリファレンス</summary>
    IEnumerator faceRainStateRoutine;

    /// <summary>指定時間後に通常顔へ戻す設定を行う</summary>
    /// <param name="backTime">指定した秒数の経過で待機に戻る</param>
    private void SetRainState(float backTime)
    {
        // まだこの顔し続けるなら一度リセット
        if (faceRainStateRoutine != null)
        {
            StopCoroutine(faceRainStateRoutine);
            faceRainStateRoutine = null;
        }

        // 指定された時間後に通常顔へ戻す
        if (backTime <= 0f)
        {
            return;
        }
        faceRainStateRoutine = FaceRainStateRoutine(backTime);
        StartCoroutine(faceRainStateRoutine);
    }

    /// <summary>指定時間待って通常顔へ戻す</summary>
    /// <param name="time">指定した秒数の経過で待機に戻る</param>
    private IEnumerator FaceRainStateRoutine(float time)
    {
        float countTime = 0f;
        while (countTime < time)
        {
            countTime += Time.deltaTime;
            yield return null;
        }
        // A backTime of 0 makes ToNormal clear this routine's own reference and start no new one.
        ToNormal(0f);
    }

    /// <summary>表情のタイプ</summary>
    public enum FaceKind
    {
        /// <summary>通常</summary>
        Normal,

        /// <summary>笑顔</summary>
        Smile,

        /// <summary>恥顔</summary>
        Shame,
    }

    /// <summary>顔の名前を与えてアニメーションさせる</summary>
    public Character ChangeFace(FaceKind face, float backTime = 0f)
    {
        switch(face)
        {
            case FaceKind.Normal:
                ToNormal(backTime);
                break;

            case FaceKind.Smile:
                ToSmile(backTime);
                break;

            case FaceKind.Shame:
                ToShame(backTime);
                break;
        }
        return this;
    }

    /// <summary>顔アニメーションを停止する</summary>
    public void SetPause() {
        // The reference stays after stopping, so SetResume can continue the same iterator from
        // where it was stopped.
        if (faceRainStateRoutine != null)
        {
            StopCoroutine(faceRainStateRoutine);
        }
    }

    /// <summary>顔アニメーションを再開する</summary>
    public void SetResume() {
        if (faceRainStateRoutine != null)
        {
            // If the routine has already finished, restarting the iterator does nothing.
            StartCoroutine(faceRainStateRoutine);
        }
    }
}
