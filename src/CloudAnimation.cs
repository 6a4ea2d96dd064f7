/*
 * Makes a UI cloud drift sideways and back forever while its image alpha pulses between 0.5 and 1,
 * with the drift direction set by CloudType.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

// 雲アニメーション
// 対象となる雲にアタッチする
public class CloudAnimation : MonoBehaviour {
	public enum CloudTypes {
		LEFT = -1,
		RIGHT = 1
	}

	public CloudTypes CloudType = CloudTypes.LEFT;		// 現在の雲の種類

	/// <summary>
	/// Multiplied by the CloudType value in Awake, so LEFT gives -35 and RIGHT gives 35 units of
	/// local X offset.
	/// </summary>
	private int	MoveX = 35;								// アニメーション移動量
	private const float MoveTime = 4.0f;				// アニメーションにかかる時間
	private const float ColorAMin = 0.5f;				// 半透明時のアルファ値

	void Awake () {	
		// 左の雲はアニメーションのX移動方向を反対にする
		MoveX *= (int)CloudType;

		// 雲のトランスフォーム
		Transform	cloudTransform = transform;
		// 雲の初期位置
		Vector3	initLocalPos = cloudTransform.localPosition;
		{
			// 雲のイメージコンポーネント
			Image	cloudImage = transform.gameObject.GetComponent<Image>();
			// 雲のカラー
			Color	cloudColor = cloudImage.color;
			// アニメーションで透過色になるようにする
			cloudColor.a   = ColorAMin;
			cloudImage.color = cloudColor;

			// Each half takes MoveTime, so one loop lasts 8 s; SetLoops(-1) repeats it endlessly
			// and SetLink kills the tween when this GameObject is destroyed.
			DOTween.Sequence ()
				.Append (cloudTransform.DOLocalMoveX (initLocalPos.x + MoveX, MoveTime).SetEase (Ease.InOutQuad))
				.Join (cloudImage.DOFade (1.0f, MoveTime).SetEase (Ease.InOutQuad))
				.Append (cloudTransform.DOLocalMoveX (initLocalPos.x, MoveTime).SetEase (Ease.InOutQuad))
				.Join (cloudImage.DOFade (ColorAMin, MoveTime).SetEase (Ease.InOutQuad))
				.SetLoops (-1)
				.SetLink (gameObject);
		}
	}
}
