using UnityEngine;

/// <summary>
/// 経過時間クラス
/// </summary>
public class PlayTime {

	/// <summary>
	/// 表示する最大時間（秒）
	/// </summary>
	public const float MaxOfTime = 359999;

	/// <summary>
	/// 経過時間（秒）
	/// </summary>
	private float time;

	/// <summary>
	/// PlayTimeを生成する
	/// </summary>
	/// <param name="_time"></param>
	public PlayTime( float _time = 0 ) {
		time = _time;
	}

	/// <summary>
	/// 経過時間を float 値に変換する
	/// </summary>
	/// <returns></returns>
	public float ToFloat() {
		return time;
	}

	/// <summary>
	/// 時間をテキストに変換する
	/// 形式： "hh:mm' 00.00\""
	/// </summary>
	/// <returns></returns>
	public string ToText() {
		// 時
		float hour	= Mathf.Floor(time / 3600); 	
		// 分
		float min 	= Mathf.Floor((time / 60) % 60); 	
		// 秒
		float sec 	= time % 60;

		// 表記作成
		string text = "";
		if (hour > 0) {
			// hh:mm'00.00\"
			text += string.Format("{0:0}:{1:00}'", hour, min);
		}
		else {
			// mm'ss.00
			text += string.Format("{0:0}'", min);
		}
		// Unlike TimeCounter, there is a space before the closing quote, so 65.5 seconds gives
		// 1'05.50 ".
		text += string.Format("{0:00.00} \"", sec);

		return text;
	}

	/// <summary>
	/// 時間を加算する
	/// </summary>
	/// <param name="t"></param>
	/// <param name="val"></param>
	/// <returns></returns>
	public static PlayTime operator+ (PlayTime t, float val) {
		// タイマーを進める
		float addedSecond = t.time + val;

		// MaxOfTime に達したら、それ以上はすすめない
		if(addedSecond > MaxOfTime) {
			addedSecond = MaxOfTime;
		}

		return new PlayTime(addedSecond);
    }

	/// <summary>
	/// float 型の秒数を返す
	/// </summary>
	/// <param name="t"></param>
	/// <returns></returns>
	public static implicit operator float(PlayTime t) {
        return t.time;
    }
}
