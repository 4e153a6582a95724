using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using EngineHost;
using MsgPack;
using Playground;
using Playground.App;
using Playground.Auth;
using Playground.Extension;
using Playground.Extension.LoginBonus;
using Xunit;
using Acc = Playground.App.Account;

public class SdkTests : SdkTest
{
    // Job 1: Playground account

    [Fact]
    public void StartPlaygroundCreatesTheAccountAndLogsThePlayerIn()
    {
        // Wait keeps stepping frames until the login callback delivers its error, so
        // Manager.Instance.Account and LocalPlayer are already filled in on the next lines.
        Error err = SdkServer.Login("striker9", "secret9");

        Assert.Equal(Error.NONE, err);
        // The cast throws if the login produced any account type other than Playground, which
        // makes it part of the check.
        Acc.Playground acc = (Acc.Playground)Manager.Instance.Account;
        Assert.Equal("striker9", acc.Name);
        Assert.True(Manager.LocalPlayer.Key > 0);
        Assert.Equal(25, Manager.LocalPlayer.Meta);
        Assert.True(Manager.IsOnline);
        // A name with a double quote and a password with a backslash are first created and then
        // logged in again without Create. Both requests must carry these characters to the server
        // and back unchanged.
        Assert.Equal(Error.NONE, SdkServer.Wait(new Acc.Playground("say \"hi\"", "back\\slash") { Create = true }.Start));
        Assert.Equal(Error.NONE, SdkServer.Wait(new Acc.Playground("say \"hi\"", "back\\slash").Start));
    }

    [Fact]
    public void PlaygroundStartWithoutCredentialsIsInvalidState()
    {
        Error? err = null;
        // No frame is pumped after Start, so the INVALID_STATE result has to be delivered
        // synchronously inside Start when no name or password is set.
        new Acc.Playground().Start(e => err = e);

        Assert.Equal(Error.INVALID_STATE, err);
    }

    [Fact]
    public void AFailedReplyIsRefused()
    {
        // Create is false and the name is unknown to the server, so the login fails. The later
        // asserts check that the failure leaves no cached account, no online state and no local
        // player.
        Error err = SdkServer.Wait(d => Manager.StartPlayground("nobody12", "secret12", false, d));

        Assert.Equal(Error.INVALID_AUTH_DATA, err);
        Assert.False(Manager.HasCachedAccount());
        Assert.False(Manager.IsOnline);
        Assert.Null(Manager.LocalPlayer);
    }

    [Fact]
    public void GenCodeHandsBackACodeThatLinkTokenRedeems()
    {
        SdkServer.Login("keeper11", "gloves11");
        long owner = Manager.LocalPlayer.Key;
        string code = null;
        Error? codeErr = null;
        ((Acc.Playground)Manager.Instance.Account).genCode((c, e) => { code = c; codeErr = e; });
        // Pumping until the code arrives makes sure the code exists before the second account
        // tries to redeem it.
        SdkServer.Pump(() => codeErr != null);
        Acc.Playground other = new Acc.Playground("winger22", "boots22") { Create = true };
        Assert.Equal(Error.NONE, SdkServer.Wait(other.Start));

        // The code belongs to keeper11 and is redeemed from winger22's session. The login that
        // follows must then resolve winger22 to keeper11's player key, which is saved in owner.
        Error linked = SdkServer.Wait(d => other.linkToken(code, d));
        SdkServer.Login("winger22", "boots22");

        Assert.Equal(Error.NONE, codeErr);
        Assert.False(string.IsNullOrEmpty(code));
        Assert.Equal(Error.NONE, linked);
        Assert.Equal(owner, Manager.LocalPlayer.Key);
    }

    [Fact]
    public void LinkTokenWithAnUnknownCodeIsRefused()
    {
        Acc.Playground acc = new Acc.Playground("winger22", "boots22") { Create = true };
        SdkServer.Wait(acc.Start);

        // The account is created first, so the only failing part is the redeem step. An unknown
        // code comes back as PLAYER_LOGIN_FAILED rather than as an auth-data error.
        Assert.Equal(Error.PLAYER_LOGIN_FAILED, SdkServer.Wait(d => acc.linkToken("nocode", d)));
    }

    // Job 2: local credentials

    [Fact]
    public void LocalCredentialsSurviveSaveAndLoadUntilDeleted()
    {
        // Saving and loading go through player prefs only: a fresh Playground built with no
        // arguments reads back the name and password that SaveLocalData wrote.
        new Acc.Playground("keeper11", "gloves11").SaveLocalData();
        Acc.Playground loaded = new Acc.Playground();
        bool cached = Manager.HasCachedAccount();
        // The raw prefs value is read straight from storage so the test can check that it is not
        // simply the plain name.
        string stored = UnityEngine.PlayerPrefs.GetString("playground_M3");

        // cached and stored are captured before the delete, so the asserts can compare the state
        // before and after DeleteLocalData.
        loaded.DeleteLocalData();

        Assert.True(cached);
        Assert.NotEqual("keeper11", stored);
        Assert.Equal("keeper11", loaded.Name);
        Assert.Equal("gloves11", loaded.Pass);
        Assert.False(Manager.HasCachedAccount());
        Assert.Null(new Acc.Playground().Name);
    }

    [Fact]
    public void KeyChainDataAndLinkInfoFollowTheirFormats()
    {
        // Only the first string is valid. Changing the leading type digit, dropping the password
        // part, or passing null each makes validation fail.
        Assert.True(Acc.Playground.ValidateKeyChainData("0::::alice;;;;pw"));
        Assert.False(Acc.Playground.ValidateKeyChainData("1::::alice;;;;pw"));
        Assert.False(Acc.Playground.ValidateKeyChainData("0::::alice"));
        Assert.False(Acc.Playground.ValidateKeyChainData(null));
        // GetLinkInfo writes compact JSON with type, name and pass in that order, and the
        // comparison is on the exact string.
        Assert.Equal("{\"type\":0,\"name\":\"alice\",\"pass\":\"pw\"}", new Acc.Playground("alice", "pw").GetLinkInfo());
    }

