/*
 * Icon button with an on/off state that flips each time a reaction ends without being canceled,
 * showing onSprite when on and defaultSprite when off. Reset takes the icon's current sprite as
 * defaultSprite, and OnValidate shows the serialized state in the editor.
 */
using UnityEngine;
using ZalneLia.Extension.UIComponent;

public class OnOffSwitchIconButton : ZLUIIconButton
{
	[SerializeField]
	private bool isOn;
	[SerializeField]
	private Sprite defaultSprite;
	[SerializeField]
	private Sprite onSprite;

	public bool IsOn
	{
		set
		{
			isOn = value;
			SwitchIcon();
		}
		
		get
		{
			return isOn;
		}
	}

	protected override void Awake()
	{
		base.Awake();
		
		// Every instance starts off, whatever was serialized, and the icon shows off too.
		isOn = false;
		SwitchIcon();
	}

	protected override void EndReact( bool isCanceled )
	{
		base.EndReact( isCanceled );
		
		// A canceled reaction leaves the state unchanged.
		if( !isCanceled )
		{
			IsOn = !isOn;
		}
	}

	private void SwitchIcon()
	{
		// A null sprite for the current state clears the icon's sprite.
		Icon.sprite = IsOn ? onSprite : defaultSprite;
	}

	protected override void Reset()
	{
		base.Reset();

		defaultSprite = Icon.sprite;
	}

	protected override void OnValidate()
	{
		base.OnValidate();

		SwitchIcon();
	}
}
