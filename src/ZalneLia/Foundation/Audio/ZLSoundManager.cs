/*
 * Loads audio clips from Resources by path into a public list on one lazily created shared
 * instance. Clips that fail to load are left out of the list.
 */
using UnityEngine;
using System.Collections.Generic;

namespace ZalneLia.Foundation.Audio {
	/// <summary>
	/// Sound Asset
	/// </summary>
	public class ZLSoundManager {
		private static ZLSoundManager soundManager = null;
		public static ZLSoundManager GetInstance() {
			if (soundManager == null) {
				soundManager = new ZLSoundManager ();
			}
			return soundManager;
		}

		public List<AudioClip> audioClips = new List<AudioClip>();
		public bool LoadSound(string filename) {
			AudioClip clip = Resources.Load<AudioClip> (filename);
			if (clip == null) {
				return false;
			}
			// Clips are only appended, so loading the same path twice stores it twice.
			audioClips.Add (clip);
			return true;
		}
	}
}
