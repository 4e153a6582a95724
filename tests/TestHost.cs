using System;
using EngineHost;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Base for tests: every test starts from an empty scene with fresh time, input and prefs.
public abstract class SceneTest : IDisposable
{
    protected SceneTest()
    {
        Host.PlayerPrefsPath = System.IO.Path.Combine(System.IO.Path.GetTempPath(), "game-tests-playerprefs.json");
        Host.Reset();
    }

    public void Dispose()
    {
        Host.Reset();
    }
}
