/// <summary>
/// A player state that holds only two mutable static tackle limits.
/// </summary>
public class StateTackle : FSMState<PlayerEntity>
{
    public static float m_MAXIMUM_TACKLE_DISTANCE = 20f;
    public static float m_MAXIMUM_TACKLE_IMPACT_METER_SPEED = 0.5f;
}
