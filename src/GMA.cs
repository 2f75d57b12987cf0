/*
 * Wraps Google Mobile Ads for three formats: a bottom banner, an interstitial and a rewarded
 * video. For the rewarded video, init attaches handlers to the shared singleton and starts a load
 * unless GameController.instance.global.LUnB is set. The handlers keep two flags that
 * ShowRewardBasedVideo reads to choose between showing, reporting a failure and retrying, or
 * reporting that the video is still loading. A reward adds its rounded amount to global.canUnL,
 * saves global and raises OnRewardLevelPointReceived. init must run before ShowRewardBasedVideo,
 * and LoadBanner or LoadInterstitial must run before their ads can appear.
 */
using GoogleMobileAds.Api;
using UnityEngine;

public class GMA : MonoBehaviour
{
	private InterstitialAd interstitial;

	private BannerView bannerView;

	private RewardBasedVideoAd rewardBasedVideo;

	/// <summary>
	/// Set when a load fails; cleared when a load succeeds and when ShowRewardBasedVideo uses it to
	/// retry.
	/// </summary>
	private bool failedToLoadRewardInterstitial;

	/// <summary>
	/// Tells ShowRewardBasedVideo whether a missing video is still loading (false) or needs a new
	/// load request (true).
	/// </summary>
	private bool showedLoadedReward;

	private string adUnitBannerId = "android_banner_id";

	private string adUnitInterstitialId = "android_interstitial_id";

	private string adUnitRewardedInterstitialId = "YOUR_REWARDED_AD_UNIT_ID";

	public event System.Action OnRewardLevelPointReceived;
	public event System.Action OnShowVideoAdFailed;

	public void init()
	{
		InitRewardInterstitial();
	}

	private void InitRewardInterstitial()
	{
		// rewardBasedVideo is assigned only here, so calling ShowRewardBasedVideo before init
		// dereferences null.
		rewardBasedVideo = RewardBasedVideoAd.Instance;
		rewardBasedVideo.OnAdLoaded += HandleRewardBasedVideoLoaded;
		rewardBasedVideo.OnAdFailedToLoad += HandleRewardBasedVideoFailedToLoad;
		rewardBasedVideo.OnAdOpening += HandleRewardBasedVideoOpened;
		rewardBasedVideo.OnAdRewarded += HandleRewardBasedVideoRewarded;
		rewardBasedVideo.OnAdClosed += HandleRewardBasedVideoClosed;
		if (!GameController.instance.global.LUnB)
		{
			LoadRewardBasedVideo();
		}
		else
		{
			// No load is started here, so marking the video as shown makes a later
			// ShowRewardBasedVideo request a load instead of reporting that it is still loading.
			this.showedLoadedReward = true;
		}

	}

	private void HandleRewardBasedVideoOpened(object sender, System.EventArgs args)
	{
		if (GameController.instance.isDebug)
		{
			Toast.ShowAppend("HandleRewardBasedVideoOpened", 10f);
		}
	}


	public void HandleRewardBasedVideoLoaded(object sender, System.EventArgs args)
	{
		failedToLoadRewardInterstitial = false;
		showedLoadedReward = false;
		if (GameController.instance.isDebug)
		{
			Toast.ShowAppend("HandleRewardBasedVideoLoaded args", 10f);
		}
	}

	public void HandleRewardBasedVideoFailedToLoad(object sender, AdFailedToLoadEventArgs args)
	{
		failedToLoadRewardInterstitial = true;
		if (GameController.instance.isDebug)
		{
			Toast.ShowAppend("Reward video Failed to load: " + args.Message, 10f);
		}
		GameController.instance.gaLogEvent("RewardVideo", "FailedLoading", args.Message, 1L);
	}

	public void HandleRewardBasedVideoRewarded(object sender, Reward args)
	{
		if (GameController.instance.isDebug)
		{
			Toast.ShowAppend("HandleRewardBasedVideoRewarded", 10f);
			Toast.ShowAppend("Reward type: " + args.Type + " amount: " + args.Amount, 10f);
		}
		// The amount is rounded before it is added: an amount of 1 adds 1, and 0.4 rounds to 0 and
		// adds nothing. The save happens before listeners run.
		GameController.instance.global.canUnL += Mathf.RoundToInt((float)args.Amount);
		Toast.ShowAppend(L.successfulUnlock, 3f);
		Global.Save(GameController.instance.global, true);
		// The event is raised only for a positive rounded amount while the counter is positive, so
		// a reward of 0.4 changes nothing and notifies no one.
		if (Mathf.RoundToInt((float)args.Amount) > 0 && GameController.instance.global.canUnL > 0 && OnRewardLevelPointReceived != null)
		{
			OnRewardLevelPointReceived();
		}
	}

