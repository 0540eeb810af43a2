// Shooting. The weapons, kills, the shield and the exploder, gems, bonus crates and the cleaver, played
// through the host; the sounds and effects of each are asserted where they happen.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	public class ShootingTests
	{
		static bool warm;

		// a returning player playing the first map (Easy unless the prefs say), play begun; random draws repeatable (the
		// first level of a process draws more, for the setups its classes share: one is loaded first, once)
		static Run Playing(int seed, params string[] prefs) { return PlayingAfter(1, seed, prefs); }

		// the same after seconds on the start page
		static Run PlayingAfter(float seconds, int seed, params string[] prefs)
		{
			// The first run of the process is a throwaway, so each seeded run after it makes the
			// same draws; warm is static, so this happens once.
			if (!warm)
				using (Run first = Run.Returning("ft 1", "ftpa51 1")) first.Do("wait 1", "click btPlaySP", "wait 1", "click btPlayShop", "wait 1");
			warm = true;
			// Seeded before the level loads, so its spawns follow the seed.
			UnityEngine.Random.seed = seed;
			Run run = Run.Returning(new[] { "ft 1", "ftpa51 1" }.Concat(prefs).ToArray());
			run.Do("wait " + seconds.ToString(CultureInfo.InvariantCulture), "click btPlaySP", "wait 1", "click btPlayShop", "wait 4");
			return run;
		}

		static float Hp(Character c) { return c.GetComponent<HealthManager>().HealthValue; }

		static List<Character> Zombies(Run run) { return run.Find<NPCsManager>("NPCsManager").ActiveNpcs.ToList(); }

		// frames until the condition holds, for at most seconds
		static bool Until(Run run, Func<bool> done, float seconds)
		{
			// Taken as 30 frames a second: at most seconds x 30 frames, stopping at the first
			// frame the condition holds; with 0 seconds it is only checked.
			for (int i = 0; i < seconds * 30 && !done(); i++) run.Player.Frame();
			return done();
		}

		// the first living zombie that matches, waiting for one at most 25 s
		static Character Await(Run run, Func<Character, bool> which)
		{
			Character z = null;
			// z is set inside the condition, so it is the zombie found on the frame the wait
			// ended.
			Until(run, () => (z = Zombies(run).FirstOrDefault(c => !c.IsDead && which(c))) != null, 25);
			Assert.NotNull(z);
			return z;
		}

		// a screen point on the zombie (its head, or lower or higher) where it is the only thing to shoot under the mouse
		static Vector3? Clear(Character c)
		{
			// The head first, then a little lower, then higher, then higher still; the first point
			// where only this zombie's colliders are hit wins.
			foreach (float up in new[] { 15, 25, 5, 35 })
			{
				Vector3 p = Camera.main.WorldToScreenPoint(c.transform.position) + new Vector3(0, up, 0);
				Ray ray = Camera.main.ScreenPointToRay(p);
				// Only colliders named with "shootable" count; every hit must belong to this
				// zombie, so one standing in front rules the point out.
				List<RaycastHit> hits = Physics.RaycastAll(ray.origin, ray.direction, 100).Where(h => h.collider.name.Contains("shootable")).ToList();
				if (hits.Any() && hits.All(h => h.collider.transform.IsChildOf(c.transform))) return p;
			}
			return null;
		}

		/// <summary>
		/// With no clear point the head is aimed at all the same, and the shot may hit whatever is
		/// in front.
		/// </summary>
		static Vector3 Head(Character c) { return Clear(c) ?? Camera.main.WorldToScreenPoint(c.transform.position) + new Vector3(0, 15, 0); }

		// standing on the roof, in the clear, beyond the reach where the nearest zombie takes any shot (CheckCloseShot)
		static bool OnRoof(Character c) { return !c.IsClimbing && c.transform.position.y > 3.5f && c.DistanceFromPlayer > 2.2f && Clear(c) != null; }

		// the mouse on the zombie's head, then the button pressed (and released unless said)
		static void Aim(Run run, Character c, bool release = true)
		{
			Vector3 p = Head(c);
			run.Do(string.Format(CultureInfo.InvariantCulture, "mouse {0} {1}", p.x, p.y), "down");
			if (release) run.Do("up");
		}

		// the effects EffectsManager has instantiated and not yet destroyed
		static List<Transform> Fx(string name) { return EngineLoop.FindAll<Transform>().Where(t => t.name == name + "(Clone)").ToList(); }

		// one more of them within seconds, after the input lines: where it is, or null
		static Transform NewFx(Run run, string name, float seconds, params string[] lines)
		{
			// Taken before the input, so effects already in the scene are not counted as new.
			List<Transform> old = Fx(name);
			run.Do(lines);
			Until(run, () => Fx(name).Except(old).Any(), seconds);
			return Fx(name).Except(old).FirstOrDefault();
		}

		// what a bonus crate sends for slot: 2 Bazooka, 3 Shotgun, 4 Grenades, 5 Mines, 6 Molotov, 7 Flamethrower, 8 Frost Cannon, 9 Alien Blaster
		static WeaponsManager Swap(Run run, int slot)
		{
			// Sent to LevelRoot and all its children, as a crate does; slot 0 brings back the
			// pistol.
			LevelRoot.Instance.BroadcastMessage("OnSwapWeapon", slot);
			return run.Find<WeaponsManager>("WeaponsManager");
		}

		static pumpkin.display.MovieClip Hud(Run run, string name)
		{
			return run.Find<AS2_Interface>("Interface").mcIngame.getChildByName<pumpkin.display.MovieClip>(name);
		}

		/// <summary>
		/// Throws when the field is not on screen, since the empty group does not parse.
		/// </summary>
		static int Number(string screen, string field) { return int.Parse(Regex.Match(screen, field + " \"(\\d+)\"").Groups[1].Value); }

		[Fact]
		public void PistolShotsHurtAZombieUntilItFallsBlinksAndGoesBackToThePoolAndTheHudCounts()
		{
			using (Run run = Playing(1))
			{
				// a scene without the debug marker testSphere4 shoots all the same
				UnityEngine.Object.Destroy(GameObject.Find("testSphere4"));
				Character z = Await(run, OnRoof);
				Animation anim = z.GetComponent<BaseAnimations>().playerAnimation;
				int counter = Number(run.Screen, "tfZombieCounter");
				// Cleared just before the shot, so the sounds below are its own.
				AudioSource.played.Clear();
				Aim(run, z);
				// On Easy a zombie has 120 and a pistol shot takes 40: 120 - 40 = 80.
				Assert.True(Until(run, () => Hp(z) < 120, 1));
				Assert.Equal(80, Hp(z));
				Assert.True(anim.IsPlaying("HitOnlyHead"));
				Assert.Contains("handGun", AudioSource.played);
				Assert.Contains("npcHit", AudioSource.played);

				// A shot can miss, so each waits up to 1 s for the health to drop; seven more
				// shots are more than the two left of 80 take.
				for (int shots = 1; shots < 8 && !z.IsDead; shots++)
				{
					float hp = Hp(z);
					Aim(run, z);
					Until(run, () => Hp(z) < hp, 1);
				}
				Assert.True(z.IsDead);
				Assert.True(z.GetComponent<BaseAnimations>().IsHeavyHit());
				Assert.Single(Fx("zombieDeath"));
				Assert.Contains("npcDeath", string.Join(",", AudioSource.played));
				Assert.Equal(100, Number(run.Screen, "tfScoreTotal"));
				Assert.Equal(counter - 1, Number(run.Screen, "tfZombieCounter"));

				GameObject gfx = z.GetComponent<NPC_Blink>().gfx;
				bool blinked = false;
				// blinked is set on any frame where the zombie is active with its graphics hidden;
				// the wait ends once it has blinked and then gone inactive.
				Assert.True(Until(run, () => (blinked |= z.gameObject.activeSelf && !gfx.activeSelf) && !z.gameObject.activeSelf, 6));
				Assert.True(blinked);
				Assert.DoesNotContain(z, Zombies(run));
			}
		}

		[Fact]
		public void AHitZombieFlashesRedOnItsOwnSkinOnly()
		{
			using (Run run = Playing(1))
			{
				Character z = Await(run, OnRoof);
				Aim(run, z);
				Assert.True(Until(run, () => z.GetComponentsInChildren<SkinnedMeshRenderer>().Any(r => r.material.color == Color.red), 1));
				Assert.DoesNotContain(Zombies(run).Where(c => c != z).SelectMany(c => c.GetComponentsInChildren<SkinnedMeshRenderer>()), r => r.material.color == Color.red);
			}
		}

		[Fact]
		public void TheShotgunFiresThreePelletsThatLoseDamageTheLongerTheyFly()
		{
			// Medium: 160 of health, more than three full pellets take
			using (Run run = Playing(3, "dif1 1", "diff 1"))
			{
				Character z = Await(run, c => OnRoof(c) && c.DistanceFromPlayer > 3);
				Swap(run, 3);
				AudioSource.played.Clear();
				Aim(run, z, false);
				// Right after the press, before the release: three unparented projectiles are the
				// three pellets in flight.
				Assert.Equal(3, EngineLoop.FindAll<Projectile>().Count(q => q.transform.parent == null));
				Assert.Contains("shotGun", AudioSource.played);

				// a pellet deals 45 when it hits within 0.175 s of flight, less after: a zombie 3 m away never takes whole 45s
				run.Do("up");
				float hp = 160;
				Until(run, () =>
				{
					// Rounded to drop float noise: a loss of exactly 45 or 90 would mean whole
					// pellets.
					if (Hp(z) < hp) Assert.NotEqual(0, Math.Round(hp - Hp(z), 2) % 45);
					hp = Hp(z);
					// Done once no unparented projectile is within 8 m of the origin.
					return !EngineLoop.FindAll<Projectile>().Any(q => q.transform.parent == null && q.transform.position.magnitude < 8);
				}, 1);
				// 160 - 3 x 45 = 25, so 26 or more means the pellets that hit lost damage, and 159
				// or less means one hit.
				Assert.InRange(Hp(z), 26, 159);
			}
		}

		[Fact]
		public void TheBazookasExplosionHurtsEveryZombieInItsRadiusAndShakesTheCamera()
		{
			using (Run run = Playing(2))
			{
				Character z = Await(run, OnRoof);
				Transform cam = Camera.main.transform, player = GameObject.FindGameObjectWithTag("Player").transform;
				// The camera rests at (0, 15, -16) from the world point 3.85 under the player: (0,
				// 11.15, -16) from the player.
				Vector3 rest = new Vector3(0, 15, -16) - new Vector3(0, 3.85f, 0);
				Assert.True((cam.position - player.position - rest).magnitude < 0.01f);
				Dictionary<Character, float> before = Zombies(run).ToDictionary(c => c, Hp);
				Swap(run, 2);
				AudioSource.played.Clear();
				Aim(run, z, false);
				Vector3 center = NewFx(run, "explosion", 1, "up").position;
				// Zombies between 2.3 and 2.7 m are not checked: that margin is the edge of the
				// blast.
				List<Character> near = before.Keys.Where(c => (c.transform.position - center).magnitude < 2.3f).ToList();
				Assert.Contains(z, near);
				Assert.All(near, c => Assert.True(Hp(c) < before[c]));
				Assert.All(before.Keys.Where(c => (c.transform.position - center).magnitude > 2.7f), c => Assert.Equal(before[c], Hp(c)));
				Assert.Contains("bazooka", AudioSource.played);
				Assert.Contains(AudioSource.played, s => s.StartsWith("explosions"));

				// the explosion shakes the camera off its place behind the player more than a shot does
				float shake = 0;
				// The largest offset over 0.4 s; 0.06 is more than a shot moves the camera.
				Until(run, () => (shake = Mathf.Max(shake, (cam.position - player.position - rest).magnitude)) > 0.06f, 0.4f);
				Assert.True(shake > 0.06f);
			}
		}

		[Fact]
		public void TheFrostCannonFreezesAZombieIntoAnIceCubeThatASecondShotShatters()
		{
			using (Run run = Playing(1))
			{
				Character z = Await(run, OnRoof);
				Swap(run, 8);
				AudioSource.played.Clear();
				Aim(run, z);
				Assert.True(Until(run, () => z.IsFrozen, 1));
				// The frost shot takes 60: 120 - 60 = 60.
				Assert.Equal(60, Hp(z));
				FrozenCube cube = z.GetComponentInChildren<FrozenCube>();
				Assert.True(cube.IsCubeActive);
				Assert.Contains("frostChannon", AudioSource.played);
				Assert.Contains("freezing", AudioSource.played);
				Vector3 at = z.transform.position;
				run.Do("wait 0.5");
				// A frozen zombie does not move.
				Assert.Equal(at, z.transform.position);

				Aim(run, z);
				Assert.True(Until(run, () => z.IsDead, 1));
				Assert.True(z.IsDeadFrozen);
				Assert.False(cube.IsCubeActive);
				Assert.Single(Fx("iceExplosion"));
			}
		}

		[Fact]
		public void TheFlamethrowerSetsAZombieBurningTickByTick()
		{
			using (Run run = Playing(1))
			{
				Swap(run, 7);
				Character z = Await(run, OnRoof);
				AudioSource.played.Clear();
				Aim(run, z);
				Assert.True(Until(run, () => Hp(z) < 120, 1));
				Assert.Contains("flamethower", AudioSource.played);
				Assert.Contains(z.GetComponentsInChildren<ParticleSystem>(), p => p.name == "burnFX(Clone)");
				// 12 of the flame and a first burn tick of 4, then a tick every half second (OnBurnDamage)
				Assert.Equal(104, Hp(z));
				run.Do("wait 1.3");
				// Two more ticks of 4 in 1.3 s: 104 - 8 = 96.
				Assert.Equal(96, Hp(z));
				// for 6 s
				run.Do("wait 4.5");
				// After about 6 s of burning the ticks have stopped, so a further second takes
				// nothing.
				float burnt = Hp(z);
				run.Do("wait 1");
				Assert.Equal(burnt, Hp(z));
				Assert.DoesNotContain(z.GetComponentsInChildren<ParticleSystem>(), p => p.name == "burnFX(Clone)");
			}
		}

		[Fact]
		public void TheFlamethrowerShotAtTheGroundLightsAFlamePoolThere()
		{
			using (Run run = Playing(1))
			{
				Swap(run, 7);
				Vector3 p = Camera.main.WorldToScreenPoint(new Vector3(-8, 0, 6));
				run.Do(string.Format(CultureInfo.InvariantCulture, "mouse {0} {1}", p.x, p.y), "down", "up");
				FlamePool pool = null;
				Assert.True(Until(run, () => (pool = EngineLoop.FindAll<FlamePool>().FirstOrDefault(f => f.IsFlameActive)) != null, 2));
				Assert.True((pool.transform.position - new Vector3(-8, 0, 6)).magnitude < 1);
			}
		}

		[Fact]
		public void TheAlienBlasterChargesWhileTheButtonIsHeldAndBlastsAllAroundOnRelease()
		{
			using (Run run = Playing(1))
			{
				WeaponsManager weapons = Swap(run, 9);
				Character z = Await(run, OnRoof);

				// a tap: a small shot
				Aim(run, z);
				// No input lines: a 1 s wait in which a tap must bring no explosion.
				Assert.Null(NewFx(run, "explosion", 1));
				// Hurt by the tap, but not killed.
				Assert.InRange(Hp(z), 80, 119);

				// held: it charges and nothing flies until the release, then a full blast
				AudioSource.played.Clear();
				Aim(run, z, false);
				float hp = Hp(z);
				run.Do("wait 1.6");
				Assert.True(weapons.IsAlienBlasting());
				Assert.Contains("blasterCharge", AudioSource.played);
				Assert.DoesNotContain("blasterShot", AudioSource.played);
				Assert.Equal(hp, Hp(z));
				Dictionary<Character, float> before = Zombies(run).ToDictionary(c => c, Hp);
				Vector3 center = NewFx(run, "explosion", 1, "up").position;
				// 1 is a full charge.
				Assert.Equal(1, weapons.LastAlienBlasterScale);
				Assert.Contains("blasterShot", AudioSource.played);
				Assert.Contains(before.Keys, c => Hp(c) < before[c]);
				Assert.All(before.Keys.Where(c => (c.transform.position - center).magnitude < 3.8f), c => Assert.True(Hp(c) < before[c]));
			}
		}

		[Fact]
		public void TheHudShowsTheWeaponAndItsAmmoAndThePistolComesBackWhenItIsEmpty()
		{
			using (Run run = Playing(1))
			{
				pumpkin.display.MovieClip ammo = Hud(run, "mcWeapon1").getChildByName<pumpkin.display.MovieClip>("mcAmmo");
				Assert.Contains("mcWeaponFrames [Pistol]", run.Screen);
				Assert.False(ammo.visible);
				WeaponsManager weapons = Swap(run, 3);
				Assert.Contains("mcWeaponFrames [Shotgun]", run.Screen);
				Assert.True(ammo.visible);

				// shots at the far ground: each takes one of the twelve
				Vector3 p = Camera.main.WorldToScreenPoint(new Vector3(0, 0, 25));
				// Each shot takes one of twelve, and the bar is left/12 wide: 11/12 after the
				// first, 0 after the last.
				for (int left = 11; left >= 0; left--)
				{
					run.Do(string.Format(CultureInfo.InvariantCulture, "mouse {0} {1}", p.x, p.y), "down", "up");
					Assert.Equal(left / 12f, ammo.getChildByName<pumpkin.display.MovieClip>("mcAmmoFill").scaleX, 3);
				}
				// The empty shotgun stays in hand at first; the pistol comes back within 1.5 s.
				Assert.Equal(WeaponsManager.WeaponTypes.Shotgun, weapons.CurrentWeaponData.weaponType);
				Assert.True(Until(run, () => weapons.CurrentWeaponData.weaponType == WeaponsManager.WeaponTypes.Pistol, 1.5f));
				Assert.Contains("mcWeaponFrames [Pistol]", run.Screen);
				Assert.False(ammo.visible);
			}
		}

		[Fact]
		public void AWeaponFromACrateStartsWithAFullAmmoBar()
		{
			using (Run run = Playing(1))
			{
				Swap(run, 3);
				Assert.Equal(1, Hud(run, "mcWeapon1").getChildByName<pumpkin.display.MovieClip>("mcAmmo").getChildByName<pumpkin.display.MovieClip>("mcAmmoFill").scaleX);
			}
		}

		static Projectile Thrown(string kind) { return EngineLoop.FindAll<Projectile>().FirstOrDefault(q => q.name.StartsWith(kind) && q.transform.parent == null); }

		[Fact]
		public void GrenadesMinesAndMolotovsAreThrownAndGrenadesAndMinesExplode()
		{
			using (Run run = Playing(2))
			{
				// a grenade leaves the hand on an arc and explodes at most 2.65 s later
				Character z = Await(run, OnRoof);
				Swap(run, 4);
				AudioSource.played.Clear();
				Aim(run, z);
				Assert.True(Until(run, () => Thrown("Grenade") != null, 1));
				Assert.Contains("throwing", AudioSource.played);
				// Above 4.5, higher than the roof at 3.85: it leaves the hand on an arc.
				Assert.True(Thrown("Grenade").transform.position.y > 4.5f);
				Assert.NotNull(NewFx(run, "explosion", 3));
				Assert.Contains(AudioSource.played, s => s.StartsWith("explosions"));

				// a mine goes off when it meets a zombie, with no fuse
				z = Await(run, OnRoof);
				Swap(run, 5);
				Aim(run, z);
				Projectile mine = null;
				Assert.True(Until(run, () => (mine = Thrown("Mine")) != null, 1));
				List<Transform> old = Fx("explosion");
				Vector3 at = Vector3.zero;
				// at keeps the last place the mine had while it had no parent, so it is where it
				// lay when it went off.
				Assert.True(Until(run, () => { if (mine.transform.parent == null) at = mine.transform.position; return Fx("explosion").Except(old).Any(); }, 6));
				Assert.Contains(Zombies(run), c => (c.transform.position - at).magnitude < 1.2f);

				// a molotov flies off on its arc too
				z = Await(run, OnRoof);
				Swap(run, 6);
				Aim(run, z);
				Projectile molotov = null;
				Assert.True(Until(run, () => (molotov = Thrown("Molotov")) != null, 1));
				float high = molotov.transform.position.y;
				// Down 1 m from where it was first seen.
				Assert.True(Until(run, () => molotov.transform.position.y < high - 1, 2));
			}
		}

		[Fact]
		public void AMineThrownOnTheRoofStopsThereAndWaits()
		{
			using (Run run = Playing(1))
			{
				Swap(run, 5);
				Vector3 p = Camera.main.WorldToScreenPoint(new Vector3(2, 3.85f, 2));
				run.Do(string.Format(CultureInfo.InvariantCulture, "mouse {0} {1}", p.x, p.y), "down", "up", "wait 3");
				Projectile mine = Thrown("Mine");
				Vector3 at = mine.transform.position;
				run.Do("wait 1");
				Assert.Equal(at, mine.transform.position);
				// At rest on the roof, which is at 3.85.
				Assert.InRange(at.y, 3.8f, 4.3f);
			}
		}

		const string Expert = "diff 3";

		[Fact]
		public void AShieldersShieldStopsPistolBulletsUntilItDropsIt()
		{
			// Medium brings shielders; one drops its shield 6.3 m from the foot of the wall
			using (Run run = Playing(2, "dif1 1", "diff 1", "kbi 1"))
			{
				Character z = null;
				bool stopped = false;
				AudioSource.played.Clear();
				// Ends once a shield was seen to stop a bullet and then the same zombie dropped
				// it, or after 200 shots; with z still null, stopped is false and HasShield is
				// never read.
				for (int i = 0; i < 200 && !(stopped && !z.HasShield); i++)
				{
					if (z == null || !z.HasShield && !stopped)
					{
						// Farther than 6.8 m leaves it time to be shot before it drops the shield
						// at 6.3 m.
						z = Await(run, c => c.HasShield && c.DistanceFromTarget > 6.8f);
						Approach(run, z.transform.position);
					}
					float hp = Hp(z);
					Aim(run, z);
					run.Do("wait 0.1");
					// The shield fell during this shot, so the shot may have hurt it: health is
					// not compared.
					if (!z.HasShield) continue;
					Assert.Equal(hp, Hp(z));
					stopped |= Fx("objectHit").Any(t => (t.position - z.transform.position).magnitude < 1.5f);
				}
				Assert.True(stopped);
				Assert.Contains(AudioSource.played, s => s.StartsWith("ricochet"));
				float left = Hp(z);
				Aim(run, z);
				Assert.True(Until(run, () => Hp(z) < left, 1));
				// Without its shield a pistol shot takes 40.
				Assert.Equal(left - 40, Hp(z));
			}
		}

		[Fact]
		public void AnExploderBlowsUpWhenItDiesAndHurtsWhatIsNear()
		{
			// Expert sends an exploder at once: it is shot on its way, before the others crowd the player
			using (Run run = Playing(1, "dif1 1", "dif2 1", "dif3 1", Expert, "kbi 1"))
			{
				// two rockets, then the pistol for the kill, which hurts nobody else
				Character z = Await(run, c => c.characterClass == Character.CharacterClasses.Exploder);
				// Rockets until 160 or less, so the kill comes from the pistol and only the
				// exploder's own blast hurts the others.
				for (int i = 0; i < 6 && Hp(z) > 160; i++)
				{
					Swap(run, 2);
					Aim(run, z, false);
					NewFx(run, "explosion", 1, "up");
				}
				Swap(run, 0);
				AudioSource.played.Clear();
				Dictionary<Character, float> before = null;
				Vector3 at = Vector3.zero;
				for (int i = 0; i < 25 && !z.IsDead; i++)
				{
					// Taken before every shot, so after the killing one these hold the health and
					// the place from just before it.
					before = Zombies(run).Where(c => c != z && !c.IsDead).ToDictionary(c => c, Hp);
					at = z.transform.position;
					float hp = Hp(z);
					Aim(run, z);
					Until(run, () => Hp(z) < hp, 0.4f);
				}
				Assert.True(z.IsDead);
				Assert.Single(Fx("exploderExplosion"));
				Assert.Contains("zombieExplosion", AudioSource.played);
				// its blast reaches 4.5 m
				Assert.Contains(before.Keys, c => Hp(c) < before[c]);
				// 4.2 and 4.8 leave a margin on each side of 4.5 m.
				Assert.All(before.Keys.Where(c => (c.transform.position - at).magnitude < 4.2f), c => Assert.True(Hp(c) < before[c]));
				Assert.All(before.Keys.Where(c => (c.transform.position - at).magnitude > 4.8f), c => Assert.Equal(before[c], Hp(c)));
			}
		}

		// mouse controls: a click on the roof where it is nearest to there, and the walk to it
		static void Approach(Run run, Vector3 there)
		{
			// Clamped to the roof, 3.4 m each way in x and 2.4 m in z, at its height of 3.85; 1.2
			// s gives time for the walk.
			Vector3 p = Camera.main.WorldToScreenPoint(new Vector3(Mathf.Clamp(there.x, -3.4f, 3.4f), 3.85f, Mathf.Clamp(there.z, -2.4f, 2.4f)));
			run.Do(string.Format(CultureInfo.InvariantCulture, "mouse {0} {1}", p.x, p.y), "down", "up", "wait 1.2");
		}

		// shots at a thing beside the roof (the player walks to the edge for them) until done, for at most 8 s; a
		// zombie near the player would take the shot: that one is shot first
		static void Shoot(Run run, Transform thing, Func<bool> done)
		{
			float end = TimeManager.Instance.MasterSource.TotalTime + 8;
			while (!done() && TimeManager.Instance.MasterSource.TotalTime < end)
			{
				// A living zombie on the roof within 2 m would take the shot.
				if (Zombies(run).Any(c => !c.IsDead && c.transform.position.y > 3 && c.DistanceFromPlayer < 2)) run.ShootNearestZombie();
				// aimed where the screen shows the gem or crate, as a player of the host aims
				Match p = Regex.Match(run.Screen, "(?m)^(gem|crate) " + thing.name + " at (-?\\d+) (-?\\d+)");
				// Not on screen: shot already, or gone.
				if (!p.Success) break;
				run.Do("mouse " + p.Groups[2].Value + " " + p.Groups[3].Value, "down", "up");
			}
		}

		static Gem FallingGem(Run run, float seconds)
		{
			Gem gem = null;
			Assert.True(Until(run, () => (gem = EngineLoop.FindAll<Gem>().FirstOrDefault(g => g.IsActive)) != null, seconds));
			return gem;
		}

		[Fact]
		public void AGemFallsAtItsTimeAndShootingItCountsIt()
		{
			using (Run run = PlayingAfter(60, 1, "kbi 1"))
			{
				// GemsManager: 9 to 13 s after play begins, that wait x 0.8 on the map of the double gems (also after a minute
				// on the start page)
				AS2_GameManager game = run.Find<AS2_GameManager>("GameManagers");
				float start = game.StartGameplayTime;
				Gem gem = FallingGem(run, 15);
				Assert.True(game.IsDoubleGem);
				// 0.8 x 9 = 7.2 to 0.8 x 13 = 10.4, plus 0.1 for the frame on which it is seen.
				Assert.InRange(TimeManager.Instance.MasterSource.TotalTime - start, 0.8f * 9, 0.8f * 13 + 0.1f);
				Assert.True(gem.transform.position.y > 5);
				Assert.Contains("gemSpawned", AudioSource.played);

				AudioSource.played.Clear();
				Shoot(run, gem.transform, () => game.GemsTaken > 0);
				Assert.Equal(1, game.GemsTaken);
				Assert.False(gem.IsActive);
				Assert.Single(Fx("gemExplosion"));
				Assert.Contains("gemExplosion", AudioSource.played);
			}
		}

		[Fact]
		public void AnUntouchedGemBlinksAndVanishes()
		{
			using (Run run = Playing(1))
			{
				Gem gem = FallingGem(run, 15);
				float fell = TimeManager.Instance.MasterSource.TotalTime;
				Assert.True(Until(run, () => !gem.gfxMdl.activeSelf, 11));
				// The blinking starts 9.4 to 9.9 s after it fell; it vanishes 13.5 to 14.5 s
				// after.
				Assert.InRange(TimeManager.Instance.MasterSource.TotalTime - fell, 9.4f, 9.9f);
				Assert.True(gem.IsActive);
				Assert.True(Until(run, () => gem.gfxMdl.activeSelf, 0.5f));
				Assert.True(Until(run, () => !gem.IsActive, 4.5f));
				Assert.InRange(TimeManager.Instance.MasterSource.TotalTime - fell, 13.5f, 14.5f);
				Assert.Equal(0, run.Find<AS2_GameManager>("GameManagers").GemsTaken);
			}
		}

		[Fact]
		public void ABonusCrateParachutesInAndShootingTheFirstOneEverGivesTheAlienBlaster()
		{
			// mouse controls (kbi): a shot at a thing beside the roof makes the player walk to the edge for it
			using (Run run = Playing(1, "kbi 1"))
			{
				// the zombies near the player would take the shots: the roof is kept clear until the crate comes
				AS2_GameManager game = run.Find<AS2_GameManager>("GameManagers");
				WeaponsManager weapons = run.Find<WeaponsManager>("WeaponsManager");
				Bonus crate = null;
				// Zombies near the player are shot while waiting; with none, a wait moves game
				// time on.
				while ((crate = EngineLoop.FindAll<Bonus>().FirstOrDefault(b => b.IsActive)) == null && TimeManager.Instance.MasterSource.TotalTime < game.StartGameplayTime + 16)
				{
					if (!run.ShootNearestZombie()) run.Do("wait 0.1");
				}
				Assert.NotNull(crate);
				Assert.InRange(TimeManager.Instance.MasterSource.TotalTime - game.StartGameplayTime, 11, 16);
				Assert.True(crate.transform.position.y > 5);
				Assert.Contains("bonusSpawned", AudioSource.played);
				// A landed crate stands at exactly 0.
				Assert.True(Until(run, () => crate.transform.position.y == 0, 2));

				AudioSource.played.Clear();
				Shoot(run, crate.transform, () => weapons.CurrentWeaponData.weaponType != WeaponsManager.WeaponTypes.Pistol);
				Assert.Equal(WeaponsManager.WeaponTypes.AlienBlaster, weapons.CurrentWeaponData.weaponType);
				Assert.False(crate.IsActive);
				Assert.Contains("mcWeaponFrames [AlienBlaster]", run.Screen);
				Assert.Single(Fx("wood_big"));
				Assert.Contains("crash", AudioSource.played);
				Assert.Contains("change_weapon", AudioSource.played);
				// The first crate ever is saved as firstBonus, with a tab between key and value.
				Assert.Matches("(?m)^firstBonus\t1", System.IO.File.ReadAllText(System.IO.Path.Combine(run.Folder, "PlayerPrefs.txt")));
			}
		}

		/// <summary>
		/// A line of two spaces then [start] or [end]; \r? allows CRLF line ends.
		/// </summary>
		static bool Hint(Run run) { return Regex.IsMatch(run.Screen, @"(?m)^  \[(start|end)\]\r?$"); }

		[Fact]
		public void TheCleaverHitsTheNearestZombieThreeTimesALevelAndTheHudAndTheHintFollow()
		{
			using (Run run = Playing(1))
			{
				// zombies crowding the roof around the player bring up the hint (mcThinkAnim)
				Assert.False(Hint(run));
				Assert.True(Until(run, () => Hint(run), 15));
				// Two or more zombies on the roof within 3.75 m of the player.
				Assert.True(Zombies(run).Count(c => c.transform.position.y > 1.9f && c.DistanceFromPlayer < 3.75f) >= 2);

				for (int used = 1; used <= 3; used++)
				{
					Character z = Await(run, c => c.transform.position.y > 3.5f && c.DistanceFromPlayer < 1.8f);
					float hp = Hp(z);
					Assert.NotNull(NewFx(run, "axeExplosion", 3, "key Space"));
					// Easy: 100 a blow
					Assert.Equal(Mathf.Max(0, hp - 100), Hp(z));
					Assert.False(Hint(run));
					// One cleaver less in the HUD after each blow.
					Assert.Equal(3 - used, Regex.Matches(run.Screen, @"mcCleaver\d").Count);
					run.Do("wait 0.5");
				}

				// no fourth
				Character last = Await(run, c => c.transform.position.y > 3.5f && c.DistanceFromPlayer < 1.8f);
				float left = Hp(last);
				AudioSource.played.Clear();
				run.Do("key Space", "wait 2");
				// Neither the cleaver's sound nor a blow after the third.
				Assert.DoesNotContain("machete", AudioSource.played);
				Assert.Equal(left, Hp(last));
			}
		}
	}
}
