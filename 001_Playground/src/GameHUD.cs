using System;
using UnityEngine;

/// <summary>
/// The in-match HUD: the home card deck, the impact button and the team OVR panel. A home card
/// that gets played uses up one of the button's uses.
/// </summary>
public class GameHUD : MonoSingleton<GameHUD>
{
	[SerializeField] private CardDeckHUD m_homeCardDeck;
	[SerializeField] private SimImpactButton m_impactButton;
	[SerializeField] private GameObject m_ovrPanel;

	public CardDeckHUD HomeCardDeck
	{
		get { return m_homeCardDeck; }
	}

	protected override void _Start()
	{
		m_impactButton.Init();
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
