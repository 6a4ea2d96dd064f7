/*
 * Collects Resources paths: enums for languages, BGM, sound effects and UI strings, constant
 * folders and prefab paths, and builders that compose file paths from character names, block
 * kinds, goal types, card suits and numbers. Character paths use the lowercased enum name, while
 * sound effect and card paths keep the name's casing. Extension methods map a language to its text
 * file and a sound enum to a path or to SoundManager playback. They also turn a Str value into
 * localized text through GameText.
 */
using UnityEngine;
using System;
using ZalneLia.Foundation;

// Enum,定数等をつかってResourcesから必要なファイルを取得するメソッドなどを定義.
public static class Res
{
	// ゲーム内で使う言語.
	public enum Language {
		English = 0,
		Japanese = 1,
		ChineseSimplified = 2,	// 中文
		ChineseTraditional = 3,
		Spanish = 4,
	}
	// 他言語の文章を定義しているテキストファイル.
	static readonly string[] GameTexts = {
        "Text/GameText_en",
        "Text/GameText_jp",
        "Text/GameText_ch_kan",
        "Text/GameText_ch_han",
        "Text/GameText_esp",
    };
	public static string ToLangFile (this Language self)
	{
		// GameTexts is indexed by the enum's integer value, so its entries must stay in Language
		// order and a new language needs an entry here. English gives "Text/GameText_en"; a value
		// past the array throws IndexOutOfRangeException.
		return GameTexts[(int)self];
	}

    // キャラクター画像のルートフォルダまで.
    public const string CharacterImageRoot = "Image/Character/";
    // ステージ選択画面のキャラ名画像のフォルダまで.
    private const string NameTextStageSelectPath = "Image/StageSelect/CharaName/";

    // キャラ名画像のパスを返す.
    public static string GetCharaNameTextPath (CharacterDef.Chara chara)
    {
        // The name is lowercased: a Chara named Foo gives "Image/Character/NameText/txt_name_foo",
        // the same string as GetCharaNamePath.
        return "Image/Character/NameText/txt_name_" + chara.ToString().ToLower();
    }	

    // ゲーム選択画面のキャラ名画像のパスを返す
    public static string GetStageSelectCharaNameTextPath(CharacterDef.Chara chara)
    {
        // Same file name pattern as the game name image, but under the StageSelect/CharaName
        // folder.
        return "Image/StageSelect/CharaName/txt_name_" + chara.ToString().ToLower();
    }

    // キャラの選択画面の背景画像パスを返す.
    public static string GetCharaStageBGPath (CharacterDef.Chara chara)
    {
        // Gives "Image/Common/BG/bg_chara_<name>", with the character name lowercased.
        return "Image/Common/BG/bg_chara_" + chara.ToString().ToLower();
    }
    // キャラごとのステージ選択のパネル画像を返す
    public static string GetCharaStagePanelPath(CharacterDef.Chara chara, int type, bool isOn = true)
    {
        // The parts are joined in the order folder prefix, name, type, state: type 2 with isOn
        // false gives "Image/Character/StagePanel/btn_stage_<name>_c2_off".
        string ch = chara.ToString().ToLower();
        string prefix = "Image/Character/StagePanel/btn_stage_";
        string title = "_c" + type.ToString();
        string isOnName = (isOn) ? ("_on") : ("_off");
        return prefix + ch + title + isOnName;
    }
    public static string GetCharaBGImagePath (CharacterDef.Chara chara)
    {
        // Gives "Image/Character/charaBG/stageselect_bg_" followed by the lowercased name.
        return "Image/Character/charaBG/stageselect_bg_" + chara.ToString().ToLower();
    }

