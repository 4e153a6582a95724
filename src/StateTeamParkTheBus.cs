public class StateTeamParkTheBus : StateTeamCore
{
    public static float DEFLine = 20f;
    public static float Width = 5f;

    /// <summary>
    /// Defenders and midfielders form the bus
    /// </summary>
    public bool IsPlayerDEFParkTheBus(PlayerEntity entity)
    {
        return entity.PlayerPositionType == PlayerPosition.DEF || entity.PlayerPositionType == PlayerPosition.MID;
    }
}
