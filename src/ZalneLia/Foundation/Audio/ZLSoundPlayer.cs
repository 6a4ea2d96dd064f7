/*
 * Singleton that owns three 2D AudioSources on its own GameObject, indexed as the SE, BGM and
 * Voice tracks. SE clips play as one-shots that can overlap, while the other tracks stop and
 * replace their current clip. Sounds by ID come from the ZLSoundManager clip list fetched in
 * Start, so ID calls before Start do nothing. BGM loop points work through a coroutine that jumps
 * playback time back. The static methods forward to Instance.
 */
using System.Collections;
using UnityEngine;



namespace ZalneLia.Foundation.Audio
{
	public class ZLSoundPlayer : ZLSingletonBehaviour<ZLSoundPlayer>
	{
		//	AudioSource[]
		public const	int TrackSE		= 0;
		public const	int TrackBGM	= 1;
		public const	int TrackVoice	= 2;
		public const	int NumOfTracks	= 3;
		
		private			ZLSoundManager	refSoundManager;
		/// <summary>
		/// Reads the BGM track, index 1.
		/// </summary>
		public			AudioClip		CurrentBGMCrip	{ get { return audioSource[1].clip; } }
		
		
		private			AudioSource[]	audioSource = new AudioSource[NumOfTracks];
		private			IEnumerator		loopCheckRoutine;
		
		/// <summary>
		/// track must be from 0 to NumOfTracks - 1; the array is indexed directly.
		/// </summary>
		public AudioSource GetAudioSource(int track)
		{
			return audioSource[track];
		}
		
		protected override void Awake()
		{
			base.Awake();
			audioSource[0] = gameObject.AddComponent<AudioSource>() as AudioSource;
			audioSource[1] = gameObject.AddComponent<AudioSource>() as AudioSource;
			audioSource[2] = gameObject.AddComponent<AudioSource>() as AudioSource;
			// A spatialBlend of 0 makes each source fully 2D, so volume does not depend on
			// position.
			audioSource[0].spatialBlend = 0.0f;
			audioSource[1].spatialBlend = 0.0f;
			audioSource[2].spatialBlend = 0.0f;
		}
		
		private void Start()
		{
			refSoundManager = ZLSoundManager.GetInstance();
		}
		
		public void ActionPlaySound(AudioClip clip, int track, bool isLoop)
		{
			if(clip == null)
			{
				return;
			}
			if(track == TrackSE)
			{
				// isLoop is ignored for SE, and earlier one-shots keep playing.
				audioSource[track].PlayOneShot(clip);
			}
			else
			{
				// Stopping first also cancels any BGM loop-point coroutine and resets the time to
				// 0.
				ActionStopSound(track);
				audioSource[track].clip = clip;
				audioSource[track].loop = isLoop;
				audioSource[track].Play();
			}
		}
		
		public void ActionPlaySound(int soundID, int track, bool isLoop)
		{
			// Out-of-range IDs, or calls made before Start has found the manager, are ignored
			// silently.
			if(refSoundManager != null && soundID >= 0 && soundID < refSoundManager.audioClips.Count)
			{
				ActionPlaySound(refSoundManager.audioClips[soundID], track, isLoop);
			}
		}
		
		public static void PlayBGMWithLoopPoint(AudioClip clip, float startTime, float endTime)
		{
			Instance.ActPlayBGMWithLoopPoint(clip, startTime, endTime);
		}
		
		public void ActPlayBGMWithLoopPoint(AudioClip clip, float startTime, float endTime)
		{
			ActionPlaySound(clip, TrackBGM, true);
			// The coroutine must start after ActionPlaySound, because the stop inside that call
			// clears any routine that is running.
			loopCheckRoutine = LoopPointBGMRoutine(clip, startTime, endTime);
			StartCoroutine(loopCheckRoutine);
		}
		
		IEnumerator LoopPointBGMRoutine(AudioClip clip, float startTime, float endTime)
		{
			// Checked once per frame: with start 10 and end 60, playback jumps to 10 on the first
			// frame at or past 60, so it can overshoot by up to a frame. The routine ends by
			// itself when the BGM stops or its clip changes.
			while(audioSource[TrackBGM] != null && audioSource[TrackBGM].isPlaying && audioSource[TrackBGM].clip == clip)
			{
				if(audioSource[TrackBGM].time >= endTime)
				{
					audioSource[TrackBGM].time = startTime;
				}
				yield return null;
			}
		}
		
		public bool IsPlayingAudioSource(int track)
		{
			return audioSource[track].isPlaying;
		}
		
		public static bool IsPlayingTrack(int track)
		{
			return Instance.IsPlayingAudioSource(track);
		}
		
		public void ActionStopSound(int track)
		{
			audioSource[track].Stop();
			// Clearing the clip also makes any running loop-point routine exit at its next check.
			audioSource[track].clip = null;
			if(track == TrackBGM)
			{
				if(loopCheckRoutine != null)
				{
					StopCoroutine(loopCheckRoutine);
					loopCheckRoutine = null;
				}
				audioSource[TrackBGM].time = 0.0f;
			}
		}
		
		public void ActionSetVolume(int track, float volume)
		{
			AudioSource source = GetAudioSource(track);
			source.volume = volume;
		}
		
		public static void PlaySound(AudioClip clip, int track, bool isLoop = false)
		{
			Instance.ActionPlaySound(clip, track, isLoop);
		}
		
		public static void PlaySound(int soundID, int track, bool isLoop = false)
		{
			Instance.ActionPlaySound(soundID, track, isLoop);
		}
		
		public static void StopSound(int track)
		{
			Instance.ActionStopSound(track);
		}
		
		public static void SetVolume(int track, float volume)
		{
			Instance.ActionSetVolume(track, volume);
		}
	}
}
