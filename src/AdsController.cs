/*
 * Wraps the rewarded-video API, checking availability and showing a video with a reward callback.
 */
using System;
using UnityEngine;

public class AdsController : MonoSingleton<AdsController>
{
	public bool IsIncentivisedAdAvailable(bool logUnavailable)
	{
		bool available = Ads.RewardedVideo.IsAvailable();
		// The log line appears only when the caller asks for it, which AdButton does.
		if (!available && logUnavailable)
			Debug.Log("[AdsController] no incentivised ad available");
		return available;
	}

	public void ShowIncentivisedAd(Action<double, string> onRewarded)
	{
		Ads.RewardedVideo.Show(onRewarded);
	}
}
