/*
 * Checks the global service locator: services built once and found by type or by full type name,
 * TrySet and TryRemove on registered instances, Dispose replacing the instance, and the
 * main-thread service running queued actions. DisposableService records whether the locator
 * disposed it.
 */
using System;
using System.Linq;
using System.Threading;
using Sticky.Utils;
using Sticky.Utils.Services;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    public class ServiceLocatorTests : EngineTest
    {
        private class DisposableService : IService, IDisposable
        {
            public bool Disposed;

            public void Dispose()
            {
                Disposed = true;
            }
        }

        [Fact]
        public void BuildsAServiceThroughItsFactoryOnceAndItsDependencyOnAGameObject()
        {
            var first = GlobalServiceLocator.Instance.Get<MainThreadService>();

            Assert.Same(first, GlobalServiceLocator.Instance.Get<MainThreadService>());
            // A lookup by the type's full name returns the same instance as the generic one.
            Assert.Same(first, GlobalServiceLocator.Instance.Get(typeof(MainThreadService).FullName));
            var callbacks = GlobalServiceLocator.Instance.Get<UnityCallbackService>();
            // The callback service is a component on a GameObject named after it, so it can be
            // found in the scene.
            Assert.Same(callbacks, GameObject.Find("UnityCallbackService").GetComponent<UnityCallbackService>());
        }

        [Fact]
        public void TrySetRefusesASecondInstanceOfAType()
        {
            Assert.True(GlobalServiceLocator.Instance.TrySet(new DisposableService()));
            // A second instance of a type already registered is refused.
            Assert.False(GlobalServiceLocator.Instance.TrySet(new DisposableService()));
        }

        [Fact]
        public void TryRemoveDisposesUnlessToldNotTo()
        {
            var kept = new DisposableService();
            GlobalServiceLocator.Instance.TrySet(kept);
            // Passing false removes the service without disposing it.
            Assert.True(GlobalServiceLocator.Instance.TryRemove(kept, false));
            Assert.False(kept.Disposed);

            var removed = new DisposableService();
            GlobalServiceLocator.Instance.TrySet(removed);
            Assert.True(GlobalServiceLocator.Instance.TryRemove(removed));
            Assert.True(removed.Disposed);
            // A service already removed can't be removed again.
            Assert.False(GlobalServiceLocator.Instance.TryRemove(removed));
        }

        [Fact]
        public void DisposeStartsAfresh()
        {
            var service = new DisposableService();
            GlobalServiceLocator old = GlobalServiceLocator.Instance;
            old.TrySet(service);

            // Disposing the locator disposes its services and leaves Instance to a new, empty
            // locator.
            old.Dispose();

            Assert.True(service.Disposed);
            Assert.NotSame(old, GlobalServiceLocator.Instance);
            Assert.Empty(GlobalServiceLocator.Instance.CurrentServices);
        }

        [Fact]
        public void AnActionQueuedFromAnotherThreadRunsOnTheNextUpdate()
        {
            var mainThread = GlobalServiceLocator.Instance.Get<MainThreadService>();
            int testThread = Environment.CurrentManagedThreadId;
            int ranOn = 0;

            var other = new Thread(() => mainThread.PerformOnMainThread(() => ranOn = Environment.CurrentManagedThreadId));
            other.Start();
            // Join makes sure the action is queued before the assert, which shows it did not run
            // on the other thread.
            other.Join();
            Assert.Equal(0, ranOn);

            PlayerLoop.RunFrame();
            // The next frame runs the action on the test's thread, the one driving the frame loop.
            Assert.Equal(testThread, ranOn);
        }
    }
}
