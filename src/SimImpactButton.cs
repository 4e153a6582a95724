/*
 * Controls the in-match impact button. It plays the home deck's shot card while the player has
 * possession and its tackle card otherwise. Init caches both cards and the deck from the game HUD
 * and must run before the other methods, since UpdateInteractability uses the deck without a null
 * check. Possession changes swap the icon, and UpdateUsesLeft counts down per card.
 * UpdateInteractability switches the enabled look from deck playability plus remaining uses.
 */
using System;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class SimImpactButton : MonoBehaviour
{
	[SerializeField]
	private Animator m_impactButtonAnimator;

	[SerializeField]
	private TextMeshProUGUI m_tackleUsesLeftText;

	[SerializeField]
	private TextMeshProUGUI m_tackleManagerPointsCost;

	[SerializeField]
	private TextMeshProUGUI m_shotUsesLeftText;

	[SerializeField]
	private TextMeshProUGUI m_shotManagerPointsCost;

	[SerializeField]
	private GameObject m_gloveAnchor;

	private CardDeckHUD m_homeDeck;

	private int m_shotUsesLeft;

	private int m_tackleUsesLeft;

	private TacticalCard m_shotCard;

	private TacticalCard m_tackleCard;

	private const string ImpactBtnPressTrigger = "BtnPress";

	private const string ImpactSetHighlightTrigger = "SetHighlight";

	private const string ImpactReleaseHighlightTrigger = "ReleaseHighlight";

	private const string ImpactSetIcShotTrigger = "SetIcShot";

	private const string ImpactSetIcTackleTrigger = "SetIcTackle";

	private const string ImpactSetIcDisabledTrigger = "Disable";

	private const string ImpactSetIcEnabledTrigger = "Enable";

	/// <summary>
	/// While true, UpdateInteractability does nothing, so the button stays disabled.
	/// </summary>
	private bool m_disableOverride;

	private bool m_playerHasPossession = true;

	/// <summary>
	/// Mirrors the animator's enabled or disabled look so the Enable and Disable triggers fire only
	/// on a change. It starts true.
	/// </summary>
	private bool m_isImpactCardActive = true;

	public Action CannotPlayAction;

	public static Action ImpactButtonPressed;

	public GameObject GloveAnchor
	{
		get
		{
			return m_gloveAnchor;
		}
	}

	public void Init()
	{
		m_shotCard = MonoSingleton<GameHUD>.Instance.HomeCardDeck.ImpactShotCard;
		m_tackleCard = MonoSingleton<GameHUD>.Instance.HomeCardDeck.ImpactTackleCard;
		m_homeDeck = MonoSingleton<GameHUD>.Instance.HomeCardDeck;
		m_tackleManagerPointsCost.text = m_tackleCard.ManagerPoints.ToString();
		m_shotManagerPointsCost.text = m_shotCard.ManagerPoints.ToString();
		SetupUsesLeft();
		m_playerHasPossession = true;
	}

	public void SetDisableOverride(bool shouldDisable)
	{
		m_disableOverride = shouldDisable;
		// Clearing the override does not re-enable anything; the next UpdateInteractability call
		// decides the look.
		if (m_disableOverride)
		{
			m_impactButtonAnimator.SetTrigger(ImpactSetIcDisabledTrigger);
			m_isImpactCardActive = false;
		}
	}

	public void OnPossessionChanged(bool playerHasPossession)
	{
		if (playerHasPossession)
		{
			m_impactButtonAnimator.SetTrigger(ImpactSetIcShotTrigger);
		}
		else
		{
			m_impactButtonAnimator.SetTrigger(ImpactSetIcTackleTrigger);
		}
		m_playerHasPossession = playerHasPossession;
	}

	public void OnImpactButtonPressed()
	{
		if (ImpactButtonPressed != null)
		{
			ImpactButtonPressed();
		}
		// Only deck playability is checked here. Uses left affect only the enabled look set by
		// UpdateInteractability.
		TacticalCard tc = ((!m_playerHasPossession) ? m_tackleCard : m_shotCard);
		if (m_homeDeck != null)
		{
			if (!m_homeDeck.CanPlayCard(tc))
			{
				TriggerCannotPlayCardAction();
			}
			else
			{
				m_homeDeck.RequestPlayTacticalCard(0, tc);
			}
		}
	}

	public void UpdateUsesLeft(TacticalCard tc)
	{
		// Any other card leaves both counters as they are, though the texts are still refreshed.
		if (tc == m_shotCard)
		{
			m_shotUsesLeft--;
		}
		else if (tc == m_tackleCard)
		{
			m_tackleUsesLeft--;
		}
		SetUsesLeftText();
	}

	private void TriggerCannotPlayCardAction()
	{
		if (CannotPlayAction != null)
		{
			CannotPlayAction();
		}
	}

	public void SetupUsesLeft()
	{
		// Both cards start from the same simulation constant, so a value of 3 shows 3 on each
		// counter.
		m_tackleUsesLeft = MonoSingleton<GameData>.Instance.GetSimulationConstants().impactCardUses;
		m_shotUsesLeft = m_tackleUsesLeft;
		SetUsesLeftText();
	}

	public void UpdateInteractability()
	{
		if (!m_disableOverride)
		{
			TacticalCard tc = ((!m_playerHasPossession) ? m_tackleCard : m_shotCard);
			bool canPlay = m_homeDeck.CanPlayCard(tc) && HasUsesLeft(tc);
			if (canPlay && !m_isImpactCardActive)
			{
				m_impactButtonAnimator.SetTrigger(ImpactSetIcEnabledTrigger);
				m_isImpactCardActive = true;
			}
			else if (!canPlay && m_isImpactCardActive)
			{
				m_impactButtonAnimator.SetTrigger(ImpactSetIcDisabledTrigger);
				m_isImpactCardActive = false;
			}
		}
	}

	private bool HasUsesLeft(TacticalCard tc)
	{
		// Any card other than the shot card is counted against the tackle uses.
		if (tc == m_shotCard)
		{
			return m_shotUsesLeft > 0;
		}
		return m_tackleUsesLeft > 0;
	}

	private void SetUsesLeftText()
	{
		m_shotUsesLeftText.text = m_shotUsesLeft.ToString();
		m_tackleUsesLeftText.text = m_tackleUsesLeft.ToString();
	}
}
