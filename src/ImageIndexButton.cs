/*
 * An ImageRadioButton that stores an integer index and calls the enter and exit focus handlers
 * after the base pointer handling, but only while the application window has focus.
 */
using UnityEngine;
using UnityEngine.UI;
using ZalneLia.Extension.UIComponent;
using UnityEngine.EventSystems;

public class ImageIndexButton : ImageRadioButton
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

	public override void OnPointerEnter( PointerEventData eventData )
	{
		base.OnPointerEnter( eventData );
		
		if ( delegateOnEnterFocus != null && isFocusAppWindow )
		{
			delegateOnEnterFocus( this );
		}
	}

	/// <summary>
	/// The exit handlers are called here, on the raw pointer exit, after the base handling.
	/// </summary>
	public override void OnPointerExit( PointerEventData eventData )
	{
		base.OnPointerExit( eventData );
		
		if ( delegateOnExitFocus != null && isFocusAppWindow )
		{
			delegateOnExitFocus( this );
		}
	}
}
