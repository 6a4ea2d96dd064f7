using System;
using System.Collections;
using System.IO;
using System.Linq;
using Steamworks;
using UnityEngine;
using UnityEngine.UI;
using ZalneLia.Steamworks;
using Xunit;

/// <summary>Progress, saves, settings, points and rankings through the game's models, saving to a temporary folder.</summary>
public class ProgressTests : EngineTest
{
    readonly string home = Path.Combine(Path.GetTempPath(), "progress-tests-" + Guid.NewGuid().ToString("N"));

    public ProgressTests()
    {
        Directory.CreateDirectory(home);
        Environment.SetEnvironmentVariable(Application.DataPathVariable, Path.Combine(home, "Data"));
        Directory.CreateDirectory(Application.dataPath);
        FreshModels();
    }

    /// <summary>A new start of the program: the models are made anew, with empty tables.</summary>
    static void FreshModels()
    {
        foreach (var model in new[] { typeof(DBModel), typeof(AppModel), typeof(StageModel), typeof(PlayerModel), typeof(ExchangeModel), typeof(CharacterModel) })
            typeof(SingletonBase<>).MakeGenericType(model).GetField("s_Instance", System.Reflection.BindingFlags.Static | System.Reflection.BindingFlags.NonPublic).SetValue(null, null);
    }

    public override void Dispose()
    {
        base.Dispose();
        Environment.SetEnvironmentVariable(Application.DataPathVariable, null);
        Directory.Delete(home, true);
    }

    static string SavePath { get { return AppModel.DataPath + "localdb.sav"; } }

    /// <summary>The title screen's start-up: its own coroutine, run on the frame loop.</summary>
    static void StartTitle()
    {
        var startUp = (IEnumerator)Call(Inactive<TitleView>(), "WaitForLoadMaster");
        bool done = false;
        CoroutineRunner.Run(Then(startUp, () => done = true), () => done);
    }

    static IEnumerator Then(IEnumerator routine, Action after)
    {
        yield return routine;
        after();
    }

    static DBTStage.PlayState State(int stageID)
    {
        return StageModel.Instance.GetStageData(stageID).playState;
    }

    [Fact]
    public void AFirstPlayOpensTheFirstStagesAndSavesThemForTheNextStart()
    {
        Assert.False(File.Exists(SavePath));
        StartTitle();

        Assert.True(File.Exists(SavePath));
        var stages = DBModel.Instance.dbmStageCache.GetAllRecords();
        foreach (var stage in stages)
            Assert.Equal(stage.unlock_cond_stg == 0 ? DBTStage.PlayState.New : DBTStage.PlayState.Lock, State(stage.stage_id));
        Assert.Equal(9, stages.Count(s => State(s.stage_id) == DBTStage.PlayState.New));
        Assert.Equal(0, PlayerModel.Instance.GetPoint());
        Assert.Equal(8, CharacterModel.Instance.GetCharaList().Count(c => c.state == (int)DBTChara.State.Unlock));

        DBModel.Instance.dbtStageCache.Delete(StageModel.Instance.GetStageData(1));
        Assert.True(DBModel.Instance.Load(true));
        Assert.Equal(DBTStage.PlayState.New, State(1));
        Assert.Equal(stages.Count, DBModel.Instance.dbtStageCache.RecordCount);
    }

    /// <summary>GamePlayView's own SaveResult, with what its start-up and play set before a clear.</summary>
    static void SaveResult(int stageID, int score, float time, int moves, bool missionsCleared)
    {
        var view = Inactive<Escape.GamePlayView>();
        var timeCounter = new GameObject("TimeCounter").AddComponent<TimeCounter>();
        GamePlayScene.Set(timeCounter, "time", time);
        GamePlayScene.Set(view, "timeCounter", timeCounter);
        GamePlayScene.Set(view, "m_dbmStageMasta", DBModel.Instance.dbmStageCache.Find(stageID));
        GamePlayScene.Set(view, "m_ScoreCount", score);
        GamePlayScene.Set(view, "m_MoveCount", moves);
        GamePlayScene.Set(view, "m_IsMissionAllClear", missionsCleared);
        Call(view, "SaveResult");
    }

    [Fact]
    public void AClearedStageKeepsItsBestsPaysOnceOpensTheNextAndIsSaved()
    {
        StartTitle();
        var master = DBModel.Instance.dbmStageCache.Find(1).Value;

        SaveResult(1, 64, 12.5f, 3, true);
        SaveResult(1, 36, 20f, 2, true);

        Assert.True(DBModel.Instance.Load(true));
        var record = StageModel.Instance.GetStageData(1);
        Assert.Equal(DBTStage.PlayState.Clear, record.playState);
        Assert.Equal(64, record.high_score);
        Assert.Equal(12.5f, record.best_time);
        Assert.Equal(2, record.move_count);
        Assert.Equal(DBTStage.PlayState.New, State(2));
        Assert.Equal(DBTStage.PlayState.Lock, State(3));
        Assert.Equal(DBTStage.MissionState.Achieved, record.missionState);
        Assert.Equal(master.clear_pt + master.mission_pt, PlayerModel.Instance.GetPoint());
    }

