using System.Collections.Generic;
using UnityEngine;

public class StateDribble : FSMState<PlayerEntity>
{
    private Vector3 m_start;
    private Vector3 m_destination;
    private float m_time;
    private float m_elapsed;

    public override void Enter(PlayerEntity entity, object param = null)
    {
        Dictionary<string, object> action = (Dictionary<string, object>)param;
        m_start = entity.transform.position;
        m_destination = (Vector3)action["dribbleDestination"];
        m_time = (float)action["dribbleTime"];
        m_elapsed = 0f;
    }

    public override void Execute(PlayerEntity entity)
    {
        if (Simulation.Instance.GetCurrentPlayerInPossession() != entity)
        {
            entity.FSM.ChangeState(new StateIdle());
            return;
        }

        m_elapsed += Time.deltaTime;
        entity.transform.position = Vector3.Lerp(m_start, m_destination, m_elapsed / m_time);

        if (m_elapsed < m_time)
        {
            entity.OnEvent(ePlayerEvent.eDribbleProgress);
            return;
        }

        entity.FSM.ChangeState(new StateIdle());
        entity.OnEvent(ePlayerEvent.eDribbleFinished);
    }
}
