// Stand-in for the Heyzap ad SDK, a plain ad service: Fetch makes an ad ready, Show uses it up. A watched
// rewarded ad tells the display listener that it ran to the end. The setting GAME_NO_ADS=1 (or NoFill)
// makes it a service with no ad to give.
using System;
using UnityEngine;

namespace Heyzap
{
	public static class HeyzapAds
	{
		public static void Start(string publisherId, int options) { Debug.Log("[ads] Heyzap started for " + publisherId); }
	}

	public static class AdService
	{
		static bool? noFill;
		/// <summary>True when the service has no ad to give.</summary>
		public static bool NoFill
		{
			get { return noFill ?? Environment.GetEnvironmentVariable("GAME_NO_ADS") == "1"; }
			set { noFill = value; }
		}
	}

	public static class HZInterstitialAd
	{
		static bool ready;
		/// <summary>How many interstitials the player has seen.</summary>
		public static int Shown;

		public static void Fetch() { ready = !AdService.NoFill; }
		public static bool IsAvailable() { return ready && !AdService.NoFill; }

		public static void Show()
		{
			if (!IsAvailable()) return;
			ready = false;
			Shown++;
			Debug.Log("[ads] interstitial shown");
		}
	}

	public static class HZIncentivizedAd
	{
		public delegate void AdDisplayListener(string state, string tag);

		static bool ready;
		static AdDisplayListener listener;

		public static void Fetch() { ready = !AdService.NoFill; }
		public static bool IsAvailable() { return ready && !AdService.NoFill; }
		public static void SetDisplayListener(AdDisplayListener displayListener) { listener = displayListener; }

		public static void Show()
		{
			if (!IsAvailable()) return;
			ready = false;
			Debug.Log("[ads] rewarded ad watched to the end");
			if (listener != null) listener("incentivized_result_complete", "default");
		}
	}
}
