/*
 * Radio button that stores an integer index and lets callers attach enter and exit focus handlers.
 * The handlers run after the base pointer handling, but only while the application window has
 * focus.
 */
using UnityEngine;
using UnityEngine.UI;
using ZalneLia.Extension.UIComponent;
using UnityEngine.EventSystems;

public class IndexButton : ZLUIRadioButton
{
	[SerializeField]
	protected int buttonIndex = 0;


	public int ButtonIndex
	{
		set
		{
			this.buttonIndex = value;
		}

		get
		{
			return buttonIndex;
		}
	}

	public ZLUITouch.OnTouchEvent	onEnterFocus
	{
		set
		{
			// Null removes all handlers. Removing before adding keeps a handler assigned twice
			// from running twice.
			if ( value == null )
			{
				delegateOnEnterFocus = null;
			}
			else
			{
				delegateOnEnterFocus -= value;
				delegateOnEnterFocus += value;
			}
		}

		get
		{
			return delegateOnEnterFocus;
		}
	}
	public ZLUITouch.OnTouchEvent	onExitFocus
	{
		set
		{
			// Follows the same null-clears and add-once rules as onEnterFocus.
			if ( value == null )
			{
				delegateOnExitFocus = null;
			}
			else
			{
				delegateOnExitFocus -= value;
				delegateOnExitFocus += value;
			}
		}

		get
		{
			return delegateOnExitFocus;
		}
	}
	protected ZLUITouch.OnTouchEvent delegateOnEnterFocus;
	protected ZLUITouch.OnTouchEvent delegateOnExitFocus;

	public override void OnPointerEnter( PointerEventData eventData )
	{
		base.OnPointerEnter( eventData );

		// Each handler gets this button, so a handler shared by many buttons can read ButtonIndex.
		if ( delegateOnEnterFocus != null && isFocusAppWindow )
		{
			delegateOnEnterFocus( this );
		}
	}

	public override void OnPointerExit( PointerEventData eventData )
	{
		base.OnPointerExit( eventData );

		if ( delegateOnExitFocus != null && isFocusAppWindow )
		{
			delegateOnExitFocus( this );
		}
	}
}
