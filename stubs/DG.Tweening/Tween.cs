// Plain stand-in for DOTween (DG.Tweening), written for this project: tweens advance each frame by scaled time.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening
{
    public enum Ease
    {
        Linear,
        OutQuad
    }

    public enum LoopType
    {
        Restart
    }

    public abstract class Tween
    {
        internal static readonly List<Tween> running = new List<Tween>();
        internal float duration, elapsed;
        internal int loops = 1, loop;
        internal Ease ease = Ease.OutQuad;
        internal bool playing = true;

        static Tween()
        {
            EngineHost.LateTick += () =>
            {
                foreach (Tween t in running.ToArray())
                {
                    if (t.playing && running.Contains(t))
                    {
                        t.Advance(Time.deltaTime);
                    }
                }
            };
            EngineHost.Cleared += running.Clear;
        }

        internal Tween(float duration)
        {
            this.duration = duration;
            running.Add(this);
        }

        internal static void Drive(Tween t)
        {
            running.Remove(t);
        }

        internal float Eased(float x)
        {
            x = duration > 0 ? Math.Clamp(x / duration, 0, 1) : 1;
            switch (ease)
            {
                case Ease.Linear: return x;
                default: return 1 - (1 - x) * (1 - x);
            }
        }

        // Moves on by dt; a finished tween is dropped, as DOTween's auto-kill does.
        void Advance(float dt)
        {
            elapsed += dt;
            bool done = loops >= 0 && elapsed >= duration * loops;
            int at = done ? loops - 1 : duration > 0 ? (int)(elapsed / duration) : 0;
            try
            {
                for (; loop < at; loop++)
                {
                    Render(duration);
                    NewLoop();
                }
                Render(done ? duration : elapsed - at * duration);
            }
            catch (Exception e)
            {
                EngineHost.LogException(e);
                done = true;
            }
            if (done)
            {
                running.Remove(this);
            }
        }

        // Shows the state at time t (0..duration) of the current loop.
        internal abstract void Render(float t);

        internal virtual void NewLoop()
        {
        }

        public void Restart()
        {
            if (running.Contains(this))
            {
                elapsed = 0;
                loop = 0;
                playing = true;
                NewLoop();
                Render(0);
            }
        }
    }

    public class Tweener : Tween
    {
        readonly Action<float> apply;

        internal Tweener(float duration, Action<float> apply) : base(duration)
        {
            this.apply = apply;
        }

        internal override void Render(float t)
        {
            apply(Eased(t));
        }
    }

    public sealed class Sequence : Tween
    {
        readonly List<(float at, Tween tween)> items = new List<(float, Tween)>();
        float shown = -1;

        internal Sequence() : base(0)
        {
            ease = Ease.Linear;
        }

        public Sequence AppendInterval(float interval)
        {
            duration += interval;
            return this;
        }

        // The appended tween is driven by this sequence from now on.
        public Sequence Append(Tween t)
        {
            Drive(t);
            items.Add((duration, t));
            duration += t.duration;
            return this;
        }

        // Each item runs once its start is reached, and is finished when passed.
        internal override void Render(float t)
        {
            float now = Eased(t) * duration;
            foreach (var (at, tween) in items)
            {
                if (now >= at && shown < at + tween.duration)
                {
                    tween.Render(Math.Min(now - at, tween.duration));
                }
            }
            shown = now;
        }

        // A new loop rewinds the items already run, last first.
        internal override void NewLoop()
        {
            for (int i = items.Count - 1; i >= 0; i--)
            {
                if (shown >= items[i].at)
                {
                    items[i].tween.Render(0);
                }
            }
            shown = -1;
        }
    }

    public static class DOTween
    {
        public static Sequence Sequence()
        {
            return new Sequence();
        }
    }

    public static class DOVirtual
    {
        public static Tweener Float(float from, float to, float duration, Action<float> onVirtualUpdate)
        {
            return new Tweener(duration, e => onVirtualUpdate(from + (to - from) * e));
        }

        public static Tweener Int(int from, int to, float duration, Action<int> onVirtualUpdate)
        {
            return new Tweener(duration, e => onVirtualUpdate((int)Math.Round(from + (to - from) * e)));
        }
    }

    public static class ShortcutExtensions
    {
        // The start is where the target stands when the tween first runs.
        public static Tweener DOMove(this Transform target, Vector3 endValue, float duration)
        {
            Vector3? from = null;
            return new Tweener(duration, e =>
            {
                from ??= target.position;
                target.position = from.Value + (endValue - from.Value) * e;
            });
        }
    }

    public static class TweenSettingsExtensions
    {
        public static T SetEase<T>(this T t, Ease ease) where T : Tween
        {
            t.ease = ease;
            return t;
        }

        public static T SetLoops<T>(this T t, int loops, LoopType loopType) where T : Tween
        {
            t.loops = loops;
            return t;
        }
    }

    // As in DOTween, these do nothing on a null tween.
    public static class TweenExtensions
    {
        public static T Play<T>(this T t) where T : Tween
        {
            if (t != null)
            {
                t.playing = true;
            }
            return t;
        }

        public static T Pause<T>(this T t) where T : Tween
        {
            if (t != null)
            {
                t.playing = false;
            }
            return t;
        }

        /// <summary>
        /// This stub has no complete argument. DOTween's Kill(bool complete = false) can first jump
        /// the tween to its end.
        /// </summary>
        public static void Kill(this Tween t)
        {
            if (t != null)
            {
                Tween.running.Remove(t);
            }
        }
    }
}
