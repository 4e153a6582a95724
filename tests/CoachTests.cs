/*
 * xUnit tests for the coach popup, team card, bag preview context, club join requests and the
 * DeltaDNA analytics controller, run against objects assembled in code. Builder methods create
 * each component with Host.Create and fill its private serialized fields by name with Host.Set.
 * Tests then call handlers directly and read results back through Host.Get. Tests that need the
 * server first go through LoginScene, which logs in, seeds coin and fury point balances and pumps
 * SdkServer until the inventory shows them; MakeScene alone builds the localisation, game data, UI
 * and user without a login. Frame-driven behaviour is advanced with Host.Step and Host.Frames, in
 * places after real sleeps.
 */
using System.Collections.Generic;
using System.Threading;
using DeltaDNA;
using EngineHost;
using Playground;
using Playground.App;
using Playground.Extension;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// Tests call handlers such as Onclicked, OnActionClicked and OnOkClicked directly instead of going
/// through the buttons, so a button's interactable flag does not stop a call and each handler's own
/// checks are what get tested.
/// </summary>
public class CoachTests : SdkTest
{
    private static TextMeshProUGUI Tmp(Transform parent, string name)
    {
        return Host.Create<TextMeshProUGUI>(name, parent);
    }

    /// <summary>
    /// Host.Set hands back its target, so the button returns with an Image attached and set as its
    /// m_TargetGraphic; the builders below use the same pattern to set a last field and return in
    /// one statement.
    /// </summary>
    private static Button Btn(Transform parent, string name)
    {
        Button b = Host.Create<Button>(name, parent);
        return Host.Set(b, "m_TargetGraphic", b.gameObject.AddComponent<Image>());
    }

    /// <summary>
    /// Reads a private field by name; the cast throws InvalidCastException when the field holds
    /// another type.
    /// </summary>
    private static T Field<T>(object target, string field) { return (T)Host.Get(target, field); }

    /// <summary>
    /// Most assertions go through this: the text currently shown by the TextMeshProUGUI held in the
    /// named field.
    /// </summary>
    private static string Text(object target, string field) { return Field<TextMeshProUGUI>(target, field).text; }

    /// <summary>
    /// Gives the popup its title, content and two button label texts, its OK, reject and close
    /// buttons, each a child named for its role, and an animator; Message and Confirm later read
    /// the title and content back.
    /// </summary>
    private static IPopup MakePopup(string name)
    {
        IPopup p = Host.Create<IPopup>(name, null, false);
        Host.Set(p, "m_title", Tmp(p.transform, "Title"));
        Host.Set(p, "m_content", Tmp(p.transform, "Content"));
        Host.Set(p, "m_okText", Tmp(p.transform, "OkText"));
        Host.Set(p, "m_rejectButtonText", Tmp(p.transform, "RejectText"));
        Host.Set(p, "m_okButton", Btn(p.transform, "Ok"));
        Host.Set(p, "m_rejectButton", Btn(p.transform, "Reject"));
        Host.Set(p, "m_cancelButton", Btn(p.transform, "Close"));
        return Host.Set(p, "m_animator", p.gameObject.AddComponent<Animator>());
    }

    // The scene's singletons: localisation, game data, UI with its two popups, and the user.
    private static User MakeScene()
    {
        Host.Create<MeltaLorLocalisation>("Localisation");
        Host.Create<GameData>("GameData");
        UIManager ui = Host.Create<UIManager>("UI");
        Host.Set(ui, "m_messagePopup", MakePopup("MessagePopup"));
        Host.Set(ui, "m_confirmPopup", MakePopup("ConfirmPopup"));
        // No login happens here; tests that talk to the server use LoginScene, which calls this
        // last.
        return Host.Create<User>("User");
    }

    // Logged in with the given coins and fury points, inventory loaded, scene built.
    private User LoginScene(long coins, long fury)
    {
        // The login must report Error.NONE before anything else; the inventory is initialised next
        // and the pump runs until Inventory.hasData is true.
        Assert.Equal(Error.NONE, SdkServer.Login());
        Inventory.Init();
        SdkServer.Pump(() => Inventory.hasData);
        // The balances are written on the server as the inv_coins and inv_fury_points player
        // properties and counted as set only once the client inventory reports both, e.g.
        // LoginScene(100, 0) leaves 100 coins and 0 fury points.
        Server.SetPlayerProps(Manager.LocalPlayer.Key, new Dictionary<string, object> { { "inv_coins", coins }, { "inv_fury_points", fury } });
        SdkServer.Pump(() => Inventory.GetCount("fury_points") == fury && Inventory.GetCount("coins") == coins);
        return MakeScene();
    }

    /// <summary>
    /// Message and Confirm return the two popups MakeScene stored on the UI manager, so error texts
    /// and confirmations can be checked after a handler runs.
    /// </summary>
    private static IPopup Message() { return Field<IPopup>(UIManager.Instance, "m_messagePopup"); }

