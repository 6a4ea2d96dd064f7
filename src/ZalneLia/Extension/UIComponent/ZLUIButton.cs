/*
 * Tints a button's base image and its child Text label for each state: touched, blinking during a
 * reaction, disabled, or restored. Every tint is multiplied by colorBlend. colorBaseImage and
 * colorLabel keep the unblended colors, so UpdateBlend can reapply the blend after each reaction.
 * The touch, reaction and enable hooks it overrides come from ZLUITouchPanel. Reset creates a
 * centred "Label" child when none is found.
 */
using UnityEngine;
using UnityEngine.UI;

namespace ZalneLia.Extension.UIComponent
{
	[AddComponentMenu("ZalneLia/UIComponent/UIButton")]
	public class ZLUIButton : ZLUITouchPanel
	{
		protected const string ObjNameLabel = "Label";
		
		protected Text label = null;
		/// <summary>
		/// Looks up the child Text by name on demand. On the first hit it records the label's
		/// current color as both the restore color and the default. If nothing is found it returns
		/// null and searches again on the next read.
		/// </summary>
		public Text Label
		{
			get
			{
				//Foundation との兼ね合いでオブジェクト名を固定していたのを，名前で検索するように変更
				if(label == null)
				{
					//ボタンのラベル
					label = this.FindChildComponent<Text>(ObjNameLabel);	// ver 4.05 ほんとはinit()で処理してえかったけど，保存ファイルのバージョン違いが原因でnull判定できない
					
					if(label == null)
					{
						return null;
					}
					colorFontBackup = defaultLabelColor = label.color;
				}
				return label;
			}
		}
		/// <summary>
		/// Reads and writes through Label without a null check, so it needs a Label child to exist.
		/// </summary>
		public string Text
		{
			get
			{
				return Label.text;
			}
			set
			{
				Label.text = value;
			}
		}
		
		[Space(10f)]
		public Color colorBlend = Color.white;
		
		[Space(5)]
		public Color colorBlink = Color.gray;
		
		public Color colorTouch = Color.gray;

		public Color colorDisable = new Color(0.7f, 0.7f, 0.7f);

		/// <summary>
		/// Image color that touch release, blink off-phases and re-enabling return to.
		/// </summary>
		Color colorBackup = Color.white;
		
		[Space(5)]
		public Color colorFontBlink = Color.gray;
		
		public Color colorFontTouch = Color.gray;

		public Color colorFontDisable = new Color(0.6f, 0.6f, 0.6f);
		
		Color colorFontBackup = Color.white;
		
		protected Color colorBaseImage = Color.white;

		protected Color colorLabel = Color.white;

		Color defaultLabelColor = Color.white;

		public Sprite spriteDisable;
		/// <summary>
		/// While spriteDisable is shown, this holds the enabled sprite; a non-null value means the
		/// swap is active.
		/// </summary>
		Sprite spriteBackup = null;

		bool isTouchChange;

		/// <summary>
		/// Disabling either swaps in spriteDisable or tints with colorDisable; enabling undoes
		/// whichever was done. A stored sprite is put back if one exists, otherwise the color is
		/// restored.
		/// </summary>
		protected override void OnChangeEnable(bool enable)
		{
			ChangeShaderEnable(enable);
			
			if(enable)
			{
				if(baseImage != null)
				{
					if(spriteBackup != null)
					{
						refBaseImage.sprite = spriteBackup;
						spriteBackup = null;
					}
					else
					{
						SetBaseImageColor(colorBackup, colorBlend);
					}
				}
				
				if(Label != null)
				{
					SetTextColor(colorFontBackup, colorBlend);
				}
			}
			else
			{
				if(baseImage != null)
				{
					colorBackup = defaultBaseImageColor;

					if(spriteDisable != null)
					{
						spriteBackup = refBaseImage.sprite;
						refBaseImage.sprite = spriteDisable;
					}
					else
					{
						SetBaseImageColor(colorDisable, colorBlend);
					}
				}

				if(Label != null)
				{
					SetTextColor(colorFontDisable, colorBlend);
				}
			}
		}

		protected virtual void SetBaseImageColor(Color cl, Color blend)
		{
			colorBaseImage = cl;
			// Component-wise product: gray (0.5, 0.5, 0.5, 1) times blend (1, 0, 0, 1) gives (0.5,
			// 0, 0, 1).
			refBaseImage.color = colorBaseImage * blend;
		}

