/*
 * Keeps a single selected ImageGroupButton among the items in listGroup. OnChangeFocus calls
 * OnSelect on the matching button and OnDeselect on every other one. OnChangeCursorFocus moves
 * only the hover focus and leaves the selection as it is.
 */
using UnityEngine;
using ZalneLia.Extension.UIComponent;

public class ImageButtonGroupController : ZLGroupController
{
	[SerializeField] protected ImageGroupButton current = null;

	public ImageGroupButton Current
	{
		set
		{
			// Values that fail IsMatchItem are ignored, and current keeps its value.
			if( IsMatchItem( value ) )
			{
				OnChangeFocus( value );
			}
		}

		get
		{
			return current;
		}
	}

	protected override void OnValidate()
	{
		base.OnValidate();

		if( !IsMatchItem( current ) )
		{
			current = null;
		}
	}

	protected override bool IsMatchItem( ZLReactor reactor )
	{
		return reactor as ImageGroupButton != null;
	}

	public override void OnChangeFocus( ZLReactor reactor )
	{
		// Selecting the current button again does nothing.
		if( current == reactor )
		{
			return;
		}

		// If the reactor is not in the list, every button is deselected and current keeps its old
		// value.
		foreach( ImageGroupButton group in listGroup )
		{
			if( group == reactor )
			{
				group.OnSelect();
				current = group;
			}
			else
			{
				group.OnDeselect();
			}
		}
	}

	public virtual void OnChangeCursorFocus( ZLReactor reactor )
	{
		foreach( ImageGroupButton group in listGroup )
		{
			if( group == reactor )
			{
				group.SetFocus();
			}
			else
			{
				group.SetUnfocus();
			}
		}
	}
}
