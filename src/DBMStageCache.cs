/*
 * Stage master cache with filters by unlock condition, character and stage kind, plus access by
 * list position.
 */
using System.Collections.Generic;
using System.Linq;
using System.Security.Cryptography;
using UnityEngine;

/// <summary>
/// ステージ情報マスター prefix -> dbm
/// </summary>
public class DBMStageCache : CacheMaster<int,DBMStage>
{
	protected override string TableFileName {
		get { return "dbm_stage";}
	}

	public List<DBMStage> FindByInitUnlockStage()
	{
		return m_Records.Where(s => s.unlock_cond_stg == 0).ToList();
	}
	
	public List<DBMStage> FindStageListByCharaID(int character_id)
	{
		var s = m_Records.FindAll(x => x.character_id == character_id);
		return s.OrderBy(x => x.stage_id).ToList();
	}
	
	// ステージ毎並び替え
	public List<DBMStage> GetModeOfStageList(DBMStage.StageKind kind)
	{
		return m_Records.FindAll(x => x.GetStageKind == kind).OrderBy(x => x.stage_id).ToList();
	}

	public DBMStage IndexOf(int index) {
		return m_Records[index];
	}

	public int FindIndex(int stage_id) {
		// Returns the list position of the last record with this stage_id, or -1 when none
		// matches; IndexOf accepts the position but throws on -1.
		return m_Records.FindLastIndex(x => x.stage_id == stage_id);
	}
}