    private static IPopup Confirm() { return Field<IPopup>(UIManager.Instance, "m_confirmPopup"); }

    private static CoachSkillElement MakeSkillRow(Transform parent, string name)
    {
        // Each row gets six text fields, each text object named after its field, plus button,
        // currency image, slider and the learned and unlearned groups; the LayoutElement is there
        // because a learned row's preferredHeight is asserted.
        CoachSkillElement row = Host.Create<CoachSkillElement>(name, parent, false);
        Transform t = row.transform;
        row.gameObject.AddComponent<LayoutElement>();
        foreach (string f in new[] { "m_name", "m_bonus", "m_upgradeValue", "m_upgradeTimer", "m_upgradeLabel", "m_progress" })
            Host.Set(row, f, Tmp(t, f));
        Host.Set(row, "m_upgradeButton", Btn(t, "Upgrade"));
        Host.Set(row, "m_upgradeCurrency", Host.Create<Image>("Currency", t));
        Host.Set(row, "m_slider", Host.Create<Slider>("Slider", t));
        Host.Set(row, "m_unlearnedGroup", new GameObject("Unlearned"));
        return Host.Set(row, "m_learnedGroup", new GameObject("Learned"));
    }

    /// <summary>
    /// The template element handed to the popup as m_coachPrefab; the grid elements the tests later
    /// find through CoachList are read through these same field names.
    /// </summary>
    private static CoachGridElement MakeGridPrefab()
    {
        CoachGridElement el = Host.Create<CoachGridElement>("CoachGridElement");
        Transform t = el.transform;
        Host.Set(el, "m_name", Tmp(t, "Name"));
        Host.Set(el, "m_level", Tmp(t, "Level"));
        Host.Set(el, "m_bonus", Tmp(t, "Bonus"));
        Host.Set(el, "m_icon", Host.Create<Image>("Icon", t));
        Host.Set(el, "m_unlockedBG", Host.Create<Image>("UnlockedBG", t));
        return Host.Set(el, "m_button", Btn(t, "Button"));
    }

    // The coach popup as its prefab holds it: inactive, grid and detail views, two skill rows.
    private static CoachPopup MakeCoachPopup()
    {
        CoachPopup p = Host.Create<CoachPopup>("CoachPopup", null, false);
        Transform t = p.transform;
        Host.Set(p, "m_closeAnimation", p.gameObject.AddComponent<DG.Tweening.DOTweenAnimation>());
        GameObject grid = Host.Create<Transform>("Coaches", t).gameObject;
        Host.Set(p, "m_coaches", grid);
        Host.Set(p, "m_coachPrefab", MakeGridPrefab());
        Host.Set(p, "m_availableCoaches", Tmp(t, "Available"));
        Host.Set(p, "m_unlockedCoachedContainer", Host.Create<Transform>("Unlocked", grid.transform));
        Host.Set(p, "m_lockedCoachedContainer", Host.Create<Transform>("Locked", grid.transform));
        Transform detail = Host.Create<Transform>("Current", t);
        Host.Set(p, "m_curentCoachContent", detail.gameObject);
        // Three rows for the detail view: the attack coach shows all three, while the defence
        // coach shows only the first two and the third is deactivated.
        Host.Set(p, "m_skills", new List<CoachSkillElement> { MakeSkillRow(detail, "Skill1"), MakeSkillRow(detail, "Skill2"), MakeSkillRow(detail, "Skill3") });
        Host.Set(p, "m_coachName", Tmp(detail, "CoachName"));
        Host.Set(p, "m_coachLevel", Tmp(detail, "CoachLevel"));
        Host.Set(p, "m_coachBonus", Tmp(detail, "CoachBonus"));
        Host.Set(p, "m_coachIcon", Host.Create<Image>("CoachIcon", detail));
        // Only the active state of the previous and navigation objects is checked, so bare
        // GameObjects are enough.
        Host.Set(p, "m_prevButton", new GameObject("Prev"));
        return Host.Set(p, "m_navButtons", new GameObject("Nav"));
    }

    private static CoachGridElement Element(CoachPopup popup, string coachName)
    {
        // Looks a grid element up by coach display name; Find yields null when no element matches,
        // so the caller's next member access throws.
        return popup.CoachList.Find(e => e.Coach.Name == coachName);
    }

