using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using DG.Tweening;
using System;

/// <summary>
/// Base for the shot and tackle timing meters: it picks the target and action players, sizes the
/// hit zones from ratings, sweeps the slider and turns the stop into a 0 or 1 impact result.
/// </summary>
public abstract class SimulationImpactMeter : MonoBehaviour
{
    [SerializeField] private Animator m_animator;
    [SerializeField] protected RectTransform m_cursor;
    [SerializeField] internal Slider m_impactSlider;
    [SerializeField] private RectTransform m_meterHitPoint;
	[SerializeField] protected GameObject m_impactIconParent;
	[SerializeField] protected Image m_impactIcon;

    // Bounds to determine perfect hit
    [Header ("Meter Boundaries")]
    [SerializeField] private RectTransform m_perfectBoundary;
    [SerializeField] private RectTransform m_closeBoundary;

    // Player extents
    [Header ("Meter Extents")]
    [SerializeField] private float m_closeSizeMinWidth;
    [SerializeField] private float m_closeSizeMaxWidth;
    [SerializeField] private float m_perfectSizeMinWidth;
    [SerializeField] private float m_perfectSizeMaxWidth;
    [SerializeField] private float m_tutorialPerfectSize;
    [SerializeField] private float m_tutorialCloseSize;
    
	[HideInInspector] public TacticalCard m_tc;
	[HideInInspector] public string m_tcSimID;
	public Action<ImpactMeterState> OnImpactMeterFinishedCallback;
    internal ImpactMeterState m_meterState = new ImpactMeterState();

	private ImpactMeterState.State m_lastMeterResult;
	private int m_teamID;
    private bool m_isTutorial;
	private bool m_showAnimFinished;

	// Sim cached variables
    protected PlayerEntity m_targetPlayer;		// Who should the target effect effect
	protected PlayerEntity m_actionPlayer;			// Which player is performing the action
	private PlayerEntity m_playerInPossessionWhenMeterWasShown; // Which player was in possession when the meter was initially shown
	/// <summary>
	/// Passed to DOTween SetLoops with Yoyo, so each loop is one sweep in one direction.
	/// </summary>
	protected int m_meterLoops;				// How many loops the meter indicator sweeps in the time of one meter to validate an impact
	protected float m_minMeterSpeed;				// The fastest speed the meter indicator can sweep.
	protected float m_maxMeterSpeed;				// The slowest speed the meter indicator can sweep. 
	protected float m_minAttRating;					// Lowest attack rating used to size the boundaries
	protected float m_maxAttRating;					// Highest attack rating used to size the boundaries
	protected float m_minDefRating;					// Lowest defence rating used to size the boundaries
	protected float m_maxDefRating;					// Highest defence rating used to size the boundaries
	protected Tweener m_meterTween;					// The sliding tween 
 	/// <summary>
 	/// Lower bound on the shot sweep duration; the remapped value is raised to it with Math.Max.
 	/// </summary>
 	public static float m_MAXIMUM_SHOT_IMPACT_METER_SPEED;	// the shortest time the indicator may take to cross the whole meter on a shot

	// Contextual Overrides polymorphic behaviour methands
	protected abstract void SetupContextualMeter();

	#region
    public bool IsEnabled
    {
        get { return gameObject.activeSelf; }
    }
	#endregion

	#region
    public ImpactMeterState.State GetLastMeterResult()
    {
        return m_lastMeterResult;
    }

	public PlayerEntity GetTargetPlayer()
	{
		return m_targetPlayer;
	}
	#endregion

	/// <summary>
	/// Keeps the card so StopImpactMeter broadcasts the card object; the string overload alone
	/// clears m_tc and broadcasts only the id.
	/// </summary>
	public void ShowImpactMeter(TacticalCard tc, int teamID, bool isTutorial, PlayerEntity targetPlayer = null, PlayerEntity playerInPossessionWhenMeterWasShown = null)
	{
		ShowImpactMeter(tc.ID, tc.Icon, teamID, isTutorial, targetPlayer, playerInPossessionWhenMeterWasShown);
		m_tc = tc;
	}
    
