/*
 * Shows the match results panel and plays its animation. IsWaiting is true from the animation's
 * end until the panel's continue callback fires.
 */
using System.Collections;
using UnityEngine;

public class ResultsController : MonoSingleton<ResultsController>
{
	[SerializeField] private ResultsMatchPanel m_matchPanel;

	private bool m_waiting;

	public bool IsWaiting()
	{
		return m_waiting;
	}

	public void ShowMatchResults()
	{
		// Hooked up before playing, so a continue press clears the wait flag.
		m_matchPanel.OnContinue = OnMatchPanelContinue;
		StartCoroutine(PlayMatchResults());
	}

	private IEnumerator PlayMatchResults()
	{
		m_waiting = false;
		m_matchPanel.Show();
		yield return StartCoroutine(m_matchPanel.PlayAnimation());
		m_waiting = true;
	}

	private void OnMatchPanelContinue()
	{
		m_waiting = false;
	}
}
