/*
 * Builds a match scene and checks how showing, sweeping, stopping and cancelling the impact meter
 * moves the simulation through pause, impact states and possession. The scene holds a simulation
 * plus a HUD impact meter, card deck and impact button, all assigned by field name. An in-game
 * listener, added last in BuildMatch, records each broadcast with its arguments, and Sent filters
 * those by event for the assertions. ShowAndStart plays the animator's part by showing the meter
 * and starting the sweep; StopAt plays the player's part by setting the hit point and judging it.
 * Further tests cover the button's uses and interactability, the card tooltip, the team stat flyup
 * and the brick-wall camera action.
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
using Meter = SimulationImpactMeter.ImpactMeterState;

public class HudTests : SceneTest, IDisposable
{
    Simulation m_sim;
    List<PlayerEntity> m_home = new List<PlayerEntity>();
    List<PlayerEntity> m_away = new List<PlayerEntity>();
    PlayerImpactMeter m_meter;
    CardDeckHUD m_deck;
    SimImpactButton m_button;
    GameObject m_ovr;
    TutorialManager m_tutorial;
    /// <summary>
    /// Every broadcast heard on the in-game channel, in order. Tests clear it to look at the events
    /// of a single step.
    /// </summary>
    List<KeyValuePair<Enum, EventArgs>> m_events = new List<KeyValuePair<Enum, EventArgs>>();

    /// <summary>
    /// Slots are 1-based: H(6) is m_home[5].
    /// </summary>
    PlayerEntity H(int slot) { return m_home[slot - 1]; }
    PlayerEntity A(int slot) { return m_away[slot - 1]; }
    static Vector3 V(float x, float z) { return new Vector3(x, 0f, z); }

    void Record(Enum evt, EventArgs args) { m_events.Add(new KeyValuePair<Enum, EventArgs>(evt, args)); }

    /// <summary>
    /// Removes the recorder from the static event manager before the base Dispose, so later tests
    /// do not record into this list.
    /// </summary>
    void IDisposable.Dispose()
    {
        PMEventHandlerManager.RemoveListener(eEventChannel.eInGame, Record);
        Dispose();
    }

    static SimulationConstantsData Constants { get { return GameData.Instance.GetSimulationConstants(); } }
    static TacticalCard Card(string id) { return Constants.FindTacticalCard(id); }

    // The match scene with the HUD.
    void BuildMatch()
    {
        Host.Create<MeltaLorLocalisation>("Localisation");
        Host.Create<PlayerActionController>("PlayerActionController");
        m_tutorial = Host.Create<TutorialManager>("Tutorial");
        // Marks the tutorial as ended, which is the normal match.
        // MeterState_CloseMissTutorialAndAiRolls sets it to false to see the AI's card while the
        // tutorial runs.
        m_tutorial.End = true;
        m_sim = TestMatch.Build(m_home, m_away);
        BuildHud();
        Host.Step();
        PMEventHandlerManager.AddListener(eEventChannel.eInGame, Record);
    }

    static TextMeshProUGUI Label(string name, Transform parent) { return Host.Create<TextMeshProUGUI>(name, parent); }

    // A zone centred on the meter, stretched to its height; the meter sets its width.
    static RectTransform Zone(string name, RectTransform parent)
    {
        RectTransform zone = Host.Create<RectTransform>(name, parent);
        zone.anchorMin = new Vector2(0.5f, 0f);
        zone.anchorMax = new Vector2(0.5f, 1f);
        return zone;
    }

    /// <summary>
    /// Stretched to fill its parent with a zero size delta, so the slider spans the meter's full
    /// 400 width. The handle rect is what the hit point rides.
    /// </summary>
    static Slider FullSlider(string name, RectTransform parent)
    {
        Slider slider = Host.Create<Slider>(name, parent);
        RectTransform rt = (RectTransform)slider.transform;
        rt.anchorMin = Vector2.zero;
        rt.anchorMax = Vector2.one;
        rt.sizeDelta = Vector2.zero;
        Host.Set(slider, "m_HandleRect", Host.Create<RectTransform>("Handle", rt));
        return slider;
    }

    // The impact meter prefab: a 400 x 100 overlay bar whose hit point rides the slider handle.
    void BuildHud()
    {
        RectTransform root = Host.Create<RectTransform>("Meter", null, false);
        root.sizeDelta = new Vector2(400f, 100f);
        Slider slider = FullSlider("Slider", root);
        RectTransform hit = Host.Create<RectTransform>("HitPoint", (RectTransform)Host.Get(slider, "m_HandleRect"));
        hit.sizeDelta = Vector2.zero;
        PlayerCard card = Host.Create<PlayerCard>("PlayerCard", root);
        foreach (string f in new[] { "m_ovrRating", "m_attRating", "m_defRating", "m_formation" }) Host.Set(card, f, Label(f, card.transform));
        m_meter = root.gameObject.AddComponent<PlayerImpactMeter>();
        Host.Set(m_meter, "m_animator", root.gameObject.AddComponent<Animator>());
        Host.Set(m_meter, "m_cursor", Host.Create<RectTransform>("Cursor", root));
        Host.Set(m_meter, "m_impactSlider", slider);
        Host.Set(m_meter, "m_meterHitPoint", hit);
        Host.Set(m_meter, "m_impactIconParent", Host.Create<RectTransform>("IconParent", root).gameObject);
        Host.Set(m_meter, "m_impactIcon", Host.Create<Image>("Icon", root));
        Host.Set(m_meter, "m_perfectBoundary", Zone("Perfect", root));
        Host.Set(m_meter, "m_closeBoundary", Zone("Close", root));
        // Zone widths are interpolated between these minimums and maximums. Tutorial meters use
        // the fixed 100 and 200 widths instead.
        Host.Set(m_meter, "m_closeSizeMinWidth", 80f);
        Host.Set(m_meter, "m_closeSizeMaxWidth", 160f);
        Host.Set(m_meter, "m_perfectSizeMinWidth", 20f);
        Host.Set(m_meter, "m_perfectSizeMaxWidth", 60f);
        Host.Set(m_meter, "m_tutorialPerfectSize", 100f);
        Host.Set(m_meter, "m_tutorialCloseSize", 200f);
        Host.Set(m_meter, "m_playerCard", card);
        Host.Set(m_meter, "m_playerCardObj", card.gameObject);
        Host.Set(m_meter, "m_impactTimerSlider", FullSlider("Timer", root));

        m_deck = Host.Create<CardDeckHUD>("Deck");
        Host.Set(m_deck, "m_impactMeter", m_meter);
        Host.Set(m_deck, "m_impactFlyupText", Label("ImpactFlyup", m_deck.transform));
        // Three manager points: one 2-point card can be played, and a second is refused.
        Host.Set(m_deck, "m_managerPoints", 3);

        m_button = Host.Create<SimImpactButton>("ImpactButton");
        Host.Set(m_button, "m_impactButtonAnimator", m_button.gameObject.AddComponent<Animator>());
        foreach (string f in new[] { "m_tackleUsesLeftText", "m_tackleManagerPointsCost", "m_shotUsesLeftText", "m_shotManagerPointsCost" }) Host.Set(m_button, f, Label(f, m_button.transform));

        m_ovr = new GameObject("OVR");
        m_ovr.SetActive(false);
        GameHUD hud = Host.Create<GameHUD>("GameHUD");
        Host.Set(hud, "m_homeCardDeck", m_deck);
        Host.Set(hud, "m_impactButton", m_button);
        Host.Set(hud, "m_ovrPanel", m_ovr);
    }

    /// <summary>
    /// Reads the host animator's recorded trigger list. Clearing that list resets what later
    /// assertions see.
    /// </summary>
    static List<string> Triggers(Animator animator) { return (List<string>)Host.Get(animator, "m_Triggers"); }
    List<string> MeterTriggers { get { return Triggers((Animator)Host.Get(m_meter, "m_animator")); } }
    Slider MeterSlider { get { return (Slider)Host.Get(m_meter, "m_impactSlider"); } }
    float Width(string zone) { return ((RectTransform)Host.Get(m_meter, zone)).sizeDelta.x; }
    Tweener MeterTween { get { return (Tweener)Host.Get(m_meter, "m_meterTween"); } }
    string Text(Component c, string field) { return ((TextMeshProUGUI)Host.Get(c, field)).text; }

    /// <summary>
    /// Casts every payload for the event to T, so a mismatched type throws.
    /// </summary>
    List<T> Sent<T>(eInGameChannelEvents evt) where T : EventArgs
    {
        return m_events.Where(e => e.Key.Equals(evt)).Select(e => (T)e.Value).ToList();
    }

    static void Near(float expected, float actual, float tolerance = 0.01f)
    {
        Assert.True(Mathf.Abs(expected - actual) < tolerance, "expected " + expected + " got " + actual);
    }

    // Shows the meter for the card and plays the show animation to its StartImpactMeter event.
    void ShowAndStart(string id, int team, bool tutorial = false)
    {
        m_meter.ShowImpactMeter(Card(id), team, tutorial);
        m_meter.StartImpactMeter();
        Host.Step();
    }

    // The player stops the meter with the hit point at the slider value (the animator calls HandleMeterState).
    float StopAt(float value)
    {
        MeterSlider.value = value;
        return m_meter.HandleMeterState();
    }

    // ---- Jobs ----

    [Fact]
    public void ShowImpactMeter_ShotCard_SizesZonesPausesAndSweeps()
    {
        BuildMatch();
        m_sim.SetPossessor(H(6));

        // With the home side in possession, the shot targets the possessor, pauses the simulation
        // and fires ePauseSimulation(true) once.
        m_meter.ShowImpactMeter(Card("shot_card"), 0, false);

        Assert.True(m_meter.IsEnabled);
        Assert.Same(H(6), m_meter.GetTargetPlayer());
        Assert.Contains("Show", MeterTriggers);
        // Both widths lie between the minimum and maximum set in BuildHud, at fraction 30/59:
        // perfect 20 + 20.34 = 40.34, close 80 + 40.68 = 120.68.
        Near(20f + 30f / 59f * 40f, Width("m_perfectBoundary"));
        Near(80f + 30f / 59f * 80f, Width("m_closeBoundary"));
        Assert.Equal(Simulation.ImpactShotStates.WaitForMeter, m_sim.ImpactShotState);
        Assert.True(Sent<BoolEventArgExtend>(eInGameChannelEvents.ePauseSimulation).Single().payload);
        Assert.True(m_sim.IsPaused);

        // Until StartImpactMeter is called, the slider does not move and the paused player keeps
        // his position at (-8, 0, -2).
        Host.Frames(10);
        Assert.Equal(0f, MeterSlider.value);
        Assert.Equal(new Vector3(-8f, 0f, -2f), H(6).transform.position);

        m_meter.StartImpactMeter();
        Host.Step();
        // 55.08 units = 60.22 yards to goal, remapped over 114.8 yards to 0.6 .. 1.5 s.
        float sweep = 0.6f + Vector3.Distance(V(-8f, -2f), V(0f, 52.5f)) / (105f / 114.8f) / 114.8f * 0.9f;
        Near(sweep, MeterTween.Duration());
        // Half a sweep brings the slider near 0.25, and two sweeps in total bring it back near 0,
        // so the sweep returns rather than stopping at its end.
        Host.RunFor(sweep / 2);
        Near(0.25f, MeterSlider.value, 0.05f);
        Host.RunFor(sweep * 1.5f);
        Near(0f, MeterSlider.value, 0.08f);
    }

    [Fact]
    public void ShowImpactMeter_TackleId_PicksNearestTacklerAndBallDistanceSweep()
    {
        BuildMatch();
        m_sim.SetPossessor(A(6));

        // Shown by id with an opponent in possession, the meter targets the possessor A(6) and
        // uses fraction 20/59: perfect 33.56, close 107.12.
        m_meter.ShowImpactMeter("tackle_card", null, 0, false);

        Assert.Same(A(6), m_meter.GetTargetPlayer());
        Near(20f + 20f / 59f * 40f, Width("m_perfectBoundary"));
        Near(80f + 20f / 59f * 80f, Width("m_closeBoundary"));
        Assert.Equal(Simulation.ImpactTackleStates.WaitForMeter, m_sim.ImpactTackleState);
        Assert.True(m_sim.IsPaused);

        m_meter.StartImpactMeter();
        Host.Step();
        // The tackler H(7) stands 4 units from the ball: 0.6 + 4 / 20 * 0.9 s.
        Near(0.78f, MeterTween.Duration());
        m_meter.StopImpactMeter();
        // The tackle is started by the home player nearest the ball, H(7), who is passed as
        // payload2.
        Assert.Same(H(7), Sent<ObjectEventArgExtend>(eInGameChannelEvents.eInitiateImpactTackle).Single().payload2);
    }

    [Fact]
    public void HandleMeterState_JudgesBroadcastsAndRolls()
    {
        BuildMatch();
        m_sim.SetPossessor(H(6));
        Meter called = null;
        m_meter.OnImpactMeterFinishedCallback = s => called = s;
        // The odds object is changed in place, so the meter's roll for a common home player sees
        // these values.
        RarityImpactConstants odds = Constants.FindConstantsForRarity(PlayerRarity.Common, 0);
        odds.shotCardPerfectProbability = 1f;
        odds.tackleCardPerfectProbability = 0f;
        ShowAndStart("shot_card", 0);

        // 0.5 is the centre of the bar, inside the perfect zone. With a perfect probability of 1
        // the roll succeeds and returns 1.
        Assert.Equal(1f, StopAt(0.5f));

        Assert.Equal(Meter.State.Perfect, m_meter.GetLastMeterResult());
        Assert.Equal(Meter.State.Perfect, called.m_state);
        Assert.Equal(Meter.Type.Shot, called.m_type);
        StringEventArgExtend state = Sent<StringEventArgExtend>(eInGameChannelEvents.eImpactMeterState).Single();
        // The broadcast carries the card id, the result name and 75, which is the value the player
        // card shows as its OVR rating.
        Assert.Equal(new[] { "shot_card", "Perfect", "75" }, new[] { state.payload1, state.payload2, state.payload3 });
        Assert.Equal("Perfect", Text(m_deck, "m_impactFlyupText"));
        Assert.True(((RectTransform)Host.Get(m_meter, "m_cursor")).gameObject.activeSelf);
        Assert.Contains("GoodShot", MeterTriggers);
        // The slider stays where the player stopped it.
        Host.Frames(5);
        Assert.Equal(0.5f, MeterSlider.value);
    }

    [Fact]
    public void StopImpactMeter_Shot_ResumesWithShotPending()
    {
        BuildMatch();
        m_sim.SetPossessor(H(6));
        // The deck is hidden here to show that stopping the meter reactivates it.
        m_deck.gameObject.SetActive(false);
        ShowAndStart("shot_card", 0);
        StopAt(0.5f);
        m_events.Clear();

        // Stopping unpauses first, then starts the shot for team 0 and plays the card. Shot uses
        // drop from 3 to 2, and the simulation waits for team 0's goal.
        m_meter.StopImpactMeter();

        Assert.Equal(new Enum[] { eInGameChannelEvents.ePauseSimulation, eInGameChannelEvents.eInitiateImpactShot, eInGameChannelEvents.ePlayCard }, m_events.Select(e => e.Key).ToArray());
        Assert.False(((BoolEventArgExtend)m_events[0].Value).payload);
        Assert.Equal(0, ((IntEventArgExtend)m_events[1].Value).payload);
        Assert.Same(Card("shot_card"), ((ObjectEventArgExtend)m_events[2].Value).payload2);
        Assert.False(m_meter.IsEnabled);
        Assert.True(m_deck.gameObject.activeSelf);
        Assert.Equal("2", Text(m_button, "m_shotUsesLeftText"));
        Assert.False(m_sim.IsPaused);
        Assert.Equal(Simulation.ImpactShotStates.WaitForShot, m_sim.ImpactShotState);
        Assert.True(m_sim.IsWaitingForGoalToBeScored(0));

        // A later meter shown by id alone plays that id, not the earlier card.
        m_sim.SetPossessor(A(6));
        m_meter.ShowImpactMeter("tackle_card", null, 0, false);
        m_meter.StopImpactMeter();
        Assert.Equal("tackle_card", Sent<ObjectEventArgExtend>(eInGameChannelEvents.ePlayCard).Last().payload2);
    }

    [Fact]
    public void StopImpactMeter_Tackle_ButtonFollowsPossession_TacklerWinsTheBall()
    {
        BuildMatch();
        Animator anim = (Animator)Host.Get(m_button, "m_impactButtonAnimator");
        m_sim.SetPossessor(A(6));
        // A Step after the possession change lets the button switch to the tackle icon.
        Host.Step();
        Assert.Equal("SetIcTackle", Triggers(anim).Last());

        // The button press shows the tackle meter itself. The test then plays the animator's part
        // by starting and stopping the meter.
        m_button.OnImpactButtonPressed();
        m_meter.StartImpactMeter();
        Host.Step();
        StopAt(0.5f);
        m_meter.StopImpactMeter();

        Assert.Same(A(6), Sent<ObjectEventArgExtend>(eInGameChannelEvents.eInitiateImpactTackle).Single().payload1);
        Assert.Same(Card("tackle_card"), Sent<ObjectEventArgExtend>(eInGameChannelEvents.ePlayCard).Single().payload2);
        // The sim gives the tackler the ball and resumes; the button turns back to the shot.
        Assert.Same(H(7), m_sim.GetCurrentPlayerInPossession());
        Assert.False(H(7).IsExcludedFromPause);
        Assert.False(m_sim.IsPaused);
        Assert.Equal(Simulation.ImpactTackleStates.None, m_sim.ImpactTackleState);
        // The icon switches back to the shot only after a Step.
        Host.Step();
        Assert.Equal("SetIcShot", Triggers(anim).Last());
    }

    [Fact]
    public void CancelResetHideAndTutorialRestart()
    {
        BuildMatch();
        m_sim.SetPossessor(A(6));
        m_meter.ShowImpactMeter("tackle_card", null, 0, false);
        // Cancelling a tackle meter that was shown but not started returns the tackle state to
        // None.
        m_meter.CancelImpactMeter();
        Assert.Equal(Simulation.ImpactTackleStates.None, m_sim.ImpactTackleState);
        m_sim.SetPossessor(H(6));
        ShowAndStart("shot_card", 0);

        m_meter.CancelImpactMeter();
        Assert.Contains("Hide", MeterTriggers);
        Assert.Equal(Simulation.ImpactShotStates.None, m_sim.ImpactShotState);

        // A tutorial miss only stops the sweep and keeps the meter up for a retry.
        MeterTriggers.Clear();
        ShowAndStart("shot_card", 0, true);
        Near(100f, Width("m_perfectBoundary"));
        Near(200f, Width("m_closeBoundary"));
        // 0.9 is 160 units from the centre, outside the 100 half-width of the tutorial close zone.
        // The result is a miss and 0.
        Assert.Equal(0f, StopAt(0.9f));
        m_meter.HideImpactMeter();
        Assert.DoesNotContain("Hide", MeterTriggers);
        Assert.True(m_meter.IsEnabled);
        Host.Frames(5);
        Assert.Equal(0.9f, MeterSlider.value);

        // Restart resumes the sweep, so the slider moves away from 0.9.
        m_meter.TutorialRestartMeter();
        Host.Frames(10);
        Assert.NotEqual(0.9f, MeterSlider.value);

        Time.timeScale = 0.2f;
        // Reset stops the sweep at 0, restores the time scale to 1 and hides the cursor. Later
        // frames leave the slider at 0.
        m_meter.ResetImpactMeter();
        Assert.Equal(0f, MeterSlider.value);
        Assert.Equal(1f, Time.timeScale);
        Assert.False(((RectTransform)Host.Get(m_meter, "m_cursor")).gameObject.activeSelf);
        Host.Frames(5);
        Assert.Equal(0f, MeterSlider.value);
    }

    [Fact]
    public void PlayerImpactMeter_CardCountdownAndTap()
    {
        BuildMatch();
        m_sim.SetPossessor(H(6));
        ShowAndStart("shot_card", 0);

        PlayerCard card = (PlayerCard)Host.Get(m_meter, "m_playerCard");
        // The card shows the target's OVR of 75 and the home formation 222, and the icon parent
        // stays hidden.
        Assert.Equal("75", Text(card, "m_ovrRating"));
        Assert.Equal("222", Text(card, "m_formation"));
        Assert.False(((GameObject)Host.Get(m_meter, "m_impactIconParent")).activeSelf);

        // The bar spans all 4 sweeps of the meter.
        Slider timer = (Slider)Host.Get(m_meter, "m_impactTimerSlider");
        Host.Frames(5);
        float bar = MeterTween.Duration() * 4;
        Host.RunFor(bar / 2);
        Host.RunFor(bar / 4);
        // Default OutQuad ease: a quarter of the bar is left after three quarters of the time.
        Near(0.0625f, timer.value, 0.02f);

        // The bar is at the middle when the player taps: the deck judges it there, then fires the impact.
        MeterSlider.DOPause();
        MeterSlider.value = 0.5f;
        m_events.Clear();
        // A touch that begins while the meter runs counts as the player's tap. After it, the timer
        // bar is back to 0.
        Host.Touch(TouchPhase.Began);
        Host.Step();
        Host.Frames(10);
        Assert.Equal(0f, timer.value);
        Assert.Same(H(6), Sent<ObjectEventArgExtend>(eInGameChannelEvents.ePlayerMeterInteracted).Single().payload1);
        // The test listens after the deck, so it hears the tap last.
        Assert.Equal(new Enum[] { eInGameChannelEvents.eImpactMeterState, eInGameChannelEvents.ePauseSimulation, eInGameChannelEvents.eInitiateImpactShot, eInGameChannelEvents.ePlayCard, eInGameChannelEvents.ePlayerMeterInteracted }, m_events.Select(e => e.Key).ToArray());
        Assert.Equal("Perfect", Text(m_deck, "m_impactFlyupText"));
        Assert.Same(Card("shot_card"), Sent<ObjectEventArgExtend>(eInGameChannelEvents.ePlayCard).Single().payload2);
        Assert.False(m_sim.IsPaused);
        Assert.Equal(Simulation.ImpactShotStates.WaitForShot, m_sim.ImpactShotState);
        Assert.False(m_meter.IsEnabled);
    }

    [Fact]
    public void SimImpactButton_SetupPossessionPressUsesAndTriggers()
    {
        BuildMatch();
        Animator anim = (Animator)Host.Get(m_button, "m_impactButtonAnimator");
        int presses = 0, refused = 0;
        // ImpactButtonPressed is static, so the test clears it once the presses are counted.
        SimImpactButton.ImpactButtonPressed = () => presses++;
        m_button.CannotPlayAction = () => refused++;

        // Init writes each card's 2-point cost and its 3 uses into the labels.
        m_button.Init();
        Assert.Equal("2", Text(m_button, "m_shotManagerPointsCost"));
        Assert.Equal("2", Text(m_button, "m_tackleManagerPointsCost"));
        Assert.Equal("3", Text(m_button, "m_shotUsesLeftText"));
        Assert.Equal("3", Text(m_button, "m_tackleUsesLeftText"));

        m_sim.SetPossessor(A(6));
        m_button.OnPossessionChanged(false);
        Assert.Equal("SetIcTackle", Triggers(anim).Last());
        // With the opponent in possession, the press shows the tackle meter on A(6).
        m_button.OnImpactButtonPressed();
        Assert.True(m_meter.IsEnabled);
        Assert.Same(A(6), m_meter.GetTargetPlayer());

        // 1 manager point is left: the deck refuses another card.
        m_button.OnImpactButtonPressed();
        Assert.Equal(1, refused);
        // The static callback counted both presses, including the refused one.
        Assert.Equal(2, presses);
        SimImpactButton.ImpactButtonPressed = null;

        // Uses count down; Enable/Disable fire only when the state flips.
        Triggers(anim).Clear();
        m_button.UpdateUsesLeft(Card("tackle_card"));
        Assert.Equal("2", Text(m_button, "m_tackleUsesLeftText"));
        // Uses are now 2, but the 1 remaining point is under the cost of 2. The first call
        // triggers Disable; the second triggers nothing because the state did not change.
        m_button.UpdateInteractability();
        m_button.UpdateInteractability();
        Assert.Equal(new[] { "Disable" }, Triggers(anim));
        Host.Set(m_deck, "m_managerPoints", 10);
        m_button.UpdateInteractability();
        Assert.Equal("Enable", Triggers(anim).Last());
        // Two more uses bring the tackle count to 0, which disables the button even with 10
        // points. Switching to the shot, which still has uses left, enables it again.
        m_button.UpdateUsesLeft(Card("tackle_card"));
        m_button.UpdateUsesLeft(Card("tackle_card"));
        m_button.UpdateInteractability();
        Assert.Equal("Disable", Triggers(anim).Last());
        m_button.OnPossessionChanged(true);
        Assert.Equal("SetIcShot", Triggers(anim).Last());
        m_button.UpdateInteractability();
        Assert.Equal("Enable", Triggers(anim).Last());

        // The override disables at once and blocks updates until lifted.
        m_button.SetDisableOverride(true);
        Assert.Equal("Disable", Triggers(anim).Last());
        m_button.UpdateInteractability();
        Assert.Equal("Disable", Triggers(anim).Last());
        m_button.SetDisableOverride(false);
        m_button.UpdateInteractability();
        Assert.Equal("Enable", Triggers(anim).Last());
    }

    [Fact]
    public void TacticalCardTooltip_ShowsSignedStatsAndSides()
    {
        Host.Create<GameData>("GameData");
        Transform defaultParent = Host.Create<Transform>("Tooltips");
        Transform anchor = Host.Create<Transform>("Anchor");
        anchor.position = new Vector3(100f, 50f, 0f);
        TacticalCardTooltip tooltip = Host.Create<TacticalCardTooltip>("Tooltip", defaultParent);
        foreach (string f in new[] { "m_title", "m_ovrRating", "m_atkRating", "m_defRating" }) Host.Set(tooltip, f, Label(f, tooltip.transform));
        Host.Set(tooltip, "m_defaultParent", defaultParent);
        Host.Set(tooltip, "m_canvasGroup", tooltip.gameObject.AddComponent<CanvasGroup>());
        Host.Set(tooltip, "m_defaultColour", Color.white);
        Host.Set(tooltip, "m_rtBG", Host.Create<RectTransform>("BG", tooltip.transform));
        Host.Set(tooltip, "m_rtArrow", Host.Create<RectTransform>("Arrow", tooltip.transform));
        Host.Set(tooltip, "m_leftSideBGPivot", new Vector2(0f, 1f));
        Host.Set(tooltip, "m_rightSideBGPivot", new Vector2(1f, 1f));
        SimHUDCardPrototype proto = Host.Create<SimHUDCardPrototype>("Card");
        proto.TacticalCard = Card("brick_wall");

        // Side 0 uses the left pivot. The tooltip is reparented to the anchor, placed at its
        // position and made opaque.
        tooltip.ShowTooltip(proto, anchor, 0);

        Assert.Same(anchor, tooltip.transform.parent);
        Assert.Equal(anchor.position, tooltip.transform.position);
        Assert.Equal(1f, ((CanvasGroup)Host.Get(tooltip, "m_canvasGroup")).alpha);
        Assert.Equal("Brick Wall", Text(tooltip, "m_title"));
        // Positive values use text colour 1, negative values colour 2, and zero keeps the default
        // white. Each value is signed and followed by a percent sign.
        Assert.Equal("+13%", Text(tooltip, "m_defRating"));
        Assert.Equal("-5%", Text(tooltip, "m_atkRating"));
        Assert.Equal("+0%", Text(tooltip, "m_ovrRating"));
        Assert.Equal(GameData.Instance.GetTextColour(1), ((TextMeshProUGUI)Host.Get(tooltip, "m_defRating")).color);
        Assert.Equal(GameData.Instance.GetTextColour(2), ((TextMeshProUGUI)Host.Get(tooltip, "m_atkRating")).color);
        Assert.Equal(Color.white, ((TextMeshProUGUI)Host.Get(tooltip, "m_ovrRating")).color);
        RectTransform bg = (RectTransform)Host.Get(tooltip, "m_rtBG");
        Assert.Equal(new Vector2(0f, 1f), bg.pivot);

        proto.TacticalCard = Card("team_talk");
        // Side 2 selects the right-side pivot.
        tooltip.ShowTooltip(proto, anchor, 2);
        Assert.Equal(new Vector2(1f, 1f), bg.pivot);
        Assert.Equal("+5%", Text(tooltip, "m_ovrRating"));
        Assert.Equal("+0%", Text(tooltip, "m_defRating"));
        proto.TacticalCard = Card("all_out_attack");
        tooltip.ShowTooltip(proto, anchor, 0);
        Assert.Equal("+15%", Text(tooltip, "m_atkRating"));

        // Hiding reparents the tooltip to its default parent and makes it transparent.
        tooltip.HideTooltip();
        Assert.Same(defaultParent, tooltip.transform.parent);
        Assert.Equal(0f, ((CanvasGroup)Host.Get(tooltip, "m_canvasGroup")).alpha);
    }

    [Fact]
    public void TeamStatFlyup_ShowsFirstStatThenFliesAway()
    {
        Host.Create<GameData>("GameData");
        Host.Create<MeltaLorLocalisation>("Localisation");
        Transform start = Host.Create<Transform>("Start");
        start.position = new Vector3(0f, 100f, 0f);
        Transform end = Host.Create<Transform>("End");
        end.position = new Vector3(300f, 800f, 0f);
        TeamStatFlyup flyup = Host.Create<TeamStatFlyup>("Flyup");
        Animator anim = flyup.gameObject.AddComponent<Animator>();
        Host.Set(flyup, "m_teamStatsFlyupStartAnchor", start);
        Host.Set(flyup, "m_teamStatsFlyupEndAnchor", end);
        Host.Set(flyup, "m_teamStatFlyupAnim", anim);
        Host.Set(flyup, "m_flyupStatValue", Label("Value", flyup.transform));
        Host.Set(flyup, "m_flyupStatName", Label("Name", flyup.transform));

        // Only the first effect is shown. For all_out_attack on the away side that is DEF at -10%,
        // with the away trigger.
        flyup.ShowTeamStatFlyup(Card("all_out_attack"), false);

        Assert.Equal(start.position, flyup.transform.position);
        Assert.Equal("AwayStatsFlyup", Triggers(anim).Single());
        Assert.Equal("DEF", Text(flyup, "m_flyupStatName"));
        Assert.Equal("-10%", Text(flyup, "m_flyupStatValue"));

        flyup.ShowTeamStatFlyup(Card("brick_wall"), true);
        Assert.Equal("HomeStatsFlyup", Triggers(anim).Last());
        Assert.Equal("+13%", Text(flyup, "m_flyupStatValue"));
        // An effect on no team stat is passed over, even after a shown label.
        TacticalCard pace = new TacticalCard { effects = { new TacticalCard.Effect { key = "pace", stat = "pace", value = 0.2f }, Card("team_talk").effects[0] } };
        // The first effect here touches no team stat, so the flyup moves on to the second effect
        // and shows OVR at +5%.
        flyup.ShowTeamStatFlyup(pace, true);
        Assert.Equal("OVR", Text(flyup, "m_flyupStatName"));
        Assert.Equal("+5%", Text(flyup, "m_flyupStatValue"));

        // The move to the end anchor finishes between 0.4 and 0.55 s, and the flyup is then
        // deactivated.
        flyup.MoveFlyupToAnchor();
        Host.RunFor(0.4f);
        Assert.True(flyup.gameObject.activeSelf);
        Host.RunFor(0.15f);
        Assert.Equal(end.position, flyup.transform.position);
        Assert.False(flyup.gameObject.activeSelf);
    }

    [Fact]
    public void BrickWallCameraAction_FocusesSlowsBuildsWallAndReturns()
    {
        CameraController rig = Host.Create<CameraController>("CameraRig");
        Camera camera = rig.gameObject.AddComponent<Camera>();
        Host.Set(rig, "m_camera", camera);
        rig.transform.localPosition = new Vector3(0f, 30f, -60f);
        GameObject target = new GameObject("Goal");
        target.transform.position = new Vector3(0f, 0f, -52.5f);
        TCBrickwall logic = Host.Create<TCBrickwall>("BrickWallCard");
        Transform wallAnchor = Host.Create<Transform>("WallAnchor");
        Host.Set(logic, "m_brickWallPrefab", new GameObject("BrickWall"));
        Host.Set(logic, "m_wallAnchor", wallAnchor);
        BrickWallCameraAction action = new BrickWallCameraAction();
        // Home values: an offset 15 ahead of and 8 above the target, a 1 s OutQuint ease-in, a
        // time scale of 0.25 at focus, and a 2 s hold.
        TeamCameraValues home = new TeamCameraValues { m_focusPositionOffset = new Vector3(0f, 8f, 15f), m_focusRotationOffset = new Vector3(20f, 180f, 0f), m_FOV = 40f, m_easeInTime = 1f, m_easeInCurve = Ease.OutQuint, m_timeScaleAtFocus = 0.25f, m_waitTime = 2f };
        Host.Set(action, "m_homeCamValues", home);
        Host.Set(action, "m_awayCamValues", new TeamCameraValues());

        // Team 0 selects the home values; the away values are left empty.
        action.PlayVFX(rig, 0, logic, target);

        Host.RunFor(0.5f);
        Assert.Equal(0, wallAnchor.childCount);
        // Half way through the ease-in, the time scale is between 1 and 0.25, and no wall has been
        // built yet.
        Assert.True(Time.timeScale < 1f && Time.timeScale > 0.25f);
        Host.RunFor(0.55f);
        Assert.Equal(1, wallAnchor.childCount);
        // At focus the rig sits at the target plus the offset, (0, 0, -52.5) + (0, 8, 15) = (0, 8,
        // -37.5), with FOV 40 and a time scale of 0.25. The wall has been placed under its anchor.
        Assert.Equal(new Vector3(0f, 8f, -37.5f), rig.transform.localPosition);
        Assert.True(Vector3.Distance(Quaternion.Euler(20f, 180f, 0f) * Vector3.forward, rig.transform.localRotation * Vector3.forward) < 0.01f);
        Assert.Equal(40f, camera.fieldOfView);
        Assert.Equal(0.25f, Time.timeScale);

        // After the hold, the rig returns to its starting position, the FOV goes back to 60 and
        // the time scale to 1.
        Host.RunFor(2f);
        Assert.Equal(new Vector3(0f, 30f, -60f), rig.transform.localPosition);
        Assert.Equal(60f, camera.fieldOfView);
        Assert.Equal(1f, Time.timeScale);
    }

    // ---- Rules and branches ----

    [Fact]
    public void ShotMeter_WaitsForTarget_RepicksOrCancels()
    {
        BuildMatch();

        // The opponents have the ball: no target is left and the meter cancels.
        m_sim.SetPossessor(A(6));
        m_meter.ShowImpactMeter(Card("shot_card"), 0, false, H(7), H(6));
        Assert.Contains("Hide", MeterTriggers);
        Assert.Equal(Simulation.ImpactShotStates.None, m_sim.ImpactShotState);

        // A loose ball leaves no target at all.
        MeterTriggers.Clear();
        Host.Set(m_sim, "m_playerInPossession", null);
        m_meter.ShowImpactMeter(Card("shot_card"), 0, false);
        Assert.Contains("Hide", MeterTriggers);

        // The target has not got the ball yet: no pause until it has.
        m_sim.SetPossessor(H(6));
        // The pause follows only once possession reaches H(7) and a Step has run.
        m_meter.ShowImpactMeter(Card("shot_card"), 0, false, H(7), H(6));
        Assert.Empty(Sent<BoolEventArgExtend>(eInGameChannelEvents.ePauseSimulation));
        m_sim.SetPossessor(H(7));
        Host.Step();
        Assert.True(m_sim.IsPaused);
        m_meter.CancelImpactMeter();
        // Cancel followed by Reset clears the meter before the next case.
        m_meter.ResetImpactMeter();

        // Possession moved to a team mate: he becomes the target.
        m_events.Clear();
        m_meter.ShowImpactMeter(Card("shot_card"), 0, false, H(6), H(5));
        // Two frames let the meter see that H(7), a team mate, holds the ball, and pause once for
        // him.
        Host.Frames(2);
        Assert.Same(H(7), m_meter.GetTargetPlayer());
        Assert.True(Sent<BoolEventArgExtend>(eInGameChannelEvents.ePauseSimulation).Single().payload);
    }

    [Fact]
    public void MeterState_CloseMissTutorialAndAiRolls()
    {
        BuildMatch();
        m_sim.SetPossessor(H(6));
        RarityImpactConstants odds = Constants.FindConstantsForRarity(PlayerRarity.Common, 0);
        odds.shotCardGoodProbability = 1f;

        // Close: inside the close zone (120 wide) but outside the perfect one (40 wide).
        ShowAndStart("shot_card", 0);
        // 0.625 is 50 units right of centre: outside the perfect half-width of about 20 but inside
        // the close half-width of about 60, so the result is Close. Its roll uses the good
        // probability, first 1 and then 0.
        Assert.Equal(1f, StopAt(0.5f + 50f / 400f));
        Assert.Equal(Meter.State.Close, m_meter.GetLastMeterResult());
        odds.shotCardGoodProbability = 0f;
        Assert.Equal(0f, StopAt(0.5f + 50f / 400f));

        // At 0 the hit point is 200 units from the centre. This is a miss that returns 0 and fires
        // BadShot.
        Assert.Equal(0f, StopAt(0f));
        Assert.Equal(Meter.State.Miss, m_meter.GetLastMeterResult());
        Assert.Equal("BadShot", MeterTriggers.Last());
        m_meter.StopImpactMeter();

        // Tutorial: Perfect always succeeds, anything else fails, without a roll.
        odds.shotCardPerfectProbability = 0f;
        ShowAndStart("shot_card", 0, true);
        Assert.Equal(1f, StopAt(0.5f));
        // 75 units from the centre is inside the tutorial close half-width of 100 but outside the
        // perfect half-width of 50, so it fails even with no roll.
        Assert.Equal(0f, StopAt(0.5f + 75f / 400f));
        m_meter.StopImpactMeter();

        // The AI's card while the tutorial runs: no roll, no state broadcast, the OVR panel comes back.
        Constants.FindConstantsForRarity(PlayerRarity.Common, 1).shotCardPerfectProbability = 1f;
        m_tutorial.End = false;
        m_sim.SetPossessor(A(6));
        m_events.Clear();
        ShowAndStart("shot_card", 1);
        // While the tutorial runs, the AI card returns 0 and broadcasts no state. Once the
        // tutorial has ended, the same stop rolls the team 1 odds and succeeds.
        Assert.Equal(0f, StopAt(0.5f));
        Assert.Empty(Sent<StringEventArgExtend>(eInGameChannelEvents.eImpactMeterState));
        m_tutorial.End = true;
        Assert.Equal(1f, StopAt(0.5f));
        m_meter.StopImpactMeter();
        Assert.Equal(1, Sent<IntEventArgExtend>(eInGameChannelEvents.eInitiateImpactShot).Single().payload);
        // Stopping the AI shot starts it for team 1 and reactivates the OVR panel.
        Assert.True(m_ovr.activeSelf);
    }

    [Fact]
    public void PlayerImpactMeter_TimeoutTellsOnce_FormationFallback()
    {
        BuildMatch();
        m_sim.SetPossessor(H(6));
        ShowAndStart("shot_card", 0);
        Host.Frames(5);

        // Four sweeps with no tap time the meter out. It sends ePlayerMeterInteracted once, and
        // later frames do not repeat it.
        Host.RunFor(MeterTween.Duration() * 4 + 0.1f);

        Assert.Same(H(6), Sent<ObjectEventArgExtend>(eInGameChannelEvents.ePlayerMeterInteracted).Single().payload1);
        Host.Frames(5);
        Assert.Single(Sent<ObjectEventArgExtend>(eInGameChannelEvents.ePlayerMeterInteracted));

        // With no formation data on the home team, the card falls back to showing 442.
        Host.Set(m_sim.HomeTeam, "m_formationData", null);
        m_meter.TutorialRestartMeter();
        Assert.Equal("442", Text((PlayerCard)Host.Get(m_meter, "m_playerCard"), "m_formation"));
    }
}
