/*
 * Builds screens in the shape their prefabs would have, under one lazily created Canvas, with
 * templates kept under an inactive Prefabs child. Fill reflects over each script's serialized
 * fields and creates a child object for every empty GameObject or Component field, recursing into
 * nested scripts. Because Fill skips fields that are already set, the builders first assign what
 * needs a specific structure, such as containers, templates, sizes and tweens, and call Fill last.
 * Text, Reward and Children read the built objects back so Program can print them.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using DG.Tweening;
using EngineHost;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

// The screens as their prefabs hold them: every serialized UI field gets its own child object.
public static class Scene
{
    private static RectTransform s_canvas;
    private static Transform s_prefabs;

    /// <summary>
    /// The canvas is created on first use and reused by every screen after that.
    /// </summary>
    private static Transform Canvas { get { return s_canvas ?? (s_canvas = Host.Create<RectTransform>("Canvas")); } }

    /// <summary>
    /// Prefabs is created inactive, so the templates under it stay inactive in the hierarchy.
    /// </summary>
    private static Transform Prefabs { get { return s_prefabs ?? (s_prefabs = Host.Create<RectTransform>("Prefabs", Canvas, false)); } }

    public static string Text(object script, string field)
    {
        // The field must hold a TextMeshProUGUI, or the cast throws.
        return ((TextMeshProUGUI)Host.Get(script, field)).text;
    }

    // Fills every still empty serialized field that holds a GameObject or a component, scripts included.
    public static T Fill<T>(T script) where T : MonoBehaviour
    {
        // This walks from the concrete type up to, but not including, MonoBehaviour; with
        // DeclaredOnly, each private field is visited once, on its declaring type.
        for (Type t = script.GetType(); t != typeof(MonoBehaviour); t = t.BaseType)
        {
            foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
            {
                // Fields without SerializeField and fields a builder already set are left alone.
                if (!f.IsDefined(typeof(SerializeField)) || f.GetValue(script) != null)
                    continue;
                if (f.FieldType == typeof(GameObject))
                    f.SetValue(script, Host.Create<RectTransform>(f.Name, script.transform).gameObject);
                else if (typeof(Component).IsAssignableFrom(f.FieldType))
                {
                    // The generic Host.Create is called through reflection with the field's own
                    // type, so the child gets the exact component the field expects, created
                    // active.
                    Component c = (Component)typeof(Host).GetMethod("Create").MakeGenericMethod(f.FieldType).Invoke(null, new object[] { f.Name, script.transform, true });
                    // Selectables get an Image as their target graphic.
                    if (c is Selectable)
                        Host.Set(c, "m_TargetGraphic", c.gameObject.AddComponent<Image>());
                    else if (c is MonoBehaviour m && !(c is Graphic))
                        Fill(m);
                    f.SetValue(script, c);
                }
            }
        }
        return script;
    }

    private static T Make<T>(string name, Transform parent, bool active = true) where T : MonoBehaviour
    {
        return Host.Create<T>(name, parent, active);
    }

    // The popup's open animation: scales in from zero.
    private static T Opens<T>(T popup) where T : MonoBehaviour
    {
        // The tween has id "open", lasts 0.2 s and plays as a "from" tween. It is stored in
        // m_closeAnimation, and the popup itself is returned.
        DOTweenAnimation open = popup.gameObject.AddComponent<DOTweenAnimation>();
        open.id = "open";
        open.duration = 0.2f;
        open.isFrom = true;
        return Host.Set(popup, "m_closeAnimation", open);
    }

    public static IPopup Popup(string name)
    {
        return Fill(Opens(Make<IPopup>(name, Canvas, false)));
    }

    public static CoachPopup CoachPopup()
    {
        // The element template, the Unlocked and Locked containers, the Current detail and the
        // three inactive skill elements are set before Fill. That way Fill creates only the
        // remaining fields.
        CoachPopup p = Opens(Make<CoachPopup>("CoachPopup", Canvas, false));
        Host.Set(p, "m_coachPrefab", Fill(Make<CoachGridElement>("CoachGridElement", Prefabs)));
        GameObject grid = Host.Create<RectTransform>("Coaches", p.transform).gameObject;
        Host.Set(p, "m_coaches", grid);
        Host.Set(p, "m_unlockedCoachedContainer", Host.Create<RectTransform>("Unlocked", grid.transform));
        Host.Set(p, "m_lockedCoachedContainer", Host.Create<RectTransform>("Locked", grid.transform));
        Transform detail = Host.Create<RectTransform>("Current", p.transform);
        Host.Set(p, "m_curentCoachContent", detail.gameObject);
        Host.Set(p, "m_skills", Enumerable.Range(1, 3).Select(i => Fill(Make<CoachSkillElement>("Skill" + i, detail, false))).ToList());
        return Fill(p);
    }

    public static Simulation Match(LeaguePlayer opponent)
    {
        Pitch pitch = Host.Create<Pitch>("Pitch");
        Host.Set(pitch, "m_homeGoal", Host.Create<Transform>("HomeGoal", pitch.transform));
        Host.Set(pitch, "m_awayGoal", Host.Create<Transform>("AwayGoal", pitch.transform));
        Simulation sim = Host.Set(Host.Create<Simulation>("Simulation"), "m_pitch", pitch);
        MatchController match = Host.Create<MatchController>("MatchController");
        match.OpponentKey = opponent.key;
        match.OpponentName = opponent.pname;
        // The opponent team has a single player keyed "o9", which Program uses for the away goal.
        match.Opponent = new Team { Players = new Dictionary<string, TeamPlayer> { { "o9", new TeamPlayer { DatabaseID = "o9", Name = "Okafor" } } } };
        Host.Step();
        return sim;
    }

    public static ResultsMatchPanel ResultsPanel()
    {
        ResultsMatchPanel panel = Make<ResultsMatchPanel>("ResultsMatchPanel", Canvas, false);
        Host.Set(panel, "m_goalElementTemplate", Fill(Make<ResultsGoalElement>("Goal", Prefabs)));
        Fill(panel);
        // The results controller is created and pointed at this panel, which ShowMatchResults in
        // Program depends on.
        Host.Set(Host.Create<ResultsController>("ResultsController"), "m_matchPanel", panel);
        return panel;
    }

    public static string Reward(ResultsMatchPanel panel, string item)
    {
        // This reads the quantity text of one reward item inside the panel's reward panel.
        return Text(Host.Get(Host.Get(panel, "m_rewardPanel"), item), "m_quantityText");
    }

    // A 300x200 view over the table: 8 rows 100 high and 2 zone markers 20 high.
    public static LeaguesOverlay LeagueOverlay()
    {
        LeaguesOverlay overlay = Make<LeaguesOverlay>("LeaguesOverlay", Canvas);
        overlay.gameObject.AddComponent<Animator>();
        ScrollRect scroll = Host.Create<ScrollRect>("Scroll", overlay.transform);
        ((RectTransform)scroll.transform).sizeDelta = new Vector2(300f, 200f);
        RectTransform content = Host.Create<RectTransform>("Content", scroll.transform);
        // A top pivot anchors the content's top edge, so rows extend downward.
        content.pivot = new Vector2(0.5f, 1f);
        // The height covers 8 rows × 100 plus 2 zone markers × 20, which is 840.
        content.sizeDelta = new Vector2(300f, 840f);
        Host.Set(overlay, "m_scrollRect", scroll);
        Host.Set(overlay, "m_elementContainer", content);
        Host.Set(overlay, "m_scrollContentContainer", content);
        Host.Set(overlay, "m_verticalLayoutGroup", content.gameObject.AddComponent<VerticalLayoutGroup>());
        Host.Set(overlay, "m_contentSizeFitter", content.gameObject.AddComponent<ContentSizeFitter>());
        Host.Set(overlay, "m_leaderboardEntryAnimateTime", 0.5f);
        // There are ten templates. Names ending in "Zone" are 20 high and get no entry script; the
        // rest are 100 high and get a filled LeagueDefaultEntry. Each one goes into the field "m_"
        // + name + "Prefab", for example m_promotionZonePrefab.
        foreach (string row in new[] { "entryDefaultLightBlue", "entryDefaultDarkBlue", "entryDefaultYellow", "entryClubLightBlue", "entryClubDarkBlue", "entryClubYellow", "relegate", "promotion", "promotionZone", "relegateZone" })
        {
            RectTransform prefab = Host.Create<RectTransform>(row, Prefabs);
            prefab.sizeDelta = new Vector2(300f, row.EndsWith("Zone") ? 20f : 100f);
            if (!row.EndsWith("Zone"))
                Fill(prefab.gameObject.AddComponent<LeagueDefaultEntry>());
            Host.Set(overlay, "m_" + row + "Prefab", prefab.gameObject);
        }
        return Fill(overlay);
    }

    public static void PrintTable(LeaguesOverlay overlay)
    {
        Transform content = (Transform)Host.Get(overlay, "m_elementContainer");
        for (int i = 0; i < content.childCount; i++)
        {
            Transform row = content.GetChild(i);
            LeagueDefaultEntry e = row.GetComponent<LeagueDefaultEntry>();
            // Inactive rows are skipped. Rows without an entry script print their name with
            // "(Clone)" removed.
            if (row.gameObject.activeSelf)
                Console.WriteLine("  " + (e == null ? row.name.Replace("(Clone)", "") : Text(e, "m_textRank") + ". " + Text(e, "m_textName") + " " + Text(e, "m_textScore")));
        }
    }

    public static IEnumerable<Transform> Children(Transform t)
    {
        return Enumerable.Range(0, t.childCount).Select(t.GetChild);
    }

    public static Transform OwnRow(LeaguesOverlay overlay)
    {
        // First throws when no row was built from the entryDefaultYellow template.
        return Children((Transform)Host.Get(overlay, "m_elementContainer")).First(t => t.name.StartsWith("entryDefaultYellow"));
    }

    public static NewsBanner Banner()
    {
        NewsBanner banner = Make<NewsBanner>("News", Canvas, false);
        UnityEngine.Canvas message = Host.Create<UnityEngine.Canvas>("MessageContent", banner.transform);
        // The message content's Canvas starts disabled.
        message.enabled = false;
        Host.Set(banner, "m_messageContent", message.gameObject);
        return Fill(banner);
    }
}
