using System;
using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Game.Tests
{
    /// <summary>
    /// The engine's and the game's statics are shared: every test starts from an empty scene, time zero,
    /// no loaded game and its own save folder.
    /// </summary>
    public abstract class GameTest : IDisposable
    {
        protected readonly string DataPath;

        protected GameTest()
        {
            DataPath = Path.Combine(Path.GetTempPath(), "arena-tests-" + Guid.NewGuid().ToString("N"));
            Environment.SetEnvironmentVariable("UNITY_PERSISTENT_DATA_PATH", DataPath);
            Engine.Reset();
            GameData.Unload();
        }

        public virtual void Dispose()
        {
            Engine.Reset();
            GameData.Unload();
            try { Directory.Delete(DataPath, true); } catch (IOException) { }
        }
    }
}
