/*
 * Keeps a menu index that defaults to this button's position among the ZLUIMenuButtons under the
 * same parent, counted in GetComponentsInChildren order. Reset always recomputes the index;
 * OnValidate only fills it while it is negative.
 */
using UnityEngine;

namespace ZalneLia.Extension.UIComponent
{
	[AddComponentMenu("ZalneLia/UIComponent/UIMenuButton")]
	public class ZLUIMenuButton : ZLUIButton
	{	
		[SerializeField]
		protected		int		indexMenu = -1;
		public			int		IndexMenu
		{
			get
			{
				return indexMenu;
			}
			set
			{
				indexMenu = value;
			}
		}

		protected override void OnValidate()
		{
			base.OnValidate();
			if(indexMenu < 0)
			{
				indexMenu = GetMenuIndex();
			}
		}
		
		protected override void Reset()
		{
			base.Reset();
			indexMenu = GetMenuIndex();
		}

		int GetMenuIndex()
		{
			if(transform.parent == null)
			{
				return -1;
			}
			
			var parent	= transform.parent.gameObject;
			// The search starts at the parent, which can itself be a ZLUIMenuButton; that entry is
			// skipped below so it does not count.
			var menus	= parent.GetComponentsInChildren<ZLUIMenuButton>();
			int idx		= 0;
			foreach(var menu in menus)
			{
				if(menu.gameObject == parent)
				{
					continue;
				}
				
				if(menu.gameObject == this.gameObject)
				{
					// With buttons A, B and C under one parent, C gets 2. A button that is not
					// found, or has no parent, gets -1.
					return idx;
				}
				else
				{
					idx += 1;
				}
			}

			return -1;
		}
	}
}
