/*
 * Adds an "Icon" child Image to the button. The icon is found by name and created on Reset if it
 * is missing. Whenever the enabled state changes, the icon copies the base image color that the
 * base class has just set.
 */
using UnityEngine;
using UnityEngine.UI;

namespace ZalneLia.Extension.UIComponent
{
	[AddComponentMenu("ZalneLia/UIComponent/UIIconButton")]
	public class ZLUIIconButton : ZLUIButton
	{
		protected Image icon;
		public Image Icon
		{
			get
			{
				if(icon == null)
				{
					icon = this.FindChildComponent<Image>(ObjNameIcon);
				}

				return icon;
			}
		}
		protected const	string	ObjNameIcon = "Icon";

		
		protected virtual void InitIcon()
		{
			var o = new GameObject(ObjNameIcon, typeof(RectTransform));
			icon = o.AddComponent<Image>();
			icon.transform.SetParent(transform);
			// Being the first sibling, the icon draws behind the label and any other children.
			icon.transform.SetAsFirstSibling();
			icon.rectTransform.anchorMin = new Vector2(0.5f, 0.5f);
			icon.rectTransform.anchorMax = new Vector2(0.5f, 0.5f);
			icon.rectTransform.pivot = new Vector2(0.5f, 0.5f);
			float w = rectTransform.rect.width * 0.5f;
			float h = rectTransform.rect.height * 0.5f;
			// A square with a side of half the button height, centred a quarter width right of the
			// middle. A 200×60 button gets a 30×30 icon at x = 50.
			icon.rectTransform.sizeDelta = new Vector2(h, h);
			icon.rectTransform.localPosition = new Vector3(w * 0.5f, 0, 0);
			icon.color = colorIconBackup;
		}
		protected Color				colorIconBackup = Color.white;

		protected override void Reset()
		{
			base.Reset();
			if(Icon == null)
			{
				InitIcon();
			}
		}
		protected override void OnChangeEnable(bool enable)
		{
			base.OnChangeEnable(enable);
			// Runs after the base tinting so the icon matches the image; it needs Icon to exist.
			Icon.color = baseImage.color;
		}
	}
}
