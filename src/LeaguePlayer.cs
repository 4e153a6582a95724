/// <summary>
/// One table row: player key, name and score.
/// </summary>
public class LeaguePlayer
{
	public long key;
	public string pname;
	public int score;
}