    public void ShowImpactMeter(string tcSimID, Sprite tcIcon, int teamID, bool isTutorial, PlayerEntity targetPlayer = null, PlayerEntity playerInPossessionWhenMeterWasShown = null)
    {
        m_tc = null;
        // Must be set before SetSimParams, which picks tutorial or normal constants from it.
        m_isTutorial = isTutorial;

        // Update sim params
        SetSimParams();

        gameObject.SetActive(true);
		m_showAnimFinished = false;
        m_animator.SetTrigger("Show");
        m_teamID = teamID;

        m_tcSimID = tcSimID;
        // SetType leaves the type unchanged for any id other than the two known ones, so a stale
        // type from an earlier card can remain.
        m_meterState.SetType(tcSimID);

		if(tcIcon != null)
		{
			m_impactIcon.sprite = tcIcon;
		}

		// Setup params
		if(targetPlayer == null)
		{
			// Team 0 is home and anything else is away.
			TeamEntity targetTeam = m_teamID == 0 ? Simulation.Instance.HomeTeam : Simulation.Instance.AwayTeam;
			m_targetPlayer = Simulation.Instance.DetermineImpactTargetPlayer(targetTeam);
			m_playerInPossessionWhenMeterWasShown = Simulation.Instance.GetCurrentPlayerInPossession();
		}
		else
		{
			m_targetPlayer = targetPlayer;
			// With an explicit target and no possession player given, the target counts as the
			// possession player, so the polling loop will not re-pick a target right away.
			m_playerInPossessionWhenMeterWasShown = playerInPossessionWhenMeterWasShown == null? targetPlayer : playerInPossessionWhenMeterWasShown;
		}

		// Stop if there is no target player defined
		if(m_targetPlayer == null)
		{
			// A null target cancels before any boundary sizing, which would otherwise dereference
			// the action player.
			CancelImpactMeter();
			return;
		}

		// Sort out shot or tackle-specific paramters
        if (m_meterState.m_type == ImpactMeterState.Type.Shot)
        {
			// Note that in case of a shot, the target and the action player are the same
			m_actionPlayer = m_targetPlayer;
			// Modulate Size with Att/Def
			SetShotBoundarySizes(isTutorial);

            // Simulation.Instance is dereferenced unchecked above when no target is passed, so
            // this null check only matters when a target is supplied.
            if (Simulation.Instance != null) Simulation.Instance.ImpactShotState = Simulation.ImpactShotStates.WaitForMeter;
		}
        else
        {
			// Find the player that is going to execute the tackle
			// Get appropriate player
			if(Simulation.Instance != null)
			{
				TeamEntity tacklingTeam = m_teamID == 0 ? Simulation.Instance.HomeTeam : Simulation.Instance.AwayTeam;
				m_actionPlayer = Simulation.Instance.DetermineTackleActionPlayer(m_targetPlayer, tacklingTeam);
			}
			else
			{
				m_actionPlayer = m_targetPlayer;
			}
			// Modulate Size with Att/Def
            SetTackleBoundarySizes(isTutorial);

            if (Simulation.Instance != null) Simulation.Instance.ImpactTackleState = Simulation.ImpactTackleStates.WaitForMeter;
		}

		// Reset Slider position
		m_impactSlider.value = 0f;

        // The cursor stays hidden until HandleMeterState reveals it at the stop.
        m_cursor.gameObject.SetActive(false);

		// Contextual override
		SetupContextualMeter ();

		// Start Meter automatically
		StartCoroutine(WaitAndRunImpactMeter());
    }
    
