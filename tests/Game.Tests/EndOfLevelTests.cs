// The end of a level (the final slow motion, the end flyers), the reward pages, what they
// save, and the saved progress after a restart.
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using Xunit;

namespace Game.Tests
{
	public class EndOfLevelTests
	{
		/// <summary>
		/// Reads one saved pref from PlayerPrefs.txt in the run's folder as an int. The multiline
		/// pattern finds the line that starts with the key, then a tab, then an integer that may be
		/// negative. For example, the line "ts\t1250" gives 1250 for key "ts". If the key is
		/// missing, the group is empty, int.Parse throws, and the test fails.
		/// </summary>
		static int Saved(Run run, string key)
		{
			return int.Parse(Regex.Match(File.ReadAllText(Path.Combine(run.Folder, "PlayerPrefs.txt")), "(?m)^" + key + "\t(-?\\d+)").Groups[1].Value);
		}

		// a returning player (not the first time, the area-51 popup seen) with these saved prefs, playing the first map at Easy
		static Run Playing(params string[] prefs)
		{
			// A fixed seed makes the waves' random draws repeat, so scores and timings can be
			// reproduced from run to run.
			UnityEngine.Random.seed = 1;
			// The first-time and area-51 prefs come first so their popups are skipped; the
			// caller's prefs follow them.
			Run run = Run.Returning(new[] { "ft 1", "ftpa51 1" }.Concat(prefs).ToArray());
			// Start page, then the shop, then Play. The three seconds cover the loading page, so
			// the game is running by the time it is checked.
			run.Do("wait 1", "click btPlaySP", "wait 1", "click btPlayShop", "wait 3");
			Assert.Equal(AS2_GameManager.GameStates.Running, run.Find<AS2_GameManager>("GameManagers").GameState);
			return run;
		}

		// the in-game page is up until the end flyer (text) shows, for at most 10 s
		static void WaitForFlyer(Run run, string text)
		{
			AS2_Interface ui = run.Find<AS2_Interface>("Interface");
			// Polls in 0.1 s steps, at most 100 times. A flyer that never comes then fails the
			// assertion below instead of looping forever.
			for (int i = 0; i < 100 && !run.Screen.Contains("tfFlyier \"" + text + "\""); i++) run.Do("wait 0.1");
			// Carriage returns are removed so the two-line pattern matches whatever line endings
			// the screen uses. Both the win text and the death text use the GoodEnd frame.
			Assert.Contains("mcFlyier [GoodEnd]\n  tfFlyier \"" + text + "\"", run.Screen.Replace("\r", ""));
			// The page is still the in-game one while the flyer shows; the reward page only comes
			// after it.
			Assert.Equal(AS2_Interface.IngamePage, ui.State);
		}

