/*
 * Adds visual feedback to a touch panel. The base image is tinted for normal, touch, blink and
 * disabled states, and is given a replacement sprite on focus or disable. The caption changes
 * color, and the button scales up on focus and back down on unfocus or touch up. spriteBackup
 * holds the original sprite while a replacement is shown, and SetFocus, SetUnfocus, EndReact and
 * OnChangeEnable all read and clear it. colorBackup is the tint each state returns to.
 * focusAnimRoutine holds the one scale coroutine that may run at a time.
 */
using UnityEngine;
using UnityEngine.UI;
using ZalneLia.Extension.UIComponent;
using System.Collections;
using UnityEngine.EventSystems;

public class ImageButton : ZLUITouchPanel
{
	public Image iconImage;
	
	[SerializeField]
	public Text lblCaption = null;
	
	// Text, Border, TextBorderの色
	[SerializeField]
	protected Color DefaultColor = AppDefine.ColorNormalText;
	[SerializeField]
	protected Color FocusColor = AppDefine.ColorFocusText;
	
	// 明るさ調整
	[Space( 10 )]
	public Color colorBlend = Color.white;
	[Space( 5 )]
	public Color colorBlink = Color.gray;
	public Color colorTouch = Color.gray;
	public Color colorDisable = new Color( 0.7f, 0.7f, 0.7f );
	
	// 置き換えて変更するSprite
	[SerializeField]
	protected Sprite spriteMouseOver;
	[SerializeField]
	protected Sprite spriteDisable;
	
	// 色とSpriteのバックアップ
	private Color colorBackup = Color.white;
	/// <summary>
	/// Non-null only while the base image shows a replacement sprite. Each restore puts it back on
	/// the image and sets this to null.
	/// </summary>
	protected Sprite spriteBackup;
	
	// BaseImageのカラー保存（上書きして変更するのでコレ以外から参照しないこと）
	protected Color colorBaseImage = Color.white;

	[SerializeField]protected bool isRestoreScaleOnTouchUp = true;
	[SerializeField]protected float focusScaleRate = 1.1f;
	[SerializeField]protected float scaleChangeTime = 0.05f;
	
	// サイズ拡大・縮小アニメーション用
	protected Vector3 defaultScale = Vector3.zero;
	/// <summary>
	/// defaultScale is captured at the first scale-up, not in Awake, so scale changes made before
	/// the first focus count as the default.
	/// </summary>
	private bool pickedDefaultScale = false;
	
	//! フォーカス・アニメーション処理用コルーチン
	protected IEnumerator focusAnimRoutine = null;

	// 押された色から戻すかどうか
	private bool isTouchChange = false;



	/// <summary>
	/// Enabling restores either the backed-up sprite or the backup tint, whichever branch applies.
	/// Disabling shows spriteDisable when one is set and the colorDisable tint otherwise.
	/// </summary>
	protected override void OnChangeEnable( bool enable )
	{
		ChangeShaderEnable( enable );
		
		if ( enable )
		{
			if ( baseImage != null )
			{
				if ( spriteBackup != null )
				{
					refBaseImage.sprite = spriteBackup;
					spriteBackup = null;
				}
				else
				{
					SetBaseImageColor( colorBackup, colorBlend );
				}
			}
		}
		else
		{
			if ( baseImage != null )
			{
				colorBackup = defaultBaseImageColor;
				
				if ( spriteDisable != null )
				{
					// A sprite already backed up by the mouse-over is the original and is kept.
					if ( spriteBackup == null )
					{
						spriteBackup = refBaseImage.sprite;
					}
					refBaseImage.sprite = spriteDisable;
				}
				else
				{
					SetBaseImageColor( colorDisable, colorBlend );
				}
			}
		}
	}
	
	
	protected virtual void SetBaseImageColor( Color cl, Color blend )
	{
		colorBaseImage = cl;
		// The unblended color is kept so UpdateBlend can reapply the blend. For example, white
		// with a blend of (0.5, 0.5, 0.5, 1) gives (0.5, 0.5, 0.5, 1).
		refBaseImage.color = colorBaseImage * blend;
	}
	
