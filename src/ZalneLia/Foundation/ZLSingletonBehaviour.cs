/*
 * Gives each component type T one shared instance. It is found in the scene or created on a new
 * GameObject when first read, and kept across scene loads. Awake destroys duplicate components,
 * AttachInstance binds the instance to a chosen GameObject, and OnDestroy clears the slot so the
 * next read finds or creates a new one.
 */
using UnityEngine;

namespace ZalneLia.Foundation {
	/// <summary>
	/// シングルトンパターン
	/// </summary>
	/// <typeparam name="T"></typeparam>
	public class ZLSingletonBehaviour<T> : MonoBehaviour
		where T : MonoBehaviour {
		protected static T instance = null;
		public static T Instance {
			get {
				if (instance == null) {
					instance = FindObjectOfType<T>() as T;
					if (instance == null) {
						GameObject go = new GameObject (typeof(T).Name);
						instance = go.AddComponent<T> ();
					}
				}
				return instance;
			}
		}

		protected virtual void Awake() {
			// Reading Instance here may adopt this very component; any other component is a
			// duplicate, and only it is destroyed, not its GameObject.
			if (this != Instance) {
				Destroy(this);
				return;
			}
			DontDestroyOnLoad (gameObject);
		}

		public static T AttachInstance(GameObject go) {
			if (instance == null) {
				T comp = FindObjectOfType<T> () as T;
				if (comp != null) {
					if (comp.gameObject == go.gameObject) {
						instance = comp;
						return instance;
					} else {
						// A copy found on a different GameObject is removed so the new one on go
						// becomes the only instance.
						GameObject.Destroy(comp);
					}
				}
				instance = go.AddComponent<T> ();
			}
			return instance;
		}

		public static bool IsExistInstance {
			get {
				return instance != null;
			}
		}

		protected virtual void OnDestroy() {
			if (instance == this) {
				instance = null;
			}
		}
	}
}
