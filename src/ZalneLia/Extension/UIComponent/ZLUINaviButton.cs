/*
 * A button inside a ZLUINaviMenu that holds its menu and level. Awake and Reset make sure an
 * "Icon" child exists and attach to the nearest ZLUINaviMenu above, unless a menu was already set.
 * A finished, uncancelled reaction that can still react reports the click to that menu.
 * ResizeByText widens the button to fit its label text.
 */
using UnityEngine;
using UnityEngine.UI;

namespace ZalneLia.Extension.UIComponent
{
	[AddComponentMenu("ZalneLia/UIComponent/UINaviButton")]
	public class ZLUINaviButton : ZLUIButton
	{
		protected Color colorIconBackup = Color.white;
		
		protected int level = 0;
		
		protected ZLUINaviMenu refNaviMenu = null;

		public int Level
		{
			get
			{
				return level;
			}
		}

		protected const	string	IconObjectName = "Icon";
		protected Image icon;
		public Image Icon
		{
			get
			{
				if(icon == null)
				{
					icon = this.FindChildComponent<Image>(IconObjectName);
				}
				return icon;
			}
		}

		/// <summary>
		/// Sets the menu and level directly; a later Awake or Reset keeps this menu because
		/// refNaviMenu is no longer null.
		/// </summary>
		public void Init(ZLUINaviMenu naviMenu, int lvl)
		{
			refNaviMenu = naviMenu;
			level = lvl;
		}
		
		public void ResizeByText()
		{
			if(Label == null)
			{
				return;
			}
			
			if(Label.text != null && Label.text.Length > 0)
			{
				//リサイズ
				float w = label.preferredWidth;
				Vector2 scale = label.rectTransform.localScale;
				Vector2 size = this.rectTransform.sizeDelta;
				// Required width is the scaled text width plus twice the button height. With
				// preferredWidth 100, scale 1 and height 40 that is 180, so a 150-wide button
				// grows to 180. The button only ever grows here.
				float min = w * scale.x + (size.y * 2);
				if(size.x < min)
				{
					size.x = min;
					this.rectTransform.sizeDelta = size;
				}
				size = label.rectTransform.sizeDelta;
				// The label rect is then set to the unscaled preferred width.
				size.x = w;
				label.rectTransform.sizeDelta = size;
			}
		}
		
		protected virtual void InitIcon()
		{
			var o = new GameObject(IconObjectName, typeof(RectTransform));
			icon = o.AddComponent<Image>();
			icon.transform.parent = transform;
			icon.rectTransform.anchorMin = new Vector2(0.5f, 0.5f);
			icon.rectTransform.anchorMax = new Vector2(0.5f, 0.5f);
			icon.rectTransform.pivot = new Vector2(0.5f, 0.5f);
			// The icon is a square as tall as the button, centred on its right edge; a 200×40
			// button gets a 40×40 icon at x = 100.
			float w = rectTransform.rect.width;
			float h = rectTransform.rect.height;
			icon.rectTransform.sizeDelta = new Vector2(h, h);
			icon.rectTransform.localPosition = new Vector3(w * 0.5f, 0, 0);
			icon.color = colorIconBackup;
		}

		protected override void Reset()
		{
			base.Reset();
			icon = this.FindChildComponent<Image>(IconObjectName);
			if(icon == null)
			{
				InitIcon();
			}

			if(refNaviMenu == null)
			{// ここでPrefabの検索とか、新規に生成するのは問題が起こりそうなのでやめる
				// Passing true includes inactive parents. The first result is the nearest match,
				// starting from this object itself.
				var parentMenu = gameObject.GetComponentsInParent<ZLUINaviMenu>(true);
				if(parentMenu.Length > 0)
				{
					refNaviMenu = parentMenu[0];
				}
			}
		}
		
		protected override void Awake()
		{
			base.Awake();

			icon = this.FindChildComponent<Image>(IconObjectName);
			if(icon == null)
			{
				InitIcon();
			}

			if(refNaviMenu == null)
			{
				var parentMenu = gameObject.GetComponentsInParent<ZLUINaviMenu>(true);
				if(parentMenu.Length > 0)
				{
					refNaviMenu = parentMenu[0];
				}
			}
		}

		protected override void EndReact(bool isCanceled)
		{
			base.EndReact(isCanceled);
			
			// Reports to the menu only after the base class has restored the colors, and only for
			// an uncancelled reaction.
			if(!isCanceled && CanReaction() && refNaviMenu != null)
			{
				refNaviMenu.OnClickedNaviButton(this);
			}
		}
	}
}
