using UnityEngine;

/// <summary>
/// キャラクターに関する定義
/// </summary>
public static class CharacterDef
{
    /// <summary>キャラクターコスチュームの基本色</summary>
    public const int CostumeDefault = 0;

    /// <summary>ゲーム中に再生される乱数ボイスの再生バリエーション数</summary>
    public const int CharacterGameRandVoiceCount = 4;

    //======================================
    // リソース関係
    //======================================

    /// <summary>キャラクターイメージフォルダ</summary>
    public const string CharacterImageRoot = "Image/Character/";

    //======================================
    // リソース取得系
    //======================================

    /// <summary>立ち絵のファイルパスを取得する</summary>
    /// <param name="chara">キャラクターの名前</param>
    /// <param name="type">色の種類</param>
    /// <returns>完成した文字列</returns>
    public static string GetStandImagePath(Chara chara, int type = CostumeDefault)
    {
        // [Asset/Resources]以下の相対パスを得る
        string className = chara.ToString();
        // The enum name is used as written for the folder and in lower case for the file, for
        // example Kanon → "Image/Character/Kanon/kanon_c1" for type 1.
        string directory = CharacterImageRoot + className + "/";

        // ファイル名=キャラ名_コス番号
        // Example) Resources/Image/Character/Kanon/kanon_normal
        // Example) Resources/Image/Character/Kanon/kanon_c1
        string fileName = "normal";
        if (type != CostumeDefault)
        {
            fileName = "c" + type.ToString();
        }
        return directory + className.ToLower() + "_" + fileName;
    }

    /// <summary>
    /// キャラのPrefabパスを渡すメソッド
    /// </summary>
    /// <returns>キャラのPrefabへのパス</returns>
    public static string GetCharacterPrefPath(Chara chara, bool isNormalCos = true)
    {
        string path = "Prefabs/Character/Character";
        string cos = isNormalCos ? "Cos1" : "Cos2";
        // This gives a path such as "Prefabs/Character/CharacterKanonCos1".
        return path + chara.ToString() + cos;
    }

    //======================================
    // キャラクターの定義
    //======================================

    /// <summary>キャラクターの列挙</summary>
    public enum Chara
    {
        /// <summary>カノン</summary>
        Kanon,

        /// <summary>ユキノ</summary>
        Yuki,

        /// <summary>リン</summary>
        Rin,

        /// <summary>サヤ</summary>
        Saya,

        /// <summary>アオバ</summary>
        Aoba,

        /// <summary>ハルカ</summary>
        Haruka,

        /// <summary>シェレスト</summary>
        Celest,

        /// <summary>ネイト</summary>
        Nate,

        /// <summary>キャラクター最大値</summary>
        Count,
    }

    /// <summary>ボイスの種類</summary>
    public enum VoiceType
    {
        /// <summary>選択1</summary>
        Choice1 = 0,

        /// <summary>選択2</summary>
        Choice2,

        /// <summary>つぶやき1</summary>
        Tweet1,

        /// <summary>つぶやき2</summary>
        Tweet2,

        /// <summary>つぶやき3</summary>
        Tweet3,

        /// <summary>つぶやき4</summary>
        Tweet4,

        /// <summary>ゲームクリア1</summary>
        GameClear1,

        /// <summary>ゲームクリア2</summary>
        GameClear2,
    }

    /// <summary>ボイスのパスを取得する</summary>
    /// <param name="self"> 自身</param>
    /// <param name="voiceType">選択ボイス</param>
    /// <returns>ボイスの正しいパス</returns>
    public static string GetVoicePath(this Chara self, VoiceType voiceType)
    {
        // Yuki with GameClear2 gives "Sound/Voice/Yuki/yuki_win2".
        return "Sound/Voice/" + self + "/" + self.ToString().ToLower() + "_" + voiceType.ToVoiceResName();
    }

