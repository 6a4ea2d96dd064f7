/*
 * Pins a cursor object to a touch panel and can fire that panel's action. SetButtonPos records the
 * panel and drives this object's position through a PositionConstraint that follows the panel's
 * RectTransform plus an offset. UnsetButton clears the panel and the constraint.
 * ClickFocusedButton calls the recorded panel's event action. Show and Hide switch the GameObject
 * on and off.
 */
using UnityEngine;
using UnityEngine.Animations;
using ZalneLia.Extension.UIComponent;

public class ButtonCursor : MonoBehaviour
{
	private ZLUITouchPanel refParentBtn;

	public ZLUITouchPanel ParentBtn
	{
		get
		{
			return refParentBtn;
		}
		set
		{
			refParentBtn = value;
		}
	}

	// RectTransform は null 代入時にエラーログを出すので回避する
	private RectTransform refRectTransform;

	public RectTransform rectTransform
	{
		get
		{
			// The component is fetched on first use and cached.
			if ( refRectTransform == null )
			{
				refRectTransform = GetComponent< RectTransform >();
			}

			return refRectTransform;
		}
	}

	private PositionConstraint posConstraint;
	private PositionConstraint PosConstraint
	{
		get
		{
			if ( posConstraint == null )
			{
				posConstraint = GetComponent < PositionConstraint >();
			}
			return posConstraint;
		}
	}

	public bool IsActive
	{
		get
		{
			// activeSelf reads this object's own flag, so this can be true while a parent is
			// inactive.
			return gameObject.activeSelf;
		}
	}

	public Rect GetCursorRect()
	{
		return rectTransform.rect;
	}

	public void SetButtonPos( ZLUITouchPanel parent, Vector3 localPosition )
	{
		refParentBtn = parent;

		SetConstaint( parent.rectTransform, localPosition );
	}

	public void UnsetButton()
	{
		ParentBtn = null;
		UnsetConstaint();
	}

	/// <summary>
	/// Returns false when no panel is recorded, so the caller can tell whether anything was
	/// clicked.
	/// </summary>
	public bool ClickFocusedButton()
	{
		if ( ParentBtn == null )
		{
			return false;
		}

		ParentBtn.CallEventAction();
		return true;
	}


	ConstraintSource m_ConstraintSource;

	/// <summary>
	/// Any existing source is removed first, so the constraint holds one source at index 0, which
	/// is the one UnsetConstaint removes.
	/// </summary>
	public void SetConstaint( RectTransform parent, Vector3 offset )
	{
		if ( PosConstraint.sourceCount > 0 )
		{
			UnsetConstaint();
		}

		m_ConstraintSource.sourceTransform = parent;
		m_ConstraintSource.weight = 1;
		PosConstraint.AddSource( m_ConstraintSource );
		// The offset is added to the followed position, so (0, 20, 0) keeps the cursor 20 units
		// above the panel's pivot.
		PosConstraint.translationOffset = offset;
		PosConstraint.enabled = true;
	}

	public void ResetOffset( Vector3 offset )
	{
		PosConstraint.translationOffset = offset;
	}

	public void UnsetConstaint()
	{
		PosConstraint.RemoveSource( 0 );
		PosConstraint.enabled = false;

		m_ConstraintSource.sourceTransform = null;
	}

	public void Show( Vector3 worldPosition )
	{
		this.gameObject.SetActive( true );
		transform.position = worldPosition;
	}

	public void Hide()
	{
		this.gameObject.SetActive( false );
	}
}
