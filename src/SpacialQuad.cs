/*
 * Holds a Bounds box and six public float measures; nothing here computes or checks them.
 */
using UnityEngine;

public class SpacialQuad
{
    public Bounds m_bounds;
    public float m_distanceToGoal;
    public float m_distanceToOpponentGoal;
    public float m_teamPlayerMiniumDistance;
    public float m_opponentMiniumDistance;
    public float m_goalAngle;
    public float m_opponentGoalAngle;
}