    // 各キャラタイプごとの服アイコン画像のパスを返す.
    public static string GetCostumeIconPath(CharacterDef.Chara chara, int type, bool isOn = true)
    {
        // Uses the same pattern as the stage panel path, with the costume button folder:
        // "Image/DressingRoom/CharaCostumeBtn/btn_cos_<name>_c<type>_on" or "_off".
        string ch = chara.ToString().ToLower();
        string prefix = "Image/DressingRoom/CharaCostumeBtn/btn_cos_";
        string title = "_c" + type.ToString();
        string isOnName = (isOn)?("_on"):("_off");
        return prefix + ch + title + isOnName;
    }


    // 交換アセットのパス
    private const string ExchangeAssetPath = "Image/DressingRoom/ExchangeAsset/";
    public static string GetExchangeAssetPath(string assetName)
    {
        // assetName is appended as given, with no extension or case change.
        return ExchangeAssetPath + assetName;
    }

    private const string NamePath = "Image/Character/NameText/";
    private const string CharaNameSuffix = "txt_name_";

    private const string GraphicTextPath = "Image/GamePlay/GraphicText/";
    /// <summary>
    /// These constants are joined from GraphicTextPath at compile time, so changing that folder
    /// moves all of them.
    /// </summary>
    private const string NumPath = GraphicTextPath + "txt_cap_name_lv";
    private const string SingleNumPath = GraphicTextPath + "txt_cap_numbers_";
    public const string ChallengeGraphickTextPath = GraphicTextPath + "txt_cap_challenge";
    private const string StepTextPath = GraphicTextPath + "txt_step";
    private const string TimeTextPath = GraphicTextPath + "txt_time";

    public const int SpecialBGCount = 3;

    // ゲーム中で使われる画像のパス.
    public const string GameGraphicTextPathRoot = "Image/GamePlay/GraphicText/";
    public const string TimeUpTextPath = "Image/GamePlay/GraphicText/txt_timeup";	// TIME UPのパス.
    public const string NoMorePickTextPath = GraphicTextPath + "txt_nomorepick";


    private const string BGImagePath = "Image/Common/BG/";
	private const string BlockPath = "Image/GamePlay/Block/";
	private const string GoalPath = "Image/GamePlay/Exit/";
    private const string StagePath = "StageData/Stage_{0:00}";		// ステージのパス(ステージ番号 + charaID)で取れる.
    public const string UISilhouetteMaterialPath = "Materials/UI/UGUISilhouette";
    public const string UIReflectMaterialPath = "Materials/UI/UGUIReflect";
    public const string PatternMaterialBasePath = "Materials/FadePattern/PatternFade";
    public const string HaiDefaultMaterialName = "jongparts1";

    // ステージデータ(csv)のパス.
    public const string StageDataBasePath = "StageData/csv/stage_";

    public static string GetNumSpritePath(int num){
        // The number is appended without padding: 3 gives ".../txt_cap_name_lv3" and 12 gives
        // ".../txt_cap_name_lv12".
        return NumPath + num;
    }
    public static string GetSingleNumSprite(int num){
        return SingleNumPath + num;
    }
    public static string GetMissionIconPath(DBMStage.MissionKind kind, Block.ColorType bColor){
        // Move-count and time-limit missions use fixed text images. A target-block mission shows
        // the normal block of its color, or the all-colors block when the color is None. Any other
        // kind gives "".
        switch(kind){
            case DBMStage.MissionKind.MoveCount:
                return StepTextPath;
            case DBMStage.MissionKind.targetBlock:
                if(bColor == Block.ColorType.None){
                    return "Image/GamePlay/Block/block_all";
                }
                return GetBlockPath(Block.Kind.Normal, bColor, 0);
            case DBMStage.MissionKind.TimeLimit:
                return TimeTextPath;
            default:
                return "";
        }
    }

