/*
 * A button that plays a rewarded ad when one is available and hands the reward to its
 * AdButtonConditions.
 */
using TMPro;
using UnityEngine;

public class AdButton : MonoBehaviour
{
	[SerializeField] private TextMeshProUGUI m_text;

	public AdButtonConditions AdButtonConditions { get; set; }

	public void SetText(string text)
	{
		m_text.text = text;
	}

	public void OnClicked()
	{
		// Availability is checked with logging on. AdButtonConditions must be set before a click,
		// because its OnWatchAd is passed as the reward callback.
		if (MonoSingleton<AdsController>.Instance.IsIncentivisedAdAvailable(true))
			MonoSingleton<AdsController>.Instance.ShowIncentivisedAd(AdButtonConditions.OnWatchAd);
	}
}