    [Fact]
    public void CoachPopupShowsTheGridAndHiresALockedCoach()
    {
        User user = MakeScene();
        CoachPopup popup = MakeCoachPopup();
        bool closed = false;

        popup.Show(() => closed = true);

        Transform unlocked = Field<Transform>(popup, "m_unlockedCoachedContainer");
        Transform locked = Field<Transform>(popup, "m_lockedCoachedContainer");
        // A fresh user has one unlocked coach, two locked ones and one free slot, shown as 1
        // coaches available.
        Assert.Equal(new[] { 1, 2 }, new[] { unlocked.childCount, locked.childCount });
        Assert.Equal("1 coaches available", Text(popup, "m_availableCoaches"));
        // Showing registers Hide as the Android back button callback; after Hide the callback is
        // null again.
        Assert.Equal((System.Action)popup.Hide, UIManager.Instance.InputManager.AndroidBackButtonCallbacks.Callback);
        CoachGridElement defence = Element(popup, "Defence Coach");
        Assert.True(defence.Button.interactable);

        // A locked coach clicked while a slot is free is hired: its element moves under the
        // unlocked container, the count drops to 0, its bonus reads +10.00% and the user holds 2
        // coaches.
        defence.Onclicked();

        Assert.Equal(unlocked, defence.transform.parent);
        Assert.Equal("0 coaches available", Text(popup, "m_availableCoaches"));
        Assert.Equal("+10.00%", Text(defence, "m_bonus"));
        // With the last slot taken, the other locked coach's button is no longer interactable.
        Assert.False(Element(popup, "Fitness Coach").Button.interactable);
        Assert.Equal(2, user.CoachBuilding.NumCoaches);

        popup.Hide();

        // Hide runs the callback given to Show and deactivates the popup.
        Assert.True(closed);
        Assert.False(popup.gameObject.activeSelf);
        Assert.Null(UIManager.Instance.InputManager.AndroidBackButtonCallbacks.Callback);
    }

    [Fact]
    public void HiringWithoutAFreeSlotShowsTheError()
    {
        MakeScene();
        CoachPopup popup = MakeCoachPopup();
        popup.Show(null);
        // Hiring the defence coach uses the only free slot.
        Element(popup, "Defence Coach").Onclicked();

        // The fitness button is non-interactable by now, but calling Onclicked directly reaches
        // the handler, whose own slot check shows the message and leaves the coach locked.
        Element(popup, "Fitness Coach").Onclicked();

        Assert.True(Message().gameObject.activeSelf);
        Assert.Equal("No free coach slot.", Text(Message(), "m_content"));
        Assert.False(Element(popup, "Fitness Coach").Coach.IsUnlocked);
    }

    [Fact]
    public void CoachPopupShowsACoachAndCyclesTheUnlockedOnes()
    {
        MakeScene();
        CoachPopup popup = MakeCoachPopup();
        popup.Show(null);
        Element(popup, "Attack Coach").Onclicked();
        // With only the attack coach unlocked, next followed by previous comes back to it.
        popup.SelectNextCoach();
        popup.SelectPrevCoach();
        Assert.Equal("Attack Coach", Text(popup, "m_coachName"));
        popup.ShowAllCoaches();
        // A second unlocked coach gives the next and previous calls something to cycle through.
        Element(popup, "Defence Coach").Onclicked();

        // Clicking an already unlocked coach opens its detail view: grid hidden, detail and
        // navigation shown.
        Element(popup, "Attack Coach").Onclicked();

        Assert.False(Field<GameObject>(popup, "m_coaches").activeSelf);
        Assert.True(Field<GameObject>(popup, "m_curentCoachContent").activeSelf);
        Assert.True(Field<GameObject>(popup, "m_navButtons").activeSelf);
        Assert.Equal("Attack Coach", Text(popup, "m_coachName"));
        Assert.Equal("Level 1", Text(popup, "m_coachLevel"));
        Assert.Equal("+10.00%", Text(popup, "m_coachBonus"));
        // Sprites are compared by name; a sprite that Resources.Load returns here carries the file
        // name of its path.
        Assert.Equal("coach_attack", Field<Image>(popup, "m_coachIcon").sprite.name);
        Assert.Equal(new[] { true, true, true }, popup.CoachSkillElements.ConvertAll(s => s.gameObject.activeSelf));
        Assert.Equal("Finishing", Text(popup.CoachSkillElements[0], "m_name"));
        // An unlearned skill's action reads Train.
        Assert.Equal("Train", Text(popup.CoachSkillElements[0], "m_upgradeLabel"));

        popup.SelectNextCoach();
        Assert.Equal("Defence Coach", Text(popup, "m_coachName"));
        // Defence has two skills, so the third row is hidden.
        Assert.Equal(new[] { true, true, false }, popup.CoachSkillElements.ConvertAll(s => s.gameObject.activeSelf));
        // Next from the last unlocked coach wraps round to the first; previous steps back again.
        popup.SelectNextCoach();
        Assert.Equal("Attack Coach", Text(popup, "m_coachName"));
        popup.SelectPrevCoach();
        Assert.Equal("Defence Coach", Text(popup, "m_coachName"));

        popup.ShowAllCoaches();
        Assert.True(Field<GameObject>(popup, "m_coaches").activeSelf);
        // Back in the grid the previous button is hidden.
        Assert.False(Field<GameObject>(popup, "m_prevButton").activeSelf);
    }

