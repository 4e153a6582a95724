using System.Collections.Generic;

/// <summary>
/// Strings come from data/localisation.json (id to text). An unknown id gives an empty string.
/// </summary>
public class MeltaLorLocalisation : MonoSingleton<MeltaLorLocalisation>
{
    private Dictionary<string, string> m_strings;

    public string GetLocalisedString(string id)
    {
        if (m_strings == null)
        {
            m_strings = GameData.ReadData<Dictionary<string, string>>("localisation.json");
        }
        string text;
        if (id != null && m_strings.TryGetValue(id, out text))
        {
            return text;
        }
        return string.Empty;
    }
}