    [Fact]
    public void ASaveOfAnotherVersionOrAGarbledOneIsRefusedAndTheGameStartsAfresh()
    {
        StartTitle();
        SaveResult(1, 64, 12.5f, 3, false);
        var encrypted = File.ReadAllBytes(SavePath);

        File.WriteAllText(SavePath, "{\"iv\":\"0123456789abcdef\",\"encrypt\":\"AAAA\"}");
        Assert.False(DBModel.Instance.Load(true));

        string iv;
        byte[] other;
        CryptUtil.EncryptAES(AppModel.EncryptKey, System.Text.Encoding.UTF8.GetBytes("{\"version\":1}"), out iv, out other);
        File.WriteAllText(SavePath, "{\"iv\":\"" + iv + "\",\"encrypt\":\"" + Convert.ToBase64String(other) + "\"}");
        Assert.False(DBModel.Instance.Load(true));

        FreshModels();
        StartTitle();
        Assert.Equal(DBTStage.PlayState.New, State(1));
        Assert.Equal(0, PlayerModel.Instance.GetPoint());
        Assert.NotEqual(encrypted, File.ReadAllBytes(SavePath));
    }

    [Fact]
    public void AnExchangeTakesThePointsAndOwnsTheGoodsButTooFewPointsChangeNothing()
    {
        StartTitle();
        var costumes = DBModel.Instance.dbmExchangeCache.FindCostumeList(1);
        var goods = costumes[0];
        PlayerModel.Instance.AddPoint(goods.ex_point + 10);

        ExchangeModel.Instance.ExchangeGoods(goods.goods_id);
        PlayerModel.Instance.UsePoint(goods.ex_point);
        DBModel.Instance.Save();

        Assert.True(DBModel.Instance.Load(true));
        Assert.Equal(10, PlayerModel.Instance.GetPoint());
        Assert.Equal((int)DBTExchange.GoodsState.Get, DBModel.Instance.dbtExchangeCache.Find(goods.goods_id).Value.state);
        Assert.False(DBModel.Instance.dbtExchangeCache.Find(costumes[1].goods_id).HasValue);
        ExchangeModel.Instance.RegisterGoods(goods.goods_id);
        Assert.Equal((int)DBTExchange.GoodsState.Get, DBModel.Instance.dbtExchangeCache.Find(goods.goods_id).Value.state);

        Assert.ThrowsAny<Exception>(() => PlayerModel.Instance.UsePoint(costumes[1].ex_point));
        Assert.Equal(10, PlayerModel.Instance.GetPoint());
    }

    [Fact]
    public void SettingsAreSavedAndLoadedBackAndTextFollowsTheSavedLanguage()
    {
        var appData = AppData.Instance;
        var config = appData.saveData.sysConfData;
        config.volumeBGM = 0.3f;
        config.volumeSE = 0.7f;
        config.language = Res.Language.Spanish;
        config.isFullScreen = true;
        config.resolution = AppDefine.ScreenResolution.FullHD;
        Assert.True(appData.Save());

        appData.saveData = null;
        appData.Load();

        config = appData.saveData.sysConfData;
        Assert.Equal(0.3f, config.volumeBGM);
        Assert.Equal(0.7f, config.volumeSE);
        Assert.True(config.isFullScreen);
        Assert.Equal(AppDefine.ScreenResolution.FullHD, config.resolution);
        GameText.Instance.Language = config.language;
        try
        {
            Assert.Equal("Sí", Res.Str.Yes.ToText());
        }
        finally
        {
            GameText.Instance.Language = Res.Language.English;
        }

        GamePlayScene.Set(appData, "aesKey", "0123456789abcdef");
        Assert.True(appData.Save());
        appData.saveData = null;
        appData.Load();
        Assert.Equal(0.3f, appData.saveData.sysConfData.volumeBGM);
    }

    [Fact]
    public void AnEmptyOrGarbledSettingsFileStartsAfresh()
    {
        var appData = AppData.Instance;
        File.WriteAllText(ZalneLia.Foundation.ZLUtil.dataPath + AppDefine.SaveFilePath, "");
        appData.saveData = null;

        appData.Load();

        Assert.NotNull(appData.saveData);
        Assert.Equal(AppDefine.CurrentOSLanguage, appData.saveData.sysConfData.language);
        Assert.True(new FileInfo(ZalneLia.Foundation.ZLUtil.dataPath + AppDefine.SaveFilePath).Length > 0);

        GamePlayScene.Set(appData, "aesKey", "0123456789abcdef");
        File.WriteAllText(ZalneLia.Foundation.ZLUtil.dataPath + AppDefine.SaveFilePath, "{not a save}");
        appData.saveData = null;
        appData.Load();
        Assert.Equal(AppDefine.CurrentOSLanguage, appData.saveData.sysConfData.language);
    }

