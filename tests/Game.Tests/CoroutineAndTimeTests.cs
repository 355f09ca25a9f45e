/*
 * Checks two engine services fetched from the global locator. Stopping one context's coroutines
 * must leave the coroutines of other contexts running, and time must stay paused while any pause
 * modifier remains. Frames advance only through PlayerLoop.RunFrame, so each count and clock value
 * follows from the number of frames run.
 */
using System.Collections;
using Sticky.Utils;
using Sticky.Utils.Services;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    public class CoroutineAndTimeTests : EngineTest
    {
        /// <summary>
        /// Adds one to the shared counter per step and then yields, so after n steps counter[0] is
        /// n. The one-element array lets the test read what the iterator writes.
        /// </summary>
        private static IEnumerator Count(int[] counter)
        {
            while (true)
            {
                counter[0]++;
                yield return null;
            }
        }

        [Fact]
        public void StopContextStopsOnlyThatContextsCoroutines()
        {
            var coroutines = GlobalServiceLocator.Instance.Get<CoroutineService>();
            object stopped = new object(), kept = new object();
            int[] a = { 0 }, b = { 0 }, c = { 0 };
            coroutines.StartCoroutine(Count(a), stopped, "a");
            coroutines.StartCoroutine(Count(b), stopped);
            coroutines.StartCoroutine(Count(c), kept);

            coroutines.StopContext(stopped);
            PlayerLoop.RunFrame();
            PlayerLoop.RunFrame();

            // Expects 1, 1, 3. Each coroutine ran its first step when it was started, so a and b
            // stop at 1, while c adds one step on each of the two frames.
            Assert.Equal(new[] { 1, 1, 3 }, new[] { a[0], b[0], c[0] });
        }

        [Fact]
        public void TimeStaysPausedUntilTheLastPauseModifierIsRemoved()
        {
            var timeManager = GlobalServiceLocator.Instance.Get<TimeManagerService>();
            object login = new object(), popup = new object();

            timeManager.AddPauseTimeModifier(login);
            timeManager.AddPauseTimeModifier(popup);
            timeManager.RemoveTimeModifier(login);
            PlayerLoop.RunFrame();
            // One pause modifier is still present after login is removed, so the frame leaves the
            // clock at zero.
            Assert.Equal(0f, Time.time);

            timeManager.RemoveTimeModifier(popup);
            PlayerLoop.RunFrame();
            // With no modifier left, one frame advances the clock by exactly FrameTime, compared
            // to five decimal places.
            Assert.Equal(PlayerLoop.FrameTime, Time.time, 5);
        }
    }
}
