// The host starts and ends; the boot scene holds the game managers as the game reads them.
using System;
using System.IO;
using Xunit;

namespace Game.Tests
{
	/// <summary>
	/// Each test gets its own Run, which provides a working Folder plus the Log and Screen text
	/// that are checked after the host has run.
	/// </summary>
	public class BootTests
	{
		[Fact]
		public void TheHostStartsAndEndsCleanlyOnQuit()
		{
			using (Run run = new Run())
			{
				// The working folder and console input are shared by the whole process. Both are
				// saved here and put back in the finally block, even if Main throws, so later
				// tests start from the same state.
				string workingFolder = Environment.CurrentDirectory;
				TextReader input = Console.In;
				try
				{
					Environment.CurrentDirectory = run.Folder;
					// Scripted console input for the host: wait one second, then quit. The line
					// after quit must never be acted on, which the later check that the log holds
					// no "bogus" confirms.
					Console.SetIn(new StringReader("wait 1\nquit\nbogus line\n"));
					// A return of 0 from Main is the clean exit the test expects.
					Assert.Equal(0, Host.Program.Main(new string[0]));
				}
				finally
				{
					Console.SetIn(input);
					Environment.CurrentDirectory = workingFolder;
				}
				Assert.DoesNotContain("Exception", run.Log);
				Assert.DoesNotContain("Error", run.Log);
				Assert.DoesNotContain("bogus", run.Log);
				// The last screen dump still shows the start page's btPlaySP button in its up
				// frame.
				Assert.Contains("btPlaySP [up]", run.Screen);
			}
		}

		[Fact]
		public void TheMoveTableHoldsEveryMoveTheGameAsksFor()
		{
			using (Run run = new Run())
			{
				// The move table is read from the GameManagers object as soon as the Run exists,
				// with no level started.
				MovelistManager moves = run.Find<MovelistManager>("GameManagers");
				MovelistManager.MoveData standard = moves.GetMoveData(MovelistManager.MoveTypes.StandardWeapon);
				Assert.Equal(20f, standard.damage);
				Assert.Equal(10f, standard.hitPushForce);
				Assert.Equal(MovelistManager.HitAnimationTypes.LeftRight, standard.hitAnimType);
				Assert.Equal(CameraShakeManager.ShakeType.PlayerPunchedEnemy, standard.shakeType);
				// each move the game's callers ask for is kept under its own type
				foreach (MovelistManager.MoveTypes type in new[] {
					MovelistManager.MoveTypes.Climb, MovelistManager.MoveTypes.attackOne, MovelistManager.MoveTypes.attackTwo,
					MovelistManager.MoveTypes.attackThree, MovelistManager.MoveTypes.specialMoveTwo, MovelistManager.MoveTypes.block,
					MovelistManager.MoveTypes.grab, MovelistManager.MoveTypes.throwAnNPC, MovelistManager.MoveTypes.throwBigObject,
					MovelistManager.MoveTypes.throwSmallObject, MovelistManager.MoveTypes.NPCPunchAttack, MovelistManager.MoveTypes.NPCBossBomb,
					MovelistManager.MoveTypes.NPCSplash, MovelistManager.MoveTypes.NPCGrabItem, MovelistManager.MoveTypes.NPCThrowBigObject,
					MovelistManager.MoveTypes.NPCThrowSmallObject, MovelistManager.MoveTypes.RadialSplash })
				{
					// Each listed type must come back as an entry that reports that same moveType.
					Assert.Equal(type, moves.GetMoveData(type).moveType);
				}
			}
		}
	}
}
