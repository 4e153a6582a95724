/// <summary>
/// Names the user's team: always the simulation's home team.
/// </summary>
public class PlayerActionSys
{
	public TeamEntity GetHomeTeam()
	{
		return Simulation.Instance.HomeTeam;
	}
}
