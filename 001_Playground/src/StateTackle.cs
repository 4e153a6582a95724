using UnityEngine;

/// <summary>
/// An impact tackle: the tackler runs at the ball carrier and wins the ball on reaching him
/// </summary>
public class StateTackle : FSMState<PlayerEntity>
{
    private const float TACKLE_REACH = 1f;

    public static float m_MAXIMUM_TACKLE_DISTANCE = 20f;
    public static float m_MAXIMUM_TACKLE_IMPACT_METER_SPEED = 0.5f;

    private PlayerEntity m_target;

    public override void Enter(PlayerEntity entity, object param = null)
    {
        m_target = (PlayerEntity)param;
    }

    public override void Execute(PlayerEntity entity)
    {
        Vector3 toTarget = m_target.transform.position - entity.transform.position;
        if (toTarget.magnitude <= TACKLE_REACH)
        {
            entity.FSM.ChangeState(new StateIdle());
            Simulation.Instance.OnImpactTackleFinished(entity);
            return;
        }

        entity.transform.position += toTarget.normalized * Mathf.Min(entity.MaxSpeed * Time.deltaTime, toTarget.magnitude);
    }
}
