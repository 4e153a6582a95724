using System.Collections.Generic;
using System.Linq;
using EngineHost;
using UnityEngine;
using Xunit;

// The scene as the match scene holds it: GameData, pitch with both goals, ball, 14 players (Att 70,
// Def 60, OVR 75), Simulation.
internal static class TestMatch
{
    // Home slots of the "222" formation (GK, 2 DEF, 2 MID, 2 STK); the away side stands mirrored.
    static readonly float[][] Slots = { new[] { 0f, -50f }, new[] { -15f, -35f }, new[] { 15f, -35f }, new[] { -20f, -15f }, new[] { 20f, -15f }, new[] { -8f, -2f }, new[] { 8f, -2f } };

    public static Simulation Build(List<PlayerEntity> home, List<PlayerEntity> away)
    {
        Host.Create<GameData>("GameData");
        Pitch pitch = Host.Create<Pitch>("Pitch");
        Transform homeGoal = Host.Create<Transform>("HomeGoal", pitch.transform);
        homeGoal.position = new Vector3(0f, 0f, -52.5f);
        Transform awayGoal = Host.Create<Transform>("AwayGoal", pitch.transform);
        awayGoal.position = new Vector3(0f, 0f, 52.5f);
        awayGoal.rotation = Quaternion.Euler(0f, 180f, 0f);
        Host.Set(pitch, "m_homeGoal", homeGoal);
        Host.Set(pitch, "m_awayGoal", awayGoal);
        Ball ball = Host.Create<Ball>("Ball");
        Host.Set(ball, "m_pitch", pitch);

        for (int team = 0; team < 2; team++)
        {
            float side = team == 0 ? 1f : -1f;
            for (int i = 0; i < Slots.Length; i++)
            {
                PlayerEntity player = Host.Create<PlayerEntity>("P" + team + "_" + (i + 1));
                Host.Set(player, "m_teamId", team);
                Host.Set(player, "m_pitchPosition", i + 1);
                Host.Set(player, "m_playerInstance", new PlayerInstance { AttRating = 70, DefRating = 60, OvrRating = 75 });
                player.transform.position = new Vector3(side * Slots[i][0], 0f, side * Slots[i][1]);
                (team == 0 ? home : away).Add(player);
            }
        }

        Simulation sim = Host.Create<Simulation>("Simulation");
        Host.Set(sim, "m_pitch", pitch);
        Host.Set(sim, "m_ball", ball);
        Host.Set(sim, "m_players", home.Concat(away).ToList());
        Host.Step();
        return sim;
    }
}

public class SimulationTests : SceneTest
{
    Simulation m_sim;
    Pitch m_pitch;
    Ball m_ball;
    List<PlayerEntity> m_home = new List<PlayerEntity>();
    List<PlayerEntity> m_away = new List<PlayerEntity>();

    TeamEntity Home { get { return m_sim.HomeTeam; } }
    TeamEntity Away { get { return m_sim.AwayTeam; } }

    // H(n) / A(n): the player in slot n (1 = GK ... 7 = STK).
    PlayerEntity H(int slot) { return m_home[slot - 1]; }
    PlayerEntity A(int slot) { return m_away[slot - 1]; }

    static Vector3 V(float x, float z) { return new Vector3(x, 0f, z); }

    void BuildMatch()
    {
        m_sim = TestMatch.Build(m_home, m_away);
        m_pitch = H(1).Pitch;
        m_ball = H(1).Ball;
    }

    static void Near(Vector3 expected, Vector3 actual)
    {
        Assert.True(Vector3.Distance(expected, actual) < 0.01f, "expected " + expected + " got " + actual);
    }

    static void Near(float expected, float actual)
    {
        Assert.True(Mathf.Abs(expected - actual) < 0.01f, "expected " + expected + " got " + actual);
    }

    static float Yards(float yards) { return yards * 105f / 114.8f; }

    // ---- Jobs ----

