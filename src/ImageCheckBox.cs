/*
 * Builds a check box on ImageButton. Each reaction flips isChecked, and the child Image named
 * "Check" is enabled only while checked. OnValidate and OnPrepare reapply that state.
 */
using UnityEngine;
using UnityEngine.UI;
using ZalneLia.Extension.UIComponent;

public class ImageCheckBox : ImageButton
{
	private Image imgCheck;

	[SerializeField]
	protected bool isChecked = false;

	private Image ImageCheck
	{
		get
		{
			if( imgCheck == null )
			{
				// Looked up by name on first use and cached. Reset creates the child when the
				// lookup finds nothing.
				imgCheck = this.FindChildComponent< Image >( "Check" );
			}
			return imgCheck;
		}
	}

	protected override void Reset()
	{
		base.Reset();

		if( ImageCheck == null )
		{
			var objCheck = new GameObject( "Check" );

			imgCheck = objCheck.AddComponent< Image >();
			imgCheck.transform.SetParentAndZero( transform );
		}
	}

	public bool IsChecked
	{
		// Setting the value also refreshes the check image at once.
		set
		{
			isChecked = value;
			OnChangeImage();
		}

		get
		{
			return isChecked;
		}
	}

	protected override void OnValidate()
	{
		base.OnValidate();

		OnChangeImage();
	}

	protected override void StartReact()
	{
		base.StartReact();

		// The state flips when a reaction starts, after the base start.
		IsChecked = !IsChecked;
	}

	protected virtual void OnChangeImage()
	{
		if( ImageCheck != null )
		{
			ImageCheck.enabled = isChecked;
		}
	}

	public override void OnPrepare()
	{
		base.OnPrepare();

		OnChangeImage();
	}
}
