using static Res;
using UnityEngine;

/// <summary>
/// アプリケーション内で使用する定義
/// </summary>
public static class AppDefine
{
    /// <summary>アプリバージョン</summary>
    public const string AppVersion = "1.0.0";

    /// <summary>セーブファイルに埋め込むバージョン</summary>
    public const SaveVersion CurrentSaveVersion = SaveVersion.Ver1_0_0;

    /// <summary>画面幅の既定値</summary>
    public const int DefaultScreenWidth = 1920;

    /// <summary>画面高さの既定値</summary>
    public const int DefaultScreenHeight = 1080;

    /// <summary>音量の既定値</summary>
    public const float DefaultAudioVolume = 0.5f;

    /// <summary>フルスクリーンの既定値</summary>
    public const bool DefaultIsFullScreen = false;

    /// <summary>セーブデータのバージョン</summary>
    public enum SaveVersion
    {
        /// <summary>バージョン1</summary>
        Ver1_0_0,
    }

    /// <summary>画面解像度設定の選択スタイル</summary>
    public enum ScreenResolution
    {
        /// <summary>フルHD</summary>
        FullHD,

        /// <summary>HD</summary>
        HD,
    }

    /// <summary>FullHDの解像度</summary>
    private static readonly Vector2Int ResolutionFullHD = new Vector2Int(1920, 1080);

    /// <summary>HDの解像度</summary>
    private static readonly Vector2Int ResolutionHD = new Vector2Int(1280, 720);

    /// <summary>設定の解像度からVector2[x(幅)y(高さ)]に変換する</summary>
    /// <param name="res">解像度設定</param>
    /// <returns>指定された解像度</returns>
    public static Vector2Int GetResolutionSize(ScreenResolution res)
    {
        switch (res)
        {
            case ScreenResolution.FullHD:
                return ResolutionFullHD;

            // Any value outside the enum falls through to HD, so the result is always a defined
            // size.
            default:
            case ScreenResolution.HD:
                return ResolutionHD;
        }
    }

    /// <summary>設定の解像度からテキスト情報を得る</summary>
    /// <param name="res">解像度設定</param>
    /// <returns>設定値テキスト</returns>
    public static string GetResolutionText(ScreenResolution res)
    {
        var size = GetResolutionSize(res);
        // FullHD gives "1920x1080".
        return $"{size.x}x{size.y}";
    }

    /// <summary>言語設定のOS既定値</summary>
    public static Language CurrentOSLanguage
    {
        get
        {
            Language lang;

            // Any system language without its own case, including English, maps to English.
            switch (Application.systemLanguage)
            {
                case SystemLanguage.Japanese: lang = Language.Japanese; break;
                case SystemLanguage.ChineseSimplified: lang = Language.ChineseSimplified; break;
                case SystemLanguage.ChineseTraditional: lang = Language.ChineseTraditional; break;
                case SystemLanguage.Spanish: lang = Language.Spanish; break;
                default: lang = Language.English; break;
            }
            return lang;
        }
    }

    /// <summary>セーブファイルのディレクトリ</summary>
    public const string SaveDirName = "..\\_save/";

    /// <summary>セーブファイルの名前</summary>
    public const string SaveFileName = "SavDat.sav";

    /// <summary>セーブファイルのファイルパス</summary>
    public const string SaveFilePath = SaveDirName + SaveFileName;

    /// <summary>ランキングの詳細ができる個数</summary>
    public const int RankingDetailSize = 2;

    /// <summary>シーン名</summary>
    public static readonly string[] SceneNames = new string[]
    {
        "Splash",
        "Title",
        "StageSelect",
        "ChallengeMode",
        "GamePlay",
        "DressingRoom",
    };

    /// <summary>シーンの列挙</summary>
    public enum Scenes
    {
        /// <summary>スプラッシュ画面</summary>
		Splash,

        /// <summary>タイトル画面</summary>
		Title,

        /// <summary>ステージ選択画面</summary>
		StageSelect,

        /// <summary>チャレンジモード画面</summary>
		ChallengeMode,

        /// <summary>ゲームプレイ画面</summary>
		GamePlay,

        /// <summary>着替え部屋画面</summary>
        DressingRoom,
    }

    /// <summary> ゲームモード </summary>
    public enum GameMode
    {
        /// <summary> ストーリーモード </summary>
        StageMode,

        /// <summary> チャレンジモード </summary>
        ChallengeMode,
    }

    /// <summary>ステージモードのレベル上限</summary>
    public const int StageModeStageCount = 6;

    /// <summary>チャレンジモードのレベル上限</summary>
    public const int ChallengeModeStageCount = 20;

    /// <summary>ステージ総数</summary>
    /// <returns>総ステージ数(キャラ数*レベル数+チャレンジモードのレベル数)</returns>
    public static int NumOfStage()
    {
        // With 8 characters this gives 8 * 6 + 20 = 68 stages.
        return (int)CharacterDef.Chara.Count * StageModeStageCount + ChallengeModeStageCount;
    }

    /// <summary> 共通の文字色(普通) </summary>
    public static readonly Color ColorNormalText = new Color(0xBD/255.0f, 0x77/255.0f, 0x14/255.0f);

    /// <summary> 共通の文字色(フォーカス) </summary>
    public static readonly Color ColorFocusText = new Color(1.0f, 0f, 0f, 1f);

    /// <summary>シーンの列挙からインデックスを得る</summary>
    /// <returns>整数値</returns>
    public static int ToIndex(this Scenes scene)
    {
        return (int)scene;
    }

    /// <summary>シーンの列挙からシーン名を得る</summary>
    /// <param name="scene">素の列挙値</param>
    /// <returns>文字列の名前</returns>
    public static string ToName(this Scenes scene)
    {
        // Adding a Scenes value without adding a name here throws IndexOutOfRangeException.
        return SceneNames[scene.ToIndex()];
    }
}
