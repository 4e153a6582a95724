/*
 * Unit tests that build small Unity scenes and check game components by driving them through the
 * Host helper. Each test creates GameObjects and sets private fields by name with Host.Set. It
 * then advances the scene with Host.Step, Host.Frames or Host.RunFor and reads back object state,
 * logged messages, drawn labels or generated mesh data. Static state such as Time.timeScale and
 * LeanTest.testsFinished is written by the tests that depend on it. The three pennant tests share
 * helpers that build a pennant prefab and a browser wired to a grid.
 */
using System;
using System.Collections.Generic;
using EngineHost;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// Assertions that a log is empty or holds a single warning expect Host.Logs to hold only the
/// current test's output.
/// </summary>
public class EngineTests : SceneTest
{
    [Fact]
    public void AmbientCharactersHidesTheAssignedObjectOnly()
    {
        // The crowd is a separate object, so the test can show that only the assigned target is
        // hidden and the component's own object stays active.
        GameObject crowd = new GameObject("Crowd");
        AmbientCharacters assigned = Host.Set(Host.Create<AmbientCharacters>("Ambient"), "ambientCharacters", crowd);
        // With nothing assigned, ToggleCharacters must neither throw nor deactivate its own
        // object.
        AmbientCharacters unassigned = Host.Create<AmbientCharacters>("Empty");

        assigned.ToggleCharacters();
        unassigned.ToggleCharacters();

        Assert.False(crowd.activeSelf);
        Assert.True(unassigned.gameObject.activeSelf);
    }

    /// <summary>
    /// 480 dpi expects 30, while both 120 and 0 expect 10, so low and missing dpi values end at the
    /// same lower bound.
    /// </summary>
    [Theory]
    [InlineData(480f, 30)]
    [InlineData(120f, 10)]
    [InlineData(0f, 10)]
    public void DragThresholdScalesWithDpiAndNeverDrops(float dpi, int expected)
    {
        Host.SetScreen(1080, 1920, dpi);
        GameObject go = new GameObject("EventSystem");
        EventSystem es = go.AddComponent<EventSystem>();
        go.AddComponent<DragThresholdUtil>();

        Host.Step();

        Assert.Equal(expected, es.pixelDragThreshold);
    }

    [Fact]
    public void RemapAndScreenSpaceRect()
    {
        // Remap maps 5 from 0..10 onto 100..200 as 100 + 0.5 × 100 = 150, and 20 lies twice the
        // width out, giving 300, so inputs outside the source range extrapolate rather than clamp.
        Assert.Equal(150f, 5f.Remap(0f, 10f, 100f, 200f));
        Assert.Equal(300f, 20f.Remap(0f, 10f, 100f, 200f));

        RectTransform root = Host.Create<RectTransform>("Canvas");
        root.sizeDelta = new Vector2(1000f, 500f);
        RectTransform panel = Host.Create<RectTransform>("Panel", root);
        panel.sizeDelta = new Vector2(200f, 100f);
        // Scaling by 2 makes the panel 400 × 200 on screen.
        panel.localScale = new Vector3(2f, 2f, 1f);
        root.position = new Vector3(500f, 250f, 0f);
        // The panel's world centre is (500 + 50, 250) = (550, 250), so the expected rect starts at
        // 550 − 200 = 350 and 250 − 100 = 150.
        panel.localPosition = new Vector3(50f, 0f, 0f);

        Rect r = panel.RectTransformToScreenSpace();

        Assert.Equal(new Rect(350f, 150f, 400f, 200f), r);
    }

    [Fact]
    public void FtueCardsPopupHidesAtTheEndOfItsAnimationAndStopsUpdating()
    {
        // One step lets the popup run its startup before the hide callback is called.
        FtueCardsPopup popup = Host.Create<FtueCardsPopup>("Ftue");
        Host.Step();

        popup.OnHideEnd();

        Assert.False(popup.gameObject.activeSelf);
        // isActiveAndEnabled turns false once the object is inactive, which is what stops its
        // Update calls.
        Assert.False(popup.isActiveAndEnabled);
    }

