using System;
using System.Collections.Generic;
using EngineHost;
using TMPro;
using UnityEngine;

// The host's part: builds a few scene objects as a Unity scene holds them, runs frames and prints what they show.
public static class Program
{
    public static void Main()
    {
        Host.PlayerPrefsPath = System.IO.Path.Combine(System.IO.Path.GetTempPath(), "example-playerprefs.json");

        RectTransform canvas = Host.Create<RectTransform>("Canvas");
        TextMeshProUGUI label = Host.Create<TextMeshProUGUI>("Label", canvas);
        TextMeshProUGUI desc = Host.Create<TextMeshProUGUI>("Description", canvas);
        LabelDesc labelDesc = Host.Create<LabelDesc>("LabelDesc", canvas, false);
        Host.Set(labelDesc, "m_label", label);
        Host.Set(labelDesc, "m_desc", desc);

        FPSDisplay fps = Host.Create<FPSDisplay>("FPS");
        fps.enabled = true;

        labelDesc.Show("Pennant", "Pick your club's pennant");
        Console.WriteLine("LabelDesc shows: " + label.text + " / " + desc.text);

        GameObject tick = new GameObject("Tick");
        GameObject pennantPrefab = new GameObject("Pennant");
        tick.transform.SetParent(pennantPrefab.transform, false);
        Pennant pennant = pennantPrefab.AddComponent<Pennant>();
        Host.Set(pennant, "m_image", pennantPrefab.AddComponent<UnityEngine.UI.Image>());
        Host.Set(pennant, "m_tickImage", tick.AddComponent<UnityEngine.UI.Image>());
        PennantBrowser browser = Host.Create<PennantBrowser>("PennantBrowser", canvas, false);
        RectTransform grid = Host.Create<RectTransform>("Grid", browser.transform);
        Host.Set(browser, "m_gridLayoutContainer", grid);
        Host.Set(browser, "m_pennant", pennantPrefab);
        browser.Show(new List<Sprite> { null, null, null }, () => Console.WriteLine("Pennant browser closed"));
        Host.Step();
        Console.WriteLine("Pennant grid holds " + grid.childCount + " pennants");
        grid.GetChild(1).GetComponent<Pennant>().SelectedClick();
        Console.WriteLine("Browser visible after a pick: " + browser.gameObject.activeSelf);

        Host.Create<MeltaLorLocalisation>("Localisation");
        UIManager ui = Host.Create<UIManager>("UIManager");
        IPopup popup = Host.Create<IPopup>("MessagePopup", canvas, false);
        TextMeshProUGUI title = Host.Create<TextMeshProUGUI>("Title", popup.transform);
        TextMeshProUGUI content = Host.Create<TextMeshProUGUI>("Content", popup.transform);
        Host.Set(popup, "m_title", title);
        Host.Set(popup, "m_content", content);
        Host.Set(ui, "m_messagePopup", popup);
        ui.ShowMessagePopup(MeltaLorLocalisation.Instance.GetLocalisedString("ID_INFO"), "The club is full.");
        Console.WriteLine("Popup shows: " + title.text + " / " + content.text);

        TooltipController tipPrefab = Host.Create<TooltipController>("TooltipPrefab");
        Host.Set(tipPrefab, "m_animator", tipPrefab.gameObject.AddComponent<Animator>());
        Host.Set(tipPrefab, "m_text", Host.Create<TextMeshProUGUI>("Text", tipPrefab.transform));
        TooltipHelper helper = Host.Create<TooltipHelper>("TooltipHelper");
        Host.Set(helper, "m_text", Host.Create<TextMeshProUGUI>("Text", helper.transform));
        Host.Set(helper, "m_arrows", new GameObject[0]);
        TooltipManager tooltips = Host.Create<TooltipManager>("Tooltips", null, false);
        Host.Set(tooltips, "m_tooltipDefinitions", new TooltipDefinitions { m_singleLinePrefab = tipPrefab.gameObject, m_tooltipHelperPrefab = helper });
        tooltips.gameObject.SetActive(true);
        Host.Step();
        TooltipController tip = tooltips.NewBuilderInstance().Parent(canvas).Text("ID_INTERNATIONAL").ShouldShow(() => true).Build();
        Host.Step();
        Console.WriteLine("Tooltip visible: " + tip.IsVisible() + ", text: " + ((TextMeshProUGUI)Host.Get(tip, "m_text")).text);

        Host.Frames(10);
        foreach (string line in Host.Labels) Console.WriteLine("FPS display shows: " + line);
    }
}
