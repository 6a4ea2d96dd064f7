/*
 * Relays begin-drag, drag and pointer-down events from the GameObject it is attached to into
 * assignable callbacks. DragableCharacter adds it to its base and costume images and points the
 * callbacks at its own handlers.
 */
using UnityEngine;
using System;
using UnityEngine.UI;
using UnityEngine.EventSystems;

/// <summary>
/// ドラッグ可能イメージ
/// </summary>
public class DragableImage : MonoBehaviour,
    IBeginDragHandler, IDragHandler, IPointerDownHandler
{
    public Action<PointerEventData> OnCharaBeginDrag = null;
    public Action<PointerEventData> OnCharaDrag = null;
    public Action<PointerEventData> OnCharaClick = null;

    public void OnBeginDrag( PointerEventData eventData )
    {
        // An unassigned callback makes the event a no-op.
        if(this.OnCharaBeginDrag != null) {
            this.OnCharaBeginDrag( eventData );
        }
    }

    public void OnDrag( PointerEventData eventData )
    {
        if(this.OnCharaDrag != null) {
            this.OnCharaDrag( eventData );
        }
    }

    public void OnPointerDown( PointerEventData eventData )
    {
        if(this.OnCharaClick != null) {
            this.OnCharaClick( eventData );
        }
    }
}
