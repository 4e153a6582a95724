/*
 * A season table whose Players list stays sorted by descending score.
 */
using System;
using System.Collections.Generic;
using System.Linq;

public class League
{
	public string LeagueID;
	public int SubLeague;
	public DateTime EndDate;
	public List<LeaguePlayer> Players = new List<LeaguePlayer>();
	public int NumPlayers;
	public int Promotion;
	public int Relegation;
	public string Status;
	public string FinalKey;

	public string Name { get { return GameData.Instance.GetLeagueData(LeagueID).Name; } }

	public string FullName { get { return string.Format("{0} - {1}", Name, LeagueData.ToRomanNumeral(SubLeague)); } }

	public bool HasEnded
	{
		// Ended once server time, in milliseconds since 1970 UTC, reaches EndDate.
		get { return new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc).AddMilliseconds(Playground.App.Manager.ServerNowUtc) >= EndDate; }
	}

	public int GetRank(long key)
	{
		// 1-based rank; 0 when the key is absent, since FindIndex gives -1.
		return Players.FindIndex(p => p.key == key) + 1;
	}

	public void AwardScore(long key, int points)
	{
		Players.Find(p => p.key == key).score += points;

		// Stable re-sort; the same list instance is refilled, so holders see the new order.
		List<LeaguePlayer> table = Players.OrderByDescending(p => p.score).ToList();
		Players.Clear();
		Players.AddRange(table);
	}
}