    // Job 3: login flow

    private class Handler : ILoginHandler
    {
        /// <summary>
        /// Every callback writes one summary string to Result. Launch stops pumping at the first
        /// callback, so later callbacks are never observed.
        /// </summary>
        public string Result;
        public LoginRecord Cached, History;
        public void OnLoginSuccess() { Result = "success"; }
        public void OnLoginSelectAccount(LoginRecord cached, LoginRecord history) { Result = "select"; Cached = cached; History = history; }
        public void OnLoginAuthFailed(LoginState state, AccountType type, Error err) { Result = "auth " + state + " " + err; }
        public void OnLoginNetworkError(LoginState state, Error err) { Result = "network " + state + " " + err; }
        /// <summary>
        /// The error is written as its integer value, so expected strings for server errors are
        /// built with (int)Error.
        /// </summary>
        public void OnLoginServerError(LoginState state, Error err) { Result = "server " + state + " " + (int)err; }
        public void OnLoginServerDown(LoginState state, string msg, Error err) { Result = "down " + msg; }
        public void OnLoginClientOutOfDate(LoginState state, Error err) { Result = "outofdate"; }
        public void OnLoginManualInvalidCredentials(Error err) { Result = "invalid"; }
        public void OnLoginManualAccountTaken(Error err) { Result = "taken"; }
        public void OnLoginManualBadCredentials(Error err) { Result = "bad"; }
    }

    /// <summary>
    /// Hands the handler to the given launch call and steps frames until a callback has set Result.
    /// Pump fails the test with an assertion after its default ten seconds.
    /// </summary>
    private static Handler Launch(Action<Handler> launch)
    {
        Handler h = new Handler();
        launch(h);
        SdkServer.Pump(() => h.Result != null);
        return h;
    }

    // The app stops (the SDK object goes away) and starts again with what the device stored.
    private static void Restart()
    {
        // Object.Destroy takes effect at the end of a frame, so one Host.Step runs before the
        // login manager is forgotten. That way the SDK object is really gone when the test
        // launches again.
        UnityEngine.Object.Destroy(Manager.Instance.gameObject);
        Host.Step();
        Host.PlayerPrefsPath = Host.PlayerPrefsPath;
        // Clearing the static LoginManager instance makes the next Launch build a new manager from
        // whatever history and cache are stored.
        SdkServer.ForgetLoginManager();
    }

    private static LoginRecordSDE LastSDE()
    {
        // The cast throws if the newest history record is not an SDE record. Tests that call this
        // expect the last login to have gone through a Playground account.
        return (LoginRecordSDE)LoginManager.Instance.History.Last;
    }

    [Fact]
    public void NewInstallSignsInWithTheNativeGooglePlayPlayer()
    {
        // With a native Google Play player id set and no history or cache, a new install is
        // expected to sign in through Google Play instead of making a guest.
        NativeSignIn.GooglePlayPlayerId = "gp-77";

        Handler h = Launch(x => LoginManager.Launch(x));

        Assert.Equal("success", h.Result);
        Assert.Equal(LoginState.NEW, LoginManager.Instance.Action.State);
        Assert.Equal("gp-77", ((LoginRecordGooglePlay)LoginManager.Instance.History.Last).ID);
        Assert.IsType<Acc.GooglePlay>(Manager.Instance.Account);
        Assert.True(Manager.IsOnline);
    }

    [Fact]
    public void NewInstallWithoutANativePlayerMakesAGuestAccount()
    {
        Handler h = Launch(x => LoginManager.Launch(x));

        Assert.Equal("success", h.Result);
        Assert.True(LastSDE().IsGuest());
        // The guest record stored in history must carry the same player key that the login
        // produced.
        Assert.Equal(Manager.LocalPlayer.Key, LastSDE().Key);
    }

    [Fact]
    public void CachedAccountWithoutHistoryLogsInAgain()
    {
        SdkServer.Login("keeper11", "gloves11");
        long key = Manager.LocalPlayer.Key;
        // The login through SdkServer.Login stores a cached account but goes around LoginManager,
        // so after the restart there is a cache without history, which is the
        // NO_HISTORY_WITH_CACHE case.
        Restart();

        Handler h = Launch(x => LoginManager.Launch(x, false));

        Assert.Equal("success", h.Result);
        Assert.Equal(LoginState.NO_HISTORY_WITH_CACHE, LoginManager.Instance.Action.State);
        Assert.Equal(key, Manager.LocalPlayer.Key);
    }

    [Fact]
    public void HistoryThatMatchesTheCacheSurvivesARestartAndLogsIn()
    {
        // Logging in through LoginManager writes both a history record and the cache for the same
        // account, so after the restart they match.
        Launch(x => LoginManager.Launch(x, "keeper11", "gloves11"));
        long key = Manager.LocalPlayer.Key;
        Restart();

        Handler h = Launch(x => LoginManager.Launch(x));

        Assert.Equal("success", h.Result);
        Assert.Equal(LoginState.HISTORY_WITH_CACHE_MATCH, LoginManager.Instance.Action.State);
        // A matching relaunch must not add a second record. Exactly one entry in the history log
        // proves that the re-login reused it.
        Assert.Single(LoginManager.Instance.History.Log);
        Assert.Equal("keeper11", LastSDE().Name);
        Assert.Equal(key, LastSDE().Key);
    }