	private void HandleRewardBasedVideoClosed(object sender, System.EventArgs args)
	{
		if (GameController.instance.isDebug)
		{
			Toast.ShowAppend("HandleRewardBasedVideoClosed", 10f);
		}
		// Starts the next load right away so a later ShowRewardBasedVideo is more likely to find a
		// video ready.
		LoadRewardBasedVideo();
	}

	private void LoadRewardBasedVideo()
	{
		AdRequest request = new AdRequest.Builder().Build();
		rewardBasedVideo.LoadAd(request, adUnitRewardedInterstitialId);
		// Until OnAdLoaded or OnAdFailedToLoad fires, a show attempt falls into the still-loading
		// branch.
		showedLoadedReward = false;
	}

	/// <summary>
	/// Returns true whenever a loaded video existed, even if Show threw. Otherwise it returns false
	/// after one of three fallbacks chosen by the two flags.
	/// </summary>
	public bool ShowRewardBasedVideo()
	{
		if (rewardBasedVideo.IsLoaded())
		{
			try
			{
				rewardBasedVideo.Show();
				GameController.instance.gaLogEvent("RewardVideo", "Show loaded", string.Empty, 1L);
				showedLoadedReward = true;
			}
			catch (System.Exception e)
			{
				Toast.ShowAppend("Exception while showing reward video, e = " + e.ToString(), 10f, true);
				LoadRewardBasedVideo();
				if (OnShowVideoAdFailed != null)
					OnShowVideoAdFailed();
			}
			return true;
		}
		if (failedToLoadRewardInterstitial)
		{
			// The flag is consumed so that only one failure message is shown per failed load; the
			// retry resets the cycle.
			failedToLoadRewardInterstitial = false;
			LoadRewardBasedVideo();
			Toast.ShowAppend(L.failedToLoad, 3f);
			if (OnShowVideoAdFailed != null)
				OnShowVideoAdFailed();
		}
		else if (!showedLoadedReward)
		{
			// A load is pending and has not failed, so it is left running rather than restarted.
			Toast.ShowAppend(L.stillLoading, 3f);
			GameController.instance.gaLogEvent("RewardVideo", "Cannot show - still loading", string.Empty, 1L);
		}
		else
		{
			// The last video was shown, or none was requested at init, and nothing is loaded, so a
			// new load is requested.
			LoadRewardBasedVideo();
			Toast.ShowAppend(L.failedToLoad, 3f);
		}
		return false;
	}

	public void LoadBanner()
	{
		// Each call replaces the field with a new banner. The banner starts hidden, and callers
		// reveal it with SetBannerVisibility(true).
		bannerView = new BannerView(adUnitBannerId, AdSize.SmartBanner, AdPosition.Bottom);
		bannerView.OnAdClosed += HandleBannerAdClosed;
		AdRequest request = new AdRequest.Builder().Build();
		bannerView.LoadAd(request);
		SetBannerVisibility(visibility: false);
	}

	private void HandleBannerAdClosed(object sender, System.EventArgs args)
	{
		SetBannerVisibility(visibility: false);
	}

	public void SetBannerVisibility(bool visibility)
	{
		// Does nothing before LoadBanner has created a banner.
		if (bannerView != null)
		{
			if (visibility)
			{
				bannerView.Show();
			}
			else
			{
				bannerView.Hide();
			}
		}
	}

	public void LoadInterstitial()
	{
		interstitial = new InterstitialAd(adUnitInterstitialId);
		interstitial.OnAdClosed += HandleInterstitialAdClosed;
		AdRequest request = new AdRequest.Builder().Build();
		interstitial.LoadAd(request);
	}

	private void HandleInterstitialAdClosed(object sender, System.EventArgs args)
	{
		// Reuses the same InterstitialAd to load the next ad, and hides the banner when the
		// interstitial closes.
		AdRequest request = new AdRequest.Builder().Build();
		interstitial.LoadAd(request);
		SetBannerVisibility(visibility: false);
	}

	public bool ShowInterstitial()
	{
		// Returns false before LoadInterstitial has run and while the ad is still loading.
		if (interstitial != null)
		{
			if (interstitial.IsLoaded())
			{
				interstitial.Show();
				return true;
			}
			return false;
		}
		return false;
	}
}
