/*
 * Runs a scripted headless session: it points the host's storage paths at a per-process temp
 * folder, sets the server and game identifiers, creates the boot scene's singletons, logs in, and
 * loads the inventory and analytics. It then walks through the menu, coaches, match results and
 * news screens, printing what their text fields show as frames advance. The order matters, because
 * user, inventory and league data exist only after a successful login. Each screen comes from a
 * Scene builder that fills its serialized fields before the screen is shown. Host.Step advances
 * frames, while Pump steps in real time until a condition holds or 30 seconds pass.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading;
using EngineHost;
using Playground;
using Playground.App;
using Playground.Extension;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

// The host's part: builds the objects the boot and menu scenes hold, logs in to the server stand-in,
// runs frames and prints what the screens show.
public static class Program
{
    public static void Main(string[] args)
    {
        // The folder name carries the process id, so parallel runs never share prefs or data;
        // process 4120 uses "<temp>/example-4120".
        string device = Path.Combine(Path.GetTempPath(), "example-" + Environment.ProcessId);
        Host.PlayerPrefsPath = Path.Combine(device, "prefs.json");
        Host.PersistentDataPath = Path.Combine(device, "data");
        Host.StreamingAssetsPath = Path.Combine(device, "streaming");
        // The first command-line argument picks the server address, and with no arguments it falls
        // back to "localhost".
        Manager.ServerIP = args.Length > 0 ? args[0] : "localhost";
        Manager.GameID = "football";
        Manager.StageID = "dev";
        Manager.ClientBuild = "1";

        // Boot scene.
        Host.Create<Manager>("Playground Manager");
        Host.Create<MeltaLorLocalisation>("Localisation");
        Host.Create<GameData>("GameData");
        UIManager ui = Host.Create<UIManager>("UIManager");
        // The UI manager's private popup fields are set by name; Scene.Popup returns each popup
        // inactive, with its open tween and filled fields.
        Host.Set(ui, "m_messagePopup", Scene.Popup("MessagePopup"));
        Host.Set(ui, "m_confirmPopup", Scene.Popup("ConfirmPopup"));
        Host.Create<User>("User");
        DeltaDNAController dna = Host.Create<DeltaDNAController>("DeltaDNA");
        // Host.Set returns the object it wrote to, so the new log channel gets its name and is
        // then passed straight in as the field value.
        Host.Set(dna, "m_logChannel", Host.Set(new PMLogChannel(), "m_channelName", "Analytics"));
        Host.Set(Host.Create<AppController>("App"), "m_appStoreUrl", "https://store.example/game");
        Host.Create<ObjectPooler>("ObjectPooler");
        Host.Create<TutorialManager>("TutorialManager").End = true;
        Host.Create<AdsController>("AdsController");
        // The FPS display is enabled here so that the last host label can be printed at the end of
        // Main.
        Host.Create<FPSDisplay>("FPS").enabled = true;
        // One step lets the boot objects run before the login starts.
        Host.Step();

        // The handler records only the first outcome as text. Pump polls for it and throws a
        // TimeoutException if no callback arrives within 30 seconds.
        Login login = new Login();
        LoginManager.Launch(login);
        Pump(() => login.Result != null);
        Say("Login: " + login.Result + " (" + LoginManager.Instance.Action.State + ")");
        // Everything after this reads user, inventory and league data, so the run stops unless the
        // manager reports being online.
        if (!Manager.IsOnline)
            return;
        Say("Player " + User.Instance.Name + ", key " + User.Instance.Key);
        bool ready = false;
        // The callback sets ready only on Error.NONE. On any error ready stays false, so the
        // following Pump ends in a timeout instead of printing counts.
        Inventory.Init(err => ready = err == Error.NONE);
        Pump(() => ready);
        Say("Inventory: coins " + Inventory.GetCount("coins") + ", energy " + Inventory.GetCount("energy") + ", premium " + Inventory.GetCount(Inventory.PremiumCurrencyName));
        // Analytics can start only here, because the user key exists only after login.
        dna.Init(User.Instance.Key);

        // Each screen runs to completion before the next one begins; MatchResults relies on the
        // league and team data that login loaded.
        Menu(ui);
        Coaches();
        MatchResults();
        News();
        Say("FPS display shows: " + Host.Labels.LastOrDefault());
    }

    private static void Menu(UIManager ui)
    {
        ui.ShowMessagePopup(MeltaLorLocalisation.Instance.GetLocalisedString("ID_INFO"), "Welcome, " + User.Instance.Name);
        // The popup is read back from the manager's field so its title and content texts can be
        // printed.
        IPopup message = (IPopup)Host.Get(ui, "m_messagePopup");
        Say("Message popup: " + Scene.Text(message, "m_title") + " / " + Scene.Text(message, "m_content"));
        message.Hide();
        // The label is created inactive and filled, so its m_label and m_desc text fields exist
        // before Show writes to them.
        LabelDesc label = Scene.Fill(Host.Create<LabelDesc>("LabelDesc", null, false));
        label.Show("Pennant", "Pick your club's pennant");
        Say("LabelDesc: " + Scene.Text(label, "m_label") + " / " + Scene.Text(label, "m_desc"));
        PennantBrowser browser = Scene.Fill(Host.Create<PennantBrowser>("PennantBrowser", null, false));
        // The browser's pennant template is a filled Pennant object.
        Host.Set(browser, "m_pennant", Scene.Fill(Host.Create<Pennant>("Pennant")).gameObject);
        browser.Show(new List<Sprite> { Host.CreateSprite("pennant_1"), Host.CreateSprite("pennant_2"), Host.CreateSprite("pennant_3") }, () => Say("Pennant browser closed"));
        // One frame passes before the grid's children are counted.
        Host.Step();
        RectTransform grid = (RectTransform)Host.Get(browser, "m_gridLayoutContainer");
        Say("Pennant browser holds " + grid.childCount + " pennants");
        // This clicks the second pennant in the grid, so the grid must hold at least two.
        grid.GetChild(1).GetComponent<Pennant>().SelectedClick();
        Host.Step();
    }

    private static void Coaches()
    {
        CoachPopup popup = Scene.CoachPopup();
        popup.Show(() => Say("Coaches popup closed"));
        // Four steps of 0.07 s make 0.28 s, longer than the 0.2 s open tween Scene.Opens adds, so
        // the printed x scale shows the popup growing in.
        for (int i = 0; i < 4; i++)
        {
            Say("Coaches popup frame " + i + ": scale " + popup.transform.localScale.x.ToString("0.00"));
            Host.Step(0.07f);
        }
        Say("Coaches popup: " + Scene.Text(popup, "m_availableCoaches"));
        // Each element's parent name shows which container it sits in, Unlocked or Locked, and
        // empty texts are left out of the joined line.
        foreach (CoachGridElement c in popup.CoachList)
            Say("  " + c.transform.parent.name + ": " + string.Join(", ", new[] { "m_name", "m_level", "m_bonus" }.Select(f => Scene.Text(c, f)).Where(t => t != "")));
        // First throws InvalidOperationException when every coach is already unlocked.
        CoachGridElement locked = popup.CoachList.First(c => !c.Coach.IsUnlocked);
        // Coach.Hire refuses a coach that is already unlocked, and it also refuses when the coach
        // building has no free slot.
        locked.Onclicked();
        // The parent container is printed again to show where the element sits after the click.
        Say("Hired " + locked.Coach.Name + ": " + Scene.Text(popup, "m_availableCoaches") + ", now in " + locked.transform.parent.name);
        popup.Hide();
        Host.Step();
    }

    private static void MatchResults()
    {
        League league = User.Instance.League;
        // This picks the league entry two below the user's rank; with rank 5 the index is 3, and
        // rank 1 would give -1, so the user must not be top.
        LeaguePlayer opponent = league.Players[league.GetRank(User.Instance.Key) - 2];
        Simulation sim = Scene.Match(opponent);
        // These scores match the 2 and 1 passed to panel.Init.
        sim.HomeTeam.Score = 2;
        sim.AwayTeam.Score = 1;
        ResultsMatchPanel panel = Scene.ResultsPanel();
        MatchResultResponse response = new MatchResultResponse { reward = new Reward { coins = 100, fp = 5, xp = 40 } };
        // There are two home goals (team 0) from the first and last player of the user's team, at
        // minutes 12 and 67, and one away goal from the opponent's single player.
        response.goals.Add(new GoalEvent { team = 0, playerID = User.Instance.Team.Players.Keys.First(), minute = 12 });
        response.goals.Add(new GoalEvent { team = 0, playerID = User.Instance.Team.Players.Keys.Last(), minute = 67 });
        response.goals.Add(new GoalEvent { team = 1, playerID = MatchController.Instance.Opponent.Players.Keys.First(), minute = 30 });
        panel.Init(MatchResult.Win, 2, 1, response, User.Instance.XPLevel, 120);

        ResultsController.Instance.ShowMatchResults();
        Say("Results: " + Scene.Text(panel, "m_leagueName") + " | " + Scene.Text(panel, "m_homeTeamName") + " " + Scene.Text(panel, "m_homeTeamScore")
            + " - " + Scene.Text(panel, "m_awayTeamScore") + " " + Scene.Text(panel, "m_awayTeamName") + " | " + Scene.Text(panel, "m_resultText"));
        foreach (string side in new[] { "m_homeTeamGoalContainer", "m_awayTeamGoalContainer" })
            foreach (Transform g in Scene.Children((Transform)Host.Get(panel, side)))
                Say("  goal " + Scene.Text(g.GetComponent<ResultsGoalElement>(), "m_playerName") + " " + Scene.Text(g.GetComponent<ResultsGoalElement>(), "m_minute"));
        Component rewards = (Component)Host.Get(panel, "m_rewardPanel");
        string shown = null;
        // Frames step until the results controller waits. A line is printed only when the level or
        // reward texts change, so each counting step shows once.
        for (int frame = 0; !ResultsController.Instance.IsWaiting(); frame++)
        {
            Host.Step();
            string now = "level " + Scene.Text(rewards, "m_levelText") + ", coins " + Scene.Reward(panel, "m_coinsItem") + ", fury " + Scene.Reward(panel, "m_fpItem") + ", xp " + Scene.Reward(panel, "m_xpItem");
            if (now != shown)
                Say("Results frame " + frame + ": " + (shown = now) + ", continue " + (panel.ContinueButton.interactable ? "on" : "off"));
        }
        // One more frame passes before the continue button's state is read again.
        Host.Step();
        Say("Results: continue " + (panel.ContinueButton.interactable ? "on" : "off"));
        panel.Hide();

        LeaguesOverlay overlay = Scene.LeagueOverlay();
        overlay.Init(league);
        Say("League: " + Scene.Text(overlay, "m_mainHeading") + " | " + Scene.Text(overlay, "m_textResult") + " " + Scene.Text(overlay, "m_textPoints") + " | " + Scene.Text(overlay, "m_textLeagueTimer"));
        // The table is printed before the own-row animation runs.
        Scene.PrintTable(overlay);
        Transform own = Scene.OwnRow(overlay);
        // Stepping five frames at a time up to frame 35 tracks the own row and the scroll content
        // as they move; the overlay's entry animate time is 0.5 s.
        for (int frame = 5; frame <= 35; frame += 5)
        {
            Host.Frames(5);
            Say("League frame " + frame + ": own row y " + own.localPosition.y.ToString("0") + ", scroll y " + ((Transform)Host.Get(overlay, "m_scrollContentContainer")).localPosition.y.ToString("0"));
        }
        // The table is printed again after the animation, to show the final order.
        Scene.PrintTable(overlay);
    }

    private static void News()
    {
        NewsPackage news = new NewsPackage();
        // The first item is a "url" type with a link in arg1; the second is a "patch" with large
        // notes and an author. Both are timestamped at server now.
        news.items.Add(new NewsPackageItem { title = "ID_NEWS_SEASON_TITLE", body = "ID_NEWS_SEASON_BODY", type = "url", arg1 = "https://news.example/season", mTimestamp = Manager.ServerNowUtc });
        news.items.Add(new NewsPackageItem { title = "ID_NEWS_PATCH_TITLE", body = "ID_NEWS_PATCH_BODY", largeMessage = "ID_NEWS_PATCH_NOTES", author = "Dev Team", type = "patch", mTimestamp = Manager.ServerNowUtc });
        NewsBanner banner = Scene.Banner();
        // There is one sprite per news item, in the same order as the items.
        banner.Init(news, new List<Sprite> { Host.CreateSprite("news_season"), Host.CreateSprite("news_patch") });
        string shown = null;
        // The loop prints only when title, body or image change. The time is frame ×
        // Host.FrameTime, so with a FrameTime of 0.02, frame 250 prints 5.0 s.
        for (int frame = 0; frame <= 1000; frame++)
        {
            string now = Scene.Text(banner, "m_title") + ": " + Scene.Text(banner, "m_body") + " [" + ((Image)Host.Get(banner, "m_image")).sprite.name + "]";
            if (now != shown)
                Say("News frame " + frame + " (" + (frame * Host.FrameTime).ToString("0.0") + " s): " + (shown = now));
            Host.Step();
        }
        banner.BannerPressed();
        // LastOrDefault gives null when no URL was opened, and concatenation then prints nothing
        // after "opened".
        Say("News pressed: opened " + Host.OpenedUrls.LastOrDefault());
    }

    private static void Say(string line)
    {
        Console.WriteLine(line);
    }

    // Frames in real time until done holds, since replies come from the network.
    private static void Pump(Func<bool> done)
    {
        // The stopwatch measures real time, because replies arrive asynchronously and not per
        // frame.
        Stopwatch sw = Stopwatch.StartNew();
        while (!done())
        {
            if (sw.Elapsed.TotalSeconds > 30)
                throw new TimeoutException("no answer from the server stand-in at " + Manager.ServerIP);
            Host.Step();
            // A 5 ms sleep keeps the loop from spinning at full speed while it waits.
            Thread.Sleep(5);
        }
    }

    // The login screen's part: hears how the login went.
    private class Login : ILoginHandler
    {
        /// <summary>
        /// Result stays null until any callback fires, which is the condition Pump waits on; a
        /// later callback overwrites it.
        /// </summary>
        public string Result;
        public void OnLoginSuccess() { Result = "success"; }
        public void OnLoginSelectAccount(LoginRecord cached, LoginRecord history) { Result = "select account"; }
        public void OnLoginAuthFailed(LoginState state, AccountType type, Error err) { Result = "auth failed " + err; }
        public void OnLoginNetworkError(LoginState state, Error err) { Result = "network error " + err; }
        public void OnLoginServerError(LoginState state, Error err) { Result = "server error " + err; }
        public void OnLoginServerDown(LoginState state, string msg, Error err) { Result = "server down " + msg; }
        public void OnLoginClientOutOfDate(LoginState state, Error err) { Result = "client out of date"; }
        public void OnLoginManualInvalidCredentials(Error err) { Result = "invalid credentials"; }
        public void OnLoginManualAccountTaken(Error err) { Result = "account taken"; }
        public void OnLoginManualBadCredentials(Error err) { Result = "bad credentials"; }
    }
}