	protected override void EndReact( bool isCanceled )
	{
		// 画像を元に戻す
		if ( spriteBackup != null )
		{
			refBaseImage.sprite = spriteBackup;
			spriteBackup = null;
			
			// The caption is reset only when a sprite was swapped back.
			if ( lblCaption != null )
			{
				lblCaption.color = DefaultColor;
			}
		}
		
		// A disabled button keeps its disabled tint.
		if ( IsEnable )
		{
			SetBaseImageColor( colorBackup, colorBlend );
		}
	}
	
	protected override void UpdateReaction()
	{
		if ( IsReactNow )
		{
			if ( ReactionTime > 0f )
			{
				// The factors below multiply to about 18.85 (6π), so the sine runs three full
				// periods as this ratio goes from 0 to 1. At 0.1 it is sin(1.885) ≈ 0.95, which
				// gives the blink tint, and at 0.2 it is sin(3.77) ≈ -0.59, which gives the backup
				// tint.
				float rate = WaitReact / ( ReactionTime );
				
				// 0～1の範囲で点滅
				rate = Mathf.Sin( 2f * 0.5f * 2f * 9.42477796f * rate );
				
				if ( rate >= 0f )
				{
					SetBaseImageColor( colorBlink, colorBlend );
				}
				else
				{
					SetBaseImageColor( colorBackup, colorBlend );
				}
			}
		}
	}

	public ZLUITouch.OnTouchEvent	onEnterFocus
	{
		set
		{
			// Null clears every handler. Removing before adding keeps a handler that is assigned
			// twice in the list only once.
			if ( value == null )
			{
				delegateOnEnterFocus = null;
			}
			else
			{
				delegateOnEnterFocus -= value;
				delegateOnEnterFocus += value;
			}
		}
		
		get
		{
			return delegateOnEnterFocus;
		}
	}
	public ZLUITouch.OnTouchEvent	onExitFocus
	{
		// Follows the same null-clears and add-once rules as onEnterFocus.
		set
		{
			if ( value == null )
			{
				delegateOnExitFocus = null;
			}
			else
			{
				delegateOnExitFocus -= value;
				delegateOnExitFocus += value;
			}
		}
		
		get
		{
			return delegateOnExitFocus;
		}
	}
	protected ZLUITouch.OnTouchEvent delegateOnEnterFocus;
	protected ZLUITouch.OnTouchEvent delegateOnExitFocus;

	public override void OnPointerEnter( PointerEventData eventData )
	{
		base.OnPointerEnter( eventData );
		
		// Focus and the enter handlers are skipped when the base class says the button cannot
		// react.
		if ( !CanReaction() )
		{
			return;
		}
		
		SetFocus();
		
		if ( delegateOnEnterFocus != null && isFocusAppWindow )
		{
			delegateOnEnterFocus( this );
		}
	}

	protected override void OnTouchDown()
	{
		base.OnTouchDown();
		SetBaseImageColor( colorTouch, colorBlend );
		isTouchChange = true;
	}
	protected override void OnTouchUp()
	{
		base.OnTouchUp();
		
		if( isTouchChange )
		{
			SetBaseImageColor( colorBackup, colorBlend );
			isTouchChange = false;
		}

		if ( isRestoreScaleOnTouchUp )
		{
			StartScaleDown();
		}
	}

	protected override void OnExitPointer()
	{
		// The touch tint is undone before the CanReaction check, so it is cleared even when the
		// unfocus steps below are skipped.
		base.OnExitPointer();

		if( isTouchChange )
		{
			SetBaseImageColor( colorBackup, colorBlend );
			isTouchChange = false;
		}

		if ( !CanReaction() )
		{
			return;
		}
		
		SetUnfocus();
		
		if ( delegateOnExitFocus != null && isFocusAppWindow )
		{
			delegateOnExitFocus( this );
		}
	}
	
	protected override void Reset()
	{
		base.Reset();
		// GetComponentInChildren also checks this GameObject, so an Image on the button itself
		// counts, and no Icon child is made then.
		iconImage = gameObject.GetComponentInChildren< Image >();
		
		if ( iconImage == null )
		{
			GameObject obj = new GameObject( "Icon" );
			
			iconImage = obj.AddComponent< Image >();
			
			iconImage.transform.SetParentAndZero( transform );
		}
	}

