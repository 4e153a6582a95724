/// <summary>
/// One goal: scoring team, scorer id and minute.
/// </summary>
public class GoalEvent
{
	public int team;
	public string playerID;
	public int minute;
}