    [Fact]
    public void BallToGoalArea_HalvesAndFunnel()
    {
        BuildMatch();
        m_ball.transform.position = new Vector3(10f, 0.3f, 20f);

        Bounds area = SpacialQuadTree.GetBallToGoalZonalArea(m_ball, Home);
        Near(V(0f, -16.25f), area.center);
        Near(new Vector3(34f, 0f, 72.5f), area.size);

        m_ball.transform.position = V(0f, 60f);
        Bounds clamped = SpacialQuadTree.GetBallToGoalZonalArea(m_ball, Home);
        Near(Vector3.zero, clamped.center);
        Near(105f, clamped.size.z);

        Assert.False(SpacialQuadTree.IsEntityInOpponentHalf(Home.GoalPosition, V(5f, 0f)));
        Assert.True(SpacialQuadTree.IsEntityInOpponentHalf(Home.GoalPosition, V(5f, 1f)));
        Assert.True(SpacialQuadTree.IsEntityInOpponentHalf(Away.GoalPosition, V(5f, -1f)));
        Assert.False(SpacialQuadTree.IsEntityInOpponentHalf(Away.GoalPosition, V(5f, 1f)));

        // As written: the cone is anchored at the +x post, so mirrored midfielders disagree.
        Assert.True(SpacialQuadTree.IsEntityOutsideFunnel(H(5), Home.GoalPosition));
        Assert.False(SpacialQuadTree.IsEntityOutsideFunnel(H(4), Home.GoalPosition));
    }

    [Fact]
    public void FormationPositionsRelative_HomeAttacksAwayDefends()
    {
        BuildMatch();
        A(2).transform.position = V(15f, 45f);
        A(3).transform.position = V(-15f, 45f);
        Dictionary<PlayerEntity, Vector3> shape = new Dictionary<PlayerEntity, Vector3>();

        // Before kick-off the ball is out of play: no sideways shift.
        Assert.Equal(0f, SpacialQuadTree.GetWidePlayerBallScaleFactor(H(6), m_sim.GetPlayerFormationPositions(Home)));
        SpacialQuadTree.GetEntityFormationPositionsRelative(Home, ref shape);
        Assert.Equal(7, shape.Count);
        Near(V(-8f, 43f), shape[H(6)]);
        Near(V(20f, 30f), shape[H(5)]);
        Near(V(-15f, 0f), shape[H(2)]);

        m_sim.SetPossessor(A(1));
        m_ball.transform.position = V(17f, 0f);
        SpacialQuadTree.GetEntityFormationPositionsRelative(Home, ref shape);
        // Shift: (34 - 20 widest slot) * 17 / 34 = 7 toward the ball.
        Near(V(-1f, 43f), shape[H(6)]);
        Near(V(27f, 30f), shape[H(5)]);

        Home.ChangeState(new StateTeamParkTheBus());
        SpacialQuadTree.GetEntityFormationPositionsRelative(Home, ref shape);
        Near(V(27f, -Yards(25f)), shape[H(5)]);
        Near(V(-8f, -Yards(25f)), shape[H(2)]);
        Near(V(-1f, 43f), shape[H(6)]);

        // Away: slot + 17.5 (space behind the deepest slot) - 26.25 (half the ball-to-goal zone).
        SpacialQuadTree.GetEntityFormationPositionsRelative(Away, ref shape);
        Near(V(15f, -6.75f), shape[A(6)]);
        // In the own half x narrows by 1 - 0.5 * 0.4462 * 2.
        Near(V(15f * (1f - 26.25f / 52.5f * (34f - 3.66f) / 68f * 2f), 26.25f), shape[A(2)]);

        m_ball.transform.position = V(0f, 50f);
        SpacialQuadTree.GetEntityFormationPositionsRelative(Away, ref shape);
        Near(52.5f - Yards(10f), shape[A(1)].z);
    }

    [Fact]
    public void DefensiveLineMax_BothDirections()
    {
        BuildMatch();

        // Away strikers stand short of the 5-yard threshold.
        Assert.Equal(Vector3.zero, SpacialQuadTree.GetDefensiveLineMax(Home, Away, m_pitch));
        Near(V(0f, Yards(5f)), SpacialQuadTree.GetDefensiveLineMax(Home, Away, m_pitch, 5, false));
        A(6).transform.position = V(8f, 10f);
        A(7).transform.position = V(-8f, 10f);
        Near(V(0f, Yards(5f)), SpacialQuadTree.GetDefensiveLineMax(Home, Away, m_pitch));
        A(7).transform.position = V(-8f, -40f);
        Assert.Equal(Vector3.zero, SpacialQuadTree.GetDefensiveLineMax(Home, Away, m_pitch));

        Assert.Equal(Vector3.zero, SpacialQuadTree.GetDefensiveLineMax(Away, Home, m_pitch));
        Near(V(0f, -Yards(5f)), SpacialQuadTree.GetDefensiveLineMax(Away, Home, m_pitch, 5, false));
        H(6).transform.position = V(-8f, -10f);
        H(7).transform.position = V(8f, -10f);
        Near(V(0f, -Yards(5f)), SpacialQuadTree.GetDefensiveLineMax(Away, Home, m_pitch));
    }