    // ブロックのディレクトリからブロックの色、数値を見てパスを返す.
    public static string GetBlockPath (Block.Kind kind, Block.ColorType blockColor, int pretty)
    {
		// Special kinds return fixed images, and Pretty uses pretty as the character ID with the
		// default face. Normal and any unlisted kind fall through to the colored block image.
		switch( kind )
        {
            case Block.Kind.Normal:
                break;
            case Block.Kind.Pretty:
                return GetCharaBlockPath(pretty);
            case Block.Kind.Danger:
                return "Image/GamePlay/Block/block_spike";
            case Block.Kind.DangerUnMove:
                return "Image/GamePlay/Block/block_spike_not_moving";
            case Block.Kind.UnMove:
                return "Image/GamePlay/Block/block_unmove";
            case Block.Kind.Key:
                return "Image/GamePlay/Block/block_key";
            case Block.Kind.UnBreak:
                return "Image/GamePlay/Block/block_unbreakable";
            case Block.Kind.Box:
                return "Image/GamePlay/Block/block_box";
            case Block.Kind.Piston:
                return "Image/GamePlay/Block/block_piston";
		}
	
		return GetColorBlockPath(blockColor);
	}

    // ダメージを受けた箱ブロックの画像を返す
    public static string GetDamageBlockPath()
    {
        return "Image/GamePlay/Block/box_block_damage";
    }

    // キャラブロック画像を返す（顔の向きが指定できる）
    public static string GetCharaBlockPath(int charaID, Character.FaceKind face = Character.FaceKind.Normal)
    {
        // Normal, Smile and Shame add the suffix a, b or c; any other face adds no suffix.
        string faceName = "";
        switch (face)
        {
            case Character.FaceKind.Normal:
                faceName = "a";
                break;
            case Character.FaceKind.Smile:
                faceName = "b";
                break;
            case Character.FaceKind.Shame:
                faceName = "c";
                break;
        }
        // The ID is padded to two digits: 3 with Smile gives
        // "Image/GamePlay/Block/block_chara_03b".
        return string.Format("{0}block_chara_{1:00}{2}", BlockPath, charaID, faceName);
    }

    // ブロックの色が指定できる画像を返す
    private static string GetColorBlockPath(Block.ColorType blockColor)
    {
        string path = "block_normal_";
        // Each color maps to a numbered file, and Blue and any unlisted color share 03; Red gives
        // "Image/GamePlay/Block/block_normal_05".
        switch (blockColor)
        {
            case Block.ColorType.Red:
                path += "05";
                break;
            case Block.ColorType.Yellow:
                path += "04";
                break;
            case Block.ColorType.Green:
                path += "02";
                break;
            case Block.ColorType.Purple:
                path += "01";
                break;
            case Block.ColorType.LightBlue:
                path += "06";
                break;
            case Block.ColorType.Blue:
            default:
                path += "03";
                break;
        }

        return BlockPath + path;
    }

	// ゴールのパス.
	public static string GetExitPath( Goal.GoalType goalType)
    {
		var path = "exit_open";
		
		// Left, Center and Right add a suffix; Normal and any other type use the plain "exit_open"
		// image.
		switch( goalType )
        {
            case Goal.GoalType.Left:
                path += "_left";
                break;
            case Goal.GoalType.Center:
                path += "_center";
                break;
            case Goal.GoalType.Right:
                path += "_right";
                break;
            case Goal.GoalType.Normal:
                break;
            default:
                break;
		}
		
		return GoalPath + path;
	}

    public static string GetStageAssetPath(int stageID)
    {
        // StagePath pads to at least two digits: 7 gives "StageData/Stage_07" and 123 gives
        // "StageData/Stage_123".
        return string.Format(StagePath, stageID);
    }
    public static string GetInGameBGImagePath(CharacterDef.Chara chara)
    {
        // The name is lowercased and "_b" is added; the result differs from
        // GetDressingRoomCharaBGPath only by that suffix.
        return "Image/Common/BG/bg_" + chara.ToString().ToLower() + "_b";
    }

    // ドレッシングルームで、キャラクタ名の画像を取得するためのパス.
    public const string CharaNameGFCollectionRoot = "Image/DressingRoom/CharaName/dressingroom_charaname_";