    [Fact]
    public void LabelDescShowsAndHidesSkippingUnassignedFields()
    {
        TextMeshProUGUI label = Host.Create<TextMeshProUGUI>("Label");
        // The third argument to Create is also passed for the pennant browser. Both tests later
        // expect Show to leave the object active.
        LabelDesc full = Host.Create<LabelDesc>("Full", null, false);
        Host.Set(full, "m_label", label);
        Host.Set(full, "m_desc", Host.Create<TextMeshProUGUI>("Desc"));
        // This LabelDesc has a label but no description field, so Show must write the label and
        // skip the missing text.
        LabelDesc labelOnly = Host.Set(Host.Create<LabelDesc>("LabelOnly", null, false), "m_label", Host.Create<TextMeshProUGUI>("L"));

        full.Show("Stamina", "Runs longer");
        labelOnly.Show("Pace", "ignored");

        Assert.True(full.gameObject.activeSelf);
        Assert.Equal("Stamina", full.Label.text);
        Assert.Equal("Runs longer", full.Description.text);
        Assert.Equal("Pace", labelOnly.Label.text);
        // The description text passed to Show is dropped, and the field stays null instead of
        // being created.
        Assert.Null(labelOnly.Description);

        full.Hide();
        Assert.False(full.gameObject.activeSelf);
    }

    [Fact]
    public void MainPanelListenerAddedTwiceFiresOncePerRefresh()
    {
        UIMainPanel panel = Host.Create<UIMainPanel>("Panel");
        int calls = 0;
        Action listener = () => calls++;
        // The same delegate is subscribed twice.
        panel.OnRefreshPanel += listener;
        panel.OnRefreshPanel += listener;

        panel.TriggerRefreshPanel();
        // A single call after two subscriptions means a repeated subscription is not added a
        // second time.
        Assert.Equal(1, calls);

        // One removal is enough to stop further calls.
        panel.OnRefreshPanel -= listener;
        panel.TriggerRefreshPanel();
        Assert.Equal(1, calls);
    }

    [Fact]
    public void LeanAudioOptionsSettersChain()
    {
        Vector3[] vibrato = { new Vector3(1f, 0.5f, 0f) };

        // Each setter returns the options object, which lets the calls chain.
        LeanAudioOptions options = new LeanAudioOptions().setFrequency(22050).setVibrato(vibrato);

        Assert.Equal(22050, options.frequencyRate);
        // Assert.Same shows the array is stored as given, not copied.
        Assert.Same(vibrato, options.vibrato);
        // A fresh options object keeps the default rate of 44100.
        Assert.Equal(44100, new LeanAudioOptions().frequencyRate);
    }

    [Fact]
    public void LeanTesterReportsTimeoutWhenTestsHaveNotFinished()
    {
        // testsFinished is static, so each timeout test sets it itself instead of relying on an
        // earlier test.
        LeanTest.testsFinished = false;
        LeanTester tester = Host.Create<LeanTester>("Tester");
        tester.timeout = 2f;
        // With the time scale at zero the timeout still fires, so the tester's timer cannot depend
        // on scaled time.
        Time.timeScale = 0f;

        // After 1.9 s the 2 s timeout has not yet passed.
        Host.RunFor(1.9f);
        Assert.DoesNotContain("<b>Tests timed out!</b>", Host.Logs);

        // The extra 0.2 s brings the total to 2.1 s, past the timeout, so the timeout message and
        // the final report are both logged.
        Host.RunFor(0.2f);
        Assert.Contains("<b>Tests timed out!</b>", Host.Logs);
        Assert.Contains(Host.Logs, l => l.StartsWith("<b>Final Report:</b>"));
    }

    [Fact]
    public void LeanTesterStaysQuietWhenTestsFinished()
    {
        LeanTest.testsFinished = true;
        Host.Create<LeanTester>("Tester").timeout = 1f;

        // Running twice as long as the timeout proves finished tests suppress the message.
        Host.RunFor(2f);

        Assert.DoesNotContain("<b>Tests timed out!</b>", Host.Logs);
    }