    [Fact]
    public void Update_FillsTeamAndDefenseBounds()
    {
        BuildMatch();
        SpacialQuadTree.Update(Home, Away);

        List<Bounds> zones = SpacialQuadTree.TeamBoundsList;
        Assert.Equal(16, zones.Count);
        // The GK pair runs from the pitch end to the keeper, split at his x.
        Assert.Equal(new Bounds(V(-17f, -51.25f), new Vector3(34f, 0f, 2.5f)), zones[0]);
        Assert.Equal(new Bounds(V(17f, -51.25f), new Vector3(34f, 0f, 2.5f)), zones[1]);
        Near(52.5f, zones[15].max.z);

        Dictionary<PlayerEntity, SpacialDefenseQuad> quads = SpacialQuadTree.DefenseBoundsList;
        Assert.Equal(new[] { 2, 3, 4, 5, 6, 7 }, quads.Keys.Select(p => p.PitchPosition).OrderBy(n => n));
        Assert.All(quads.Keys, p => Assert.Same(Away, p.Team));
        // Away DEF at (15, 26.25) (slot moved back 17.5, out by half the ball zone 26.25): from the
        // touchline to halfway to the other defender, from the goal line to halfway to the midfield.
        Assert.Equal(new Bounds(V(17f, 34.375f), new Vector3(34f, 0f, 36.25f)), quads[A(2)].m_bounds);

        SpacialQuadTree.Update(Away, Home);
        Assert.All(SpacialQuadTree.DefenseBoundsList.Keys, p => Assert.Same(Home, p.Team));
    }

    [Fact]
    public void TeamSpaceQueries_AndBoundsExpansion()
    {
        BuildMatch();
        SpacialQuadTree.UpdateTeamSpaceBounds(Home);
        SpacialQuadTree tree = new SpacialQuadTree();

        Assert.Single(SpacialQuadTree.QueryTeamSpaceBounds(V(-30f, -40f), SpacialQuadTree.TeamBoundsList));
        Assert.Empty(SpacialQuadTree.QueryTeamSpaceBounds(new Vector3(-30f, 0.1f, -40f), SpacialQuadTree.TeamBoundsList));
        Assert.Equal(2, tree.QueryTeamSpaceBounds(new Bounds(V(0f, -51f), new Vector3(4f, 0f, 1f)), SpacialQuadTree.TeamBoundsList).Count);

        List<Bounds> box = new List<Bounds> { new Bounds(V(0f, 10f), new Vector3(40f, 0f, 20f)) };
        Assert.Equal(new[] { A(4), A(5), A(6), A(7) }, tree.GetOpponentsInBounds(H(6), box).OrderBy(p => p.PitchPosition));

        float ratio = 0f, area = 0f;
        tree.GetBoundsParams(ref ratio, ref area, new Bounds(Vector3.zero, new Vector3(20f, 0f, 10f)));
        Assert.Equal(2f, ratio);
        Assert.Equal(50f, area);
        Assert.True(tree.IsBoundsExpandValid(box[0], m_away));
        Assert.False(tree.IsBoundsExpandValid(box[0], new List<PlayerEntity> { A(1) }));

        // Left zones at even indices; the start box's max corner is z 0, so each step adds the next zone.
        List<Bounds> lanes = new List<Bounds>();
        for (int i = 0; i < 3; i++)
        {
            lanes.Add(new Bounds(V(-10f, -5f + 10f * i), new Vector3(20f, 0f, 10f)));
            lanes.Add(new Bounds(V(10f, -5f + 10f * i), new Vector3(20f, 0f, 10f)));
        }
        Bounds pitch = m_pitch.Bounds;
        H(4).transform.position = V(-5f, 5f);
        List<PlayerEntity> holder = new List<PlayerEntity> { H(4) };
        Assert.Equal(new Bounds(V(-10f, 5f), new Vector3(20f, 0f, 30f)), tree.QueryBoundsExpanded(pitch, lanes[0], lanes, holder));
        // A step out of the area stops at the area's top edge (added to the start's max z).
        Assert.Equal(new Bounds(V(-10f, -2f), new Vector3(20f, 0f, 16f)), tree.QueryBoundsExpanded(new Bounds(Vector3.zero, new Vector3(68f, 0f, 12f)), lanes[0], lanes, holder));
        // No player inside: the step is rolled back.
        Assert.Equal(lanes[0], tree.QueryBoundsExpanded(pitch, lanes[0], lanes, new List<PlayerEntity>()));
    }

