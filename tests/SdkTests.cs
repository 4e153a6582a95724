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
        Error err = SdkServer.Login("striker9", "secret9");

        Assert.Equal(Error.NONE, err);
        Acc.Playground acc = (Acc.Playground)Manager.Instance.Account;
        Assert.Equal("striker9", acc.Name);
        Assert.True(Manager.LocalPlayer.Key > 0);
        Assert.Equal(25, Manager.LocalPlayer.Meta);
        Assert.True(Manager.IsOnline);
    }

    [Fact]
    public void PlaygroundStartWithoutCredentialsIsInvalidState()
    {
        Error? err = null;
        new Acc.Playground().Start(e => err = e);

        Assert.Equal(Error.INVALID_STATE, err);
    }

    [Fact]
    public void AFailedReplyIsRefused()
    {
        Error err = SdkServer.Wait(d => Manager.StartPlayground("nobody12", "secret12", false, d));

        Assert.Equal(Error.INVALID_AUTH_DATA, err);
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
        SdkServer.Pump(() => codeErr != null);
        Acc.Playground other = new Acc.Playground("winger22", "boots22") { Create = true };
        Assert.Equal(Error.NONE, SdkServer.Wait(other.Start));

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

        Assert.Equal(Error.PLAYER_LOGIN_FAILED, SdkServer.Wait(d => acc.linkToken("nocode", d)));
    }

    // Job 2: local credentials

    [Fact]
    public void LocalCredentialsSurviveSaveAndLoadUntilDeleted()
    {
        new Acc.Playground("keeper11", "gloves11").SaveLocalData();
        Acc.Playground loaded = new Acc.Playground();
        bool cached = Manager.HasCachedAccount();
        string stored = UnityEngine.PlayerPrefs.GetString("playground_M3");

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
        Assert.True(Acc.Playground.ValidateKeyChainData("0::::alice;;;;pw"));
        Assert.False(Acc.Playground.ValidateKeyChainData("1::::alice;;;;pw"));
        Assert.False(Acc.Playground.ValidateKeyChainData("0::::alice"));
        Assert.False(Acc.Playground.ValidateKeyChainData(null));
        Assert.Equal("{\"type\":0,\"name\":\"alice\",\"pass\":\"pw\"}", new Acc.Playground("alice", "pw").GetLinkInfo());
    }

    // Job 3: login flow

    private class Handler : ILoginHandler
    {
        public string Result;
        public LoginRecord Cached, History;
        public void OnLoginSuccess() { Result = "success"; }
        public void OnLoginSelectAccount(LoginRecord cached, LoginRecord history) { Result = "select"; Cached = cached; History = history; }
        public void OnLoginAuthFailed(LoginState state, AccountType type, Error err) { Result = "auth " + state + " " + err; }
        public void OnLoginNetworkError(LoginState state, Error err) { Result = "network " + state + " " + err; }
        public void OnLoginServerError(LoginState state, Error err) { Result = "server " + state + " " + (int)err; }
        public void OnLoginServerDown(LoginState state, string msg, Error err) { Result = "down " + msg; }
        public void OnLoginClientOutOfDate(LoginState state, Error err) { Result = "outofdate"; }
        public void OnLoginManualInvalidCredentials(Error err) { Result = "invalid"; }
        public void OnLoginManualAccountTaken(Error err) { Result = "taken"; }
        public void OnLoginManualBadCredentials(Error err) { Result = "bad"; }
    }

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
        UnityEngine.Object.Destroy(Manager.Instance.gameObject);
        Host.Step();
        SdkServer.ForgetLoginManager();
    }

    private static LoginRecordSDE LastSDE()
    {
        return (LoginRecordSDE)LoginManager.Instance.History.Last;
    }

    [Fact]
    public void NewInstallSignsInWithTheNativeGooglePlayPlayer()
    {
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
        Assert.Equal(Manager.LocalPlayer.Key, LastSDE().Key);
    }

    [Fact]
    public void CachedAccountWithoutHistoryLogsInAgain()
    {
        SdkServer.Login("keeper11", "gloves11");
        long key = Manager.LocalPlayer.Key;
        Restart();

        Handler h = Launch(x => LoginManager.Launch(x, false));

        Assert.Equal("success", h.Result);
        Assert.Equal(LoginState.NO_HISTORY_WITH_CACHE, LoginManager.Instance.Action.State);
        Assert.Equal(key, Manager.LocalPlayer.Key);
    }

    [Fact]
    public void HistoryThatMatchesTheCacheSurvivesARestartAndLogsIn()
    {
        Launch(x => LoginManager.Launch(x, "keeper11", "gloves11"));
        long key = Manager.LocalPlayer.Key;
        Restart();

        Handler h = Launch(x => LoginManager.Launch(x));

        Assert.Equal("success", h.Result);
        Assert.Equal(LoginState.HISTORY_WITH_CACHE_MATCH, LoginManager.Instance.Action.State);
        Assert.Single(LoginManager.Instance.History.Log);
        Assert.Equal("keeper11", LastSDE().Name);
        Assert.Equal(key, LastSDE().Key);
    }

    [Fact]
    public void HistoryWithoutCacheLogsInWithTheLastRecord()
    {
        Launch(x => LoginManager.Launch(x, "keeper11", "gloves11"));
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
        new Acc.Playground("libero33", "sweeper33").SaveLocalData();
        Restart();

        Handler h = Launch(x => LoginManager.Launch(x));

        Assert.Equal("select", h.Result);
        Assert.Equal("libero33", ((LoginRecordSDE)h.Cached).Name);
        Assert.Equal("keeper11", ((LoginRecordSDE)h.History).Name);
    }

    [Fact]
    public void RecordLoginUsesTheChosenRecord()
    {
        Handler h = Launch(x => LoginManager.Launch(x, new LoginRecordSDE("libero33", "sweeper33")));

        Assert.Equal("success", h.Result);
        Assert.Equal(LoginState.RECORD_LOGIN, LoginManager.Instance.Action.State);
        Assert.Equal("libero33", LastSDE().Name);
    }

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
        Manager.ServerIP = "offline.invalid";

        Handler h = Launch(x => LoginManager.Launch(x, false));

        Assert.Equal("server NEW " + (int)Error.NET_CONN_FAILED, h.Result);
        Assert.False(Manager.IsOnline);
    }
}
