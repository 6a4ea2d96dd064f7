/*
 * Spins this object about z while active. Show activates it and restarts a coroutine that turns it
 * one full turn every aloundTime seconds, on top of defLocalEularAngle. SetAlpha fades the
 * SpriteRenderer.
 */
using UnityEngine;
using System.Collections;

public class LoadingCircle : MonoBehaviour
{
	[SerializeField]private float aloundTime = 1f;

	private Vector3 defLocalEularAngle = Vector3.zero;
	private SpriteRenderer imgCircle;

	private SpriteRenderer ImageCircle
	{
		get
		{
			if ( imgCircle == null )
			{
				imgCircle = GetComponent< SpriteRenderer >();
			}
			return imgCircle;
		}
	}

	public void Show()
	{
		gameObject.SetActive( true );
		// A spin already running is stopped first, so a second call keeps the same speed.
		StopAllCoroutines();
		StartCoroutine( RoundRoutine() );
	}

	IEnumerator RoundRoutine()
	{
		for ( ; ; )
		{
			// A non-positive period ends the coroutine, so the circle stays still.
			if ( aloundTime <= 0f )
			{
				yield break;
			}
			
			// countTime lives in a field that Show does not reset, so a restarted spin picks up
			// from the same angle.
			countTime += Time.deltaTime;

			if ( countTime >= aloundTime )
    		{
        		countTime = 0f;
			}

   			// With aloundTime 1 and countTime 0.25 the angle is 90°. countTime goes back to 0 once
   			// it reaches the period.
   			float angle = 360f * countTime / aloundTime;

			var euler = transform.localEulerAngles;
			{
				// 現在のベース角度をZ座標に加算し、回転アニメーション用の角度を取得
				euler.x = defLocalEularAngle.x;
				euler.y = defLocalEularAngle.y;
				euler.z = defLocalEularAngle.z + angle;
				
				// Keeps z within 0 to 360 when the base angle plus the spin angle passes 360. For
				// example, 300 + 90 = 390 becomes 30.
				if ( euler.z > 360f )
				{
					euler.z -= 360f;
				}
				
				if ( euler.z < 0f )
				{
					euler.z += 360f;
				}
			}
			transform.localEulerAngles = euler;
			
			yield return null;
		}
	}
	
	public void SetAlpha( float alpha )
	{
		ImageCircle.SetAlpha( alpha );
	}
	
	float countTime = 0f;
}
