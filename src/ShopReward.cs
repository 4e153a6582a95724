/// <summary>
/// Pairs an id with a count; neither is validated here.
/// </summary>
public class ShopReward
{
	public string id;
	public int count;
}
