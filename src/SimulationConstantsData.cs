using System.Collections.Generic;

/// <summary>
/// Impact meter and impact card tuning. The meter speeds are sweep durations in seconds.
/// </summary>
public class SimulationConstantsData
{
	public int meterLoops;
	public float minMeterSpeed;
	public float maxMeterSpeed;
	public float minAttRating;
	public float maxAttRating;
	public float minDefRating;
	public float maxDefRating;

	public int tutorialMeterLoops;
	public float tutorialMinMeterSpeed;
	public float tutorialMaxMeterSpeed;
	public float tutorialMinAttRating;
	public float tutorialMaxAttRating;
	public float tutorialMinDefRating;
	public float tutorialMaxDefRating;

	public int impactCardUses;

	// Index 0 holds the home (player) team's chances, index 1 the away (AI) team's.
	public List<RarityImpactConstants>[] rarityImpactConstants;

	public List<TacticalCard> tacticalCards;

	public RarityImpactConstants FindConstantsForRarity(PlayerRarity rarity, int teamId)
	{
		return rarityImpactConstants[teamId == 0 ? 0 : 1].Find(r => r.rarity == rarity);
	}

	public TacticalCard FindTacticalCard(string id)
	{
		return tacticalCards.Find(tc => tc.ID == id);
	}
}
