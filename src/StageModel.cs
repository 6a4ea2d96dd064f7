/*
 * Manages stage unlock progress by combining two caches from DBModel. The M cache holds stage
 * definitions (character, kind, the stage whose clear unlocks this one), and the T cache holds
 * per-stage progress (state, scores, time, moves). UnlockStage, RegisterStage and UpdateStage look
 * the stage up in the definitions first and throw if it is missing. They then write a progress
 * record with Upsert. AllCheckStages fills in missing progress records and unlocks stages whose
 * unlocking stage is cleared. CheckUnlockStage does the same for a single cleared stage.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// ステージデータ操作クラス
/// </summary>
public class StageModel : SingletonBase<StageModel>
{
    /// <summary>
    /// The two cache references are filled in OnInit; some methods read the same caches straight
    /// from DBModel's instance instead.
    /// </summary>
    DBMStageCache m_DBMStageCache;
    DBTStageCache m_DBTStageCache;

    /// <summary>
    /// 初期化
    /// </summary>
    protected override void OnInit()
    {
        base.OnInit();
        m_DBMStageCache = SingletonBase<DBModel>.Instance.dbmStageCache;
        m_DBTStageCache = SingletonBase<DBModel>.Instance.dbtStageCache;
    }

    /// <summary>
    /// ゲーム開始時初期化設定
    /// </summary>
    public void Initialization()
    {
        // UnlockStage returns early for stages that are already New or later, so running this
        // again keeps their progress.
        List<DBMStage> lst = SingletonBase<DBModel>.Instance.dbmStageCache.FindByInitUnlockStage();
        for (int i = 0; i < lst.Count; i++)
        {
            UnlockStage(lst[i].stage_id);
        }
    }

    /// <summary>
    /// キャラごとのステージのやつを持ってくる
    /// </summary>
    public List<DBMStage> GetStagesMasterByChara(int character_id)
    {
        // Sorting by stage_id gives each character's stage-mode stages a fixed order for list
        // indexes.
        return m_DBMStageCache.GetAllRecords()
                .FindAll(s => s.character_id == character_id && s.GetStageKind == DBMStage.StageKind.StageMode)
                .OrderBy(s => s.stage_id).ToList();
    }

    /// <summary>
    /// ステージデータ取得
    /// </summary>
    public DBTStage GetStageData(int stage_id)
    {
        // Casting the nullable throws InvalidOperationException when there is no progress record
        // for stage_id.
        return (DBTStage)m_DBTStageCache.Find(stage_id);
    }

    /// <summary>
    /// 解放ステージチェック
    /// </summary>
    public void AllCheckStages()
    {
        List<DBMStage> mLst = SingletonBase<DBModel>.Instance.dbmStageCache.GetAllRecords();
        DBTStageCache tCache = SingletonBase<DBModel>.Instance.dbtStageCache;

        // First pass: stages that start unlocked but have no progress record are created as New.
        List<DBMStage> initLst = SingletonBase<DBModel>.Instance.dbmStageCache.FindByInitUnlockStage();
        for (int i = 0; i < initLst.Count; i++)
        {
            DBTStage? tStage = tCache.Find(initLst[i].stage_id);
            if (tStage.HasValue == false)
            {
                UnlockStage(initLst[i].stage_id);
            }
        }

        // Second pass: every other defined stage without a record gets a Lock record. The third
        // pass calls .Value on Find and needs these records to exist.
        for (int i = 0; i < mLst.Count; i++)//未登録なら登録しておく
        {
            DBTStage? tStage = tCache.Find(mLst[i].stage_id);
            if (tStage.HasValue == false)
            {
                RegisterStage(mLst[i].stage_id);
            }
        }

        //ここから解放状態チェック
        for (int i = 0; i < mLst.Count; i++)
        {
            if (tCache.Find(mLst[i].stage_id).Value.playState != DBTStage.PlayState.Lock)
                continue;

            var unlockStage = tCache.Find(mLst[i].unlock_cond_stg);
            // A stage whose unlock_cond_stg has no progress record is left locked.
            if (unlockStage.HasValue == false)
                continue;

            if (unlockStage.Value.playState != DBTStage.PlayState.Clear)
                continue;

            UnlockStage(mLst[i].stage_id);
        }
    }

    /// <summary>解放するステージチェック</summary>
    public void CheckUnlockStage(int clearStageID)
    {
        DBTStageCache tCache = SingletonBase<DBModel>.Instance.dbtStageCache;
        List<DBMStage> list = SingletonBase<DBModel>.Instance.dbmStageCache.GetAllRecords().FindAll(s => s.unlock_cond_stg == clearStageID);
        if (list != null)
        {
            for (int i = 0; i < list.Count; i++)
            {
                DBTStage? tStage = tCache.Find(list[i].stage_id);
                // A stage with no progress record, or one still at Lock, is unlocked. Any other
                // state is kept.
                if (tStage.HasValue && tStage.Value.playState != DBTStage.PlayState.Lock)
                {
                    //すでに解放済みなら処理終了
                    continue;
                }
                else
                {
                    UnlockStage(list[i].stage_id);
                }

            }
        }
    }

    /// <summary>ステージ登録</summary>
    public void RegisterStage(int stageID)
    {
        DBMStage? mLevelData = SingletonBase<DBModel>.Instance.dbmStageCache.Find(stageID);
        if (mLevelData.HasValue == false)
            throw new System.NullReferenceException("m_lv not found");

        // Writes a Lock record with default scores. Upsert replaces an existing record with the
        // same id, so callers here only call it for ids with no record.
        DBTStage param = new DBTStage();
        param.stage_id = mLevelData.Value.stage_id;
        param.stage_state = (int)DBTStage.PlayState.Lock;
        m_DBTStageCache.Upsert(param);
    }

    /// <summary>ステージ解放</summary>
    public void UnlockStage(int stageID)
    {
        DBMStage? mStageData = SingletonBase<DBModel>.Instance.dbmStageCache.Find(stageID);
        if (mStageData.HasValue == false)
            throw new System.NullReferenceException("m_Stage not found");

        DBTStage? tStageData = SingletonBase<DBModel>.Instance.dbtStageCache.Find(stageID);
        // Relies on PlayState order, with Lock below New and all later states at or above it. A
        // stage that is already New or cleared keeps its scores.
        if (tStageData.HasValue && tStageData.Value.stage_state >= ((int)DBTStage.PlayState.New))
        {
            return;
        }

        //参照したマスターデータ
        var current_stage_master_data = mStageData.Value;

        // A newly unlocked stage starts at New with score, best time, mission state and move count
        // all zero.
        DBTStage param = new DBTStage();
        param.stage_id = current_stage_master_data.stage_id;
        param.stage_state = ((int)DBTStage.PlayState.New);
        param.high_score = 0;
        param.best_time = 0.0f;
        param.mission_state = 0;
        param.move_count = 0;
        m_DBTStageCache.Upsert(param);
    }

    /// <summary>ステージ更新</summary>
    public void UpdateStage(int stageID, DBTStage param)
    {
        DBMStage? data = SingletonBase<DBModel>.Instance.dbmStageCache.Find(stageID);
        if (data.HasValue == false)
            throw new System.NullReferenceException("m_Stage not found");

        // The id comes from the stage definition and param.stage_id is ignored: UpdateStage(3, p)
        // writes stage 3 even if p.stage_id is 7.
        DBTStage stageData = new DBTStage();
        stageData.stage_id = data.Value.stage_id;
        stageData.stage_state = param.stage_state;
        stageData.high_score = param.high_score;
        stageData.best_time = param.best_time;
        stageData.mission_state = param.mission_state;
        stageData.move_count = param.move_count;
        m_DBTStageCache.Upsert(stageData);
    }

    /// <summary>デバッグ用：すべて解放して投入</summary>
    public void DebugSetAllRelease()
    {
        List<DBMStage> mLst = SingletonBase<DBModel>.Instance.dbmStageCache.GetAllRecords();
        for (int i = 0; i < mLst.Count; i++)
        {
            UnlockStage(mLst[i].stage_id);
        }
    }

    /// <summary>デバッグ用:すべて消して初回登録させる</summary>
    public void DebugAllDelete()
    {
        // Deletes every progress record, unlocks the starting stages again and saves. The Lock
        // records are created again on the next AllCheckStages.
        List<DBTStage> tLst = SingletonBase<DBModel>.Instance.dbtStageCache.GetAllRecords();
        for (int i = 0; i < tLst.Count; i++)
        {
            m_DBTStageCache.Delete(tLst[i]);
        }

        Initialization();
        SingletonBase<DBModel>.Instance.Save();
    }
}
