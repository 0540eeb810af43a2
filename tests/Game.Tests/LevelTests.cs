// A level. Loading from the shop, the waves of zombies (times, looks, the climb, the hits, runners,
// teleporters), the level's sounds, the death of a player who does nothing.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	public class LevelTests
	{
		/// <summary>
		/// The height of the roof the zombies climb to. A climber's final position is compared to
		/// it to two decimals.
		/// </summary>
		const float Roof = 3.85f;
		/// <summary>
		/// Prefs that unlock every difficulty and select the third one, which the game reads as
		/// Expert.
		/// </summary>
		static readonly string[] Expert = { "dif1 1", "dif2 1", "dif3 1", "diff 3" };

		// a returning player (with this saved progress) who pressed Play in the shop; back when play has begun
		static Run InLevel(params string[] prefs)
		{
			// the waves' random draws repeat from run to run
			UnityEngine.Random.seed = 1;
			// The first-time and area-51 prefs skip the first-visit popups; the caller's progress
			// prefs are appended after them.
			Run run = Run.Returning(new[] { "ft 1", "ftpa51 1" }.Concat(prefs).ToArray());
			run.Do("wait 1", "click btPlaySP", "wait 1", "click btPlayShop");
			// Waits up to 2 s for StartGameplayTime to be set. Played measures from that mark.
			Assert.True(Until(run, () => Game(run).StartGameplayTime > 0, 2));
			return run;
		}

		static AS2_GameManager Game(Run run) { return run.Find<AS2_GameManager>("GameManagers"); }

		/// <summary>
		/// The NPCs manager's live list of zombies. It is read again on every call because zombies
		/// come and go.
		/// </summary>
		static List<Character> Zombies(Run run) { return run.Find<NPCsManager>("NPCsManager").ActiveNpcs; }

		static HealthManager PlayerHealth(Run run) { return run.Find<HealthManager>("Player"); }

		// seconds of game time since play began
		static float Played(Run run) { return TimeManager.Instance.MasterSource.TotalTime - Game(run).StartGameplayTime; }

		// frames until done, for at most seconds of game time
		static bool Until(Run run, Func<bool> done, float seconds)
		{
			// The limit is in game time. done is evaluated once more after the loop, so the result
			// reflects the last frame rather than simply the timeout.
			float end = TimeManager.Instance.MasterSource.TotalTime + seconds;
			while (!done() && TimeManager.Instance.MasterSource.TotalTime < end) run.Player.Frame();
			return done();
		}

		/// <summary>
		/// The limit of played + 1 leaves one second of slack. The result is dropped, so a missed
		/// time shows up only in the assertions that follow.
		/// </summary>
		static void At(Run run, float played) { Until(run, () => Played(run) >= played, played + 1); }

		/// <summary>
		/// Counts the HUD's half-heart clips in the given frame label: "start" for a full half,
		/// "end" for a lost one.
		/// </summary>
		static int HalvesAt(Run run, string label) { return Regex.Matches(run.Screen, @"mcHalfLife\d \[" + label + @"\]").Count; }

		// shots aimed at this zombie (under its screen point, at its head) until it dies
		static void ShootDead(Run run, Character zombie)
		{
			// At most 80 clicks, so a zombie that cannot be hit fails the assertion below instead
			// of hanging the test.
			for (int i = 0; i < 80 && !zombie.IsDead; i++)
			{
				Vector3 p = Camera.main.WorldToScreenPoint(zombie.transform.position);
				// The screen point is recomputed before every shot because the zombie moves.
				// Aiming 15 pixels up targets the head. Invariant culture keeps a dot as the
				// decimal point in the command text.
				run.Do(string.Format(CultureInfo.InvariantCulture, "mouse {0} {1}", p.x, p.y + 15), "down", "up");
			}
			Assert.True(zombie.IsDead);
		}

		/// <summary>
		/// Single throws unless exactly one renderer has this name. Inactive children are included
		/// in the search.
		/// </summary>
		static Texture Worn(Character c, string part) { return c.GetComponentsInChildren<Renderer>(true).Single(r => r.name == part).material.mainTexture; }

		// what the zombie wears on its head
		static Transform[] OnHead(Character c)
		{
			// Only children of headTr that are active in the hierarchy count as worn.
			return c.GetComponent<BaseAnimations>().headTr.Cast<Transform>().Where(t => t.gameObject.activeInHierarchy).ToArray();
		}

		[Fact]
		public void PlayInTheShopShowsTheLoadingBarThenTheLevelWithItsHud()
		{
			using (Run run = Run.Returning("ft 1", "ftpa51 1"))
			{
				run.Do("wait 1", "click btPlaySP", "wait 1", "click btPlayShop");
				Assert.Contains("mcLOADING", run.Screen);
				// the bar's frames have no labels: the screen shows their numbers
				Func<int> bar = () => int.Parse(Regex.Match(run.Screen, @"mcLoadingBar \[frame (\d+)\]").Groups[1].Value);
				int frame = bar();
				run.Do("wait 0.2");
				Assert.True(bar() > frame, "the bar stays at frame " + frame);

				run.Do("wait 0.5");
				Assert.Equal("level_1", Application.loadedLevelName);
				Assert.Equal(AS2_Interface.IngamePage, run.Find<AS2_Interface>("Interface").State);
				string screen = run.Screen;
				Assert.DoesNotContain("mcLOADING", screen);
				Assert.Contains("tfScoreTotal \"0\"", screen);
				// Easy's wave: 78 zombies, those out already and those to come
				Assert.Contains("tfZombieCounter \"78\"", screen);
				// LevelWaveCount counts the zombies still to come. Adding the live ones must give
				// the counter's 78.
				Assert.Equal(78, run.Find<NPCsWaves>("NPCsManager").LevelWaveCount + Zombies(run).Count);
				// All six half-hearts start full.
				Assert.Equal(6, HalvesAt(run, "start"));
			}
		}

		[Fact]
		public void EasyAndExpertWavesSendTheirOwnZombiesAtTheirOwnTimes()
		{
			using (Run run = InLevel())
			{
				Assert.Contains("tfZombieCounter \"78\"", run.Screen);
				// at once six, then at 0.2 s and 1 s one more each, at 2 s the ninth; the next ones at 15 s
				At(run, 1.5f);
				Assert.Equal(8, Zombies(run).Count);
				Assert.All(Zombies(run), c => Assert.Equal(Character.CharacterClasses.Zombie, c.characterClass));
				At(run, 14.8f);
				Assert.Equal(9, Zombies(run).Count);
				At(run, 15.2f);
				// Fifteen: the nine from the first two seconds plus six more due at 15 s.
				Assert.Equal(15, Zombies(run).Count);
			}
			using (Run run = InLevel(Expert))
			{
				Assert.Equal(AS2_GameManager.GameDifficults.Expert, Game(run).CurrentDifficult);
				// Expert's wave has 106 zombies. The first 1.5 s bring 13 of them, split as 8 + 2
				// + 2 + 1 across four classes.
				Assert.Contains("tfZombieCounter \"106\"", run.Screen);
				At(run, 1.5f);
				var classes = Zombies(run).GroupBy(c => c.characterClass).ToDictionary(g => g.Key, g => g.Count());
				Assert.Equal(13, Zombies(run).Count);
				Assert.Equal(8, classes[Character.CharacterClasses.Zombie]);
				Assert.Equal(2, classes[Character.CharacterClasses.Runner]);
				Assert.Equal(2, classes[Character.CharacterClasses.Shielder]);
				Assert.Equal(1, classes[Character.CharacterClasses.Exploder]);
			}
		}

		[Fact]
		public void EachClassIsDressedWithItsLook()
		{
			using (Run run = InLevel(Expert))
			{
				At(run, 1.5f);
				MaterialRepository m = run.Find<MaterialRepository>("NPCsManager");
				// Any class may wear any of the four skins. The cloth depends on the class and the
				// map.
				Texture[] skins = { m.genericSkin.mainTexture, m.doctorSkin.mainTexture, m.cemeterySkin.mainTexture, m.farmerSkin.mainTexture };
				Texture[] genericCloths = { m.genericCloth_1.mainTexture, m.genericCloth_2.mainTexture, m.genericCloth_3.mainTexture };
				int hats = 0;
				foreach (Character c in Zombies(run))
				{
					Assert.Contains(Worn(c, "zombie_body"), skins);
					Transform[] head = OnHead(c);
					// At most one item on the head, whatever the class.
					Assert.True(head.Length <= 1, c.name + " wears " + head.Length + " things on its head");
					switch (c.characterClass)
					{
					case Character.CharacterClasses.Zombie:
					case Character.CharacterClasses.Shielder:
						// the hospital's zombies: doctors, with a doctor's cap (shielders have no caps: hair) or bare-headed
						Assert.Same(m.doctorCloth.mainTexture, Worn(c, "zombie_cloth"));
						// A bare-headed zombie or shielder adds nothing to the hat count.
						if (head.Length == 0) break;
						hats++;
						Assert.Equal(c.characterClass == Character.CharacterClasses.Zombie ? "HatDoctor(Clone)" : "Hair(Clone)", head[0].name);
						// The head item shares the doctor skin material itself, compared by
						// reference.
						Assert.Same(m.doctorSkin, head[0].GetComponent<Renderer>().material);
						break;
					case Character.CharacterClasses.Runner:
						Assert.Contains(Worn(c, "zombie_cloth"), genericCloths);
						Assert.Equal("HatRunner(Clone)", Assert.Single(head).name);
						break;
					case Character.CharacterClasses.Exploder:
						Assert.Contains(Worn(c, "zombie_cloth"), genericCloths);
						Assert.Equal("HairExploder(Clone)", Assert.Single(head).name);
						break;
					}
				}
				// six in ten zombies and shielders have something on the head: of these ten, some
				Assert.InRange(hats, 1, 10);
				// Map 1 has no teleporting manager; level 6 below has one.
				Assert.Null(GameObject.FindGameObjectWithTag("TeleportingManager"));
			}
			// the cemetery's zombies (map 3) wear all three generic clothes, also after a map with one
			using (Run run = InLevel("map2 1"))
			{
				At(run, 1.5f);
				// Pause, back to the menu, then the shop with map 3 chosen. The saved map2 entry
				// is what lets btMap3 be clicked here.
				run.Do("key P", "click btMenuPopup", "click btYes", "click btPlaySP", "wait 1", "click btMap3", "click btPlayShop");
				Func<IEnumerable<Character>> zombies = () => Zombies(run).Where(c => c.characterClass == Character.CharacterClasses.Zombie);
				// Up to 10 s for level_3 to load and for at least six plain zombies to be out,
				// which is enough to see all three cloths.
				Assert.True(Until(run, () => Application.loadedLevelName == "level_3" && zombies().Count() >= 6, 10));
				MaterialRepository m = run.Find<MaterialRepository>("NPCsManager");
				Texture[] genericCloths = { m.genericCloth_1.mainTexture, m.genericCloth_2.mainTexture, m.genericCloth_3.mainTexture };
				Assert.All(zombies(), c => Assert.Contains(Worn(c, "zombie_cloth"), genericCloths));
				// Three distinct cloths show that every generic cloth is in use, not just the one
				// carried over from map 1.
				Assert.Equal(3, zombies().Select(c => Worn(c, "zombie_cloth")).Distinct().Count());
			}
		}

		[Fact]
		public void ZombiesClimbTheWallAndEachHitTakesHeartsPerDifficulty()
		{
			using (Run run = InLevel())
			{
				HealthManager health = PlayerHealth(run);
				Character climber = null;
				float startY = -1, y = 0;
				bool rising = true;
				Assert.True(Until(run, () =>
				{
					// The first zombie seen climbing becomes the tracked one. Its height at that
					// moment is its starting height on the wall.
					if (climber == null && (climber = Zombies(run).FirstOrDefault(c => c.IsClimbing)) != null) y = startY = climber.transform.position.y;
					else if (climber != null && climber.IsClimbing)
					{
						// rising turns false for good if any frame's height is below the frame
						// before.
						rising &= climber.transform.position.y >= y;
						y = climber.transform.position.y;
					}
					// The loop stops at the first hit on the player, counted from full health of
					// 120.
					return health.HealthValue < 120;
				}, 30), "no zombie hit the player");
				// it climbed from the ground up to the roof, where a zombie hits the player from close by
				Assert.InRange(startY, 0, 0.5f);
				Assert.True(rising);
				Assert.False(climber.IsClimbing);
				Assert.Equal(Roof, climber.transform.position.y, 2);
				Vector3 player = run.Find<Character>("Player").transform.position;
				// Some zombie at roof height, within 2 m of the player, is the one that landed the
				// hit.
				Assert.Contains(Zombies(run), c => Math.Abs(c.transform.position.y - Roof) < 0.01f && Vector3.Distance(c.transform.position, player) < 2);
				// on Easy a hit takes 20 of 120: one of the six half-hearts
				Assert.Equal(100, health.HealthValue);
				run.Do("wait 0.1");
				// After one frame the HUD shows health / 20 full halves. For 100 health that is 5
				// in "start" and 6 - 5 = 1 in "end".
				Assert.Equal((int)(health.HealthValue / 20), HalvesAt(run, "start"));
				Assert.Equal(6 - (int)(health.HealthValue / 20), HalvesAt(run, "end"));
			}
			using (Run run = InLevel(Expert))
			{
				HealthManager health = PlayerHealth(run);
				Assert.True(Until(run, () => health.HealthValue < 120, 30), "no zombie hit the player");
				// above Easy a hit takes 40: two half-hearts
				Assert.Equal(80, health.HealthValue);
				run.Do("wait 0.1");
				Assert.Equal((int)(health.HealthValue / 20), HalvesAt(run, "start"));
			}
		}

		[Fact]
		public void RunnersZigZagToTheWallWhileZombiesWalkStraight()
		{
			using (Run run = InLevel(Expert))
			{
				// each one's steps on the ground, from where it came out to the foot of the wall
				Dictionary<Character, List<Vector3>> paths = new Dictionary<Character, List<Vector3>>();
				// Every frame, records the ground positions of each walking zombie. It stops once
				// six zombies are above half a metre (on the wall or the roof) or after 20 s.
				Until(run, () =>
				{
					foreach (Character c in Zombies(run).Where(c => !c.IsClimbing && c.transform.position.y < 0.01f))
					{
						if (!paths.ContainsKey(c)) paths[c] = new List<Vector3>();
						paths[c].Add(c.transform.position);
					}
					return Zombies(run).Count(c => c.transform.position.y > 0.5f) >= 6;
				}, 20);
				// how often a path turns back sideways (by more than 0.5 m) off the line between its ends: once at most
				// for a walk that bends, twice or more for a zig-zag
				foreach (KeyValuePair<Character, List<Vector3>> path in paths.Where(p => p.Key.IsClimbing || p.Key.transform.position.y > 0.5f))
				{
					Vector3 from = path.Value[0], dir = (path.Value.Last() - from).normalized;
					float peak = 0;
					int going = 0, turns = 0;
					foreach (Vector3 step in path.Value)
					{
						// Signed sideways offset on the ground plane: the 2D cross product of the
						// unit direction and the step's displacement. Its sign tells the side. For
						// example, direction (1,0,0) and a step 2 m along z give an offset of 2.
						float off = dir.x * (step.z - from.z) - dir.z * (step.x - from.x);
						// Until the first swing of more than 0.5 m, going stays 0 and peak simply
						// follows the offset.
						if (going == 0)
						{
							if (Math.Abs(off) > 0.5f) going = Math.Sign(off);
							peak = off;
						}
						else if (going * (off - peak) > 0) peak = off;
						else if (Math.Abs(off - peak) > 0.5f)
						{
							// Pulling back more than 0.5 m from the farthest point in the current
							// direction counts as a turn. For offsets 0, 0.6, 1.0, 0.4, -0.2, 0.5:
							// going becomes +1 at 0.6, the peak reaches 1.0, the first turn comes
							// at 0.4, the peak moves to -0.2, and the second turn comes at 0.5,
							// for 2 turns in all.
							turns++;
							going = -going;
							peak = off;
						}
					}
					// Runners must turn at least twice; every other class may turn at most once.
					if (path.Key.characterClass == Character.CharacterClasses.Runner) Assert.True(turns >= 2, path.Key.name + " ran straight, turned " + turns);
					else Assert.True(turns <= 1, path.Key.name + " " + path.Key.characterClass + " zig-zagged, turned " + turns);
				}
				// At least one runner must have reached the wall, so the runner rule above was
				// actually checked.
				Assert.Contains(paths.Keys, c => c.characterClass == Character.CharacterClasses.Runner && c.transform.position.y > 0.5f);
			}
		}

		[Fact]
		public void OnLevel6TeleportersVanishAndReappearElsewhere()
		{
			// With these prefs, Play in the shop loads level_6, as asserted next.
			using (Run run = InLevel("map5 1", "map 5"))
			{
				Assert.Equal("level_6", Application.loadedLevelName);
				Character teleporter = null;
				// Waits up to 6 s for a teleporter to come out.
				Assert.True(Until(run, () => (teleporter = Zombies(run).FirstOrDefault(c => c.characterClass == Character.CharacterClasses.Teleporter)) != null, 6));
				MaterialRepository m = run.Find<MaterialRepository>("NPCsManager");
				Assert.Same(m.scientistCloth.mainTexture, Worn(teleporter, "zombie_cloth"));
				Assert.Equal("HatTeleporter(Clone)", Assert.Single(OnHead(teleporter)).name);

				Vector3 left = teleporter.transform.position;
				Assert.True(Until(run, () =>
				{
					// The teleporter counts as vanished once x goes beyond ±50. left keeps the
					// last position before that, the place it vanished from.
					if (Math.Abs(teleporter.transform.position.x) > 50) return true;
					left = teleporter.transform.position;
					return false;
				}, 5), "it did not vanish");
				Assert.True(Until(run, () => Math.Abs(teleporter.transform.position.x) < 50, 5), "it did not come back");
				// back at a teleport point of the level, but not the one nearest to where it vanished
				Vector3 back = teleporter.transform.position;
				Transform[] points = run.Find<TeleportingManager>("TeleportingManager").teleportPoints;
				// The nearest teleport point by ground distance (height ignored) must match where
				// it came back, to one decimal in x and z.
				Transform at = points.OrderBy(p => new Vector2(p.position.x - back.x, p.position.z - back.z).magnitude).First();
				Assert.Equal(at.position.x, back.x, 1);
				Assert.Equal(at.position.z, back.z, 1);
				// The point nearest to where it vanished is a different point.
				Assert.NotSame(points.OrderBy(p => (p.position - left).sqrMagnitude).First(), at);
				Assert.True(Until(run, () => teleporter.IsClimbing, 15), "it did not go on to the wall");
			}
		}

		[Fact]
		public void TheLevelPlaysItsMusicThenAmbientSoundsAndZombiesGroanAndDie()
		{
			using (Run run = Run.Returning("ft 1", "ftpa51 1"))
			{
				run.Do("wait 1", "click btPlaySP", "wait 1", "click btPlayShop", "wait 0.2");
				// 0.2 s after Play the in-game music has not started yet; it begins once play
				// does.
				Assert.DoesNotContain("ingameMusic", AudioSource.played);
				Assert.True(Until(run, () => Game(run).StartGameplayTime > 0, 2));
				Assert.Contains("ingameMusic", AudioSource.played);
				AudioSource[] camera = run.Find<AS2_SoundsManager>("MainCamera").GetComponents<AudioSource>();
				// The in-game music loops on the main camera, and the interface music is no longer
				// playing.
				Assert.Contains(camera, s => s.clip != null && s.clip.name == "ingameMusic" && s.isPlaying && s.loop);
				Assert.DoesNotContain(run.Find<AS2_Interface>("Interface").GetComponents<AudioSource>(), s => s.clip != null && s.clip.name == "interfaceMusic" && s.isPlaying);

				// the ambient sounds: the first 10 to 20 s after play began
				At(run, 9.9f);
				Assert.DoesNotContain(AudioSource.played, c => c.StartsWith("ambient"));
				// Fighting up to 20.5 s of play covers the whole ambient window and also kills
				// zombies, which brings their walking and death sounds.
				run.Fight(20.5f - Played(run));
				Assert.Contains(AudioSource.played, c => c.StartsWith("ambient"));
				Assert.Contains(AudioSource.played, c => c.StartsWith("npcWalking"));
				Assert.True(Game(run).Score > 0);
				Assert.Contains(AudioSource.played, c => c.StartsWith("npcDeath"));

				// the boss has its own clips
				Character boss = run.Find<NPCsManager>("NPCsManager").SpawnNpc(new NPCsWaves.WaveItem(Character.CharacterClasses.Thrower, NPCsWaves.AiSpawnPos.SW, Vector3.zero, NPCsWaves.AiTarget.Wall, 0));
				Assert.StartsWith("bossDeath", boss.GetComponent<NPCSounds>().death.name);
				Assert.StartsWith("bossAttack", boss.GetComponent<NPCSounds>().attack.name);
			}
		}

		[Fact]
		public void WithSoundOffInTheMenuNothingPlaysInTheLevel()
		{
			using (Run run = Run.Returning("ft 1", "ftpa51 1"))
			{
				run.Do("wait 1", "click btSoundOn");
				// Clearing the list after the sound button means only sounds from the menu onward
				// count, and none may play.
				AudioSource.played.Clear();
				run.Do("click btPlaySP", "wait 1", "click btPlayShop");
				Assert.True(Until(run, () => Game(run).StartGameplayTime > 0, 2));
				run.Fight(25);
				Assert.True(Game(run).Score > 0);
				Assert.Empty(AudioSource.played);
			}
		}

		[Fact]
		public void AnUntouchedPlayerDiesTheGameIsOverByPlayerDeadAndTheWavesStop()
		{
			using (Run run = InLevel())
			{
				AS2_GameManager game = Game(run);
				// Up to 40 s of idle play for the zombies to kill the player.
				Assert.True(Until(run, () => game.GameOverType != AS2_GameManager.GameOverTypes.None, 40), "the player lives");
				Assert.Equal(AS2_GameManager.GameOverTypes.PlayerDead, game.GameOverType);
				Assert.True(game.GameOver);
				Assert.Equal(0, PlayerHealth(run).HealthValue);
				run.Do("wait 0.1");
				// All six halves are in their end frame, meaning all health is lost.
				Assert.Equal(6, HalvesAt(run, "end"));
				Assert.Matches("mcFlyier \\[GoodEnd\\]\\s+tfFlyier \"Sei morto!\"", run.Screen);

				// the zombies due at 32 s stay away
				int toCome = run.Find<NPCsWaves>("NPCsManager").LevelWaveCount;
				At(run, 33);
				Assert.Equal(toCome, run.Find<NPCsWaves>("NPCsManager").LevelWaveCount);
			}
		}

		[Fact]
		public void ADeadExplodersHairGoesBackToItsPoolOnceItHasBlinked()
		{
			using (Run run = InLevel(Expert))
			{
				At(run, 0.5f);
				// First throws if no exploder is out by 0.5 s.
				Character exploder = Zombies(run).First(c => c.characterClass == Character.CharacterClasses.Exploder);
				Transform hair = Assert.Single(OnHead(exploder));
				ShootDead(run, exploder);
				run.Do("wait 1");
				// One second after its death the hair is still parented to the head.
				Assert.Same(exploder.GetComponent<BaseAnimations>().headTr, hair.parent);
				// The blinking ends with the exploder inactive.
				Assert.True(Until(run, () => !exploder.gameObject.activeSelf, 5), "it did not finish blinking");
				run.Do("wait 0.1");
				// A frame later the hair is unparented and inactive.
				Assert.Null(hair.parent);
				Assert.False(hair.gameObject.activeSelf);
			}
		}

		[Fact]
		public void NoAmbientSoundComesOnceTheLevelHasEnded()
		{
			using (Run run = InLevel())
			{
				// Waits for the idle player to die. Three seconds later the popup's continue
				// button leads to the shop.
				Assert.True(Until(run, () => Game(run).GameOver, 40), "the player lives");
				run.Do("wait 3", "click btContinuePopup");
				Assert.Contains("mcPopupOffgame [shop]", run.Screen);
				// Only the 30 s spent in the shop count, and no ambient clip may be among those
				// sounds.
				AudioSource.played.Clear();
				run.Do("wait 30");
				Assert.DoesNotContain(AudioSource.played, c => c.StartsWith("ambient"));
			}
		}
	}
}
