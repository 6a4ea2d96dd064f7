// Stand-in for the Unity engine (UnityEngine): the object model. Not Unity's code; written from the
// game's callers. Objects, GameObjects and components live in memory; nothing is rendered.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        internal bool destroyed;
        internal bool isAsset;
        string objName = "";

        public string name
        {
            get { return this is Component c && !ReferenceEquals(c.gameObject, null) ? c.gameObject.objName : objName; }
            set { if (this is Component c && !ReferenceEquals(c.gameObject, null)) c.gameObject.objName = value; else objName = value; }
        }

        public HideFlags hideFlags { get; set; }

        static bool IsNull(Object o) { return ReferenceEquals(o, null) || o.destroyed; }

        public static bool operator ==(Object x, Object y)
        {
            bool xn = IsNull(x), yn = IsNull(y);
            if (xn || yn) return xn && yn;
            return ReferenceEquals(x, y);
        }

        public static bool operator !=(Object x, Object y) { return !(x == y); }

        public static implicit operator bool(Object exists) { return !IsNull(exists); }

        /// <summary>
        /// Reference equality only, so a destroyed object does not Equals null here though == calls
        /// it null; Unity's Equals treats it as null.
        /// </summary>
        public override bool Equals(object other) { return ReferenceEquals(this, other); }

        public override int GetHashCode() { return System.Runtime.CompilerServices.RuntimeHelpers.GetHashCode(this); }

        public override string ToString() { return name + " (" + GetType().Name + ")"; }

        public static void Destroy(Object obj) { Destroy(obj, 0f); }

        public static void Destroy(Object obj, float t)
        {
            if (IsNull(obj)) return;
            EngineHost.ScheduleDestroy(obj, t);
        }

        public static void DestroyImmediate(Object obj) { EngineHost.DestroyNow(obj); }

        /// <summary>
        /// allowDestroyingAssets is not passed on; Unity refuses to destroy an asset unless it is
        /// true.
        /// </summary>
        public static void DestroyImmediate(Object obj, bool allowDestroyingAssets) { EngineHost.DestroyNow(obj); }

        public static void DontDestroyOnLoad(Object target)
        {
            GameObject go = target as GameObject ?? (target as Component)?.gameObject;
            // A child marks its root to be kept. Unity keeps only root objects and logs a warning
            // for a child.
            if (go != null) go.transform.root.gameObject.keepOnLoad = true;
        }

        public static T FindObjectOfType<T>() where T : Object
        {
            return (T)FindObjectOfType(typeof(T));
        }

        public static Object FindObjectOfType(Type type)
        {
            return FindObjectsOfType(type).FirstOrDefault();
        }

        public static T[] FindObjectsOfType<T>() where T : Object
        {
            return FindObjectsOfType(typeof(T)).Cast<T>().ToArray();
        }

        public static Object[] FindObjectsOfType(Type type)
        {
            var found = new List<Object>();
            foreach (var go in EngineHost.sceneObjects.ToArray())
            {
                if (go.destroyed || !go.activeInHierarchy) continue;
                if (type.IsInstanceOfType(go)) found.Add(go);
                foreach (var c in go.components)
                    if (!c.destroyed && type.IsInstanceOfType(c) && (!(c is Behaviour b) || b.enabled)) found.Add(c);
            }
            return found.ToArray();
        }

        public static T Instantiate<T>(T original) where T : Object
        {
            return (T)Cloner.Clone(original, null);
        }

        public static T Instantiate<T>(T original, Transform parent) where T : Object
        {
            return (T)Cloner.Clone(original, parent);
        }

        internal virtual void OnDestroyed() { }
    }

    /// <summary>Copies objects as Instantiate does: a hierarchy with its components and serialized fields.</summary>
    internal static class Cloner
    {
        public static Object Clone(Object original, Transform parent)
        {
            if (ReferenceEquals(original, null)) throw new ArgumentException("The Object you want to instantiate is null.");
            GameObject srcGo = original as GameObject ?? (original as Component)?.gameObject;
            if (srcGo == null)
            {
                var copy = (Object)Activator.CreateInstance(original.GetType(), true);
                var map = new Dictionary<object, object>();
                CopyFields(original, copy, map, original is ScriptableObject);
                copy.name = original.name + "(Clone)";
                return copy;
            }
            var objMap = new Dictionary<object, object>();
            var created = new List<GameObject>();
            GameObject root = CloneHierarchy(srcGo, objMap, created);
            // The game's components keep their serialized fields; the engine's keep all their state.
            foreach (var pair in objMap.ToArray())
                if (pair.Key is Component src && !(src is Transform))
                    CopyFields(src, pair.Value, objMap, src.GetType().Assembly != typeof(Object).Assembly);
            root.name = srcGo.name + "(Clone)";
            if (parent != null) root.transform.SetParent(parent, false);
            foreach (var go in created) EngineHost.Register(go);
            root.Activate();
            return original is GameObject ? root : (Object)objMap[original];
        }

        static GameObject CloneHierarchy(GameObject src, Dictionary<object, object> map, List<GameObject> created)
        {
            var go = new GameObject(src.name, src.transform is RectTransform, false);
            go.activeSelfValue = src.activeSelf;
            go.layer = src.layer;
            map[src] = go;
            map[src.transform] = go.transform;
            go.transform.CopyFrom(src.transform);
            created.Add(go);
            foreach (var c in src.components)
            {
                if (c is Transform) continue;
                var nc = (Component)Activator.CreateInstance(c.GetType(), true);
                nc.gameObject = go;
                if (c is Behaviour b) ((Behaviour)nc).enabledValue = b.enabled;
                go.components.Add(nc);
                map[c] = nc;
            }
            foreach (Transform child in src.transform)
            {
                var childGo = CloneHierarchy(child.gameObject, map, created);
                childGo.transform.SetParent(go.transform, false);
            }
            return go;
        }

        internal static bool IsSerialized(FieldInfo f)
        {
            if (f.IsStatic || f.IsInitOnly || f.IsLiteral || f.IsNotSerialized) return false;
            return f.IsPublic || f.IsDefined(typeof(SerializeField), true);
        }

        internal static IEnumerable<FieldInfo> Fields(Type t)
        {
            for (; t != null && t != typeof(object) && t != typeof(Object) && t != typeof(Component)
                    && t != typeof(Behaviour) && t != typeof(MonoBehaviour) && t != typeof(ScriptableObject); t = t.BaseType)
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    yield return f;
        }

        public static void CopyFields(object src, object dst, Dictionary<object, object> map, bool serializedOnly)
        {
            foreach (var f in Fields(src.GetType()))
            {
                if (f.IsStatic || f.IsLiteral) continue;
                if (serializedOnly && !IsSerialized(f)) continue;
                f.SetValue(dst, CloneValue(f.GetValue(src), map, serializedOnly));
            }
        }

        static object CloneValue(object v, Dictionary<object, object> map, bool serializedOnly)
        {
            if (v == null) return null;
            object mapped;
            if (v is Object o) return map.TryGetValue(o, out mapped) ? mapped : v;
            Type t = v.GetType();
            if (t.IsPrimitive || t.IsEnum || v is string || v is Delegate) return v;
            if (v is Array arr)
            {
                var na = Array.CreateInstance(t.GetElementType(), arr.Length);
                for (int i = 0; i < arr.Length; i++) na.SetValue(CloneValue(arr.GetValue(i), map, serializedOnly), i);
                return na;
            }
            if (v is IList list && t.IsGenericType)
            {
                var nl = (IList)Activator.CreateInstance(t);
                foreach (var item in list) nl.Add(CloneValue(item, map, serializedOnly));
                return nl;
            }
            if (t.IsValueType) return v;
            if (t.IsSerializable && t.GetConstructor(Type.EmptyTypes) != null)
            {
                var copy = Activator.CreateInstance(t);
                CopyFields(v, copy, map, serializedOnly);
                return copy;
            }
            return v;
        }
    }
}
