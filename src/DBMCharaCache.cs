/*
 * Character master cache read from the dbm_character table, with lists filtered or sorted by
 * character_id.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// キャラクター情報マスター prefix -> dbm
/// </summary>
public class DBMCharaCache : CacheMaster<int,DBMChara>
{
	protected override string TableFileName
	{
		get{ return "dbm_character";}
	}
	
	public List<DBMChara> FindCharaListByCharaID(int character_id)
	{
		var s = m_Records.FindAll(x => x.character_id == character_id);
		return s.OrderBy(x => x.character_id)?.ToList();
	}
	
	public List<DBMChara> GetSortedCharaList()
	{
		// キャラクターIDに並び替え
		return m_Records.OrderBy(x => x.character_id).ToList();
	}

	public DBMChara IndexOf(CharacterDef.Chara chara) 
	{
		// Uses the enum value as a list position rather than a key, so the result depends on
		// record order; an out-of-range value throws.
		return m_Records[(int)chara];
	}
}