    // ドレッシングルームで、固有のキャラクターの背景か、共通の背景取得するためのパス.
    public const string DressingRoomImageRoot = "Image/DressingRoom/";
    public static string GetDressingRoomCharaBGPath (CharacterDef.Chara chara)
    {
        return "Image/Common/BG/bg_" + chara.ToString().ToLower();
    }

    //プレイ中の左上に表示される文字列を戻す
    public static string GetRoundGraphicTextPath (int round)
    {
        // The round number is appended without padding, so round 1 gives
        // "Image/GamePlay/GraphicText/txt_round1".
        return "Image/GamePlay/GraphicText/txt_round" + round;
    }

    //ドレッシングルームの共通背景のパスを返す
    public static string GetDressingRoomSpecialBGPath(int index)
    {
        // index is appended as is; SpecialBGCount gives the number of special backgrounds.
        return "Image/Common/BG/bg_special_" + index.ToString();
    }

    public static string GetCharaNamePath(CharacterDef.Chara chara)
    {
        // Builds from NamePath and CharaNameSuffix, so the result matches GetCharaNameTextPath.
        return NamePath + CharaNameSuffix + chara.ToString().ToLower();
    }

    // カードの画像のパスを返す
    private const string CardPath = "Image/GamePlay/Card/Card_";
    public static string GetCardTexturePath(int num, GameDef.Suit suit)
    {
        // The suit name keeps its casing and the number takes two digits: 1 of Heart gives
        // "Image/GamePlay/Card/Card_Heart_01".
        return string.Format("{0}{1}_{2:D2}", CardPath, suit.ToString(), num);
    }

    // ゲーム中につかう音声を取得するためのフォルダまで.
    public const string CharacterVoicePathRoot = "Sound/Voice/";

    //=================================================
    //  BGMファイル
    //=================================================
    public enum BGM
    {
        // ゲーム開始時
        Title,      // Title, Logoが出ている時.
        MainMenu,   // メインメニューが出ている時.

        //キャラ毎
        StageSelect,
        DressingRoom,
        Collection,
        StageClear,

        //ゲーム中
        Game1,
        Game2,
        Game3,
        ChallengeGame1,
        ChallengeGame2,
    }

    public enum PlayBGM {
        Game1,     
        Game2,    
        Game3,   
        Game4, 

        GameFinal,
        StageClaer,

    }
    public static string GetPath(this PlayBGM self, CharacterDef.Chara chara) {
        string path = "Sound/BGM/";

        // GameFinal has one shared file for every character.
        if (self == Res.PlayBGM.GameFinal) 
            return path + "bgm_game_final";

        // Every other value, Game1 through StageClaer, gives the same per-character file
        // "Sound/BGM/<name>/bgm_game".
        path += chara.ToString ().ToLower () + "/";

        return path + "bgm_game";
    }

    public static void Play(this BGM self, bool isLoop = true) {
        // Playback goes to the SoundManager singleton; isLoop defaults to true.
        ZLSingletonBehaviour<SoundManager>.Instance.ActPlayBGM (self, isLoop);
    }

    // SoundManagerにSEを鳴らすのを任せる
    public static void Play(this SE self)
    {
        ZLSingletonBehaviour<SoundManager>.Instance.ActPlaySE(self);
    }


    #region 0.99

    // 【0.99】ゲーム内再生BGMスプライトシート変更
    // フェイズ毎にループ ポイントを変更
    public const float ShingenFinalStageLoopPointStart = 28.714f;
    public const float ShingenFinalStageLoopPointEnd = 179.571f;

    #endregion


    // 使用してる共通のプレハブのパスを格納しています。
    public const string GlobalBoxPrefPath = "Prefabs/Globalbox";

    // ポップアップのルートフォルダまで
    public const string PathPrefabPopupRoot = "Prefabs/Popup/";

