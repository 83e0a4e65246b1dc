using UnityEngine;
using System;
using Heyzap;
using GoogleMobileAds.Api;

public class HeyZapInit : MonoBehaviour {
	BannerView bannerView;

	string android_banner_id = "YOUR_ANDROID_BANNER_AD_UNIT_ID";
	string ios_banner_id = "YOUR_IOS_BANNER_AD_UNIT_ID";

	public static long nLastShowAD = 0;


	void Start () {
		Init ();
	}

	void Init () {
		HeyzapAds.Start ("YOUR_HEYZAP_PUBLISHER_ID", 0);
		RequestBannerAd ();

		HZInterstitialAd.Fetch ();

		HZIncentivizedAd.AdDisplayListener listener = delegate(string adState, string adTag) {
			if (adState.Equals ("incentivized_result_complete")) GameObject.Find ("ShopManager").GetComponent<ShopManager>().RewardType(Global.ADType);
			if (adState.Equals ("incentivized_result_incomplete")) {}
		};
		HZIncentivizedAd.SetDisplayListener (listener);
		HZIncentivizedAd.Fetch ();
	}

	public void RequestBannerAd () {

		string adUnitId = string.Empty;

		#if UNITY_ANDROID
		adUnitId = android_banner_id;
		#elif UNITY_IPHONE
		adUnitId = ios_banner_id;
		#else
		adUnitId = "unexpected_platform";
		#endif

		float pixel_scale = Screen.height / 1280f;
		float real_height = 100 * pixel_scale * 160 / Screen.dpi;

		float pixel_scale2 = Screen.width / 720f;
		float real_width = 720 * pixel_scale2 * 160 / Screen.dpi;

		bannerView = new BannerView (adUnitId, new AdSize ((int)real_width, (int)real_height), AdPosition.Bottom);

		bannerView.OnAdLoaded += this.HandleAdLoaded;
		bannerView.OnAdFailedToLoad += this.HandleAdFailedToLoad;
		bannerView.OnAdOpening += this.HandleAdOpened;
		bannerView.OnAdClosed += this.HandleAdClosed;
		bannerView.OnAdLeavingApplication += this.HandleAdLeftApplication;
		
		// Create an empty ad request.
		AdRequest request = new AdRequest.Builder ().Build ();
		// Load the banner with the request.
		bannerView.LoadAd (request);
		
		ShowBanner ();
	}

	public void InterstitialShow() {
		long DeltaTime = System.DateTime.Now.Ticks - nLastShowAD;
		if (DeltaTime >= TimeSpan.TicksPerMinute) {
			HZInterstitialAd.Show ();
			HZInterstitialAd.Fetch ();

			nLastShowAD = System.DateTime.Now.Ticks;
		}

	}

	public void RewardShow() {
		HZIncentivizedAd.Show ();
		HZIncentivizedAd.Fetch ();
	}
	
	public void ShowBanner() {
		bannerView.Show ();
	}

	public void HideBanner() {
		bannerView.Hide ();
	}

	#region AdMob Banner Delegate
	public void HandleAdLoaded(object sender, EventArgs args)
	{
		MonoBehaviour.print("HandleAdLoaded event received");
	}
	
	public void HandleAdFailedToLoad(object sender, AdFailedToLoadEventArgs args)
	{
		MonoBehaviour.print("HandleFailedToReceiveAd event received with message: " + args.Message);
	}
	
	public void HandleAdOpened(object sender, EventArgs args)
	{
		MonoBehaviour.print("HandleAdOpened event received");
	}
	
	public void HandleAdClosed(object sender, EventArgs args)
	{
		MonoBehaviour.print("HandleAdClosed event received");
	}
	
	public void HandleAdLeftApplication(object sender, EventArgs args)
	{
		MonoBehaviour.print("HandleAdLeftApplication event received");
	}

	#endregion
}
