using DG.Tweening;
using UnityEngine;

/// <summary>
/// Makes an icon wobble through a DOTween sequence that loops forever.
/// </summary>
public class LockIconAnimation : MonoBehaviour
{
	Sequence sequence;

	public void StartAnim()
	{
		// A sequence that is still running is restarted instead of being built again.
		if( sequence != null && sequence.IsActive() )
		{
			sequence.Restart();
			return;
		}

		Transform myTransform = this.gameObject.transform;
		float plus = 20.0f;
		float minus = 10.0f;
		float wait = 0.6f;

		sequence = DOTween.Sequence();
		Vector3 effSrc = myTransform.localEulerAngles;
		// The wobble turns about z from the icon's own rotation. SetLink kills the sequence when the GameObject is destroyed.
		sequence.Append( myTransform.DOLocalRotate ( new Vector3 ( effSrc.x , effSrc.y ,effSrc.z + plus ) , 0.5f , RotateMode.Fast ).SetEase( Ease.OutQuad ) ).Append( myTransform.DOLocalRotate( new Vector3( effSrc.x, effSrc.y, effSrc.z - minus ), 0.7f, RotateMode.Fast ).SetEase( Ease.InOutSine ) ).Append( myTransform.DOLocalRotate ( new Vector3 ( effSrc.x , effSrc.y , effSrc.z ) , 1.0f ,RotateMode.Fast ).SetEase( Ease.OutBounce ) ).AppendInterval( wait ).SetLoops( -1 ).SetLink( this.gameObject );
	}
}
