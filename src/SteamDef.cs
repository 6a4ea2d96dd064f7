/*
 * Holds the Steam settings for this game: a flag for turning Steam off, achievement ids and their
 * key strings, and the mapping between leaderboard indexes and leaderboard names. Achievement
 * helpers do nothing, or return false, while SteamManager reports Steam as not initialized.
 * Leaderboard indexes put each character's stage-mode stages in one block, StageModeStageCount
 * long, and challenge stages start at 48.
 */
using UnityEngine;
using ZalneLia.Steamworks;

public static class SteamDef
{
    /// <summary>
    /// Steamを使うか使わないのフラグ
    /// </summary>
    public static bool IsDisableSteam
    {
        get
        {
            // The getter always returns false and the setter discards its value, so Steam is never
            // turned off through this property.
            return false;
        }
        set
        {
        }
    }

    /// <summary>実績解放に使うID</summary>
    public enum AchievementID
    {
        /// <summary>
        /// Keys are built from these numbers, so changing a value changes which Steam achievement
        /// it refers to.
        /// </summary>
        None = 0,
        FirstPlay = 1,
        KanonStageAllClear = 2,
        YukiStageAllClear = 3,
        RinStageAllClear = 4,
        SayaStageAllClear = 5,
        AobaStageAllClear = 6,              
        HarukaStageAllClear = 7,      
        CelestStageAllClear = 8,      
        NateStageAllClear = 9,      
        AllExchanged = 10,
        AllStageClear = 11
    }

    /// <summary>実績のキー文字列を作る</summary>
    public static string ToKey(this AchievementID achieveId)
    {
        // The id is formatted to two digits: AllStageClear (11) becomes "ACHIEVEMENT_11" and
        // FirstPlay becomes "ACHIEVEMENT_01".
        return $"ACHIEVEMENT_{(int)achieveId:00}";
    }

    /// <summary>実績が解放か否かを判定する</summary>
    public static bool IsUnlocked(this AchievementID achieveID)
    {
        // Without a Steam connection this reports the achievement as locked and never asks Steam.
        if (!SteamManager.Initialized)
            return false;

        return SteamAchievement.Instance.IsUnlocked(achieveID.ToKey());
    }

    /// <summary>実績解放</summary>
    public static void ToUnlock(this AchievementID achieveID)
    {
        if (!SteamManager.Initialized)
            return;

        SteamManager.Instance.UnlockAchievement(achieveID.ToKey());
        Debug.Log("To Unlock Achievement:" + achieveID.ToKey().Color(Color.cyan));
    }

    /// <summary>ランキングの数</summary>
    public static int NumOfLeaderBoard()
    {
        return AppDefine.NumOfStage();
    }

    /// <summary>リーダーボードの文字列</summary>
    /// <param name="leaderboardIndex">最初0。ランキングのIndex</param>
    public static string GetLeaderboardNameByIndex(int leaderboardIndex)
    {
        // Integer division finds the block. Indexes below Chara.Count times StageModeStageCount
        // belong to a character, and every index above that is a challenge stage.
        var characterIndex = leaderboardIndex / AppDefine.StageModeStageCount;
        CharacterDef.Chara chara = (CharacterDef.Chara)characterIndex;
        //キャラごとのステージ
        if (chara < CharacterDef.Chara.Count)
        {
            return GetLeaderboardStageModeName(chara, leaderboardIndex);
        }
        //サバイバル
        else
        {
            return GetLeaderboardChallengeModeName(leaderboardIndex);
        }
    }

    /// <summary>リーダーボードの名前を作成</summary>
    /// <param name="charaType">キャラクタ</param>
    /// <param name="stageIndex">ステージIndex 0始まり</param>
    public static string GetLeaderboardStageModeName(CharacterDef.Chara charaType, int stageIndex)
    {
        var stageNum = stageIndex + 1;
        // The stage number is one-based and zero-padded, and the character is written as its enum
        // name, so stageIndex 0 gives "<name>_Stage_01".
        return string.Format("{0}_Stage_{1:00}", charaType, stageNum);
    }

    /// <summary>サバイバルの名前</summary>
    /// <param name="rankingIndex">ランキングのIndex</param>
    public static string GetLeaderboardChallengeModeName(int rankingIndex)
    {
        // Reverses the offset of 48 used in GetLeaderboardIndex: index 50 gives
        // "Challenge_Stage_03".
        var stageNum = rankingIndex - 48 + 1;
        return string.Format("Challenge_Stage_{0:00}", stageNum);
    }

    /// <summary>ランキングのIndexを取得</summary>
    public static int GetLeaderboardIndex(AppDefine.GameMode mode, CharacterDef.Chara charaType, int stageIndex)
    {
        if (mode == AppDefine.GameMode.StageMode)
        {
            // Example: with StageModeStageCount 12, character 2 and stageIndex 4 give index 28.
            return ((int)charaType * AppDefine.StageModeStageCount) + stageIndex;
        }
        else
        {
            return 48 + stageIndex;
        }

   }

    /// <summary>名前をもとにIndexを取得</summary>
    public static int GetLeaderboardIndexByName(string name)
    {
        // If "Stage_" is missing, IndexOf returns -1 and reading starts at character 5. Substring
        // throws if fewer than two characters remain there.
        var strIndex = name.IndexOf("Stage_");
        var index = strIndex + "Stage_".Length;
        var num = name.Substring(index, 2);

        //数値化できるかチェック
        int value = -1;
        // Returns -1 for names whose two characters after "Stage_" are not a number.
        if (int.TryParse(num, out value) == false)
            return -1;

        //数値化できた場合は、リーダーボードのインデックス
        int ret = value - 1;
        //Challenge名が含まれていたらサバイバルです 1始まり
        if (name.Contains("Challenge"))
        {
            // Example: "Challenge_Stage_03" gives 48 + 3 - 1 = 50, and a stage-mode name ending
            // "Stage_05" gives 4.
            ret = 48 + value - 1;
        }
        return ret;
    }

}
