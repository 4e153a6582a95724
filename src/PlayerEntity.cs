/*
 * A simulated footballer: serialized team, pitch position and speed, scene links set by other
 * code, and a state machine started idle. Team and Pitch must be assigned before
 * PlayerPositionType or IsInCrossZone is read.
 */
using UnityEngine;

public class PlayerEntity : MonoBehaviour
{
    /// <summary>
    /// Both limits are in yards, converted through Pitch.YardsToUnits.
    /// </summary>
    private const float CROSS_ZONE_MIN_WIDTH_YARDS = 22f;
    private const float CROSS_ZONE_DEPTH_YARDS = 20f;

    [SerializeField] private int m_teamId;
    [SerializeField] private int m_pitchPosition;
    [SerializeField] private float m_maxSpeed = 7f;
    [SerializeField] private PlayerInstance m_playerInstance;

    private FSM<PlayerEntity> m_fsm;

    public TeamEntity Team { get; set; }
    public Pitch Pitch { get; set; }
    public Ball Ball { get; set; }

    public int TeamId { get { return m_teamId; } }
    public int PitchPosition { get { return m_pitchPosition; } }
    public float MaxSpeed { get { return m_maxSpeed; } }
    public PlayerInstance PlayerInstance { get { return m_playerInstance; } }
    public FSM<PlayerEntity> FSM { get { return m_fsm; } }
    public bool IsExcludedFromPause { get; set; }
    /// <summary>
    /// The team's formation maps the pitch position number to a role.
    /// </summary>
    public PlayerPosition PlayerPositionType { get { return Team.FormationData.GetPositionFromNumber(m_pitchPosition); } }
    public bool IsGKP { get { return PlayerPositionType == PlayerPosition.GK; } }

    /// <summary>
    /// Wide of the penalty area and close to the opponent's goal line
    /// </summary>
    public bool IsInCrossZone
    {
        get
        {
            Vector3 position = transform.position;
            Vector3 corner = Pitch.GetNearestAttackingCorner(position, Team);
            // With default pitch values, 22 yards ≈ 20.12 units and 20 yards ≈ 18.29. A player at
            // x 25, 10 units from the corner's z, is in the zone.
            return Mathf.Abs(position.x) >= Pitch.YardsToUnits(CROSS_ZONE_MIN_WIDTH_YARDS)
                && Mathf.Abs(corner.z - position.z) <= Pitch.YardsToUnits(CROSS_ZONE_DEPTH_YARDS);
        }
    }

    void Awake()
    {
        // Created in Awake, so FSM is null before then.
        m_fsm = new FSM<PlayerEntity>(this, new StateIdle());
    }
}