    private static GameObject PennantPrefab()
    {
        // The prefab is kept inactive while components and references are added, so Unity runs
        // their Awake only after the fields are set.
        GameObject prefab = new GameObject("Pennant", typeof(RectTransform));
        prefab.SetActive(false);
        Pennant pennant = prefab.AddComponent<Pennant>();
        Host.Set(pennant, "m_image", prefab.AddComponent<Image>());
        // The tick image is the prefab's first child, and the Tick helper reads it by that
        // position.
        Image tick = Host.Create<Image>("Tick", prefab.transform);
        Host.Set(pennant, "m_tickImage", tick);
        prefab.SetActive(true);
        return prefab;
    }

    private static PennantBrowser Browser(GameObject prefab, out RectTransform grid)
    {
        PennantBrowser browser = Host.Create<PennantBrowser>("Browser", null, false);
        // The grid is a child of the browser, so pennants placed in it move and are destroyed with
        // the browser unless the grid is detached.
        grid = Host.Create<RectTransform>("Grid", browser.transform);
        Host.Set(browser, "m_gridLayoutContainer", grid);
        Host.Set(browser, "m_pennant", prefab);
        return browser;
    }

    private static GameObject Tick(Transform pennant) { return pennant.GetChild(0).gameObject; }

    [Fact]
    public void PennantBrowserBuildsTheGridOnceAndSelectingTicksOnlyThePick()
    {
        GameObject prefab = PennantPrefab();
        RectTransform grid;
        PennantBrowser browser = Browser(prefab, out grid);
        int closed = 0;
        // Null sprites are enough because only the count and order of entries matter here.
        List<Sprite> sprites = new List<Sprite> { null, null, null };

        browser.Show(sprites, () => closed++);
        Assert.Equal(3, grid.childCount);
        // Indexes are zero based in grid order, so the third pennant has index 2.
        Assert.Equal(2, grid.GetChild(2).GetComponent<Pennant>().Index);

        // Selecting the middle pennant should tick it alone, hide the browser and fire the close
        // callback once.
        grid.GetChild(1).GetComponent<Pennant>().SelectedClick();

        Assert.True(Tick(grid.GetChild(1)).activeSelf);
        Assert.False(Tick(grid.GetChild(0)).activeSelf);
        Assert.False(Tick(grid.GetChild(2)).activeSelf);
        Assert.False(browser.gameObject.activeSelf);
        Assert.Equal(1, closed);
        // The prefab's own tick is unchanged, so selection acts on the spawned copies only.
        Assert.True(Tick(prefab.transform).activeSelf);

        // A second Show with four sprites still leaves three pennants, so the grid is filled only
        // on the first Show and the browser is just shown again.
        browser.Show(new List<Sprite> { null, null, null, null }, () => closed++);
        Assert.Equal(3, grid.childCount);
        Assert.True(browser.gameObject.activeSelf);
    }

    [Fact]
    public void HiddenPennantBrowserIgnoresSelections()
    {
        RectTransform grid;
        PennantBrowser browser = Browser(PennantPrefab(), out grid);
        int closed = 0;
        browser.Show(new List<Sprite> { null, null }, () => closed++);
        // Hide alone invokes the close callback.
        browser.Hide();
        Assert.Equal(1, closed);

        // A click arriving after the browser is hidden must be ignored.
        grid.GetChild(0).GetComponent<Pennant>().SelectedClick();

        Assert.Equal(1, closed);
        // The other pennant keeps its tick, which the prefab starts with active, so the ignored
        // click changed no selection state.
        Assert.True(Tick(grid.GetChild(1)).activeSelf);
    }

    [Fact]
    public void DestroyedPennantBrowserDestroysItsPennants()
    {
        RectTransform grid;
        PennantBrowser browser = Browser(PennantPrefab(), out grid);
        // The grid stands outside the browser, so only the browser's OnDestroy can remove the pennants.
        grid.SetParent(null, false);
        browser.Show(new List<Sprite> { null }, null);
        Pennant pennant = grid.GetChild(0).GetComponent<Pennant>();

        // Unity defers Destroy to the end of the frame, so the pennant still exists until the next
        // step.
        UnityEngine.Object.Destroy(browser.gameObject);
        Assert.True(pennant != null);
        Host.Step();

        // Unity's overloaded == reports destroyed objects as null.
        Assert.True(browser == null);
        Assert.True(pennant == null);
    }

