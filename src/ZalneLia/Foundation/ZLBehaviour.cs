/*
 * A MonoBehaviour base with a free integer tag and object tag, visibility tied to its GameObject's
 * active flag, and component lookup from a given reference or by name.
 */
using UnityEngine;

namespace ZalneLia.Foundation {
	public class ZLBehaviour : MonoBehaviour {
		protected int tagNo;
		protected object tagObj;
		public int TagNo {
			get {
				return tagNo;
			}
			set {
				tagNo = value;
			}
		}

		public object TagObj {
			get {
				return tagObj;
			}
			set {
				tagObj = value;
			}
		}

		public bool IsVisible {
			get {
				// activeSelf reads only this object's own flag, so it can be true while a parent
				// is inactive.
				return gameObject.activeSelf;
			}
			set {
				gameObject.SetActive(value);
			}
		}

		public T RefComponent<T> (Component refComp, string name)
			where T : Component {
			if (refComp != null) {
				// A non-null refComp that is not a T yields null here and does not fall back to
				// the name lookup.
				return refComp as T;
			}
			return this.FindChildComponent<T> (name);
		}
	}
}
