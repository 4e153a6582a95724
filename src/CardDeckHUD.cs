using System;
using TMPro;
using UnityEngine;

/// <summary>
/// The home team's cards in the match HUD. Playing a card costs its manager points; the impact
/// cards open the impact meter. The player-card meter's stop is judged and fired here.
/// </summary>
public class CardDeckHUD : MonoBehaviour
{
	[SerializeField] private SimulationImpactMeter m_impactMeter;
	[SerializeField] private TextMeshProUGUI m_impactFlyupText;
	[SerializeField] private int m_managerPoints;

	public TacticalCard ImpactShotCard
	{
		get { return GameData.Instance.GetSimulationConstants().FindTacticalCard("shot_card"); }
	}

	public TacticalCard ImpactTackleCard
	{
		get { return GameData.Instance.GetSimulationConstants().FindTacticalCard("tackle_card"); }
	}

	void OnEnable()
	{
		PMEventHandlerManager.AddListener(eEventChannel.eInGame, OnInGameEvent);
	}

	void OnDisable()
	{
		PMEventHandlerManager.RemoveListener(eEventChannel.eInGame, OnInGameEvent);
	}

	private void OnInGameEvent(Enum evt, EventArgs args)
	{
		if ((eInGameChannelEvents)evt == eInGameChannelEvents.ePlayerMeterInteracted)
		{
			m_impactMeter.HandleMeterState();
			m_impactMeter.StopImpactMeter();
		}
	}

	public bool CanPlayCard(TacticalCard tc)
	{
		return m_managerPoints >= tc.ManagerPoints;
	}

	public bool RequestPlayTacticalCard(int teamId, TacticalCard tc)
	{
		if (!CanPlayCard(tc))
		{
			return false;
		}
		m_managerPoints -= tc.ManagerPoints;
		m_impactMeter.ShowImpactMeter(tc, teamId, false);
		return true;
	}

	public void DisplayImpactFlyup(SimulationImpactMeter.ImpactMeterState meterState)
	{
		m_impactFlyupText.text = meterState.m_state.ToString();
	}
}
