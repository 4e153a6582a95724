/*
 * Fills one goal row; the minute gets a trailing apostrophe, so 67 shows as 67'.
 */
using TMPro;
using UnityEngine;

public class ResultsGoalElement : MonoBehaviour
{
	[SerializeField] private TextMeshProUGUI m_playerName;
	[SerializeField] private TextMeshProUGUI m_minute;

	public void Setup(string playerName, int minute)
	{
		m_playerName.text = playerName;
		m_minute.text = minute + "'";
	}
}
