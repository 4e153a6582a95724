using System;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using System.Threading;
using EngineHost;
using Playground;
using Playground.App;
using Playground.Auth;
using Playground.Extension;
using PlaygroundServer;
using Xunit;

// Test fixture for everything that talks to the backend: the server stand-in runs once in the test
// process on port 443; SdkTest gives each test a fresh scene, fresh server state and fresh SDK state.
public static class SdkServer
{
    private static StandIn s_server;

    public static StandIn Server { get { return s_server; } }

    public static StandIn Fresh()
    {
        Host.PlayerPrefsPath = Path.Combine(Path.GetTempPath(), "sdk-tests-" + Environment.ProcessId, "prefs.json");
        Host.Reset();
        if (s_server == null)
        {
            StandIn server = new StandIn();
            Stopwatch wait = Stopwatch.StartNew();
            while (true)
            {
                try
                {
                    server.Start(443);
                    break;
                }
                catch (IOException) when (wait.Elapsed.TotalSeconds < 60)
                {
                    // Another test run holds the port; wait for it.
                    Thread.Sleep(500);
                }
            }
            s_server = server;
        }
        else
            s_server.Reset();
        Manager.ServerIP = "localhost";
        Manager.GameID = "Football";
        Manager.StageID = "Dev";
        Manager.ClientBuild = "1";
        Manager.BasePath = Path.Combine(Path.GetTempPath(), "sdk-tests-" + Environment.ProcessId, "data");
        if (Directory.Exists(Manager.BasePath))
            Directory.Delete(Manager.BasePath, true);
        Host.StreamingAssetsPath = Path.Combine(Path.GetTempPath(), "sdk-tests-" + Environment.ProcessId, "streaming");
        Assets.Release();
        Inventory.Destroy();
        Area.Release();
        NativeSignIn.GooglePlayPlayerId = null;
        NativeSignIn.GameCenterPlayerId = null;
        ForgetLoginManager();
        return s_server;
    }

    // A restarted app builds its LoginManager again from the stored history.
    public static void ForgetLoginManager()
    {
        typeof(LoginManager).GetField("sInstance", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
    }

    // Runs frames until done holds (real time, since replies come from the network).
    public static void Pump(Func<bool> done, int ms = 10000)
    {
        Stopwatch sw = Stopwatch.StartNew();
        while (!done())
        {
            Assert.True(sw.ElapsedMilliseconds < ms, "timed out waiting for the SDK");
            Host.Step();
            Thread.Sleep(1);
        }
    }

    // Frames for a while, for pushes that should not arrive.
    public static void Settle(int ms = 200)
    {
        Stopwatch sw = Stopwatch.StartNew();
        while (sw.ElapsedMilliseconds < ms)
        {
            Host.Step();
            Thread.Sleep(1);
        }
    }

    public static Error Wait(Action<ReqDel> call)
    {
        Error? result = null;
        call(err => result = err);
        Pump(() => result != null);
        return result.Value;
    }

    public static Error Login(string name = "striker9", string pass = "secret9")
    {
        return Wait(d => Manager.StartPlayground(name, pass, true, d));
    }
}

public abstract class SdkTest : IDisposable
{
    protected readonly StandIn Server;

    protected SdkTest()
    {
        Server = SdkServer.Fresh();
    }

    public void Dispose()
    {
        Host.Reset();
    }
}