    [Fact]
    public void TeamCardShowsTeamClubAndStatsDimsAndCallsBackOnce()
    {
        User user = MakeScene();
        GuildManager guilds = Host.Create<GuildManager>("Guilds");
        TeamCard card = Host.Create<TeamCard>("TeamCard");
        Transform t = card.transform;
        Host.Set(card, "m_teamName", Tmp(t, "TeamName"));
        Host.Set(card, "m_clubName", Tmp(t, "ClubName"));
        Host.Set(card, "m_canvasGroup", card.gameObject.AddComponent<CanvasGroup>());
        Host.Set(card, "m_bannerImg", Host.Create<Image>("Banner", t));
        Host.Set(card, "m_clubImg", Host.Create<Image>("Club", t));
        Host.Set(card, "m_bannerEmptySprite", Host.CreateSprite("banner_empty"));
        Host.Set(card, "m_selectionButton", Btn(t, "Select"));
        TeamStats stats = Host.Create<TeamStats>("Stats", t);
        Host.Set(stats, "m_overall", Tmp(t, "Ovr"));
        Host.Set(stats, "m_attack", Tmp(t, "Atk"));
        Host.Set(stats, "m_defence", Tmp(t, "Def"));
        Host.Set(card, "m_stats", stats);
        int clicks = 0;
        System.Action onSelected = () => clicks++;

        // Init runs twice with the same callback; the single click later counts 1, so the callback
        // is held once, not added per call.
        card.Init(user.Team, "Home Town", true, onSelected);
        card.Init(user.Team, "Home Town", true, onSelected);

        Assert.Equal("Home Town", Text(card, "m_teamName"));
        // The user belongs to no club yet, so the card shows No club and the empty banner sprite.
        Assert.Equal("No club", Text(card, "m_clubName"));
        Assert.Equal("banner_empty", Field<Image>(card, "m_clubImg").sprite.name);
        // Overall, attack and defence of the starting team: 51, 48 and 55.
        Assert.Equal(new[] { "51", "48", "55" }, new[] { Text(stats, "m_overall"), Text(stats, "m_attack"), Text(stats, "m_defence") });

        // Putting the user in the Rovers club and removing player fw_01, then refreshing, updates
        // the club fields and drops attack from 48 to 43.
        Guild club = new Guild { name = "Rovers", maxSize = 10, pennantIndex = 1 };
        Host.Set(guilds, "m_guild", club);
        user.Team.Players.Remove("fw_01");
        card.RefreshCard();

        Assert.Equal("Rovers", Text(card, "m_clubName"));
        // pennantIndex 1 selects ClubBanners[1] for the club image.
        Assert.Equal(GameData.Instance.ClubBanners[1].name, Field<Image>(card, "m_clubImg").sprite.name);
        Assert.Equal("43", Text(stats, "m_attack"));

        card.ToggleTeamCard(false);
        // Toggling the card off sets its alpha to 0.5 and disables the club image.
        Assert.Equal(0.5f, Field<CanvasGroup>(card, "m_canvasGroup").alpha);
        Assert.False(Field<Image>(card, "m_clubImg").enabled);

        card.OnClicked();
        Assert.Equal(1, clicks);
        int others = 0;
        // A new Init replaces the callback: the next click reaches only the new one, leaving the
        // first counter at 1.
        card.Init(user.Team, "Home Town", true, () => others++);
        card.OnClicked();
        Assert.Equal(new[] { 1, 1 }, new[] { clicks, others });
    }

    [Fact]
    public void BagPreviewFollowsItsSlot()
    {
        User user = MakeScene();
        BagPreviewPopupContext context = new BagPreviewPopupContext();
        // Slot 0 of a fresh user holds the free bag, of the Reward type.
        context.UpdateContext(0, user.Inventory.Bags[0]);
        Assert.Equal(BagType.Reward, context.BagType);
        Assert.Equal("freebag", context.BagProperty.id);

        user.Inventory.Bags[0] = new BagProperty { id = "silverbag" };
        // OnBagsUpdated re-reads the slot, so the silver bag now put there becomes the shown bag.
        context.OnBagsUpdated();
        Assert.Equal("silverbag", context.BagProperty.id);

        user.Inventory.Bags.Remove(0);
        // With the slot emptied, the context keeps slot 0 and the last bag it read rather than
        // clearing them.
        context.OnBagsUpdated();
        Assert.Equal(0, context.BagSlot);
        Assert.Equal("silverbag", context.BagProperty.id);
    }

    // The attack coach's detail view, as a click on its grid element opens it.
    private static CoachPopup ShowAttackCoach()
    {
        CoachPopup popup = MakeCoachPopup();
        popup.Show(null);
        Element(popup, "Attack Coach").Onclicked();
        return popup;
    }

