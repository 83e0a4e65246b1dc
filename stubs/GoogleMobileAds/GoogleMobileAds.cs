// Stand-in for the AdMob SDK: a banner that loads at once from a plain ad service and is shown or hidden.
using System;
using UnityEngine;

namespace GoogleMobileAds.Api
{
	public class AdSize
	{
		public int Width { get; private set; }
		public int Height { get; private set; }
		public AdSize(int width, int height) { Width = width; Height = height; }
	}

	public class AdRequest
	{
		public class Builder
		{
			public AdRequest Build() { return new AdRequest(); }
		}
	}

	public class AdFailedToLoadEventArgs : EventArgs
	{
		public string Message { get; set; }
	}

	public class CustomNativeEventArgs : EventArgs { }

	public class BannerView
	{
		readonly string adUnitId;
		readonly AdSize size;
		readonly AdPosition position;
		bool loaded;
		/// <summary>Whether the device shows the banner.</summary>
		public bool Visible { get; private set; }

		public event EventHandler<EventArgs> OnAdLoaded;
		public event EventHandler<AdFailedToLoadEventArgs> OnAdFailedToLoad;
		public event EventHandler<EventArgs> OnAdOpening;
		public event EventHandler<EventArgs> OnAdClosed;
		public event EventHandler<EventArgs> OnAdLeavingApplication;

		public BannerView(string adUnitId, AdSize adSize, AdPosition position)
		{
			this.adUnitId = adUnitId;
			size = adSize;
			this.position = position;
		}

		/// <summary>
		/// Loading ends inside this call, raising OnAdLoaded or OnAdFailedToLoad before LoadAd
		/// returns; the real SDK loads over the network and raises them later.
		/// </summary>
		public void LoadAd(AdRequest request)
		{
			if (Heyzap.AdService.NoFill)
			{
				OnAdFailedToLoad?.Invoke(this, new AdFailedToLoadEventArgs { Message = "No fill" });
				return;
			}
			loaded = true;
			OnAdLoaded?.Invoke(this, EventArgs.Empty);
		}

		public void Show()
		{
			Visible = loaded;
			if (loaded) Debug.Log("[ads] banner " + adUnitId + " " + size.Width + "x" + size.Height + " shown at " + position);
		}

		public void Hide() { Visible = false; }
	}
}