    [Fact]
    public void PooledObjectKeepsItsTransformAndWarnsWhenDisabledWhileAllocated()
    {
        PooledObject pooled = Host.Create<PooledObject>("Ball");
        pooled.transform.localPosition = new Vector3(1f, 2f, 3f);
        pooled.transform.localScale = new Vector3(2f, 2f, 2f);
        // Capture records the local position and scale that ReapplyLocalTransform later restores,
        // here (1, 2, 3) and a scale of 2.
        pooled.CaptureLocalTransform();
        pooled.transform.localPosition = Vector3.zero;
        pooled.transform.localScale = Vector3.one;

        pooled.ReapplyLocalTransform();
        Assert.Equal(new Vector3(1f, 2f, 3f), pooled.transform.localPosition);
        Assert.Equal(new Vector3(2f, 2f, 2f), pooled.transform.localScale);

        pooled.Allocate();
        Assert.True(pooled.m_allocated);
        // Disabling while allocated logs a warning naming the object.
        pooled.gameObject.SetActive(false);
        Assert.Contains("Warning: Ball was not expected to be disabled", Host.Logs);

        pooled.Free();
        Assert.False(pooled.m_allocated);
        // Once freed, toggling the object on and off adds no warning, and Assert.Single checks the
        // whole log holds exactly one.
        pooled.gameObject.SetActive(true);
        pooled.gameObject.SetActive(false);
        Assert.Single(Host.Logs, l => l.StartsWith("Warning:"));
    }

    [Fact]
    public void PooledObjectAllowedToDisableStaysQuietAndFreeTwiceLogs()
    {
        PooledObject pooled = Host.Create<PooledObject>("Card");
        // m_allowDisable lets an allocated object be disabled without a warning.
        pooled.m_allowDisable = true;
        pooled.Allocate();
        pooled.gameObject.SetActive(false);
        pooled.Free();
        // The second Free on an object that is already free is what logs the "BP Here" message.
        pooled.Free();

        Assert.DoesNotContain(Host.Logs, l => l.StartsWith("Warning:"));
        Assert.Contains("BP Here", Host.Logs);
    }

    [Fact]
    public void SpriteSheetFollowsLevelTime()
    {
        GameObject go = new GameObject("Sheet");
        Renderer renderer = go.AddComponent<Renderer>();
        SpriteSheetController sheet = go.AddComponent<SpriteSheetController>();
        Host.Set(sheet, "uvTileX", 4);
        // A 4 × 2 grid of tiles gives each tile a texture scale of (1/4, 1/2) = (0.25, 0.5).
        Host.Set(sheet, "uvTileY", 2);

        // Two steps of 0.05 s reach 0.1 s of time.
        Host.RunFor(0.1f, 0.05f);
        Assert.Equal(new Vector2(0.25f, 0.5f), renderer.material.GetTextureOffset("_MainTex"));
        Assert.Equal(new Vector2(0.25f, 0.5f), renderer.material.GetTextureScale("_MainTex"));

        // This adds 1.15 s to reach 1.25 s in all, where the sheet is back at offset (0, 0).
        Host.RunFor(1.15f, 0.05f);
        Assert.Equal(new Vector2(0f, 0f), renderer.material.GetTextureOffset("_MainTex"));
    }

    [Fact]
    public void SpriteSheetWithoutRendererDisablesItself()
    {
        SpriteSheetController sheet = Host.Create<SpriteSheetController>("Sheet");

        // With no Renderer on its object the controller turns itself off on the first step.
        Host.Step();

        Assert.False(sheet.enabled);
    }