    [Fact]
    public void CoachGridElementShowsUnlockedCoachesAndRefreshesOnALearnedSkill()
    {
        User user = LoginScene(100, 0);
        CoachPopup popup = MakeCoachPopup();
        popup.Show(null);
        CoachGridElement attack = Element(popup, "Attack Coach");
        CoachGridElement defence = Element(popup, "Defence Coach");
        // The unlocked attack coach shows its name, level 1 and +10.00%; the locked defence coach
        // has its bonus text and unlocked background disabled.
        Assert.Equal(new[] { "Attack Coach", "Level 1", "+10.00%" }, new[] { Text(attack, "m_name"), Text(attack, "m_level"), Text(attack, "m_bonus") });
        Assert.Equal("coach_attack", Field<Image>(attack, "m_icon").sprite.name);
        Assert.False(Field<TextMeshProUGUI>(defence, "m_bonus").enabled);
        Assert.False(Field<Image>(defence, "m_unlockedBG").enabled);

        CoachSkill finishing = user.Coaches[0].LevelSkills[0];
        // The string none marks no reply yet, because a successful callback passes null, as
        // Assert.Null checks below.
        string error = "none";
        user.Coaches[0].LearnSkill(finishing, e => error = e);
        SdkServer.Pump(() => error != "none");
        // Zeroing the remaining time lets FinishLearnSkill complete at once instead of after the
        // five minutes the row shows.
        finishing.LearningTime = 0f;
        user.Coaches[0].FinishLearnSkill(finishing, e => error = e);

        Assert.Null(error);
        // The grid element updated itself with no further call to the popup: level 1 at +10.00%
        // became level 2 at +12.50%.
        Assert.Equal(new[] { "Level 2", "+12.50%" }, new[] { Text(attack, "m_level"), Text(attack, "m_bonus") });
    }

    [Fact]
    public void TrainSpendsTheCurrencyCountsDownAndFinishesOnce()
    {
        User user = LoginScene(100, 0);
        CoachPopup popup = ShowAttackCoach();
        CoachSkillElement row = popup.CoachSkillElements[0];
        CoachSkill finishing = user.Coaches[0].LevelSkills[0];
        // The first skill costs 100 coins and five minutes, so LoginScene(100, 0) gives exactly
        // enough.
        Assert.Equal(new[] { "100", "00:05:00", "Train" }, new[] { Text(row, "m_upgradeValue"), Text(row, "m_upgradeTimer"), Text(row, "m_upgradeLabel") });
        Assert.Equal("coins", Field<Image>(row, "m_upgradeCurrency").sprite.name);
        int learned = 0;
        // Counting OnSkillLearned shows the skill finishes once, although several frames run after
        // its time is up.
        user.Coaches[0].OnSkillLearned += () => learned++;

        row.OnActionClicked();
        SdkServer.Pump(() => finishing.IsLearning);
        // Starting costs the whole 100 coins, leaving 0.
        SdkServer.Pump(() => Inventory.GetCount("coins") == 0);

        // While learning, the action becomes Hurry, priced in fury points and free for this first
        // skill.
        Assert.Equal(new[] { "FREE", "Hurry" }, new[] { Text(row, "m_upgradeValue"), Text(row, "m_upgradeLabel") });
        Assert.Equal("fury_points", Field<Image>(row, "m_upgradeCurrency").sprite.name);
        // LearningTime is set directly and one step redraws the row from it; the timer then shows
        // 00:00:04.
        finishing.LearningTime = 4.5f;
        Host.Step();
        Assert.Equal("00:00:04", Text(row, "m_upgradeTimer"));
        Assert.Equal("0%", Text(row, "m_progress"));

        // 0.2 s remain and the 300 ms sleep outlasts them before three frames run.
        finishing.LearningTime = 0.2f;
        Thread.Sleep(300);
        Host.Frames(3);

        Assert.Equal(1, learned);
        Assert.Equal("100%", Text(row, "m_progress"));
        Assert.True(finishing.IsLearned);
        // Learning the first skill raises the coach to level 2, the detail bonus reads +12.50%,
        // the row swaps to its learned group and its layout height becomes 168.
        Assert.Equal(2, user.Coaches[0].Level);
        Assert.True(Field<GameObject>(row, "m_learnedGroup").activeSelf);
        Assert.False(Field<GameObject>(row, "m_unlearnedGroup").activeSelf);
        Assert.Equal(168f, row.GetComponent<LayoutElement>().preferredHeight);
        Assert.Equal("+12.50%", Text(popup, "m_coachBonus"));
    }

    [Fact]
    public void TheLearningRowFreezesWhileOffline()
    {
        User user = LoginScene(500, 0);
        CoachPopup popup = ShowAttackCoach();
        CoachSkillElement row = popup.CoachSkillElements[0];
        row.OnActionClicked();
        SdkServer.Pump(() => user.Coaches[0].LevelSkills[0].IsLearning);
        // With 30 s left and one step, the timer text is recorded as the value shown while online.
        user.Coaches[0].LevelSkills[0].LearningTime = 30f;
        Host.Step();
        string timer = Text(row, "m_upgradeTimer");

        // Resetting the server takes the client offline; then more than a second of real time and
        // two frames pass, and the timer must still show the recorded text.
        Server.Reset();
        SdkServer.Pump(() => !Manager.IsOnline);
        Thread.Sleep(1100);
        Host.Frames(2);

        Assert.Equal(timer, Text(row, "m_upgradeTimer"));
    }

