/*
 * Toggles a checked state each time a reaction starts and shows imageChecked or imageUnchecked on
 * the base image. The sprite is refreshed on prepare, on validation and on every change to
 * IsChecked.
 */
using UnityEngine;
using UnityEngine.UI;

namespace ZalneLia.Extension.UIComponent
{
	[AddComponentMenu("ZalneLia/UIComponent/UICheckBox")]
	public class ZLUICheckBox : ZLUIButton
	{
		[SerializeField]
		protected Sprite	imageUnchecked;
		[SerializeField]
		protected Sprite	imageChecked;
		[SerializeField]
		protected bool		isChecked = false;
		public bool			IsChecked
		{
			get { return isChecked;	}
			set
			{
				isChecked = value;
				OnChangeImage();
			}
		}

		//	Reaction
		protected override void OnValidate()
		{
			base.OnValidate();
			
			OnChangeImage();
		}

		protected override void StartReact()
		{
			base.StartReact();
			
			// Toggles through the property so the sprite follows.
			IsChecked = !IsChecked;
		}

		//	Private
		private void OnChangeImage()
		{
			// If the sprite for the current state is null, the current sprite is left as it is.
			if(isChecked && imageChecked != null && refBaseImage != null)
			{
				refBaseImage.sprite		= imageChecked;
			}

			if(!isChecked && imageUnchecked != null && refBaseImage != null)
			{
				refBaseImage.sprite	= imageUnchecked;
			}
		}

		public override void OnPrepare()
		{
			base.OnPrepare();
			
			OnChangeImage();
		}
	}
}
