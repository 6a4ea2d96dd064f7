/*
 * Holds per-session game state as a singleton and loads the audio a session needs. LoadResources
 * runs one coroutine that picks the BGM list once, loads the BGM clip, loads one voice clip per
 * voice type for the selected character, waits a frame and then calls the callback. The flags
 * isDecideBGM and isVoiceLoaded keep the pick and the voice load from repeating until
 * ReleaseValues clears them along with the clips. selectedChara must be set before LoadResources,
 * since both loads build their paths from it.
 */
using System.Collections.Generic;
using System.Linq;
using System;
using System.Collections;
using UnityEngine;

public class GameValues : ZalneLia.Foundation.ZLSingletonBehaviour<GameValues>
{
    /// <summary>
    /// シングルトン
    /// </summary>
    public static GameValues Instance
    {
        get
        {
            // This hides the inherited Instance: when the inherited instance field is still null,
            // the object from the inherited Instance is run through Initialize before it is
            // returned.
            if(instance != null)
            {
                return instance;
            }

            return ZalneLia.Foundation.ZLSingletonBehaviour<GameValues>.Instance.Initialize();
        }
    }

    //ステージクリア時間
    public float stageClearTime;
    //移動回数格納用
    public int stageMoveCount;
    //ゲームモード
    public AppDefine.GameMode gameMode;
    //ゲームのRetry
    public bool isRetry;
    //ゲームTryカウント
    public int tryCount;
    //選択キャラ
    public CharacterDef.Chara selectedChara;
    //選択した衣装ID
    public int costumeID;

    //BGM決定済みか
    bool isDecideBGM;

    //ゲーム音楽ID
    public Res.PlayBGM[] gameBGMClips = null;

    //ゲーム音楽
    public AudioClip gameBGM;

    //カットイン演出時のキャラの声
    public AudioClip[] charaVoiceClips;

    //ボイスをロード済みか
    bool isVoiceLoaded;


    /// <summary>
    /// 初期化メソッド
    /// </summary>
    public GameValues Initialize()
    {
        // Resets only the load flags and the stage counters; gameMode, the selection fields and
        // any loaded clips keep their values.
        isVoiceLoaded = false;
        isDecideBGM = false;
        stageClearTime = 0;
        stageMoveCount = 0;
        return this;
    }

    /// <summary>
    /// リソースのロード
    /// </summary>
    public void LoadResources(Action callback)
    {
        StartCoroutine(ResourceLoadRoutine(callback));
    }


    /// <summary>
    /// リソースのロードを行うコルーチン
    /// </summary>
    IEnumerator ResourceLoadRoutine(Action callback)
    {
        if (!isDecideBGM)
        {
            DecideBGMClips();
            isDecideBGM = true;
        }
        yield return StartCoroutine(LoadBGMClip());
        yield return StartCoroutine(LoadVoiceClips());
        yield return null;

        if(callback != null)
        {
            callback();
        }
    }

    void DecideBGMClips()
    {
        // The array holds one default-valued PlayBGM, so after the Guid-keyed shuffle gameBGMClips
        // still has that single element at index 0, which LoadBGMClip reads.
        Res.PlayBGM[] recommendSong = new Res.PlayBGM[1];

        gameBGMClips = recommendSong.OrderBy(i => Guid.NewGuid()).ToArray();
    }

    IEnumerator LoadBGMClip()
    {
        // Any previous clip is unloaded and one frame passes before the new path is requested.
        if(gameBGM != null)
        {
            Resources.UnloadAsset(gameBGM);
            yield return null;
        }

        gameBGM = null;
        ResourceRequest resReq = Resources.LoadAsync<AudioClip>(Res.GetPath(gameBGMClips[0], selectedChara));
        while (resReq.isDone == false)
        {
            yield return null;
        }
        gameBGM = resReq.asset as AudioClip;
    }

    IEnumerator LoadVoiceClips()
    {
        // Voices stay as loaded even if selectedChara changes, until ReleaseValues clears this
        // flag.
        if (isVoiceLoaded)
        {
            yield break;
        }

        // One slot per VoiceType name; casting the index back to the enum assumes its values run
        // 0, 1, 2 and on without gaps.
        charaVoiceClips = new AudioClip[Enum.GetNames(typeof(CharacterDef.VoiceType)).Length];
        for (int i = 0; i < charaVoiceClips.Length; i++)
        {
            ResourceRequest resReq = Resources.LoadAsync<AudioClip>(CharacterDef.GetVoicePath(selectedChara, (CharacterDef.VoiceType)i));
            yield return resReq;

            charaVoiceClips[i] = resReq.asset as AudioClip;
        }

        isVoiceLoaded = true;
    }

    public static void PlayCharaVoice(CharacterDef.VoiceType voiceType)
    {
        if (!IsExistInstance)
        {
            Debug.LogWarning("PlayValues isn't exist.");
            return;
        }

        // A call before the voice load has finished only logs a warning and plays nothing.
        if (!Instance.isVoiceLoaded)
        {
            Debug.LogWarning("Resources Not Ready.");
            return;
        }

        SoundManager.PlayVoice(Instance.charaVoiceClips[(int)voiceType]);
    }

    public void ReleaseValues()
    {
        // After this the next LoadResources picks the BGM list again and reloads the voices.
        stageClearTime = 0;
        stageMoveCount = 0;
        isDecideBGM = false;
        gameBGMClips = null;
        isVoiceLoaded = false;

        Resources.UnloadAsset(gameBGM);
        gameBGM = null;

        // Before voices were ever loaded charaVoiceClips is null and there is nothing to unload.
        foreach (AudioClip clip in charaVoiceClips ?? new AudioClip[0])
        {
            Resources.UnloadAsset(clip);
        }
        charaVoiceClips = null;
    }
    //ステージID
    public int selectStageID = 1;
    //選択レベル
    public int selectStageLv = 1;
}