    // ポップアップのprefabのパス
    public const string PathPrefabGameResultPopup = "Prefabs/Popup/GameResultPopup";
    public const string PathPrefabGameOverPopup = "Prefabs/Popup/GameOverPopup";
    public const string PathPrefabRoundClearPopup = "Prefabs/Popup/RoundClearPopup";
    public const string PathPrefabStageClearPopup = "Prefabs/Popup/StageClearPopup";
    public const string PathPrefabTutorialPopup = "Prefabs/Popup/TutorialPopup";
    public const string PathPrefabBreakDataPopup = "Prefabs/Popup/BreakDataDialog";
    public const string PathPrefabResumeCheckPopup = "Prefabs/Popup/ResumeCheckDialog";

    // ゲーム内で使われる、パーティクルたち

    // マスクのボーダーのパス.
    public const string MaskBorderParticlePrefPath = "Prefabs/GamePlay/Particle/MaskBorderParticle";
    public static string MaskBorderPrefPathByChara(CharacterDef.Chara chara)
    {
        // Gives a per-character prefab inside the MaskBorderParticle folder,
        // "Prefabs/GamePlay/Particle/MaskBorderParticle/MaskBorderParticle_<name>".
        return MaskBorderParticlePrefPath + "/MaskBorderParticle_"+ chara.ToString().ToLower();
    }

    // パーティクルの場所
    private const string GamePlayParticlePath = "Prefabs/GamePlay/Particle/";
    // ブロック共通のもの
    public const string BlockDeleteCirclePrefPath = GamePlayParticlePath + "BlockCirlsEff";
    /// <summary>
    /// These block particle paths are joined from GamePlayParticlePath.
    /// </summary>
    public const string BlockStartPrefPath = GamePlayParticlePath + "BlockStarEff";
    public const string BlockFlashParticlePath = GamePlayParticlePath + "BlockFlashEff";
    public const string BlockDamageParticlePath = GamePlayParticlePath + "BlockDamageEff";

    // Cutinのprefabのパス
    public const string CutInPrefPathRoot = "Prefabs/GamePlay/CutIn/";
    /// <summary>
    /// All cut-in prefab paths are joined from CutInPrefPathRoot, so moving that folder only needs
    /// the root changed.
    /// </summary>
    public const string CutInRoundStartPrefPath = CutInPrefPathRoot + "RoundStartEffect";
    public const string CutInGameOverPrefPath = CutInPrefPathRoot + "GameOverEffect";
    public const string CutInRoundClearPrefPath = CutInPrefPathRoot + "RoundClearEffect";
    public const string CutInPerfectPrefPath = CutInPrefPathRoot + "BlockPerfectEffect";
    public const string CutInFinishStartPrefPath = CutInPrefPathRoot + "FinishStartEffect";
    public const string CutInChallengeStartPrefPath = CutInPrefPathRoot + "ChallengeStartEffect";
    public const string CutInReadyStartPrefPath = CutInPrefPathRoot + "ReadyStartEffect";
    public const string CutInWinStartPrefPath = CutInPrefPathRoot + "WinStartEffect";
    public const string CutInStageClearPrefPath = CutInPrefPathRoot + "StageClearEffect";
    public const string CutInTimeBonusEffect = CutInPrefPathRoot + "TimeBonusEffect";
    public const string CutInNoMorePickEffect = CutInPrefPathRoot + "NoMorePickEffect";
    public const string CutInNogameStartPrefPath = CutInPrefPathRoot + "NogameStartEffect";


    // ゲーム中に使われるSEのenum
    public enum SE {
        /// <summary>
        /// ToPath turns each member name into a file name, so renaming a member changes the file it
        /// loads.
        /// </summary>
        Decide,
        Cancel,
        MouseOver,
        ClickScreen,
        OpenCurtain,
        RoundStart,
        RoundGet,
        Ready,
        RoundFinish,
        GameWinVoice,
        GameLose,
        TitleHide,

