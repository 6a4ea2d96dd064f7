/// <summary>
/// スコアクラス
/// </summary>
public class Score {

	/// <summary>
	/// 表示する最大スコア
	/// </summary>
    const int MaxOfScore = 999999999;

	/// <summary>
	/// スコア値
	/// </summary>
    private int score;

	/// <summary>
	/// スコアを生成
	/// </summary>
	/// <param name="_score"></param>
	public Score( int _score = 0 ) {
		score = _score;
	}

	/// <summary>
	/// スコアを加算する
	/// </summary>
	/// <param name="s"></param>
	/// <param name="val"></param>
	/// <returns></returns>
	public static Score operator+ (Score s, int val) {
        // スコアを進める
		int addedScore = s.score + val;

		// MaxOfScore に達したら、それ以上はすすめない
		if(addedScore > MaxOfScore) {
			addedScore = MaxOfScore;
		}

        return new Score(addedScore);
    }

	/// <summary>
	/// int値を返す
	/// </summary>
	/// <param name="s"></param>
	/// <returns></returns>
	public static implicit operator int(Score s) {
		return s.score;
	}
}
