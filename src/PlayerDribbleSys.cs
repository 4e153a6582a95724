using System.Collections.Generic;
using UnityEngine;

public static class PlayerDribbleSys
{
    /// <summary>
    /// The time to dribble the distance at full speed, or null when there is no distance to cover or
    /// the player is off the pitch
    /// </summary>
    public static Dictionary<string, object> ComputeDribbleTime(PlayerEntity entity, Bounds pitchBounds, float distance, float maxSpeed)
    {
        if (distance <= 0f || !pitchBounds.Contains(entity.transform.position)) return null;

        return new Dictionary<string, object> { { "dribbleTime", distance / maxSpeed } };
    }
}