    [Fact]
    public void HistoryWithoutCacheLogsInWithTheLastRecord()
    {
        Launch(x => LoginManager.Launch(x, "keeper11", "gloves11"));
        // Removing this prefs key after the first launch leaves the history in place, which is
        // what moves the next launch into HISTORY_WITH_NO_CACHE.
        UnityEngine.PlayerPrefs.DeleteKey("playground_1");
        Restart();

        Handler h = Launch(x => LoginManager.Launch(x));

        Assert.Equal("success", h.Result);
        Assert.Equal(LoginState.HISTORY_WITH_NO_CACHE, LoginManager.Instance.Action.State);
    }

    [Fact]
    public void HistoryAndCacheThatDifferAskWhichAccountToUse()
    {
        Launch(x => LoginManager.Launch(x, "keeper11", "gloves11"));
        // Saving a different account overwrites the cache, so the cache now names libero33 while
        // the history still names keeper11. The launch then asks which one to use instead of
        // logging in.
        new Acc.Playground("libero33", "sweeper33").SaveLocalData();
        Restart();

        Handler h = Launch(x => LoginManager.Launch(x));

        Assert.Equal("select", h.Result);
        // OnLoginSelectAccount passes the cached record first and the history record second, and
        // the handler stores them in that order.
        Assert.Equal("libero33", ((LoginRecordSDE)h.Cached).Name);
        Assert.Equal("keeper11", ((LoginRecordSDE)h.History).Name);
    }

    [Fact]
    public void RecordLoginUsesTheChosenRecord()
    {
        // Passing a record skips the history and cache checks: the login uses libero33 directly,
        // and that record becomes the newest history entry.
        Handler h = Launch(x => LoginManager.Launch(x, new LoginRecordSDE("libero33", "sweeper33")));

        Assert.Equal("success", h.Result);
        Assert.Equal(LoginState.RECORD_LOGIN, LoginManager.Instance.Action.State);
        Assert.Equal("libero33", LastSDE().Name);
    }

    /// <summary>
    /// The first two rows end in OnLoginAuthFailed with INVALID_AUTH_FORMAT during MANUAL_LOGIN.
    /// The last two rely on keeper11 already existing from the login in the test body: a wrong
    /// password with create gives the taken callback, and without create it gives the
    /// invalid-credentials callback.
    /// </summary>
    [Theory]
    [InlineData("abc", "abc", true, "auth MANUAL_LOGIN INVALID_AUTH_FORMAT")]
    [InlineData("keeper11", "keeper11", true, "auth MANUAL_LOGIN INVALID_AUTH_FORMAT")]
    [InlineData("keeper11", "wrongpass", true, "taken")]
    [InlineData("keeper11", "wrongpass", false, "invalid")]
    public void ManualLoginRefusesBadOrTakenCredentials(string name, string pass, bool create, string expected)
    {
        SdkServer.Login("keeper11", "gloves11");

        Handler h = Launch(x => LoginManager.Launch(x, name, pass, create));

        Assert.Equal(expected, h.Result);
    }

    [Fact]
    public void AnOfflineServerIsReportedAsAConnectionFailure()
    {
        // A host under .invalid never resolves, so the connection fails without any real network
        // traffic.
        Manager.ServerIP = "offline.invalid";

        Handler h = Launch(x => LoginManager.Launch(x, false));

        // The state is NEW because Fresh cleared every cache and all history before the launch.
        Assert.Equal("server NEW " + (int)Error.NET_CONN_FAILED, h.Result);
        Assert.False(Manager.IsOnline);
    }

    // Job 4: areas

    private class AreaListener : IAreaDelegate, IAreaEntityDelegate
    {
        /// <summary>
        /// Each event is recorded as one string so tests can compare the exact order, or look for
        /// single entries with Contains.
        /// </summary>
        public List<string> Events = new List<string>();
        public void OnAreaDispatch(Area area, string type, object data) { Events.Add("dispatch " + type + " " + data); }
        public void OnAreaUpdated(Area area) { Events.Add("updated"); }
        public void OnAreaDestroyed(Area area) { Events.Add("destroyed"); }
        public void OnAreaEntityEnter(Area area, int layer, object loc, AreaEntityType type, long key, object data) { Events.Add("enter " + layer + " " + key + " " + type + " " + At(loc) + " " + data); }
        public void OnAreaEntityExit(Area area, int layer, object loc, AreaEntityType type, long key) { Events.Add("exit " + layer + " " + key); }
        public void OnAreaEntityMove(Area area, int layer, object dstLoc, object srcLoc, AreaEntityType type, long key) { Events.Add("move " + layer + " " + key + " " + At(srcLoc) + ">" + At(dstLoc)); }
        public void OnAreaEntityUpdated(Area area, int layer, object loc, AreaEntityType type, long key, object data) { Events.Add("update " + layer + " " + key + " " + data); }
        /// <summary>
        /// Any location that is not a Point2i, null included, prints as "-". For example, a move
        /// whose source has no Point2i shows as "-&gt;9,9".
        /// </summary>
        private static string At(object loc) { Point2i p = loc as Point2i; return p == null ? "-" : p.X + "," + p.Y; }
    }

    private static Area Register(string name, AreaListener listener)
    {
        Area area = null;
        Error? err = null;
        // The listener is attached inside the register callback, before control returns to the
        // pump, so the enter events for entities already in the area reach it.
        Area.RegisterListener(name, new Point2i(0, 0), (a, e) =>
        {
            area = a;
            err = e;
            if (a != null)
            {
                a.AddT1(listener);
                a.AddT2(listener);
            }
        });
        SdkServer.Pump(() => err != null);
        // Registration finishes before every entity push has arrived, so about a hundred
        // milliseconds of extra frames let those events land before the caller checks them.
        SdkServer.Settle(100);
        Assert.Equal(Error.NONE, err);
        return area;
    }

    private static void Expect(AreaListener l, string ev)
    {
        SdkServer.Pump(() => l.Events.Contains(ev));
    }

