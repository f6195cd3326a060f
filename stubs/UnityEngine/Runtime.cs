// Stand-in for Unity's runtime services: coroutines and yield instructions, virtual Time, Debug,
// Instantiate's cloning, and the binding of blank placeholders (README.md, "Start").
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class YieldInstruction { }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public sealed class WaitForEndOfFrame : YieldInstruction { }
    public sealed class WaitForFixedUpdate : YieldInstruction { }

    public abstract class CustomYieldInstruction : IEnumerator
    {
        public abstract bool keepWaiting { get; }
        public object Current { get { return null; } }
        public bool MoveNext() { return keepWaiting; }
        public virtual void Reset() { }
    }

    public class WaitForSecondsRealtime : CustomYieldInstruction
    {
        readonly float until;
        /// <summary>
        /// The deadline is read from the virtual unscaled clock that Time.Advance moves, not from
        /// wall-clock time like Unity's realtimeSinceStartup, so it passes only as frames are
        /// stepped.
        /// </summary>
        public WaitForSecondsRealtime(float time) { until = Time.unscaledTime + time; }
        public override bool keepWaiting { get { return Time.unscaledTime < until; } }
    }

    public class WaitUntil : CustomYieldInstruction
    {
        readonly Func<bool> predicate;
        public WaitUntil(Func<bool> predicate) { this.predicate = predicate; }
        public override bool keepWaiting { get { return !predicate(); } }
    }

    public class WaitWhile : CustomYieldInstruction
    {
        readonly Func<bool> predicate;
        public WaitWhile(Func<bool> predicate) { this.predicate = predicate; }
        public override bool keepWaiting { get { return predicate(); } }
    }

    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour owner;
        internal IEnumerator routine;
        internal string methodName;
        internal bool done;
        internal object wait;
        internal int yieldFrame;
        internal double resumeAt;
    }

    internal static class Coroutines
    {
        internal static readonly List<Coroutine> all = new List<Coroutine>();

        internal static Coroutine Start(MonoBehaviour owner, IEnumerator routine, string name)
        {
            if (routine == null) return null;
            if (!owner.gameObject.activeInHierarchy && !Engine.Deferring)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + owner.name + "' is inactive!");
                return null;
            }
            var c = new Coroutine { owner = owner, routine = routine, methodName = name };
            all.Add(c);
            Advance(c);
            return c;
        }

        static void Advance(Coroutine c)
        {
            try
            {
                if (!c.routine.MoveNext()) { Finish(c); return; }
            }
            catch (Exception e)
            {
                Debug.LogException(e);
                Finish(c);
                return;
            }
            object y = c.routine.Current;
            c.yieldFrame = Time.frameCount;
            if (y is WaitForSeconds w) { c.wait = w; c.resumeAt = Time.rawTime + w.seconds; }
            else if (y is IEnumerator e && !(y is CustomYieldInstruction)) c.wait = Start(c.owner, e, null);
            else c.wait = y;
        }

        static void Finish(Coroutine c)
        {
            c.done = true;
            all.Remove(c);
        }

        static bool Ready(Coroutine c, bool endOfFrame)
        {
            switch (c.wait)
            {
                case WaitForEndOfFrame _: return endOfFrame;
                case WaitForSeconds _: return !endOfFrame && Time.preciseTime >= c.resumeAt;
                case Coroutine inner: return inner.done;
                case AsyncOperation op: return op.isDone;
                case CustomYieldInstruction custom: return !custom.keepWaiting;
                // WaitForFixedUpdate has no case of its own, so it lands here with yield null and
                // resumes on the next frame's step; Unity resumes it after the next physics step
                // instead.
                default: return !endOfFrame && Time.frameCount > c.yieldFrame;
            }
        }

        internal static void Step(bool endOfFrame)
        {
            foreach (Coroutine c in all.ToArray())
            {
                if (c.done) continue;
                if (!c.owner || !c.owner.gameObject.activeInHierarchy) { Finish(c); continue; }
                if (Ready(c, endOfFrame)) Advance(c);
            }
        }

        internal static void Stop(MonoBehaviour owner, Func<Coroutine, bool> which)
        {
            foreach (Coroutine c in all.ToArray())
                if (c.owner == (object)owner && which(c)) Finish(c);
        }
    }

    public static class Time
    {
        // Kept in double so that whole seconds are whole numbers of frames.
        static double scaledTime, unscaledTimeValue;
        static float delta, unscaledDelta;
        static int frames;
        public static float timeScale = 1f;

        public static float time { get { return (float)scaledTime; } }
        /// <summary>The scaled time, a hair ahead so that a wait of whole frames ends on its frame.</summary>
        internal static double preciseTime { get { return scaledTime + 1e-7; } }
        internal static double rawTime { get { return scaledTime; } }
        public static float deltaTime { get { return delta; } }
        public static float unscaledDeltaTime { get { return unscaledDelta; } }
        public static float unscaledTime { get { return (float)unscaledTimeValue; } }
        public static int frameCount { get { return frames; } }

        internal static void Advance(double dt)
        {
            frames++;
            unscaledDelta = (float)dt;
            delta = (float)(dt * timeScale);
            unscaledTimeValue += dt;
            scaledTime += dt * timeScale;
        }

        internal static void ResetClock()
        {
            scaledTime = unscaledTimeValue = delta = unscaledDelta = 0f;
            frames = 0;
            timeScale = 1f;
        }
    }

    public static class Debug
    {
        /// <summary>
        /// Line breaks in a message are folded into " | " so each log entry stays on one line;
        /// Unity keeps the message multi-line.
        /// </summary>
        static string Line(object message) { return (message == null ? "Null" : message.ToString()).Replace("\r", "").Replace("\n", " | "); }

        public static void Log(object message) { Engine.Log(Line(message)); }
        public static void Log(object message, Object context) { Log(message); }
        public static void LogWarning(object message) { Engine.Log("Warning: " + Line(message)); }
        public static void LogWarning(object message, Object context) { LogWarning(message); }
        public static void LogError(object message) { Engine.Log("Error: " + Line(message)); }
        public static void LogError(object message, Object context) { LogError(message); }

        /// <summary>As Unity logs an exception: its type and message, then where it was thrown.</summary>
        public static void LogException(Exception exception)
        {
            var frame = new System.Diagnostics.StackTrace(exception, false).GetFrames()?.FirstOrDefault(f => f.GetMethod() != null);
            string where = frame == null ? "" : " (at " + frame.GetMethod().DeclaringType?.FullName + "." + frame.GetMethod().Name + ")";
            // Only the first frame of the trace is kept, whereas Unity logs the whole stack trace.
            Engine.Log(exception.GetType().FullName + ": " + Line(exception.Message) + where);
        }

        public static void LogException(Exception exception, Object context) { LogException(exception); }
        public static void Assert(bool condition) { if (!condition) LogError("Assertion failed"); }
        public static void Assert(bool condition, object message) { if (!condition) LogError(message); }
        /// <summary>
        /// DrawLine draws nothing in this stub; in Unity it shows the line in the Scene view.
        /// </summary>
        public static void DrawLine(Vector3 start, Vector3 end) { }
        public static void DrawLine(Vector3 start, Vector3 end, Color color) { }
        public static void DrawLine(Vector3 start, Vector3 end, Color color, float duration) { }
    }

    /// <summary>Instantiate: clones an object with its children and components, as Unity's serialization would.</summary>
    internal static class Cloner
    {
        internal static Object Clone(Object original, Transform parent, bool worldStays, Vector3? position, Quaternion? rotation)
        {
            if (!original) throw new ArgumentException("The Object you want to instantiate is null.");
            GameObject srcRoot = original as GameObject ?? (original as Component)?.gameObject;
            if (srcRoot == null) return original.CloneAsset();
            var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            var pairs = new List<KeyValuePair<Component, Component>>();
            GameObject root = CloneTree(srcRoot, map, pairs);
            root.name = srcRoot.name + "(Clone)";
            foreach (var pair in pairs) CopyFields(pair.Key, pair.Value, map, 0);
            if (parent != null) root.transform.SetParent(parent, worldStays);
            if (position.HasValue) root.transform.position = position.Value;
            if (rotation.HasValue) root.transform.rotation = rotation.Value;
            if (root.activeInHierarchy) Engine.Activate(root);
            return original is GameObject ? root : (Object)map[original];
        }

        static GameObject CloneTree(GameObject src, Dictionary<object, object> map, List<KeyValuePair<Component, Component>> pairs)
        {
            var go = new GameObject(src.name) { isPlaceholder = src.isPlaceholder, tag = src.tag, layer = src.layer };
            go.activeSelfValue = src.activeSelfValue;
            map[src] = go;
            map[src.transform] = go.transform;
            pairs.Add(new KeyValuePair<Component, Component>(src.transform, go.transform));
            foreach (Component c in src.components)
            {
                if (c is Transform || c.destroyed) continue;
                var nc = (Component)Activator.CreateInstance(c.GetType(), true);
                nc.Attach(go);
                go.components.Add(nc);
                map[c] = nc;
                pairs.Add(new KeyValuePair<Component, Component>(c, nc));
            }
            foreach (Transform child in src.transform.children.ToArray())
            {
                GameObject cc = CloneTree(child.gameObject, map, pairs);
                cc.transform.parentValue = go.transform;
                go.transform.children.Add(cc.transform);
            }
            return go;
        }

        internal static IEnumerable<FieldInfo> SerializedFields(Type type)
        {
            for (Type t = type; t != null && t != typeof(Object) && t != typeof(object); t = t.BaseType)
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (f.IsInitOnly || f.IsDefined(typeof(NonSerializedAttribute), false)) continue;
                    if (f.IsPublic || f.IsDefined(typeof(SerializeField), false)) yield return f;
                }
        }

        static void CopyFields(object src, object dst, Dictionary<object, object> map, int depth)
        {
            foreach (FieldInfo f in SerializedFields(src.GetType()))
            {
                object value;
                if (TryCopy(f.GetValue(src), f.FieldType, map, depth, out value)) f.SetValue(dst, value);
            }
        }

        static bool TryCopy(object v, Type type, Dictionary<object, object> map, int depth, out object result)
        {
            result = v;
            // A null field stays null; when cloning, Unity's serializer instead gives a null field
            // of a serializable class type a fresh instance.
            if (v == null) return true;
            if (v is Object o) { object m; if (map.TryGetValue(o, out m)) result = m; return true; }
            Type t = v.GetType();
            if (t.IsPrimitive || t.IsEnum || t == typeof(string) || t == typeof(decimal)) return true;
            // Any struct is copied as-is here, while Unity copies only serializable structs and
            // does not copy a field of a non-serializable one.
            if (t.IsValueType) return true;
            if (depth > 10) return false;
            if (t.IsArray)
            {
                var src = (Array)v;
                var arr = Array.CreateInstance(t.GetElementType(), src.Length);
                for (int i = 0; i < src.Length; i++)
                {
                    object e;
                    if (TryCopy(src.GetValue(i), t.GetElementType(), map, depth + 1, out e)) arr.SetValue(e, i);
                }
                result = arr;
                return true;
            }
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
            {
                var list = (IList)Activator.CreateInstance(t);
                foreach (object item in (IList)v)
                {
                    object e;
                    TryCopy(item, t.GetGenericArguments()[0], map, depth + 1, out e);
                    list.Add(e);
                }
                result = list;
                return true;
            }
            if (t.IsDefined(typeof(SerializableAttribute), false) && !typeof(Delegate).IsAssignableFrom(t) && t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null)
            {
                object copy = Activator.CreateInstance(t, true);
                CopyFields(v, copy, map, depth + 1);
                if (v is Events.UnityEventBase e) e.CopyCalls((Events.UnityEventBase)copy, map);
                result = copy;
                return true;
            }
            return false;
        }
    }

    /// <summary>
    /// Binding: a component on a placeholder gets, for each null serialized GameObject or component
    /// field, a new placeholder child named after the field, carrying that component; a field whose
    /// name ends in "prefab" gets a blank placeholder prefab instead (an asset, outside the scene).
    /// </summary>
    internal static class Binder
    {
        internal static bool CanMake(Type type)
        {
            return typeof(Component).IsAssignableFrom(type) && !type.IsAbstract && !type.ContainsGenericParameters
                && type.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null;
        }

        static int level;

        internal static void Bind(Component c)
        {
            // The engine's own components (a Toggle's group, say) start with their references empty, as in Unity.
            if (c == null || c.destroyed || level > 8 || c.GetType().Assembly == typeof(Binder).Assembly) return;
            level++;
            try { BindFields(c); }
            finally { level--; }
        }

        static void BindFields(Component c)
        {
            // The unwritten prefab's sprite is missing art: a blank sprite named after the object.
            if (c is SpriteRenderer r && r.sprite == null) r.sprite = Sprite.Blank(c.gameObject.name);
            foreach (FieldInfo f in Cloner.SerializedFields(c.GetType()))
            {
                Type ft = f.FieldType;
                if (ft != typeof(GameObject) && !CanMake(ft)) continue;
                // A field hidden from the Inspector cannot be set in a scene or prefab: it stays null.
                if (f.IsDefined(typeof(HideInInspector), false)) continue;
                if (f.GetValue(c) is Object current && current) continue;
                bool prefab = f.Name.EndsWith("prefab", StringComparison.OrdinalIgnoreCase);
                if (ft == typeof(GameObject))
                {
                    f.SetValue(c, prefab ? new GameObject(f.Name, true) { isPlaceholder = true } : Engine.MakePlaceholderChild(c.transform, f.Name).gameObject);
                    continue;
                }
                if (prefab)
                {
                    // A field named for a prefab holds an asset, not scene content: a blank placeholder prefab.
                    var asset = new GameObject(f.Name, true) { isPlaceholder = true };
                    Component part = typeof(Transform).IsAssignableFrom(ft) ? asset.transform : asset.AddComponent(ft, true);
                    f.SetValue(c, part);
                    if (Engine.Deferring && !(part is Transform)) Bind(part);
                    continue;
                }
                if (typeof(MonoBehaviour).IsAssignableFrom(ft))
                {
                    Component found = null;
                    for (Transform t = c.transform; t != null && found == null; t = t.parent)
                        found = t.gameObject.GetComponent(ft, false);
                    if (found != null) { f.SetValue(c, found); continue; }
                }
                Transform child = Engine.MakePlaceholderChild(c.transform, f.Name);
                if (typeof(Transform).IsAssignableFrom(ft)) { f.SetValue(c, child); continue; }
                bool deferring = Engine.Deferring;
                Component made = child.gameObject.AddComponent(ft, true);
                f.SetValue(c, made);
                if (deferring) Bind(made);
            }
        }
    }
}
