/*
 * Fills a stadium card's level texts and shows the lock icon while playerLevel is below
 * unlockXPLevel; an equal level counts as unlocked.
 */
using TMPro;
using UnityEngine;

public class StadiumCard : MonoBehaviour
{
	[SerializeField] private TextMeshProUGUI m_levelText;
	[SerializeField] private TextMeshProUGUI m_unlockLevelText;
	[SerializeField] private GameObject m_lockedIcon;

	public void Init(int stadiumLevel, int unlockXPLevel, int playerLevel)
	{
		m_levelText.text = stadiumLevel.ToString();
		m_unlockLevelText.text = unlockXPLevel.ToString();
		m_lockedIcon.SetActive(playerLevel < unlockXPLevel);
	}
}
