/*
 * Radio button whose checked state comes from its group. After a reaction ends it asks the
 * ImageRadioController found in its parents to select it. The controller then checks this button
 * and unchecks the others through OnSelectGroup and OnDeselectGroup. Being checked shows
 * checkedImage and the focus caption color, and unchecked shows uncheckedImage and the default
 * caption color.
 */
using UnityEngine;
using UnityEngine.UI;
using ZalneLia.Extension.UIComponent;

public class ImageRadioButton : ImageGroupButton
{
	[SerializeField]
	protected Sprite uncheckedImage;
	[SerializeField]
	protected Sprite checkedImage;
	[SerializeField]
	protected bool isChecked = false;
	
	public bool IsChecked
	{
		set
		{
			this.isChecked = value;
			OnChangeImage();
		}
		
		get
		{
			return isChecked;
		}
	}

	protected override void Reset()
	{
		base.Reset();
		// Reset and Awake both look up the controller, so the link exists in the editor and at run
		// time.
		SetGroupController( GetComponentInParent< ImageRadioController >() );
	}
	
	protected override void Awake()
	{
		base.Awake();
		SetGroupController( GetComponentInParent< ImageRadioController >() );
	}

	protected override void OnValidate()
	{
		base.OnValidate();

		OnChangeImage();

		// Ticking isChecked in the inspector makes this the group's selection and unchecks the
		// others.
		if( groupController != null && isChecked )
		{
			groupController.OnChangeFocus( this );
		}
	}


	protected override void EndReact( bool isCanceled )
	{
		base.EndReact( isCanceled );
		
		if ( groupController != null )
		{
			// Runs even when the reaction was canceled.
			groupController.OnChangeFocus( this );
		}
	}

	protected virtual void OnChangeImage()
	{
		if ( baseImage == null )
		{
			return;
		}
		
		if ( isChecked )
		{
			// A missing sprite leaves the current sprite as it is, and only the caption color
			// changes.
			if ( checkedImage != null )
			{
				this.baseImage.sprite = checkedImage;
			}
			
			if ( lblCaption != null )
			{
				lblCaption.color = FocusColor;
			}
		}
		else
		{
			if ( uncheckedImage != null )
			{
				this.baseImage.sprite = uncheckedImage;
			}
			
			if ( lblCaption != null )
			{
				lblCaption.color = DefaultColor;
			}
		}
	}
	public override void OnPrepare()
	{
		base.OnPrepare();
		
		// Clears reactionTime before the image is synced.
		reactionTime = 0f;
		OnChangeImage();
	}

	protected override void OnSelectGroup()
	{
		IsChecked = true;
	}

	protected override void OnDeselectGroup()
	{
		IsChecked = false;
	}
}