    private void SetSimParams()
    {
        SimulationConstantsData simConstants = GameData.Instance.GetSimulationConstants();
        if (m_isTutorial)
        {
            m_meterLoops = simConstants.tutorialMeterLoops;
            m_minMeterSpeed = simConstants.tutorialMinMeterSpeed;
            m_maxMeterSpeed = simConstants.tutorialMaxMeterSpeed;

			m_minAttRating = simConstants.tutorialMinAttRating;
			m_maxAttRating = simConstants.tutorialMaxAttRating;

			m_minDefRating = simConstants.tutorialMinDefRating;
			m_maxDefRating = simConstants.tutorialMaxDefRating;
        }
        else
        {
            m_meterLoops = simConstants.meterLoops;
            m_minMeterSpeed = simConstants.minMeterSpeed;
            m_maxMeterSpeed = simConstants.maxMeterSpeed;

			m_minAttRating = simConstants.minAttRating;
			m_maxAttRating = simConstants.maxAttRating;

			m_minDefRating = simConstants.minDefRating;
			m_maxDefRating = simConstants.maxDefRating;
        }
    }

	private void SetShotBoundarySizes(bool isTutorial)
	{
		float perfectTargetWidth = 0f;
		float closeTargetWidth = 0f;
		float attValue = m_actionPlayer.PlayerInstance.AttRating;
		if(isTutorial)
		{
			perfectTargetWidth = m_tutorialPerfectSize;
			closeTargetWidth = m_tutorialCloseSize;
		}
		else
		{
			// Boundary widths scale linearly with the rating; for example, with a rating range of
			// 40..90 and perfect widths of 20..60, a rating of 65 gives 40.
			perfectTargetWidth = attValue.Remap(m_minAttRating, m_maxAttRating, m_perfectSizeMinWidth, m_perfectSizeMaxWidth);
			closeTargetWidth = attValue.Remap(m_minAttRating, m_maxAttRating, m_closeSizeMinWidth, m_closeSizeMaxWidth);
		}

		// Readjust boundaires
		m_perfectBoundary.sizeDelta = new Vector2(perfectTargetWidth, 0);
		m_closeBoundary.sizeDelta = new Vector2(closeTargetWidth, 0);
	}

	private void SetTackleBoundarySizes(bool isTutorial)
	{
		float perfectTargetWidth = 0f;
		float closeTargetWidth = 0f;
		float defValue = m_actionPlayer.PlayerInstance.DefRating;
		if(isTutorial)
		{
			perfectTargetWidth = m_tutorialPerfectSize;
			closeTargetWidth = m_tutorialCloseSize;
		}
		else
		{
			perfectTargetWidth = defValue.Remap(m_minDefRating, m_maxDefRating, m_perfectSizeMinWidth, m_perfectSizeMaxWidth);
			closeTargetWidth = defValue.Remap(m_minDefRating, m_maxDefRating, m_closeSizeMinWidth, m_closeSizeMaxWidth);
		}

		// Readjust boundaires
		m_perfectBoundary.sizeDelta = new Vector2(perfectTargetWidth, 0);
		m_closeBoundary.sizeDelta = new Vector2(closeTargetWidth, 0);
	}

	/// <summary>
	/// Waits until the target has the ball, re-picks the target if possession moves elsewhere, then
	/// pauses the sim and waits for the show animation before sweeping.
	/// </summary>
	IEnumerator WaitAndRunImpactMeter()
	{
		// We poll until the correct player is in possession
		bool isCorrectPlayerInPossession = false;
		// In case of a tackle, we want the user to already take control of someone they don't own, so we assume he is the right player in possession from the start.
		if(m_meterState.m_type == ImpactMeterState.Type.Tackle)
		{
			// Tackles skip the possession poll entirely.
			isCorrectPlayerInPossession = true;
		}

		bool shouldRunMeter = true;

		while(!isCorrectPlayerInPossession)
		{
			// Poll for who is currently the player in pos in the sim
			PlayerEntity currentPlayerInPossession = Simulation.Instance != null ? Simulation.Instance.GetCurrentPlayerInPossession() : m_targetPlayer;
			if(currentPlayerInPossession != null)
			{
				isCorrectPlayerInPossession = currentPlayerInPossession == m_targetPlayer;

				if(isCorrectPlayerInPossession)
				{
					break;
				}

				// If the playerInPossession has changed from the one we've used to find the target, restart search
				if(currentPlayerInPossession != m_playerInPossessionWhenMeterWasShown && currentPlayerInPossession != m_targetPlayer)
				{
					// Find new target player
					m_targetPlayer = Simulation.Instance.DetermineImpactTargetPlayer(m_targetPlayer.Team);
					// Register player in pos for check in the next cycle
					m_playerInPossessionWhenMeterWasShown = currentPlayerInPossession;
				
					// Check if we have a new valid target
					if(m_targetPlayer == null)
					{
						CancelImpactMeter();

						shouldRunMeter = false;
						break;
					}
				}
			}

			// Polls once per frame; nothing here times out.
			yield return null;
		}

		if(shouldRunMeter == true)
		{
			// Pause simulation
			PMEventHandlerManager.Broadcast(eEventChannel.eInGame, eInGameChannelEvents.ePauseSimulation, new BoolEventArgExtend{ payload = true });

			// Run impact meter
			while(!m_showAnimFinished)
			{
				yield return null;
			}

			RunImpactMeter();
		}
    }

