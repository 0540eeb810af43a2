// The host's click and screen lines and the uniSWF timelines, through the start page.
using Xunit;

namespace Game.Tests
{
	public class UiTests
	{
		[Fact]
		public void AClickOnANameNotVisibleSaysSoAndTheRunGoesOn()
		{
			using (Run run = new Run())
			{
				// Clicks go on after a failed name: the last click still opens the highscores, as
				// the close button on screen shows.
				run.Do("wait 1", "click btNothing", "click btCloseHighscore", "click btHighscore");
				Assert.Contains("click: no visible clip named btNothing", run.Log);
				// the close button itself is visible, its popup is not: a click goes only through visible parents
				Assert.Contains("click: no visible clip named btCloseHighscore", run.Log);
				Assert.Contains("btCloseHighscore [up]", run.Screen);
			}
		}

		[Fact]
		public void TheScreenListsOnlyTheVisibleTree()
		{
			using (Run run = new Run())
			{
				run.Do("wait 1");
				Assert.DoesNotContain("btCloseHighscore", run.Screen);
				Assert.DoesNotContain("tfDiffLabel", run.Screen);
				run.Do("click btHighscore");
				Assert.Contains("btCloseHighscore [up]", run.Screen);
				Assert.Contains("tfDiffLabel \"Facile\"", run.Screen);
			}
		}

		[Fact]
		public void AFrameScriptRunsOnTheNextFrame()
		{
			using (Run run = new Run())
			{
				// the start page's intro plays from "start" and its "end" script stops it there
				for (int i = 0; i < 10 && !run.Screen.Contains("\n[start]\n"); i++) run.Player.Frame();
				Assert.Contains("\n[start]\n", run.Screen);
				run.Player.Frame();
				Assert.Contains("\n[end]\n", run.Screen);
				run.Do("wait 1");
				Assert.Contains("\n[end]\n", run.Screen);
			}
		}
	}
}
