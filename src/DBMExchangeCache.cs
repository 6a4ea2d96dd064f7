/*
 * Exchange goods master cache giving one character's costumes and all backgrounds.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// 交換所情報マスター prefix -> dbm
/// </summary>
public class DBMExchangeCache : CacheMaster<int, DBMExchange>
{
	protected override string TableFileName
	{
		get { return "dbm_exchange"; }
	}

	/// <summary>
	/// 衣装一覧取得
	/// </summary>
	public List<DBMExchange> FindCostumeList(int chara_id)
	{
		// GetAllRecords returns a copy, so filtering and sorting by costume_id never reorder the
		// cached records.
		return GetAllRecords().FindAll(x => x.chara_id == chara_id && x.IsCostume).OrderBy(x => x.costume_id).ToList();
	}
	
	/// <summary>
	/// 背景一覧取得
	/// </summary>
	public List<DBMExchange> FindBGList()
	{
		return GetAllRecords().FindAll(x => !x.IsCostume).OrderBy(x => x.goods_id).ToList();
	}
}