    protected virtual void RunImpactMeter()
    {
		// Shot or Tackle, do different things
        if (m_meterState.m_type == ImpactMeterState.Type.Shot)
        {
			// For Shot and Header, the speed of the meter is a combination of the distance of the impact meter player from the goal in yards and their Att value.
			float currDistToOppoGoalInYards = PlayerEventBehaviourSys.DistBetweenPlayerAndOppoGoalInYards (m_actionPlayer);
			// Distance 0 maps to m_minMeterSpeed and a full pitch length maps to m_maxMeterSpeed;
			// these are sweep durations in seconds for DOValue.
			float meterValue = currDistToOppoGoalInYards.Remap (0, m_actionPlayer.Pitch.m_OVERALL_YARDS, m_minMeterSpeed, m_maxMeterSpeed);
			float meterDuration = System.Math.Max (meterValue, m_MAXIMUM_SHOT_IMPACT_METER_SPEED);

			m_meterTween = m_impactSlider.DOValue(1f, meterDuration).SetLoops(m_meterLoops, LoopType.Yoyo).SetEase(Ease.InQuad);
        }
        else
        {  
			// For Tackle, the speed of the meter is a combination of the distance the tackling player is/will get to the ball and their Def value.
			Vector3 ballPos = m_targetPlayer.Ball.transform.position;
			// The ball height is dropped so the distance is measured on the ground plane.
			ballPos.y = 0f;

			float distToBall = Vector3.Distance(m_actionPlayer.transform.position, ballPos);
			float meterValue = distToBall.Remap(0, StateTackle.m_MAXIMUM_TACKLE_DISTANCE, m_minMeterSpeed, m_maxMeterSpeed);
			float meterDuration = System.Math.Max (meterValue, StateTackle.m_MAXIMUM_TACKLE_IMPACT_METER_SPEED);

			m_meterTween = m_impactSlider.DOValue(1f, meterDuration).SetLoops(m_meterLoops, LoopType.Yoyo).SetEase(Ease.InQuad);
        }
    }

	public void StartImpactMeter()
	{
		m_showAnimFinished = true;
	}

    /// <summary>
    /// The coroutine starts before the flag is set, but it only reads the flag after at least one
    /// yield, so a shot target not in possession still waits.
    /// </summary>
    public void TutorialRestartMeter()
    {
		SetupContextualMeter();

		StartCoroutine(WaitAndRunImpactMeter());
		StartImpactMeter();
    }
    
    public virtual void ResetImpactMeter()
    {
        // Reset state
        m_impactSlider.value = 0f;
        m_meterState.m_state = ImpactMeterState.State.None;
		m_meterState.SetType(m_tcSimID);

        m_cursor.gameObject.SetActive(false);

        // Reset these in case we skipped lots of stuff in the tutorial flow
        Time.timeScale = 1f;
        // Set true so a coroutine still waiting on the show animation would not stall; StopSliders
        // then kills it anyway.
        m_showAnimFinished = true;

        StopSliders();
    }

