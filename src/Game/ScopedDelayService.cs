/*
 * Add(t) replaces the deadline with unscaled time now plus t. IsCompleted is true while running,
 * once that time is reached.
 */
using UnityEngine;
using Sticky.Utils.Flow;

namespace Game
{
    public class ScopedDelayService : BasicScopedService
    {
        private float validTime;
        public bool IsCompleted { get { return IsRunning && Time.unscaledTime >= validTime; } }

        public ScopedDelayService()
        {
        }

        public void Add(float time)
        {
            validTime = Time.unscaledTime + time;
        }
    }
}
