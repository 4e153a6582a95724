/// <summary>
/// A generic state machine holding an owner and a current state. The constructor enters the initial
/// state. ChangeState calls Exit on the old state with the next one, swaps in the new state, then
/// calls Enter on it with no param.
/// </summary>
public class FSM<T>
{
    private T m_owner;
    private FSMState<T> m_currentState;

    public FSMState<T> CurrentState { get { return m_currentState; } }

    public FSM(T owner, FSMState<T> initialState)
    {
        m_owner = owner;
        m_currentState = initialState;
        m_currentState.Enter(owner);
    }

    public void ChangeState(FSMState<T> nextState)
    {
        m_currentState.Exit(m_owner, nextState);
        m_currentState = nextState;
        m_currentState.Enter(m_owner);
    }
}
