using System.Collections.Generic;

/// <summary>
/// A squad keyed by player database id; its ratings are the players' averages.
/// </summary>
public class Team
{
    public Dictionary<string, TeamPlayer> Players { get; set; }

    public int Attack
    {
        get { return Average(p => p.Attack); }
    }

    public int Defence
    {
        get { return Average(p => p.Defence); }
    }

    public int Overall
    {
        get { return (Attack + Defence) / 2; }
    }

    private int Average(System.Func<TeamPlayer, int> stat)
    {
        if (Players.Count == 0)
            return 0;
        int total = 0;
        foreach (TeamPlayer p in Players.Values)
        {
            total += stat(p);
        }
        return total / Players.Count;
    }
}
