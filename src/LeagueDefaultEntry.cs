/*
 * Fills one league table row with name, rank, score and pennant.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class LeagueDefaultEntry : MonoBehaviour
{
	[SerializeField] private TextMeshProUGUI m_textName;
	[SerializeField] private TextMeshProUGUI m_textRank;
	[SerializeField] private TextMeshProUGUI m_textScore;
	[SerializeField] private Image m_pennant;

	public void Init(string name, int rank, int score, Sprite pennant)
	{
		m_textName.text = name;
		m_textRank.text = rank.ToString();
		m_textScore.text = score.ToString();

		// The pennant image is optional; when present, a null sprite hides it.
		if (m_pennant != null)
		{
			m_pennant.sprite = pennant;
			m_pennant.gameObject.SetActive(pennant != null);
		}
	}
}