    [Fact]
    public void RegisterListenerHandsTheAreaAndItsEntitiesToTheListener()
    {
        SdkServer.Login();
        AreaListener l = new AreaListener();

        Area area = Register("lobby", l);

        Assert.Same(area, Area.Instance("lobby"));
        Assert.Equal(2, area.Layers);
        Assert.Equal("Welcome", area.Property<string>("motd", null));
        // Property follows the path through nested maps. "stats" then "players" reaches a value,
        // while going one step deeper past that value gives null for both an array path and a list
        // path.
        Assert.Equal(3, Convert.ToInt32(area.Property("stats", new[] { "players" })));
        Assert.Null(area.Property("stats", new[] { "players", "x" }));
        Assert.Null(area.Property("stats", new List<string> { "players", "x" }));
        // The exact list proves that registration sends only the two existing entities, one per
        // layer, and no updated event.
        Assert.Equal(new[] { "enter 0 9001 AGENT 3,4 {\"name\":\"Scout\"}", "enter 1 9002 ELEMENT 0,1 {\"name\":\"Trophy\"}" }, l.Events);
    }

    [Fact]
    public void AreaRequestsAndServerPushesReachTheListener()
    {
        SdkServer.Login();
        long me = Manager.LocalPlayer.Key;
        AreaListener l = new AreaListener();
        Area area = Register("lobby", l);
        // Clearing the events after registration means that everything asserted later comes from
        // the calls and pushes in this test.
        l.Events.Clear();
        MessagePackObjectDictionary reply = null;
        MessagePackObjectDictionary args = new MessagePackObjectDictionary();
        args.Add("key", "motd");
        args.Add("value", "Kick off");
        List<string> names = null;

        // Sync is expected to replay the area. Events starts with one updated event followed by
        // the same two enter events, as checked at the end.
        Assert.Equal(Error.NONE, SdkServer.Wait(d => area.Sync(new Point2i(0, 0), d)));
        area.ScriptRequest<MessagePackObjectDictionary, MessagePackObjectDictionary>("setProp", args, (a, type, data, err) => reply = data);
        SdkServer.Pump(() => reply != null);
        area.ScriptMessage("cheer", args);
        // The first move puts the player into layer 0 at 5,6 as an enter event. The second move
        // then shows up as a move from 5,6 to 7,8.
        area.MoveListener(new Point2i(5, 6));
        area.MoveListener(new Point2i(7, 8));
        Expect(l, "move 0 " + me + " 5,6>7,8");
        // The first set gives 9003 a location and no data, so its enter event ends in an empty
        // data field. The second set carries only data, which shows up as an update with the value
        // 7.
        Server.SetAreaEntity("lobby", 1, new AreaEntity() { Type = AreaEntityType.ELEMENT, Key = 9003, Loc = new Point2i(2, 2).Serialize() });
        Server.SetAreaEntity("lobby", 1, new AreaEntity() { Type = AreaEntityType.ELEMENT, Key = 9003, Data = PlaygroundServer.StandIn.Pack(7L) });
        // The move is reported with source "-", which shows that the move event did not carry a
        // Point2i source location.
        Server.MoveAreaEntity("lobby", 1, 9003, new Point2i(9, 9));
        Server.RemoveAreaEntity("lobby", 1, 9003);
        Server.SetAreaProps("lobby", new Dictionary<string, object>() { { "motd", "Half time" } });
        Expect(l, "updated");
        Area.RequestList((list, e) => names = list);
        SdkServer.Pump(() => names != null);
        // Unregistering ends with a destroyed event and removes the area from the registry, as the
        // final two asserts check.
        Assert.Equal(Error.NONE, SdkServer.Wait(area.UnregisterListener));

        Assert.Equal(new[] { "updated", "enter 0 9001 AGENT 3,4 {\"name\":\"Scout\"}", "enter 1 9002 ELEMENT 0,1 {\"name\":\"Trophy\"}" }, l.Events.Take(3));
        Assert.True(reply["success"].AsBoolean());
        Assert.Contains("dispatch cheer {\"key\":\"motd\",\"value\":\"Kick off\"}", l.Events);
        Assert.Contains("enter 0 " + me + " PLAYER 5,6 ", l.Events);
        Assert.Contains("enter 1 9003 ELEMENT 2,2 ", l.Events);
        Assert.Contains("update 1 9003 7", l.Events);
        Assert.Contains("move 1 9003 ->9,9", l.Events);
        Assert.Contains("exit 1 9003", l.Events);
        Assert.Equal("Half time", area.Property<string>("motd", null));
        Assert.Equal(new[] { "lobby", "stadium" }, names);
        Assert.Equal("destroyed", l.Events.Last());
        Assert.Null(Area.Instance("lobby"));
    }

    [Fact]
    public void AServerDestroyedAreaLeavesTheRegistry()
    {
        SdkServer.Login();
        AreaListener l = new AreaListener();
        Register("stadium", l);

        // A destroy pushed by the server must also reach the listener and empty the registry,
        // without the client asking to unregister.
        Server.DestroyArea("stadium");
        Expect(l, "destroyed");

        Assert.Null(Area.Instance("stadium"));
    }

    [Fact]
    public void QueryAnswersOnlyWhenOnlineAndRegistersNothing()
    {
        Error? offline = null;
        // The query runs before any login. Its error may arrive on a later frame, since the Login
        // below also steps frames before the assert reads offline.
        Area.Query("lobby", (a, e) => offline = e);
        SdkServer.Login();
        Area queried = null;

        Area.Query("lobby", (a, e) => queried = a);
        SdkServer.Pump(() => queried != null);

        Assert.Equal(Error.GAME_SERVER_UNAVAILABLE, offline);
        Assert.Equal("lobby", queried.Name);
        // Query returns an area object but never registers it, so Instance still finds nothing
        // afterwards.
        Assert.Null(Area.Instance("lobby"));
        AreaListener l = new AreaListener();
        Area registered = Register("lobby", l);
        queried = null;
        // Querying an area that is already registered must leave the registered object in the
        // registry, and that object must keep getting server pushes.
        Area.Query("lobby", (a, e) => queried = a);
        SdkServer.Pump(() => queried != null);
        Server.SetAreaProps("lobby", new Dictionary<string, object>() { { "motd", "Half time" } });
        Expect(l, "updated");
        Assert.Same(registered, Area.Instance("lobby"));
    }

