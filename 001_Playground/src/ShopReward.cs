public class ShopReward
{
	public string id;
	public string type;
	public int amount;
}
