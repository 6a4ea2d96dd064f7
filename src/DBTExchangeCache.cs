/*
 * Exchange goods table cache holding a state per goods id.
 */
using System.Collections.Generic;
using System.Linq;

/// <summary>
/// 交換所情報テーブル prefix -> dbt
/// </summary>
public class DBTExchangeCache : CacheTable<int, DBTExchange>
{
	protected override string TableFileName
	{
		get { return "dbt_exchange"; }
	}

	/// <summary>
	/// 商品一覧取得 
	/// </summary>
	public List<DBTExchange> GetSortGoodsList()
	{
		// The later OrderBy sets the main order, so records come out by goods_id ascending; state
		// only orders records that share a goods_id.
		return m_Records.OrderByDescending(item => item.state).OrderBy(item => item.goods_id).Select(s => s).ToList();
	}
}
