/*
 * Holds a UI cursor that is shown or hidden by activating its GameObject. A serialized child
 * RectTransform, shiftPos, can be moved to offset the drawn part of the cursor from this object's
 * own position.
 */
using UnityEngine;
using ZalneLia.Extension.UIComponent;

public class GamePlayCursor : MonoBehaviour
{
	// RectTransform は null 代入時にエラーログを出すので回避する
	private RectTransform refRectTransform;

	public RectTransform rectTransform
	{
		get
		{
			if ( refRectTransform == null )
			{
				refRectTransform = GetComponent< RectTransform >();
			}

			return refRectTransform;
		}
	}

	public bool IsEnable
	{
		get
		{
			return gameObject.activeSelf;
		}
	}

	/// <summary>
	/// The localPosition of this child is overwritten by SetShiftPos.
	/// </summary>
	[SerializeField] private RectTransform shiftPos;

	public void SetShiftPos( Vector3 shift )
	{
		shiftPos.localPosition = shift;
	}

	public void SetEnable( bool enable )
	{
		gameObject.SetActive( enable );
	}
}
