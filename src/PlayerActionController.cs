/// <summary>
/// The user's side of the match; PAS answers which team the user plays.
/// </summary>
public class PlayerActionController : MonoSingleton<PlayerActionController>
{
	public PlayerActionSys PAS = new PlayerActionSys();
}
