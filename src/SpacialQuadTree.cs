/*
 * Builds axis-aligned regions on a pitch laid out with x across its width, z along its length and
 * y flattened to 0, and uses them to place and score players. Formation helpers turn a team's
 * formation positions into live targets: the home side takes an attacking shape anchored to the
 * opponent's last defender, the away side a defending shape pulled toward the ball. Update refills
 * two static collections that other code reads back through TeamBoundsList and DefenseBoundsList.
 * It first rebuilds the attacking team's strips between players sorted by z, then each defending
 * player's quad from neighbours in the formation. Grid helpers cut an area into 3x3 cells, clip
 * the strips to each cell and rank the pieces by distance to the nearest opponent.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;
using System;

/// <summary>
/// Mostly static geometry helpers; the instance members are thin queries over bounds lists passed
/// in by the caller, while the static collections are shared by every caller and overwritten on
/// each Update.
/// </summary>
public class SpacialQuadTree
{
    public float STK_MID_SPACIAL_DIST = -1f;
    public float MID_DEF_SPACIAL_DIST = -1f;

    public SpacialQuadTree()
    {

    }

    public List<PlayerEntity> GetAdjacientPlayersAhead(PlayerEntity entity)
    {
        return null;
    }

    /// <summary>
    /// Filled by UpdateTeamSpaceBounds with a left and a right strip for each player, plus two
    /// closing strips after the last one. With eleven players that is 11 * 2 + 2 = 24 entries, the
    /// initial capacity. Even indices are left strips and odd indices are right strips.
    /// </summary>
    private static List<Bounds> m_teamBoundsList = new List<Bounds>(24);
    /// <summary>
    /// Filled by UpdateDefenseQuads with one quad per defender, midfielder and striker of the
    /// defending team. Entries are added with Dictionary.Add, so a player returned by two role
    /// lists would throw.
    /// </summary>
    private static Dictionary<PlayerEntity, SpacialDefenseQuad> m_defenseBoundsList = new Dictionary<PlayerEntity, SpacialDefenseQuad>(10);

    /// <summary>
    /// Both properties hand out the live static collections themselves, so a held reference sees
    /// its contents cleared and rebuilt on the next Update.
    /// </summary>
    public static List<Bounds> TeamBoundsList { get { return m_teamBoundsList; } }
    public static Dictionary<PlayerEntity, SpacialDefenseQuad> DefenseBoundsList { get { return m_defenseBoundsList; } }

    /// <summary>
    /// Get Bounds from ball to goal line
    /// Grid space defense will use this to create attack space min distance
    /// and corner area for defensive risk min distance
    /// </summary>
    /// <param name="ball"></param>
    /// <param name="team"></param>
    /// <returns></returns>
    public static Bounds GetBallToGoalZonalArea(Ball ball, TeamEntity team)
    {
        // Clamp ball colision z limits to pitch bounds.min.z or pitch bounds.max.z
        Vector3 ballPos = ball.transform.position;

        // The ball's z is clamped to the pitch's end line on its own side, so a ball past a goal
        // line cannot stretch the zone beyond the pitch. y is zeroed in either branch; at z
        // exactly 0 neither branch runs, but y is not used below.
        if (ballPos.z < 0)
        {
            ballPos = new Vector3(ballPos.x, 0f, Mathf.Max(ballPos.z, ball.Pitch.Bounds.min.z));
        }
        else if (ballPos.z > 0)
        {
            ballPos = new Vector3(ballPos.x, 0f, Mathf.Min(ballPos.z, ball.Pitch.Bounds.max.z));
        }

        Vector3 goalPosition = team.GoalPosition;

        // Only the midpoint's z is kept (its x is replaced by 0 further down), so the zone is
        // always centred across the width. zlength is the plain z gap between ball and goal.
        Vector3 center = Vector3.Lerp(ballPos, goalPosition, 0.5f);
        float zlength = Vector3.Distance(new Vector3(0f, 0f, ballPos.z),
                                         new Vector3(0f, 0f, goalPosition.z));
        center = new Vector3(0f, 0f, center.z);

        // The x size passed is the pitch's half-width, so the box spans half the pitch across.
        // Example: ball z 20, goal z -50 gives centre z -15 and z size 70, covering z -50 to 20.
        return new Bounds(center, new Vector3(ball.Pitch.Bounds.extents.x, 0f, zlength));
    }


    /// <summary>
    /// Dynamic DEF Formation at Attack
    ///  STK and MID - Player Ball Z BASED ON LOCATION ON PITCH
    ///  DEF and GK - Opponent ATT X +/- BALL Z BASED ON LOCATION ON PITCH
    /// </summary>
    /// <param name="entity"></param>
    /// <param name="list"></param>
    public static void GetEntityFormationPositionsRelative(TeamEntity entity, ref Dictionary<PlayerEntity, Vector3> list)
    {
        // The dictionary is cleared and refilled with Dictionary.Add, so each player may appear
        // only once in entity.Players. The full formation map is passed on because the wide-shift
        // and depth helpers search it for the extreme outfield positions.
        var dictionary = Simulation.Instance.GetPlayerFormationPositions(entity);
        list.Clear();

        // The shape is chosen by side, not by which team has the ball: HOME always gets the
        // attacking formula, every other side the defending one.
        if (entity.Side == TeamManager.Side.HOME)
        {
            for (int i = 0; i < entity.Players.Count; i++)
            {
                PlayerEntity player = entity.Players[i];
                // The formation slot is looked up from the player's pitch number; only the
                // attacking formula uses it, to tell defenders apart.
                PlayerPosition playerPosition = entity.FormationData.GetPositionFromNumber(player.PitchPosition);
                Vector3 position = GetDynamicPlayerFormationATTPosition(entity.Players[i], playerPosition, dictionary);
                list.Add(player, position);
            }
        }
        else // away
        {
            for (int i = 0; i < entity.Players.Count; i++)
            {
                PlayerEntity player = entity.Players[i];
                PlayerPosition playerPosition = entity.FormationData.GetPositionFromNumber(player.PitchPosition);

                Vector3 position = GetDynamicPlayerFormationDEFPosition(entity.Players[i], playerPosition, dictionary);
                list.Add(player, position);
            }
        }
    }

    /// <summary>
    /// Takes the formation position flattened to y 0 and shifts it sideways toward the ball. Its z
    /// becomes an offset from the opponent's last defender. The result is then clamped for players
    /// parking the bus or for defenders.
    /// </summary>
    public static Vector3 GetDynamicPlayerFormationATTPosition(PlayerEntity entity, PlayerPosition playerPosition, Dictionary<PlayerEntity, Vector3> formationPositions)
    {
        Vector3 position = Simulation.Instance.GetPlayerFormationPosition(entity);
        position.y = 0f;

        // The opponent's last defender's z is added to every formation z, so the whole attacking
        // shape moves up and down the pitch with that defender.
        PlayerEntity opponentShape = Simulation.Instance.GetOpponentTeam(entity).LastDefender;
        position.x += GetWidePlayerBallScaleFactor(entity, formationPositions);

        // The exact-type comparison means a subclass of StateTeamParkTheBus does not count. Within
        // that state, only the players it reports are clamped.
        bool parkBus = false;
        if (entity.Team.CurrentState.GetType() == typeof(StateTeamParkTheBus))
        {
            StateTeamParkTheBus stateParkBus = entity.Team.CurrentState as StateTeamParkTheBus;
            parkBus = stateParkBus.IsPlayerDEFParkTheBus(entity);
        }

        // Goal at negative z means this team attacks toward +z, so "too far forward" means a z
        // value that is too large and is capped with Min.
        if (entity.Team.GoalPosition.z < 0f)
        {
            Vector3 targetPos = new Vector3(position.x, 0f, position.z + opponentShape.transform.position.z);

            // DEF Ineffective Line Attack
            if (parkBus)
            {
                // Players parking the bus are held no further forward than DEFLine + Width yards
                // on the own-goal side of z 0.
                targetPos.z = Mathf.Min(targetPos.z, entity.Pitch.YardsToUnits(-(StateTeamParkTheBus.DEFLine + StateTeamParkTheBus.Width)));
            }
            else if (playerPosition == PlayerPosition.DEF)
            {
                // GetDefensiveLineMax returns Vector3.zero whenever an opponent is beyond the last
                // defender or inside the threshold band, so defenders are then capped at z 0.
                // Otherwise the cap is the threshold z.
                Vector3 defMax = GetDefensiveLineMax(entity.Team, Simulation.Instance.GetOpponentTeam(entity), entity.Pitch);
                if (targetPos.z > defMax.z) targetPos.z = defMax.z;
            }

            return targetPos;
        }

        // Mirror case for a goal at positive z: the team attacks toward -z, so both clamps below
        // use Max instead of Min.
        Vector3 target_pos = new Vector3(position.x, 0f, position.z + opponentShape.transform.position.z);

        // DEF Ineffective Line Attack
        if (parkBus)
        {
            target_pos.z = Mathf.Max(target_pos.z, entity.Pitch.YardsToUnits(StateTeamParkTheBus.DEFLine + StateTeamParkTheBus.Width));
        }
        else if (playerPosition == PlayerPosition.DEF)
        {
            Vector3 defMax = GetDefensiveLineMax(entity.Team, Simulation.Instance.GetOpponentTeam(entity), entity.Pitch);
            if (target_pos.z < defMax.z) target_pos.z = defMax.z;
        }

        return target_pos;
    }

    /// <summary>
    /// Sideways shift towards the ball, scaled by the ball x position on the pitch [-1, 1]
    /// and limited to the space left beside the widest outfield formation position
    /// </summary>
    /// <param name="entity"></param>
    /// <param name="formationPositions"></param>
    /// <returns></returns>
    public static float GetWidePlayerBallScaleFactor(PlayerEntity entity, Dictionary<PlayerEntity, Vector3> formationPositions)
    {
        // No shift while out of play
        if (Simulation.Instance.IsOutOfPlay) return 0f;

        // Widest outfield formation position
        var position_kvp = formationPositions
                            .Where(p => p.Key.IsGKP == false)
                            .OrderByDescending(p => Mathf.Abs(p.Value.x))
                            .FirstOrDefault();

        
        // Room between the widest outfield formation position and the touchline. With no outfield
        // entries, FirstOrDefault yields a default pair whose Value is Vector3.zero, and the full
        // half-width is used. Example: max.x 34 and widest |x| 30 give 4.
        float leftAvailableSpace = (entity.Pitch.Bounds.max.x - Mathf.Abs(position_kvp.Value.x));
        // The ball's x as a fraction of the half-width. Example: ball x 17 with max.x 34 gives
        // 0.5, so with 4 units of room the shift is 2 toward the ball.
        float scaleFactor = (entity.Ball.transform.position.x / entity.Pitch.Bounds.max.x);

        // If ball x > 0 scale_factor [0 - 1]
        if (scaleFactor > 0)
        {
            // A ball beyond a touchline would exceed 1 in size; the value is clamped into [-1, 1].
            // At ball x 0 the else branch leaves 0, so there is no shift.
            scaleFactor = Mathf.Min(1f, scaleFactor);
        }
        else
        {
            scaleFactor = Mathf.Max(-1f, scaleFactor);
        }

        return (leftAvailableSpace * scaleFactor);
    }

    /// <summary>
    ///  Dynamic Player Formation Position for the defending side.
    ///  The formation is moved back towards the own goal by the space left behind the
    ///  deepest outfield formation position and pulled out again by half of the ball to goal zone,
    ///  keeping at least 10 yards from the goal line. Inside the own half the shape
    ///  is narrowed towards the goal the deeper it sits.
    /// </summary>
    /// <param name="entity"></param>
    /// <param name="playerPosition"></param>
    /// <param name="formationPositions"></param>
    /// <returns></returns>
    public static Vector3 GetDynamicPlayerFormationDEFPosition(PlayerEntity entity, PlayerPosition playerPosition, Dictionary<PlayerEntity, Vector3> formationPositions)
    {
        // Unlike the attacking formula, no other player's position is added here: the shape
        // depends on the formation, the ball and the team's goal only.
        Vector3 position = Simulation.Instance.GetPlayerFormationPosition(entity);
        position.y = 0f;

        // Deepest outfield formation position
        var position_kvp = formationPositions
            .Where(p => p.Key.IsGKP == false)
            .OrderByDescending(p => Mathf.Abs(p.Value.z))
            .FirstOrDefault();

        // Gap between the pitch end and the outfield formation position with the largest |z|.
        // Adding it slides the shape so that extreme row lands on the end line. Example: max.z 50
        // and largest |z| 40 give 10.
        float behindDEFArea = entity.Pitch.Bounds.max.z - Mathf.Abs(position_kvp.Value.z);
        Bounds areaBounds = GetBallToGoalZonalArea(entity.Ball, entity.Team);

        // Only strikers get the sideways shift toward the ball in the defending shape.
        if (entity.PlayerPositionType == PlayerPosition.STK)
        {
            position.x += GetWidePlayerBallScaleFactor(entity, formationPositions);
        }

        // Half of the ball-to-goal z distance; the shape is pulled this far back out from the end
        // line toward the ball.
        float halfZone = areaBounds.size.z * 0.5f;
        float goalClearance = entity.Pitch.YardsToUnits(10f);

        // Goal at +z. Example: max.z 50, formation z 30 and behindDEFArea 10 give 40. A
        // ball-to-goal distance of 40 then takes off 20, leaving 20, which is finally capped to
        // stay goalClearance inside the end line.
        if (entity.Team.GoalPosition.z > 0f)
        {
            position.z += behindDEFArea;
            position.z -= halfZone;
            position.z = Mathf.Min(position.z, entity.Pitch.Bounds.max.z - goalClearance);
        }
        else
        {
            // Mirror for a goal at -z: signs flip and the cap keeps the player at least
            // goalClearance above min.z.
            position.z -= behindDEFArea;
            position.z += halfZone;
            position.z = Mathf.Max(position.z, entity.Pitch.Bounds.min.z + goalClearance);
        }

        // Own half: narrow the shape towards the goal
        if (!IsEntityInOpponentHalf(entity.Team.GoalPosition, position))
        {
            // Assuming a pitch centred on x 0, this scale brings a touchline x down to half the
            // goal width at the end line. Example: max.x 34 and goal 8 give funnelRatio 30/68. At
            // depth 1 the factor is 1 - 60/68 = 8/68, so x 34 becomes 4. At depth 0.5 the factor
            // is about 0.56.
            float funnelRatio = (entity.Pitch.Bounds.max.x - entity.Pitch.GoalSize * 0.5f) / entity.Pitch.Bounds.size.x;
            // Depth is 0 at the halfway line and 1 at an end line; the earlier clamps keep |z|
            // within the pitch, so the ratio stays in [0, 1].
            float depthRatio = Mathf.Abs(position.z) / entity.Pitch.Bounds.max.z;
            position.x *= 1f - depthRatio * funnelRatio * 2f;
        }

        return new Vector3(position.x, 0f, position.z);
    }

    /// <summary>
    /// The halfway line is z 0, and the opponent's half is the one away from the given goal. A
    /// position exactly on z 0 counts as the own half.
    /// </summary>
    public static bool IsEntityInOpponentHalf(Vector3 goalPosition, Vector3 position)
    {
        if (goalPosition.z > 0f)
        {
            if (position.z < 0f) return true;
            return false;
        }
        else
        {
            if (position.z > 0f) return true;
            return false;
        }
    }

    public static bool IsEntityOutsideFunnel(PlayerEntity entity, Vector3 goalPosition)
    {
        // The reference ray runs from the +x post of the given goal (goal position shifted by half
        // the goal width) to the +x touchline at the halfway line. Only that post is used,
        // whichever side the player is on.
        Vector3 zero_bound = new Vector3(entity.Pitch.Bounds.extents.x, 0f, 0f);
        Vector3 center_point = goalPosition + new Vector3(entity.Pitch.GoalSize * 0.5f, 0f, 0f);

        Vector3 base_point_funnel = (zero_bound - center_point).normalized;
        // Both directions are normalised, so each dot is the cosine of the angle to the goal's
        // forward axis. The result is true when the player, seen from that post, lies closer to
        // that axis than the reference ray does.
        Vector3 directional_point = ((entity.transform.position - center_point)).normalized;
        float base_dot = Vector3.Dot(entity.Team.GoalTransform.forward, base_point_funnel);
        float dir_dot = Vector3.Dot(entity.Team.GoalTransform.forward, directional_point);

        return (dir_dot > base_dot);
    }

    /// <summary>
    /// Returns a z line for defenders to hold, or Vector3.zero when the line cannot be pushed up.
    /// validOpponentsInRegion false skips both opponent checks, so it then always returns the
    /// threshold. The threshold defaults to 5 yards past z 0 toward the opponent goal.
    /// </summary>
    public static Vector3 GetDefensiveLineMax(TeamEntity team, TeamEntity opponentTeam, Pitch pitch, int opponentHalfThresYards = 5, bool validOpponentsInRegion = true)
    {
        PlayerEntity lastDefenderEntity = team.LastDefender;

        if (team.OpponentGoalPosition.z > 0f)
        {
            // Opponent goal at +z: any opponent with a smaller z than this team's last defender is
            // already behind the line, and then no advanced line is given.
            bool anyForward = opponentTeam.Players.Any(p => p.transform.position.z < lastDefenderEntity.transform.position.z);
            if (anyForward && validOpponentsInRegion) return Vector3.zero;

            float oppTheresUnit = pitch.YardsToUnits(opponentHalfThresYards);

            // Any opponent below the threshold z also blocks the advanced line. Example with 5
            // yards: an opponent at z 2 units (if 5 yards is more than 2 units) makes the result
            // zero.
            bool anyOpponentsInFrontZ = opponentTeam.Players.Any(p => p.transform.position.z < oppTheresUnit);
            if (anyOpponentsInFrontZ && validOpponentsInRegion) return Vector3.zero;
            else return new Vector3(0f, 0f, oppTheresUnit);
        }

        // Mirror for an opponent goal at -z: "behind" is a larger z, and the threshold band lies
        // at -oppTheresUnitt.
        bool anyBack = opponentTeam.Players.Any(p => p.transform.position.z > lastDefenderEntity.transform.position.z);
        if (anyBack && validOpponentsInRegion) return Vector3.zero;

        float oppTheresUnitt = pitch.YardsToUnits(opponentHalfThresYards);

        bool anyOpponentsInFrontZz = opponentTeam.Players.Any(p => p.transform.position.z > -oppTheresUnitt);
        if (anyOpponentsInFrontZz && validOpponentsInRegion) return Vector3.zero;
        else return new Vector3(0f, 0f, -oppTheresUnitt);
    }


    /// <summary>
    /// Start z of the next strip pair is the top edge of the last strip added. Because players are
    /// added in ascending z, that edge is the previous player's z. With an empty list it starts at
    /// the pitch's -z end.
    /// </summary>
    private static float GetBoundsMinZ(PlayerEntity entity, List<Bounds> boundsList)
    {
        if (boundsList.Count == 0) return -entity.Pitch.Bounds.extents.z;
        Bounds bounds = boundsList[boundsList.Count - 1];
        return bounds.center.z + bounds.extents.z;
    }

    /// <summary>
    /// The last player's strips run to the pitch's +z end; for any other player, the next player's
    /// z in the given order is used. IndexOf relies on reference equality of the list entries.
    /// </summary>
    private static float GetBoundsMaxZ(PlayerEntity entity, List<PlayerEntity> players)
    {
        if (players.Last() == entity) return entity.Pitch.Bounds.extents.z;

        int ipos = players.IndexOf(entity);
        PlayerEntity next_entity = players.ElementAt(ipos + 1);

        return next_entity.transform.position.z;
    }

    /// <summary>
    /// Returns SpaceBounds That Intersect Input Bounds
    /// </summary>
    /// <param name="bounds"></param>
    /// <param name="boundsList"></param>
    /// <returns></returns>
    public List<Bounds> QueryTeamSpaceBounds(Bounds bounds, List<Bounds> boundsList)
    {
        // Keeps every strip that overlaps the given box, in list order, so left/right pairing by
        // index is lost in the result.
        return boundsList.Where(b => b.Intersects(bounds)).ToList();
    }

    public static List<Bounds> QueryTeamSpaceBounds(Vector3 pos, List<Bounds> boundsList)
    {
        // The strips are flat boxes at y 0, so Contains matches only points whose y is 0 and that
        // lie inside their x and z ranges.
        return boundsList.Where(b => b.Contains(pos)).ToList();
    }

    public List<PlayerEntity> GetOpponentsInBounds(PlayerEntity entity, List<Bounds> boundsList)
    {
        TeamEntity team = Simulation.Instance.GetOpponentTeam(entity);
        // A player counts once even if several boxes contain it. The same flat-box rule means only
        // players standing at y 0 can match.
        return team.Players.Where(p => boundsList.Any(b => b.Contains(p.transform.position))).ToList();
    }

    /// <summary>
    /// 
    /// Expand an entities Area of control and determine if 
    /// opponent within bounds that intersect and are those
    /// in control not override control
    /// 
    /// Expand Bounds in FWD and Backwards To pimeter and FWD One Above or Below Half of Select Side
    /// - SPACING Into Account
    /// 
    /// </summary>
    /// <param name="bounds"></param>
    /// <param name="players"></param>
    /// <returns></returns>
    public bool IsBoundsExpandValid(Bounds bounds,List<PlayerEntity> players)
    {
        // An expansion is only accepted while at least one of the given players stands inside it;
        // QueryBoundsExpanded rolls back to the last accepted box when this fails.
        return players.Any(p => bounds.Contains(p.transform.position));
    }

    public void GetBoundsParams(ref float ratio, ref float area, Bounds bounds)
    {
        // Uses extents (half sizes), so area is a quarter of the real box area. A zero z extent
        // gives an infinite or NaN ratio rather than an exception.
        ratio = bounds.extents.x / bounds.extents.z;
        area = bounds.extents.x * bounds.extents.z;
    }

    public Bounds QueryBoundsExpanded(Bounds areaBounds, Bounds bounds, List<Bounds> boundsList, List<PlayerEntity> players)
    {
        // IndexOf returns -1 for a box not in the list; the forward loop then starts at 1 (a right
        // strip) and the backward loop never runs. Steps of 2 keep to strips on the same side of
        // each player.
        int index = boundsList.IndexOf(bounds);
        Bounds b = bounds;
        Bounds prevb = b;

        for (int i = index + 2; i < boundsList.Count; i += 2)
        {
            Bounds other = boundsList.ElementAt(i);
            // Uses the box's max corner, not its centre. Each forward step adds the next strip's
            // top edge z to that corner's z to form the point to take in.
            Vector3 center = (bounds.center + bounds.extents);
            Vector3 centerpos = new Vector3(center.x, 0f, center.z + other.center.z + other.extents.z);

            // Once the step leaves the ball-to-goal zone, the point is rebuilt from the zone's top
            // edge instead. One last grow is tried, kept only if a player is still inside, and the
            // loop stops.
            if (!areaBounds.Contains(centerpos))
            {
                centerpos = new Vector3(center.x, 0f, center.z + areaBounds.center.z + areaBounds.extents.z);
                b.Encapsulate(centerpos);

                if (!IsBoundsExpandValid(b,players))
                {
                    b = prevb;
                }

                break;
            }
            else
            {
                b.Encapsulate(centerpos);
                if (!IsBoundsExpandValid(b, players)) {
                    b = prevb;
                    break;
                }

                // prevb records the last box that held a player, so a later failed step can roll
                // back to it; it carries over into the backward loop.
                prevb = b;
            }

        }

        /// Expand Backwards / Reduce Z By Unit Padding
        for (int i = index - 2; i >= 0; i -= 2)
        {
            // The backward pass grows the box that the forward pass produced. It uses bottom edges
            // (centre minus extents) of earlier strips, and of the zone when it steps outside.
            Bounds other = boundsList.ElementAt(i);
            Vector3 center = (bounds.center + bounds.extents);
            Vector3 centerpos = new Vector3(center.x, 0f, center.z + other.center.z - other.extents.z);

            if (!areaBounds.Contains(centerpos))
            {
                centerpos = new Vector3(center.x, 0f, center.z + areaBounds.center.z - areaBounds.extents.z);
                b.Encapsulate(centerpos);

                if (!IsBoundsExpandValid(b, players))
                {
                    b = prevb;
                }

                break;
            }
            else
            {
                b.Encapsulate(centerpos);
                if (!IsBoundsExpandValid(b, players))
                {
                    b = prevb;
                    break;
                }

                prevb = b;
            }
        }

        return b;
    }

    /// <summary>
    /// Score Grid Space 3x3 Grid
    /// </summary>
    /// <param name="opponentTeam"></param>
    /// <param name="gridBoundsDict"></param>
    /// <returns></returns>
    public static SpacialQuad ScoreGridSpace(TeamEntity opponentTeam, Dictionary<int,List<SpacialQuad>> gridBoundsDict)
    {
        // Takes only the first quad of each non-empty cell, which after ScoreAreaBoundsGridSpace
        // is that cell's quad furthest from any opponent. Of those, the largest is returned, or
        // null when every cell is empty.
        var iter = gridBoundsDict.Where(a => a.Value.Count > 0).Select(a => a.Value.FirstOrDefault());
        List<SpacialQuad> max_distance_furthest = iter.OrderByDescending(p => p.m_opponentMiniumDistance).ToList();
        return max_distance_furthest.FirstOrDefault();
    }

    private static PlayerEntity GetAdajentPlayerOfType(PlayerEntity entity, List<PlayerEntity> playersOfType, Dictionary<PlayerEntity, Vector3> formationDictionary, PlayerQuadSpace eSpace)
    {
        // Every candidate must also be a key in formationDictionary, or the lookups throw. Nearest
        // is measured along x for left and right and along z for front and behind; ties go to the
        // earliest in list order.
        Vector3 position = formationDictionary[entity];

        if (eSpace == PlayerQuadSpace.eRight)
        {
            // Left and right swap with the sign of the goal z, so they stay relative to the team's
            // facing rather than to world x.
            if (entity.Team.GoalPosition.z > 0f)
                return playersOfType.Where(p => formationDictionary[p].x < position.x && entity != p)
                    .OrderBy(e => Mathf.Abs(formationDictionary[e].x - position.x)).FirstOrDefault();

            return playersOfType.Where(p => formationDictionary[p].x > position.x && entity != p)
                    .OrderBy(e => Mathf.Abs(formationDictionary[e].x - position.x)).FirstOrDefault();
        }
        else if (eSpace == PlayerQuadSpace.eLeft)
        {
            if (entity.Team.GoalPosition.z > 0f)
                return playersOfType.Where(p => formationDictionary[p].x > position.x && entity != p)
                    .OrderBy(e => Mathf.Abs(formationDictionary[e].x - position.x)).FirstOrDefault();

            return playersOfType.Where(p => formationDictionary[p].x < position.x && entity != p)
                .OrderBy(e => Mathf.Abs(formationDictionary[e].x - position.x)).FirstOrDefault();
        }
        else
        {
            if (entity.Team.GoalPosition.z > 0f)
            {
                if (eSpace == PlayerQuadSpace.eFront)
                {
                    // With the goal at +z the team faces -z, so "front" is a smaller z and
                    // "behind" a larger one; the else branch mirrors this.
                    return playersOfType.Where(p => formationDictionary[p].z < position.z && entity != p)
                   .OrderBy(e => Mathf.Abs(formationDictionary[e].z - position.z)).FirstOrDefault();
                }
                else if (eSpace == PlayerQuadSpace.eBehind)
                {
                    return playersOfType.Where(p => formationDictionary[p].z > position.z && entity != p)
                   .OrderBy(e => Mathf.Abs(formationDictionary[e].z - position.z)).FirstOrDefault();
                }
            }
            else
            {
                if (eSpace == PlayerQuadSpace.eFront)
                {
                    return playersOfType.Where(p => formationDictionary[p].z > position.z && entity != p)
                   .OrderBy(e => Mathf.Abs(formationDictionary[e].z - position.z)).FirstOrDefault();
                }
                else if (eSpace == PlayerQuadSpace.eBehind)
                {
                    return playersOfType.Where(p => formationDictionary[p].z < position.z && entity != p)
                   .OrderBy(e => Mathf.Abs(formationDictionary[e].z - position.z)).FirstOrDefault();
                }
            }
        }

        // Reached for any PlayerQuadSpace value other than the four handled here; a side with no
        // candidate also yields null through FirstOrDefault.
        return null;
    }

    /// <summary>
    /// Updates TeamEntity SpaceBounds And Defensive Line Bounds
    /// </summary>
    /// <param name="attTeam"></param>
    /// <param name="defTeam"></param>
    public static void Update(TeamEntity attTeam, TeamEntity defTeam)
    {
        // Order matters only in that both calls overwrite the shared static collections: the
        // attacking team's strips go to TeamBoundsList and the defending team's quads to
        // DefenseBoundsList.
        UpdateTeamSpaceBounds(attTeam);
        UpdateDefenseQuads(defTeam);
    }

    public static Dictionary<PlayerEntity, SpacialDefenseQuad> UpdateDefenseQuads(TeamEntity team)
    {
        // Cleared first because quads are added with Dictionary.Add, which would throw on a player
        // kept from the last update.
        m_defenseBoundsList.Clear();
        var dictionary = Simulation.Instance.GetPlayerFormationPositions(team, false);

        // Get First Position With Highest Z Order is FWD
        var position_kvp = dictionary
                            .Where(p => p.Key.IsGKP == false)
                            .OrderByDescending(p => Mathf.Abs(p.Value.z))
                            .FirstOrDefault();

        // Uses the Pitch and Ball of the outfield player with the largest |z|. If there is no
        // outfield entry, the default pair has a null Key and this line throws.
        float behindDEFArea = position_kvp.Key.Pitch.Bounds.max.z - Mathf.Abs(position_kvp.Value.z);
        Bounds areaBounds = GetBallToGoalZonalArea(position_kvp.Key.Ball, team);
        // Half the ball-to-goal zone length along the goal's forward axis. The conversion below
        // adds it after subtracting behindDEFArea along the same axis, so every position moves by
        // halfZone - behindDEFArea along forward.
        Vector3 defensiveLine = (areaBounds.size.z * 0.5f * team.GoalTransform.forward);

        // Convert absolute formation position z into backwards based on last defender line-up
        dictionary = dictionary.ToDictionary(
                    kvp => kvp.Key,
                    kvp => kvp.Value + (-team.GoalTransform.forward * behindDEFArea) + defensiveLine
                );

        // Lazy Way
        List<PlayerEntity> defenders = team.GetDefenders();
        // Quads are built per role, and neighbours come only from these lists. A defender's front
        // neighbour is taken from midfielders, a midfielder's from strikers and defenders, and a
        // striker's back neighbour from midfielders.
        List<PlayerEntity> midfielders = team.GetMidfielders();
        List<PlayerEntity> strikers = team.GetStrikers();

        float maxx, minx, maxz, minz;
        // Each defender quad runs from halfway to the nearest midfielder in front out to the own
        // end line. Across, it reaches halfway to each side neighbour, or to a touchline where
        // there is none. A null front neighbour, or a null side neighbour whose x is read, is used
        // as a dictionary key and throws.
        for (int i = 0; i < defenders.Count; i++)
        {
            PlayerEntity target = defenders[i];
            SpacialDefenseQuad quad = new SpacialDefenseQuad();
            Vector3 targetPos = dictionary[target];

            PlayerEntity eleft = GetAdajentPlayerOfType(target, defenders, dictionary, PlayerQuadSpace.eLeft);
            PlayerEntity eright = GetAdajentPlayerOfType(target, defenders, dictionary, PlayerQuadSpace.eRight);
            PlayerEntity efront = GetAdajentPlayerOfType(target, midfielders, dictionary, PlayerQuadSpace.eFront);

            // No left neighbour: the outer edge is the touchline on the team's left, which is
            // max.x when the goal is at +z. The inner edge is halfway to the right neighbour.
            if (eleft == null)
            {
                if (target.Team.GoalPosition.z > 0)
                    maxx = target.Pitch.Bounds.max.x;
                else
                    maxx = target.Pitch.Bounds.min.x;

                minx = Mathf.Lerp(targetPos.x, dictionary[eright].x, 0.5f);

                // Goal at +z: the quad reaches back to max.z, the own end line; the mirror case
                // reaches to min.z.
                if (target.Team.GoalPosition.z > 0)
                {
                    maxz = target.Pitch.Bounds.max.z;
                    minz = Mathf.Lerp(targetPos.z, dictionary[efront].z, 0.5f);
                }
                else
                {
                    maxz = Mathf.Lerp(targetPos.z, dictionary[efront].z, 0.5f);
                    minz = target.Pitch.Bounds.min.z;
                }
            }
            else if (eright == null)
            {
                // No right neighbour: the outer edge is the touchline on the team's right. A
                // defender with neither neighbour is handled by the previous branch, which then
                // reads the missing right neighbour.
                if (target.Team.GoalPosition.z > 0)
                    maxx = target.Pitch.Bounds.min.x;
                else
                    maxx = target.Pitch.Bounds.max.x;

                minx = Mathf.Lerp(targetPos.x, dictionary[eleft].x, 0.5f);

                if (target.Team.GoalPosition.z > 0)
                {
                    maxz = target.Pitch.Bounds.max.z;
                    minz = Mathf.Lerp(targetPos.z, dictionary[efront].z, 0.5f);
                }
                else
                {
                    maxz = Mathf.Lerp(targetPos.z, dictionary[efront].z, 0.5f);
                    minz = target.Pitch.Bounds.min.z;
                }
            }
            else
            {
                // Left SPACE
                maxx = Mathf.Lerp(targetPos.x, dictionary[eright].x, 0.5f);
                // Interior defender: the quad spans halfway to each side neighbour, so
                // neighbouring quads meet at shared edges.
                minx = Mathf.Lerp(targetPos.x, dictionary[eleft].x, 0.5f);

                if (target.Team.GoalPosition.z > 0)
                {
                    maxz = target.Pitch.Bounds.max.z;
                    minz = Mathf.Lerp(targetPos.z, dictionary[efront].z, 0.5f);
                }
                else
                {
                    maxz = Mathf.Lerp(targetPos.z, dictionary[efront].z, 0.5f);
                    minz = target.Pitch.Bounds.min.z;
                }
            }

            // Edges are given as two values per axis whose order depends on the side, so the
            // centre is their mean and Abs keeps the size positive. Example: 34 and 10 give centre
            // 22 and size 24.
            quad.m_bounds = new Bounds(new Vector3((maxx + minx) * 0.5f, 0f, (maxz + minz) * 0.5f), new Vector3(Mathf.Abs(maxx - minx), 0f, Mathf.Abs(maxz - minz)));
            m_defenseBoundsList.Add(target, quad);
        }

        // Midfielder quads span halfway back to the nearest defender behind and halfway forward to
        // the nearest striker in front. Both must exist, since they are read as dictionary keys.
        for (int i = 0; i < midfielders.Count; i++)
        {
            PlayerEntity target = midfielders[i];
            SpacialDefenseQuad quad = new SpacialDefenseQuad();
            Vector3 targetPos = dictionary[target];

            PlayerEntity eleft = GetAdajentPlayerOfType(target, midfielders, dictionary, PlayerQuadSpace.eLeft);
            PlayerEntity eright = GetAdajentPlayerOfType(target, midfielders, dictionary, PlayerQuadSpace.eRight);
            PlayerEntity efront = GetAdajentPlayerOfType(target, strikers, dictionary, PlayerQuadSpace.eFront);
            PlayerEntity eback = GetAdajentPlayerOfType(target, defenders, dictionary, PlayerQuadSpace.eBehind);

            if (eleft == null)
            {
                if (target.Team.GoalPosition.z > 0)
                    maxx = target.Pitch.Bounds.max.x;
                else
                    maxx = target.Pitch.Bounds.min.x;

                minx = Mathf.Lerp(targetPos.x, dictionary[eright].x, 0.5f);

                maxz = Mathf.Lerp(targetPos.z, dictionary[eback].z, 0.5f);
                minz = Mathf.Lerp(targetPos.z, dictionary[efront].z, 0.5f);

            }
            else if (eright == null)
            {
                if (target.Team.GoalPosition.z > 0)
                    maxx = target.Pitch.Bounds.min.x;
                else
                    maxx = target.Pitch.Bounds.max.x;

                minx = Mathf.Lerp(targetPos.x, dictionary[eleft].x, 0.5f);

                maxz = Mathf.Lerp(targetPos.z, dictionary[eback].z, 0.5f);
                minz = Mathf.Lerp(targetPos.z, dictionary[efront].z, 0.5f);
            }
            else
            {
                maxx = Mathf.Lerp(targetPos.x, dictionary[eright].x, 0.5f);
                minx = Mathf.Lerp(targetPos.x, dictionary[eleft].x, 0.5f);

                maxz = Mathf.Lerp(targetPos.z, dictionary[eback].z, 0.5f);
                minz = Mathf.Lerp(targetPos.z, dictionary[efront].z, 0.5f);
            }

            // Same centre and Abs construction as for defenders, so either edge order gives a
            // positive size.
            quad.m_bounds = new Bounds(new Vector3((maxx + minx) * 0.5f, 0f, (maxz + minz) * 0.5f), new Vector3(Mathf.Abs(maxx - minx), 0f, Mathf.Abs(maxz - minz)));
            m_defenseBoundsList.Add(target, quad);
        }

        // Striker quads run from halfway back to the nearest midfielder out to the end line at the
        // opponent's goal: min.z when the own goal is at +z, max.z otherwise.
        for (int i = 0; i < strikers.Count; i++)
        {
            PlayerEntity target = strikers[i];
            SpacialDefenseQuad quad = new SpacialDefenseQuad();
            Vector3 targetPos = dictionary[target];

            PlayerEntity eleft = GetAdajentPlayerOfType(target, strikers, dictionary, PlayerQuadSpace.eLeft);
            PlayerEntity eright = GetAdajentPlayerOfType(target, strikers, dictionary, PlayerQuadSpace.eRight);
            PlayerEntity eback = GetAdajentPlayerOfType(target, midfielders, dictionary, PlayerQuadSpace.eBehind);

            if (eleft == null)
            {
                if (target.Team.GoalPosition.z > 0)
                {
                    maxx = target.Pitch.Bounds.max.x;
                    // A lone striker has no neighbour on either side; the fallback puts the inner
                    // edge on the opposite touchline, so its quad spans the full pitch width.
                    minx = (eright != null ? Mathf.Lerp(targetPos.x, dictionary[eright].x, 0.5f) : target.Pitch.Bounds.min.x);
                }
                else
                {
                    maxx = target.Pitch.Bounds.min.x;
                    minx = (eright != null ? Mathf.Lerp(targetPos.x, dictionary[eright].x, 0.5f) : target.Pitch.Bounds.max.x);
                }

                if (target.Team.GoalPosition.z > 0)
                {
                    maxz = target.Pitch.Bounds.min.z;
                    minz = Mathf.Lerp(targetPos.z, dictionary[eback].z, 0.5f);
                }
                else
                {
                    maxz = Mathf.Lerp(targetPos.z, dictionary[eback].z, 0.5f);
                    minz = target.Pitch.Bounds.max.z;
                }
            }
            else if (eright == null)
            {
                if (target.Team.GoalPosition.z > 0)
                {
                    maxx = target.Pitch.Bounds.min.x;
                    minx = (eleft != null ? Mathf.Lerp(targetPos.x, dictionary[eleft].x, 0.5f) : target.Pitch.Bounds.max.x);
                }
                else
                {
                    maxx = target.Pitch.Bounds.max.x;
                    minx = (eleft != null ? Mathf.Lerp(targetPos.x, dictionary[eleft].x, 0.5f) : target.Pitch.Bounds.min.x);
                }

                if (target.Team.GoalPosition.z > 0)
                {
                    maxz = target.Pitch.Bounds.min.z;
                    minz = Mathf.Lerp(targetPos.z, dictionary[eback].z, 0.5f);
                }
                else
                {
                    maxz = Mathf.Lerp(targetPos.z, dictionary[eback].z, 0.5f);
                    minz = target.Pitch.Bounds.max.z;
                }
            }
            else
            {
                // Interior striker: the width is split halfway to each side neighbour, as for
                // defenders and midfielders.
                maxx = Mathf.Lerp(targetPos.x, dictionary[eright].x, 0.5f);
                minx = Mathf.Lerp(targetPos.x, dictionary[eleft].x, 0.5f);

                if (target.Team.GoalPosition.z > 0)
                {
                    maxz = target.Pitch.Bounds.min.z;
                    minz = Mathf.Lerp(targetPos.z, dictionary[eback].z, 0.5f);
                }
                else
                {
                    maxz = Mathf.Lerp(targetPos.z, dictionary[eback].z, 0.5f);
                    minz = target.Pitch.Bounds.max.z;
                }
            }

            // Strikers are added last; a player returned by more than one role list would make
            // this Add throw.
            quad.m_bounds = new Bounds(new Vector3((maxx + minx) * 0.5f, 0f, (maxz + minz) * 0.5f), new Vector3(Mathf.Abs(maxx - minx), 0f, Mathf.Abs(maxz - minz)));
            m_defenseBoundsList.Add(target, quad);
        }

        return m_defenseBoundsList;
    }

    /// <summary>
    /// Sorts the quads of every grid cell by the distance to the closest opponent, furthest first
    /// </summary>
    /// <param name="opponentTeam"></param>
    /// <param name="boundsList"></param>
    /// <returns></returns>
    public static Dictionary<int, List<SpacialQuad>> ScoreAreaBoundsGridSpace(TeamEntity opponentTeam, Dictionary<int, List<SpacialQuad>> boundsList)
    {
        // Builds a new dictionary with the same keys; OrderByDescending copies each list, so the
        // input lists keep their order. Equal distances keep their original relative order because
        // LINQ ordering is stable.
        Dictionary<int, List<SpacialQuad>> descending = new Dictionary<int, List<SpacialQuad>>(boundsList.Count);
        foreach (KeyValuePair<int, List<SpacialQuad>> kvp in boundsList)
        {
            List<SpacialQuad> descendingList = kvp.Value.OrderByDescending(q => q.m_opponentMiniumDistance).ToList();
            descending.Add(kvp.Key, descendingList);
        }

        return descending;
    }

    private static PlayerEntity CalculateClosestPlayer(Vector3 position, TeamEntity team)
    {
        // Returns null for a team with no players; ties go to the first such player in Players
        // order.
        return team.Players.OrderBy(p => Vector3.Distance(p.transform.position, position)).FirstOrDefault();
    }


    public static Dictionary<int, List<SpacialQuad>> ComputeGridBoundsSpacials(PlayerEntity entity, List<Bounds> boundsList, Bounds bounds)
    {
        // Cuts the box into nine cells, each a third of its size. Cell centres sit at -1/3, 0 and
        // +1/3 of the size from the box centre. Keys are row * 3 + column, rows along z and
        // columns along x. Example: centre 0 and size (30, 0, 60) give 10 x 20 cells; key 0 is
        // centred at (-10, -20) and key 8 at (10, 20).
        Dictionary<int, List<SpacialQuad>> dict = new Dictionary<int, List<SpacialQuad>>(9);
        Vector3 gridBounds = bounds.size / 3f;
        Vector3 boundsGrid = new Vector3(bounds.center.x - gridBounds.x, 0f, bounds.center.z - gridBounds.z);
        Bounds cachedGrid = new Bounds();
        int index = 0;

        for (int row = 0; row < 3; row++)
        {
            //Inside Grid 3x3 Setup
            float z = boundsGrid.z + (row * gridBounds.z);
            for (int column = 0; column < 3; column++)
            {
                float x = boundsGrid.x + (column * gridBounds.x);
                // Bounds is a struct, so reusing cachedGrid is harmless: each call receives its
                // own copy.
                cachedGrid.center = new Vector3(x, 0f, z);
                cachedGrid.size = new Vector3(gridBounds.x, 0f, gridBounds.z);
                List<SpacialQuad> computedList = ComputeAreaSpacialBounds(entity, cachedGrid, boundsList);
                dict.Add(index++, computedList);
            }
        }

        return dict;
    }


    public static List<SpacialQuad> ComputeAreaSpacialBounds(PlayerEntity entity, Bounds bounds, List<Bounds> boundsList)
    {
        // Each strip overlapping the cell is clipped to the cell by taking the larger minimum and
        // smaller maximum on x and z. The piece's centre is then scored against both teams.
        List<Bounds> adjacientSpacialBounds = boundsList.Where(b => b.Intersects(bounds)).ToList();

        Vector3 minBounds = bounds.center - bounds.extents;
        Vector3 maxBounds = bounds.center + bounds.extents;

        List<SpacialQuad> computedSpacialAreaQuads = new List<SpacialQuad>(adjacientSpacialBounds.Count);
        TeamEntity opponent_team = Simulation.Instance.GetOpponentTeam(entity);

        for (int i = 0; i < adjacientSpacialBounds.Count; i++)
        {
            Bounds b = adjacientSpacialBounds[i];
            Vector3 mi = b.center - b.extents;
            Vector3 ma = b.center + b.extents;

            float miz = Mathf.Max(mi.z, minBounds.z);
            float maz = Mathf.Min(ma.z, maxBounds.z);

            float mix = Mathf.Max(mi.x, minBounds.x);
            float max = Mathf.Min(ma.x, maxBounds.x);

            Vector3 center = new Vector3((mix + max) * 0.5f, 0f, (miz + maz) * 0.5f);

            SpacialQuad quad = new SpacialQuad();
            quad.m_bounds = new Bounds(center, new Vector3(Mathf.Abs(mix - max), 0f, Mathf.Abs(miz - maz)));
            // Straight-line distances from the piece's centre to this team's goal and to the
            // opponent's goal.
            quad.m_distanceToGoal = Vector3.Distance(entity.Team.GoalPosition, center);
            quad.m_distanceToOpponentGoal = Vector3.Distance(opponent_team.GoalPosition, center);

            PlayerEntity teamMinimum = CalculateClosestPlayer(center, entity.Team);

            if (teamMinimum != null)
            {
                // Distance to the nearest teammate, which can be the entity itself. An empty team
                // stores 0, as an empty opponent team does below.
                quad.m_teamPlayerMiniumDistance = Vector3.Distance(teamMinimum.transform.position, center);
            }
            else
            {
                quad.m_teamPlayerMiniumDistance = 0f;
            }

            PlayerEntity opponentMinimum = CalculateClosestPlayer(center, opponent_team);

            if (opponentMinimum != null)
            {
                // This is the value that ScoreAreaBoundsGridSpace and ScoreGridSpace rank by,
                // larger meaning more open space.
                quad.m_opponentMiniumDistance = Vector3.Distance(opponentMinimum.transform.position, center);
            }
            else
            {
                quad.m_opponentMiniumDistance = 0f;
            }

            Vector3 goaldir = (entity.Team.GoalPosition - center).normalized;
            Vector3 oppdir = (opponent_team.GoalPosition - center).normalized;

            // Cosines between each goal's forward axis and the direction from the piece to that
            // goal. A centre exactly on a goal normalises to zero and gives 0.
            quad.m_goalAngle = Vector3.Dot(goaldir, entity.Team.GoalTransform.forward);
            quad.m_opponentGoalAngle = Vector3.Dot(oppdir, opponent_team.GoalTransform.forward);

            computedSpacialAreaQuads.Add(quad);
        }


        return computedSpacialAreaQuads;
    }


    /// <summary>
    /// Same clipping as ComputeAreaSpacialBounds, returning only the clipped boxes without any
    /// player or goal metrics.
    /// </summary>
    public static List<Bounds> ComputeAreaBoundsSpace(Bounds bounds,List<Bounds> boundsList)
    {
        List<Bounds> adjacientSpacialBounds = boundsList.Where(b => b.Intersects(bounds)).ToList();

        Vector3 minBounds = bounds.center - bounds.extents;
        Vector3 maxBounds = bounds.center + bounds.extents;

        List<Bounds> computedSpacialAreaBounds = new List<Bounds>(adjacientSpacialBounds.Count);

        for (int i = 0; i < adjacientSpacialBounds.Count; i++)
        {
            Bounds b = adjacientSpacialBounds[i];
            Vector3 mi = b.center - b.extents;
            Vector3 ma = b.center + b.extents;

            float miz = Mathf.Max(mi.z, minBounds.z);
            float maz = Mathf.Min(ma.z, maxBounds.z);

            float mix = Mathf.Max(mi.x, minBounds.x);
            float max = Mathf.Min(ma.x, maxBounds.x);

            Vector3 center = new Vector3((mix + max) * 0.5f, 0f, (miz + maz) * 0.5f);

            // The clipped box keeps y size 0 and is added even if clipping leaves zero width or
            // depth.
            computedSpacialAreaBounds.Add(new Bounds(center, new Vector3(Mathf.Abs(mix - max), 0f, Mathf.Abs(miz - maz))));
        }

        return computedSpacialAreaBounds;
    }

    /// <summary>
    /// Players are sorted by z ascending. Each player closes a band from the previous player's z
    /// (or the pitch's -z end) up to their own z. The band is split at the player's x into a left
    /// strip reaching -extents.x and a right strip reaching +extents.x. An empty team leaves the
    /// list empty.
    /// </summary>
    public static void UpdateTeamSpaceBounds(TeamEntity team)
    {
        m_teamBoundsList.Clear();
        List<PlayerEntity> players = team.Players.OrderBy(p => p.transform.position.z).ToList();

        for (int i = 0; i < players.Count(); i++)
        {
            PlayerEntity entity = players[i];

            // Example: extents (34, 0, 50), first player at (5, 0, -40). miz -50 gives a band
            // centred at z -45, 10 deep. The left strip is centred at x -14.5 and 39 wide; the
            // right strip at x 19.5 and 29 wide.
            float miz = GetBoundsMinZ(entity, m_teamBoundsList);
            float mz = (miz + entity.transform.position.z) * 0.5f;
            float zlen = Mathf.Abs(entity.transform.position.z - miz);

            float minx = -entity.Pitch.Bounds.extents.x;
            float x = (minx + entity.transform.position.x) * 0.5f;
            float xlen = Mathf.Abs(minx - entity.transform.position.x);
            Bounds min_space = new Bounds(new Vector3(x, 0f, mz), new Vector3(xlen, 0f, zlen));

            float maxx = entity.Pitch.Bounds.extents.x;
            x = (maxx + entity.transform.position.x) * 0.5f;
            xlen = Mathf.Abs(maxx - entity.transform.position.x);
            Bounds max_space = new Bounds(new Vector3(x, 0f, mz), new Vector3(xlen, 0f, zlen));

            // Left strip first, then right, so the pair layout that QueryBoundsExpanded steps
            // through by twos holds.
            m_teamBoundsList.Add(min_space);
            m_teamBoundsList.Add(max_space);

            // After the last player, one more pair is added from that player's z to the pitch's +z
            // end, split at the same x.
            if (players.Last() == entity)
            {
                float maz = GetBoundsMaxZ(entity, players);
                mz = (maz + entity.transform.position.z) * 0.5f;
                zlen = Mathf.Abs(entity.transform.position.z - maz);

                minx = -entity.Pitch.Bounds.extents.x;
                x = (minx + entity.transform.position.x) * 0.5f;
                xlen = Mathf.Abs(minx - entity.transform.position.x);

                Bounds end_min_space = new Bounds(new Vector3(x, 0f, mz), new Vector3(xlen, 0f, zlen));
                m_teamBoundsList.Add(end_min_space);

                maxx = entity.Pitch.Bounds.extents.x;
                x = (maxx + entity.transform.position.x) * 0.5f;
                xlen = Mathf.Abs(maxx - entity.transform.position.x);

                Bounds end_max_space = new Bounds(new Vector3(x, 0f, mz), new Vector3(xlen, 0f, zlen));
                m_teamBoundsList.Add(end_max_space);
            }
        }
    }


}
