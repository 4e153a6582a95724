/*
 * Measures distance to the opponent goal in yards and builds shot actions as key-value maps.
 */
using System.Collections.Generic;
using UnityEngine;

public static class PlayerEventBehaviourSys
{
    private const float SHOT_SPEED = 30f;

    public static float DistBetweenPlayerAndOppoGoalInYards(PlayerEntity entity)
    {
        // Dividing by the units in one yard turns scene distance into yards.
        return Vector3.Distance(entity.transform.position, entity.Team.OpponentGoalPosition) / entity.Pitch.YardsToUnits(1f);
    }

    public static Dictionary<string, object> QueryShotEvent(PlayerEntity entity, bool isImpactShot)
    {
        Vector3 goal = entity.Team.OpponentGoalPosition;
        // shotTime is distance over 30 units per time unit; a 15-unit shot takes 0.5.
        return new Dictionary<string, object>
        {
            { "action", ePlayerAction.eShoot },
            { "shotDestination", goal },
            { "shotTime", Vector3.Distance(entity.transform.position, goal) / SHOT_SPEED },
            { "isImpactShot", isImpactShot }
        };
    }
}
