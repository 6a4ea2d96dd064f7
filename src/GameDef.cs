/*
 * Holds game-rule values: card suits, result kinds, effect durations, block size, grid limits and
 * bonus points. It also has helpers that turn a count into a score, and a score or a number of
 * seconds into display text.
 */
using UnityEngine;
using System;
using ZalneLia.Foundation;

/// <summary>
/// ゲームのルールに関わる値、結果など.
/// </summary>
public static class GameDef
{
	// カードの種類
	public enum Suit {
		None = 0,
		Spade = 1,	// ♠.
		Club = 2,	// ♣.
		Diamond = 3,	// ♦.
		Heart = 4,	// ♥.
		/// <summary>
		/// Max shares the value 4 with Heart, the last suit.
		/// </summary>
		Max = 4,	// トランプは4柄.
	}
		
	// 結果の内容.
	public enum Result {
		None = 0,
		Clear,
		TimeUp,
		NoMorePick,

	}

	// ブロックの移動にかかる時間.
	public const float BlockMoveDulation = 0.3f;

	// ブロックが消えた後の移動開始時間.
	public const float BlockEffectWaitDulation = 0.4f;

	// カギ(壁割り)演出関連.
	public const float KeyScaleDownTime = 1.0f;		// カギが小さくなる時間.
	public const float KeyMoveTime = 0.2f;			// カギがずれていく時間.
	public const float KeyWaitTime = 0.2f;			// カギが割れる前の待ち時間.
	public const float KeyFlushEffTime = 0.4f;		// カギが割れるエフェクト時間.
	public const float KeyShutterHideTime = 0.5f;	// シャッターが上がる時間.
	public const float KeyUseEffectTime = 1.5f;		// カギが割れて非表示になるまでの時間.
	// ゴーするキャラの演出関連.
	public const float GoalCharaMoveTime = 0.2f;		// キャラがゴールの場所にいくまで.
	public const float GoalCharaWaitTime = 0.2f;		// その後止まる時間.
	public const float GoalCharaShrinkTime = 0.5f;		// はまって小さくなっていく時間.
	public const float GoalParticleStartTime = 0.4f;	// はまった少し後にゴールエフェクト開始.
	public const float GoalEffectTime = 1.5f;			// ゴールエフェクトの時間.
	// ダメージ演出関連
	public const float DamageCharaRoundTrip = 0.05f;
	public const float DamageWaitTime = 1.0f;			// ダメージを受けた後の待ち時間
	public const float DamageEffectTime = 1.2f;			// ダメージエフェクトの時間.

	// リザルトダイアログが完全に表示されるまでの時間.
	public const float ResultDispTime = 1.0f;		

	// ミッション演出(ブロック移動)にかかる時間.
	public const float MissionBlockMoveTime = 0.5f;


	// 4つのブロックがそろったときのボーナス点.
	public const int CompleteBlockBonus = 1000;

	// ブロックの大きさ.
	public const float BlockSize = 0.64f; 

	// Extra decorations.( 装飾品 )
	public const float GoalSizeWidth = 0.64f;		// ステージ背景のドア.
	public const float GoalPosAdjustX = 0.32f;
	public const float GoalPosAdjudtY = 0.41f;

	// ブロックの行数.
	public const int MaxBlockRow = 20;
	// ブロックの列数.
	public const int MaxBlockCol = 20;

	// 通常消せる個数.
	public const int ChainDeleteNum = 2;
	
	// ブロックを強制的に下にもっていくための値とレイヤー.
	public const int BlockOrderLyaerID = 5;

	// キャラが後ろ向くる前の待ち時間.
	public const float CharaFaceBackTime = 1.5f;

	// スコア計算
	public static int ScoreCalculation (int count)
	{
		// The score is the square of the count, so 3 gives 9; zero or a negative count gives 0.
		return (count <= 0) ? (0) : (count * count);
	}

	// スコアを文字にして返す.
	public static string ScoreToString (int score, bool isNeedSufix = true)
	{
		// "#,0" groups thousands with the current culture's separator, so 1234567 becomes
		// "1,234,567" and, with the suffix, "1,234,567pt".
		var addStr = String.Format("{0:#,0}", score);

		if(isNeedSufix){
			addStr += "pt";
		}

		return addStr;
	}
	



	//hh'mm"ss.mm
	public static string TimeToString (float time)
	{
		// Hours and minutes are floored, and the minutes wrap at 60; the seconds keep their
		// fraction. 3725.5 gives 1:02'05.50" and 75.25 gives 1'15.25".
		float hour = Mathf.Floor(time / 3600f);
		float min = Mathf.Floor(time / 60f % 60);
		float sec = time % 60;

		string str = "";
		if(hour > 0){
			// Minutes are padded to two digits only when hours are shown; under a minute the text
			// starts with 0'.
			str += String.Format("{0:0}:{1:00}'", hour, min);
		}else {
			str += String.Format("{0:0}'", min);
		}
		str += String.Format("{0:00.00}\"", sec);
		return str;
	}
}