		[Fact]
		public void WinningShowsTheRewardPageSavesItsGainsAndTheProgressSurvivesARestart()
		{
			using (Run run = Playing("ts 1000", "tg 3"))
			{
				AS2_GameManager game = run.Find<AS2_GameManager>("GameManagers");
				AS2_CameraManager camera = run.Find<AS2_CameraManager>("MainCamera");
				// A cap of 200 s of game time bounds the fight loop in case the level never ends.
				float end = TimeManager.Instance.MasterSource.TotalTime + 200;
				while (game.GameOverType == AS2_GameManager.GameOverTypes.None && TimeManager.Instance.MasterSource.TotalTime < end)
				{
					// When no shot is made, 0.1 s passes instead, so the loop keeps moving game
					// time forward.
					if (!run.ShootNearestZombie()) run.Do("wait 0.1");
				}

				// the last zombie is dead: the camera's final scene (state 1) in slow motion, then the win flyer
				Assert.Equal(AS2_GameManager.GameOverTypes.Finished, game.GameOverType);
				Assert.Equal(AS2_GameManager.GameStates.endLevelPlayerWins, game.GameState);
				Assert.Equal(1, camera.State);
				run.Do("wait 0.3");
				// Slow motion: 0.3 s into the final scene, the master clock runs at half speed or
				// slower.
				Assert.InRange(TimeManager.Instance.MasterSource.TimeMultiplier, 0f, 0.5f);
				WaitForFlyer(run, "Livello completato!");
				// Once the flyer is up, the camera is back in state 0 and the clock is back at
				// full speed.
				Assert.Equal(0, camera.State);
				Assert.Equal(1f, TimeManager.Instance.MasterSource.TimeMultiplier);
				int score = game.Score, gems = game.GemsTaken;
				Assert.True(score > 0);

				// the reward page: score, energy x 50, accuracy x 10, Easy's bonus; coins and gems added; a new record
				run.Do("wait 3");
				Assert.Equal(AS2_Interface.RewardPage, run.Find<AS2_Interface>("Interface").State);
				string reward = run.Screen;
				// Counts the half-hearts still in their start frame between the energy section and
				// the difficulty-bonus section of the reward page. Each one is worth 50 points.
				int halves = Regex.Matches(Regex.Match(reward, @"mcEnergyRew[\s\S]*mcDifficultyBonusRew").Value, @"mcHalfLife\d \[start\]").Count;
				Assert.InRange(halves, 1, 6);
				// Worked example: score 900, 4 halves and 60% accuracy give 900 + 200 + 600 + 1000
				// = 2700. The 1000 is Easy's difficulty bonus.
				int total = score + halves * 50 + game.Accuracy * 10 + 1000;
				Assert.Contains("tfCurrentScore \"" + score + "\"", reward);
				Assert.Contains("tfEnergySavedScore \"" + halves * 50 + "\"", reward);
				Assert.Contains("tfAccuracyValue \"" + game.Accuracy + "%\"", reward);
				Assert.Contains("tfAccuracyScore \"" + game.Accuracy * 10 + "\"", reward);
				Assert.Contains("tfDifficultyBonusValue \"1000\"", reward);
				Assert.Contains("tfTotalScore \"" + total + "\"", reward);
				// The coins shown and saved are the 1000 from the prefs plus the total, for
				// example 3700 for a total of 2700. The gems are the 3 saved plus those taken in
				// the level.
				Assert.Matches("mcYouHave \\[frame 1\\]\\s+tfYouhave \"" + (1000 + total) + "\"", reward);
				Assert.Matches("mcYouHaveDiamonds \\[frame 1\\]\\s+tfYouhave \"" + (3 + gems) + "\"", reward);
				Assert.Contains("mcCupIco", reward);
				Assert.Equal(1000 + total, Saved(run, "ts"));
				Assert.Equal(3 + gems, Saved(run, "tg"));
				// record0 holds map 1's best score; with no earlier record it is the total itself.
				// After a win, dif1 and map1 read 1, while the death test shows dif1 staying 0.
				Assert.Equal(total, Saved(run, "record0"));
				Assert.Equal(1, Saved(run, "dif1"));
				Assert.Equal(1, Saved(run, "map1"));

				// the highscore is submitted; its answer brings Continue back
				Assert.Contains("Highscore " + total + " submitted to board 1 (Easy)", run.Log);
				Assert.Contains("btContinue [up]", reward);

				// a weapon upgraded on the reward page, then Continue: the shop shows the unlocks and the record
				run.Do("click btPrice", "click btContinue", "wait 1");
				string shop = run.Screen;
				Assert.Contains("mcPopupOffgame [shop]", shop);
				Assert.Contains("btDiff2 [up]", shop);
				Assert.Contains("btMap2 [dn]", shop);
				Assert.Contains("mcWinDiff1", shop);
				Assert.Matches("mcDiffScore1 \\[frame 1\\]\\s+tfText \"" + total + "\"", shop);
				Assert.Matches("mcYouHave \\[frame 1\\]\\s+tfYouhave \"" + (total - 4000) + "\"", shop);

				// The restarted host must show the same unlocks, record and coins as before the
				// restart.
				using (Run again = run.Restart())
				{
					again.Do("wait 1", "click btPlaySP", "wait 1");
					shop = again.Screen;
					Assert.Contains("btDiff2 [up]", shop);
					Assert.DoesNotContain("btMap2 [gh]", shop);
					Assert.Matches("mcDiffScore1 \\[frame 1\\]\\s+tfText \"" + total + "\"", shop);
					Assert.Matches("mcYouHave \\[frame 1\\]\\s+tfYouhave \"" + (total - 4000) + "\"", shop);
					again.Do("click btUpgrade");
					// After the bought upgrade, the Bazooka's price reads 16000.
					Assert.Matches("mcWeapon \\[Bazooka\\]\\s+btPrice \\[\\w+\\]\\s+tfPrice \"16000\"", again.Screen);
				}
			}
		}

