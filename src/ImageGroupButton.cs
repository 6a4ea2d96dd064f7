/*
 * Base for buttons that belong to an ImageButtonGroupController. The controller calls OnSelect and
 * OnDeselect, and subclasses decide how those look.
 */
using UnityEngine;
using ZalneLia.Extension.UIComponent;

public abstract class ImageGroupButton : ImageButton , IZLGroup
{
	public ImageButtonGroupController groupController;

	public int indexGroup
	{
		get
		{
			if( groupController != null )
			{
				// IndexOf gives -1 when this button is missing from the list, the same value as
				// having no controller.
				return groupController.listGroup.IndexOf( this );
			}
			return -1;
		}
	}

	public void SetGroupController( ZLGroupController controller )
	{
		// A controller of any other type leaves groupController null.
		groupController = controller as ImageButtonGroupController;
	}

	public void OnSelect()
	{
		OnSelectGroup();
	}

	public void OnDeselect()
	{
		OnDeselectGroup();
	}

	protected abstract void OnSelectGroup();
	protected abstract void OnDeselectGroup();
}