    [Fact]
    public void UnknownAreasAndScriptsAreRejected()
    {
        SdkServer.Login();
        Error? register = null;
        Error? script = null;

        Area.RegisterListener("moon", new Point2i(0, 0), (a, e) => register = e);
        Area.ScriptRequest<MessagePackObjectDictionary>("lobby", "explode", (a, t, d, e) => script = e);
        // Both requests are in flight at once and the pump waits for both, so neither error
        // depends on the other call finishing first.
        SdkServer.Pump(() => register != null && script != null);

        Assert.Equal(Error.INVALID_AREA, register);
        Assert.Equal(Error.AREA_SCRIPT_REJECTED, script);
    }

    // Job 5: assets

    private static string AssetPath(string pkg, string file)
    {
        return Path.Combine(Assets.BasePath(), pkg, file);
    }

    private static string Text(byte[] data)
    {
        return System.Text.Encoding.UTF8.GetString(data);
    }

    [Fact]
    public void InitAndLoadDownloadThePackageAndHandOutItsAssets()
    {
        Error init = SdkServer.Wait(Assets.Init);
        Error load = SdkServer.Wait(d => Assets.Load("inventory", d));
        byte[] bytes = null;
        string streamed = null;

        // The explicit lambda parameter types pick the byte-array and Stream overloads of Load.
        // Both read the same file from the loaded package.
        Assets.Load("inventory", "readme.txt", (byte[] data, Error e) => bytes = data);
        Assets.Load("inventory", "readme.txt", (Stream stream, Error e) => streamed = new StreamReader(stream).ReadToEnd());
        SdkServer.Pump(() => bytes != null && streamed != null);

        Assert.Equal(Error.NONE, init);
        Assert.Equal(Error.NONE, load);
        Assert.True(Assets.isInited);
        Assert.True(File.Exists(AssetPath("inventory", "items")));
        Assert.Equal("Kick off!\n", Text(bytes));
        Assert.Equal("Kick off!\n", streamed);
    }

    [Fact]
    public void LoadFetchesABadFileAgainAndRemovesFilesNoLongerListed()
    {
        SdkServer.Wait(Assets.Init);
        SdkServer.Wait(d => Assets.Load("inventory", d));
        byte[] good = File.ReadAllBytes(AssetPath("inventory", "readme.txt"));
        // Three kinds of damage are set up before reloading: a corrupted file that is listed in
        // the package, a file that is not listed, and a corrupted copy of the cached manifest
        // stored under the hash of the server's manifest.
        File.WriteAllBytes(AssetPath("inventory", "readme.txt"), new byte[] { 1, 2, 3 });
        File.WriteAllText(AssetPath("inventory", "old.bin"), "stale");
        // The manifest file name comes from the hash of the server's manifest content, so it
        // matches the name the client looks for when it reads that manifest.
        File.WriteAllBytes(Path.Combine(Assets.BasePath(), PlaygroundServer.Content.Hash(Server.Content.Get(1, "manifest.thrift")) + ".manifest"), new byte[] { 1, 2, 3 });

        Error load = SdkServer.Wait(d => Assets.Load("inventory", d));

        Assert.Equal(Error.NONE, load);
        Assert.Equal(good, File.ReadAllBytes(AssetPath("inventory", "readme.txt")));
        Assert.False(File.Exists(AssetPath("inventory", "old.bin")));
    }

    [Fact]
    public void AssetBundlesComeFromThePlatformPackage()
    {
        SdkServer.Wait(Assets.Init);
        UnityEngine.AssetBundle bundle = null;
        Error? err = null;

        Assets.LoadAssetBundle("ui", (b, e) => { bundle = b; err = e; });
        SdkServer.Pump(() => err != null);

        Assert.Equal(Error.NONE, err);
        Assert.NotNull(bundle);
        Assert.Equal("UnityFS\0stadium-ui-bundle", Text(Assets.LoadBytesRaw("ui", "ui", true)));
    }

    [Fact]
    public void CopyStreamingAssetSeedsStorageFromTheBundledContent()
    {
        SdkServer.Wait(Assets.Init);
        SdkServer.Wait(d => Assets.Load("inventory", d));
        SdkServer.Wait(d => Assets.Load("standalone_ui", d));
        string bundled = Path.Combine(Host.StreamingAssetsPath, "playground_assets");
        // Directory.Move fails when the target already exists, and it needs the parent folder to
        // exist, which is why the folder is deleted first and the streaming path is created next.
        if (Directory.Exists(bundled))
            Directory.Delete(bundled, true);
        Directory.CreateDirectory(Host.StreamingAssetsPath);
        Directory.Move(Assets.BasePath(), bundled);
        // manifests.csv lists the manifest files to copy, and Release makes Assets forget the
        // moved storage so the copy starts from nothing.
        File.WriteAllText(Path.Combine(bundled, "manifests.csv"), "master.manifest,inventory.manifest,standalone_ui.manifest");
        Assets.Release();

        Error err = SdkServer.Wait(Assets.CopyStreamingAsset);

        Assert.Equal(Error.NONE, err);
        // The copied file must match the bundled one byte for byte, and the second package must
        // also be restored.
        Assert.Equal(File.ReadAllBytes(Path.Combine(bundled, "inventory", "items")), File.ReadAllBytes(AssetPath("inventory", "items")));
        Assert.True(File.Exists(AssetPath("standalone_ui", "ui")));
    }