        BlockErase,
        Slide,
        BoxDamage,
        SpikeDamage,
        UnlockExit,
        ShutterOpen,
        CharaExit,
        WinEffect,
        CompleteEffect,
    }

    // SEのパスを返す.
    public static string ToPath(this SE self)
    {
        // The enum name keeps its casing: SE.BlockErase gives "Sound/SE/se_BlockErase".
        return "Sound/SE/se_" + self.ToString();
    }

    // システム表記
    public enum Str {
        /// <summary>
        /// ToText uses each member name as the key in the language JSON, so renaming a member
        /// changes the text that is looked up.
        /// </summary>
        CharactersAgeNotice,
        Back,
        Close,
        Next,
        Decide,
        Cancel,
        Yes,
        No,
        Ok,

        TitleClickScreen,

        // メインメニュー
        MainMenu,
        Menu,
        MainMenuStart,
        MainMenuDoressingRoom,
        MainMenuOption,
        MainMenuHelp,
        MainManeExit,

        // ステージセレクト
        StageSelect,
        StageSelectLevel,

        Round,
        Time,
        Ready,
        Start,
        Finish,
        Success,
        ClearTime,
        NewRecored,
        Clear,
        GameOver,
        Score,
        Step,

        OptionPopup,
        Bgm,
        Se,
        Voice,
        ScreenMode,
        Language,
        ScreenResolution,
        Windowed,
        FullScreen,
        LanguageNameEn,
        LanguageNameJp,
        LanguageNameCs,
        LanguageNameCt,
        LanguageNameEsp,

        HelpPopup,
        HelpPage,
        ExitPopup,
        CaptionRankingPopup,
        RankingRank,
        RankingName,
        RankingScore,

        PausePopup,
        Retry,
        
        TutorialPopup,




        DressingRoom,
        DressingRoomGuide,
        GuideMouse,
        GuideGamePad,
        GuideCharaMove,
        GuideRemoveChara,
        GuideCharaZoom,
        GuideCharaZoomIn,
        GuideCharaZoomOut,
        GuideCharaChange,
        GuideObjectMove,
        GuideRemoveObject,
        GuideObjectZoom,
        GuideObjectZoomIn,
        GuideObjectZoomOut,
        GuideObjectChange,
        GuideStanpRotate,
        PointExchange,
        Exchange,
        PointNotEnough,
        PointSuffix,
        /// <summary>
        /// ToText reaches these by position through its idx offset, so inserting members among them
        /// changes which name an offset gives.
        /// </summary>
        CharaName01,
        CharaName02,
        CharaName03,
        CharaName04,
        CharaName05,
        CharaName06,
        CharaName07,
        CharaName08,

        HelpPage1,//スタートメニュー
        HelpPage2,//回転と動き
        HelpPage3,//動きと目標
        HelpPage4,//ステージ保存
        HelpPage5_1,//新規登録不可
        HelpPage5_2,//消すための最低個数
        HelpPage5_3,//チェインが起こるとき
        HelpPage5_4,//色を効果的に
        HelpPage5_5,//連鎖させると
        HelpPage5_6,//カギブロック
        HelpPage5_7,//同じカギ
        HelpPage5_8,//表面しか使えないブロック
        HelpPage5_9,//ゴール
        HelpPage6_1,//各ステージには時間制限がある
        HelpPage6_2,//早くクリア
        HelpPage6_3,

        HelpPage6,//カードとは
        HelpPage7,//制覇！
    }


    // システム表記
    public static string ToText(this Str self, int idx = 0)
    {
        // idx is added to the enum value before conversion: CharaName01.ToText(2) looks up
        // "CharaName03". A sum past the defined members becomes a bare number, which finds no key
        // and gives "".
        var enumstr = (Enum)(System.Enum.ToObject(typeof(Str), (int)self + idx));

        return GameText.GetStr(enumstr.ToString());
    }


}
