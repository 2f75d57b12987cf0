// Rules of level records (best times, fail counts), the level key and LoadNextLevel.
using UnityEngine;
using Xunit;

public class RuleLevelTests
{
	/// <summary>
	/// Checks the return value and the saved result of each best-time write, including the
	/// rejection of zero and the separate hardcore records.
	/// </summary>
	[Fact]
	public void BestTimeIsKeptOnlyWhenBetterAndZeroIsRejected()
	{
		using (var g = new Game ()) {
			GameController gc = g.Controller;
			// -1 means no record yet.
			Assert.Equal (-1, gc.getBestLevelTime (2, 7));
			// A first record is stored but returns false; only a time better than an existing
			// record returns true.
			Assert.False (gc.setBestLevelTime (2, 7, 20f));
			Assert.Equal (20f, gc.getBestLevelTime (2, 7));
			// Global.Load(true) reads back the saved copy, so the value was persisted and not just
			// set in memory.
			Assert.Equal (20f, Global.Load (true).bestTimesLevels ["02-07"]);
			// 25 is slower than 20, so it is refused and 20 stays.
			Assert.False (gc.setBestLevelTime (2, 7, 25f));
			Assert.Equal (20f, gc.getBestLevelTime (2, 7));
			Assert.True (gc.setBestLevelTime (2, 7, 15f));
			Assert.Equal (15f, Global.Load (true).bestTimesLevels ["02-07"]);

			// A time of zero is refused and creates no key.
			Assert.False (gc.setBestLevelTime (1, 3, 0f));
			Assert.False (g.Global.bestTimesLevels.ContainsKey ("01-03"));

			g.Global.hardcore = true;
			// In hardcore mode lookups use the hardcore records, so the normal 15 is not seen.
			Assert.Equal (-1, gc.getBestLevelTime (2, 7));
			gc.setBestLevelTime (2, 7, 30f);
			Assert.Equal (30f, g.Global.bestTimesLevelsHardcore ["02-07"]);
			Assert.Equal (15f, g.Global.bestTimesLevels ["02-07"]);
		}
	}

	/// <summary>
	/// The first fail sets a count of 1, the next adds one, and hardcore keeps its own count.
	/// </summary>
	[Fact]
	public void FailCountStartsAtOneAndCountsPerMode()
	{
		using (var g = new Game ()) {
			GameController gc = g.Controller;
			gc.addFailCountLevel (1, 16);
			Assert.Equal (1, g.Global.failedCountLevels ["01-16"]);
			gc.addFailCountLevel (1, 16);
			Assert.Equal (2, Global.Load (true).failedCountLevels ["01-16"]);

			g.Global.hardcore = true;
			gc.addFailCountLevel (1, 16);
			// The hardcore entry starts at 1 while the normal count stays 2.
			Assert.Equal (1, g.Global.failedCountLevelsHardcore ["01-16"]);
			Assert.Equal (2, g.Global.failedCountLevels ["01-16"]);
		}
	}

	[Fact]
	public void LevelKeyIsZeroPaddedAndParsesBack()
	{
		using (var g = new Game ()) {
			GameController gc = g.Controller;
			// The key is pack and id, each padded to two digits and joined by a dash: (2, 7) gives
			// 02-07.
			Assert.Equal ("02-07", gc.getResourceLabyrinthLevelName (2, 7));
			Assert.Equal ("01-16", gc.getResourceLabyrinthLevelName (1, 16));
			Assert.Equal (2, gc.getResourceLevelPackId ("02-07"));
			Assert.Equal (7, gc.getResourceLevelId ("02-07"));
			Assert.Equal (16, gc.getResourceLevelId (gc.getResourceLabyrinthLevelName (1, 16)));
		}
	}

	/// <summary>
	/// Walks LoadNextLevel through list order, the end of a pack, a locked level with and without a
	/// credit, a bought campaign, and the end of the game.
	/// </summary>
	[Fact]
	public void NextLevelFollowsListOrderAndSpendsACreditOnALockedLevel()
	{
		using (var g = new Game ()) {
			GameController gc = g.Controller;
			// Pack 1 lists id 16 second.
			Assert.True (gc.LoadNextLevel (1, 1));
			Assert.Equal (16, gc.currentLevelId);

			// The end of pack 1 goes to pack 2 level 1, locked: no credit opens the unlock panel.
			g.Global.canUnL = 0;
			// Without a credit the call returns false, the current level stays, and the unlock
			// panel opens.
			Assert.False (gc.LoadNextLevel (1, 15));
			Assert.Equal (16, gc.currentLevelId);
			Assert.NotNull (Object.FindObjectOfType<UnlockLevelPanelInGameScript> ());

			g.Global.canUnL = 1;
			Assert.True (gc.LoadNextLevel (1, 15));
			Assert.Equal (2, gc.currentLevelPackId);
			Assert.Equal (1, gc.currentLevelId);
			// The credit is spent, 02-01 is saved as unlocked, and the pack 2 background becomes
			// Mars.
			Assert.Equal (0, g.Global.canUnL);
			Assert.Contains ("02-01", Global.Load (true).unLId);
			Assert.Equal (GameController.Background.Mars, gc.activeBackground);

			// A bought campaign needs no credit.
			g.Global.LUnB = true;
			Assert.True (gc.LoadNextLevel (2, 1));
			Assert.Equal (2, gc.currentLevelId);
			Assert.Equal (0, g.Global.canUnL);
			// With LUnB set, no credit is spent and nothing is added to unLId.
			Assert.DoesNotContain ("02-02", g.Global.unLId);

			// After the last level of the last pack nothing loads.
			Assert.False (gc.LoadNextLevel (2, 15));
			Assert.Equal (2, gc.currentLevelId);
		}
	}
}
