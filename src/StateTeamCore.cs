/*
 * Answers only the eReceiveBall and eDribbleFinished events and returns null for any other event.
 * The pending impact shot is checked before anything else, and that check changes Simulation's
 * shared ImpactShotState, so a successful check uses up the pending shot. Each sub-query may
 * return null, which passes control to the next option; a final null means no action.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// The team's default tactic: shoot in range, else pass to the most advanced free team mate ahead,
/// else dribble toward the opponent goal
/// </summary>
public class StateTeamCore : FSMState<TeamEntity>
{
    /// <summary>
    /// This is the longest single dribble; a dribble is shorter when the edge of shooting range is
    /// closer.
    /// </summary>
    private const float DRIBBLE_YARDS = 10f;

    public virtual Dictionary<string, object> QueryNextAction(PlayerEntity entity, ePlayerEvent ev)
    {
        if (ev != ePlayerEvent.eReceiveBall && ev != ePlayerEvent.eDribbleFinished)
        {
            return null;
        }

        Dictionary<string, object> nextAction = QueryImpactShotEvent(entity);
        if (nextAction != null)
        {
            return nextAction;
        }

        float goalYards = PlayerEventBehaviourSys.DistBetweenPlayerAndOppoGoalInYards(entity);
        if (goalYards <= entity.Pitch.ShootingRangeYards)
        {
            return PlayerEventBehaviourSys.QueryShotEvent(entity, false);
        }

        Vector3 goal = entity.Team.OpponentGoalPosition;
        // The receiver is the team mate nearest the opponent goal among those closer to it than
        // the carrier, and may be the goalkeeper; it is null when no team mate is closer.
        PlayerEntity receiver = entity.Team.Players
            .Where(p => p != entity && Vector3.Distance(p.transform.position, goal) < Vector3.Distance(entity.transform.position, goal))
            .OrderBy(p => Vector3.Distance(p.transform.position, goal))
            .FirstOrDefault();

        nextAction = PlayerPassSys.QueryPassEvent(null, entity, receiver, true, entity.Pitch.MinimumPassDistanceYards);
        if (nextAction != null)
        {
            return nextAction;
        }

        // A dribble stops at the edge of shooting range. For example, 25 yards out with a 20-yard
        // range takes the smaller of 10 and 5 yards, converted to units.
        float distance = Mathf.Min(entity.Pitch.YardsToUnits(DRIBBLE_YARDS), entity.Pitch.YardsToUnits(goalYards - entity.Pitch.ShootingRangeYards));
        Vector3 destination = entity.transform.position + (goal - entity.transform.position).normalized * distance;
        nextAction = PlayerDribbleSys.ComputeDribbleTime(entity, entity.Pitch.Bounds, distance, entity.MaxSpeed);
        if (nextAction != null)
        {
            // The destination and action keys are added only when a dribble time was found;
            // otherwise null is returned.
            nextAction.Add("dribbleDestination", destination);
            nextAction.Add("action", ePlayerAction.eDribble);
        }

        return nextAction;
    }

    /// <summary>
    /// The impact shot when this player holds the ball for the team whose impact shot is pending; it
    /// is then in progress
    /// </summary>
    protected Dictionary<string, object> QueryImpactShotEvent(PlayerEntity entity)
    {
        Simulation simulation = Simulation.Instance;
        if (simulation.ImpactShotState != Simulation.ImpactShotStates.WaitForShot
            || !simulation.IsWaitingForGoalToBeScored(entity.Team.Id)
            || simulation.GetCurrentPlayerInPossession() != entity)
        {
            return null;
        }

        // The state moves to InProgress before the shot is queried, so a second call for the same
        // shot returns null.
        simulation.ImpactShotState = Simulation.ImpactShotStates.InProgress;
        return PlayerEventBehaviourSys.QueryShotEvent(entity, true);
    }
}
