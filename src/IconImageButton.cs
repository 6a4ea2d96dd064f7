/*
 * Adds an icon Image to an ImageButton. Reset creates a child named "Icon" when none is found, and
 * each enable change copies the base image's color onto the icon, so the icon dims along with the
 * button.
 */
using UnityEngine;
using UnityEngine.UI;

using ZalneLia.Extension.UIComponent;


public class IconImageButton : ImageButton
{
	protected Image icon;

	public Image Icon
	{
		get
		{
			if( null == icon )
			{
				icon = this.FindChildComponent< Image >( ObjNameIcon );
			}
			return icon;
		}
	}

	protected const string ObjNameIcon = "Icon";

	protected Color colorIconBackup = Color.white;


	protected virtual void InitIcon()
	{
		var iconObj = new GameObject( ObjNameIcon, typeof(RectTransform) );

		icon = iconObj.AddComponent< Image >();
		icon.transform.SetParentAndZero( transform );
		// As first sibling the icon is drawn before the button's other children, so they sit on
		// top of it, and with raycastTarget off it never takes touches from the button.
		icon.transform.SetAsFirstSibling();
		icon.raycastTarget = false;

		icon.color = colorIconBackup;
	}

	protected override void Reset()
	{
		base.Reset();

		if( null == Icon )
		{
			InitIcon();	
		}
	}

	protected override void OnChangeEnable( bool enable )
	{
		base.OnChangeEnable( enable );

		// Runs after the base call, so the icon takes the color the base class has just set.
		Icon.color = baseImage.color;
	}
}
