/*
 * Singleton that tracks the one current tooltip, hands out builders over the tooltip definitions,
 * and owns a single hidden tooltip helper created in _Start.
 */
using System.Collections.Generic;
using UnityEngine;

internal class TooltipManager : MonoSingleton<TooltipManager>
{
	[SerializeField]
	private TooltipDefinitions m_tooltipDefinitions;

	private HashSet<TooltipController> m_tooltipControllers = new HashSet<TooltipController>();

	private TooltipHelper m_tooltipHelper;

	private TooltipController m_tooltip;

	protected override void _Start()
	{
		// The helper is parented under this manager and starts inactive; ShowTooltipHelper needs
		// this step to have run.
		m_tooltipHelper = Object.Instantiate(m_tooltipDefinitions.m_tooltipHelperPrefab);
		m_tooltipHelper.transform.SetParent(base.transform);
		m_tooltipHelper.transform.ResetLocal();
		m_tooltipHelper.gameObject.SetActive(false);
	}

	public TooltipBuilder NewBuilderInstance()
	{
		return new TooltipBuilder(m_tooltipDefinitions);
	}

	public void RegisterTooltip(TooltipController tooltip)
	{
		// A tooltip registered while another is current is ignored, not queued.
		if (m_tooltip == null)
		{
			tooltip.Show();
			m_tooltip = tooltip;
		}
	}

	public void UnregisterTooltip(TooltipController tooltip)
	{
		// Only the current tooltip is hidden and cleared; others are left alone.
		if (m_tooltip == tooltip)
		{
			m_tooltip.Hide();
			m_tooltip = null;
		}
	}

	public TooltipController GetCurrentTooltip()
	{
		return m_tooltip;
	}

	public void SetCurrentTooltip(TooltipController tooltip)
	{
		m_tooltip = tooltip;
	}

	public void ShowTooltipHelper(string LocalisedTextID, Vector3 worldPos, TooltipHelper.TooltipArrowPosition tooltipArrowPosition)
	{
		m_tooltipHelper.ShowTooltip(LocalisedTextID, worldPos, tooltipArrowPosition);
	}
}
