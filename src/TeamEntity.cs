/*
 * Groups a side's players with its formation, both goals, a score and a team state machine that
 * starts in StateTeamCore. The constructor points each listed player's Team back at this object,
 * and other code reads a player's team through PlayerEntity.Team. Position queries measure along z
 * toward a goal, and the player lists are rebuilt on every call.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class TeamEntity
{
    private int m_id;
    private TeamManager.Side m_side;
    private FormationData m_formationData;
    private Transform m_goalTransform;
    private Transform m_opponentGoalTransform;
    private List<PlayerEntity> m_players;
    private FSM<TeamEntity> m_fsm;

    public int Score;

    public int Id { get { return m_id; } }
    public TeamManager.Side Side { get { return m_side; } }
    public FormationData FormationData { get { return m_formationData; } }
    /// <summary>
    /// Formation returns the same object as FormationData, under a second name.
    /// </summary>
    public FormationData Formation { get { return m_formationData; } }
    public List<PlayerEntity> Players { get { return m_players; } }
    public Transform GoalTransform { get { return m_goalTransform; } }
    public Vector3 GoalPosition { get { return m_goalTransform.position; } }
    public Vector3 OpponentGoalPosition { get { return m_opponentGoalTransform.position; } }
    /// <summary>
    /// Every state this class gives the machine is a StateTeamCore, and the cast relies on that.
    /// </summary>
    public StateTeamCore CurrentState { get { return (StateTeamCore)m_fsm.CurrentState; } }

    /// <summary>
    /// The outfield player nearest the own goal
    /// </summary>
    public PlayerEntity LastDefender
    {
        // Distance is measured along z only; First throws when the team has no outfield player.
        get { return m_players.Where(p => !p.IsGKP).OrderBy(p => Mathf.Abs(p.transform.position.z - GoalPosition.z)).First(); }
    }

    public TeamEntity(int id, TeamManager.Side side, FormationData formationData, Transform goalTransform, Transform opponentGoalTransform, List<PlayerEntity> players)
    {
        m_id = id;
        m_side = side;
        m_formationData = formationData;
        m_goalTransform = goalTransform;
        m_opponentGoalTransform = opponentGoalTransform;
        m_players = players;

        for (int i = 0; i < m_players.Count; i++)
        {
            // Sets each player's Team back-reference to this object during construction.
            m_players[i].Team = this;
        }

        m_fsm = new FSM<TeamEntity>(this, new StateTeamCore());
    }

    public void ChangeState(StateTeamCore state)
    {
        m_fsm.ChangeState(state);
    }

    public List<PlayerEntity> GetDefenders()
    {
        return m_players.Where(p => p.PlayerPositionType == PlayerPosition.DEF).ToList();
    }

    public List<PlayerEntity> GetMidfielders()
    {
        return m_players.Where(p => p.PlayerPositionType == PlayerPosition.MID).ToList();
    }

    public List<PlayerEntity> GetStrikers()
    {
        return m_players.Where(p => p.PlayerPositionType == PlayerPosition.STK).ToList();
    }

    /// <summary>
    /// The most advanced midfielder or striker in the outer half of either flank, or null
    /// </summary>
    public PlayerEntity GetHighestWinger()
    {
        // The flank test needs |x| of at least half the pitch half-width; for example, extents.x
        // 30 needs |x| ≥ 15. Of those players, the one nearest the opponent goal along z wins.
        return m_players.Where(p => (p.PlayerPositionType == PlayerPosition.MID || p.PlayerPositionType == PlayerPosition.STK)
                                    && Mathf.Abs(p.transform.position.x) >= p.Pitch.Bounds.extents.x * 0.5f)
                        .OrderBy(p => Mathf.Abs(p.transform.position.z - OpponentGoalPosition.z))
                        .FirstOrDefault();
    }
}
