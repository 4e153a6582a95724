/// <summary>
/// Pairs a stadium level with the XP level that unlocks it.
/// </summary>
public class StadiumDBData
{
	public int level;
	public int unlockXPLevel;
}
