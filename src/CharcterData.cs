/*
 * Defines the record structs held by the caches: master records (DBM) read from imported tables,
 * and table records (DBT) that change at run time and are saved. Each record gives its id as key
 * through ToKey and IsEqualKey. Table records add DeepCopy, which CacheTable uses to store copies.
 * Enum-typed properties turn the stored int codes into enums.
 */
using System;
using UnityEngine;

/// <summary>
/// キャラクター情報マスターレコード
/// </summary>
public struct DBMChara : ICache<int>
{
	public int character_id; // キャラクターID attr -> pkey
	public string chara_name_key; // キャラクター名key attr -> string
	/// <summary>
	/// Not the key, and not used by DBMCharaCache.IndexOf, which indexes by list position.
	/// </summary>
	public int chara_index; // デッキ表示順番を示したIndex

	public int ToKey() { return character_id; }
	public bool IsEqualKey(int key) { return key == character_id; }
}

public struct DBMExchange : ICache<int>
{
	public enum GoodsKind
	{
		Costume,
		Bg,
	};

	public int goods_id; // 商品ID attr -> pkey
	public string goods_asset_name; // 商品資産名 attr -> 拡張子なしの画像名
	public int goods_kind; // 商品分類 attr -> 0=衣装，1=背景
	public int ex_point; // 交換ポイント attr -> 交換ポイント
	public int chara_id; // 対応キャラID attr -> 衣装を着るキャラのキャラID, 背景の場合は 9999/衣装の場合は1～=キャラクターID
	public int costume_id; // 衣装の場合の衣装ID

	public int ToKey() { return goods_id; }
	public bool IsEqualKey(int key) { return key == goods_id; }
	/// <summary>
	/// True only for goods_kind 0; any other value, not just 1, counts as a background in
	/// DBMExchangeCache.FindBGList.
	/// </summary>
	public bool IsCostume { get { return goods_kind == (int) GoodsKind.Costume; } }
}
public struct DBMStage : ICache<int>
{
	public enum StageKind
	{ 
		StageMode,
		ChallengeMode,
	}
	public enum  MissionKind
	{
		None,
		MoveCount,
		targetBlock,
		TimeLimit,
	}
	public int stage_id; // ステージID attr -> pkey
    public int stage_kind;// ステージ種類
    public string stage_asset_name; // 使用ステージブロック配置の資産名,データ名
    public int stage_lv;// ステージのレベル
    /// <summary>
    /// Not this record's key, since ToKey returns stage_id; DBMStageCache.FindStageListByCharaID
    /// filters stages on it.
    /// </summary>
    public int character_id; // キャラクターID attr -> pkey
	/// <summary>
	/// Zero here is what DBMStageCache.FindByInitUnlockStage selects.
	/// </summary>
	public int unlock_cond_stg;// 解放条件
    public int clear_pt;// スコアポイント
	public int mission1_kind;// ミッション種類 
    public int mission1_color;// target色ターゲットブロックの色
    public int mission1_cond_count;// ミッションに制限があればその値,制限時間だったら秒
	public int mission2_kind;// ミッション種類 
    public int mission2_color;// target色ターゲットブロックの色
    public int mission2_cond_count;// ミッションに制限があればその値,制限時間だったら秒
    public int mission_pt;// ミッションポイント

	public int ToKey() { return stage_id; }
	public bool IsEqualKey(int key) { return key == stage_id; }

    /// <summary>
    /// These casts do no range check, so an int outside the enum comes back as an undefined enum
    /// value.
    /// </summary>
    public MissionKind GetMission1Kind { get { return (MissionKind)mission1_kind; } }
    public Block.ColorType GetMission1Color { get { return (Block.ColorType)mission1_color; } }
    public MissionKind GetMission2Kind { get { return (MissionKind)mission2_kind; } }
    public Block.ColorType GetMission2Color { get { return (Block.ColorType)mission2_color; } }
	public StageKind GetStageKind { get { return (StageKind)stage_kind; } }


}
public struct DBTChara : ICache<int>, ICloneableCache<DBTChara>
{
	public enum State
	{
		Lock,
		Unlock,
	};

	public int chara_id; // キャラクターID attr -> pkey
	public int state; // 0=制限中，1=開放中

	public int ToKey(){ return chara_id; }
	public bool IsEqualKey(int key){ return key == chara_id; }
	/// <summary>
	/// MemberwiseClone on the boxed struct returns a field-by-field copy; with only value-type
	/// fields the copy shares nothing with the original.
	/// </summary>
	public DBTChara DeepCopy() { return (DBTChara)MemberwiseClone(); }