		protected virtual void SetTextColor(Color cl, Color blend)
		{
			// Checks the field rather than the property, so this never starts a search; it does
			// nothing until Label has found a Text.
			if(label == null)
			{
				return;
			}
			colorLabel = cl;
			Label.color = colorLabel * blend;
		}

		protected override void EndReact(bool isCanceled)
		{
			SetBaseImageColor(colorBackup, colorBlend);
			SetTextColor(colorFontBackup, colorBlend);
		}

		protected override void UpdateReaction()
		{
			if(IsReactNow)
			{
				if(ReactionTime > 0)
				{
					// sin(1080° × ratio) runs three full cycles as the ratio goes from 0 to 1. At
					// a ratio of 0.1 it is sin 108° > 0, so the blink colors show; at 0.2 it is
					// sin 216° < 0, so the normal colors show.
					float sine = WaitReact / ReactionTime;
					sine = Mathf.Sin(1080 * sine * Mathf.Deg2Rad);
					if(sine >= 0)
					{
						SetBaseImageColor(colorBlink, colorBlend);
						SetTextColor(colorFontBlink, colorBlend);
					}
					else
					{
						SetBaseImageColor(colorBackup, colorBlend);
						SetTextColor(colorFontBackup, colorBlend);
					}
				}
			}
		}

		protected override void OnTouchDown()
		{
			base.OnTouchDown();
			
			SetBaseImageColor(colorTouch, colorBlend);
			SetTextColor(colorFontTouch, colorBlend);
			// Records that the touch tint is on, so release or pointer exit restores the colors
			// only once.
			isTouchChange = true;
		}


		protected override void OnTouchUp()
		{
			base.OnTouchUp();
			
			if(isTouchChange)
			{
				SetBaseImageColor(colorBackup, colorBlend);
				SetTextColor(colorFontBackup, colorBlend);
				isTouchChange = false;
			}
		}
		protected override void OnExitPointer()
		{
			base.OnExitPointer();
			
			if(isTouchChange)
			{
				SetBaseImageColor(colorBackup, colorBlend);
				SetTextColor(colorFontBackup, colorBlend);
				isTouchChange = false;
			}
		}
		protected override void Reset()
		{
			base.Reset();
			label = this.FindChildComponent<Text>(ObjNameLabel);
			if(label == null)
			{
				// The new label is centred, sized to the button rect, black, and given a font size
				// of half its height; a 60-high button gets size 30.
				var o = new GameObject(ObjNameLabel, typeof(RectTransform));
				label = o.AddComponent<Text>();
				label.transform.SetParent(transform);
				label.rectTransform.anchorMin = new Vector2(0.5f, 0.5f);
				label.rectTransform.anchorMax = new Vector2(0.5f, 0.5f);
				label.rectTransform.pivot = new Vector2(0.5f, 0.5f);
				label.rectTransform.localPosition = new Vector3(0, 0, 0);
				label.rectTransform.sizeDelta = ((RectTransform)transform).rect.size;
				label.rectTransform.rotation = transform.rotation;
				label.alignment = TextAnchor.MiddleCenter;
				label.text = o.name;
				label.color = Color.black;
				label.fontSize = (int)(label.rectTransform.sizeDelta.y / 2);
			}
		}
		
		protected override void Awake()
		{
			base.Awake();
			
			if(baseImage != null && isEnable)
			{
				colorBackup = refBaseImage.color;
				SetBaseImageColor(colorBackup, colorBlend);
			}
			if(Label != null && isEnable)
			{
				colorFontBackup = defaultLabelColor;
				SetTextColor(colorFontBackup, colorBlend);
			}
			// Applies the starting enabled state so disabled buttons show their disabled look from
			// the start.
			OnChangeEnable(IsEnable);
		}
		
		protected override void OnValidate()
		{
			// Edits to the label color in the inspector become the new restore and default colors
			// before the base validation runs.
			if(Label != null && isEnable)
			{
				colorFontBackup = defaultLabelColor = label.color;
			}
			
			base.OnValidate();
		}

		protected override void OnReaction()
		{
			base.OnReaction();

			//複数GameControllerの制約で、やむなくここでcolorBlendの処理をする
			UpdateBlend();
		}
		//ver 4.05
		protected virtual void UpdateBlend()
		{
			//全体の色を変える
			if(colorBlend != Color.white)
			{
				baseImage.color	= colorBaseImage * colorBlend;
				if(label != null)
				{
					label.color		= colorLabel * colorBlend;
				}
			}
		}
	}
}
