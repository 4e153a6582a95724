using System;
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json;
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
}
