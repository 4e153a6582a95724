using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// Runs the match: builds both teams from the scene's players, keeps possession and the ball, and
/// resolves passes and shots
/// </summary>
public class Simulation : MonoSingleton<Simulation>
{
    public enum ImpactShotStates
    {
        None,
        WaitForMeter,
        WaitForShot,
        InProgress
    }

    public enum ImpactTackleStates
    {
        None,
        WaitForMeter,
        InProgress
    }

    [SerializeField] private Pitch m_pitch;
    [SerializeField] private Ball m_ball;
    [SerializeField] private string m_homeFormation = "222";
    [SerializeField] private string m_awayFormation = "222";
    [SerializeField] private List<PlayerEntity> m_players = new List<PlayerEntity>();

    private TeamEntity m_homeTeam;
    private TeamEntity m_awayTeam;
    private PlayerEntity m_playerInPossession;
    private int m_goalPendingTeamId = -1;
    private Dictionary<PlayerEntity, Vector3> m_homeShape = new Dictionary<PlayerEntity, Vector3>();
    private Dictionary<PlayerEntity, Vector3> m_awayShape = new Dictionary<PlayerEntity, Vector3>();

    public ImpactShotStates ImpactShotState;
    public ImpactTackleStates ImpactTackleState;

    public TeamEntity HomeTeam { get { return m_homeTeam; } }
    public TeamEntity AwayTeam { get { return m_awayTeam; } }
    public bool IsOutOfPlay { get; private set; } = true;
    public bool IsPaused { get; private set; }

    void OnEnable()
    {
        PMEventHandlerManager.AddListener(eEventChannel.eInGame, OnInGameEvent);
    }

    void OnDisable()
    {
        PMEventHandlerManager.RemoveListener(eEventChannel.eInGame, OnInGameEvent);
    }

    /// <summary>
    /// The impact meter pauses the match while it runs, then starts the impact shot or sends the
    /// tackler, who alone moves until he wins the ball
    /// </summary>
    private void OnInGameEvent(System.Enum evt, System.EventArgs args)
    {
        switch ((eInGameChannelEvents)evt)
        {
            case eInGameChannelEvents.ePauseSimulation:
                IsPaused = ((BoolEventArgExtend)args).payload;
                break;
            case eInGameChannelEvents.eInitiateImpactShot:
                InitiateImpactShot(((IntEventArgExtend)args).payload);
                break;
            case eInGameChannelEvents.eInitiateImpactTackle:
                ObjectEventArgExtend tackle = (ObjectEventArgExtend)args;
                ImpactTackleState = ImpactTackleStates.InProgress;
                ((PlayerEntity)tackle.payload2).FSM.ChangeState(new StateTackle(), tackle.payload1);
                break;
        }
    }

    protected override void _Start()
    {
        m_homeTeam = CreateTeam(0, TeamManager.Side.HOME, m_homeFormation, m_pitch.HomeGoal, m_pitch.AwayGoal);
        m_awayTeam = CreateTeam(1, TeamManager.Side.AWAY, m_awayFormation, m_pitch.AwayGoal, m_pitch.HomeGoal);
    }

    private TeamEntity CreateTeam(int id, TeamManager.Side side, string formation, Transform goal, Transform opponentGoal)
    {
        List<PlayerEntity> players = m_players.Where(p => p.TeamId == id).ToList();
        for (int i = 0; i < players.Count; i++)
        {
            players[i].Pitch = m_pitch;
            players[i].Ball = m_ball;
        }

        return new TeamEntity(id, side, GameData.Instance.GetFormation(formation), goal, opponentGoal, players);
    }

    void Update()
    {
        if (IsOutOfPlay || IsPaused) return;

        MoveToShape(m_homeTeam, m_homeShape);
        MoveToShape(m_awayTeam, m_awayShape);

        if (m_playerInPossession == null) return;

        m_ball.transform.position = m_playerInPossession.transform.position;
        SpacialQuadTree.Update(m_playerInPossession.Team, GetOpponentTeam(m_playerInPossession));
    }

    /// <summary>
    /// Players without the ball and without an action run toward their place in the team's shape
    /// </summary>
    private void MoveToShape(TeamEntity team, Dictionary<PlayerEntity, Vector3> shape)
    {
        SpacialQuadTree.GetEntityFormationPositionsRelative(team, ref shape);
        foreach (KeyValuePair<PlayerEntity, Vector3> kvp in shape)
        {
            PlayerEntity player = kvp.Key;
            if (player == m_playerInPossession || player.FSM.CurrentState.GetType() != typeof(StateIdle)) continue;

            Vector3 offset = kvp.Value - player.transform.position;
            float step = player.MaxSpeed * Time.deltaTime;
            player.transform.position = offset.magnitude <= step ? kvp.Value : player.transform.position + offset.normalized * step;
        }
    }

    public TeamEntity GetOpponentTeam(PlayerEntity entity)
    {
        return entity.Team == m_homeTeam ? m_awayTeam : m_homeTeam;
    }

