/// <summary>
/// The current match opponent's name, team and key.
/// </summary>
public class MatchController : MonoSingleton<MatchController>
{
	public string OpponentName { get; set; }
	public Team Opponent { get; set; }
	public long OpponentKey { get; set; }
}