    [Fact]
    public void TrainWithoutEnoughCurrencyOrOutOfOrderShowsAPopup()
    {
        User user = LoginScene(99, 0);
        CoachPopup popup = ShowAttackCoach();

        // 99 coins is one short of the 100 the first skill costs: a Not enough coins message shows
        // and nothing starts learning.
        popup.CoachSkillElements[0].OnActionClicked();

        Assert.Equal(new[] { "Not enough coins", "You need more coins for Finishing." }, new[] { Text(Message(), "m_title"), Text(Message(), "m_content") });
        Assert.False(user.Coaches[0].LevelSkills[0].IsLearning);

        Server.SetPlayerProps(Manager.LocalPlayer.Key, new Dictionary<string, object> { { "inv_coins", 1000L } });
        SdkServer.Pump(() => Inventory.GetCount("coins") == 1000);
        // With coins enough, the second skill is tried before the first is learned; an error
        // message shows and the 1000 coins stay untouched.
        popup.CoachSkillElements[1].OnActionClicked();

        Assert.Equal(new[] { "Error", "Learn the skill before this one first." }, new[] { Text(Message(), "m_title"), Text(Message(), "m_content") });
        Assert.Equal(1000, Inventory.GetCount("coins"));
    }

    [Fact]
    public void HurryConfirmsSpendsFuryPointsAndFinishes()
    {
        User user = LoginScene(500, 40);
        Coach coach = user.Coaches[0];
        CoachPopup popup = ShowAttackCoach();
        popup.CoachSkillElements[0].OnActionClicked();
        SdkServer.Pump(() => coach.LevelSkills[0].IsLearning);
        coach.LevelSkills[0].LearningTime = 0f;
        // No time left and two frames let the first skill finish, which the second needs before it
        // can start.
        Host.Frames(2);
        CoachSkillElement row = popup.CoachSkillElements[1];
        row.OnActionClicked();
        SdkServer.Pump(() => coach.LevelSkills[1].IsLearning);
        // The second skill's hurry costs 30 fury points.
        Assert.Equal("30", Text(row, "m_upgradeValue"));

        // A click on a row that is already learning asks to hurry through the confirm popup.
        row.OnActionClicked();
        Assert.Equal("Finish Crossing now?", Text(Confirm(), "m_content"));
        Confirm().OnOkClicked();
        SdkServer.Pump(() => coach.LevelSkills[1].IsLearned);

        Assert.False(Confirm().gameObject.activeSelf);
        // 40 fury points minus the 30 hurry cost leave 10.
        SdkServer.Pump(() => Inventory.GetCount("fury_points") == 10);
        // Level 3 bonus: across these tests it goes +10.00%, +12.50%, +15.00%, 2.50 points per
        // level.
        Assert.Equal("+15.00%", Text(popup, "m_coachBonus"));
        Assert.True(Field<GameObject>(row, "m_learnedGroup").activeSelf);
    }

    [Fact]
    public void HurryWithoutFuryPointsShowsTheNoCurrencyPopup()
    {
        User user = LoginScene(500, 0);
        Coach coach = user.Coaches[0];
        CoachPopup popup = ShowAttackCoach();
        popup.CoachSkillElements[0].OnActionClicked();
        SdkServer.Pump(() => coach.LevelSkills[0].IsLearning);
        // The first skill's hurry is free, so OK finishes it with 0 fury points, and IsLearned
        // holds right after without a pump.
        popup.CoachSkillElements[0].OnActionClicked();
        Confirm().OnOkClicked();
        Assert.True(coach.LevelSkills[0].IsLearned);
        CoachSkillElement row = popup.CoachSkillElements[1];
        row.OnActionClicked();
        SdkServer.Pump(() => coach.LevelSkills[1].IsLearning);

        // The second skill's hurry costs 30 fury points, which 0 cannot pay: the confirm closes,
        // the Not enough fury points message shows and the skill keeps learning.
        row.OnActionClicked();
        Confirm().OnOkClicked();

        Assert.False(Confirm().gameObject.activeSelf);
        Assert.Equal("Not enough fury points", Text(Message(), "m_title"));
        Assert.True(coach.LevelSkills[1].IsLearning);
    }

