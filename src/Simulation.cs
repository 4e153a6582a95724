using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// Builds both teams from the scene's players and keeps possession and the ball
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
        WaitForMeter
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
    /// The impact meter pauses the match while it runs, then sets up the impact shot or gives the
    /// ball to the tackler and resumes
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
                PlayerEntity tackler = (PlayerEntity)((ObjectEventArgExtend)args).payload2;
                tackler.IsExcludedFromPause = false;
                IsPaused = false;
                ImpactTackleState = ImpactTackleStates.None;
                SetPossessor(tackler);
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
    /// Gives the ball to the player and puts it in play
    /// </summary>
    public void SetPossessor(PlayerEntity player)
    {
        m_playerInPossession = player;
        IsOutOfPlay = false;
        m_ball.transform.position = player.transform.position;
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
}