		[Fact]
		public void DyingShowsTheNegativeRewardPageAddsTheCoinsAndSpaceGoesToTheShop()
		{
			// a record this level can't beat stays
			using (Run run = Playing("ts 500", "tg 2", "record0 50000"))
			{
				AS2_GameManager game = run.Find<AS2_GameManager>("GameManagers");
				AS2_Interface ui = run.Find<AS2_Interface>("Interface");
				// The zombie counter read at the start of play is the wave size that the negative
				// reward page shows after the slash.
				string wave = Regex.Match(run.Screen, "tfZombieCounter \"(\\d+)\"").Groups[1].Value;
				// Ten seconds of fighting make sure the score is above zero before the player is
				// left idle.
				run.Fight(10);
				int score = game.Score;
				Assert.True(score > 0);

				// the player stands still until the zombies kill him
				for (int i = 0; i < 60 && game.GameOverType == AS2_GameManager.GameOverTypes.None; i++) run.Do("wait 1");
				Assert.Equal(AS2_GameManager.GameOverTypes.PlayerDead, game.GameOverType);
				WaitForFlyer(run, "Sei morto!");

				run.Do("wait 3");
				Assert.Equal(AS2_Interface.NegRewardPage, ui.State);
				string reward = run.Screen;
				Assert.Contains("tfLabel \"Livello fallito\"", reward);
				Assert.Contains("tfCurrentScore \"" + score + "\"", reward);
				// On this page the accuracy itself, with a percent sign, sits in the accuracy
				// score field.
				Assert.Contains("tfAccuracyScore \"" + game.Accuracy + "%\"", reward);
				// The field shows the score divided by 100 (integer division) over the wave size.
				// For example, a score of 750 with a wave of 78 reads "7/78".
				Assert.Contains("tfEnergySavedScore \"" + score / 100 + "/" + wave + "\"", reward);
				// A loss adds only the score to the coins, with no bonuses: 500 + 750 = 1250 for
				// that score. The gems stay 2, and the higher saved record of 50000 is kept.
				Assert.Matches("mcYouHave \\[frame 1\\]\\s+tfYouhave \"" + (500 + score) + "\"", reward);
				Assert.Equal(500 + score, Saved(run, "ts"));
				Assert.Equal(2, Saved(run, "tg"));
				Assert.Equal(50000, Saved(run, "record0"));
				Assert.Equal(0, Saved(run, "dif1"));
				Assert.Contains("Highscore " + score + " submitted to board 1 (Easy)", run.Log);
				Assert.Contains("btContinuePopup [up]", reward);

				// Space leads from the negative reward page to the shop, just as btContinuePopup
				// would.
				run.Do("key Space", "wait 1");
				Assert.Equal(AS2_Interface.ShopPage, ui.State);
				Assert.Matches("mcYouHave \\[frame 1\\]\\s+tfYouhave \"" + (500 + score) + "\"", run.Screen);
				Assert.Matches("mcDiffScore1 \\[frame 1\\]\\s+tfText \"50000\"", run.Screen);

				// the next level starts afresh
				run.Do("click btPlayShop", "wait 3");
				Assert.Equal(AS2_GameManager.GameStates.Running, game.GameState);
				Assert.Equal(AS2_GameManager.GameOverTypes.None, game.GameOverType);
				Assert.Matches("character Player Player at .* health 120", run.Screen);
			}
		}

		[Fact]
		public void QuittingDuringTheEndFlyerGoesToTheStartPageWithNoReward()
		{
			using (Run run = Playing())
			{
				AS2_GameManager game = run.Find<AS2_GameManager>("GameManagers");
				for (int i = 0; i < 60 && game.GameOverType == AS2_GameManager.GameOverTypes.None; i++) run.Do("wait 1");
				WaitForFlyer(run, "Sei morto!");
				// Pause, then the popup's menu button, then confirm: the level is left while the
				// flyer is up. ts and dif1 still read 0, so no reward was saved.
				run.Do("key P", "click btMenuPopup", "click btYes", "wait 4");
				Assert.Equal(AS2_Interface.StartPage, run.Find<AS2_Interface>("Interface").State);
				Assert.DoesNotContain("mcREWARD", run.Screen);
				Assert.Equal(0, Saved(run, "ts"));
				Assert.Equal(0, Saved(run, "dif1"));
			}
		}
	}
}
