/*
 * Wraps ZLSoundPlayer with fixed track numbers: 0 for sound effects, 1 for BGM and 2 for voice.
 * BGM and SE clips can be chosen by Res enum value, whose int is an index into the serialized clip
 * lists, so list order must match the enums. The static methods forward to Instance, except
 * StopBGM and StopVoice, which call ZLSoundPlayer directly.
 */
using System.Collections.Generic;
using UnityEngine;
using ZalneLia.Foundation;
using ZalneLia.Foundation.Audio;

public class SoundManager : ZLSingletonBehaviour<SoundManager>
{
    [SerializeField]
    private List<AudioClip> clipListBGM;
    [SerializeField]
    private List<AudioClip> clipListSE;

    protected override void Awake()
    {
        base.Awake();
    }

    /// <summary>
    /// 引数の音が再生されているかを確認
    /// </summary>
    /// <param name="bgm"></param>
    /// <returns></returns>
    public bool IsPlayingBGMClip(Res.BGM bgm)
    {
        // Compares clip references, so the result is true only when that same AudioClip is
        // current.
        return clipListBGM[(int)bgm] == ZLSoundPlayer.Instance.CurrentBGMCrip;
    }
    #region BGM
    public void ActPlayBGM(AudioClip clip, bool isLoop)
    {
        ZLSoundPlayer.PlaySound(clip, 1, isLoop);
    }
    public static void PlayBGM(AudioClip clip, bool isLoop = true)
    {
        Instance.ActPlayBGM(clip, isLoop);
    }
    public void ActPlayBGM(Res.BGM bgm, bool isLoop)
    {
        // An enum value past the end of clipListBGM throws ArgumentOutOfRangeException.
        Instance.ActPlayBGM(clipListBGM[(int)bgm], isLoop);
    }
    public static void PlayBGM(Res.BGM bgm, bool isLoop = true)
    {
        Instance.ActPlayBGM(bgm, isLoop);
    }

    //ルーピングポイントで再生
    public void ActPlayBGMWithLoopPoint(AudioClip clip, float startTime, float endTime)
    {
        ZLSoundPlayer.PlayBGMWithLoopPoint(clip, startTime, endTime);
    }
    public void ActPlayBGMWithLoopPoint(Res.BGM bgm, float startTime, float endTime)
    {
        ActPlayBGMWithLoopPoint(clipListBGM[(int)bgm], startTime, endTime);
    }
    public static void PlayBGMWithLoopPoint(Res.BGM bgm, float startTime, float endTime)
    {
        Instance.ActPlayBGMWithLoopPoint(bgm, startTime, endTime);
    }
    public static void PlayBGMWithLoopPoint(AudioClip clip, float startTime, float endTime)
    {
        Instance.ActPlayBGMWithLoopPoint(clip, startTime, endTime);
    }

    public static void StopBGM()
    {
        // Track 1 is the same track that the BGM play methods use.
        ZLSoundPlayer.StopSound(1);
    }
    #endregion
    #region SE
    public void ActPlaySE(Res.SE se)
    {
        // Sound effects never loop and always play on track 0.
        ZLSoundPlayer.PlaySound(clipListSE[(int)se], 0, false);
    }
    public static void PlaySE(Res.SE se)
    {
        Instance.ActPlaySE(se);
    }
    #endregion
    #region VOICE
    public void ActPlayVoice(AudioClip clip)
    {
        ZLSoundPlayer.PlaySound(clip, 2, false);
    }
    public static void PlayVoice(AudioClip clip)
    {
        Instance.ActPlayVoice(clip);
    }
    /// <summary>
    /// Checks track 2, so any clip started through PlayVoice counts.
    /// </summary>
    public bool IsPlayingVoiceTrack()
    {
        return ZLSoundPlayer.IsPlayingTrack(2);
    }
    public static bool IsPlayingVoice()
    {
        return Instance.IsPlayingVoiceTrack();
    }
    public static void StopVoice()
    {
        ZLSoundPlayer.StopSound(2);
    }

    #endregion
}
