/*
 * Makes an arrow button bob sideways forever with a DOTween sequence: it moves out by MoveX over
 * MoveTime, then back to its starting local x, and SetLink ties the tween to this object's
 * lifetime.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class ArrowButtonAnimation : MonoBehaviour
{
    public ArrowTypes ArrowType = ArrowTypes.PREV;

    [SerializeField]
    public GameObject ArrowBtn;

    [SerializeField]
    public int MoveX = 10;

    [SerializeField]
    public float MoveTime = 1.0f;

    public enum ArrowTypes{
        PREV = -1,
        NEXT = 1
    }

    void Awake(){
        if(ArrowBtn == null) { ArrowBtn = this.gameObject; }
        // The enum value is the sign, so MoveX 10 with PREV becomes -10 and the arrow swings left.
        MoveX *= (int)ArrowType;
        var tr = ArrowBtn.transform;
        Vector3 buttonPos = tr.localPosition;
        var sequenceGear = DOTween.Sequence();
        sequenceGear.Append(tr.DOLocalMoveX(buttonPos.x + MoveX, MoveTime).SetEase(Ease.OutSine))
        .Append(tr.DOLocalMoveX(buttonPos.x, MoveTime).SetEase(Ease.OutQuad))
        .SetLoops(-1)
        .SetLink(gameObject);
    }
}
