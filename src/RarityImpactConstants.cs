/// <summary>
/// Chances, 0 to 1, that a played impact card comes off for a player of one rarity.
/// </summary>
public class RarityImpactConstants
{
	public PlayerRarity rarity;
	public float shotCardPerfectProbability;
	public float shotCardGoodProbability;
	public float tackleCardPerfectProbability;
	public float tackleCardGoodProbability;
}
