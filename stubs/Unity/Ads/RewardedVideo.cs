// Stand-in for the rewarded-video ad service: availability is a setting; a started view completes when the host asks.
using System;

namespace Ads
{
	public static class RewardedVideo
	{
		public static bool Available;
		public static double RewardAmount = 1;
		public static string RewardUnit = "video";

		private static Action<double, string> s_onRewarded;

		static RewardedVideo()
		{
			EngineHost.Host.Resetting += () => { Available = false; s_onRewarded = null; };
		}

		public static bool IsShowing
		{
			get { return s_onRewarded != null; }
		}

		public static bool IsAvailable()
		{
			return Available && s_onRewarded == null;
		}

		public static void Show(Action<double, string> onRewarded)
		{
			s_onRewarded = onRewarded;
		}

		public static void CompleteView()
		{
			Action<double, string> onRewarded = s_onRewarded;
			s_onRewarded = null;
			if (onRewarded != null)
				onRewarded(RewardAmount, RewardUnit);
		}
	}
}
