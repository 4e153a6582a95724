/*
 * Exposes the local player's backend identity and builds the rest of the profile from GameData on
 * first access. Every profile getter calls Load, which fills all fields together and treats a
 * non-null m_coaches as its done flag. The league is created separately from the player key on
 * first use.
 */
using System.Collections.Generic;
using Playground.App;

/// <summary>
/// The logged-in player: key and name from the backend, the rest from the game data.
/// </summary>
public class User : MonoSingleton<User>
{
    private int m_xpLevel;
    private UserInventory m_inventory;
    private List<Coach> m_coaches;
    private CoachBuilding m_coachBuilding;
    private Team m_team;
    private League m_league;

    public long Key
    {
        get { return Manager.LocalPlayer.Key; }
    }

    public string Name
    {
        get { return Manager.LocalPlayer.Info.Name; }
    }

    public int XPLevel
    {
        get { Load(); return m_xpLevel; }
    }

    public UserInventory Inventory
    {
        get { Load(); return m_inventory; }
    }

    public List<Coach> Coaches
    {
        get { Load(); return m_coaches; }
    }

    public CoachBuilding CoachBuilding
    {
        get { Load(); return m_coachBuilding; }
    }

    public Team Team
    {
        get { Load(); return m_team; }
    }

    public League League
    {
        get
        {
            // Manager.LocalPlayer must be set, since the league is created from the player's Key.
            if (m_league == null)
                m_league = MonoSingleton<GameData>.Instance.CreateLeague(Key);
            return m_league;
        }
    }

    private void Load()
    {
        if (m_coaches != null)
            return;
        GameData data = MonoSingleton<GameData>.Instance;
        m_xpLevel = data.StartingLevel;
        m_coaches = data.GetCoaches();
        // Coaches are loaded first because the building is given that list.
        m_coachBuilding = new CoachBuilding(data.CoachSlots, m_coaches);
        m_team = data.GetStartingTeam();
        m_inventory = new UserInventory(data.GetStartingBags());
    }
}
