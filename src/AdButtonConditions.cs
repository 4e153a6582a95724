/*
 * Collects reward actions and runs them when an ad pays out.
 */
using System;

public class AdButtonConditions
{
	private Action<double, string> m_watchAdActions;

	public void AddWatchAdAction(Action<double, string> action)
	{
		// The actions are multicast, so each added action runs in the order it was added, and the
		// same action added twice runs twice.
		m_watchAdActions += action;
	}

	public void OnWatchAd(double amount, string unit)
	{
		// With no actions added, a payout does nothing.
		if (m_watchAdActions != null)
			m_watchAdActions(amount, unit);
	}
}
