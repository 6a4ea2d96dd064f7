using System.Linq;
using UnityEngine;
using Xunit;

public class DataTests : EngineTest
{
    static void LoadMasters()
    {
        // Runs the master loading coroutine until IsLoadMasters is true. It fails if that takes
        // more than 600 frames.
        CoroutineRunner.Run(DBModel.Instance.WaitForMasterLoading(), () => DBModel.Instance.IsLoadMasters);
    }

    [Fact]
    public void MastersLoadFromTheShippedFiles()
    {
        LoadMasters();
        var db = DBModel.Instance;

        Assert.Equal(8, db.dbmCharaCache.RecordCount);
        Assert.Equal(AppDefine.NumOfStage(), db.dbmStageCache.RecordCount);
        // These counts follow the shipped master files and change with them.
        Assert.Equal(68, db.dbmStageCache.RecordCount);
        Assert.True(db.dbmExchangeCache.RecordCount > 0);

        var stage = db.dbmStageCache.Find(7).Value;
        Assert.Equal(DBMStage.StageKind.StageMode, stage.GetStageKind);
        Assert.Equal(1, stage.stage_lv);
        Assert.Equal(2, stage.character_id);
        Assert.Equal(0, stage.unlock_cond_stg);
        // Character 2 has six stages of kind 0.
        Assert.Equal(6, db.dbmStageCache.FindStageListByCharaID(2).Count(s => s.stage_kind == 0));
    }

    [Fact]
    public void GameTextReadsTheChosenLanguageAndAnUnknownKeyAsEmpty()
    {
        GameText.Instance.Language = Res.Language.Japanese;
        try
        {
            Assert.Equal("いいえ", Res.Str.No.ToText());
            Assert.Equal("ユキ", Res.Str.CharaName01.ToText(1));
            Assert.Equal("", GameText.GetStr("NoSuchKey"));
        }
        finally
        {
            // Language is shared state, so English is put back even when an assert fails. Tests
            // run one at a time, so no other test sees Japanese.
            GameText.Instance.Language = Res.Language.English;
        }
    }

    [Fact]
    public void EveryMasterStageHasALayoutWithAGoalForEachCharacter()
    {
        LoadMasters();
        foreach (var stage in DBModel.Instance.dbmStageCache.GetAllRecords())
        {
            var data = Resources.Load<StageData>(Res.GetStageAssetPath(stage.stage_id));
            Assert.NotNull(data);
            Assert.True(data.stageWidth > 0 && data.stageHeight > 0);
            int characters = data.blockDataList.Count(b => b.kind == Block.Kind.Pretty);
            Assert.True(characters > 0);
            // There must be one goal per character.
            Assert.Equal(characters, data.goalDataList.Count(g => g.kind == Block.Kind.Goal));
        }
    }
}
