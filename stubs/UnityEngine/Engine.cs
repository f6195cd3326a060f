// Stand-in for the Unity player loop (not part of Unity's API): frames of virtual time, lifecycle
// messages, destroys, invokes, scene loading through scene builders that the host registers. The
// host and the other stand-ins drive the engine through this class.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class Engine
    {
        public const float FrameTime = 1f / 30f;

        /// <summary>Raised once per frame after Update and coroutines, before LateUpdate (tweens tick here).</summary>
        public static event Action OnFrame;
        /// <summary>Raised after each frame is complete (network callbacks run here, on the main thread).</summary>
        public static event Action BetweenFrames;
        /// <summary>Raised by Reset: stand-ins clear their static state.</summary>
        public static event Action Resetting;
        /// <summary>Every line the game logs, besides standard output (tests read it).</summary>
        public static Action<string> LogSink;

        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<InvokeEntry> invokes = new List<InvokeEntry>();
        static readonly List<KeyValuePair<double, Object>> destroyQueue = new List<KeyValuePair<double, Object>>();
        static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();
        static readonly Dictionary<(Type, string, bool), MethodInfo> methodCache = new Dictionary<(Type, string, bool), MethodInfo>();
        static int deferDepth;
        internal static string pendingScene;
        internal static AsyncOperation pendingOperation;
        internal static string activeScene = "";
        public static bool QuitRequested { get; internal set; }

        internal class InvokeEntry
        {
            public MonoBehaviour owner;
            public string method;
            public double time;
            public float repeat;
        }

        /// <summary>Every live scene object, in creation order (the host looks paths up here).</summary>
        public static IEnumerable<GameObject> AllObjects { get { return objects.Where(g => !g.destroyed).ToArray(); } }

        internal static bool Deferring { get { return deferDepth > 0; } }

        public static void Log(string line)
        {
            Console.WriteLine(line);
            LogSink?.Invoke(line);
        }

        /// <summary>Starts afresh: destroys everything, clears time, PlayerPrefs cache and the stand-ins' state.</summary>
        public static void Reset()
        {
            foreach (GameObject go in objects.ToArray()) if (go.transform.parent == null) DestroyNow(go);
            objects.Clear();
            invokes.Clear();
            destroyQueue.Clear();
            Coroutines.all.Clear();
            scenes.Clear();
            pendingScene = null;
            pendingOperation = null;
            activeScene = "";
            deferDepth = 0;
            QuitRequested = false;
            Time.ResetClock();
            Input.Clear();
            PlayerPrefs.Reload();
            Resetting?.Invoke();
        }

        public static void RegisterScene(string name, Action build) { scenes[name] = build; }

        /// <summary>Loads a scene at once (the host's start), as Unity loads its first scene.</summary>
        public static void LoadFirst(string name)
        {
            pendingScene = name;
            LoadPendingScene();
        }

        public static void Run(float seconds)
        {
            int frames = Mathf.Max(1, (int)Math.Round(seconds / FrameTime));
            for (int i = 0; i < frames && !QuitRequested; i++) Frame();
        }

        public static void Frame()
        {
            // Time always moves by a fixed 1/30 s per frame, whatever targetFrameRate says, where
            // a Unity player advances by the real time between frames.
            Time.Advance(1.0 / 30.0);
            foreach (MonoBehaviour mb in Behaviours())
                if (!mb.started && mb.awoken && mb.enabled && mb.gameObject.activeInHierarchy)
                {
                    mb.started = true;
                    Message(mb, "Start");
                }
            foreach (MonoBehaviour mb in Behaviours())
                if (mb.started && mb.enabled && mb.gameObject.activeInHierarchy) Message(mb, "Update");
            RunInvokes();
            Coroutines.Step(false);
            try { OnFrame?.Invoke(); } catch (Exception e) { Debug.LogException(e); }
            foreach (MonoBehaviour mb in Behaviours())
                if (mb.started && mb.enabled && mb.gameObject.activeInHierarchy) Message(mb, "LateUpdate");
            Coroutines.Step(true);
            RunDestroys();
            if (pendingScene != null && (pendingOperation == null || pendingOperation.allowSceneActivation)) LoadPendingScene();
            Input.EndFrame();
            try { BetweenFrames?.Invoke(); } catch (Exception e) { Debug.LogException(e); }
        }

        static List<MonoBehaviour> Behaviours()
        {
            var list = new List<MonoBehaviour>();
            foreach (GameObject go in objects.ToArray())
                if (!go.destroyed)
                    foreach (Component c in go.components.ToArray())
                        if (c is MonoBehaviour mb && !mb.destroyed) list.Add(mb);
            return list;
        }

        // ---- scenes ----

        internal static void RequestScene(string name, AsyncOperation op)
        {
            pendingScene = name;
            pendingOperation = op;
        }

        static void LoadPendingScene()
        {
            string name = pendingScene;
            AsyncOperation op = pendingOperation;
            pendingScene = null;
            pendingOperation = null;
            Action build;
            if (!scenes.TryGetValue(name, out build))
            {
                Debug.LogError("Scene '" + name + "' couldn't be loaded because it has not been added to the build settings or the AssetBundle has not been loaded.");
                return;
            }
            foreach (GameObject go in objects.ToArray())
                if (!go.destroyed && go.transform.parent == null && !go.keptOnLoad) DestroyNow(go);
            activeScene = name;
            int before = objects.Count;
            deferDepth++;
            try { build(); }
            catch (Exception e) { Debug.LogException(e); }
            finally { deferDepth--; }
            List<GameObject> made = objects.Skip(before).Where(g => !g.destroyed).ToList();
            foreach (GameObject go in made)
                if (go.isPlaceholder) foreach (Component c in go.components.ToArray()) Binder.Bind(c);
            foreach (GameObject go in objects.Skip(before).ToArray())
                if (!go.destroyed && go.activeInHierarchy)
                    foreach (Component c in go.components.ToArray()) ActivateComponent(c);
            if (op != null) op.Finish();
            SceneManagement.SceneManager.RaiseLoaded(name);
        }

        internal static int RootIndex(Transform t)
        {
            return objects.Where(g => g.transform.parent == null).ToList().IndexOf(t.gameObject);
        }

        // ---- lifecycle ----

        internal static void ActivateComponent(Component c)
        {
            if (!(c is Behaviour b) || c.destroyed || Deferring) return;
            if (!b.awoken) { b.awoken = true; Message(b, "Awake"); }
            if (b.enabled && !b.enableCalled && !b.destroyed && b.gameObject.activeInHierarchy)
            {
                b.enableCalled = true;
                Message(b, "OnEnable");
            }
        }

        internal static void Activate(GameObject go)
        {
            if (Deferring) return;
            foreach (Transform t in go.transform.SelfAndDescendants().ToList())
            {
                if (!t.gameObject.activeInHierarchy) continue;
                foreach (Component c in t.gameObject.components.ToArray()) ActivateComponent(c);
            }
        }

        internal static void Deactivate(GameObject go, bool destroying)
        {
            foreach (Transform t in go.transform.SelfAndDescendants().ToList())
                foreach (Component c in t.gameObject.components.ToArray())
                    if (c is Behaviour b)
                    {
                        if (b.enableCalled)
                        {
                            b.enableCalled = false;
                            Message(b, "OnDisable");
                        }
                        if (b is MonoBehaviour mb && (destroying || !t.gameObject.activeInHierarchy)) mb.StopAllCoroutines();
                    }
        }

        internal static void SetAsset(GameObject go, bool asset)
        {
            foreach (Transform t in go.transform.SelfAndDescendants())
            {
                t.gameObject.isAsset = asset;
                if (asset) objects.Remove(t.gameObject);
                else if (!objects.Contains(t.gameObject)) objects.Add(t.gameObject);
            }
        }

        internal static void QueueDestroy(Object obj, float delay)
        {
            destroyQueue.Add(new KeyValuePair<double, Object>(Time.rawTime + delay, obj));
        }

        static void RunDestroys()
        {
            foreach (var entry in destroyQueue.ToArray())
                if (entry.Key <= Time.preciseTime)
                {
                    destroyQueue.Remove(entry);
                    if (entry.Value) DestroyNow(entry.Value);
                }
        }

        internal static void DestroyNow(Object obj)
        {
            if (obj is GameObject go)
            {
                if (go.activeInHierarchy) Deactivate(go, true);
                var all = go.transform.SelfAndDescendants().ToList();
                foreach (Transform t in all)
                    foreach (Component c in t.gameObject.components.ToArray())
                        if (c is MonoBehaviour mb) { mb.StopAllCoroutines(); if (mb.awoken) Message(mb, "OnDestroy"); }
                if (go.transform.parentValue != null) go.transform.parentValue.children.Remove(go.transform);
                foreach (Transform t in all)
                {
                    foreach (Component c in t.gameObject.components) c.destroyed = true;
                    t.gameObject.destroyed = true;
                    objects.Remove(t.gameObject);
                    invokes.RemoveAll(i => i.owner.gameObject == t.gameObject);
                }
            }
            else if (obj is Component c)
            {
                // Destroying a Transform destroys its whole game object here, where Unity refuses
                // and logs an error instead.
                if (c is Transform) { DestroyNow(c.gameObject); return; }
                if (c is Behaviour b && b.enableCalled) { b.enableCalled = false; Message(b, "OnDisable"); }
                if (c is MonoBehaviour mb) { mb.StopAllCoroutines(); if (mb.awoken) Message(mb, "OnDestroy"); }
                c.destroyed = true;
                c.gameObject.components.Remove(c);
                invokes.RemoveAll(i => i.owner == c);
            }
            else obj.destroyed = true;
        }

        // ---- messages ----

        internal static MethodInfo FindMethod(Type type, string name, bool withArgument)
        {
            var key = (type, name, withArgument);
            MethodInfo m;
            if (methodCache.TryGetValue(key, out m)) return m;
            for (Type t = type; t != null && m == null; t = t.BaseType)
                m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .FirstOrDefault(x => x.Name == name && x.GetParameters().Length == (withArgument ? 1 : 0));
            if (m == null && withArgument) m = FindMethod(type, name, false);
            methodCache[key] = m;
            return m;
        }

        /// <summary>Calls a message method by name, as Unity does: any access level; an exception is logged and the frame goes on.</summary>
        internal static bool Message(Component target, string name, object arg = null, bool withArgument = false)
        {
            MethodInfo m = FindMethod(target.GetType(), name, withArgument);
            if (m == null) return false;
            try
            {
                object[] args = m.GetParameters().Length == 1 ? new[] { Convert(arg, m.GetParameters()[0].ParameterType) } : null;
                object result = m.Invoke(target, args);
                if (result is System.Collections.IEnumerator routine && target is MonoBehaviour mb)
                    Coroutines.Start(mb, routine, name);
            }
            catch (TargetInvocationException e) { Debug.LogException(e.InnerException ?? e); }
            catch (Exception e) { Debug.LogException(e); }
            return true;
        }

        static object Convert(object arg, Type type)
        {
            if (arg == null || type.IsInstanceOfType(arg)) return arg;
            if (type.IsEnum) return Enum.Parse(type, arg.ToString(), true);
            return System.Convert.ChangeType(arg, type, System.Globalization.CultureInfo.InvariantCulture);
        }

        internal static void ScheduleInvoke(MonoBehaviour owner, string method, float delay, float repeat)
        {
            invokes.Add(new InvokeEntry { owner = owner, method = method, time = Time.rawTime + delay, repeat = repeat });
        }

        static void RunInvokes()
        {
            foreach (InvokeEntry e in invokes.OrderBy(i => i.time).ToArray())
            {
                if (e.time > Time.preciseTime || !invokes.Contains(e)) continue;
                if (e.repeat > 0) e.time = e.time + e.repeat; else invokes.Remove(e);
                if (e.owner && e.owner.gameObject.activeInHierarchy) Message(e.owner, e.method);
            }
        }

        internal static Transform MakePlaceholderChild(Transform parent, string name)
        {
            var go = new GameObject(name) { isPlaceholder = true };
            if (parent.gameObject.isAsset) SetAsset(go, true);
            go.transform.SetParent(parent, false);
            return go.transform;
        }
    }
}