    [Fact]
    public void CockBlockFacesTheMainCameraUpsideDown()
    {
        Camera cam = Host.Create<Camera>("Main Camera");
        cam.gameObject.tag = "MainCamera";
        cam.transform.position = new Vector3(0f, 0f, 10f);
        cock_block board = Host.Create<cock_block>("Board");

        // With the camera at z = 10 and the board at the origin, the board's forward points at the
        // camera and its up points down.
        Host.Step();
        Assert.True(Vector3.Distance(Vector3.forward, board.transform.forward) < 1e-4f);
        Assert.True(Vector3.Distance(-Vector3.up, board.transform.rotation * Vector3.up) < 1e-4f);

        // Moving the camera to +x turns the board to face +x on the next step, so the facing is
        // recomputed as the camera moves.
        cam.transform.position = new Vector3(10f, 0f, 0f);
        Host.Step();
        Assert.True(Vector3.Distance(new Vector3(1f, 0f, 0f), board.transform.forward) < 1e-4f);
    }

    [Fact]
    public void PackRevealCanvasDrawsThroughTheMainCamera()
    {
        Camera cam = Host.Create<Camera>("Main Camera");
        cam.gameObject.tag = "MainCamera";
        GameObject go = new GameObject("Reveal");
        Canvas canvas = go.AddComponent<Canvas>();
        CanvasPlayerPackReveal reveal = go.AddComponent<CanvasPlayerPackReveal>();

        // One step lets the reveal find the MainCamera-tagged camera and hand it to the canvas.
        Host.Step();

        Assert.Same(cam, reveal.RenderCam);
        Assert.Same(cam, canvas.worldCamera);
    }

    [Fact]
    public void ComponentsWithoutBehaviourCanBeAdded()
    {
        GameObject go = new GameObject("Button");
        ExecuteEventsOnButton events = go.AddComponent<ExecuteEventsOnButton>();
        ImpactMeterPlayerCard card = go.AddComponent<ImpactMeterPlayerCard>();

        // Two frames let any Awake, Start and Update run, and the components must survive them
        // with their fields still unset.
        Host.Frames(2);

        Assert.Same(events, go.GetComponent<ExecuteEventsOnButton>());
        Assert.Same(card, go.GetComponent<ImpactMeterPlayerCard>());
        Assert.Null(card.m_playerName);
    }

    [Fact]
    public void BagElementShowsCountPlaysStatesAndCallsBack()
    {
        GameObject go = new GameObject("Bag");
        Animator animator = go.AddComponent<Animator>();
        TextMeshProUGUI count = Host.Create<TextMeshProUGUI>("Count", go.transform);
        BagElement bag = go.AddComponent<BagElement>();
        Host.Set(bag, "m_animator", animator);
        Host.Set(bag, "m_quantityText", count);
        int revealed = 0, closed = 0;
        bag.OnRevealItemCallback = () => revealed++;
        bag.OnCloseCallback = () => closed++;

        bag.SetQuantity(1);
        // Two decrements from 1 give −1, so the count is not clamped at zero.
        bag.DecrementQuantity();
        bag.DecrementQuantity();
        Assert.Equal("-1", count.text);

        // IsIdle and IsDropping read the animator's current state, so the test switches states
        // directly with Play.
        animator.Play("idle", 0, 0f);
        Assert.True(bag.IsIdle);
        Assert.False(bag.IsDropping);
        bag.TriggerNextItem();
        Assert.True(animator.GetCurrentAnimatorStateInfo(0).IsName("item"));
        animator.Play("drop", 0, 0f);
        Assert.True(bag.IsDropping);

        bag.Close();
        Assert.True(bag.IsClosing);
        // Calling Close a second time leaves the bag in the closing state.
        bag.Close();
        Assert.True(bag.IsClosing);

        // These two animation event handlers each invoke their callback exactly once.
        bag.OnRevealItem();
        bag.OnClosed();
        Assert.Equal(1, revealed);
        Assert.Equal(1, closed);
    }

