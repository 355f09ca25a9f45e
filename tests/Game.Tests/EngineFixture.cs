using System;
using Sticky.Utils.Services;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Game.Tests
{
    /// <summary>
    /// The base of tests that run the game's code: each test starts with no GameObjects, a fresh clock
    /// and a fresh service locator.
    /// </summary>
    public abstract class EngineTest : IDisposable
    {
        protected EngineTest()
        {
            GlobalServiceLocator.Instance.Dispose();
            PlayerLoop.Reset();
        }

        public void Dispose()
        {
            GlobalServiceLocator.Instance.Dispose();
            PlayerLoop.Reset();
        }
    }
}
