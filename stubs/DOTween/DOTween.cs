// Stand-in for DOTween (Demigiant, namespace DG.Tweening): the DOTween class and the settings and control
// extensions. The root tweens are played once a frame from UnityEngine.Engine.OnFrame, in scaled time or,
// after SetUpdate(true), in unscaled time; Engine.Resetting drops them all. An exception in a tween or its
// OnComplete is logged and the other tweens go on.
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening
{
    public static class DOTween
    {
        static readonly List<Tween> tweens = new List<Tween>();
        static bool hooked;

        public static Sequence Sequence()
        {
            return new Sequence();
        }

        // Kills every tween; their OnComplete is not called.
        public static void Clear(bool destroy = false)
        {
            // The destroy argument is ignored in this stub, unlike DOTween, where true also
            // destroys DOTween's own object and resets its settings and initialization.
            foreach (Tween t in tweens)
                t.isKilled = true;
            tweens.Clear();
        }

        internal static void Add(Tween t)
        {
            if (!hooked)
            {
                hooked = true;
                Engine.OnFrame += Tick;
                Engine.Resetting += Reset;
            }
            tweens.Add(t);
        }

        internal static void Remove(Tween t)
        {
            tweens.Remove(t);
        }

        internal static int Kill(object target, bool complete)
        {
            int count = 0;
            foreach (Tween t in tweens.ToArray())
            {
                if (t.isKilled || !ReferenceEquals(t.target, target))
                    continue;
                if (complete && t.loops >= 0)
                    t.Goto(t.FullDuration);
                t.isKilled = true;
                tweens.Remove(t);
                count++;
            }
            return count;
        }

        static void Reset()
        {
            Clear();
            Engine.OnFrame -= Tick;
            Engine.Resetting -= Reset;
            hooked = false;
        }

        static void Tick()
        {
            float dt = Time.deltaTime;
            float unscaledDt = Time.unscaledDeltaTime;
            foreach (Tween t in tweens.ToArray())
            {
                if (t.isKilled)
                    continue;
                Object o = t.target as Object;
                if (t.target != null && o == null)
                {
                    t.isKilled = true;
                    tweens.Remove(t);
                    continue;
                }
                if (!t.isPlaying)
                    continue;
                try
                {
                    t.Advance(t.isIndependentUpdate ? unscaledDt : dt);
                }
                catch (System.Exception e)
                {
                    Debug.LogException(e);
                    t.isComplete = true;
                }
                if (t.isComplete && !t.isKilled)
                {
                    t.isKilled = true;
                    tweens.Remove(t);
                }
            }
        }
    }

    public static class TweenSettingsExtensions
    {
        public static T SetEase<T>(this T t, Ease ease) where T : Tween
        {
            t.ease = ease;
            return t;
        }

        public static T SetDelay<T>(this T t, float delay) where T : Tween
        {
            t.delay = delay;
            return t;
        }

        public static T SetLoops<T>(this T t, int loops) where T : Tween
        {
            t.loops = loops == 0 ? 1 : loops;
            return t;
        }

        public static T SetLoops<T>(this T t, int loops, LoopType loopType) where T : Tween
        {
            t.loopType = loopType;
            return t.SetLoops(loops);
        }

        public static T SetUpdate<T>(this T t, bool isIndependentUpdate) where T : Tween
        {
            t.isIndependentUpdate = isIndependentUpdate;
            return t;
        }

        public static T SetTarget<T>(this T t, object target) where T : Tween
        {
            t.target = target;
            return t;
        }

        public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween
        {
            t.onComplete = action;
            return t;
        }

        // Makes the given end value the start: the target jumps to it now and tweens back to its current value.
        public static T From<T>(this T t) where T : Tweener
        {
            t.MakeFrom();
            return t;
        }

        public static Sequence Append(this Sequence s, Tween t)
        {
            s.Insert(s.duration, t);
            return s;
        }

        public static Sequence PrependInterval(this Sequence s, float interval)
        {
            s.Prepend(interval);
            return s;
        }
    }

    public static class TweenExtensions
    {
        public static T Play<T>(this T t) where T : Tween
        {
            t.isPlaying = true;
            return t;
        }

        public static T Pause<T>(this T t) where T : Tween
        {
            t.isPlaying = false;
            return t;
        }
    }
}