    public PlayerEntity GetCurrentPlayerInPossession()
    {
        return m_playerInPossession;
    }

    /// <summary>
    /// The team's own ball carrier (impact shot) or the opponent carrier it is to tackle; null while
    /// the ball is loose, or once the team has lost the ball while its shot waits for the meter
    /// </summary>
    public PlayerEntity DetermineImpactTargetPlayer(TeamEntity team)
    {
        if (m_playerInPossession == null || m_playerInPossession.Team == team)
        {
            return m_playerInPossession;
        }

        return ImpactShotState == ImpactShotStates.WaitForMeter ? null : m_playerInPossession;
    }

    /// <summary>
    /// The tackling team's outfield player nearest the target
    /// </summary>
    public PlayerEntity DetermineTackleActionPlayer(PlayerEntity target, TeamEntity tacklingTeam)
    {
        return tacklingTeam.Players.Where(p => !p.IsGKP).OrderBy(p => Vector3.Distance(p.transform.position, target.transform.position)).First();
    }

    /// <summary>
    /// The tackler wins the ball and the match resumes
    /// </summary>
    public void OnImpactTackleFinished(PlayerEntity tackler)
    {
        tackler.IsExcludedFromPause = false;
        IsPaused = false;
        ImpactTackleState = ImpactTackleStates.None;
        SetPossessor(tackler);
    }

    /// <summary>
    /// Gives the ball to the player, who then acts on it; the previous holder loses it
    /// </summary>
    public void SetPossessor(PlayerEntity player)
    {
        PlayerEntity previous = m_playerInPossession;
        m_playerInPossession = player;
        IsOutOfPlay = false;
        m_ball.transform.position = player.transform.position;

        if (previous != null && previous != player)
        {
            previous.OnEvent(ePlayerEvent.eLostBall);
        }

        player.OnEvent(ePlayerEvent.eReceiveBall);
    }

    /// <summary>
    /// Formation slots in the team's own frame (own goal at -z), or placed on the team's side of
    /// the pitch when relative is false
    /// </summary>
    public Dictionary<PlayerEntity, Vector3> GetPlayerFormationPositions(TeamEntity team, bool relative = true)
    {
        return team.Players.ToDictionary(p => p, p => relative ? team.FormationData.GetSlotPosition(p.PitchPosition) : GetPlayerFormationPosition(p));
    }

    public Vector3 GetPlayerFormationPosition(PlayerEntity entity)
    {
        Vector3 slot = entity.Team.FormationData.GetSlotPosition(entity.PitchPosition);
        return entity.Team.GoalPosition.z > 0f ? new Vector3(-slot.x, 0f, -slot.z) : slot;
    }

    public void InitiateImpactShot(int teamId)
    {
        ImpactShotState = ImpactShotStates.WaitForShot;
        m_goalPendingTeamId = teamId;
    }

    public bool IsImpactShotInProgress()
    {
        return ImpactShotState == ImpactShotStates.InProgress;
    }

    public bool IsWaitingForGoalToBeScored(int teamId)
    {
        return m_goalPendingTeamId == teamId;
    }

    public void KickBall(PlayerEntity kicker, Dictionary<string, object> action)
    {
        m_playerInPossession = null;

        if ((ePlayerAction)action["action"] == ePlayerAction.eShoot)
        {
            if ((bool)action["isImpactShot"]) ImpactShotState = ImpactShotStates.InProgress;
            m_ball.Kick(kicker, action, (Vector3)action["shotDestination"], (float)action["shotTime"]);
            return;
        }

        m_ball.Kick(kicker, action, (Vector3)action["passDestination"], (float)action["passTime"]);
    }

    /// <summary>
    /// A pass reaches its receiver, who shoots first time when asked to. A shot scores only while the
    /// team waits for its goal; otherwise the goalkeeper saves it
    /// </summary>
    public void OnBallArrived(PlayerEntity kicker, Dictionary<string, object> action)
    {
        if ((ePlayerAction)action["action"] == ePlayerAction.ePass)
        {
            PlayerEntity receiver = (PlayerEntity)action["receiver"];
            if (action.ContainsKey("shootOnReceive"))
            {
                m_playerInPossession = receiver;
                receiver.PerformAction(PlayerEventBehaviourSys.QueryShotEvent(receiver, (bool)action["isImpactShot"]));
                return;
            }

            SetPossessor(receiver);
            return;
        }

        TeamEntity opponents = GetOpponentTeam(kicker);
        if (!IsWaitingForGoalToBeScored(kicker.Team.Id))
        {
            SetPossessor(opponents.Players.First(p => p.IsGKP));
            return;
        }

        kicker.Team.Score++;
        m_goalPendingTeamId = -1;
        ImpactShotState = ImpactShotStates.None;
        IsOutOfPlay = true;
        m_ball.transform.position = m_pitch.Bounds.center;
    }
}