    // A club of the logged-in player, who is an admin when asked, with the clubs panel's options.
    private ClubChatOptions MakeClub(bool admin, int maxSize)
    {
        // The club has the local player as its only member, so memberCount starts at 1 and a
        // maxSize of 1 makes it full.
        LoginScene(0, 0);
        Host.Create<ChatManager>("Chat");
        Guild club = new Guild { name = "Rovers", maxSize = maxSize };
        club.members.Add(new GuildMember { key = Manager.LocalPlayer.Key, admin = admin });
        Host.Set(Host.Create<GuildManager>("Guilds"), "m_guild", club);
        // The options start inactive, and the tests read their active state to see whether a click
        // opened or closed them; they are set on the clubs panel, and the panel on the main menu.
        ClubChatOptions options = Host.Create<ClubChatOptions>("ClubChatOptions", null, false);
        ClubsPanel panel = Host.Set(Host.Create<ClubsPanel>("ClubsPanel"), "m_clubChatOptions", options);
        Host.Set(Host.Create<MainMenuController>("MainMenu"), "m_clubsPanel", panel);
        return options;
    }

    /// <summary>
    /// Keys are strings: 555 is numeric and is later stored as member key 555, while abc is not
    /// numeric.
    /// </summary>
    private static ClubJoinRequest Request(string key)
    {
        ClubJoinRequest r = Host.Create<ClubJoinRequest>("Request");
        r.Key = key;
        return r;
    }

    private List<string> Room(string name)
    {
        // Each message of the named channel as sender key, colon, text.
        return Server.ChannelMessages(name).ConvertAll(m => m.PKeySender + ":" + m.Text);
    }

    [Fact]
    public void ClubJoinRequestOpensTheOptionsOnlyForAnAdmin()
    {
        ClubChatOptions options = MakeClub(false, 10);
        ClubJoinRequest request = Request("555");
        // A non-admin click leaves the options closed; once the local member is made admin, the
        // same click opens them and records the request as CurrenyClubJoinRequest.
        request.OnItemClicked();
        Assert.False(options.gameObject.activeSelf);

        GuildManager.Instance.GetGuild().GetLocalMember().admin = true;
        request.OnItemClicked();

        Assert.True(options.gameObject.activeSelf);
        Assert.Same(request, ClubJoinRequest.CurrenyClubJoinRequest);
    }

    [Fact]
    public void AcceptAdmitsTheRequesterAndPostsToTheClubRoom()
    {
        ClubChatOptions options = MakeClub(true, 10);
        Request("555").OnItemClicked();

        // Accepting adds the requester as the second member, posts one message with the requester
        // key in the Rovers room and closes the options.
        options.OnAcceptClicked();
        SdkServer.Pump(() => Server.ChannelMessages("Rovers").Count == 1);

        Assert.Equal(2, GuildManager.Instance.GetGuild().memberCount);
        Assert.Equal(555, GuildManager.Instance.GetGuild().members[1].key);
        Assert.Equal(new List<string> { Manager.LocalPlayer.Key + ":DECLINE_GUILD:555" }, Room("Rovers"));
        Assert.False(options.gameObject.activeSelf);
    }

    [Fact]
    public void AcceptIntoAFullClubShowsTheMessageAndABadKeyChangesNothing()
    {
        ClubChatOptions options = MakeClub(true, 1);
        Request("555").OnItemClicked();

        // With maxSize 1 the club is full: an Info message names the club and the options stay
        // open.
        options.OnAcceptClicked();

        Assert.Equal(new[] { "Info", "Rovers is full." }, new[] { Text(Message(), "m_title"), Text(Message(), "m_content") });
        Assert.True(options.gameObject.activeSelf);

        GuildManager.Instance.GetGuild().maxSize = 10;
        Request("abc").OnItemClicked();
        // Key abc is accepted into a club with room; the test settles the server rather than
        // pumping on a condition, then finds no new member, no message and the options still open.
        options.OnAcceptClicked();
        SdkServer.Settle();

        Assert.Equal(1, GuildManager.Instance.GetGuild().memberCount);
        Assert.Empty(Room("Rovers"));
        Assert.True(options.gameObject.activeSelf);
    }

    [Fact]
    public void DeclinePostsTheDeclineMessage()
    {
        ClubChatOptions options = MakeClub(true, 10);
        Request("abc").OnItemClicked();

        // Declining posts DECLINE_GUILD with the requester key, adds no member and closes the
        // options.
        options.OnDeclineClicked();
        SdkServer.Pump(() => Server.ChannelMessages("Rovers").Count == 1);

        Assert.Equal(new List<string> { Manager.LocalPlayer.Key + ":DECLINE_GUILD:abc" }, Room("Rovers"));
        Assert.Equal(1, GuildManager.Instance.GetGuild().memberCount);
        Assert.False(options.gameObject.activeSelf);
    }

    private static DeltaDNAController MakeAnalytics()
    {
        DeltaDNAController dna = Host.Create<DeltaDNAController>("DeltaDNA");
        // The log channel is named Analytics, the prefix the controller's error lines carry in
        // Host.Logs.
        return Host.Set(dna, "m_logChannel", Host.Set(new PMLogChannel(), "m_channelName", "Analytics"));
    }