    /// <summary>ボイスリソース名リスト</summary>
    private static readonly string[] VoiceResourceNames = new string[]
    {
        "choice1",
        "choice2",
        "tweet1",
        "tweet2",
        "tweet3",
        "tweet4",
        "win1",
        "win2",
    };

    /// <summary>リソース用の名前を返す。例=GameClear2→win2</summary>
    /// <param name="self">自身</param>
    /// <returns>リソース名</returns>
    public static string ToVoiceResName(this VoiceType self)
    {
        return VoiceResourceNames[(int)self];
    }

    /// <summary>RandomSelect選択用のボイス乱数生成</summary>
    /// <returns>VoiceType RandomSelect 対応用</returns>
    public static VoiceType GetRandomChoiceVoice()
    {
        var vt = VoiceType.Choice1;
        // Random.Range with ints excludes the upper bound, so Choice1 and Choice2 each come up
        // half the time.
        if (Random.Range(0, 2) == 1)
        {
            vt += 1;
        }
        return vt;
    }

    /// <summary> ボイスに付随する表情を呼び出す </summary>
    public static Character.FaceKind GetVoiceFace(Chara charaName, VoiceType voice)
    {
        switch (charaName)
        {
            case Chara.Kanon: return GetKanonVoiceFace(voice);
            case Chara.Yuki: return GetYukiVoiceFace(voice);
            case Chara.Rin: return GetRinVoiceFace(voice);
            case Chara.Saya: return GetSayaVoiceFace(voice);
            case Chara.Aoba: return GetAobaVoiceFace(voice);
            case Chara.Haruka: return GetHarukaVoiceFace(voice);
            case Chara.Celest: return GetCelestVoiceFace(voice);
            case Chara.Nate: return GetNateVoiceFace(voice);
        }
        // Count and values outside the enum get the normal face.
        return Character.FaceKind.Normal;
    }

    private static Character.FaceKind GetKanonVoiceFace(VoiceType voice)
    {
        switch (voice)
        {
            case VoiceType.Choice1: return Character.FaceKind.Smile;
            case VoiceType.Choice2: return Character.FaceKind.Smile;
            case VoiceType.Tweet1: return Character.FaceKind.Shame;
            case VoiceType.Tweet2: return Character.FaceKind.Shame;
            case VoiceType.Tweet3: return Character.FaceKind.Normal;
            case VoiceType.Tweet4: return Character.FaceKind.Smile;
            case VoiceType.GameClear1: return Character.FaceKind.Smile;
            case VoiceType.GameClear2: return Character.FaceKind.Smile;
        }
        return Character.FaceKind.Normal;
    }

    private static Character.FaceKind GetYukiVoiceFace(VoiceType voice)
    {
        switch (voice)
        {
            case VoiceType.Choice1: return Character.FaceKind.Smile;
            case VoiceType.Choice2: return Character.FaceKind.Smile;
            case VoiceType.Tweet1: return Character.FaceKind.Smile;
            case VoiceType.Tweet2: return Character.FaceKind.Normal;
            case VoiceType.Tweet3: return Character.FaceKind.Smile;
            case VoiceType.Tweet4: return Character.FaceKind.Normal;
            case VoiceType.GameClear1: return Character.FaceKind.Shame;
            case VoiceType.GameClear2: return Character.FaceKind.Smile;
        }
        return Character.FaceKind.Normal;
    }

    private static Character.FaceKind GetRinVoiceFace(VoiceType voice)
    {
        switch (voice)
        {
            case VoiceType.Choice1: return Character.FaceKind.Smile;
            case VoiceType.Choice2: return Character.FaceKind.Normal;
            case VoiceType.Tweet1: return Character.FaceKind.Smile;
            case VoiceType.Tweet2: return Character.FaceKind.Shame;
            case VoiceType.Tweet3: return Character.FaceKind.Normal;
            case VoiceType.Tweet4: return Character.FaceKind.Normal;
            case VoiceType.GameClear1: return Character.FaceKind.Shame;
            case VoiceType.GameClear2: return Character.FaceKind.Shame;
        }
        return Character.FaceKind.Normal;
    }

