// Stand-in for the Google Mobile Ads plugin (GoogleMobileAds.Api): ads that load at once and, when shown,
// open and close at once; AdStandIn.NoFill (the host's --no-ads, or a test) makes every load fail.
using System;

namespace GoogleMobileAds.Api
{
	public static class AdStandIn
	{
		public static bool NoFill;

		// For the host/tests between scenes: fill on again and a fresh reward video singleton (drops old handlers).
		public static void Reset()
		{
			NoFill = false;
			RewardBasedVideoAd.instance = null;
		}
	}

	public class AdRequest
	{
		private AdRequest() { }

		public class Builder
		{
			public AdRequest Build()
			{
				return new AdRequest();
			}
		}
	}

	public class AdSize
	{
		public static readonly AdSize SmartBanner = new AdSize();
	}

	public enum AdPosition
	{
		Top, Bottom
	}

	public class AdFailedToLoadEventArgs : EventArgs
	{
		public string Message { get; set; }
	}

	public class Reward : EventArgs
	{
		public string Type { get; set; }
		public double Amount { get; set; }
	}

	// What banner, interstitial and reward video share: loading and the events around it.
	public abstract class AdStandInBase
	{
		public event EventHandler<EventArgs> OnAdLoaded;
		public event EventHandler<AdFailedToLoadEventArgs> OnAdFailedToLoad;
		public event EventHandler<EventArgs> OnAdOpening;
		public event EventHandler<EventArgs> OnAdClosed;

		protected bool loaded;

		protected void Load(AdRequest request)
		{
			loaded = !AdStandIn.NoFill;
			if (loaded)
			{
				if (OnAdLoaded != null)
					OnAdLoaded(this, EventArgs.Empty);
			}
			else if (OnAdFailedToLoad != null)
			{
				OnAdFailedToLoad(this, new AdFailedToLoadEventArgs { Message = "No fill" });
			}
		}

		public bool IsLoaded()
		{
			return loaded;
		}

		// A loaded ad is shown once: it opens, gives what it gives and is closed by the player at once.
		protected void ShowOnce(Action whileOpen)
		{
			if (!loaded)
				return;
			loaded = false;
			if (OnAdOpening != null)
				OnAdOpening(this, EventArgs.Empty);
			whileOpen();
			if (OnAdClosed != null)
				OnAdClosed(this, EventArgs.Empty);
		}
	}

	public class BannerView : AdStandInBase
	{
		public BannerView(string adUnitId, AdSize adSize, AdPosition position)
		{
		}

		public void LoadAd(AdRequest request)
		{
			Load(request);
		}

		public void Show()
		{
		}

		public void Hide()
		{
		}
	}

	public class InterstitialAd : AdStandInBase
	{
		public InterstitialAd(string adUnitId)
		{
		}

		public void LoadAd(AdRequest request)
		{
			Load(request);
		}

		public void Show()
		{
			ShowOnce(() => { });
		}
	}

	public class RewardBasedVideoAd : AdStandInBase
	{
		internal static RewardBasedVideoAd instance;

		public event EventHandler<Reward> OnAdRewarded;

		private RewardBasedVideoAd() { }

		public static RewardBasedVideoAd Instance
		{
			get
			{
				if (instance == null)
					instance = new RewardBasedVideoAd();
				return instance;
			}
		}

		public void LoadAd(AdRequest request, string adUnitId)
		{
			Load(request);
		}

		// The video is watched to the end: one reward while it is open.
		public void Show()
		{
			ShowOnce(() => {
				if (OnAdRewarded != null)
					OnAdRewarded(this, new Reward { Type = "level unlock", Amount = 1 });
			});
		}
	}
}