    [Fact]
    public void ManualCleanReleaseAndWipeDropLocalContent()
    {
        SdkServer.Wait(Assets.Init);
        SdkServer.Wait(d => Assets.Load("inventory", d));
        SdkServer.Wait(d => Assets.Load("standalone_ui", d));
        // Removing standalone_ui's manifest and adding an empty unknown package folder gives
        // ManualClean something to remove, while inventory keeps its manifest.
        File.Delete(Path.Combine(Assets.BasePath(), "standalone_ui.manifest"));
        Directory.CreateDirectory(Path.Combine(Assets.BasePath(), "retired_pkg"));
        Error? released = null;

        Assets.ManualClean();
        bool kept = File.Exists(AssetPath("inventory", "items"));
        bool cleaned = !Directory.Exists(Path.Combine(Assets.BasePath(), "retired_pkg"));
        Assets.Release();
        // After Release, loading an asset fails with NET_INVALID_ASSET. Wipe then empties the base
        // folder entirely.
        Assets.Load("inventory", "items", (byte[] data, Error e) => released = e);
        Assets.Wipe();

        Assert.True(kept);
        Assert.True(cleaned);
        Assert.False(Assets.isInited);
        Assert.Equal(Error.NET_INVALID_ASSET, released);
        Assert.Empty(Directory.GetFileSystemEntries(Assets.BasePath()));
    }

    [Fact]
    public void UnknownGamesAndPackagesAreRefused()
    {
        // An unknown game id fails Init with GAME_SERVER_UNAVAILABLE, and a Load without a
        // successful Init fails with the same error.
        Manager.GameID = "chess";
        Error unknownGame = SdkServer.Wait(Assets.Init);
        Error loadWithoutInit = SdkServer.Wait(d => Assets.Load("inventory", d));
        Manager.GameID = "football";
        SdkServer.Wait(Assets.Init);
        Error? notLoaded = null, noRetry = null;

        Error unknownPackage = SdkServer.Wait(d => Assets.Load("hats", d));
        // This overload takes no callback. Its result is not checked; the later Stream load of
        // inventory reports NET_INVALID_PACKAGE.
        Assets.Load("hats");
        Assets.Load("inventory", "readme.txt", (Stream stream, Error e) => notLoaded = e);
        // This overload of LoadAssetBundle is expected to fail with NET_DOWNLOAD_FAILED under
        // these arguments.
        Assets.LoadAssetBundle("ui", "ui", true, 0, (b, e) => noRetry = e);
        SdkServer.Pump(() => notLoaded != null && noRetry != null);

        Assert.Equal(Error.GAME_SERVER_UNAVAILABLE, unknownGame);
        Assert.Equal(Error.GAME_SERVER_UNAVAILABLE, loadWithoutInit);
        Assert.Equal(Error.NET_INVALID_PACKAGE, unknownPackage);
        Assert.Equal(Error.NET_INVALID_PACKAGE, notLoaded);
        Assert.Equal(Error.NET_DOWNLOAD_FAILED, noRetry);
    }

    // Job 6: inventory

    private Error InitInventory()
    {
        // Wraps the SDK's delegate in a ReqDel so that SdkServer.Wait can drive Inventory.Init
        // like any other request.
        return SdkServer.Wait(d => Inventory.Init(e => d(e)));
    }

    [Fact]
    public void InventoryCountsRechargeUpToTheirCaps()
    {
        SdkServer.Login();
        long lastUpdate = Server.NowMs - 250000;
        Server.SetPlayerProps(Manager.LocalPlayer.Key, new Dictionary<string, object>() { { "inv_energy", 2L }, { "inv_energy_lu", lastUpdate } });
        // Pumping until the pushed timestamp shows on the local player makes Init read the new
        // values instead of the ones from login.
        SdkServer.Pump(() => Manager.LocalPlayer.Property("inv_energy_lu", 0L) == lastUpdate);

        Assert.Equal(Error.NONE, InitInventory());

        Assert.Equal(100, Inventory.GetCount("coins"));
        Assert.Equal(5, Inventory.GetCount("energy"));
        Assert.Equal(25, Inventory.GetCount("premium_currency"));
        Assert.Equal(10, Inventory.GetMaxCapacity("energy"));
        // Energy has recharged from 2 to 5. The range also allows for real time passing between
        // setting the timestamp and reading the next recharge.
        Assert.InRange(Inventory.GetNextRecharge("energy"), 48000, 50001);
    }

    [Fact]
    public void InventoryTuningReloadsWhenThePackageIsUpdated()
    {
        SdkServer.Login();
        InitInventory();
        // The new tuning lists only energy, with a cap of 20 and a rechargeMax of 8. Pumping until
        // rechargeMax reads 8 shows that the reload has been applied.
        Dictionary<object, object> energy = new Dictionary<object, object>() { { "rechargeRate", 30000 }, { "min", 0 }, { "max", 20 }, { "rechargeMax", 8 } };

        Server.UpdatePackage("inventory", "items", PlaygroundServer.StandIn.Pack(new Dictionary<object, object>() { { "energy", energy } }));
        SdkServer.Pump(() => Inventory.GetRechargeMax("energy") == 8);

        Assert.Equal(20, Inventory.GetMaxCapacity("energy"));
        // Coins is missing from the new tuning, so after the reload it no longer recharges.
        Assert.False(Inventory.Recharges("coins"));
    }

    [Fact]
    public void InventoryWithoutAConnectionAnswersTheDefault()
    {
        // Without a login there is no player data, so GetCount returns the default it was given.
        InitInventory();

        Assert.Equal(7, Inventory.GetCount("coins", 7));
    }