    private static Character.FaceKind GetSayaVoiceFace(VoiceType voice)
    {
        switch (voice)
        {
            case VoiceType.Choice1: return Character.FaceKind.Normal;
            case VoiceType.Choice2: return Character.FaceKind.Normal;
            case VoiceType.Tweet1: return Character.FaceKind.Smile;
            case VoiceType.Tweet2: return Character.FaceKind.Smile;
            case VoiceType.Tweet3: return Character.FaceKind.Smile;
            case VoiceType.Tweet4: return Character.FaceKind.Smile;
            case VoiceType.GameClear1: return Character.FaceKind.Smile;
            case VoiceType.GameClear2: return Character.FaceKind.Smile;
        }
        return Character.FaceKind.Normal;
    }

    private static Character.FaceKind GetAobaVoiceFace(VoiceType voice)
    {
        switch (voice)
        {
            case VoiceType.Choice1: return Character.FaceKind.Normal;
            case VoiceType.Choice2: return Character.FaceKind.Smile;
            case VoiceType.Tweet1: return Character.FaceKind.Smile;
            case VoiceType.Tweet2: return Character.FaceKind.Smile;
            case VoiceType.Tweet3: return Character.FaceKind.Normal;
            case VoiceType.Tweet4: return Character.FaceKind.Normal;
            case VoiceType.GameClear1: return Character.FaceKind.Shame;
            case VoiceType.GameClear2: return Character.FaceKind.Smile;
        }
        return Character.FaceKind.Normal;
    }

    private static Character.FaceKind GetHarukaVoiceFace(VoiceType voice)
    {
        switch (voice)
        {
            case VoiceType.Choice1: return Character.FaceKind.Smile;
            case VoiceType.Choice2: return Character.FaceKind.Smile;
            case VoiceType.Tweet1: return Character.FaceKind.Smile;
            case VoiceType.Tweet2: return Character.FaceKind.Shame;
            case VoiceType.Tweet3: return Character.FaceKind.Shame;
            case VoiceType.Tweet4: return Character.FaceKind.Smile;
            case VoiceType.GameClear1: return Character.FaceKind.Smile;
            case VoiceType.GameClear2: return Character.FaceKind.Smile;
        }
        return Character.FaceKind.Normal;
    }

    private static Character.FaceKind GetCelestVoiceFace(VoiceType voice)
    {
        switch (voice)
        {
            case VoiceType.Choice1: return Character.FaceKind.Normal;
            case VoiceType.Choice2: return Character.FaceKind.Normal;
            case VoiceType.Tweet1: return Character.FaceKind.Normal;
            case VoiceType.Tweet2: return Character.FaceKind.Smile;
            case VoiceType.Tweet3: return Character.FaceKind.Smile;
            case VoiceType.Tweet4: return Character.FaceKind.Normal;
            case VoiceType.GameClear1: return Character.FaceKind.Smile;
            case VoiceType.GameClear2: return Character.FaceKind.Smile;
        }
        return Character.FaceKind.Normal;
    }

    private static Character.FaceKind GetNateVoiceFace(VoiceType voice)
    {
        switch (voice)
        {
            case VoiceType.Choice1: return Character.FaceKind.Smile;
            case VoiceType.Choice2: return Character.FaceKind.Normal;
            case VoiceType.Tweet1: return Character.FaceKind.Smile;
            case VoiceType.Tweet2: return Character.FaceKind.Shame;
            case VoiceType.Tweet3: return Character.FaceKind.Smile;
            case VoiceType.Tweet4: return Character.FaceKind.Normal;
            case VoiceType.GameClear1: return Character.FaceKind.Smile;
            case VoiceType.GameClear2: return Character.FaceKind.Shame;
        }
        return Character.FaceKind.Normal;
    }
}
