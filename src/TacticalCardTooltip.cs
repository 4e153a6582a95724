/*
 * Shows a tactical card's name and its overall, attack and defence effects as signed percentages.
 * While visible, the tooltip is reparented under the card's anchor; when hidden, it returns to a
 * default parent. ShowTooltip fills the text, then flips the background pivot and arrow anchors to
 * the left or right layout. Visibility is handled only through the canvas group's alpha.
 */
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class TacticalCardTooltip : MonoBehaviour
{
	[SerializeField]
	private Transform m_defaultParent;

	[SerializeField]
	private TextMeshProUGUI m_title;

	[SerializeField]
	private TextMeshProUGUI m_ovrRating;

	[SerializeField]
	private TextMeshProUGUI m_atkRating;

	[SerializeField]
	private TextMeshProUGUI m_defRating;

	[SerializeField]
	private CanvasGroup m_canvasGroup;

	[SerializeField]
	private Color m_defaultColour;

	[Header("ToolTip Positioning")]
	[SerializeField]
	private RectTransform m_rtBG;

	[SerializeField]
	private RectTransform m_rtArrow;

	[SerializeField]
	private Vector2 m_leftSideBGPivot;

	[SerializeField]
	private Vector2 m_leftSideArrowAnchorMin;

	[SerializeField]
	private Vector2 m_leftSideArrowAnchorMax;

	[SerializeField]
	private Vector2 m_rightSideBGPivot;

	[SerializeField]
	private Vector2 m_rightSideArrowAnchorMin;

	[SerializeField]
	private Vector2 m_rightSideArrowAnchorMax;

	public void ShowTooltip(SimHUDCardPrototype ce, Transform anchor, int anchorIdx)
	{
		base.transform.SetParent(anchor, false);
		base.transform.localPosition = Vector3.zero;
		m_canvasGroup.alpha = 1f;
		m_title.SetLocalisedText(ce.TacticalCard.Name);
		SetTacticalCardStats(ce.TacticalCard);
		SetTooltipPosition(anchorIdx);
	}

	public void HideTooltip()
	{
		m_canvasGroup.alpha = 0f;
		base.transform.SetParent(m_defaultParent, false);
	}

	private void ClearText()
	{
		// Every rating starts at +0% in the default colour, so stats the card does not affect
		// still show a value.
		m_ovrRating.text = "+0%";
		m_ovrRating.color = m_defaultColour;
		m_atkRating.text = "+0%";
		m_atkRating.color = m_defaultColour;
		m_defRating.text = "+0%";
		m_defRating.color = m_defaultColour;
	}

	private void SetTacticalCardStats(TacticalCard tc)
	{
		ClearText();
		foreach (KeyValuePair<string, float> item in tc.GetEffects())
		{
			// Rounding to four decimals before the ceiling removes float noise. For example, 0.15f
			// times 100 gives about 15.000001, which rounds to 15 and stays 15, while 0.125 gives
			// 12.5 and ceils to 13.
			string percentText = Mathf.CeilToInt((float)System.Math.Round(Mathf.Abs(item.Value) * 100f, 4)).ToString();
			TextMeshProUGUI ratingText = null;
			if (tc.HasStat("ovr", item.Key))
			{
				ratingText = m_ovrRating;
			}
			else if (tc.HasStat("att", item.Key))
			{
				ratingText = m_atkRating;
			}
			else if (tc.HasStat("def", item.Key))
			{
				ratingText = m_defRating;
			}
			// Effects that match none of the three stats are skipped. A later effect for the same
			// stat overwrites an earlier one.
			if (ratingText != null)
			{
				bool isNonNegative = item.Value >= 0f;
				string sign = (isNonNegative ? "+" : "-");
				ratingText.text = sign + percentText + "%";
				ratingText.color = MonoSingleton<GameData>.Instance.GetTextColour((!isNonNegative) ? 2 : 1);
			}
		}
	}

	private void SetTooltipPosition(int idx)
	{
		// Anchor indexes below 2 use the left-side layout; 2 and above use the right side.
		bool isLeftSide = idx < 2;
		m_rtBG.pivot = ((!isLeftSide) ? m_rightSideBGPivot : m_leftSideBGPivot);
		m_rtArrow.anchorMin = ((!isLeftSide) ? m_rightSideArrowAnchorMin : m_leftSideArrowAnchorMin);
		m_rtArrow.anchorMax = ((!isLeftSide) ? m_rightSideArrowAnchorMax : m_leftSideArrowAnchorMax);
		m_rtBG.localPosition = Vector3.zero;
		m_rtArrow.localPosition = Vector3.zero;
	}
}