    [Fact]
    public void InventoryInitHearsAFailedPackageLoad()
    {
        // sPackageName is static and shared by every test, so the finally block restores it even
        // when the assert fails.
        Inventory.sPackageName = "missing";
        try
        {
            Assert.Equal(Error.NET_INVALID_PACKAGE, InitInventory());
        }
        finally
        {
            Inventory.sPackageName = "inventory";
        }
    }

    [Fact]
    public void RewardListToStringCollapsesRepeatedIds()
    {
        List<MessagePackObject> rewards = new List<MessagePackObject>();
        // Two coin entries and one gem entry are built so that the collapsed form has a repeated
        // id to merge.
        foreach (var r in new[] { ("coins", 5), ("gems", 1), ("coins", 10) })
        {
            MessagePackObjectDictionary item = new MessagePackObjectDictionary();
            item.Add("id", r.Item1);
            item.Add("count", r.Item2);
            rewards.Add(new MessagePackObject(item));
        }

        // With collapsing, the coin counts are added, 5 + 10 = 15, and each id stays at its first
        // position with the count before the name. Without collapsing, each entry stays as "id
        // count" in its original order. An empty list gives an empty string.
        Assert.Equal("15 coins\n1 gems", Inventory.RewardListToString(new MessagePackObject(rewards)));
        Assert.Equal("coins 5\ngems 1\ncoins 10", Inventory.RewardListToString(rewards, false));
        Assert.Equal(string.Empty, Inventory.RewardListToString(new List<MessagePackObject>()));
    }

    // Job 7: daily login bonus

    [Fact]
    public void DailyBonusClaimRunsTheTaggedMail()
    {
        SdkServer.Login();
        bool available = Daily.IsAvailable();
        MessagePackObjectDictionary result = null;

        // The pump waits for three things: the claim reply, coins rising from 100 to 150, and the
        // bonus no longer being available. So all three have to have happened.
        Daily.Claim<MessagePackObjectDictionary>((r, e) => result = r);
        SdkServer.Pump(() => result != null && Manager.LocalPlayer.Property("inv_coins", 0L) == 150 && !Daily.IsAvailable());

        Assert.True(available);
        Assert.True(result["success"].AsBoolean());
        // The reply's data is a reward list. The RewardListToString check shows that the bonus
        // gave exactly 50 coins.
        Assert.Equal("50 coins", Inventory.RewardListToString(result["data"]));
    }

    [Fact]
    public void DailyClaimWithoutTheMailIsNotFound()
    {
        SdkServer.Login();
        // The daily mail is found by its tag and deleted, then the pump waits until IsAvailable
        // turns false, so that Claim sees no mail.
        InfoMailHead daily = Manager.LocalMailbox.Info.Mail.First(m => m.Tags.Contains("lib_login_daily"));
        Manager.LocalMailbox.Delete(daily.MailKey, null);
        SdkServer.Pump(() => !Daily.IsAvailable());
        Error? err = null;
        // The placeholder "unset" shows that the callback really ran and passed null, since it
        // would otherwise still hold the placeholder.
        object result = "unset";

        // No frames run after Claim, so a missing mail is reported synchronously, inside the call.
        Daily.Claim<MessagePackObjectDictionary>((r, e) => { result = r; err = e; });

        Assert.Equal(Error.NOT_FOUND, err);
        Assert.Null(result);
    }

    // Job 8: the calls the game makes

    [Fact]
    public void AddCurrencyChangesTheCoins()
    {
        SdkServer.Login();
        MessagePackObjectDictionary request = new MessagePackObjectDictionary();
        request.Add("arg0", "inv_coins");
        // The amount is sent as the string "40". The pump then waits for coins to go from 100 to
        // 140.
        request.Add("arg1", "40");
        MessagePackObjectDictionary reply = null;
        Error? err = null;

        Manager.LocalPlayer.ScriptRequest<MessagePackObjectDictionary, MessagePackObjectDictionary>("addCurrency", request, (type, r, e) => { reply = r; err = e; });
        SdkServer.Pump(() => err != null && Manager.LocalPlayer.Property("inv_coins", 0L) == 140);

        Assert.Equal(Error.NONE, err);
        Assert.True(reply["success"].AsBoolean());
    }

    [Fact]
    public void ClaimEventPrizeAnswersWithItsDataAndTheMailCanBeDeleted()
    {
        SdkServer.Login();
        long mailKey = Manager.LocalMailbox.Info.Mail.First(m => m.Tags.Contains("league_end")).MailKey;
        MessagePackObjectDictionary claim = new MessagePackObjectDictionary();
        claim.Add("eventId", "season1");
        claim.Add("mailKey", mailKey);
        claim.Add("type", "league_prizes");
        List<MessagePackObjectDictionary> replies = new List<MessagePackObjectDictionary>();

        Manager.LocalPlayer.ScriptRequest("claimEventPrize", claim, delegate (string type, MessagePackObjectDictionary results, Error err) { replies.Add(results); });
        // The same claim is sent twice before any reply arrives. The first claim succeeds and the
        // second reports failure, so the prize is paid only once.
        Manager.LocalPlayer.ScriptRequest("claimEventPrize", claim, delegate (string type, MessagePackObjectDictionary results, Error err) { replies.Add(results); });
        SdkServer.Pump(() => replies.Count == 2);
        Manager.LocalMailbox.Delete(mailKey, null);
        // The pump waits until the deleted mail no longer appears in the mailbox info.
        SdkServer.Pump(() => Manager.LocalMailbox.Info.Mail.All(m => m.MailKey != mailKey));

        // The reply data is parsed as JSON, and the list of prizes gives the ids in order.
        var prizes = Newtonsoft.Json.JsonConvert.DeserializeObject<List<Dictionary<string, object>>>(replies[0]["data"].ToString());
        Assert.True(replies[0]["success"].AsBoolean());
        Assert.Equal(new[] { "coins", "gems" }, prizes.Select(p => (string)p["id"]));
        Assert.False(replies[1]["success"].AsBoolean());
        Assert.Equal(400, Manager.LocalPlayer.Property("inv_coins", 0L));
    }

