/*
 * Moves a target camera after this object each physics step, keeping a fixed offset and clamping
 * the result into moveArea. AdjustScreen rebuilds moveArea from a stage size and the orthographic
 * view size, so the camera centre stays far enough in that the view never leaves the stage. It
 * then snaps the camera into place at once.
 */
using UnityEngine;

namespace ZalneLia.Extension
{
	public class FollowerCamera2D : MonoBehaviour
	{
		public Camera targetCamera;
		
		public bool isAdjustScrool = true;
		
		public float smoothing = 10.0f;
		
		public Rect moveArea;

		public Vector3 offset = Vector3.zero;

		Vector2 limitSize = Vector2.zero;
		
		public void AdjustScreen(Vector2 size)
		{
			limitSize = size;
			
			if(targetCamera != null && limitSize != Vector2.zero)
			{
				float cameraH	= targetCamera.orthographicSize * 2;
				// Visible area of the orthographic camera. With orthographicSize 5 on a 1920×1080
				// screen: H = 10 and W ≈ 17.78. A 40×20 stage then gives x 8.89 to 31.11 and y 5
				// to 15 as the allowed centre range.
				float cameraW	= cameraH * Screen.width / Screen.height;
				
				moveArea.x			= cameraW * 0.5f;
				// If the stage is smaller than the view, the width or height comes out zero or
				// negative, and AdjustPosition skips clamping on that axis.
				moveArea.width		= limitSize.x - cameraW;
				moveArea.y			= cameraH * 0.5f;
				moveArea.height		= limitSize.y - cameraH;
			}
			AdjustPosition(transform.position + offset);
		}
		
		private void AdjustPosition(Vector3 movePosition)
		{
			if(isAdjustScrool)
			{
				if(moveArea.width > 0)
				{

					if(movePosition.x < moveArea.xMin)
					{
						movePosition.x = moveArea.xMin;
					}
					
					if(movePosition.x > moveArea.xMax)
					{
						movePosition.x = moveArea.xMax;
					}
				}
				
				if(moveArea.height > 0)
				{
					if(movePosition.y > moveArea.yMax)
					{
						movePosition.y = moveArea.yMax;
					}

					if(movePosition.y < moveArea.yMin)
					{
						movePosition.y = moveArea.yMin;
					}
				}
			}
			// Writes the full position, including z from the offset.
			targetCamera.transform.position = movePosition;
		}

		// Use this for initialization
		void Start ()
		{
	
		}
		
		void FixedUpdate ()
		{
			if(targetCamera != null)
			{
				
				// Removes the offset, moves the fraction smoothing × fixedDeltaTime toward this
				// object, then adds the offset back. With 10 and 0.02 the camera covers 20% of the
				// gap per step; a factor of 1 or more snaps, since Lerp clamps.
				Vector3 newPosition = Vector3.Lerp(targetCamera.transform.position - offset, transform.position, smoothing * Time.fixedDeltaTime) + offset;
				AdjustPosition(newPosition);
			}
		}
	}
}
