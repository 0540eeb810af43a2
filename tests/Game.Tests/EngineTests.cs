// The game's clock, LevelRoot's broadcasts and the state machine that runs the Interface's pages.
using System.Text.RegularExpressions;
using DALTETEC.Core.Timeflow;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	public class EngineTests
	{
		/// <summary>
		/// One frame of the host player, the clock's step at full speed.
		/// </summary>
		const float Frame = Host.GamePlayer.FrameTime;

		[Fact]
		public void TheClockAdvancesEachFrameAndStandsStillWhilePaused()
		{
			using (Run run = new Run())
			{
				TimeSource clock = TimeManager.Instance.MasterSource;
				float start = clock.TotalTime;
				run.Do("wait 1");
				Assert.Equal(start + 1f, clock.TotalTime, 3);
				Assert.Equal(Frame, clock.DeltaTime, 5);

				// a popup over a popup: each Pause needs its Resume (ShowPopup / RemovePopup)
				clock.Pause();
				// A second Pause needs its own Resume.
				clock.Pause();
				float paused = clock.TotalTime;
				run.Do("wait 0.5");
				Assert.True(clock.IsPaused);
				Assert.Equal(0f, clock.DeltaTime);
				Assert.Equal(paused, clock.TotalTime);
				clock.Resume();
				run.Do("wait 0.5");
				// One Resume of two leaves the clock stopped.
				Assert.Equal(paused, clock.TotalTime);
				clock.Resume();
				run.Do("wait 0.5");
				Assert.False(clock.IsPaused);
				Assert.Equal(paused + 0.5f, clock.TotalTime, 3);

				// slow motion (FinalSceneCamera, InterpolatedTimeEffects)
				clock.TimeMultiplier = 0.5f;
				run.Player.Frame();
				// One frame at multiplier 0.5 advances half a frame.
				Assert.Equal(Frame * 0.5f, clock.DeltaTime, 5);
			}
		}

		[Fact]
		public void ALevelRootBroadcastReachesEveryActiveObjectUnderIt()
		{
			using (Run run = Run.Returning("ts 500"))
			{
				run.Do("wait 1");
				AS2_Interface ui = run.Find<AS2_Interface>("Interface");
				AS2_GameManager game = run.Find<AS2_GameManager>("GameManagers");
				// Off a level, Score holds the saved ts.
				Assert.Equal(500, game.Score);

				// With no options the message needs a receiver; the Interface's input lock shows
				// it got one.
				LevelRoot.Instance.BroadcastMessage("LockInput");
				Assert.False(ui.InputEnabled);
				// The click is ignored while input is locked, so the flags stay EN.
				run.Do("click mcLangFlags");
				Assert.Contains("mcLangFlags [EN]", run.Screen);
				LevelRoot.Instance.BroadcastMessage("UnlockInput", SendMessageOptions.DontRequireReceiver);
				run.Do("click mcLangFlags");
				Assert.Contains("mcLangFlags [IT]", run.Screen);

				// an inactive object is not reached
				game.gameObject.SetActive(false);
				LevelRoot.Instance.BroadcastMessage("NewSession", SendMessageOptions.DontRequireReceiver);
				game.gameObject.SetActive(true);
				Assert.Equal(500, game.Score);
				LevelRoot.Instance.BroadcastMessage("NewSession", SendMessageOptions.DontRequireReceiver);
				// The same broadcast with the object active resets the score.
				Assert.Equal(0, game.Score);
			}
		}

		[Fact]
		public void SettingTheSamePageRunsItsExitThenItsEnter()
		{
			using (Run run = new Run())
			{
				// the help's menu button sets State = StartPage while the start page is up
				run.Do("wait 1", "click btHelp");
				Assert.Contains("mcPopupOffgame [help]", run.Screen);
				Assert.DoesNotContain("btPlaySP", run.Screen);
				run.Do("click btMenu");
				Assert.Equal(AS2_Interface.StartPage, run.Find<AS2_Interface>("Interface").State);
				Assert.DoesNotContain("mcPopupOffgame [help]", run.Screen);
				// the old page went on exit, the new one came on enter: one start page
				Assert.Single(Regex.Matches(run.Screen, "btPlaySP "));
				run.Do("click btPlaySP");
				Assert.Contains("tfChristmasInfo", run.Screen);
			}
		}

		[Fact]
		public void AStateSetInsideAnExecLeavesAtOnce()
		{
			using (Run run = Run.Returning("ft 1", "ftpa51 1"))
			{
				// the shop's exec starts the level on Space: exit the shop, enter the loading page, in that frame
				run.Do("wait 1", "click btPlaySP", "wait 1");
				Assert.Contains("mcSHOP", run.Screen);
				run.Do("key Space");
				// With no wait after Space, the shop is gone in the same frame.
				Assert.DoesNotContain("mcSHOP", run.Screen);
				run.Do("wait 1");
				Assert.Equal("level_1", Application.loadedLevelName);
			}
		}
	}
}
