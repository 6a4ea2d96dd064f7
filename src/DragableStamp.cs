/*
 * Draggable stamp image with five kinds. SetStamp chooses the kind, makes the image hit-testable,
 * activates the object and loads the sprite from Resources by the lowercased kind name. Dragging
 * uses the same start-offset scheme as DragableCharacter and moves this object in its parent's
 * local space while EnableDrag is set. Clicks and drags are reported through onClickStamp and
 * onDragStamp.
 */
using UnityEngine;
using System;
using UnityEngine.UI;
using UnityEngine.EventSystems;

/// <summary>
/// ドラッグ可能なスタンプ
/// </summary>
public class DragableStamp : MonoBehaviour,
    IBeginDragHandler, IDragHandler, IPointerDownHandler
{
    public enum Type
    {
        Yeah,
        Boom,
        Bang,
        Cool,
        Good
    }

    /// <summary>
    /// Gates only dragging; pointer-down clicks fire regardless.
    /// </summary>
    public bool EnableDrag = false;

    private Type m_StampType = Type.Yeah;
    [SerializeField] Image m_ImgBase = null;

    // ドラッグ関係
    private RectTransform rectTransform;
    private RectTransform parentTransform;
    private Vector2 m_PrevPosition;
    private Vector2 m_PrevDragPosition;

    public Type StampType { get { return m_StampType; } }
    public Action<DragableStamp> onClickStamp { get; set; }
    public Action<DragableStamp> onDragStamp { get; set; }

    private const string StampAssetPath = "Image/DressingRoom/stamp/stamp_";



    private void Awake()
    {
        this.rectTransform = GetComponent<RectTransform>();
        // Requires a parent that has a RectTransform, because drag positions are converted into
        // its local space.
        this.parentTransform = transform.parent.GetComponent<RectTransform>();
    }


    /// <summary>
    /// スタンプ設定
    /// </summary>
    /// <param name="stampType"></param>
    public void SetStamp(Type stampType)
    {
        this.m_StampType = stampType;

        // Raycast触れるようにする
        this.m_ImgBase.raycastTarget = true;

        // Reactivates the object, so SetStamp also shows a hidden stamp.
        gameObject.SetActive( true );

        // スタンプ画像設定
        string typeStr = stampType.ToString().ToLower();
        this.m_ImgBase.sprite = Resources.Load<Sprite>(StampAssetPath + typeStr);
    }

    /* ドラッグ関連 --------------------------------------------------------- */
    public void OnBeginDrag( PointerEventData eventData )
    {
        if( !this.EnableDrag ) return;

        // Records the start position and the pointer's start point, so OnDrag applies the total
        // offset from the start of the drag.
        this.m_PrevPosition = this.rectTransform.anchoredPosition;
        this.m_PrevDragPosition = this.GetLocalPosition( eventData.position );
    }

    public void OnDrag( PointerEventData eventData )
    {
        if( !this.EnableDrag ) return;

        Vector2 pos = this.GetLocalPosition( eventData.position );
        // Example: the start position is (0, 0) and the pointer began at (5, 5) and is now at (25,
        // -5), so the stamp moves to (20, -10).
        this.rectTransform.anchoredPosition = this.m_PrevPosition + (pos - this.m_PrevDragPosition);

        if(this.onDragStamp != null) {
            this.onDragStamp( this );
        }
    }

    /// <summary>
    /// ドラッグの際の位置を取得するために親のRectTransformを基準としたローカル座標に変換する
    /// </summary>
    /// <param name="screenPosition"></param>
    /// <returns></returns>
    private Vector2 GetLocalPosition( Vector2 screenPosition )
    {
        Vector2 localPosition = Vector2.zero;
        RectTransformUtility.ScreenPointToLocalPointInRectangle(this.parentTransform, screenPosition, Camera.main, out localPosition);
        return localPosition;
    }
    /* ドラッグ関連 --------------------------------------------------------- */


    public void OnPointerDown( PointerEventData eventData )
    {
        if( this.onClickStamp != null ) {
            this.onClickStamp( this );
        }
    }
}
