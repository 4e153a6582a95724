/// <summary>
/// An empty player state that adds nothing to FSMState&lt;PlayerEntity&gt;.
/// </summary>
public class StateDribble : FSMState<PlayerEntity>
{
}
