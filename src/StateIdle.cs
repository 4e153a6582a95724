/// <summary>
/// Another empty player state, adding no members to FSMState&lt;PlayerEntity&gt;.
/// </summary>
public class StateIdle : FSMState<PlayerEntity>
{
}
