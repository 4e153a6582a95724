/*
 * Builds menu, league overlay, season-end, match-result and level-up screens in a scripted scene,
 * then checks what they display and how they animate. Shared helpers create a logged-in scene with
 * its singletons, set a match score and wire each screen's serialized fields. Test-object fields
 * cache the screen under test, so a test must call its builder before any reader helper such as
 * Table, Scorers or ClaimShown. Time moves forward only through Host.Step and Host.RunFor, and
 * server replies only through SdkServer.Pump, so assertions that depend on tweens or replies come
 * after those calls.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using DG.Tweening;
using EngineHost;
using MsgPack;
using Playground;
using Playground.App;
using Playground.Extension;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class ResultsTests : SdkTest
{
    /// <summary>
    /// Field types that Fill may create as fresh child components. Serialized fields of any other
    /// type, apart from GameObject, are left null.
    /// </summary>
    static readonly Type[] UiTypes = { typeof(TextMeshProUGUI), typeof(Image), typeof(Button), typeof(Toggle), typeof(Animator) };

    // Gives every still empty UI field of the script its own child object, as the scene does.
    static T Fill<T>(T script) where T : MonoBehaviour
    {
        // Walks from the concrete type up to MonoBehaviour, because DeclaredOnly returns only the
        // fields each level declares itself. Without the walk, private fields of base classes
        // would stay unset.
        for (Type t = script.GetType(); t != typeof(MonoBehaviour); t = t.BaseType)
        {
            foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
            {
                // Only null fields marked [SerializeField] are filled, so a test can set a field
                // itself before calling Fill. Non-serialized fields and public fields are left
                // alone, because the lookup asks only for NonPublic fields.
                if (f.GetValue(script) != null || !f.IsDefined(typeof(SerializeField)))
                    continue;
                // A GameObject field gets a plain child named after the field. That child carries
                // a RectTransform, so it lays out like other UI.
                if (f.FieldType == typeof(GameObject))
                    f.SetValue(script, Ui<RectTransform>(f.Name, script.transform).gameObject);
                else if (UiTypes.Contains(f.FieldType))
                    f.SetValue(script, typeof(Host).GetMethod("Create").MakeGenericMethod(f.FieldType).Invoke(null, new object[] { f.Name, script.transform, true }));
            }
        }
        // Returns the same script so calls can be nested, for example Fill(Ui<X>(...)).
        return script;
    }

    /// <summary>
    /// Thin wrapper over Host.Create so UI builders read shorter. A null parent creates a root
    /// object.
    /// </summary>
    static T Ui<T>(string name, Transform parent, bool active = true) where T : Component
    {
        return Host.Create<T>(name, parent, active);
    }

    /// <summary>
    /// The sequence is lazy, so children are read when it is enumerated. Children added or removed
    /// before the enumeration are therefore included.
    /// </summary>
    static IEnumerable<Transform> Children(Transform t)
    {
        return Enumerable.Range(0, t.childCount).Select(t.GetChild);
    }

    /// <summary>
    /// Reads a private TextMeshProUGUI field by name. The cast throws if the field holds any other
    /// type.
    /// </summary>
    static string Text(Component script, string field)
    {
        return ((TextMeshProUGUI)Host.Get(script, field)).text;
    }

    // Logged in, with the singletons the menu scene holds.
    void Scene()
    {
        // Every later step needs a logged-in session, so the test stops here if login returns an
        // error.
        Assert.Equal(Error.NONE, SdkServer.Login());
        Host.Create<GameData>("GameData");
        Host.Create<MeltaLorLocalisation>("Localisation");
        Host.Create<User>("User");
        Host.Create<ObjectPooler>("ObjectPooler");
        Host.Create<DeltaDNAController>("DeltaDNA");
        // One frame lets the new singletons run their start-up before any screen reads them.
        Host.Step();
    }

    /// <summary>
    /// Sets up a finished match: home and away goals plus the opponent's key, which the league code
    /// uses to credit the opponent's points.
    /// </summary>
    void Score(int home, int away, long opponentKey)
    {
        // The pitch gets both goal transforms before Simulation receives the pitch.
        Pitch pitch = Host.Create<Pitch>("Pitch");
        Host.Set(pitch, "m_homeGoal", Host.Create<Transform>("HomeGoal", pitch.transform));
        Host.Set(pitch, "m_awayGoal", Host.Create<Transform>("AwayGoal", pitch.transform));
        Host.Set(Host.Create<Simulation>("Simulation"), "m_pitch", pitch);
        Host.Create<MatchController>("MatchController").OpponentKey = opponentKey;
        // The scores are written only after this step, through Simulation.Instance and its teams.
        Host.Step();
        Simulation.Instance.HomeTeam.Score = home;
        Simulation.Instance.AwayTeam.Score = away;
    }

    // ---- League overlay ----

    LeaguesOverlay m_overlay;
    /// <summary>
    /// The scroll content, which is also the row container. Table and the scroll-position checks
    /// read it.
    /// </summary>
    RectTransform m_content;

    /// <summary>
    /// Builds an inactive template row, 300 wide. Rows taller than 50 get a filled
    /// LeagueDefaultEntry, so the 100-high player rows carry name, rank and score text. The 20-high
    /// zone markers do not, and Table prints them by name only.
    /// </summary>
    GameObject Row(string name, Transform prefabs, float height)
    {
        RectTransform row = Ui<RectTransform>(name, prefabs);
        row.sizeDelta = new Vector2(300f, height);
        if (height > 50f)
            Fill(row.gameObject.AddComponent<LeagueDefaultEntry>());
        return row.gameObject;
    }

    /// <summary>
    /// Field names of the overlay's row templates. Row names drop the two-character "m_" prefix, so
    /// Table can print the style as the name minus "Prefab".
    /// </summary>
    static readonly string[] RowPrefabs = { "m_entryDefaultLightBluePrefab", "m_entryDefaultDarkBluePrefab", "m_entryDefaultYellowPrefab", "m_entryClubLightBluePrefab", "m_entryClubDarkBluePrefab", "m_entryClubYellowPrefab", "m_relegatePrefab", "m_promotionPrefab" };

    // Viewport 200 high; rows 100, zone markers 20, so 8 rows and 2 zones make content 840 high.
    LeaguesOverlay Overlay()
    {
        // A null parent makes the canvas a root object.
        RectTransform canvas = Ui<RectTransform>("Canvas", null);
        // The template holder is created inactive, so the templates never show as rows.
        Transform prefabs = Ui<RectTransform>("Prefabs", canvas, false);
        m_overlay = Ui<LeaguesOverlay>("LeaguesOverlay", canvas);
        // Animator sits on the overlay's own object, where the claim tests look for the "Hide"
        // trigger.
        m_overlay.gameObject.AddComponent<Animator>();
        ScrollRect scroll = Ui<ScrollRect>("Scroll", m_overlay.transform);
        ((RectTransform)scroll.transform).sizeDelta = new Vector2(300f, 200f);
        m_content = Ui<RectTransform>("Content", scroll.transform);
        // The content pivot is at the top, so the content's localPosition.y is the scroll offset
        // from the top. The scroll asserts below read it directly.
        m_content.pivot = new Vector2(0.5f, 1f);
        m_content.sizeDelta = new Vector2(300f, 840f);
        Host.Set(m_overlay, "m_scrollRect", scroll);
        Host.Set(m_overlay, "m_elementContainer", m_content);
        Host.Set(m_overlay, "m_scrollContentContainer", m_content);
        Host.Set(m_overlay, "m_verticalLayoutGroup", m_content.gameObject.AddComponent<VerticalLayoutGroup>());
        Host.Set(m_overlay, "m_contentSizeFitter", m_content.gameObject.AddComponent<ContentSizeFitter>());
        // The own-row move lasts 0.5 s. The tests sample the move at 0.25 s and check it has
        // finished after a further 0.5 s.
        Host.Set(m_overlay, "m_leaderboardEntryAnimateTime", 0.5f);
        foreach (string prefab in RowPrefabs)
            Host.Set(m_overlay, prefab, Row(prefab.Substring(2), prefabs, 100f));
        Host.Set(m_overlay, "m_promotionZonePrefab", Row("promotionZone", prefabs, 20f));
        Host.Set(m_overlay, "m_relegateZonePrefab", Row("relegateZone", prefabs, 20f));
        // Fill runs last, so the fields set by hand are kept and only the other serialized fields
        // get fresh children.
        return Fill(m_overlay);
    }

    // The table as shown: "style name rank score" per row, zone markers by name.
    List<string> Table()
    {
        // Returns the visible rows from top to bottom in child order.
        List<string> rows = new List<string>();
        for (int i = 0; i < m_content.childCount; i++)
        {
            Transform row = m_content.GetChild(i);
            // Inactive children are skipped, so pooled rows that are not in use do not appear in
            // the table.
            if (!row.gameObject.activeSelf)
                continue;
            // "Prefab(Clone)" is stripped before "(Clone)". This turns "promotionPrefab(Clone)"
            // into "promotion", and "promotionZone(Clone)" into "promotionZone".
            string style = row.name.Replace("Prefab(Clone)", "").Replace("(Clone)", "");
            LeagueDefaultEntry e = row.GetComponent<LeagueDefaultEntry>();
            rows.Add(e == null ? style : style + " " + Text(e, "m_textName") + " " + Text(e, "m_textRank") + " " + Text(e, "m_textScore"));
        }
        return rows;
    }

    static string EndsIn(League league)
    {
        // Builds the timer text from the league end date minus the current server time, formatted
        // with StringUtility.ConvertTime, the same way the overlay is expected to do.
        return "Ends in " + StringUtility.ConvertTime(league.EndDate - DateTimeOffset.FromUnixTimeMilliseconds(Manager.ServerNowUtc).UtcDateTime);
    }

    string Me(int rank, int score)
    {
        // The user's own row is expected in the yellow default style.
        return "entryDefaultYellow " + User.Instance.Name + " " + rank + " " + score;
    }

    [Fact]
    public void LeagueInit_win_awards_three_points_and_animates_own_row_up()
    {
        Scene();
        Score(2, 1, 9003);
        Overlay();
        League league = User.Instance.League;

        // The expected timer text is taken just before and just after Init. The assert then passes
        // even if a second ticks over during Init.
        string[] endsIn = new string[2];
        endsIn[0] = EndsIn(league);
        m_overlay.Init(league);
        endsIn[1] = EndsIn(league);

        // 2-1 against opponent 9003 is a win worth three points.
        Assert.Equal("2 - 1 Won", Text(m_overlay, "m_textResult"));
        Assert.Equal("+3", Text(m_overlay, "m_textPoints"));
        Assert.Equal("league_silver_2", ((Image)Host.Get(m_overlay, "m_iconLeagueBadge")).sprite.name);
        Assert.Equal("Silver League - II", Text(m_overlay, "m_mainHeading"));
        Assert.Contains(Text(m_overlay, "m_textLeagueTimer"), endsIn);
        // Right after Init the table still shows the old standings: the user is 4th on 10, below
        // Valley United on 12. The promotion zone follows rank 2 and the relegation zone follows
        // rank 6.
        Assert.Equal(new[] {
            "promotion Northside Rovers 1 15", "promotion Harbour Athletic 2 13", "promotionZone",
            "entryDefaultDarkBlue Valley United 3 12", Me(4, 10), "entryDefaultDarkBlue Eastgate Town 5 9",
            "entryDefaultLightBlue Millbrook City 6 7", "relegateZone", "relegate Riverside FC 7 4", "relegate Westfield Wanderers 8 2" }, Table());
        // The league data already ranks the user 3rd on 13 (10 + 3), ahead of Valley United on 12,
        // while the display waits for the animation.
        Assert.Equal(3, league.GetRank(User.Instance.Key));

        // End of frame: the scroll centres the new rank's slot (row 3 at 220..320 of a 200 view).
        Host.Step();
        // The slots are 0..100 and 100..200 for rows 1 and 2, 200..220 for the promotion zone, and
        // 220..320 for the slot at index 3. The centre is 270, and subtracting half of the
        // 200-high view gives a top offset of 170.
        Assert.Equal(170f, m_content.localPosition.y, 3);
        Transform own = Children(m_content).First(t => t.name.StartsWith("entryDefaultYellow"));
        // Halfway through the 0.5 s move, the user's row must lie strictly inside the 100-unit
        // move. The layout group stays off for the move so it cannot snap the row back.
        Host.RunFor(0.25f);
        Assert.InRange(own.localPosition.y, -369f, -271f);
        Assert.False(((VerticalLayoutGroup)Host.Get(m_overlay, "m_verticalLayoutGroup")).enabled);

        Host.RunFor(0.5f);
        // After the move the layout group is on again, and the table is rebuilt with the user at
        // rank 3 on 13 and Valley United below on 12.
        Assert.True(((VerticalLayoutGroup)Host.Get(m_overlay, "m_verticalLayoutGroup")).enabled);
        Assert.Equal(new[] {
            "promotion Northside Rovers 1 15", "promotion Harbour Athletic 2 13", "promotionZone",
            Me(3, 13), "entryDefaultLightBlue Valley United 4 12", "entryDefaultDarkBlue Eastgate Town 5 9",
            "entryDefaultLightBlue Millbrook City 6 7", "relegateZone", "relegate Riverside FC 7 4", "relegate Westfield Wanderers 8 2" }, Table());
    }

    [Fact]
    public void LeagueInit_draw_gives_both_a_point_and_snaps_when_rank_holds()
    {
        Scene();
        // A 1-1 draw adds one point to each side: the user goes from 10 to 11 and opponent 9003,
        // Valley United, from 12 to 13. The order does not change.
        Score(1, 1, 9003);
        Overlay();

        m_overlay.Init(User.Instance.League);

        Assert.Equal("1 - 1 Draw", Text(m_overlay, "m_textResult"));
        Assert.Equal("+1", Text(m_overlay, "m_textPoints"));
        // With the rank held, the scroll jumps straight to the user's slot at index 4, 320..420,
        // whose centre is 370. Minus 100 gives 270, with no frame step needed.
        Assert.Equal(270f, m_content.localPosition.y, 3);
        Assert.Contains("entryDefaultDarkBlue Valley United 3 13", Table());
        Assert.Contains(Me(4, 11), Table());
        // Eight player rows plus two zone markers make ten entries.
        Assert.Equal(10, Table().Count);
    }

    [Fact]
    public void LeagueInit_loss_gives_the_opponent_three_and_drops_own_row()
    {
        Scene();
        // A 0-2 loss to opponent 9004, Eastgate Town, moves them from 9 to 12. That passes the
        // user's 10, so the user drops from 4th to 5th.
        Score(0, 2, 9004);
        Overlay();

        m_overlay.Init(User.Instance.League);

        Assert.Equal("0 - 2 Lost", Text(m_overlay, "m_textResult"));
        Assert.Equal("+0", Text(m_overlay, "m_textPoints"));
        // A full second is longer than the 0.5 s move, so the table is read after it has finished.
        Host.RunFor(1f);
        List<string> table = Table();
        Assert.Equal("entryDefaultLightBlue Eastgate Town 4 12", table[4]);
        Assert.Equal(Me(5, 10), table[5]);
    }

    [Fact]
    public void LeagueInit_after_the_end_shows_00_and_awards_nothing()
    {
        Scene();
        Score(3, 0, 9003);
        Overlay();
        League league = User.Instance.League;
        // An end date one minute in the past means the league has closed before the result
        // arrives.
        league.EndDate = DateTime.UtcNow.AddMinutes(-1);

        m_overlay.Init(league);

        // A closed league shows a zero timer and leaves the standings as they were: the user keeps
        // rank 4 and 10 points despite the 3-0 win.
        Assert.Equal("Ends in 00", Text(m_overlay, "m_textLeagueTimer"));
        Assert.Equal(4, league.GetRank(User.Instance.Key));
        Assert.Equal(10, league.Players.Find(p => p.key == User.Instance.Key).score);
    }

    [Fact]
    public void LeagueOverlay_destroyed_while_shown_hands_its_rows_to_the_next()
    {
        Scene();
        Score(2, 1, 9003);
        LeaguesOverlay first = Overlay();
        first.Init(User.Instance.League);
        Host.RunFor(1f);
        // These are the rows in use after the first overlay's animation finished, kept as
        // transform references.
        HashSet<Transform> rows = Children(m_content).Where(t => t.gameObject.activeSelf).ToHashSet();
        int logged = Host.Logs.Count;

        UnityEngine.Object.Destroy(first.gameObject);
        Host.Step();

        // Destroying the overlay mid-display must log no errors. Only log lines added after the
        // snapshot count are checked.
        Assert.DoesNotContain(Host.Logs.Skip(logged), l => l.StartsWith("Error:"));
        Overlay();
        foreach (string prefab in RowPrefabs.Concat(new[] { "m_promotionZonePrefab", "m_relegateZonePrefab" }))
            Host.Set(m_overlay, prefab, Host.Get(first, prefab));
        m_overlay.Init(User.Instance.League);
        Assert.Equal(rows, Children(m_content).ToHashSet());
    }

    [Fact]
    public void LeagueUpdate_runs_the_timer_while_online_and_continue_calls_back()
    {
        Scene();
        Score(1, 0, 9003);
        Overlay();
        bool continued = false;
        m_overlay.m_continueAction = () => continued = true;
        m_overlay.Init(User.Instance.League);

        // 90 500 ms ahead is 90.5 s, and the display shows 00:01:30, so the fractional second is
        // dropped.
        User.Instance.League.EndDate = DateTimeOffset.FromUnixTimeMilliseconds(Manager.ServerNowUtc + 90500).UtcDateTime;
        Host.Step();
        Assert.Equal("Ends in 00:01:30", Text(m_overlay, "m_textLeagueTimer"));
        // Adding two days puts a day count in front of the time of day.
        User.Instance.League.EndDate = User.Instance.League.EndDate.AddDays(2);
        Host.Step();
        Assert.Equal("Ends in 2d 00:01:30", Text(m_overlay, "m_textLeagueTimer"));

        // After the server reset and the pump until Manager reports offline, a one-hour change
        // must leave the text as it was. The timer refreshes only while online.
        Server.Reset();
        SdkServer.Pump(() => !Manager.IsOnline);
        User.Instance.League.EndDate = User.Instance.League.EndDate.AddHours(1);
        Host.Step();
        Assert.Equal("Ends in 2d 00:01:30", Text(m_overlay, "m_textLeagueTimer"));

        // ContinuePressed calls the continue action directly, so no frame step is needed before
        // the check.
        m_overlay.ContinuePressed();
        Assert.True(continued);
    }

    // ---- Season end ----

    static EventRewardMessage Reward(long rank, string finished, params string[] bags)
    {
        // Builds the season reward message: arg0 marks it as a league-season reward, arg2 names
        // the league just finished, and each bag name becomes a prize item with id "bag". With no
        // bags the prize is null.
        return new EventRewardMessage
        {
            arg0 = "league_season",
            arg2 = finished,
            rank = rank,
            prize = bags.Length == 0 ? null : new EventDBData.PrizeDBData { items = bags.Select(b => new EventDBData.PrizeItemDBData { id = "bag", value = b }).ToList() }
        };
    }

    bool ClaimShown()
    {
        // The claim button and the tap text must never be shown together or hidden together. The
        // helper fails otherwise and reports whether the button is shown.
        Assert.NotEqual(((GameObject)Host.Get(m_overlay, "m_claimPrizeButton")).activeSelf, ((GameObject)Host.Get(m_overlay, "m_tapText")).activeSelf);
        return ((GameObject)Host.Get(m_overlay, "m_claimPrizeButton")).activeSelf;
    }

    InfoMailHead SeasonMail()
    {
        // Waits until the local mailbox and its info are loaded, then finds the mail tagged
        // "league_end". The result is null when no such mail exists.
        SdkServer.Pump(() => Manager.LocalMailbox != null && Manager.LocalMailbox.Info != null);
        return Manager.LocalMailbox.Info.Mail.Find(m => m.Tags.Contains("league_end"));
    }

    [Fact]
    public void LeagueEnd_fills_the_promoted_relegated_or_stayed_panel()
    {
        Scene();
        Overlay();
        League league = User.Instance.League;
        InfoMailHead mail = SeasonMail();

        // Status "p" selects the promotion panel. The new league shown comes from the user's
        // league, not from the finished one named in the reward.
        league.Status = "p";
        m_overlay.InitLeagueEnd(league, mail, Reward(1, "bronze_3", "silverbag_2"));
        Assert.Equal("1st", Text(m_overlay, "m_textFinalRankPromote"));
        Assert.Equal("Silver League - II", Text(m_overlay, "m_textNewLeaguePromote"));
        Assert.Equal("league_silver_2", ((Image)Host.Get(m_overlay, "m_iconNewLeaguePromote")).sprite.name);
        Assert.True(ClaimShown());

        league.Status = "r";
        // Status "r" selects the relegation panel. With no bags in the reward there is nothing to
        // claim, so the tap text shows instead of the button.
        m_overlay.InitLeagueEnd(league, mail, Reward(7, "gold_2"));
        Assert.Equal("7th", Text(m_overlay, "m_textFinalRankDemote"));
        Assert.Equal("Silver League - II", Text(m_overlay, "m_textNewLeagueDemote"));
        Assert.Equal("Gold League - II", Text(m_overlay, "m_textCurrentLeagueDemote"));
        Assert.False(ClaimShown());
        // A finished-league name without a number suffix shows no numeral.
        m_overlay.InitLeagueEnd(league, mail, Reward(8, "gold"));
        Assert.Equal("Gold League", Text(m_overlay, "m_textCurrentLeagueDemote"));

        league.Status = "s";
        m_overlay.InitLeagueEnd(league, mail, Reward(3, "silver_2", "goldbag"));
        Assert.Equal("3rd", Text(m_overlay, "m_textFinalRankStay"));
        // Ordinals must handle both 3 as "3rd" and 12 as "12th".
        m_overlay.InitLeagueEnd(league, mail, Reward(12, "silver_2", "goldbag"));
        Assert.Equal("12th", Text(m_overlay, "m_textFinalRankStay"));
        Assert.Equal("Silver League - II", Text(m_overlay, "m_textCurrentLeagueStay"));
        Assert.Equal("league_silver_2", ((Image)Host.Get(m_overlay, "m_iconNewLeagueStay")).sprite.name);
        Assert.True(ClaimShown());
    }

    [Fact]
    public void LeagueEnd_prize_query_wants_a_known_bag_with_a_localised_name()
    {
        Scene();
        Overlay();
        League league = User.Instance.League;
        league.Status = "s";
        InfoMailHead mail = SeasonMail();
        // Adds a bag that exists in the game data but whose name is the untranslated placeholder.
        GameData.Instance.PackData.bags.Add(new BagItem { id = "plainbag", Name = "ID_NOT_LOCALISED" });

        // "mysterybag_1" is not among the known bags, so the claim button is not offered.
        m_overlay.InitLeagueEnd(league, mail, Reward(3, "silver_2", "mysterybag_1"));
        Assert.False(ClaimShown());
        m_overlay.InitLeagueEnd(league, mail, Reward(3, "silver_2", "plainbag"));
        Assert.False(ClaimShown());
        // With two bags listed, "goldbag" first, the claim button is offered.
        m_overlay.InitLeagueEnd(league, mail, Reward(3, "silver_2", "goldbag", "mysterybag"));
        Assert.True(ClaimShown());

        // A status outside p, r and s with no bags still ends with the claim button shown.
        league.Status = "x";
        m_overlay.InitLeagueEnd(league, mail, Reward(3, "silver_2"));
        Assert.True(ClaimShown());
    }

    BagElement MainMenu()
    {
        // The main menu holds the bag-reveal popup that a claim opens. The popup starts inactive,
        // so the claim test can see it being shown.
        MainMenuController menu = Host.Create<MainMenuController>("MainMenu");
        BagElement reveal = Fill(Ui<BagElement>("BagReveal", menu.transform, false));
        Host.Set(menu, "m_bagRevealPopup", reveal);
        return reveal;
    }

    [Fact]
    public void ClaimPrize_claims_deletes_the_mail_and_opens_the_bag_reveal()
    {
        Scene();
        Overlay();
        BagElement reveal = MainMenu();
        bool claimed = false;
        m_overlay.m_prizeClaimedAction = () => claimed = true;
        League league = User.Instance.League;
        league.Status = "p";
        // FinalKey must be set before the claim, so the test can see the claim clear it.
        league.FinalKey = "season_1";
        InfoMailHead mail = SeasonMail();
        // The coin count is taken before the claim, to compare with the balance after the server
        // grants the prize.
        long coins = Manager.LocalPlayer.Property("inv_coins", 0L);
        m_overlay.InitLeagueEnd(league, mail, Reward(2, "bronze_1", "silverbag_1"));

        m_overlay.ClaimPrizePressed();
        // Pumps server traffic until the prize-claimed action runs.
        SdkServer.Pump(() => claimed);

        Assert.Null(league.FinalKey);
        Assert.Contains("Hide", Host.Triggers(m_overlay.GetComponent<Animator>()));
        Assert.True(reveal.gameObject.activeSelf);
        Assert.Equal("2", Text(reveal, "m_quantityText"));
        // Revealing one item takes the shown quantity from 2 down to 1.
        reveal.OnRevealItem();
        Assert.Equal("1", Text(reveal, "m_quantityText"));
        // The mail deletion and the coin grant arrive through separate server traffic. Each is
        // pumped until seen, and coins must end exactly 300 above the earlier count.
        SdkServer.Pump(() => !Manager.LocalMailbox.Info.Mail.Any(m => m.MailKey == mail.MailKey));
        SdkServer.Pump(() => Manager.LocalPlayer.Property("inv_coins", 0L) == coins + 300);
        Assert.Equal("bagRevealed", DeltaDNA.DDNA.Instance.Events.Last().Name);
    }

    [Fact]
    public void ClaimPrize_tap_claims_without_a_bag_and_a_refused_claim_clears_nothing()
    {
        Scene();
        Overlay();
        bool claimed = false;
        m_overlay.m_prizeClaimedAction = () => claimed = true;
        League league = User.Instance.League;
        league.Status = "s";
        league.FinalKey = "season_1";

        // A made-up mail key makes the server refuse the claim, and the refusal is only logged.
        m_overlay.InitLeagueEnd(league, new InfoMailHead { MailKey = 424242 }, Reward(4, "silver_2"));
        Host.MouseDown();
        // The test waits for the logged refusal, then checks that nothing changed: no callback,
        // FinalKey kept and no Hide trigger.
        SdkServer.Pump(() => Host.Logs.Any(l => l.Contains("ClaimPrize request failed: \"no prize to claim\"")));
        Assert.False(claimed);
        Assert.Equal("season_1", league.FinalKey);
        Assert.DoesNotContain("Hide", Host.Triggers(m_overlay.GetComponent<Animator>()));

        InfoMailHead mail = SeasonMail();
        // With the real season mail and no bags, a tap anywhere claims the prize and runs the same
        // completion steps as the button.
        m_overlay.InitLeagueEnd(league, mail, Reward(4, "silver_2"));
        Host.MouseDown();
        SdkServer.Pump(() => claimed);
        Assert.Null(league.FinalKey);
        Assert.Contains("Hide", Host.Triggers(m_overlay.GetComponent<Animator>()));
    }

    // ---- Match results ----

    ResultsMatchPanel m_panel;
    /// <summary>
    /// ResultsController, the object whose ShowMatchResults shows the match panel.
    /// </summary>
    ResultsController m_results;

    ResultsMatchPanel Panel(bool tutorialOver, bool adReady)
    {
        // The tutorial-end flag and rewarded-video availability are two of the conditions the
        // ad-button tests vary. GiveAdBags sets the third.
        Host.Create<TutorialManager>("TutorialManager").End = tutorialOver;
        Host.Create<AdsController>("AdsController");
        Ads.RewardedVideo.Available = adReady;
        // An existing MatchController, for example one created by Score, is reused. A second one
        // would not be MonoSingleton's Instance.
        MatchController match = MonoSingleton<MatchController>.Instance ?? Host.Create<MatchController>("MatchController");
        match.OpponentName = "Valley United";
        // The opponent's only player has key "v9" and name "Okafor". Goals by any other away key
        // are logged as not found.
        match.Opponent = new Team { Players = new Dictionary<string, TeamPlayer> { { "v9", new TeamPlayer { DatabaseID = "v9", Name = "Okafor" } } } };

        RectTransform canvas = Ui<RectTransform>("Canvas", null);
        Transform prefabs = Ui<RectTransform>("Prefabs", canvas, false);
        AdButton ad = Ui<AdButton>("AdButton", prefabs);
        ad.gameObject.AddComponent<Animator>();
        // Animator is added before Fill, and Button only after it.
        Fill(ad);
        ad.gameObject.AddComponent<Button>();
        // GameData holds the ad-button template that the results panel copies under its ad anchor.
        Host.Set(GameData.Instance, "m_adBagButtonPrefab", ad);

        // The panel starts inactive, so the tests can check that ShowMatchResults turns it on.
        m_panel = Ui<ResultsMatchPanel>("ResultsMatchPanel", canvas, false);
        ResultsRewardElement reward = Fill(Ui<ResultsRewardElement>("Rewards", m_panel.transform));
        foreach (string item in new[] { "m_coinsItem", "m_fpItem", "m_xpItem" })
            Host.Set(reward, item, Fill(Ui<BagElement>(item, reward.transform)));
        Host.Set(m_panel, "m_rewardPanel", reward);
        Host.Set(m_panel, "m_homeTeamGoalContainer", Ui<RectTransform>("HomeGoals", m_panel.transform));
        Host.Set(m_panel, "m_awayTeamGoalContainer", Ui<RectTransform>("AwayGoals", m_panel.transform));
        Host.Set(m_panel, "m_goalElementTemplate", Fill(Ui<ResultsGoalElement>("Goal", prefabs)));
        Host.Set(m_panel, "m_watchAdButtonAnchor", Ui<RectTransform>("AdAnchor", m_panel.transform));
        Fill(m_panel);
        // The continue button is moved off zero, so the tests can see it re-centred when no ad
        // button appears.
        m_panel.ContinueButton.transform.localPosition = new Vector3(120f, -400f, 0f);

        m_results = Host.Create<ResultsController>("ResultsController");
        Host.Set(m_results, "m_matchPanel", m_panel);
        return m_panel;
    }

    static MatchResultResponse Response(params GoalEvent[] goals)
    {
        // Every response grants 100 coins, 5 fp and 40 xp. Only the goal list changes between
        // tests.
        return new MatchResultResponse { goals = goals.ToList(), reward = new Reward { coins = 100, fp = 5, xp = 40 } };
    }

    static GoalEvent Goal(int team, string player, int minute)
    {
        return new GoalEvent { team = team, playerID = player, minute = minute };
    }

    List<string> Scorers(string container)
    {
        Transform t = (Transform)Host.Get(m_panel, container);
        // Lists each goal row under the container as "name minute'", in child order.
        return Children(t).Select(g => Text(g.GetComponent<ResultsGoalElement>(), "m_playerName") + " " + Text(g.GetComponent<ResultsGoalElement>(), "m_minute")).ToList();
    }

    string RewardText(string item)
    {
        // Reads the quantity text of one reward slot in the panel's reward element.
        return Text((BagElement)Host.Get(Host.Get(m_panel, "m_rewardPanel"), item), "m_quantityText");
    }

    [Fact]
    public void ResultsInit_shows_names_scores_result_and_scorers_then_plays_rewards()
    {
        Scene();
        Panel(false, false);
        KeyValuePair<string, TeamPlayer> striker = User.Instance.Team.Players.First();

        // Team 0 is the user and team 1 the opponent. A home goal with the unknown key "nobody" is
        // logged and gets no row, so each side lists one scorer.
        m_panel.Init(MatchResult.Win, 2, 1, Response(Goal(0, striker.Key, 12), Goal(1, "v9", 30), Goal(0, "nobody", 75)), 4, 120);

        Assert.Equal("Silver League", Text(m_panel, "m_leagueName"));
        Assert.Equal(User.Instance.Name, Text(m_panel, "m_homeTeamName"));
        Assert.Equal("Valley United", Text(m_panel, "m_awayTeamName"));
        Assert.Equal("2", Text(m_panel, "m_homeTeamScore"));
        Assert.Equal("1", Text(m_panel, "m_awayTeamScore"));
        Assert.Equal("Won", Text(m_panel, "m_resultText"));
        Assert.Equal(new[] { striker.Value.Name + " 12'" }, Scorers("m_homeTeamGoalContainer"));
        Assert.Equal(new[] { "Okafor 30'" }, Scorers("m_awayTeamGoalContainer"));
        Assert.Contains(Host.Logs, l => l.Contains("user team goal event key not found:nobody"));
        Assert.Equal("4", Text((Component)Host.Get(m_panel, "m_rewardPanel"), "m_levelText"));
        // Before the panel is shown, the reward counters start at zero.
        Assert.Equal("0", RewardText("m_coinsItem"));

        m_results.ShowMatchResults();
        Assert.True(m_panel.gameObject.activeSelf);
        // On the first frame after showing, continue is locked while the rewards count up.
        Host.Step();
        Assert.False(m_panel.ContinueButton.interactable);
        Host.RunFor(1f);
        // After a second the counters show the response's coins and fp, the xp slot shows 160, and
        // continue is unlocked.
        Assert.Equal("100", RewardText("m_coinsItem"));
        Assert.Equal("5", RewardText("m_fpItem"));
        Assert.Equal("160", RewardText("m_xpItem"));
        Assert.True(m_panel.ContinueButton.interactable);

        bool continued = false;
        m_panel.OnContinue += () => continued = true;
        // Hide raises OnContinue at once. The frame after that, continue is locked again.
        m_panel.Hide();
        Assert.True(continued);
        Host.Step();
        Assert.False(m_panel.ContinueButton.interactable);
    }

    [Fact]
    public void ResultsInit_draw_and_loss_texts_and_opponent_unknown_scorer()
    {
        Scene();
        Panel(false, false);

        m_panel.Init(MatchResult.Draw, 0, 0, Response(), 1, 0);
        Assert.Equal("Draw", Text(m_panel, "m_resultText"));
        // An unknown away-goal key is logged under the opponent wording, not the user team
        // wording.
        m_panel.Init(MatchResult.Loss, 0, 3, Response(Goal(1, "ghost", 5)), 1, 0);
        Assert.Equal("Lost", Text(m_panel, "m_resultText"));
        Assert.Contains(Host.Logs, l => l.Contains("opponent goal event key not found:ghost"));
    }

    AdButton AdShown()
    {
        // Returns the AdButton on the anchor's first child, or null when the anchor has no
        // children.
        return Children((Transform)Host.Get(m_panel, "m_watchAdButtonAnchor")).Select(t => t.GetComponent<AdButton>()).FirstOrDefault();
    }

    void GiveAdBags(int count)
    {
        Error? done = null;
        MessagePackObjectDictionary args = new MessagePackObjectDictionary();
        args.Add("arg0", "inv_ad_bags");
        args.Add("arg1", count.ToString());
        // Asks the server script "addCurrency" to give ad bags. The callback only records the
        // error value.
        Manager.LocalPlayer.ScriptRequest<MessagePackObjectDictionary, MessagePackObjectDictionary>("addCurrency", args, (type, results, err) => done = err);
        // The pump waits for both the script reply and the local inventory showing the new count.
        // One without the other could leave the next test step ahead of the data.
        SdkServer.Pump(() => done != null && User.Instance.Inventory.AdBagsCount == count);
    }

    [Fact]
    public void ResultsAd_a_watched_video_doubles_the_coins()
    {
        Scene();
        InitInventory();
        // The three conditions hold: two ad bags, tutorial over and a video available, so the
        // button must appear.
        GiveAdBags(2);
        Panel(true, true);
        long coins = Manager.LocalPlayer.Property("inv_coins", 0L);
        m_panel.Init(MatchResult.Win, 1, 0, Response(), 2, 10);

        m_results.ShowMatchResults();
        AdButton ad = AdShown();
        Assert.True(ad.gameObject.activeSelf);
        Assert.Equal("Double coins", Text(ad, "m_text"));
        Assert.Contains("Show", Host.Triggers(ad.GetComponent<Animator>()));
        Host.RunFor(1f);

        // The prefab's OnClick persistent listener.
        ad.GetComponent<Button>().onClick.AddListener(ad.OnClicked);
        Host.Click(ad.GetComponent<Button>());
        Assert.True(Ads.RewardedVideo.IsShowing);
        // Completing the view doubles the displayed coins from 100 to 200, and the server balance
        // ends 100 above the earlier count.
        Ads.RewardedVideo.CompleteView();

        Assert.Equal("200", RewardText("m_coinsItem"));
        Assert.False(ad.gameObject.activeSelf);
        Assert.Contains("Hide", Host.Triggers(ad.GetComponent<Animator>()));
        Assert.Equal("Results Screen", DeltaDNA.DDNA.Instance.Events.Last().Parameters["UILocation"]);
        SdkServer.Pump(() => Manager.LocalPlayer.Property("inv_coins", 0L) == coins + 100);
    }

    [Fact]
    public void ResultsAd_no_button_without_an_ad_the_tutorial_end_or_ad_bags()
    {
        Scene();
        InitInventory();
        Panel(true, true);
        m_panel.Init(MatchResult.Win, 1, 0, Response(), 2, 10);
        m_panel.Show();
        // With no ad bags, Show places the continue button at x = 0 and adds no ad button.
        Assert.Equal(0f, m_panel.ContinueButton.transform.localPosition.x);
        Assert.Null(AdShown());

        GiveAdBags(1);
        Ads.RewardedVideo.Available = false;
        m_panel.gameObject.SetActive(false);
        // The panel is turned off and the button moved back, so the next Show has something to
        // reset.
        m_panel.ContinueButton.transform.localPosition = new Vector3(120f, -400f, 0f);
        m_panel.Show();
        Assert.Equal(0f, m_panel.ContinueButton.transform.localPosition.x);

        Ads.RewardedVideo.Available = true;
        m_panel.gameObject.SetActive(false);
        m_panel.Init(MatchResult.Win, 1, 0, Response(), 2, 10);
        // Init runs once with the tutorial over and once more after the flag is cleared. The
        // second Init and the following Show must add no ad button.
        TutorialManager.Instance.End = false;
        m_panel.Init(MatchResult.Win, 1, 0, Response(), 2, 10);
        m_panel.ContinueButton.transform.localPosition = new Vector3(120f, -400f, 0f);
        m_panel.Show();
        Assert.Equal(0f, m_panel.ContinueButton.transform.localPosition.x);
        Assert.Null(AdShown());
    }

    void InitInventory()
    {
        bool ready = false;
        // Waits until Inventory.Init reports success, since the ad-bag count is read from the
        // inventory.
        Inventory.Init(err => ready = err == Error.NONE);
        SdkServer.Pump(() => ready);
    }

    // ---- Level up ----

    ResultsLevelUpPanel LevelUp()
    {
        RectTransform canvas = Ui<RectTransform>("Canvas", null);
        Transform prefabs = Ui<RectTransform>("Prefabs", canvas, false);
        ResultsLevelUpPanel panel = Ui<ResultsLevelUpPanel>("LevelUp", canvas, false);
        Host.Set(panel, "m_stadiumCardPrefab", Fill(Ui<StadiumCard>("StadiumCard", prefabs)));
        Host.Set(panel, "m_lockedStadiumContainer", Ui<RectTransform>("Locked", panel.transform));
        Host.Set(panel, "m_unlockedStadiumContainer", Ui<RectTransform>("Unlocked", panel.transform));
        // The "open" animation is a 0.5 s from-tween. The panel starts at scale zero and is at
        // full scale after 0.6 s.
        DOTweenAnimation open = panel.gameObject.AddComponent<DOTweenAnimation>();
        open.id = "open";
        open.isFrom = true;
        open.duration = 0.5f;
        Host.Set(panel, "m_animations", open);
        // Fill runs after the stadium template and containers are set, so it does not replace
        // them.
        return Fill(panel);
    }

    static List<string> Cards(ResultsLevelUpPanel panel, string container)
    {
        // Each card prints as "level/unlock level" and adds " locked" while its locked icon is
        // active.
        return Children((Transform)Host.Get(panel, container)).Select(c => c.GetComponent<StadiumCard>())
            .Select(c => Text(c, "m_levelText") + "/" + Text(c, "m_unlockLevelText") + (((GameObject)Host.Get(c, "m_lockedIcon")).activeSelf ? " locked" : "")).ToList();
    }

    [Fact]
    public void LevelUp_shows_the_level_the_stadium_unlocked_and_the_next_two()
    {
        Scene();
        ResultsLevelUpPanel panel = LevelUp();
        bool continued = false;
        panel.OnContinue = () => continued = true;

        // At level 3 one stadium card shows as unlocked and the next two as locked, with unlock
        // levels 5 and 8.
        panel.Init(3);
        panel.Show();

        Assert.Equal("3", Text(panel, "m_levelText"));
        Assert.True(((GameObject)Host.Get(panel, "m_unlockedSection")).activeSelf);
        Assert.Equal(new[] { "2/3" }, Cards(panel, "m_unlockedStadiumContainer"));
        Assert.Equal(new[] { "3/5 locked", "4/8 locked" }, Cards(panel, "m_lockedStadiumContainer"));
        Assert.Equal(Vector3.zero, panel.transform.localScale);
        Host.RunFor(0.6f);
        Assert.Equal(Vector3.one, panel.transform.localScale);
        // Hide calls OnContinue.
        panel.Hide();
        Assert.True(continued);
    }

    [Fact]
    public void LevelUp_hides_the_sections_with_nothing_to_show()
    {
        Scene();
        ResultsLevelUpPanel panel = LevelUp();

        // At level 12 the unlocked section shows but the locked section is hidden.
        panel.Init(12);

        Assert.True(((GameObject)Host.Get(panel, "m_unlockedSection")).activeSelf);
        Assert.False(((GameObject)Host.Get(panel, "m_lockedSection")).activeSelf);

        ResultsLevelUpPanel other = LevelUp();
        // A second panel at level 4 hides the unlocked section and shows the same two locked cards
        // as at level 3.
        other.Init(4);
        Assert.False(((GameObject)Host.Get(other, "m_unlockedSection")).activeSelf);
        Assert.Equal(new[] { "3/5 locked", "4/8 locked" }, Cards(other, "m_lockedStadiumContainer"));
    }
}
