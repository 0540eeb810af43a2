// The pause popup (P, its play, help and quit buttons) and a new player's first play (the
// controls popup, the tutorial pages).
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using DALTETEC.Core.Timeflow;
using Xunit;

namespace Game.Tests
{
	/// <summary>
	/// Each test builds its own Run on a fresh temporary folder; disposing it puts back the console
	/// writer and UI culture it replaced.
	/// </summary>
	public class PauseTests
	{
		/// <summary>
		/// Read fresh from the TimeManager singleton on each use, so TotalTime and IsPaused reflect
		/// the moment of the assertion rather than a copy.
		/// </summary>
		static TimeSource Clock
		{
			get { return TimeManager.Instance.MasterSource; }
		}

		// a returning player in the first level, the zombies on their way
		static Run Playing()
		{
			// The seed is set before the Run is built so the zombies' random draws repeat from
			// test to test, making the "zombies present" assertion below stable.
			UnityEngine.Random.seed = 1;
			Run run = Run.Returning("ft 1", "ftpa51 1");
			// Start page to play: btPlaySP, then btPlayShop; the closing 3 s lets zombies appear
			// on screen before any test pauses.
			run.Do("wait 1", "click btPlaySP", "wait 1", "click btPlayShop", "wait 3");
			return run;
		}

		static string Zombies(Run run)
		{
			// ".*" stops at the line end, so each match is one enemy's whole screen line, position
			// and health included; two equal results mean no zombie moved or changed.
			return string.Join("\n", Regex.Matches(run.Screen, "character Enemy.*").Select(m => m.Value));
		}

		[Fact]
		public void PStopsTheClockAndTheZombiesUnderThePausePopupAndPResumes()
		{
			using (Run run = Playing())
			{
				run.Do("key P");
				Assert.Contains("mcPopupIngame [paused]", run.Screen);
				Assert.Contains("tfLabel \"Pausa\"", run.Screen);
				// Captured after pausing: if the 2 s wait below moved TotalTime, the popup would
				// be showing over a running clock.
				float time = Clock.TotalTime;
				string zombies = Zombies(run);
				Assert.NotEmpty(zombies);
				run.Do("wait 2");
				Assert.Equal(time, Clock.TotalTime);
				Assert.Equal(zombies, Zombies(run));

				run.Do("key P");
				Assert.DoesNotContain("mcPopupIngame", run.Screen);
				run.Do("wait 1");
				// One second of waiting after resuming should add about one second of game time;
				// the 0.9 to 1.2 band leaves room for frame steps.
				Assert.InRange(Clock.TotalTime, time + 0.9f, time + 1.2f);
				Assert.NotEqual(zombies, Zombies(run));
			}
		}

		[Fact]
		public void HelpFromThePausePopupPagesThroughTheInGameHelpAndPlayResumes()
		{
			using (Run run = Playing())
			{
				run.Do("key P", "click btHelpPopup");
				Assert.Contains("mcPopupIngame [help]", run.Screen);
				Assert.Contains("tfLabel \"Aiuto\"", run.Screen);
				// Three help pages: the first shows only the right arrow, the second both, the
				// third (with tfHelp4) only the left.
				Assert.Contains("btHelpRight [up]", run.Screen);
				Assert.DoesNotContain("btHelpLeft", run.Screen);
				run.Do("click btHelpRight");
				Assert.Contains("btHelpLeft [up]", run.Screen);
				Assert.Contains("btHelpRight [up]", run.Screen);
				run.Do("click btHelpRight");
				Assert.Contains("tfHelp4 \"Gli zombi scalano il muro: fermali prima che ti raggiungano\"", run.Screen);
				Assert.DoesNotContain("btHelpRight", run.Screen);
				run.Do("click btHelpLeft");
				Assert.Contains("btHelpRight [up]", run.Screen);

				// play leaves the help for the pause popup, then the game
				run.Do("click btPlayPopup");
				Assert.Contains("mcPopupIngame [paused]", run.Screen);
				// Leaving help lands on the paused popup with the clock still stopped; only a
				// second play click resumes.
				Assert.True(Clock.IsPaused);
				run.Do("click btPlayPopup");
				Assert.DoesNotContain("mcPopupIngame", run.Screen);
				Assert.False(Clock.IsPaused);
			}
		}