    [Fact]
    public void AnUnknownPlayerScriptIsRejected()
    {
        SdkServer.Login();
        Error? err = null;

        Manager.LocalPlayer.ScriptRequest<MessagePackObjectDictionary, MessagePackObjectDictionary>("grantEverything", new MessagePackObjectDictionary(), (type, r, e) => err = e);
        SdkServer.Pump(() => err != null);

        Assert.Equal(Error.PLAYER_SCRIPT_REJECTED, err);
    }

    [Fact]
    public void ServerTimeAndOnlineStateFollowTheSession()
    {
        Server.ClockOffset = 3600000;
        bool before = Manager.IsOnline;
        SdkServer.Login();
        long expected = DateTimeOffset.UtcNow.ToUnixTimeMilliseconds() + 3600000;

        Assert.False(before);
        // The window of plus or minus 2000 ms allows for the time the login takes.
        Assert.InRange(Manager.ServerNowUtc, expected - 2000, expected + 2000);
        Assert.True(Manager.IsOnline);
        Restart();
        // Once the SDK object is destroyed by Restart, the SDK is no longer online.
        Assert.False(Manager.IsOnline);
    }

    // Job 9: Thrift messages and points

    private static T RoundTrip<T>(Thrift.Protocol.TBase value) where T : Thrift.Protocol.TBase, new()
    {
        // Writes the value with the compact protocol into memory, then reads those bytes back as T
        // from a new buffer. T can differ from the written type, which is what the rejection test
        // uses.
        Thrift.Transport.TMemoryBuffer buffer = new Thrift.Transport.TMemoryBuffer();
        value.Write(new Thrift.Protocol.TCompactProtocol(buffer));
        return Thrift.Transport.TMemoryBuffer.DeSerialize<T>(new Thrift.Protocol.TCompactProtocol(new Thrift.Transport.TMemoryBuffer(buffer.GetBuffer())));
    }

    [Fact]
    public void InfoAndChatMessagesWriteAndReadBack()
    {
        InfoMailHead head = new InfoMailHead(1, 2, 3, 4, "Prize") { Tags = new List<string>() { "a", "b" }, Expires = 9, FromName = "League" };
        Thrift.Protocol.TBase[] messages =
        {
            new InfoLeaderboard("weekly", "score") { Size = 50 },
            new InfoMailBody() { Message = "Hello", ExecType = "reward" },
            new InfoMailbox(7, new List<InfoMailHead>() { head }),
            head,
            new InfoPlayer(11, "1", "keeper", 3) { Meta = 25, Status = "online" },
            new InfoPlaygroundUser(new byte[] { 1 }, "keeper", "salt", "spass"),
            new ChatPrivateMessage() { GKey = 1, PKeySender = 2, PKeyReceiver = 3, Text = "hi", Timestamp = 5 },
            new ChatReqChannelJoin(1, 2) { PName = "keeper", Channel = "club" },
            new ChatReqChannelLeave(1, 2) { PName = "keeper", Channel = "club" },
            new ChatReqChannelMembers(1, 2) { Channel = "club" },
            new ChatReqChannelMessages(1, 2) { Channel = "club", Start = 10, Amount = 20 },
            new ChatReqChannelSendMessage(1, 2) { Msg = new ChatChannelMessage() { Channel = "club", Text = "goal!", Timestamp = 8 } },
        };

        foreach (Thrift.Protocol.TBase message in messages)
        {
            // RoundTrip's T has to be known at compile time, so reflection builds the generic
            // method for each message's runtime type.
            var read = typeof(SdkTests).GetMethod("RoundTrip", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static)
                .MakeGenericMethod(message.GetType()).Invoke(null, new object[] { message });
            // The messages are compared through ToString, so every field that ToString prints has
            // to survive the round trip.
            Assert.Equal(message.ToString(), read.ToString());
        }
        // The mailbox is checked directly as well, to show that the nested tag list keeps its
        // values and order.
        Assert.Equal(new[] { "a", "b" }, RoundTrip<InfoMailbox>(messages[2]).Mail[0].Tags);
    }

    [Fact]
    public void AMessageWithoutARequiredFieldIsRejected()
    {
        // The bytes of one struct are read as another type whose required field is missing from
        // them, and the reader throws TProtocolException.
        Assert.Throws<Thrift.Protocol.TProtocolException>(() => RoundTrip<InfoLeaderboard>(new InfoMailBody() { Message = "no name" }));
        Assert.Throws<Thrift.Protocol.TProtocolException>(() => RoundTrip<InfoPlayer>(new InfoLeaderboard("weekly", "score")));
    }

    [Fact]
    public void PointsSerializeAndDeserializeByTheirTag()
    {
        // Each point writes a tag, and Deserialize uses it to build the matching subtype. The
        // IsNotType check shows that the 2D point is not returned as a 3D one.
        Point2i p2 = (Point2i)Point.Deserialize(new Point2i(-1, 2).Serialize());
        Point3i p3 = (Point3i)Point.Deserialize(new Point3i(1, 2, 3).Serialize());
        Point4i p4 = (Point4i)Point.Deserialize(new Point4i(1, 2, 3, 4).Serialize());

        Assert.Equal((-1, 2), (p2.X, p2.Y));
        Assert.IsNotType<Point3i>(p2);
        Assert.Equal((1, 2, 3), (p3.X, p3.Y, p3.Z));
        Assert.Equal((3, 4), (p4.W, p4.H));
        // Unrecognised bytes and null both give null instead of an exception.
        Assert.Null(Point.Deserialize(new byte[] { 9, 1, 2 }));
        Assert.Null(Point.Deserialize(null));
    }
}
