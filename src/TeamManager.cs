/// <summary>
/// Holds only the Side enum, which names home and away.
/// </summary>
public class TeamManager
{
    public enum Side
    {
        HOME,
        AWAY
    }
}
