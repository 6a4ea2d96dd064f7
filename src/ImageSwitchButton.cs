/*
 * A toggle built on ImageButton. Each reaction start flips isChecked and swaps the base image to
 * spriteChecked or spriteUnChecked. OnValidate and OnPrepare reapply the sprite.
 */
using UnityEngine;

public class ImageSwitchButton : ImageButton
{
	[SerializeField]
	protected bool isChecked = false;
	[SerializeField]
	private Sprite spriteUnChecked;
	[SerializeField]
	private Sprite spriteChecked;

	public bool IsChecked
	{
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

		// The flip happens after the base start and refreshes the sprite through the setter.
		IsChecked = !IsChecked;
	}

	private void OnChangeImage()
	{
		if( IsChecked )
		{
			// A null sprite for the current state leaves the base image unchanged.
			if( spriteChecked != null )
			{
				this.baseImage.sprite = spriteChecked;
			}
		}
		else
		{
			if( spriteUnChecked != null )
			{
				this.baseImage.sprite = spriteUnChecked;
			}
		}
	}

	public override void OnPrepare()
	{
		base.OnPrepare();

		OnChangeImage();
	}
}
