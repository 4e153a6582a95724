using System.Collections.Generic;
using UnityEngine;

public class Ball : MonoBehaviour
{
    [SerializeField] private Pitch m_pitch;

    private PlayerEntity m_kicker;
    private Dictionary<string, object> m_action;
    private Vector3 m_from;
    private Vector3 m_to;
    private float m_flightTime;
    private float m_elapsed;

    public Pitch Pitch { get { return m_pitch; } }

    public void Kick(PlayerEntity kicker, Dictionary<string, object> action, Vector3 destination, float flightTime)
    {
        m_kicker = kicker;
        m_action = action;
        m_from = transform.position;
        m_to = destination;
        m_flightTime = flightTime;
        m_elapsed = 0f;
    }

    void Update()
    {
        if (m_action == null) return;

        m_elapsed += Time.deltaTime;
        transform.position = Vector3.Lerp(m_from, m_to, m_elapsed / m_flightTime);

        if (m_elapsed >= m_flightTime)
        {
            Dictionary<string, object> action = m_action;
            m_action = null;
            Simulation.Instance.OnBallArrived(m_kicker, action);
        }
    }
}
