// Stand-in for DOTween (Demigiant, namespace DG.Tweening): Tween, Tweener and Sequence, played over the
// engine stand-in's virtual time by the DOTween class.
using System;
using System.Collections.Generic;

namespace DG.Tweening
{
    public abstract class Tween
    {
        internal object target;
        internal float duration;
        internal float delay;
        internal int loops = 1;
        internal LoopType loopType = LoopType.Restart;
        internal Ease ease;
        internal bool isIndependentUpdate;
        internal TweenCallback onComplete;
        internal bool isPlaying = true;
        internal bool isComplete;
        internal bool isKilled;
        internal bool isSequenced;
        float elapsedDelay;
        float position;

        internal float FullDuration { get { return loops < 0 ? float.PositiveInfinity : duration * loops; } }

        // A root tween: counts its delay down, then moves on by dt.
        internal void Advance(float dt)
        {
            if (elapsedDelay < delay)
            {
                elapsedDelay += dt;
                if (elapsedDelay < delay)
                    return;
                dt = elapsedDelay - delay;
            }
            Goto(position + dt);
        }

        // Moves to time t past the delay (all loops counted), sets the values and calls OnComplete at the end.
        internal void Goto(float t)
        {
            if (isComplete)
                return;
            if (t < 0f)
                t = 0f;
            position = t;
            bool done = loops >= 0 && t >= duration * loops;
            int loop;
            float local;
            if (done)
            {
                loop = loops - 1;
                local = duration;
            }
            else if (duration <= 0f)
            {
                loop = 0;
                local = 0f;
            }
            else
            {
                loop = (int)(t / duration);
                local = t - loop * duration;
            }
            Apply(loop, local);
            if (done)
            {
                isComplete = true;
                if (onComplete == null)
                    return;
                try
                {
                    onComplete();
                }
                catch (Exception e)
                {
                    UnityEngine.Debug.LogException(e);
                }
            }
        }

        internal virtual void Rewind()
        {
            isComplete = false;
            position = 0f;
        }

        internal abstract void Apply(int loop, float local);

        internal static float Evaluate(Ease ease, float p)
        {
            const float s = 1.70158f;
            switch (ease)
            {
                case Ease.OutQuad:
                    return -p * (p - 2f);
                case Ease.InBack:
                    return p * p * ((s + 1f) * p - s);
                case Ease.OutBack:
                    p -= 1f;
                    return p * p * ((s + 1f) * p + s) + 1f;
                default:
                    return p;
            }
        }
    }

    public abstract class Tweener : Tween
    {
        internal bool started;

        internal Tweener()
        {
            ease = Ease.OutQuad;
        }

        internal abstract void Startup();
        internal abstract void SetFactor(float factor);
        internal abstract void MakeFrom();

        bool TargetGone
        {
            get
            {
                UnityEngine.Object o = target as UnityEngine.Object;
                return target != null && o == null;
            }
        }

        internal override void Apply(int loop, float local)
        {
            if (TargetGone)
                return;
            if (!started)
            {
                Startup();
                started = true;
            }
            float p = duration > 0f ? local / duration : 1f;
            if (loopType == LoopType.Yoyo && loop % 2 == 1)
                p = 1f - p;
            float factor = Evaluate(ease, p);
            if (loopType == LoopType.Incremental)
                factor += loop;
            SetFactor(factor);
        }

        internal override void Rewind()
        {
            base.Rewind();
            if (started && !TargetGone)
                SetFactor(0f);
        }
    }

    // A tweener of one value of type T: read with getter, written with setter, between the value at start
    // and the end value (lerp is unclamped, so back eases overshoot and incremental loops go on).
    internal sealed class TweenerCore<T> : Tweener
    {
        readonly Func<T> getter;
        readonly Action<T> setter;
        readonly Func<T, T, float, T> lerp;
        readonly Func<T, T, T> fixEnd;
        T startValue;
        T endValue;

        internal TweenerCore(object target, Func<T> getter, Action<T> setter, T endValue, float duration,
            Func<T, T, float, T> lerp, Func<T, T, T> fixEnd = null)
        {
            this.target = target;
            this.getter = getter;
            this.setter = setter;
            this.endValue = endValue;
            this.duration = duration;
            this.lerp = lerp;
            this.fixEnd = fixEnd;
            DOTween.Add(this);
        }

        internal override void Startup()
        {
            startValue = getter();
            if (fixEnd != null)
                endValue = fixEnd(startValue, endValue);
        }

        internal override void MakeFrom()
        {
            T from = endValue;
            endValue = getter();
            startValue = fixEnd != null ? fixEnd(endValue, from) : from;
            started = true;
            setter(startValue);
        }

        internal override void SetFactor(float factor)
        {
            setter(lerp(startValue, endValue, factor));
        }
    }

    public sealed class Sequence : Tween
    {
        sealed class Item
        {
            internal float at;
            internal Tween tween;
        }

        readonly List<Item> items = new List<Item>();
        int appliedLoop;

        internal Sequence()
        {
            ease = Ease.Linear;
            DOTween.Add(this);
        }

        // Puts t at atPosition (its delay becomes time before it) and takes it out of the root tweens.
        internal void Insert(float atPosition, Tween t)
        {
            DOTween.Remove(t);
            t.isSequenced = true;
            if (t.loops < 0)
                t.loops = 1;
            atPosition += t.delay;
            t.delay = 0f;
            items.Add(new Item { at = atPosition, tween = t });
            duration = Math.Max(duration, atPosition + t.FullDuration);
        }

        internal void Prepend(float interval)
        {
            foreach (Item item in items)
                item.at += interval;
            duration += interval;
        }

        internal override void Apply(int loop, float local)
        {
            // The sequence's own loop type is not used here, so every loop rewinds the nested
            // tweens and plays them forward again. A Yoyo sequence therefore acts as Restart in
            // this stub, unlike DOTween, which plays a Yoyo sequence backward on its odd loops.
            while (appliedLoop < loop)
            {
                foreach (Item item in items)
                    item.tween.Goto(item.tween.FullDuration);
                for (int i = items.Count - 1; i >= 0; i--)
                    items[i].tween.Rewind();
                appliedLoop++;
            }
            bool end = local >= duration;
            float time = duration > 0f ? Evaluate(ease, local / duration) * duration : 0f;
            foreach (Item item in items)
            {
                float t = time - item.at;
                if (end)
                    item.tween.Goto(item.tween.FullDuration);
                else if (t >= 0f)
                    item.tween.Goto(Math.Min(t, item.tween.FullDuration));
            }
        }

        internal override void Rewind()
        {
            base.Rewind();
            for (int i = items.Count - 1; i >= 0; i--)
                items[i].tween.Rewind();
            appliedLoop = 0;
        }
    }
}
