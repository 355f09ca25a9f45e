using System;
using System.IO;
using Sticky.Utils.Services;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Game.Tests
{
    /// <summary>
    /// The base of tests that run the game's code: each test starts with no GameObjects, a fresh clock,
    /// a fresh service locator and no saved data (kept in a temporary folder).
    /// </summary>
    public abstract class EngineTest : IDisposable
    {
        static EngineTest()
        {
            string dataPath = Path.Combine(Path.GetTempPath(), "game-tests-" + Environment.ProcessId);
            Directory.CreateDirectory(dataPath);
            Environment.SetEnvironmentVariable("UNITY_PERSISTENT_DATA_PATH", dataPath);
        }

        protected EngineTest()
        {
            StartOnANewDevice();
        }

        /// <summary>A fresh start of the game on a device of its own: no services, no objects, no saved data.</summary>
        protected static void StartOnANewDevice()
        {
            GlobalServiceLocator.Instance.Dispose();
            PlayerLoop.Reset();
            PlayerPrefs.DeleteAll();
            string localData = Path.Combine(Application.persistentDataPath, "LocalData");
            if (Directory.Exists(localData))
            {
                Directory.Delete(localData, true);
            }
        }

        protected static T Get<T>() where T : IService
        {
            return GlobalServiceLocator.Instance.Get<T>();
        }

        public void Dispose()
        {
            GlobalServiceLocator.Instance.Dispose();
            PlayerLoop.Reset();
        }
    }
}
