using System;
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using UnityEngine;

/// <summary>
/// Game tuning read from the data files, each loaded on first use.
/// </summary>
public class GameData : MonoSingleton<GameData>
{
    // Game.csproj copies 001_Playground/data/ beside the built assemblies (same relative path); files are read there.
    public static string DataPath = Path.Combine(AppContext.BaseDirectory, "001_Playground", "data");

    private List<string> m_nations;
    private List<Sprite> m_clubBanners;
    private SimulationConstantsData m_simulationConstants;
    private List<Color> m_textColours;
    private Dictionary<string, FormationData> m_formations;

    public static T ReadData<T>(string fileName)
    {
        return JsonConvert.DeserializeObject<T>(File.ReadAllText(Path.Combine(DataPath, fileName)));
    }

    public List<string> Nations
    {
        get
        {
            if (m_nations == null)
            {
                m_nations = ReadData<List<string>>("nations.json");
            }
            return m_nations;
        }
    }

    public List<Sprite> ClubBanners
    {
        get
        {
            if (m_clubBanners == null)
            {
                m_clubBanners = new List<Sprite>();
                foreach (string name in ReadData<List<string>>("club_banners.json"))
                {
                    m_clubBanners.Add(Resources.Load<Sprite>(name));
                }
            }
            return m_clubBanners;
        }
    }

    public SimulationConstantsData GetSimulationConstants()
    {
        if (m_simulationConstants == null)
        {
            LoadSimulationData();
        }
        return m_simulationConstants;
    }

    // 1 is the colour of a positive value, 2 of a negative one.
    public Color GetTextColour(int id)
    {
        if (m_textColours == null)
        {
            LoadSimulationData();
        }
        return m_textColours[id];
    }

    private void LoadSimulationData()
    {
        JObject data = ReadData<JObject>("simulation.json");
        m_simulationConstants = data["constants"].ToObject<SimulationConstantsData>();
        m_textColours = data["textColours"].ToObject<List<Color>>();
    }

    public FormationData GetFormation(string id)
    {
        if (m_formations == null)
        {
            m_formations = ReadData<Dictionary<string, FormationData>>("formations.json");
            foreach (KeyValuePair<string, FormationData> formation in m_formations)
            {
                formation.Value.ID = formation.Key;
            }
        }
        return m_formations[id];
    }
}
