/// <summary>
/// A base state whose hooks are all empty virtuals, so subclasses override only what they need. FSM
/// itself calls only Enter and Exit.
/// </summary>
public abstract class FSMState<T>
{
    public virtual void Enter(T entity, object param = null)
    {
    }

    public virtual void OnEvent(T entity, object param)
    {
    }

    public virtual void Execute(T entity)
    {
    }

    public virtual void Exit(T entity, FSMState<T> nextState)
    {
    }
}