    [Fact]
    public void TheDebugMenusAllUnlockOpensEveryStage()
    {
        StartTitle();

        StageModel.Instance.DebugSetAllRelease();

        Assert.All(DBModel.Instance.dbmStageCache.GetAllRecords(), s => Assert.Equal(DBTStage.PlayState.New, State(s.stage_id)));
    }

    /// <summary>
    /// Passes the licence check by the test's own call: Steam is started and SteamManager is given
    /// the state its Awake sets behind the check. The game has been told to quit, so frames are run
    /// here one by one.
    /// </summary>
    static void StartSteamBehindTheLicenceCheck()
    {
        var manager = SteamManager.Instance;
        Assert.False(SteamManager.Initialized);
        Assert.True(EngineHost.QuitRequested);
        SteamAPI.Init();
        GamePlayScene.Set(manager, "m_bInitialized", true);
        GamePlayScene.Set(manager, "steamAchievement", SteamAchievement.Instance);
        GamePlayScene.Set(manager, "steamLeaderboard", SteamLeaderboard.Instance);
    }

    static bool Frames(Func<bool> until)
    {
        for (int i = 0; i < 600 && !until(); i++) EngineHost.Frame();
        return until();
    }

    [Fact]
    public void ARankedScoreIsReadBackAndAWorseOneDoesNotReplaceIt()
    {
        StartTitle();
        StartSteamBehindTheLicenceCheck();
        var boards = SteamLeaderboard.Instance;
        int index = DBModel.Instance.dbmStageCache.FindIndex(2);
        Assert.True(Frames(() => SteamUserStats.GetLeaderboardName(LeaderboardOf(boards, index)) == SteamDef.GetLeaderboardNameByIndex(index)));

        boards.PostScoreByIndex(index, SteamLeaderboard.LeaderboardPostOpt.KeepBest, 64, new[] { 1250, 3 });
        EngineHost.Frame();
        boards.PostScoreByIndex(index, SteamLeaderboard.LeaderboardPostOpt.KeepBest, 36, new[] { 900, 2 });
        EngineHost.Frame();

        LeaderboardScoresDownloaded_t? world = null, mine = null;
        boards.GetLeaderboardByIndex(index, SteamLeaderboard.LeaderboardGetOpt.Global, 0, 100, s => world = s);
        Assert.True(Frames(() => world.HasValue));
        boards.GetUserLeaderboardByIndex(index, new[] { SteamManager.steamUserID }, 1, s => mine = s);
        Assert.True(Frames(() => mine.HasValue));

        foreach (var scores in new[] { world.Value, mine.Value })
        {
            Assert.Equal(1, scores.m_cEntryCount);
            LeaderboardEntry_t entry;
            var details = new int[AppDefine.RankingDetailSize];
            Assert.True(SteamUserStats.GetDownloadedLeaderboardEntry(scores.m_hSteamLeaderboardEntries, 0, out entry, details, details.Length));
            Assert.Equal(64, entry.m_nScore);
            Assert.Equal(1, entry.m_nGlobalRank);
            Assert.Equal(new[] { 1250, 3 }, details);
            Assert.Equal(SteamManager.userID, entry.m_steamIDUser.m_SteamID);
        }
    }

    [Fact]
    public void ARankIconAskedForWhileOfflineIsLoadedWhenAskedAgainOnline()
    {
        StartSteamBehindTheLicenceCheck();
        var go = new GameObject("Icon");
        go.AddComponent<Image>();
        var icon = go.AddComponent<SteamUserIcon>();
        var fallback = BlankSprite();
        GamePlayScene.Set(icon, "defaultSprite", fallback);

        SteamAPI.Shutdown();
        icon.LoadIconImage(SteamManager.steamUserID);
        EngineHost.Frame();
        SteamAPI.Init();
        icon.LoadIconImage(SteamManager.steamUserID);

        Assert.True(Frames(() => icon.sprite == fallback));
    }

    static SteamLeaderboard_t LeaderboardOf(SteamLeaderboard boards, int index)
    {
        var all = (SteamLeaderboard_t[])typeof(SteamLeaderboard).GetField("leaderboards", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).GetValue(boards);
        return all[index];
    }

    [Fact]
    public void AnAchievementUnlockedThroughSteamDefReadsAsUnlocked()
    {
        StartSteamBehindTheLicenceCheck();
        var achievement = SteamDef.AchievementID.FirstPlay;
        Assert.False(achievement.IsUnlocked());

        achievement.ToUnlock();

        Assert.True(achievement.IsUnlocked());
        SteamAchievement.Instance.ResetAllAchievement();
        Assert.False(achievement.IsUnlocked());
    }
}