	public bool UnlockChara { get { return state == (int)State.Unlock; } }
}

public struct DBTExchange : ICache<int>, ICloneableCache<DBTExchange>
{
	public enum GoodsState
	{
		/// <summary>制限中</summary>
		Lock,
		/// <summary>開放中</summary>
		Unlock,
		/// <summary>取得済み</summary>
		Get
	};

	public int goods_id; // 商品ID attr -> pkey
	public int state; // 0=制限中，1=開放中,2取得済み

	public int ToKey() { return goods_id; }
	public bool IsEqualKey(int key) { return key == goods_id; }
	public DBTExchange DeepCopy() { return (DBTExchange)MemberwiseClone(); }

	public GoodsState goodsState { get { return (GoodsState)state; } }
}

public struct DBTPlayer : ICache<int> , ICloneableCache<DBTPlayer>
{
	public int player_id; // プレイヤーID attr -> pkey
	public int exchange_pt; // 交換ポイント
	
	/// <summary> チュートリアルを確認したか  false=まだ, true=した</summary>
	public bool isSeenTutorial;
	
	/// <summary> 全ブロック未解禁中はBBブロック確認 false=table,con中, true=見た</summary>
	public bool isSeenBlackBlockTutorial;
	/// <summary> 全ブロック未解禁中はBWブロック確認  false=table,con中, true=見た</summary>
	public bool isSeenWallBlockTutorial;
	/// <summary> 全ブロック未解禁中はBSブロック確認  false=table,con中, true=見た</summary>
	public bool isSeenSpikeBlockTutorial;
	/// <summary> 全ブロック未解禁中はBKブロック確認  false=table,con中, true=見た</summary>
	public bool isSeenKeyBlockTutorial;
	/// <summary> 全ブロック未解禁中はBBOXブロック確認 false=table,con中, true=見た</summary>
	public bool isSeenBoxBlockTutorial;
	/// <summary> 全ブロック未解禁中はBPブロック確認  false=table,con中, true=見た</summary>
	public bool isSeenPistonBlockTutorial;

	public int ToKey() { return player_id; }
	public bool IsEqualKey(int key) { return key == player_id; }
	public DBTPlayer DeepCopy() { return (DBTPlayer)MemberwiseClone(); }

	public bool IsAllCheckBlockTutorial()
	{
		// The non-short-circuit & evaluates all six flags; the result is true only when every
		// block tutorial has been seen.
		return isSeenBlackBlockTutorial & isSeenWallBlockTutorial & isSeenSpikeBlockTutorial &
			   isSeenKeyBlockTutorial     & isSeenBoxBlockTutorial  & isSeenPistonBlockTutorial;
	}
}

public struct DBTStage : ICache<int>, ICloneableCache<DBTStage>
{
	public enum PlayState
	{
		Lock,
		New,
		Clear,
	};
	public enum MissionState
	{
		NotAchieved,
		Achieved,
	}

	public int stage_id; // ステージID attr -> pkey
	public int stage_state; // ステージ状態
	public int mission_state; //ミッションクリア状態
	public int move_count; // 合計移動回数
	public int high_score; // ハイスコア
	/// <summary>
	/// Seconds as a float, turned into text by ToStringBestTime.
	/// </summary>
	public float best_time; // ベストタイム

	public int ToKey() { return stage_id; }
	public bool IsEqualKey(int key) { return key == stage_id; }
	public DBTStage DeepCopy() { return (DBTStage)MemberwiseClone(); }

	public PlayState playState { get { return (PlayState)stage_state; } }
	public MissionState missionState { get { return (MissionState)mission_state; } }

	/// <summary>
	///  ベストタイムを文字に変換
	/// </summary>
	/// <returns></returns>
	public String ToStringBestTime()
	{
		// Whole hours; a time of 36000 seconds or more, ten hours, returns the fixed capped string
		// below.
		var h = Mathf.Floor(best_time / (60.0f * 60));
		if(h >= 10.0f)
		{
			return "9:59'59.99\"";
		}
		// Worked example: best_time 3725.5 gives h 1, m 2, s 5.5 and the text 1:02'05.50"; 125.25
		// gives h 0 and 2'05.25", with minutes unpadded when there is no hour part.
		var m = Mathf.Floor((best_time / 60.0f) % 60);
		var s = (best_time % 60.0f);
		var time = "";
		if (h > 0)
		{
			time += $"{h:0}:{m:00}'";
		}
		else
		{
			time += $"{m:0}'";
		}
		// Seconds keep their fraction and are padded to two integer digits and two decimals.
		time += $"{s:00.00}\"";
		return time;
	}

}
