/*
 * Keeps the character unlock table in step with the character master, and exposes the table
 * records and the first master record.
 */
using System.Collections.Generic;
using System.Security.Cryptography;

public class CharacterModel : SingletonBase<CharacterModel>
{
	DBMCharaCache m_DBMCharaCache;
	DBTCharaCache m_DBTCharaCache;

	protected override void OnInit()
	{
		base.OnInit();
		m_DBMCharaCache = DBModel.Instance.dbmCharaCache;
		m_DBTCharaCache = DBModel.Instance.dbtCharaCache;
	}

	public void Initialization()
	{
		var playableCharaList = DBModel.Instance.dbmCharaCache.GetAllRecords();
		foreach (var dbm in playableCharaList)
		{
			// Every master character is upserted as Unlock, which replaces any saved Lock state
			// held for that id.
			DBTChara r;
			r.chara_id = dbm.character_id;
			r.state = (int)DBTChara.State.Unlock;
			m_DBTCharaCache.Upsert(r);
		}
	}
	
	public List<DBTChara> GetCharaList()
	{
		return m_DBTCharaCache.GetAllRecords();
	}

	public DBMChara? GetFirstChara() { return m_DBMCharaCache.GetFirst(); }
}
