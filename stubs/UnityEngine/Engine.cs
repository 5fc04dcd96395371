// Stand-in for the Unity engine's player loop: it calls the scripts' messages by name (Awake, OnEnable,
// Start, FixedUpdate, Update, LateUpdate, OnDisable, OnDestroy), runs Invoke timers and coroutines,
// destroys objects and loads scenes. Engine.Frame(dt) advances one frame; the host and the tests drive it.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class Engine
    {
        private class Timer { public MonoBehaviour Owner; public string Method; public float Due; }

        private static readonly List<GameObject> s_Roots = new List<GameObject>();
        private static readonly List<MonoBehaviour> s_Behaviours = new List<MonoBehaviour>();
        private static bool s_TearingDown;
        private static readonly List<Timer> s_Timers = new List<Timer>();
        private static readonly List<Coroutine> s_Coroutines = new List<Coroutine>();
        private static readonly Dictionary<(Type, string), MethodInfo> s_Methods = new Dictionary<(Type, string), MethodInfo>();
        private static readonly List<(string, AsyncOperation)> s_PendingScenes = new List<(string, AsyncOperation)>();

        /// <summary>Raised after a scene load, with the scene's name: the scene's objects are put in place here.</summary>
        public static event Action<string> SceneLoaded;
        public static string ActiveScene { get; private set; } = string.Empty;
        public static int FrameCount { get; private set; }

        internal static void Register(GameObject go) { s_Roots.Add(go); }
        internal static void AddRoot(GameObject go) { if (!s_Roots.Contains(go)) s_Roots.Add(go); }
        internal static void RemoveRoot(GameObject go) { s_Roots.Remove(go); }
        public static IEnumerable<GameObject> RootObjects { get { return s_Roots.Where(g => !g.m_Destroyed).ToArray(); } }

        internal static IEnumerable<Collider2D> FindColliders()
        {
            return s_Roots.Where(r => !r.m_Destroyed).SelectMany(r => r.GetComponentsInChildren<Collider2D>()).ToArray();
        }

        /// <summary>Every live script of type T, in creation order.</summary>
        public static IEnumerable<T> FindAll<T>() { return s_Behaviours.Where(b => !b.m_Destroyed).OfType<T>().ToArray(); }

        // ---------------------------------------------------------------- messages
        private static MethodInfo FindMethod(Type type, string name)
        {
            if (s_Methods.TryGetValue((type, name), out MethodInfo cached)) return cached;
            MethodInfo found = null;
            for (Type t = type; t != null && t != typeof(MonoBehaviour) && found == null; t = t.BaseType)
            {
                foreach (MethodInfo m in t.GetMethods(BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
                {
                    if (m.Name == name && m.GetParameters().Length <= 1 && !m.IsGenericMethodDefinition) { found = m; break; }
                }
            }
            s_Methods[(type, name)] = found;
            return found;
        }

        /// <summary>Calls a message on one script, private ones too; returns false when it has none.</summary>
        public static bool CallMessage(MonoBehaviour mb, string name, object arg = null)
        {
            MethodInfo m = FindMethod(mb.GetType(), name);
            if (m == null) return false;
            object[] args = m.GetParameters().Length == 1 ? new[] { arg } : null;
            object result;
            // An exception thrown by a message escapes to whoever drives Frame, unlike Unity,
            // which logs it and goes on with the other scripts.
            try { result = m.Invoke(mb, args); }
            catch (TargetInvocationException) when (s_TearingDown) { return true; }
            catch (TargetInvocationException e) { System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(e.InnerException).Throw(); throw; }
            if (result is IEnumerator routine) StartCoroutine(mb, routine);
            return true;
        }

        internal static void ComponentAdded(Component c)
        {
            if (c is MonoBehaviour mb)
            {
                s_Behaviours.Add(mb);
                if (c.gameObject.activeInHierarchy) Wake(mb);
            }
        }

        private static void Wake(MonoBehaviour mb)
        {
            if (!mb.m_Awoken)
            {
                mb.m_Awoken = true;
                CallMessage(mb, "Awake");
            }
            if (mb.enabled && !mb.m_Destroyed && mb.gameObject.activeInHierarchy) CallMessage(mb, "OnEnable");
        }

        internal static void HierarchyActiveChanged(GameObject go, bool nowActive)
        {
            foreach (MonoBehaviour mb in go.GetComponentsInChildren<MonoBehaviour>(true))
            {
                if (mb.m_Destroyed || !mb.gameObject.m_ActiveSelf) continue;
                if (nowActive) { if (mb.gameObject.activeInHierarchy) Wake(mb); }
                else if (mb.enabled && mb.m_Awoken) CallMessage(mb, "OnDisable");
            }
        }

        internal static void EnabledChanged(MonoBehaviour mb, bool enabled)
        {
            if (enabled) Wake(mb);
            else CallMessage(mb, "OnDisable");
        }

        // ---------------------------------------------------------------- destroy
        internal static void Destroy(Object obj)
        {
            // Destruction takes effect at once, with OnDisable and OnDestroy called inside this
            // call, whereas Unity's Object.Destroy waits until after the current frame's update
            // loop.
            if (Object.IsNull(obj)) return;
            if (obj is GameObject go)
            {
                foreach (Transform child in go.transform.m_Children.ToArray()) Destroy(child.gameObject);
                bool active = go.activeInHierarchy;
                foreach (Component c in go.m_Components.ToArray()) DestroyComponent(c, active);
                go.m_Destroyed = true;
                Transform p = go.transform.m_Parent;
                if (p != null) p.m_Children.Remove(go.transform);
                s_Roots.Remove(go);
            }
            else if (obj is Transform t) Destroy(t.gameObject);
            else if (obj is Component c) { DestroyComponent(c, c.gameObject.activeInHierarchy); c.gameObject.m_Components.Remove(c); }
            else obj.m_Destroyed = true;
        }

        private static void DestroyComponent(Component c, bool active)
        {
            if (c.m_Destroyed) return;
            if (c is MonoBehaviour mb)
            {
                if (active && mb.enabled && mb.m_Awoken) CallMessage(mb, "OnDisable");
                if (mb.m_Awoken) CallMessage(mb, "OnDestroy");
                StopCoroutines(mb);
                CancelInvoke(mb, null);
                s_Behaviours.Remove(mb);
            }
            c.m_Destroyed = true;
        }

        /// <summary>Destroys every object and forgets every timer, coroutine, scene and scene handler: a fresh engine for the next run or test.</summary>
        public static void Reset()
        {
            // As on quitting: what a script makes or throws on its way out goes too, and leaves nothing for the next run.
            s_TearingDown = true;
            for (int pass = 0; pass < 10 && s_Roots.Count > 0; pass++)
            {
                foreach (GameObject go in s_Roots.ToArray()) Destroy(go);
            }
            s_TearingDown = false;
            s_Roots.Clear(); s_Behaviours.Clear(); s_Timers.Clear(); s_Coroutines.Clear(); s_PendingScenes.Clear();
            ActiveScene = string.Empty;
            SceneLoaded = null;
            Time.Reset();
            Input.Reset();
            Application.Reset();
            AndroidJavaObject.Calls.Clear();
            Random.InitState(0);
        }

        // ---------------------------------------------------------------- loop
        /// <summary>Advances one frame of i_DeltaTime seconds.</summary>
        public static void Frame(float i_DeltaTime = 1f / 60f)
        {
            FrameCount++;
            Time.Advance(i_DeltaTime);

            foreach (MonoBehaviour mb in Running(false))
            {
                if (!mb.m_Started && IsRunning(mb)) { mb.m_Started = true; CallMessage(mb, "Start"); }
            }
            // FixedUpdate runs exactly once per frame whatever fixedDeltaTime is, whereas Unity
            // runs it zero or more times a frame to keep a fixed time step.
            foreach (MonoBehaviour mb in Running(true)) if (IsRunning(mb)) CallMessage(mb, "FixedUpdate");
            foreach (MonoBehaviour mb in Running(true)) if (IsRunning(mb)) CallMessage(mb, "Update");

            foreach (Timer t in s_Timers.ToArray())
            {
                if (t.Due <= Time.time && s_Timers.Remove(t) && !t.Owner.m_Destroyed) CallMessage(t.Owner, t.Method);
            }

            foreach (Coroutine c in s_Coroutines.ToArray()) if (!c.m_Done && !c.m_EndOfFrame) Step(c);
            foreach (MonoBehaviour mb in Running(true)) if (IsRunning(mb)) CallMessage(mb, "LateUpdate");
            foreach (Coroutine c in s_Coroutines.ToArray()) if (!c.m_Done && c.m_EndOfFrame) { c.m_EndOfFrame = false; c.m_Current = null; Step(c); }

            foreach (var (scene, op) in s_PendingScenes.ToArray())
            {
                s_PendingScenes.Remove((scene, op));
                foreach (GameObject go in s_Roots.ToArray()) if (!go.m_DontDestroyOnLoad) Destroy(go);
                ActiveScene = scene;
                op.m_Done = true;
                SceneLoaded?.Invoke(scene);
            }
        }

        /// <summary>Runs i_Count frames of i_DeltaTime seconds each.</summary>
        public static void Frames(int i_Count, float i_DeltaTime = 1f / 60f) { for (int i = 0; i < i_Count; i++) Frame(i_DeltaTime); }

        private static MonoBehaviour[] Running(bool startedOnly) { return s_Behaviours.Where(b => !startedOnly || b.m_Started).ToArray(); }
        private static bool IsRunning(MonoBehaviour mb) { return !mb.m_Destroyed && mb.enabled && mb.gameObject.activeInHierarchy; }

        internal static AsyncOperation LoadScene(string name)
        {
            AsyncOperation op = new AsyncOperation();
            s_PendingScenes.Add((name, op));
            return op;
        }

        // ---------------------------------------------------------------- invoke
        internal static void AddInvoke(MonoBehaviour mb, string method, float time)
        {
            s_Timers.Add(new Timer { Owner = mb, Method = method, Due = Time.time + time });
        }
        internal static void CancelInvoke(MonoBehaviour mb, string method)
        {
            s_Timers.RemoveAll(t => t.Owner == (object)mb && (method == null || t.Method == method));
        }
        internal static bool IsInvoking(MonoBehaviour mb, string method)
        {
            return s_Timers.Any(t => t.Owner == (object)mb && t.Method == method);
        }

        // ---------------------------------------------------------------- coroutines
        internal static Coroutine StartCoroutine(MonoBehaviour mb, IEnumerator routine)
        {
            Coroutine c = new Coroutine { m_Owner = mb };
            c.m_Stack.Push(routine);
            s_Coroutines.Add(c);
            Step(c);
            return c;
        }

        internal static void StopCoroutine(Coroutine c)
        {
            if (c == null) return;
            c.m_Done = true;
            s_Coroutines.Remove(c);
        }

        internal static void StopCoroutines(MonoBehaviour mb)
        {
            foreach (Coroutine c in s_Coroutines.Where(c => c.m_Owner == (object)mb).ToArray()) StopCoroutine(c);
        }

        /// <summary>True while a coroutine that the script started still runs.</summary>
        public static bool HasCoroutines(MonoBehaviour mb) { return s_Coroutines.Any(c => c.m_Owner == (object)mb); }

        private static void Step(Coroutine c)
        {
            if (c.m_Owner.m_Destroyed || !c.m_Owner.gameObject.activeInHierarchy) { StopCoroutine(c); return; }
            if (!Ready(c)) return;
            while (c.m_Stack.Count > 0)
            {
                IEnumerator top = c.m_Stack.Peek();
                if (!top.MoveNext()) { c.m_Stack.Pop(); continue; }
                object y = top.Current;
                if (y is IEnumerator nested) { c.m_Stack.Push(nested); continue; }
                c.m_Current = y;
                if (y is WaitForSeconds w) c.m_WaitUntil = Time.time + w.m_Seconds;
                if (y is WaitForEndOfFrame) c.m_EndOfFrame = true;
                // A yielded object that is ready and is not a wait instruction lets the coroutine
                // go on within the same step, unknown objects included, whereas Unity treats an
                // unknown object like null and resumes on the next frame.
                if (Ready(c) && y != null && !(y is WaitForEndOfFrame) && !(y is WaitForSeconds)) continue;
                return;
            }
            c.m_Done = true;
            s_Coroutines.Remove(c);
        }

        private static bool Ready(Coroutine c)
        {
            object y = c.m_Current;
            if (y == null || y is WaitForEndOfFrame) return true;
            if (y is WaitForSeconds) return Time.time >= c.m_WaitUntil;
            if (y is AsyncOperation op) return op.isDone;
            if (y is CustomYieldInstruction cy) return !cy.keepWaiting;
            if (y is Coroutine other) return other.m_Done;
            return true;
        }

        // ---------------------------------------------------------------- clones and prefabs
        internal static Object Clone(Object original, Transform parent)
        {
            if (original is GameObject go) return CloneGameObject(go, parent);
            if (original is Component comp)
            {
                GameObject copy = CloneGameObject(comp.gameObject, parent);
                int index = comp.gameObject.m_Components.IndexOf(comp);
                return copy.m_Components[index];
            }
            Object o = (Object)original.ShallowCopy();
            o.name = original.name + "(Clone)";
            return o;
        }

        private static GameObject CloneGameObject(GameObject original, Transform parent)
        {
            Dictionary<Object, Object> map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
            GameObject copy = CopyTree(original, map);
            copy.name = original.name + "(Clone)";
            foreach (var pair in map)
            {
                if (pair.Key is Component src && !(src is Transform)) Serializer.CopyFields(src, (Component)pair.Value, map);
            }
            if (parent != null) copy.transform.SetParent(parent, false);
            if (original.m_ActiveSelf) { copy.m_ActiveSelf = false; copy.SetActive(true); }
            return copy;
        }

        private static GameObject CopyTree(GameObject original, Dictionary<Object, Object> map)
        {
            GameObject copy = new GameObject(original.name, false);
            map[original] = copy;
            copy.layer = original.layer;
            copy.tag = original.tag;
            Transform srcT = original.transform;
            if (srcT.GetType() != typeof(Transform)) copy.AddComponent(srcT.GetType());
            copy.transform.localPosition = srcT.localPosition;
            copy.transform.localRotation = srcT.localRotation;
            copy.transform.localScale = srcT.localScale;
            map[srcT] = copy.transform;
            foreach (Component c in original.Live().Skip(1))
            {
                Component cc = (Component)Activator.CreateInstance(c.GetType(), true);
                cc.m_GameObject = copy;
                copy.m_Components.Add(cc);
                if (cc is Behaviour b) b.enabled = ((Behaviour)c).enabled;
                if (cc is MonoBehaviour mb) s_Behaviours.Add(mb);
                map[c] = cc;
            }
            foreach (Transform child in original.transform.m_Children.ToArray())
            {
                GameObject cg = CopyTree(child.gameObject, map);
                cg.m_ActiveSelf = child.gameObject.m_ActiveSelf;
                cg.transform.SetParent(copy.transform, false);
            }
            return copy;
        }
    }

    public class Coroutine : YieldInstruction
    {
        internal MonoBehaviour m_Owner;
        internal readonly Stack<IEnumerator> m_Stack = new Stack<IEnumerator>();
        internal object m_Current;
        internal float m_WaitUntil;
        internal bool m_EndOfFrame;
        internal bool m_Done;
    }

    public class YieldInstruction { }

    public class WaitForSeconds : YieldInstruction
    {
        internal float m_Seconds;
        public WaitForSeconds(float seconds) { m_Seconds = seconds; }
    }

    public sealed class WaitForEndOfFrame : YieldInstruction { }

    public abstract class CustomYieldInstruction : IEnumerator
    {
        public abstract bool keepWaiting { get; }
        public object Current { get { return null; } }
        public bool MoveNext() { return keepWaiting; }
        public void Reset() { }
    }

    public class AsyncOperation : YieldInstruction
    {
        internal bool m_Done;
        public bool isDone { get { return m_Done; } }
        /// <summary>
        /// Progress jumps from 0 to 1 when the scene load finishes on the next frame, whereas Unity
        /// reports partial values while it loads.
        /// </summary>
        public float progress { get { return m_Done ? 1f : 0f; } }
    }
}
