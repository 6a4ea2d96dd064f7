// Stand-in for the Unity engine (UnityEngine): the frame loop that Unity's player would run. Not part
// of Unity's API: the host example and the tests drive frames through this one entry.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class EngineHost
    {
        /// <summary>Seconds a frame lasts, fixed so that runs repeat.</summary>
        public const float FrameTime = 1f / 60f;

        internal static readonly List<GameObject> sceneObjects = new List<GameObject>();
        internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
        internal static readonly List<Invocation> invokes = new List<Invocation>();
        static readonly List<KeyValuePair<Object, float>> pendingDestroy = new List<KeyValuePair<Object, float>>();
        static readonly Dictionary<string, MethodInfo> methods = new Dictionary<string, MethodInfo>();

        internal sealed class Invocation
        {
            public MonoBehaviour target;
            public string method;
            public float at;
        }

        /// <summary>Actions run once a frame after LateUpdate (the tween engine hooks in here).</summary>
        public static event Action LateFrame;

        /// <summary>Frames run since the last reset.</summary>
        public static int FrameCount { get; private set; }

        /// <summary>Set by Application.Quit; the frame loop then stops.</summary>
        public static bool QuitRequested { get; internal set; }

        /// <summary>Empties the scene and the clock, as a fresh start of the player.</summary>
        public static void Reset()
        {
            foreach (var go in sceneObjects.ToArray()) DestroyNow(go);
            sceneObjects.Clear();
            coroutines.Clear();
            invokes.Clear();
            pendingDestroy.Clear();
            Resources.prefabs.Clear();
            Input.Clear();
            Time.Reset();
            FrameCount = 0;
            QuitRequested = false;
            SceneManagement.SceneManager.activeName = "";
        }

        /// <summary>Runs the static methods marked [RuntimeInitializeOnLoadMethod] of an assembly.</summary>
        public static void RunInitializeMethods(Assembly assembly)
        {
            foreach (var type in assembly.GetTypes())
                foreach (var m in type.GetMethods(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic))
                    if (m.IsDefined(typeof(RuntimeInitializeOnLoadMethodAttribute), false)) m.Invoke(null, null);
        }

        /// <summary>Runs frames until the condition holds, the game quits or the limit is reached; true when the condition held.</summary>
        public static bool RunUntil(Func<bool> condition, int maxFrames)
        {
            for (int i = 0; i < maxFrames; i++)
            {
                if (condition()) return true;
                if (QuitRequested) return false;
                Frame();
            }
            return condition();
        }

        public static void RunFrames(int count)
        {
            for (int i = 0; i < count && !QuitRequested; i++) Frame();
        }

        public static void RunSeconds(float seconds) { RunFrames(Mathf.CeilToInt(seconds / FrameTime)); }

        /// <summary>One frame: Start, Update, coroutines and invokes, LateUpdate, tweens, then destruction.</summary>
        public static void Frame()
        {
            // No FixedUpdate is ever sent here, unlike Unity, which sends it at its fixed
            // timestep.
            Time.Advance();
            Input.BeginFrame();
            var behaviours = LiveBehaviours();
            foreach (var b in behaviours)
                if (!b.started && b.isActiveAndEnabled)
                {
                    b.started = true;
                    var r = Send(b, "Start");
                    if (r is IEnumerator e) b.StartCoroutine(e);
                }
            foreach (var b in behaviours)
                if (b.started && b.isActiveAndEnabled) Send(b, "Update");
            foreach (var inv in invokes.Where(i => i.at <= Time.time).ToArray())
            {
                invokes.Remove(inv);
                if (inv.target) Call(inv.target, inv.method);
            }
            foreach (var co in coroutines.ToArray()) Step(co);
            coroutines.RemoveAll(c => c.done);
            foreach (var b in behaviours)
                if (b.started && b.isActiveAndEnabled) Send(b, "LateUpdate");
            LateFrame?.Invoke();
            FlushDestroy();
            FrameCount++;
        }

        static List<MonoBehaviour> LiveBehaviours()
        {
            var list = new List<MonoBehaviour>();
            foreach (var go in sceneObjects.ToArray())
                if (!go.destroyed && go.activeInHierarchy)
                    foreach (var c in go.components.ToArray())
                        if (c is MonoBehaviour mb && !mb.destroyed) list.Add(mb);
            return list;
        }

        internal static void Register(GameObject go)
        {
            if (!sceneObjects.Contains(go)) sceneObjects.Add(go);
        }

        static MethodInfo Find(Type type, string name)
        {
            string key = type.AssemblyQualifiedName + ":" + name;
            MethodInfo found;
            if (methods.TryGetValue(key, out found)) return found;
            for (Type t = type; t != null && found == null; t = t.BaseType)
                found = t.GetMethod(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly,
                    null, Type.EmptyTypes, null);
            methods[key] = found;
            return found;
        }

        /// <summary>Sends an engine message (Awake, Start, Update, …) to a component, if it declares it.</summary>
        internal static object Send(Component target, string message)
        {
            var m = Find(target.GetType(), message);
            if (m == null) return null;
            try
            {
                return m.Invoke(target, null);
            }
            catch (TargetInvocationException e)
            {
                // An exception escapes and ends the frame here, unlike Unity, which logs it and
                // goes on.
                System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(e.InnerException).Throw();
                throw;
            }
        }

        static void Call(MonoBehaviour target, string method)
        {
            // A missing method throws here, unlike Unity, which logs an error for Invoke.
            if (Find(target.GetType(), method) == null) throw new MissingMethodException(target.GetType().Name, method);
            Send(target, method);
        }

        internal static void AddInvoke(MonoBehaviour target, string method, float delay)
        {
            invokes.Add(new Invocation { target = target, method = method, at = Time.time + delay });
        }

        /// <summary>Runs a coroutine until it yields something to wait for.</summary>
        internal static void Step(Coroutine co)
        {
            while (!co.done)
            {
                if (!co.owner || !co.owner.gameObject.activeInHierarchy) { co.done = true; break; }
                if (co.waitFor != null)
                {
                    if (!Ready(co.waitFor)) return;
                    co.waitFor = null;
                }
                if (co.stack.Count == 0) { co.done = true; break; }
                var top = co.stack.Peek();
                bool moved;
                try
                {
                    moved = top.MoveNext();
                }
                catch
                {
                    co.done = true;
                    // Rethrown out of the frame, unlike Unity, which logs it and stops only that
                    // coroutine.
                    throw;
                }
                if (!moved) { co.stack.Pop(); continue; }
                object y = top.Current;
                if (y is IEnumerator nested) { co.stack.Push(nested); continue; }
                if (y is WaitForSeconds ws) co.waitFor = new Deadline { at = Time.time + ws.seconds };
                else if (y is WaitForSecondsRealtime wr) co.waitFor = new Deadline { at = Time.realtimeSinceStartup + wr.seconds, real = true };
                else co.waitFor = y ?? new NextFrame { frame = FrameCount };
                if (!Ready(co.waitFor)) return;
                co.waitFor = null;
            }
        }

        sealed class Deadline { public float at; public bool real; }

        sealed class NextFrame { public int frame; }

        static bool Ready(object wait)
        {
            if (wait is NextFrame nf) return FrameCount > nf.frame;
            if (wait is Deadline d) return (d.real ? Time.realtimeSinceStartup : Time.time) >= d.at;
            if (wait is Coroutine c) return c.done;
            if (wait is AsyncOperation op) return op.isDone;
            return true;
        }

        internal static void Deactivating(GameObject go)
        {
            if (!go.activeInHierarchy) return;
            foreach (var c in go.components.ToArray())
                if (c is Behaviour b) b.SendDisable();
            foreach (Transform child in go.transform) Deactivating(child.gameObject);
        }

        internal static void ScheduleDestroy(Object obj, float delay)
        {
            pendingDestroy.Add(new KeyValuePair<Object, float>(obj, Time.time + delay));
        }

        static void FlushDestroy()
        {
            foreach (var p in pendingDestroy.Where(p => p.Value <= Time.time).ToArray())
            {
                pendingDestroy.Remove(p);
                DestroyNow(p.Key);
            }
        }

        internal static void DestroyNow(Object obj)
        {
            if (ReferenceEquals(obj, null) || obj.destroyed) return;
            if (obj is GameObject go)
            {
                foreach (Transform child in go.transform) DestroyNow(child.gameObject);
                Deactivating(go);
                foreach (var c in go.components.ToArray()) DestroyComponent(c);
                go.destroyed = true;
                if (go.transform.parent != null) go.transform.parent.children.Remove(go.transform);
                sceneObjects.Remove(go);
            }
            else if (obj is Transform t)
            {
                // Destroying a Transform destroys its GameObject here, unlike Unity, which refuses
                // with an error.
                DestroyNow(t.gameObject);
            }
            else if (obj is Component c)
            {
                if (c is Behaviour b) b.SendDisable();
                DestroyComponent(c);
                c.gameObject.components.Remove(c);
            }
            else
            {
                obj.destroyed = true;
            }
        }

        static void DestroyComponent(Component c)
        {
            if (c.destroyed) return;
            if (c is MonoBehaviour && c.awoken) Send(c, "OnDestroy");
            c.destroyed = true;
            c.OnDestroyed();
        }

        /// <summary>A scene load: every root object not kept by DontDestroyOnLoad is destroyed.</summary>
        internal static void UnloadScene()
        {
            foreach (var go in sceneObjects.ToArray())
                if (go.transform.parent == null && !go.keepOnLoad) DestroyNow(go);
        }
    }
}
