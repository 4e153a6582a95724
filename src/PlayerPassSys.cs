using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public static class PlayerPassSys
{
    private const float PASS_SPEED = 20f;
    private const float INTERCEPT_DISTANCE = 2f;

    /// <summary>
    /// A pass to the receiver's feet, or null without a receiver, when the receiver is closer than
    /// the minimum distance, or when an opponent (of opponentTeam, by default the passer's
    /// opponents) stands on the line and interception is checked
    /// </summary>
    public static Dictionary<string, object> QueryPassEvent(TeamEntity opponentTeam, PlayerEntity passer, PlayerEntity receiver, bool checkInterception, float minDistanceYards)
    {
        if (receiver == null || receiver == passer) return null;

        Vector3 from = passer.transform.position;
        Vector3 to = receiver.transform.position;
        float distance = Vector3.Distance(from, to);
        if (distance < passer.Pitch.YardsToUnits(minDistanceYards)) return null;

        if (checkInterception)
        {
            TeamEntity opponents = opponentTeam ?? Simulation.Instance.GetOpponentTeam(passer);
            if (opponents.Players.Any(p => DistanceToLine(p.transform.position, from, to) < INTERCEPT_DISTANCE)) return null;
        }

        return new Dictionary<string, object>
        {
            { "action", ePlayerAction.ePass },
            { "receiver", receiver },
            { "passDestination", to },
            { "passTime", distance / PASS_SPEED }
        };
    }

    /// <summary>
    /// A pass within passYards that the receiver shoots first time
    /// </summary>
    public static Dictionary<string, object> QuerySpecialShootPassEvent(PlayerEntity passer, PlayerEntity receiver, float passYards, bool isImpactShot, float minDistanceYards, bool checkInterception)
    {
        Dictionary<string, object> action = QueryPassEvent(null, passer, receiver, checkInterception, minDistanceYards);
        if (action == null || Vector3.Distance(passer.transform.position, receiver.transform.position) > passer.Pitch.YardsToUnits(passYards)) return null;

        action.Add("shootOnReceive", true);
        action.Add("isImpactShot", isImpactShot);
        return action;
    }

    private static float DistanceToLine(Vector3 point, Vector3 from, Vector3 to)
    {
        Vector3 line = to - from;
        float t = Mathf.Clamp01(Vector3.Dot(point - from, line) / Vector3.Dot(line, line));
        return Vector3.Distance(point, from + line * t);
    }
}
