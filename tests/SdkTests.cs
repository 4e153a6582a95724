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
}
