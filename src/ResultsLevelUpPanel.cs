/*
 * Fills a level-up panel for a given player level: it shows the level, a card for the stadium
 * unlocked at that level if there is one, and cards for stadiums unlocked above it. Either section
 * is hidden when it would be empty. Show activates the panel and restarts the tween with id
 * "open". Hide does not deactivate anything; it only raises OnContinue.
 */
using UnityEngine;
using DG.Tweening;
using TMPro;
using System;
using System.Collections.Generic;

public class ResultsLevelUpPanel : MonoBehaviour
{
	#region fields
	[SerializeField] private TextMeshProUGUI m_levelText;
	[SerializeField] private GameObject m_lockedSection;
	[SerializeField] private RectTransform m_lockedStadiumContainer;
	[SerializeField] private GameObject m_unlockedSection;
	[SerializeField] private RectTransform m_unlockedStadiumContainer;
	[SerializeField] private StadiumCard m_stadiumCardPrefab;
	[SerializeField] private DOTweenAnimation m_animations;

	/// <summary>
	/// Raised by Hide; when null, Hide does nothing.
	/// </summary>
	public Action OnContinue = null;
	#endregion

	public void Init(int playerLevel)
	{
		m_levelText.text = playerLevel.ToString();
		
		StadiumDBData unlockedStadium = MonoSingleton<GameData>.Instance.GetStadiumUnlockedAtPlayerLevel(playerLevel);
		if (unlockedStadium != null)
		{
			m_unlockedSection.gameObject.SetActive(true);
			
			// Parenting with worldPositionStays false keeps the card's local layout values. Scale
			// is reset to one so the container's scale neither shrinks nor grows the card.
			StadiumCard unlockedStadiumCard = GameObject.Instantiate(m_stadiumCardPrefab);
			unlockedStadiumCard.transform.SetParent(m_unlockedStadiumContainer, false);
			unlockedStadiumCard.transform.localScale = Vector3.one;
			unlockedStadiumCard.Init(unlockedStadium.level, unlockedStadium.unlockXPLevel, playerLevel);
		}
		else
		{
			m_unlockedSection.gameObject.SetActive(false);
		}

		// The second argument, 2, is passed to GameData as given, and each returned stadium gets
		// its own card in the locked container.
		List<StadiumDBData> lockedStadiums = MonoSingleton<GameData>.Instance.GetStadiumsUnlockedAbovePlayerLevel(playerLevel, 2);
		if (lockedStadiums.Count > 0)
		{
			m_lockedSection.gameObject.SetActive(true);
			
			for (int i = 0; i < lockedStadiums.Count; i++)
			{
				StadiumCard lockedStadiumCard = GameObject.Instantiate(m_stadiumCardPrefab);
				lockedStadiumCard.transform.SetParent(m_lockedStadiumContainer, false);
				lockedStadiumCard.transform.localScale = Vector3.one;
				lockedStadiumCard.Init(lockedStadiums[i].level, lockedStadiums[i].unlockXPLevel, playerLevel);
			}
		}
		else
		{
			m_lockedSection.gameObject.SetActive(false);
		}
	}

    public void Show()
    {
		gameObject.SetActive (true);
		m_animations.DORestartById("open");
	}
	public void Hide()
	{
		if (OnContinue != null)
		{
			OnContinue();
		}
	}
	public void OnOpenAnimationFinished()
	{
	}
}