		[Fact]
		public void QuitAsksNoGoesBackToThePausePopupYesToTheStartPage()
		{
			using (Run run = Playing())
			{
				run.Do("key P", "click btMenuPopup");
				Assert.Contains("mcPopupIngame [quit]", run.Screen);
				Assert.Contains("tfPopup \"Tornare al menu principale?\"", run.Screen);
				// The quit question replaces the popup's play button with its yes and no buttons.
				Assert.DoesNotContain("btPlayPopup", run.Screen);

				run.Do("click btNo");
				Assert.Contains("mcPopupIngame [paused]", run.Screen);
				Assert.True(Clock.IsPaused);

				run.Do("click btMenuPopup", "click btYes");
				// Yes leaves the popup entirely, returning the interface to its start page with
				// the clock running again.
				Assert.Equal(AS2_Interface.StartPage, run.Find<AS2_Interface>("Interface").State);
				Assert.Contains("btPlaySP [up]", run.Screen);
				Assert.DoesNotContain("mcPopupIngame", run.Screen);
				Assert.False(Clock.IsPaused);
			}
		}

		[Fact]
		public void ANewPlayerChoosesTheControlsReadsTheTutorialAndPlaysLaterPlaysSkipThem()
		{
			// No folder and no prefs: the run starts as a new player.
			using (Run run = new Run())
			{
				AS2_GameManager game = run.Find<AS2_GameManager>("GameManagers");
				run.Do("wait 1", "click btPlaySP", "click btNotNow", "wait 3");
				// The game stays in Start while the controls popup is up, and the keyboard is
				// shown pressed by default.
				Assert.Equal(AS2_GameManager.GameStates.Start, game.GameState);
				Assert.Contains("tfLabel \"Scegli i comandi\"", run.Screen);
				Assert.Contains("btTutorialInputKeyboard [dn]", run.Screen);

				// the mouse is chosen: saved (kbi 1 is the mouse) and the player's inputs follow
				run.Do("click btTutorialInputMouse");
				Assert.Contains("btTutorialInputMouse [dn]", run.Screen);
				Assert.Contains("btTutorialInputKeyboard [up]", run.Screen);
				Assert.False(run.Find<PlayerInputs>("Player").KeyboardInputs);
				Assert.Contains("kbi\t1", File.ReadAllText(Path.Combine(run.Folder, "PlayerPrefs.txt")));

				// two tutorial pages, then the game starts
				run.Do("click btControlsPlay");
				Assert.Contains("tfLabel \"Come si gioca\"", run.Screen);
				Assert.Contains("btHelpRight [up]", run.Screen);
				Assert.DoesNotContain("btHelpLeft", run.Screen);
				run.Do("click btHelpRight");
				Assert.Contains("btHelpLeft [up]", run.Screen);
				Assert.DoesNotContain("btHelpRight", run.Screen);
				// Paging the tutorial does not start play; only btPlayTutorial moves the state to
				// Running.
				Assert.Equal(AS2_GameManager.GameStates.Start, game.GameState);
				run.Do("click btPlayTutorial");
				Assert.Equal(AS2_GameManager.GameStates.Running, game.GameState);
				Assert.DoesNotContain("mcPopupTutorial", run.Screen);

				// Restart disposes this run and builds another on the same Folder and language, so
				// the saved choice is read back.
				using (Run again = run.Restart())
				{
					// The same clicks as Playing, yet play reaches Running with no tutorial popup
					// and the mouse still chosen.
					again.Do("wait 1", "click btPlaySP", "wait 1", "click btPlayShop", "wait 3");
					Assert.Equal(AS2_GameManager.GameStates.Running, again.Find<AS2_GameManager>("GameManagers").GameState);
					Assert.DoesNotContain("mcPopupTutorial", again.Screen);
					Assert.False(again.Find<PlayerInputs>("Player").KeyboardInputs);
				}
			}
		}
	}
}