	protected override void Awake()
	{
		base.Awake();

		// The backup tint is captured only when enabled. OnChangeEnable then applies the current
		// enabled or disabled look.
		if ( baseImage != null && isEnable )
		{
			colorBackup = refBaseImage.color;
			SetBaseImageColor( colorBackup, colorBlend );
		}

		OnChangeEnable( IsEnable );
	}


	protected override void OnReaction()
	{
		base.OnReaction();
		UpdateBlend();
	}

	protected virtual void UpdateBlend()
	{
		// Multiplying by white changes nothing, so the write is skipped in that case.
		if ( colorBlend != Color.white )
		{
			baseImage.color = colorBaseImage * colorBlend;
		}
	}

	public override void SetFocus()
	{
		// 画像アニメーション処理
		if ( spriteMouseOver != null && !hasFocus )
		{
			spriteBackup = refBaseImage.sprite;
			refBaseImage.sprite = spriteMouseOver;
			
			if ( lblCaption != null )
			{
				lblCaption.color = FocusColor;
			}
		}

		hasFocus = true;
		
		// スケールアップ処理
		StartScaleUp();
	}

	public override void SetUnfocus()
	{
		if ( spriteBackup != null && hasFocus )
		{
			refBaseImage.sprite = spriteBackup;
			spriteBackup = null;
		}
		
		// The caption is reset even when no sprite was swapped.
		if ( lblCaption != null )
		{
			lblCaption.color = DefaultColor;
		}

		hasFocus = false;
		

		StartScaleDown();
	}
	
	protected void StartScaleUp()
	{
		if ( !pickedDefaultScale )
		{
			defaultScale = this.transform.localScale;
			pickedDefaultScale = true;
		}
		
		if ( focusAnimRoutine != null )
		{
			// Stopping the running coroutine keeps scale-up and scale-down from both writing the
			// scale.
			StopCoroutine( focusAnimRoutine );
			focusAnimRoutine = null;
		}
		
		focusAnimRoutine = ScaleUpRoutine();
		StartCoroutine( focusAnimRoutine );
	}
	
	protected IEnumerator ScaleUpRoutine()
	{
		// Real time is used, so the animation still runs when Time.timeScale is 0. With
		// scaleChangeTime 0.05 and a default scale of 1, the scale is 1.05 after 0.025 s. With a
		// scaleChangeTime of 0 the loop is skipped and the scale jumps to the target.
		float startTime = Time.realtimeSinceStartup;
		float countTime = 0f;
		Vector3 targetScale =
			defaultScale * focusScaleRate;
		
		while ( countTime < scaleChangeTime )
		{
			countTime = Time.realtimeSinceStartup - startTime;
			float t = countTime / ( scaleChangeTime );
			transform.localScale = Vector3.Lerp( defaultScale, targetScale, t );
			
			yield return null;
		}
		
		// The last frame's t can pass 1, so the scale is set exactly to the target.
		transform.localScale = targetScale;
		
		focusAnimRoutine = null;
	}
	
	protected void StartScaleDown()
	{
		if ( !pickedDefaultScale )
		{
			// 一度も押されたことない状態の時は処理しない
			return;
		}
		
		if ( focusAnimRoutine != null )
		{
			StopCoroutine( focusAnimRoutine );
			focusAnimRoutine = null;
		}
		
		focusAnimRoutine = ScaleDownRoutine();
		StartCoroutine( focusAnimRoutine );
	}
	
	protected virtual IEnumerator ScaleDownRoutine()
	{
		float startTime = Time.realtimeSinceStartup;
		float countTime = 0f;
		// Starting from the current scale lets an interrupted scale-up shrink from wherever it
		// stopped.
		Vector3 currentScale = transform.localScale;
		Vector3 targetScale = defaultScale;
		
		while ( countTime < scaleChangeTime )
		{
			countTime = Time.realtimeSinceStartup - startTime;
			float t = countTime / ( scaleChangeTime );
			transform.localScale =
				Vector3.Lerp( currentScale, targetScale, t );
			
			yield return null;
		}
		
		transform.localScale = targetScale;
		
		focusAnimRoutine = null;
	}
}