    public virtual void HideImpactMeter()
    {
        // A tutorial attempt that missed the perfect zone only stops the sweep and keeps the meter
        // up for a retry.
        if (m_isTutorial && m_meterState.m_state != ImpactMeterState.State.Perfect)
        {
            StopSliders();
        }
        else
        {
            m_animator.SetTrigger("Hide");
        }
    }

	public void CancelImpactMeter()
	{
		HideImpactMeter();

		if (Simulation.Instance)
		{
			// Reset the sim state if the targets become null before the meter results are applied...
			if (m_meterState.m_type == ImpactMeterState.Type.Shot) 
			{
				Simulation.Instance.ImpactShotState = Simulation.ImpactShotStates.None;
			} 
			else 
			{
				Simulation.Instance.ImpactTackleState = Simulation.ImpactTackleStates.None;
			}
		}
	}

    protected virtual void StopSliders()
    {
        // Stops the possession poll and show-wait coroutines as well as the slider tween.
        StopAllCoroutines();
        m_impactSlider.DOKill();
    }

    public virtual void StopImpactMeter()
    {
        // Reset runs before the broadcasts; it keeps m_meterState's type by reapplying the card
        // id, so the shot or tackle branch below still holds.
        ResetImpactMeter();
        m_isTutorial = false;

		// Resume sim, kick off impact
        if (m_meterState.m_type == ImpactMeterState.Type.Shot)
        {
			// Callbacks to the simulation are different between shot and tackle
			PMEventHandlerManager.Broadcast(eEventChannel.eInGame, eInGameChannelEvents.ePauseSimulation, new BoolEventArgExtend{ payload = false });
			PMEventHandlerManager.Broadcast(eEventChannel.eInGame, eInGameChannelEvents.eInitiateImpactShot, new IntEventArgExtend{ payload = m_teamID });
		}
        else
        {
			// Sets excludedFromPause on data, callback should unset it after the card has impacted
			m_actionPlayer.IsExcludedFromPause = true;
			PMEventHandlerManager.Broadcast(eEventChannel.eInGame, eInGameChannelEvents.eInitiateImpactTackle, new ObjectEventArgExtend{ payload1 = m_targetPlayer, payload2 = m_actionPlayer });
		}

		if(m_tc != null) // override with the card as needed
		{
			PMEventHandlerManager.Broadcast(eEventChannel.eInGame, eInGameChannelEvents.ePlayCard, new ObjectEventArgExtend{ payload1 = m_teamID, payload2 = m_tc });
		}
		else // or just the id
		{
			PMEventHandlerManager.Broadcast(eEventChannel.eInGame, eInGameChannelEvents.ePlayCard, new ObjectEventArgExtend{ payload1 = m_teamID, payload2 = m_tcSimID });
		}

		// Hide the meter after the impact has been kicked off
		gameObject.SetActive(false);

		if (Simulation.Instance) 
		{
			if (m_teamID == 0) 
			{
				GameHUD.Instance.SetDeckVisible(true);
			} 
			else 
			{
				GameHUD.Instance.SetOVRVisible(true);
			}
		}
    }

