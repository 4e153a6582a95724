/*
 * Holds pitch size, goals and distance thresholds, and converts yards to scene units.
 */
using UnityEngine;

public class Pitch : MonoBehaviour
{
    [SerializeField] private float m_width = 68f;
    [SerializeField] private float m_length = 105f;
    [SerializeField] private float m_goalSize = 7.32f;
    [SerializeField] private float m_mediumPassYards = 35f;
    [SerializeField] private float m_minimumPassDistanceYards = 5f;
    [SerializeField] private float m_shootingRangeYards = 20f;
    [SerializeField] private Transform m_homeGoal;
    [SerializeField] private Transform m_awayGoal;

    /// <summary>
    /// Yard length used to scale m_length in YardsToUnits.
    /// </summary>
    public float m_OVERALL_YARDS = 114.8f;

    /// <summary>
    /// A flat box centred on the pitch's x and z at height 0, with width along x and length along
    /// z.
    /// </summary>
    public Bounds Bounds { get { return new Bounds(new Vector3(transform.position.x, 0f, transform.position.z), new Vector3(m_width, 0f, m_length)); } }
    public float GoalSize { get { return m_goalSize; } }
    public float MediumPassYards { get { return m_mediumPassYards; } }
    public float MinimumPassDistanceYards { get { return m_minimumPassDistanceYards; } }
    public float ShootingRangeYards { get { return m_shootingRangeYards; } }
    public Transform HomeGoal { get { return m_homeGoal; } }
    public Transform AwayGoal { get { return m_awayGoal; } }

    public float YardsToUnits(float yards)
    {
        // Scales yards by scene length per yard. With defaults, 20 yards gives 20 * 105 / 114.8 ≈
        // 18.29 units.
        return yards * m_length / m_OVERALL_YARDS;
    }

    /// <summary>
    /// The corner flag on the opponent's goal line, on the same side (x) as the position
    /// </summary>
    public Vector3 GetNearestAttackingCorner(Vector3 position, TeamEntity team)
    {
        Bounds bounds = Bounds;
        // The side is chosen by x against the centre; a position exactly at the centre picks
        // max.x.
        float x = position.x < bounds.center.x ? bounds.min.x : bounds.max.x;
        // The goal line is taken from whichever half holds the opponent goal.
        float z = team.OpponentGoalPosition.z > bounds.center.z ? bounds.max.z : bounds.min.z;
        return new Vector3(x, 0f, z);
    }
}
