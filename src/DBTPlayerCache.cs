using UnityEngine;

/// <summary>
/// プレイヤー情報キャッシュ prefix -> dbt
/// </summary>
public class DBTPlayerCache : CacheTable<int, DBTPlayer>
{
    /// <summary>
    /// The local table name for player progress.
    /// </summary>
    protected override string TableFileName
	{
		get { return "dbt_player"; }
	}
}