    [Fact]
    public void GridScoring_PicksQuadFurthestFromOpponents()
    {
        BuildMatch();
        SpacialQuadTree.UpdateTeamSpaceBounds(Home);
        Bounds cell = new Bounds(V(0f, 10f), new Vector3(30f, 0f, 30f));

        Dictionary<int, List<SpacialQuad>> grid = SpacialQuadTree.ComputeGridBoundsSpacials(H(6), SpacialQuadTree.TeamBoundsList, cell);
        Assert.Equal(9, grid.Count);
        Dictionary<int, List<SpacialQuad>> sorted = SpacialQuadTree.ScoreAreaBoundsGridSpace(Away, grid);
        SpacialQuad best = SpacialQuadTree.ScoreGridSpace(Away, sorted);

        float furthest = grid.Values.SelectMany(q => q).Max(q => q.m_opponentMiniumDistance);
        Assert.Equal(furthest, best.m_opponentMiniumDistance);
        Near(m_away.Min(p => Vector3.Distance(p.transform.position, best.m_bounds.center)), best.m_opponentMiniumDistance);
        Near(Vector3.Distance(Away.GoalPosition, best.m_bounds.center), best.m_distanceToOpponentGoal);
        Assert.All(sorted.Values, l => Assert.Equal(l.Max(q => q.m_opponentMiniumDistance), l.First().m_opponentMiniumDistance));

        Dictionary<int, List<SpacialQuad>> empty = SpacialQuadTree.ComputeGridBoundsSpacials(H(6), new List<Bounds>(), cell);
        Assert.Null(SpacialQuadTree.ScoreGridSpace(Away, SpacialQuadTree.ScoreAreaBoundsGridSpace(Away, empty)));

        List<Bounds> clipped = SpacialQuadTree.ComputeAreaBoundsSpace(cell, SpacialQuadTree.TeamBoundsList);
        Assert.Equal(SpacialQuadTree.TeamBoundsList.Count(b => b.Intersects(cell)), clipped.Count);
        Assert.All(clipped, b => Assert.True(cell.Contains(b.min) && cell.Contains(b.max)));
    }

    [Fact]
    public void DownTheChannels_WingerDribblesAndCrosses_OthersPassToHim()
    {
        BuildMatch();
        H(5).transform.position = V(20f, -10f);
        StateTeamDownTheChannels tactic = new StateTeamDownTheChannels();
        Home.ChangeState(tactic);

        Dictionary<string, object> pass = tactic.QueryNextAction(H(2), ePlayerEvent.eReceiveBall);
        Assert.Equal(ePlayerAction.ePass, pass["action"]);
        Assert.Same(H(5), pass["receiver"]);

        Dictionary<string, object> dribble = tactic.QueryNextAction(H(5), ePlayerEvent.eReceiveBall);
        Vector3 target = V(34f * 0.85f, 52.5f * 0.85f);
        Assert.Equal(ePlayerAction.eDribble, dribble["action"]);
        Near(target, (Vector3)dribble["dribbleDestination"]);
        Near(Vector3.Distance(target, V(20f, -10f)) / H(5).MaxSpeed, (float)dribble["dribbleTime"]);

        H(5).transform.position = target;
        H(6).transform.position = V(-8f, 33f);
        H(7).transform.position = V(8f, 33f);
        Dictionary<string, object> cross = tactic.QueryNextAction(H(5), ePlayerEvent.eDribbleFinished);
        Assert.Equal(ePlayerAction.ePass, cross["action"]);
        Assert.Contains(cross["receiver"], new object[] { H(6), H(7) });
        Assert.Equal(true, cross["noRotation"]);
        Assert.Equal(true, cross["shootOnReceive"]);
        Assert.Equal(false, cross["isImpactShot"]);

        // No other striker to cross to: the default decides.
        Host.Set(H(6), "m_pitchPosition", 4);
        Host.Set(H(7), "m_pitchPosition", 5);
        Assert.Equal(new StateTeamCore().QueryNextAction(H(5), ePlayerEvent.eDribbleFinished), tactic.QueryNextAction(H(5), ePlayerEvent.eDribbleFinished));
    }

