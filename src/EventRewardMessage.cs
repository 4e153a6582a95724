/// <summary>
/// An event reward message holding two string arguments, a rank and the prize data.
/// </summary>
public class EventRewardMessage
{
	public string arg0;
	public string arg2;
	public long rank;
	public EventDBData.PrizeDBData prize;
}
