using TMPro;
using UnityEngine;

/// <summary>
/// A player's card: overall, attack and defence ratings and the formation it is shown for.
/// </summary>
public class PlayerCard : MonoBehaviour
{
	public enum Style
	{
		ListView
	}

	[SerializeField] private TextMeshProUGUI m_ovrRating;
	[SerializeField] private TextMeshProUGUI m_attRating;
	[SerializeField] private TextMeshProUGUI m_defRating;
	[SerializeField] private TextMeshProUGUI m_formation;

	public void Init(PlayerInstance player, string formationID, Style style, bool showRatings)
	{
		m_ovrRating.text = player.OvrRating.ToString();
		m_attRating.text = showRatings ? player.AttRating.ToString() : "";
		m_defRating.text = showRatings ? player.DefRating.ToString() : "";
		m_formation.text = formationID;
	}
}
