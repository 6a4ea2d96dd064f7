/// <summary>
/// ステージ状態情報テーブル prefix -> dbt
/// </summary>
public class DBTStageCache : CacheTable<int, DBTStage>
{
	/// <summary>
	/// The local table name for per-stage progress.
	/// </summary>
	protected override string TableFileName
	{
		get { return "dbt_stage"; }
	}
}
