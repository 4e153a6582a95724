/*
 * Builds UI components in a scene host, assigns their serialized fields by name through Host.Set,
 * and advances frames and time with Host.Step and Host.RunFor. The tests then check what the
 * popups, the back-button stack, tooltips, the news banner, the region picker and one animator
 * state do. The helpers at the top create labelled text children, buttons and a popup laid out as
 * its prefab holds it. MakeUI and MakeTooltipManager build the managers that the later tests reach
 * through. Private fields are read back with Host.Get, and the host records animator triggers, log
 * lines and opened URLs for the assertions. Time.timeScale is changed in places to show which
 * animations ignore it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DG.Tweening;
using EngineHost;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class FoundationTests : SceneTest
{
    /// <summary>
    /// Creates a TextMeshPro child and presets its text, so a test can tell whether a later call
    /// kept the prefab text or replaced it.
    /// </summary>
    private static TextMeshProUGUI Tmp(Transform parent, string name, string text = "")
    {
        TextMeshProUGUI t = Host.Create<TextMeshProUGUI>(name, parent);
        t.text = text;
        return t;
    }

    private static Text Label(Transform parent, string name, string text)
    {
        Text t = Host.Create<Text>(name, parent);
        t.text = text;
        return t;
    }

    /// <summary>
    /// Adds an Image and stores it as the button's target graphic. Button.image reads that graphic,
    /// and the reject-button sprite assertions depend on it.
    /// </summary>
    private static Button Btn(Transform parent, string name)
    {
        Button b = Host.Create<Button>(name, parent);
        return Host.Set(b, "m_TargetGraphic", b.gameObject.AddComponent<Image>());
    }

    /// <summary>
    /// Reads a private or serialized field through the host and casts it to T. A wrong T throws
    /// InvalidCastException.
    /// </summary>
    private static T Field<T>(object target, string field) { return (T)Host.Get(target, field); }

    // An IPopup as its prefab holds it: inactive, with prefab texts, three buttons and an animator.
    private static IPopup MakePopup(string name)
    {
        IPopup p = Host.Create<IPopup>(name, null, false);
        Transform t = p.transform;
        Host.Set(p, "m_title", Tmp(t, "Title", "Prefab title"));
        Host.Set(p, "m_content", Tmp(t, "Content", "Prefab content"));
        Host.Set(p, "m_okText", Tmp(t, "OkText", "OK"));
        Host.Set(p, "m_rejectButtonText", Tmp(t, "RejectText", "No"));
        Host.Set(p, "m_okButton", Btn(t, "Ok"));
        Host.Set(p, "m_rejectButton", Btn(t, "Reject"));
        Host.Set(p, "m_cancelButton", Btn(t, "Close"));
        Host.Set(p, "m_animator", p.gameObject.AddComponent<Animator>());
        Host.Set(p, "m_redButtonSprite", Host.CreateSprite("button_red"));
        return Host.Set(p, "m_blueButtonSprite", Host.CreateSprite("button_blue"));
    }

    private static string Text(IPopup p, string field) { return Field<TextMeshProUGUI>(p, field).text; }

    /// <summary>
    /// The localisation object is created before the UI manager. The two popups assigned here are
    /// the ones that ShowMessagePopup and ShowConfirmPopup fill in.
    /// </summary>
    private static UIManager MakeUI()
    {
        Host.Create<MeltaLorLocalisation>("Localisation");
        UIManager ui = Host.Create<UIManager>("UI");
        Host.Set(ui, "m_messagePopup", MakePopup("MessagePopup"));
        return Host.Set(ui, "m_confirmPopup", MakePopup("ConfirmPopup"));
    }

    [Fact]
    public void BasePopupScalesInWhilePausedAndShrinksAwayOnHide()
    {
        // Created inactive, as the popup prefab is. Show is expected to activate it.
        BasePopup popup = Host.Create<BasePopup>("Popup", null, false);
        Transform panel = Host.Create<Transform>("Panel", popup.transform);
        Host.Set(popup, "m_panel", panel);
        Host.Set(popup, "m_title", Label(panel, "Title", "Prefab title"));
        Host.Set(popup, "m_content", Label(panel, "Content", "Prefab content"));
        Host.Set(popup, "m_okText", Label(panel, "OkText", "OK"));
        Host.Set(popup, "m_cancelText", Label(panel, "CancelText", "Cancel"));
        // A zero time scale shows that the open scale animation still advances, so it must run on
        // unscaled time.
        Time.timeScale = 0f;

        // Null arguments keep the prefab text, so only the title and the OK label change, as the
        // next assertion lists.
        popup.Show("Quit match?", null, "Yes", null);

        Assert.True(popup.gameObject.activeSelf);
        Assert.Equal(new[] { "Quit match?", "Prefab content", "Yes", "Cancel" },
            new[] { "m_title", "m_content", "m_okText", "m_cancelText" }.Select(f => Field<Text>(popup, f).text));
        // The panel starts at zero scale and reaches full scale somewhere between 0.2 and 0.3
        // seconds later.
        Assert.Equal(Vector3.zero, panel.localScale);
        Host.RunFor(0.2f);
        Assert.InRange(panel.localScale.x, 0.01f, 0.99f);
        Host.RunFor(0.1f);
        Assert.Equal(Vector3.one, panel.localScale);

        Time.timeScale = 1f;
        // Hide starts shrinking the panel. Calling Show part way through the shrink must cancel
        // it, leaving the popup active at full scale after 0.5 seconds.
        popup.Hide();
        Host.RunFor(0.1f);
        Assert.InRange(panel.localScale.x, 0.01f, 0.99f);
        popup.Show(null, null, null, null, false);
        Host.RunFor(0.5f);
        Assert.True(popup.gameObject.activeSelf);
        Assert.Equal(Vector3.one, panel.localScale);

        // A completed hide leaves the panel at zero scale and deactivates the object, which is the
        // state the next Show starts from.
        popup.Hide();
        Host.RunFor(0.3f);
        Assert.False(popup.gameObject.activeSelf);
        Assert.Equal(Vector3.zero, panel.localScale);

        // The hide animation also ignores a zero time scale: the panel is mid-shrink after 0.1 s
        // and gone after 0.3 s.
        Time.timeScale = 0f;
        popup.Show(null, null, null, null);
        Host.RunFor(0.3f);
        popup.Hide();
        Host.RunFor(0.1f);
        Assert.InRange(panel.localScale.x, 0.01f, 0.99f);
        Host.RunFor(0.2f);
        Assert.False(popup.gameObject.activeSelf);
        Assert.Equal(Vector3.zero, panel.localScale);
    }

    [Fact]
    public void BasePopupButtonsCallTheirReceiversOrWarn()
    {
        BasePopup popup = Host.Create<BasePopup>("Popup");
        List<string> calls = new List<string>();

        // With no receivers set, clicks log a warning instead of throwing. Once actions are
        // assigned, each runs once, in click order.
        popup.OnOkClicked();
        popup.OnCancelClicked();
        popup.OnOk = () => calls.Add("ok");
        popup.OnCancel = () => calls.Add("cancel");
        popup.OnOkClicked();
        popup.OnCancelClicked();

        Assert.Equal(new[] { "ok", "cancel" }, calls);
        Assert.Contains("Warning: Ok Button clicked with no receiver!", Host.Logs);
        Assert.Contains("Warning: Cancel Button clicked with no receiver!", Host.Logs);
    }

    [Fact]
    public void IPopupShowsItsButtonsAndTheBackButtonHidesIt()
    {
        UIManager ui = MakeUI();
        IPopup popup = MakePopup("Popup");
        // Assigned as the popup's close animation. It is a 0.2 s from-tween, so the popup grows
        // from zero scale to one within 0.25 s.
        DOTweenAnimation open = popup.gameObject.AddComponent<DOTweenAnimation>();
        open.id = "open";
        open.duration = 0.2f;
        open.isFrom = true;
        Host.Set(popup, "m_closeAnimation", open);
        bool closed = false;
        popup.OnClose = () => closed = true;

        // With these trailing flags the popup hides its cancel button, paints the reject button
        // blue and registers Hide as the back-button handler. The null OK text keeps the prefab
        // "OK".
        popup.Show("Sell player?", "He leaves the squad.", null, "Keep", false, true, true);
        Assert.Equal(Vector3.zero, popup.transform.localScale);
        Host.RunFor(0.1f);
        Assert.InRange(popup.transform.localScale.x, 0.01f, 0.99f);
        Host.RunFor(0.15f);
        Assert.Equal(Vector3.one, popup.transform.localScale);

        Assert.True(popup.gameObject.activeSelf);
        Assert.Equal(new[] { "Sell player?", "He leaves the squad.", "OK", "Keep" },
            new[] { Text(popup, "m_title"), Text(popup, "m_content"), Text(popup, "m_okText"), Text(popup, "m_rejectButtonText") });
        Assert.False(popup.CancelButton.gameObject.activeSelf);
        Assert.Equal("button_blue", Field<Button>(popup, "m_rejectButton").image.sprite.name);
        Assert.Equal(new Action(popup.Hide), ui.InputManager.AndroidBackButtonCallbacks.Callback);
        Assert.Equal(new[] { "Show" }, Host.Triggers(Field<Animator>(popup, "m_animator")));

        // Pressing Escape reaches the back-button handler. One Step lets the input manager run the
        // registered Hide, which deactivates the popup, invokes OnClose and clears the callback.
        Host.PressKey(KeyCode.Escape);
        Host.Step();

        Assert.False(popup.gameObject.activeSelf);
        Assert.True(closed);
        Assert.Null(ui.InputManager.AndroidBackButtonCallbacks.Callback);
    }

    [Fact]
    public void IPopupOkLeavesItOpenCancelHidesFirstAndTitleCanBeDropped()
    {
        IPopup popup = MakePopup("Popup");
        List<string> calls = new List<string>();
        popup.OnOk = () => calls.Add("ok");
        popup.OnCancel = () => calls.Add("cancel");
        popup.OnClose = () => calls.Add("close");

        // A null title hides the title object. The four-argument Show leaves the cancel button
        // visible and the reject button red.
        popup.Show(null, "Body", "Go", null);
        popup.SetContent("Changed");
        // OK only invokes OnOk, so the popup stays open. SetContent after Show replaces the
        // content text.
        popup.OnOkClicked();

        Assert.False(Field<TextMeshProUGUI>(popup, "m_title").gameObject.activeSelf);
        Assert.True(popup.CancelButton.gameObject.activeSelf);
        Assert.Equal("button_red", Field<Button>(popup, "m_rejectButton").image.sprite.name);
        Assert.Equal("Changed", Text(popup, "m_content"));
        Assert.True(popup.gameObject.activeSelf);

        popup.SetCancelButtonColorToBlue();
        Assert.Equal("button_blue", Field<Button>(popup, "m_rejectButton").image.sprite.name);
        // Cancel hides the popup first, which raises OnClose, and then runs OnCancel; this gives
        // the close-before-cancel order asserted below.
        popup.OnCancelClicked();

        Assert.False(popup.gameObject.activeSelf);
        Assert.Equal(new[] { "ok", "close", "cancel" }, calls);
        // A non-null title on the next Show reactivates the title object that the earlier call
        // hid.
        popup.Show("Again", null, null, null);
        Assert.True(Field<TextMeshProUGUI>(popup, "m_title").gameObject.activeSelf);
    }

    [Fact]
    public void UIManagerMessageAndConfirmPopupsShowTheirTexts()
    {
        UIManager ui = MakeUI();
        IPopup message = Field<IPopup>(ui, "m_messagePopup");
        IPopup confirm = Field<IPopup>(ui, "m_confirmPopup");

        // The message popup shows only OK, and pressing OK closes it.
        ui.ShowMessagePopup("Info", "The club is full.");
        Assert.Equal("Info", Text(message, "m_title"));
        Assert.Equal("The club is full.", Text(message, "m_content"));
        Assert.False(Field<Button>(message, "m_rejectButton").gameObject.activeSelf);
        message.OnOkClicked();
        Assert.False(message.gameObject.activeSelf);

        IPopup confirmed = null;
        // The confirm popup has no title. OK passes the popup itself to the callback and leaves it
        // open, so the caller decides when to hide it.
        ui.ShowConfirmPopup("Hurry for 5 fury points?", p => confirmed = p);
        Assert.False(Field<TextMeshProUGUI>(confirm, "m_title").gameObject.activeSelf);
        Assert.Equal("Hurry for 5 fury points?", Text(confirm, "m_content"));
        confirm.OnOkClicked();
        Assert.Same(confirm, confirmed);
        Assert.True(confirm.gameObject.activeSelf);
    }

    [Fact]
    public void BackButtonRunsTheLatestHandlerAndHandsBackOnRemove()
    {
        // The back-button callbacks behave as a stack: setting Callback pushes a handler, and only
        // the latest one runs.
        UIManager ui = Host.Create<UIManager>("UI");
        InputManager.BackButtonCallbacks callbacks = ui.InputManager.AndroidBackButtonCallbacks;
        List<string> calls = new List<string>();
        Action outer = () => calls.Add("outer");
        Action inner = () => calls.Add("inner");

        callbacks.Callback = outer;
        callbacks.Callback = inner;
        // One Escape press runs the handler once, even across two Steps, so the second Step adds
        // nothing.
        Host.PressKey(KeyCode.Escape);
        Host.Step();
        Host.Step();
        // Removing the top handler hands the back button to the one beneath it, so the next press
        // runs outer.
        callbacks.Remove(inner);
        Host.PressKey(KeyCode.Escape);
        Host.Step();
        // Here inner is pushed under outer. Removing inner leaves outer on top, so the last press
        // also runs outer.
        callbacks.Callback = inner;
        callbacks.Callback = outer;
        callbacks.Remove(inner);
        Host.PressKey(KeyCode.Escape);
        Host.Step();

        Assert.Equal(new[] { "inner", "outer", "outer" }, calls);
    }

    /// <summary>
    /// A tooltip prefab with its animator and text. The name of a built tooltip later shows which
    /// prefab a style chose.
    /// </summary>
    private static GameObject TooltipPrefab(string name)
    {
        TooltipController prefab = Host.Create<TooltipController>(name);
        Host.Set(prefab, "m_animator", prefab.gameObject.AddComponent<Animator>());
        Host.Set(prefab, "m_text", Tmp(prefab.transform, "Text"));
        return prefab.gameObject;
    }

    // A tooltip prefab per style, a helper prefab with one arrow per position, and the manager holding them.
    private static TooltipManager MakeTooltipManager()
    {
        Host.Create<MeltaLorLocalisation>("Localisation");
        TooltipHelper helper = Host.Create<TooltipHelper>("HelperPrefab");
        Host.Set(helper, "m_text", Tmp(helper.transform, "Text"));
        Host.Set(helper, "m_arrows", Enumerable.Range(0, 4).Select(i => new GameObject("Arrow" + i)).ToArray());
        foreach (GameObject arrow in Field<GameObject[]>(helper, "m_arrows")) arrow.transform.SetParent(helper.transform);
        TooltipDefinitions definitions = new TooltipDefinitions { m_singleLinePrefab = TooltipPrefab("SingleLine"), m_multiLinePrefab = TooltipPrefab("MultiLine"),
            m_largeMultiLinePrefab = TooltipPrefab("LargeMultiLine"), m_tooltipHelperPrefab = helper };
        // Created inactive so the definitions are in place before it is activated. The Step after
        // activation lets its first frame run, and that leaves the inactive helper the later test
        // finds as its first child.
        TooltipManager manager = Host.Create<TooltipManager>("Tooltips", null, false);
        Host.Set(manager, "m_tooltipDefinitions", definitions);
        manager.gameObject.SetActive(true);
        Host.Step();
        return manager;
    }

    [Fact]
    public void BuiltTooltipShowsAndHidesByPredicatesTimeoutAndTaps()
    {
        TooltipManager manager = MakeTooltipManager();
        RectTransform canvas = Host.Create<RectTransform>("Canvas");
        bool show = false, hide = false;
        int taps = 0;

        // The builder parents the tooltip to the canvas, localises the text id, and sets the
        // anchor, a 5 s timeout, the show and hide predicates and a tap action. With no style
        // chosen, Build uses the single-line prefab.
        TooltipController tooltip = manager.NewBuilderInstance().Parent(canvas).Text("ID_INFO").SetAnchor(TooltipBuilder.Anchor.TopLeft)
            .Timeout(5f).ShouldShow(() => show).ShouldHide(() => hide).OnClick(() => taps++).Build();
        Animator animator = Field<Animator>(tooltip, "m_animator");

        Assert.Same(canvas, tooltip.transform.parent);
        Assert.Equal("Info", Field<TextMeshProUGUI>(tooltip, "m_text").text);
        // The predicates are polled each frame. A false show keeps the tooltip hidden; a true show
        // makes it visible and current; a true hide hides it and clears the manager's current
        // tooltip.
        Host.Step();
        Assert.False(tooltip.IsVisible());
        show = true;
        Host.Step();
        Assert.True(tooltip.IsVisible());
        Assert.Same(tooltip, manager.GetCurrentTooltip());
        hide = true;
        Host.Step();
        Assert.False(tooltip.IsVisible());
        Assert.Null(manager.GetCurrentTooltip());
        // The tap action still runs while the tooltip is hidden.
        tooltip.OnClick();
        Assert.Equal(1, taps);

        // Show is still true during this Step, so the tooltip reappears. Clearing show afterwards
        // does not hide it; only the 5 s timeout does.
        hide = false;
        Host.Step();
        show = false;
        Assert.True(tooltip.IsVisible());
        Host.RunFor(5f);
        Assert.False(tooltip.IsVisible());
        // The anchor trigger fires once on build, followed by one Show and one Hide for each
        // visible period.
        Assert.Equal(new[] { "SetAlignTopLeft", "Show", "Hide", "Show", "Hide" }, Host.Triggers(animator));

        // Each style builds from its own prefab, so the clone's name starts with that prefab's
        // name.
        Assert.StartsWith("SingleLine", tooltip.name);
        Assert.StartsWith("MultiLine", manager.NewBuilderInstance().Parent(canvas).Style(TooltipController.Style.MultiLine).Build().name);
        Assert.StartsWith("LargeMultiLine", manager.NewBuilderInstance().Parent(canvas).Style(TooltipController.Style.LargeMultiLine).Build().name);
    }

    [Fact]
    public void OnlyOneTooltipIsCurrentAndTheHelperShowsAtAWorldPosition()
    {
        TooltipManager manager = MakeTooltipManager();
        RectTransform canvas = Host.Create<RectTransform>("Canvas");
        TooltipController first = manager.NewBuilderInstance().Parent(canvas).Text("ID_INFO").Build();
        TooltipController second = manager.NewBuilderInstance().Parent(canvas).Text("ID_UNKNOWN").Build();

        // After both are registered and the second is unregistered, only the first is visible.
        manager.RegisterTooltip(first);
        manager.RegisterTooltip(second);
        manager.UnregisterTooltip(second);
        Assert.True(first.IsVisible());
        Assert.False(second.IsVisible());
        // An id the localisation does not know yields an empty text.
        Assert.Equal("", Field<TextMeshProUGUI>(second, "m_text").text);
        // Once the first is unregistered, registering the second hides the first and makes the
        // second current.
        manager.UnregisterTooltip(first);
        manager.RegisterTooltip(second);
        Assert.False(first.IsVisible());
        Assert.Same(second, manager.GetCurrentTooltip());

        // The helper is the manager's first child and stays inactive until ShowTooltipHelper is
        // called.
        TooltipHelper helper = manager.transform.GetChild(0).GetComponent<TooltipHelper>();
        Assert.False(helper.gameObject.activeSelf);
        // The helper moves to the given world position, shows the localised text and activates
        // only the arrow for the requested side, which is index 2 for Left.
        manager.ShowTooltipHelper("ID_INTERNATIONAL", new Vector3(3f, 4f, 0f), TooltipHelper.TooltipArrowPosition.Left);

        Assert.True(helper.gameObject.activeSelf);
        Assert.Equal(new Vector3(3f, 4f, 0f), helper.transform.position);
        Assert.Equal("International", Field<TextMeshProUGUI>(helper, "m_text").text);
        Assert.Equal(new[] { false, false, true, false }, Field<GameObject[]>(helper, "m_arrows").Select(a => a.activeSelf));
    }

    private static NewsBanner MakeBanner()
    {
        NewsBanner banner = Host.Create<NewsBanner>("News", null, false);
        Transform t = banner.transform;
        Host.Set(banner, "m_image", Host.Create<Image>("Image", t));
        // Each banner text is a TextMeshPro child named after its field.
        foreach (string f in new[] { "m_timestamp", "m_title", "m_body", "m_messageTitle", "m_messageTimeStamp", "m_messageAuthor" }) Host.Set(banner, f, Tmp(t, f));
        Host.Set(banner, "m_leftButton", new GameObject("Left"));
        Host.Set(banner, "m_rightButton", new GameObject("Right"));
        Host.Set(banner, "m_newsContainer", new GameObject("NewsContainer"));
        // The large-message view is a canvas that starts disabled; opening a patch item enables
        // it.
        Canvas messageCanvas = Host.Create<Canvas>("MessageContent");
        messageCanvas.enabled = false;
        Host.Set(banner, "m_messageContent", messageCanvas.gameObject);
        InboxMessageLarge inbox = Host.Create<InboxMessageLarge>("Inbox");
        Host.Set(inbox, "m_message", Tmp(inbox.transform, "Message"));
        return Host.Set(banner, "m_inboxMessageLarge", inbox);
    }

    private static string Shown(NewsBanner b, string field) { return Field<TextMeshProUGUI>(b, field).text; }

    [Fact]
    public void NewsBannerCyclesItemsAndOpensThemByType()
    {
        UIManager ui = MakeUI();
        // The store address that the update item's confirmation opens.
        Host.Set(Host.Create<AppController>("App"), "m_appStoreUrl", "https://store.example/game");
        NewsBanner banner = MakeBanner();
        NewsPackage news = new NewsPackage();
        // Items play in list order, with one sprite each. 86 400 000 ms is one day after the
        // epoch, shown as 2 January 1970.
        news.items.Add(new NewsPackageItem { title = "ID_NEWS_UPDATE_TITLE", body = "ID_NEWS_UPDATE_BODY", mTimestamp = 86400000, type = "url-update" });
        news.items.Add(new NewsPackageItem { title = "ID_NEWS_SEASON_TITLE", body = "ID_NEWS_SEASON_BODY", type = "url", arg1 = "https://news.example/season" });
        news.items.Add(new NewsPackageItem { title = "ID_NEWS_PATCH_TITLE", body = "ID_NEWS_PATCH_BODY", largeMessage = "ID_NEWS_PATCH_NOTES", author = "Dev Team", mTimestamp = 0, type = "patch" });
        List<Sprite> sprites = new[] { "update", "season", "patch" }.Select(Host.CreateSprite).ToList();

        // Init activates the banner and shows the first item: its localised title and body, its
        // date and the first sprite.
        banner.Init(news, sprites);

        Assert.True(banner.gameObject.activeSelf);
        Assert.Equal("Update available", Shown(banner, "m_title"));
        Assert.Equal("Get the latest version from the store.", Shown(banner, "m_body"));
        Assert.Equal(new DateTime(1970, 1, 2).ToShortDateString(), Shown(banner, "m_timestamp"));
        Assert.Same(sprites[0], Field<Image>(banner, "m_image").sprite);
        // A url-update item asks through the confirm popup, and confirming opens the store
        // address.
        banner.BannerPressed();
        IPopup confirm = Field<IPopup>(ui, "m_confirmPopup");
        Assert.Equal("A new version is available. Go to the store to update?", Text(confirm, "m_content"));
        confirm.OnOkClicked();
        Assert.Equal(new[] { "https://store.example/game" }, Host.OpenedUrls);

        // Going left from the first item wraps to the last one.
        banner.ShowLeftSprite();
        Assert.Equal("Patch notes", Shown(banner, "m_title"));
        // A patch item hides the news container and fills the large message with its title, its
        // author, its zero timestamp as 1 January 1970 and the localised notes.
        banner.BannerPressed();
        Assert.False(Field<GameObject>(banner, "m_newsContainer").activeSelf);
        Assert.True(Field<GameObject>(banner, "m_messageContent").GetComponent<Canvas>().enabled);
        Assert.Equal(new[] { "Patch notes", "Dev Team", new DateTime(1970, 1, 1).ToShortDateString() },
            new[] { Shown(banner, "m_messageTitle"), Shown(banner, "m_messageAuthor"), Shown(banner, "m_messageTimeStamp") });
        Assert.Equal("Coaches learn skills faster. Club chat shows join requests.", Field<TextMeshProUGUI>(Field<InboxMessageLarge>(banner, "m_inboxMessageLarge"), "m_message").text);

        // Going right from the last item wraps to the first. The banner then advances on its own
        // between 7.9 and 8.1 s later.
        banner.ShowRightSprite();
        Host.RunFor(7.9f);
        Assert.Equal("Update available", Shown(banner, "m_title"));
        Host.RunFor(0.2f);
        Assert.Equal("New season", Shown(banner, "m_title"));
        // The season item shows an empty date. Its url type opens arg1 directly, with no
        // confirmation.
        Assert.Equal("", Shown(banner, "m_timestamp"));
        banner.BannerPressed();
        Assert.Equal("https://news.example/season", Host.OpenedUrls.Last());
    }

    [Fact]
    public void NewsBannerWithOneSpriteHidesArrowsAndStays()
    {
        Host.Create<MeltaLorLocalisation>("Localisation");
        NewsBanner banner = MakeBanner();
        NewsPackage news = new NewsPackage();
        news.items.Add(new NewsPackageItem { title = "ID_NEWS_SEASON_TITLE", body = "ID_NEWS_SEASON_BODY" });

        // With one sprite the arrows are hidden and nothing advances after 9 s. Pressing an item
        // with no type opens nothing.
        banner.Init(news, new List<Sprite> { Host.CreateSprite("season") });
        Host.RunFor(9f);
        banner.BannerPressed();

        Assert.False(Field<GameObject>(banner, "m_leftButton").activeSelf);
        Assert.False(Field<GameObject>(banner, "m_rightButton").activeSelf);
        Assert.Equal("New season", Shown(banner, "m_title"));
        Assert.Empty(Host.OpenedUrls);
    }

    [Fact]
    public void RegionPopupListsNationsAndBroadcastsTheChoice()
    {
        Host.Create<MeltaLorLocalisation>("Localisation");
        GameData data = Host.Create<GameData>("GameData");
        RegionPopup popup = Host.Create<RegionPopup>("Region", null, false);
        RectTransform grid = Host.Create<RectTransform>("Grid", popup.transform);
        ListItem item = Host.Create<ListItem>("ItemPrefab");
        Host.Set(item, "m_label", Tmp(item.transform, "Label"));
        Host.Set(popup, "m_gridLayoutContainer", grid);
        Host.Set(popup, "m_listItem", item.gameObject);
        List<string> heard = new List<string>();
        Action<Enum, EventArgs> listener = (e, a) => heard.Add(e + " " + ((IntEventArgExtend)a).payload);
        PMEventHandlerManager.AddListener(eEventChannel.eMainMenu, listener);
        bool closed = false;

        // Show fills the grid with an International entry followed by one entry per nation, so
        // grid child n holds Nations[n - 1].
        popup.Show(() => closed = true);

        Assert.Equal(data.Nations.Count + 1, grid.childCount);
        Assert.Equal("International", Field<TextMeshProUGUI>(grid.GetChild(0).GetComponent<ListItem>(), "m_label").text);
        Assert.Equal(data.Nations[2], Field<TextMeshProUGUI>(grid.GetChild(3).GetComponent<ListItem>(), "m_label").text);
        // Selecting an entry broadcasts eSetRegion on the main-menu channel with the nation index:
        // 2 for child 3, and -1 for International.
        grid.GetChild(3).GetComponent<ListItem>().SelectedClick();
        Host.Step();
        // The second Show takes a null close callback. After the second selection the popup is
        // inactive and its grid has no entries left.
        popup.Show(null);
        grid.GetChild(0).GetComponent<ListItem>().SelectedClick();
        Host.Step();
        PMEventHandlerManager.RemoveListener(eEventChannel.eMainMenu, listener);

        Assert.Equal(new[] { "eSetRegion 2", "eSetRegion -1" }, heard);
        Assert.True(closed);
        Assert.False(popup.gameObject.activeSelf);
        Assert.Equal(0, grid.childCount);
    }

    [Fact]
    public void DabEndStateBroadcastsOnEntryToInGameListenersOnly()
    {
        List<string> inGame = new List<string>(), mainMenu = new List<string>();
        // Null arguments are recorded without a "!", so the in-game listener proves the event
        // carries no arguments.
        Action<Enum, EventArgs> a = (e, args) => inGame.Add(e + (args == null ? "" : "!"));
        Action<Enum, EventArgs> b = (e, args) => mainMenu.Add(e.ToString());
        PMEventHandlerManager.AddListener(eEventChannel.eInGame, a);
        PMEventHandlerManager.AddListener(eEventChannel.eMainMenu, b);
        Animator animator = Host.Create<Animator>("Player");

        // Entering the state sends eDabEnd on the in-game channel only. After that listener is
        // removed, a second entry reaches no one, and the main-menu listener never hears either.
        new DabEndState().OnStateEnter(animator, default(AnimatorStateInfo), 0);
        PMEventHandlerManager.RemoveListener(eEventChannel.eInGame, a);
        new DabEndState().OnStateEnter(animator, default(AnimatorStateInfo), 0);
        PMEventHandlerManager.RemoveListener(eEventChannel.eMainMenu, b);

        Assert.Equal(new[] { "eDabEnd" }, inGame);
        Assert.Empty(mainMenu);
    }
}
