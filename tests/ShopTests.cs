// Unlocking and buying: the next level by video, by the delayed button, by the campaign purchase, and the
// workshop's skins.
using UnityEngine;
using UnityEngine.Purchasing;
using Xunit;

public class ShopTests
{
	/// <summary>
	/// Wins chapter 1's sixth level (id 5, the last one always open) and taps for the next: the unlock panel.
	/// </summary>
	static Game AtUnlockPanel(bool noAds = false)
	{
		Game g = PlayerSteps.NewGame (noAds);
		// OpenLevel counts levels from 1 while ids count from 0, as the check of id 5 below shows.
		g.Controller.setBestLevelTime (1, 4, 30f);
		g.OpenLevel (1, 6);
		g.WaitForWin ();
		// The touch after the win must bring up the video offer of the unlock panel.
		string shown = g.Run ("touch 960 540", "frames 2");
		Assert.Contains ("ShowVideoButtonLabel: Watch video", shown);
		Assert.Equal (5, g.Controller.currentLevelId);
		return g;
	}

	/// <summary>
	/// The next level has id 6, is shown as level 7 and is saved as 01-06, using up the only unlock
	/// so canUnL returns to 0.
	/// </summary>
	static void AssertNextLevelLoaded(Game g, string shown)
	{
		Assert.Contains ("ToastText: Chapter \"1\" level 7 - \"Dormant danger\"", shown);
		Assert.Equal (6, g.Controller.currentLevelId);
		Assert.Null (PlayerSteps.Shown ("UnlockLevelPanelInGame"));
		Assert.Contains ("01-06", g.Global.unLId);
		Assert.Equal (0, g.Global.canUnL);
	}

	[Fact]
	public void UnlockPanel_WatchVideo_LoadsTheNextLevel()
	{
		using (Game g = AtUnlockPanel ()) {
			AssertNextLevelLoaded (g, g.Run ("click ShowVideoButton", "frames 3"));
		}
	}

	/// <summary>
	/// With ads turned off, the video fails and a delayed button counts down 20 s before it works.
	/// </summary>
	[Fact]
	public void UnlockPanel_WithNoAds_OffersADelayedButtonThatLoadsTheNextLevelAfter20s()
	{
		using (Game g = AtUnlockPanel (noAds: true)) {
			string shown = g.Run ("click ShowVideoButton");
			Assert.Contains ("The video failed to load. Please try again later", shown);
			Assert.Contains ("NextLevelButtonLabel: Video does not show?", shown);
			Assert.Contains ("NextLevelButtonLabel: Unlock Level (20) [disabled]", g.Run ("click NextLevelButton", "frames 1"));
			// 900 frames are 18 s, so a click then still does nothing and the id stays 5.
			g.Run ("frames 900", "click NextLevelButton");
			Assert.Equal (5, g.Controller.currentLevelId);
			// 110 more frames make 20.2 s; the count has ended and the label no longer shows a
			// number.
			Assert.Contains ("NextLevelButtonLabel: Unlock Level\n", g.Run ("frames 110"));
			AssertNextLevelLoaded (g, g.Run ("click NextLevelButton", "frames 3"));
		}
	}

	[Fact]
	public void UnlockCampaign_RefusedByTheStore_ChangesNothing_ApprovedUnlocksAndLoadsTheNextLevel()
	{
		using (Game g = AtUnlockPanel ()) {
			// A declined payment leaves LUnB false and keeps the unlock panel open.
			Assert.Contains ("PaymentDeclined", g.Run ("click UnlockCampaignButton", "frames 3"));
			Assert.False (g.Global.LUnB);
			Assert.NotNull (PlayerSteps.Shown ("UnlockLevelPanelInGame"));

			StoreStandIn.ApproveNextPurchase ();
			string shown = g.Run ("click UnlockCampaignButton", "frames 3");
			Assert.True (g.Global.LUnB);
			Assert.Contains ("ToastText: Chapter \"1\" level 7 - \"Dormant danger\"", shown);
			Assert.Null (PlayerSteps.Shown ("UnlockLevelPanelInGame"));
			// After a restart LUnB is still true, which shows the purchase was saved.
			g.Restart ();
			Assert.True (g.Global.LUnB);
		}
	}

	[Fact]
	public void Workshop_CosmicSkin_IsOnlyKeptOnceChapterOneIsDone()
	{
		using (Game g = PlayerSteps.NewGame ()) {
			string shown = g.Run ("frames 2", "click WorkshopButton", "frames 2");
			Assert.Contains ("UsualSkinText: USUAL", shown);
			Assert.Contains ("CosmicSkinText: COSMIC", shown);
			Assert.Contains ("TelekineticSkinText: TELEKINETIC", shown);
			// Choosing the locked cosmic skin shows its requirement and previews it on the rocket,
			// but the saved skin stays Usual.
			Assert.Contains ("CosmicSkinRequirementsText: Complete chapter 1 in normal mode", g.Run ("click CosmicSkinButton"));
			Assert.Equal (RocketSkin.CosmicSkin, g.Controller.rocket.rocketType);
			Assert.Equal (RocketSkin.UsualSkin, g.Global.rocketSkin);

			// A best time on id 15 counts here as finishing chapter 1, which makes the cosmic skin
			// choice stick.
			g.Controller.setBestLevelTime (1, 15, 30f);
			g.Run ("click UsualSkinButton", "click CosmicSkinButton");
			Assert.Null (PlayerSteps.Shown ("CosmicSkinRequirementsText"));
			Assert.Equal (RocketSkin.CosmicSkin, g.Global.rocketSkin);
			g.Restart ();
			// After the restart the rocket starts whole and the menu scene records no failure
			// under 00-00.
			Assert.DoesNotContain ("MessageText: Touch the screen to restart", g.Run ("frames 2"));
			Assert.Equal (RocketSkin.CosmicSkin, g.Controller.rocket.rocketType);
			Assert.False (g.Controller.rocket.isRocketExploded);
			Assert.False (g.Global.failedCountLevels.ContainsKey ("00-00"));
		}
	}

	[Fact]
	public void Workshop_TelekineticSkin_NeedsAPurchase_RefusedThenApproved()
	{
		using (Game g = PlayerSteps.NewGame ()) {
			g.Run ("frames 2", "click WorkshopButton", "frames 2");
			// Without TSB, choosing the telekinetic skin only offers the Buy button and leaves the
			// saved skin as it is.
			Assert.Contains ("BuyTelekineticButtonLabel: Buy", g.Run ("click TelekineticSkinButton"));
			Assert.Equal (RocketSkin.UsualSkin, g.Global.rocketSkin);
			Assert.Contains ("PaymentDeclined", g.Run ("click BuyTelekineticButton"));
			Assert.False (g.Global.TSB);
			Assert.NotNull (PlayerSteps.Shown ("BuyTelekineticButton"));

			// Only the purchase approved next succeeds; it sets TSB and removes the Buy button.
			StoreStandIn.ApproveNextPurchase ();
			g.Run ("click BuyTelekineticButton");
			Assert.True (g.Global.TSB);
			Assert.Null (PlayerSteps.Shown ("BuyTelekineticButton"));
			g.Run ("click TelekineticSkinButton");
			Assert.Equal (RocketSkin.TelekineticSkin, g.Global.rocketSkin);
			g.Restart ();
			g.Run ("frames 2");
			Assert.Equal (RocketSkin.TelekineticSkin, g.Controller.rocket.rocketType);
		}
	}
}