    [Fact]
    public void BagElementWithoutCallbacksIgnoresAnimationEvents()
    {
        BagElement bag = Host.Create<BagElement>("Bag");

        // The animation events must tolerate unset callbacks without logging errors.
        bag.OnRevealItem();
        bag.OnClosed();

        Assert.Empty(Host.Logs);
    }

    [Fact]
    public void GoalNetsPlayOnceUntilTheAnimationCompletes()
    {
        GameObject net = new GameObject("Net");
        Animator animator = net.AddComponent<Animator>();
        GoalNets goal = net.AddComponent<GoalNets>();
        Host.Set(goal, "goalAnimator", animator);
        Host.Set(goal, "goalAnimation", "Goal");
        Collider ball = Host.Create<Collider>("Ball");

        Host.TriggerEnter(net, ball);
        // A second ball entering during the animation must not fire the trigger again.
        Host.TriggerEnter(net, ball);
        Assert.Equal(new[] { "Goal" }, Host.Triggers(animator));
        Assert.True(animator.GetBool("Playing"));

        // CompleteAnimation clears the playing state, so the next entry fires the trigger again.
        goal.CompleteAnimation();
        Host.TriggerEnter(net, ball);
        Assert.Equal(new[] { "Goal", "Goal" }, Host.Triggers(animator));
    }

    [Fact]
    public void FpsDisplayIsOffAfterAwakeAndLabelsSmoothedFrameTime()
    {
        FPSDisplay fps = Host.Create<FPSDisplay>("FPS");
        // Awake disables the display, so three frames draw no labels.
        Host.Frames(3, 0.02f);
        Assert.False(fps.enabled);
        Assert.Empty(Host.Labels);

        fps.enabled = true;
        Host.Step(0.02f);
        // The first 0.02 s frame yields an average of 0.002 s, that is 2.0 ms and 500 fps,
        // consistent with each step moving the average a tenth of the way toward the frame time.
        Assert.Equal(new[] { "2.0 ms (500 fps)" }, Host.Labels);

        Time.timeScale = 0f;
        Host.Step(0.02f);
        // While the time scale is zero the average and label stay at 2.0 ms.
        Assert.Equal(new[] { "2.0 ms (500 fps)" }, Host.Labels);
        Time.timeScale = 1f;
        Host.Step(0.01f);
        // The average becomes 0.002 + 0.1 × (0.01 − 0.002) = 0.0028 s, shown as 2.8 ms and 1 /
        // 0.0028 ≈ 357 fps.
        Assert.Equal(new[] { "2.8 ms (357 fps)" }, Host.Labels);
    }

    [Fact]
    public void EmptyGraphicDrawsNothingAndShearImageDrawsTheShearedQuad()
    {
        RectTransform canvas = Host.Create<RectTransform>("Canvas");
        EmptyGraphic empty = Host.Create<EmptyGraphic>("Empty", canvas);
        ShearImage shear = Host.Create<ShearImage>("Shear", canvas);
        ((RectTransform)shear.transform).sizeDelta = new Vector2(100f, 50f);
        shear.a = 10f;
        shear.c = -5f;

        // EmptyGraphic is rebuilt but emits no vertices.
        Assert.Empty(Host.Vertices(Host.Rebuild(empty)));
        VertexHelper vh = Host.Rebuild(shear);

        // On a 100 × 50 rect the corners start at ±50, ±25. a = 10 moves the bottom-left x to −40,
        // c = −5 moves the top-right x to 45, and the other two corners stay put.
        Assert.Equal(new[] { new Vector3(-40f, -25f, 0f), new Vector3(-50f, 25f, 0f), new Vector3(45f, 25f, 0f), new Vector3(50f, -25f, 0f) }, Host.Vertices(vh));
        Assert.Equal(new[] { new Vector2(0f, 0f), new Vector2(0f, 1f), new Vector2(1f, 1f), new Vector2(1f, 0f) }, Host.Uvs(vh));
        // The four corners in the order bottom-left, top-left, top-right, bottom-right form two
        // triangles, 0-1-2 and 2-3-0.
        Assert.Equal(new[] { 0, 1, 2, 2, 3, 0 }, Host.Indices(vh));
    }
}
