/// <summary>
/// Rarity tiers of a player, from Common up to Legendary.
/// </summary>
public enum PlayerRarity
{
	Common,
	Rare,
	Epic,
	Legendary
}