	// This function is called from the animator layed out in the impact meter prefab
    public float HandleMeterState()
	{
		m_cursor.gameObject.SetActive(true);
		// Pauses rather than kills the tween, so the slider stays where the player stopped it.
		m_impactSlider.DOPause();

		// Find out what the meter state is
		m_meterState = EvaluateMeterState();

		// Update deck HUD to match result 
		if (GameHUD.Instance != null)
		{
			GameHUD.Instance.HomeCardDeck.DisplayImpactFlyup(m_meterState);
		}

		PlayerRarity targetPlayerRarity = m_actionPlayer.PlayerInstance.PlayerRarity;
		RarityImpactConstants rarityImpactConstants = GameData.Instance.GetSimulationConstants().FindConstantsForRarity(targetPlayerRarity, m_teamID);

		float sceneDeterminedImpactPercent = 0f;
        // In the tutorial a perfect stop always succeeds and anything else always fails, with no
        // rarity roll.
        if(m_isTutorial)
        {
            if (m_meterState.m_state == ImpactMeterState.State.Perfect)
            {
                m_animator.SetTrigger("GoodShot");
                return 1f;
            }
            else
            {
                return 0f;
            }
        }
        else
        {
            if (m_meterState.m_state == ImpactMeterState.State.Perfect)
            {
                m_animator.SetTrigger("GoodShot");
                if (m_meterState.m_type == ImpactMeterState.Type.Shot)
                {
                    sceneDeterminedImpactPercent = rarityImpactConstants.shotCardPerfectProbability;
                }
                else
                {
                    sceneDeterminedImpactPercent = rarityImpactConstants.tackleCardPerfectProbability;
                }
            }
            else if (m_meterState.m_state == ImpactMeterState.State.Close)
            {
                m_animator.SetTrigger("GoodShot");
                if (m_meterState.m_type == ImpactMeterState.Type.Shot)
                {
                    sceneDeterminedImpactPercent = rarityImpactConstants.shotCardGoodProbability;
                }
                else
                {
                    sceneDeterminedImpactPercent = rarityImpactConstants.tackleCardGoodProbability;
                }
            }
            else
            {
                m_animator.SetTrigger("BadShot");
                return 0f;
            }

            //If the tutorial is still running and the card is played by the AI, skip the roll
            if (!TutorialManager.Instance.End && m_teamID == 1)
                return 0f;

			// Range(0f, 1f) on floats includes both ends, so a probability of 1 still fails if the
			// roll is exactly 1.
			float roll = UnityEngine.Random.Range(0f, 1f);
            return roll < sceneDeterminedImpactPercent ? 1f : 0f;
        }
    }

    private ImpactMeterState EvaluateMeterState()
    {
        ImpactMeterState impactMeterState = new ImpactMeterState();

        // A null camera suits a screen space overlay canvas; other canvas modes would need their
        // camera here.
        Vector2 cursorPoint = RectTransformUtility.WorldToScreenPoint(null, m_meterHitPoint.position);

        // Checks perfect first, then close; anything else is a miss
        if (RectTransformUtility.RectangleContainsScreenPoint(m_perfectBoundary, cursorPoint))
        {
            impactMeterState.m_state = ImpactMeterState.State.Perfect;
        }
        else if (RectTransformUtility.RectangleContainsScreenPoint(m_closeBoundary, cursorPoint))
        {
            impactMeterState.m_state = ImpactMeterState.State.Close;
        }
        else
        {
            impactMeterState.m_state = ImpactMeterState.State.Miss;
        }

		// Only team 0's action players report the result with their overall rating.
		if (m_actionPlayer.Team.Id == 0)
		{
			PMEventHandlerManager.Broadcast(eEventChannel.eInGame, eInGameChannelEvents.eImpactMeterState, new StringEventArgExtend{ payload1 = m_tcSimID, payload2 = impactMeterState.m_state.ToString(), payload3 = m_actionPlayer.PlayerInstance.OvrRating.ToString() });
		}

		impactMeterState.SetType(m_tcSimID);
        m_lastMeterResult = impactMeterState.m_state;

		if (OnImpactMeterFinishedCallback != null)
		{
			OnImpactMeterFinishedCallback(impactMeterState);
		}

        return impactMeterState;
    }

    public class ImpactMeterState
    {
        public enum State
        {
            None,
            Perfect,
            Close,
            Miss
        }

        public enum Type
        {
            None,
            Shot,
            Tackle
        }
		
        public State m_state;
        public Type m_type;

        public void SetType(string ID)
        {
            // Only these exact ids set a type; others leave it as before.
            if (ID == "tackle_card")
            {
                m_type = Type.Tackle;
            }
            else if (ID == "shot_card")
            {
                m_type = Type.Shot;
            }
        }
    }
}
