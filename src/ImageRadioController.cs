/*
 * An ImageButtonGroupController that fills its list from the ImageRadioButtons under it, in Awake
 * and in Reset, and accepts only ImageRadioButtons.
 */
using UnityEngine;
using ZalneLia.Extension.UIComponent;

public class ImageRadioController : ImageButtonGroupController
{
	protected virtual void Awake()
	{
		AddAllChild();
	}
	
	protected virtual void Reset()
	{
		AddAllChild();
	}
	
	protected override bool IsMatchItem( ZLReactor reactor )
	{
		return reactor as ImageRadioButton != null;
	}
	
	protected virtual void AddAllChild()
	{
		// By default GetComponentsInChildren skips inactive objects and includes this GameObject.
		var listChild = GetComponentsInChildren< ImageRadioButton >();
		
		// The list is rebuilt only when the count differs, so the same number of different buttons
		// leaves the old list in place.
		if ( listChild.Length != listGroup.Count )
		{
			listGroup.Clear();
			
			foreach ( var child in listChild )
			{
				AddGroup( child );
			}
		}
	}
}
