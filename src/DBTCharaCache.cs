using System.Collections.Generic;
using System.Linq;

/// <summary>
/// キャラクター情報テーブル prefix -> dbt
/// </summary>
public class DBTCharaCache : CacheTable<int, DBTChara>
{
	protected override string TableFileName
	{
		get { return "dbt_chara"; }
	}
	
	public List<DBTChara> FindCharaListByCharaID(int character_id)
	{
		var s = m_Records.FindAll(x => x.chara_id == character_id);
		// Every record matched has the same id, so the order is unchanged.
		return s.OrderBy(x => x.chara_id)?.ToList();
	}
	
	/// <summary>
	/// キャラクター一覧取得 
	/// </summary>
	/// <returns>The sorted chara list.</returns>
	public List<DBTChara> GetSortedCharaList()
	{
		// IDに並び替え
		return m_Records.OrderBy(x => x.chara_id).ToList();
	}
}
