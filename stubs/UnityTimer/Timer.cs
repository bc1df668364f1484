// Plain stand-in for the UnityTimer package's Timer, written for this project.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace UnityTimer
{
    public class Timer
    {
        static readonly List<Timer> timers = new List<Timer>();
        readonly float duration;
        readonly Action onComplete;
        float elapsed;
        bool paused;

        static Timer()
        {
            EngineHost.LateTick += Tick;
            EngineHost.Cleared += timers.Clear;
        }

        Timer(float duration, Action onComplete)
        {
            this.duration = duration;
            this.onComplete = onComplete;
        }

        // Runs onComplete once, after duration seconds of scaled time.
        public static Timer Register(float duration, Action onComplete)
        {
            var timer = new Timer(duration, onComplete);
            timers.Add(timer);
            return timer;
        }

        public void Pause()
        {
            paused = true;
        }

        public void Resume()
        {
            paused = false;
        }

        static void Tick()
        {
            foreach (Timer t in timers.ToArray())
            {
                if (t.paused || (t.elapsed += Time.deltaTime) < t.duration)
                {
                    continue;
                }
                timers.Remove(t);
                try
                {
                    t.onComplete();
                }
                catch (Exception e)
                {
                    EngineHost.LogException(e);
                }
            }
        }
    }
}
