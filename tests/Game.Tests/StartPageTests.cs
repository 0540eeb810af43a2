// The start page, its language flag, the sound switch, the help and the highscores.
using System.Linq;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	public class StartPageTests
	{
		static AudioSource Music(Run run)
		{
			// Single throws unless exactly one of the interface's audio sources has the clip named
			// interfaceMusic.
			return run.Find<AS2_Interface>("Interface").GetComponents<AudioSource>().Single(s => s.clip != null && s.clip.name == "interfaceMusic");
		}

		[Fact]
		public void TheGameBootsToTheStartPageWithItsMusic()
		{
			using (Run run = new Run())
			{
				run.Do("wait 1");
				Assert.Equal(AS2_Interface.StartPage, run.Find<AS2_Interface>("Interface").State);
				Assert.Contains("btPlaySP [up]", run.Screen);
				Assert.Contains("tfLabel \"Gioca\"", run.Screen);
				Assert.Contains("tfLabel \"Altri giochi\"", run.Screen);
				Assert.Contains("btHighscore [up]", run.Screen);
				Assert.Contains("btHelp [up]", run.Screen);
				Assert.Contains("btSoundOn [up]", run.Screen);
				// AudioSource.played keeps the names of the clips that have been played, so the
				// music shows up in it as well as playing now.
				Assert.True(Music(run).isPlaying);
				Assert.Contains("interfaceMusic", AudioSource.played);
			}
		}

		[Fact]
		public void TheFlagSwitchesTheTextsToEnglishAndBack()
		{
			using (Run run = new Run())
			{
				// The flag shows the language it switches to: on an Italian start it shows EN, and
				// after the switch it shows IT.
				run.Do("wait 1", "click mcLangFlags");
				Assert.Contains("tfLabel \"Play\"", run.Screen);
				Assert.Contains("mcLangFlags [IT]", run.Screen);
				run.Do("click mcLangFlags");
				Assert.Contains("tfLabel \"Gioca\"", run.Screen);
				Assert.Contains("mcLangFlags [EN]", run.Screen);
			}
			// an English system has no other language: no flag
			using (Run run = new Run(null, "en-US"))
			{
				run.Do("wait 1", "click mcLangFlags");
				Assert.Contains("click: no visible clip named mcLangFlags", run.Log);
				Assert.Contains("tfLabel \"Play\"", run.Screen);
			}
		}

		[Fact]
		public void TheSoundButtonSwitchesSoundsAndMusicOffAndOn()
		{
			using (Run run = new Run())
			{
				// One button turns off both the sounds and the music, and takes the place of its
				// opposite on screen.
				run.Do("wait 1", "click btSoundOn");
				Assert.False(SoundsManager.Instance.SoundsActive);
				Assert.False(SoundsManager.Instance.MusicActive);
				Assert.Contains("btSoundOff [up]", run.Screen);
				Assert.DoesNotContain("btSoundOn", run.Screen);
				Assert.False(Music(run).isPlaying);

				// nothing plays while off: the highscore button's click sound does not start
				run.Do("click btHighscore", "click btCloseHighscore");
				// The check is over everything played in the run, so no click sound has played
				// since it started.
				Assert.DoesNotContain("click", AudioSource.played);

				run.Do("click btSoundOff");
				Assert.True(SoundsManager.Instance.SoundsActive);
				Assert.True(SoundsManager.Instance.MusicActive);
				Assert.Contains("btSoundOn [up]", run.Screen);
				Assert.DoesNotContain("btSoundOff", run.Screen);
				Assert.True(Music(run).isPlaying);
				run.Do("click btHighscore");
				// Once sound is back on, the click sound is the last clip played.
				Assert.Equal("click", AudioSource.played.Last());
			}
		}

		[Fact]
		public void TheHelpOpensPagesThroughAndCloses()
		{
			using (Run run = new Run())
			{
				run.Do("wait 1", "click btHelp");
				Assert.DoesNotContain("btPlaySP", run.Screen);
				Assert.Contains("mcPopupOffgame [help]", run.Screen);
				Assert.Contains("tfHelp1 \"Mira con il mouse e clicca per sparare\"", run.Screen);
				Assert.Contains("btHelpRight", run.Screen);
				Assert.DoesNotContain("btHelpLeft", run.Screen);

				// The first Right gives page 2, the first page that has both arrows.
				run.Do("click btHelpRight");
				Assert.Contains("mcHelpOffgame2", run.Screen);
				Assert.Contains("btHelpLeft", run.Screen);
				Assert.Contains("btHelpRight", run.Screen);

				// The second Right reaches the page with tfHelp6, the last one, which has no Right
				// button.
				run.Do("click btHelpRight");
				Assert.Contains("tfHelp6", run.Screen);
				Assert.DoesNotContain("btHelpRight", run.Screen);

				run.Do("click btHelpLeft");
				Assert.Contains("btHelpRight", run.Screen);

				run.Do("click btBack");
				Assert.DoesNotContain("mcPopupOffgame [help]", run.Screen);
				Assert.Contains("btPlaySP [up]", run.Screen);
			}
		}

		[Fact]
		public void ADifficultyOfTheHighscoreBoardAsksForItsBoard()
		{
			using (Run run = new Run())
			{
				run.Do("wait 1", "click btHighscore");
				Assert.Contains("tfText \"Scegli la difficoltà\"", run.Screen);

				// Each board asked for leaves a line in the log naming its number and difficulty.
				run.Do("click btDiff1");
				Assert.Contains("Highscores, board 1 (Easy):", run.Log);
				// a difficulty still locked has no board
				run.Do("click btDiff2");
				Assert.DoesNotContain("board 2", run.Log);

				run.Do("click btCloseHighscore");
				Assert.DoesNotContain("btDiff1", run.Screen);
			}
			// a player who has played Easy on the four first maps still has its board
			using (Run run = Run.Returning("ft 1", "lvldifpl0 0", "lvldifpl1 0", "lvldifpl2 0", "lvldifpl3 0"))
			{
				run.Do("wait 1", "click btHighscore", "click btDiff1");
				Assert.Contains("Highscores, board 1 (Easy):", run.Log);
			}
		}
	}
}