    private static string Recorded(int index)
    {
        // The event at the given index among those the DDNA instance recorded, in its text form.
        return DDNA.Instance.Events[index].ToString();
    }

    [Fact]
    public void DeltaDNAStartsOnceUnderThePlayerKeyWithThePushHandlers()
    {
        User user = LoginScene(0, 0);
        DeltaDNAController dna = MakeAnalytics();

        dna.Init(user.Key);
        // The second Init with key 7 does not restart the SDK under it: UserID stays the user's
        // key.
        dna.Init(7);
        dna.RegisterForPushNotifications();

        Assert.True(DDNA.Instance.HasStarted);
        Assert.Equal(user.Key.ToString(), DDNA.Instance.UserID);
        Assert.Equal("YOUR_PRODUCTION_ENVIRONMENT_KEY", DDNA.Instance.EnvironmentKey);
        Assert.Equal(DeltaDNA.Logger.Level.ERROR, DDNA.Instance.LoggingLevel);
        // No push service is available, so the token requests for both platforms log errors, while
        // Android notifications still register.
        Assert.Contains("Error: [Analytics] Failed getting an iOS registration token: no push service", Host.Logs);
        Assert.Contains("Error: [Analytics] Failed getting an Android registration token: no push service", Host.Logs);
        Assert.True(DDNA.Instance.AndroidNotifications.Registered);

        // Unregistering leaves neither platform registered.
        dna.UnRegisterForPushNotifications();

        Assert.False(DDNA.Instance.IosNotifications.Registered);
        Assert.False(DDNA.Instance.AndroidNotifications.Registered);
    }

    [Fact]
    public void DeltaDNARecordMethodsSendTheirEvents()
    {
        User user = LoginScene(0, 0);
        DeltaDNAController dna = MakeAnalytics();
        dna.Init(user.Key);

        dna.StartMatch();
        dna.StartMatchWithPlayers(user.Team);
        dna.StartMatchWithCard(new List<TacticalCard> { new TacticalCard { ID = "tackle_card" }, new TacticalCard { ID = "long_ball" } });
        dna.RecordSimulationImpactEvents(new List<StringEventArgExtend>
        {
            new StringEventArgExtend { payload1 = "shot_card", payload2 = "Perfect", payload3 = "1.5" },
            new StringEventArgExtend { payload1 = "pass_card", payload2 = "Good", payload3 = "2" },
        });
        dna.RecordSimulationCardDeckEvents(new Dictionary<string, int> { { "long_ball", 2 } });
        dna.ResourceSinkSpent("coins", 100f, "skill", "Finishing");
        dna.RecoverPlayerCondition();
        dna.PostMatchResultDraw(true, "league_1");
        dna.IAPFailure("p");

        // 13 events: startMatch at 0, the players' events from 1, the card event at 7, one event
        // at 8 (playShotCard) from the two impact results, the deck at 9, then the sink, recovery
        // and result at 10 to 12; nothing follows the result, so the IAP failure adds none.
        Assert.Equal(13, DDNA.Instance.Events.Count);
        Assert.Equal("startMatch {userLevel=1}", Recorded(0));
        Assert.Equal("startMatchWithPlayers {playerID=gk_01, playerName=Ray Moss, playerLevel=1}", Recorded(1));
        Assert.Equal("startMatchWithCard {tacticalCard1=tackle_card, tacticalCard2=long_ball}", Recorded(7));
        Assert.Equal("playShotCard {impactCardResult=Perfect, impactCardValue=1.5}", Recorded(8));
        Assert.Equal("cardDeck {cardPlayedName=long_ball, cardPlayedCount=2}", Recorded(9));
        Assert.Equal("resourceSinkSpent {virtualCurrencyName=coins, virtualCurrencyAmount=100, purchaseType=skill, purchaseReason=Finishing}", Recorded(10));
        Assert.Equal("recoverTeamCondition {}", Recorded(11));
        Assert.Equal("matchResult {result=Draw, matchEventID=league_1, isEvent=True}", Recorded(12));
        // Each recorded event is also logged with the [DDNA] prefix.
        Assert.Contains("[DDNA] matchResult {result=Draw, matchEventID=league_1, isEvent=True}", Host.Logs);
    }

    [Fact]
    public void SetTestGroupAndErrorEventStartTheSdkFirst()
    {
        DeltaDNAController dna = MakeAnalytics();

        // SetTestGroup before any Init starts the SDK under user 0; the later Init(42) then
        // switches it to 42, and the test group event comes before the error event.
        dna.SetTestGroup(3);
        Assert.Equal("0", DDNA.Instance.UserID);
        dna.Init(42);
        dna.ErrorEvent("boom");

        Assert.Equal("42", DDNA.Instance.UserID);
        Assert.Equal(new[] { "testGroup {groupNumber=3}", "errorEvent {reason=boom}" }, DDNA.Instance.Events.ConvertAll(e => e.ToString()));
    }
}
