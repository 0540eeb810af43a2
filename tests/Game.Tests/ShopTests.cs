// The shop, reached by Play on the start page: difficulty, maps, weapons, saved progress, Play.
// Coins and gems come from playing levels; here a returning player's saved progress holds them.
using System;
using System.IO;
using System.Text.RegularExpressions;
using pumpkin.display;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	public class ShopTests
	{
		// a returning player (not the first time, the area-51 popup seen) with this saved progress, in the shop
		static Run InShop(params string[] prefs)
		{
			// The two fixed entries go first and the caller's entries are copied in from index 2,
			// so a call with no arguments gives just the returning player with the popup already
			// seen.
			string[] all = new string[prefs.Length + 2];
			all[0] = "ft 1";
			all[1] = "ftpa51 1";
			prefs.CopyTo(all, 2);
			Run run = Run.Returning(all);
			// The last wait gives the shop time to open, and the assert below fails the test right
			// here if the shop is not on screen.
			run.Do("wait 1", "click btPlaySP", "wait 1");
			Assert.Contains("mcPopupOffgame [shop]", run.Screen);
			return run;
		}

		// the screen lines of one weapon's slot in the upgrade popup
		static string Slot(Run run, string weapon)
		{
			// Splitting the screen text on "mcWeaponSlot" gives one piece per slot, and Array.Find
			// returns the first piece naming the weapon, or null when no slot has it.
			return Array.Find(run.Screen.Split("mcWeaponSlot"), s => s.Contains("mcWeapon [" + weapon + "]"));
		}

		static string Saved(Run run)
		{
			// The run's folder holds its saved progress in this file, one key and value per line
			// separated by a tab, as the FrostCannonlvl check below shows.
			return File.ReadAllText(Path.Combine(run.Folder, "PlayerPrefs.txt"));
		}

		[Fact]
		public void PlayShowsANewPlayerTheNewAreaPopupOnceThenTheShop()
		{
			// A run with no saved progress counts as a first-time player, so the new-area popup
			// takes the place of the shop.
			using (Run run = new Run())
			{
				run.Do("wait 1", "click btPlaySP");
				Assert.Contains("tfChristmasInfo \"Nuova area: Area 51! Vuoi giocarla subito gratis?\"", run.Screen);
				Assert.DoesNotContain("mcSHOP", run.Screen);
				// The restarted run no longer shows the popup, so having seen it once is saved and
				// carries over the restart.
				using (Run again = run.Restart())
				{
					again.Do("wait 1", "click btPlaySP");
					Assert.DoesNotContain("tfChristmasInfo", again.Screen);
					Assert.Contains("mcPopupOffgame [shop]", again.Screen);
					// the shop's menu button goes back to the start page
					again.Do("click btMenu");
					Assert.DoesNotContain("mcSHOP", again.Screen);
					Assert.Contains("btPlaySP [up]", again.Screen);
				}
			}
		}

		[Fact]
		public void NotNowSendsABrandNewPlayerToTheFirstLevel()
		{
			using (Run run = new Run())
			{
				run.Do("wait 1", "click btPlaySP", "click btNotNow");
				Assert.DoesNotContain("tfChristmasInfo", run.Screen);
				// The loading label comes before the level; the wait gives the load time to
				// finish.
				Assert.Contains("tfLabel \"Caricamento\"", run.Screen);
				run.Do("wait 1");
				Assert.Equal("level_1", Application.loadedLevelName);
			}
		}

		[Fact]
		public void ALockedDifficultyStaysLockedAnOpenOneIsChosenAndKept()
		{
			using (Run run = InShop("dif1 1"))
			{
				AS2_GameManager game = run.Find<AS2_GameManager>("GameManagers");
				// With only "dif1 1" saved, btDiff3 stays [gh], and the difficulty stays at its
				// default of Easy.
				run.Do("click btDiff3");
				Assert.Contains("btDiff3 [gh]", run.Screen);
				Assert.Equal(AS2_GameManager.GameDifficults.Easy, game.CurrentDifficult);

				// Choosing btDiff2 presses it down and releases btDiff1, so only one difficulty is
				// down at a time.
				run.Do("click btDiff2");
				Assert.Contains("btDiff2 [dn]", run.Screen);
				Assert.Contains("btDiff1 [up]", run.Screen);
				Assert.Equal(AS2_GameManager.GameDifficults.Medium, game.CurrentDifficult);

				// The chosen difficulty is checked again after a restart, so it must be saved and
				// not only held in the game manager.
				run.Do("click btMenu");
				using (Run again = run.Restart())
				{
					again.Do("wait 1", "click btPlaySP", "wait 1");
					Assert.Contains("btDiff2 [dn]", again.Screen);
					Assert.Equal(AS2_GameManager.GameDifficults.Medium, again.Find<AS2_GameManager>("GameManagers").CurrentDifficult);
				}
			}
		}

		[Fact]
		public void TheMapArrowsScrollTheMapsToTheirEnd()
		{
			using (Run run = InShop())
			{
				MovieClip maps = run.Stage.getChildByName<MovieClip>("mcSHOP").getChildByName<MovieClip>("mcPopupOffgame").getChildByName<MovieClip>("mcMapScroll");
				// The scroller starts at -135, the first position, where there is no Prev button.
				Assert.Equal(-135f, maps.x);
				Assert.DoesNotContain("btMapPrev", run.Screen);

				// the tween is on its way after a frame and at its end after its time (0.1 s)
				run.Do("click btMapNext");
				// Each Next moves the scroller by -135. One frame after the click it lies strictly
				// between -135 and -270, so it is still moving.
				Assert.InRange(maps.x, -269.9f, -135.1f);
				run.Do("wait 0.1");
				Assert.Equal(-270f, maps.x, 3);
				Assert.Contains("btMapPrev [up]", run.Screen);

				// Two more steps from -270 give -270 - 135 - 135 = -540, the last position.
				run.Do("click btMapNext", "click btMapNext", "wait 0.1");
				Assert.Equal(-540f, maps.x, 3);
				// At -540 the Next button is hidden, so the click is only logged and the position
				// does not change.
				run.Do("click btMapNext");
				Assert.Contains("click: no visible clip named btMapNext", run.Log);
				Assert.Equal(-540f, maps.x, 3);
			}
		}

		[Fact]
		public void AMapIsBoughtWithEnoughCoinsRefusedWithoutAndKept()
		{
			// the first four maps open by playing, not with coins: locked, they have no Buy button
			using (Run run = InShop("ts 250000"))
			{
				// Splitting on "mcMapObj" puts the text before the first map at index 0, so piece
				// i holds the lines of map i.
				string[] maps = run.Screen.Split("mcMapObj");
				for (int i = 2; i <= 4; i++)
				{
					Assert.Contains("btMap" + i + " [gh]", maps[i]);
					Assert.DoesNotContain("btBuyMap", maps[i]);
				}
				Assert.Contains("btMap5 [gh]", run.Screen);
				// Map 5 costs 200000, and 250000 - 200000 = 50000 is left, as checked just below.
				Assert.Matches("btBuyMap \\[up\\]\\s+tfPrice \"200000\"", maps[5]);
				run.Do("click btBuyMap");
				Assert.Contains("btMap5 [dn]", run.Screen);
				Assert.Contains("tfYouhave \"50000\"", run.Screen);

				// the last map costs 300000: its button does nothing
				Assert.Matches("btMap6 \\[gh\\][\\s\\S]*btBuyMap \\[gh\\]\\s+tfPrice \"300000\"", run.Screen);
				// 50000 is less than 300000, so the coins and the locked map stay as they were.
				run.Do("click btBuyMap");
				Assert.Contains("btMap6 [gh]", run.Screen);
				Assert.Contains("tfYouhave \"50000\"", run.Screen);

				// After the restart map 5 is still open and the coins are still 50000, so both
				// were saved.
				using (Run again = run.Restart())
				{
					again.Do("wait 1", "click btPlaySP", "wait 1");
					Assert.DoesNotContain("btMap5 [gh]", again.Screen);
					Assert.Contains("tfYouhave \"50000\"", again.Screen);
				}
			}
		}

		[Fact]
		public void AWeaponIsUpgradedWithCoinsToItsMaximumRefusedWithoutAndKept()
		{
			using (Run run = InShop("ts 30000"))
			{
				Assert.DoesNotContain("upgradeSolo", run.Screen);
				run.Do("click btUpgrade");
				Assert.Contains("mcPopupOffgame [upgradeSolo]", run.Screen);

				// the first weapon of the scroller: 5000, then 16000, then at its maximum
				run.Do("click btPrice");
				Assert.Contains("tfPrice \"16000\"", Slot(run, "Bazooka"));
				Assert.Contains("tfYouhave \"25000\"", run.Screen);
				run.Do("click btPrice");
				Assert.DoesNotContain("btPrice", Slot(run, "Bazooka"));
				Assert.Contains("tfYouhave \"9000\"", run.Screen);

				// The next button is the Shotgun's, whose first step is also 5000: 9000 - 5000 =
				// 4000.
				run.Do("click btPrice");
				Assert.Contains("tfYouhave \"4000\"", run.Screen);
				// 4000 is less than the Shotgun's next price of 16000, so its button is [gh] and
				// the coins stay at 4000.
				run.Do("click btPrice");
				Assert.Contains("btPrice [gh]", Slot(run, "Shotgun"));
				Assert.Contains("tfPrice \"16000\"", Slot(run, "Shotgun"));
				Assert.Contains("tfYouhave \"4000\"", run.Screen);

				// Leaving the upgrade popup shows the coin count in the shop, already at 4000.
				run.Do("click btBack");
				Assert.DoesNotContain("upgradeSolo", run.Screen);
				Assert.Matches("mcYouHave \\[frame 1\\]\\s+tfYouhave \"4000\"", run.Screen);

				using (Run again = run.Restart())
				{
					again.Do("wait 1", "click btPlaySP", "wait 1", "click btUpgrade");
					Assert.DoesNotContain("btPrice", Slot(again, "Bazooka"));
					Assert.Contains("tfPrice \"16000\"", Slot(again, "Shotgun"));
					Assert.Contains("tfYouhave \"4000\"", again.Screen);
				}
			}
		}

		[Fact]
		public void AGemWeaponIsUpgradedWithGemsNotCoins()
		{
			// every coin weapon of the scroller at its maximum: the frost cannon's button is the first
			using (Run run = InShop("ts 100000", "tg 25", "Bazookalvl 3", "Shotgunlvl 3", "Uzilvl 3", "Grenadeslvl 3",
				"Mineslvl 3", "Molotovlvl 3", "Flamethrowerlvl 3"))
			{
				run.Do("click btUpgrade");
				Assert.Contains("tfPrice \"20\"", Slot(run, "FrostCannon"));
				// The 20-gem step takes the gems from 25 to 5 and leaves the 100000 coins
				// untouched.
				run.Do("click btPrice");
				Assert.Matches("mcYouHaveDiamonds \\[frame 1\\]\\s+tfYouhave \"5\"", run.Screen);
				Assert.Contains("tfYouhave \"100000\"", run.Screen);
				Assert.Contains("tfPrice \"68\"", Slot(run, "FrostCannon"));

				// 5 gems are fewer than the 68 the next step costs, so the button is [gh] and the
				// gems stay at 5.
				run.Do("click btPrice");
				Assert.Contains("btPrice [gh]", Slot(run, "FrostCannon"));
				Assert.Matches("mcYouHaveDiamonds \\[frame 1\\]\\s+tfYouhave \"5\"", run.Screen);
				// The file already holds FrostCannonlvl at 2 without a restart, so the upgrade is
				// written to the save as soon as it is bought.
				Assert.Contains("FrostCannonlvl\t2", Saved(run));
			}
		}

		[Fact]
		public void PlayInTheShopLoadsTheChosenMapAtTheChosenDifficulty()
		{
			using (Run run = InShop("dif1 1", "map1 1"))
			{
				// The difficulty and the map are chosen before Play, and both show up in the level
				// that loads.
				run.Do("click btDiff2", "click btMap2", "click btPlayShop");
				Assert.DoesNotContain("mcSHOP", run.Screen);
				Assert.Contains("tfLabel \"Caricamento\"", run.Screen);
				run.Do("wait 1");
				Assert.Equal("level_2", Application.loadedLevelName);
				Assert.Equal(AS2_GameManager.GameDifficults.Medium, run.Find<AS2_GameManager>("GameManagers").CurrentDifficult);
			}
		}
	}
}