    [Fact]
    public void DownTheChannels_ImpactShotFirst_OtherwiseDefaultDecision()
    {
        BuildMatch();
        StateTeamDownTheChannels tactic = new StateTeamDownTheChannels();
        Home.ChangeState(tactic);
        StateTeamCore core = new StateTeamCore();

        // Events the tactic does not steer, a dribble in progress, and a dribble ending outside
        // the cross zone are decided by the default (H(4) is the winger).
        Assert.Equal(core.QueryNextAction(H(4), ePlayerEvent.eLostBall), tactic.QueryNextAction(H(4), ePlayerEvent.eLostBall));
        Assert.Null(tactic.QueryNextAction(H(4), ePlayerEvent.eDribbleProgress));
        Assert.Equal(core.QueryNextAction(H(4), ePlayerEvent.eDribbleFinished), tactic.QueryNextAction(H(4), ePlayerEvent.eDribbleFinished));

        // A pending impact shot: the defender who has the ball shoots instead of passing to the winger.
        m_sim.SetPossessor(H(2));
        Assert.Same(H(4), tactic.QueryNextAction(H(2), ePlayerEvent.eReceiveBall)["receiver"]);
        m_sim.InitiateImpactShot(0);
        Dictionary<string, object> shot = tactic.QueryNextAction(H(2), ePlayerEvent.eReceiveBall);
        Assert.Equal(ePlayerAction.eShoot, shot["action"]);
        Assert.Equal(true, shot["isImpactShot"]);
        Assert.True(m_sim.IsImpactShotInProgress());

        // No winger on the flanks: the pass query has no receiver, so the default decides.
        H(4).transform.position = V(-10f, -15f);
        H(5).transform.position = V(10f, -15f);
        tactic.Enter(Home);
        Assert.Equal(core.QueryNextAction(H(2), ePlayerEvent.eReceiveBall), tactic.QueryNextAction(H(2), ePlayerEvent.eReceiveBall));
    }

    // ---- Rules the jobs rest on ----

    [Fact]
    public void Teams_LastDefenderAndFormationFrames()
    {
        BuildMatch();

        // The last defender is the outfield player nearest the own goal, never the keeper.
        Assert.Same(H(2), Home.LastDefender);
        H(7).transform.position = V(0f, -45f);
        Assert.Same(H(7), Home.LastDefender);

        // Relative slots stay in the team's own frame; absolute ones are turned to the side.
        Near(V(-15f, -35f), m_sim.GetPlayerFormationPositions(Away)[A(2)]);
        Near(V(15f, 35f), m_sim.GetPlayerFormationPositions(Away, false)[A(2)]);
        Near(V(-15f, -35f), m_sim.GetPlayerFormationPosition(H(2)));
    }

    [Fact]
    public void DefaultDecision_PassAheadOrNothing()
    {
        BuildMatch();
        StateTeamCore core = new StateTeamCore();

        // Out of range: a pass to the team mate nearest the opponent goal; other events get no action.
        Dictionary<string, object> pass = core.QueryNextAction(H(1), ePlayerEvent.eReceiveBall);
        Assert.Equal(ePlayerAction.ePass, pass["action"]);
        Assert.Same(H(6), pass["receiver"]);
        Assert.Null(core.QueryNextAction(H(6), ePlayerEvent.eDribbleProgress));
    }

    [Fact]
    public void PassAndDribbleRules()
    {
        BuildMatch();

        // An opponent on the line blocks the pass unless interception is not checked.
        A(6).transform.position = V(0f, -35.5f);
        Assert.Null(PlayerPassSys.QueryPassEvent(null, H(2), H(3), true, 5f));
        Assert.NotNull(PlayerPassSys.QueryPassEvent(null, H(2), H(3), false, 5f));

        // A cross beyond its range and a dribble off the pitch give no action.
        Assert.Null(PlayerPassSys.QuerySpecialShootPassEvent(H(2), H(6), 35f, false, 0f, false));
        H(2).transform.position = V(40f, 0f);
        Assert.Null(PlayerDribbleSys.ComputeDribbleTime(H(2), m_pitch.Bounds, 10f, 7f));

        // The cross zone: wide of 22 yards and within 20 yards of the opponent goal line.
        H(4).transform.position = V(-25f, 40f);
        Assert.True(H(4).IsInCrossZone);
        H(4).transform.position = V(-15f, 40f);
        Assert.False(H(4).IsInCrossZone);
        H(4).transform.position = V(-25f, 20f);
        Assert.False(H(4).IsInCrossZone);
    }
}
