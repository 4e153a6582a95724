/*
 * Serves game tuning parsed from JSON files in the data folder through ReadData. Most accessors
 * read their file on first request and keep the parsed object in a field, so later calls return
 * that same instance. CreateLeague and GetCoaches re-read their file on every call and so return
 * fresh objects, and ShopData is constructed rather than read. Simulation constants and text
 * colours share one loader that fills both fields together.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using UnityEngine;

/// <summary>
/// Game tuning read from the data files, each loaded on first use.
/// </summary>
public class GameData : MonoSingleton<GameData>
{
    // Game.csproj copies data/ beside the built assemblies (same relative path); files are read there.
    private static readonly string DataPath = Path.Combine(AppContext.BaseDirectory, "data");

    /// <summary>
    /// Each cache stays null until its accessor first reads the file, and nothing here clears it
    /// afterwards.
    /// </summary>
    private List<string> m_nations;
    private List<Sprite> m_clubBanners;
    /// <summary>
    /// Assigned in the Unity inspector, not read from data.
    /// </summary>
    [SerializeField] private AdButton m_adBagButtonPrefab;

    private List<LeagueData> m_leagueData;
    private List<StadiumDBData> m_stadiums;
    private PackData m_packData;

    private ShopData m_shopData;
    private CoachData m_coachData;
    private UserData m_userData;

    private SimulationConstantsData m_simulationConstants;
    private List<Color> m_textColours;
    private Dictionary<string, FormationData> m_formations;

    /// <summary>
    /// Shape of coaches.json as Json.NET maps it.
    /// </summary>
    private class CoachData
    {
        public int slots;
        public float furyPointsPerMinute;
        public List<Coach> coaches;
    }

    /// <summary>
    /// Shape of user.json; bags are keyed by an int.
    /// </summary>
    private class UserData
    {
        public int level;
        public List<TeamPlayer> team;
        public Dictionary<int, BagProperty> bags;
    }

    public static T ReadData<T>(string fileName)
    {
        // Reads the whole file as text and lets Json.NET map it onto T. A missing file makes
        // File.ReadAllText throw, and nothing is cached here.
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
                // Each name is a Resources path. Resources.Load gives null when no sprite matches,
                // so an entry may be null but keeps its name's index.
                foreach (string name in ReadData<List<string>>("club_banners.json"))
                {
                    m_clubBanners.Add(Resources.Load<Sprite>(name));
                }
            }
            return m_clubBanners;
        }
    }

    public AdButton AdBagButtonPrefab
    {
        get { return m_adBagButtonPrefab; }
    }

    public PackData PackData
    {
        get
        {
            if (m_packData == null)
            {
                m_packData = ReadData<PackData>("packs.json");
            }
            return m_packData;
        }
    }

    public LeagueData GetLeagueData(string leagueId)
    {
        if (m_leagueData == null)
        {
            // Only the "leagues" array is kept; CreateLeague reads the file again for "season".
            m_leagueData = ReadData<JObject>("leagues.json")["leagues"].ToObject<List<LeagueData>>();
        }
        // Null for an unknown id.
        return m_leagueData.Find(l => l.id == leagueId);
    }

    /// <summary>
    /// The current season from leagues.json with the player (key 0 there) under playerKey, in table
    /// order; seasons run back to back from the Unix epoch, so it ends at the next season boundary.
    /// </summary>
    public League CreateLeague(long playerKey)
    {
        JToken season = ReadData<JObject>("leagues.json")["season"];
        League league = season.ToObject<League>();
        // Precondition: the season lists a player with key 0, or Find returns null and this
        // throws.
        league.Players.Find(p => p.key == 0).key = playerKey;
        // OrderByDescending is stable, so tied scores keep their file order.
        league.Players = league.Players.OrderByDescending(p => p.score).ToList();

        long seasonMs = (long)season["seasonDays"] * 86400000L;
        // Integer division floors now to the current season's index, and +1 moves to the next
        // boundary. With seasonDays 7, seasonMs is 604,800,000; now 1,000,000,000 gives
        // (1+1)*604,800,000 = 1,209,600,000 ms. A seasonDays of 0 makes this divide by zero.
        long endMs = (Playground.App.Manager.ServerNowUtc / seasonMs + 1) * seasonMs;
        league.EndDate = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc).AddMilliseconds(endMs);
        return league;
    }

    public StadiumDBData GetStadiumUnlockedAtPlayerLevel(int level)
    {
        // First stadium unlocking exactly at that level, or null.
        return Stadiums.Find(s => s.unlockXPLevel == level);
    }

    public List<StadiumDBData> GetStadiumsUnlockedAbovePlayerLevel(int level, int count)
    {
        // Strictly above level, lowest first; returns fewer than count when fewer qualify.
        return Stadiums.Where(s => s.unlockXPLevel > level).OrderBy(s => s.unlockXPLevel).Take(count).ToList();
    }

    private List<StadiumDBData> Stadiums
    {
        get
        {
            if (m_stadiums == null)
            {
                m_stadiums = ReadData<List<StadiumDBData>>("stadiums.json");
            }
            return m_stadiums;
        }
    }

    public ShopData ShopData
    {
        get
        {
            if (m_shopData == null)
            {
                // Built by its constructor, not read from a file.
                m_shopData = new ShopData();
            }
            return m_shopData;
        }
    }

    private CoachData Coaches
    {
        get
        {
            if (m_coachData == null)
            {
                m_coachData = ReadData<CoachData>("coaches.json");
            }
            return m_coachData;
        }
    }

    private UserData StartingUser
    {
        get
        {
            if (m_userData == null)
            {
                m_userData = ReadData<UserData>("user.json");
            }
            return m_userData;
        }
    }

    public int CoachSlots
    {
        get { return Coaches.slots; }
    }

    public int StartingLevel
    {
        get { return StartingUser.level; }
    }

    /// <summary>
    /// Hurrying costs furyPointsPerMinute for every started minute left.
    /// </summary>
    public int GetFuryPointsPrice(float minutes)
    {
        // Negative minutes count as zero. For example, 2.5 minutes at 3 points per minute gives
        // 7.5, rounded up to 8.
        return Mathf.CeilToInt(Mathf.Max(0f, minutes) * Coaches.furyPointsPerMinute);
    }

    /// <summary>
    /// Fresh coaches as a new user has them.
    /// </summary>
    public List<Coach> GetCoaches()
    {
        // A fresh read, so the returned coaches are separate from the cached Coaches and from
        // earlier calls.
        List<Coach> coaches = ReadData<CoachData>("coaches.json").coaches;
        foreach (Coach c in coaches)
        {
            c.Icon = Resources.Load<Sprite>(c.Id);
            for (int i = 0; i < c.LevelSkills.Count; i++)
            {
                c.LevelSkills[i].Coach = c;
                // Back-links each skill to its coach and numbers levels from 1, so index 0 is
                // level 1.
                c.LevelSkills[i].Level = i + 1;
            }
        }
        return coaches;
    }

    public Team GetStartingTeam()
    {
        Team team = new Team();
        team.Players = new Dictionary<string, TeamPlayer>();
        foreach (TeamPlayer p in StartingUser.team)
        {
            // Keyed by DatabaseID; a later duplicate in user.json overwrites an earlier one.
            team.Players[p.DatabaseID] = p;
        }
        return team;
    }

    public Dictionary<int, BagProperty> GetStartingBags()
    {
        // A new dictionary, so adding or removing keys leaves the cached bags unchanged.
        return new Dictionary<int, BagProperty>(StartingUser.bags);
    }

    public SimulationConstantsData GetSimulationConstants()
    {
        if (m_simulationConstants == null)
        {
            // One load fills both this and the text colours.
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
        // An id outside the list throws.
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
                // The dictionary key becomes each formation's ID, so the file need not repeat it.
                formation.Value.ID = formation.Key;
            }
        }
        // An unknown id throws KeyNotFoundException.
        return m_formations[id];
    }
}
