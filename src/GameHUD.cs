using System;
using UnityEngine;

/// <summary>
/// The in-match HUD: the home card deck, the impact button and the team OVR panel. The button
/// follows the team in possession; a home card that gets played uses up one of its uses.
/// </summary>
public class GameHUD : MonoSingleton<GameHUD>
{
	[SerializeField] private CardDeckHUD m_homeCardDeck;
	[SerializeField] private SimImpactButton m_impactButton;
	[SerializeField] private GameObject m_ovrPanel;

	private TeamEntity m_possessionTeam;

	public CardDeckHUD HomeCardDeck
	{
		get { return m_homeCardDeck; }
	}

	protected override void _Start()
	{
		m_impactButton.Init();
	}

	void Update()
	{
		PlayerEntity carrier = Simulation.Instance.GetCurrentPlayerInPossession();
		if (carrier != null && carrier.Team != m_possessionTeam)
		{
			m_possessionTeam = carrier.Team;
			m_impactButton.OnPossessionChanged(m_possessionTeam == Simulation.Instance.HomeTeam);
		}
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
		ObjectEventArgExtend played = args as ObjectEventArgExtend;
		if ((eInGameChannelEvents)evt == eInGameChannelEvents.ePlayCard && (int)played.payload1 == 0 && played.payload2 is TacticalCard)
		{
			m_impactButton.UpdateUsesLeft((TacticalCard)played.payload2);
			m_impactButton.UpdateInteractability();
		}
	}

	public void SetDeckVisible(bool visible)
	{
		m_homeCardDeck.gameObject.SetActive(visible);
	}

	public void SetOVRVisible(bool visible)
	{
		m_ovrPanel.SetActive(visible);
	}
}
