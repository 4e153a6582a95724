/*
 * Plays a home or away team stat flyup for a tactical card. It starts at the start anchor and
 * shows the localised name and signed percentage of the first effect on overall, attack or
 * defence. MoveFlyupToAnchor then tweens it to the end anchor and deactivates it.
 */
using System.Collections.Generic;
using DG.Tweening;
using TMPro;
using UnityEngine;

public class TeamStatFlyup : MonoBehaviour
{
	[SerializeField]
	private Transform m_teamStatsFlyupStartAnchor;

	[SerializeField]
	private Transform m_teamStatsFlyupEndAnchor;

	[SerializeField]
	private Animator m_teamStatFlyupAnim;

	[SerializeField]
	private TextMeshProUGUI m_flyupStatValue;

	[SerializeField]
	private TextMeshProUGUI m_flyupStatName;

	public void ShowTeamStatFlyup(TacticalCard tc, bool isHomeTeam)
	{
		base.transform.position = m_teamStatsFlyupStartAnchor.position;
		string trigger = (isHomeTeam ? "HomeStatsFlyup" : "AwayStatsFlyup");
		m_teamStatFlyupAnim.SetTrigger(trigger);
		// Cleared first, so a non-empty name below means a stat matched in this call.
		m_flyupStatName.text = string.Empty;
		foreach (KeyValuePair<string, float> item in tc.GetEffects())
		{
			string percentText = Mathf.CeilToInt((float)System.Math.Round(Mathf.Abs(item.Value) * 100f, 4)).ToString();
			if (tc.HasStat("ovr", item.Key))
			{
				m_flyupStatName.SetLocalisedText(MonoSingleton<MeltaLorLocalisation>.Instance.GetLocalisedString("ID_OVR"));
			}
			else if (tc.HasStat("att", item.Key))
			{
				m_flyupStatName.SetLocalisedText(MonoSingleton<MeltaLorLocalisation>.Instance.GetLocalisedString("ID_ATK"));
			}
			else if (tc.HasStat("def", item.Key))
			{
				m_flyupStatName.SetLocalisedText(MonoSingleton<MeltaLorLocalisation>.Instance.GetLocalisedString("ID_DEF"));
			}
			bool hasStatName = !string.IsNullOrEmpty(m_flyupStatName.text);
			if (hasStatName)
			{
				bool isNonNegative = item.Value >= 0f;
				string sign = (isNonNegative ? "+" : "-");
				m_flyupStatValue.text = sign + percentText + "%";
			}
			// Only the first matching effect is shown. If none match, the value text keeps what it
			// held before.
			if (hasStatName)
			{
				break;
			}
		}
	}

	public void MoveFlyupToAnchor()
	{
		// Half-second OutCubic move; the object is switched off when it ends.
		base.transform.DOMove(m_teamStatsFlyupEndAnchor.position, 0.5f).OnComplete(delegate
		{
			base.gameObject.SetActive(false);
		}).SetEase(Ease.OutCubic);
	}
}
