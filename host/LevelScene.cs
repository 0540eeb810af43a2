// The level scenes level_1 .. level_6 as the Unity project holds them, under LevelRoot: the roof the player stands
// on (y 3.85) inside an open area, the camera, the player with its weapons, the pool of zombies, their five spawners
// and wall targets, and the managers the level's scripts look up. Placeholder art; the values are scene data.
using System.Collections.Generic;
using UnityEngine;
using static Host.Scenes;

namespace Host
{
	public static class LevelScene
	{
		/// <summary>
		/// The roof's block (RoofSize, centered at Roof / 2) spans y 0..3.85, so its top face is at
		/// Roof. The platform's reference points, the walking plane, the player and the roof
		/// teleport point all sit at this height.
		/// </summary>
		const float Roof = 3.85f;
		/// <summary>
		/// Npcs builds this many zombies, Enemy_1..Enemy_24. Only Enemy_1 is tagged BossJailer.
		/// </summary>
		const int PoolSize = 24;
		const int IgnoreRaycast = 2;	// the layer rays pass through: the player and the shots, which do not meet each other

		// the roof's block: x -4..4, z -3..3
		static readonly Vector3 RoofSize = new Vector3(8, Roof, 6);

		/// <summary>
		/// The node of the level being built. Build sets it from scratch on each call, and every
		/// builder below hangs its objects under it.
		/// </summary>
		static GameObject level;

		// a chain of empty nodes, "a/b/c"; the last one
		static Transform Path(GameObject parent, string path)
		{
			Transform t = parent.transform;
			foreach (string part in path.Split('/'))
			{
				// Transform.Find reuses a node that is already there, and a new one is made only
				// when it is missing. So paths that share a prefix share their nodes: "a/b" then
				// "a/c" leaves one a holding b and c, and asking again for a path that exists
				// returns it without adding anything.
				Transform child = t.Find(part);
				t = child != null ? child : New(part, t.gameObject).transform;
			}
			return t;
		}

		/// <summary>
		/// Center and size are in the object's local space. Returning the collider lets callers
		/// chain on it, as with .enabled = false or .gameObject.AddComponent.
		/// </summary>
		static BoxCollider Box(GameObject g, Vector3 center, Vector3 size, bool trigger = false)
		{
			BoxCollider b = g.AddComponent<BoxCollider>();
			b.center = center;
			b.size = size;
			b.isTrigger = trigger;
			return b;
		}

		// a material with its own (blank) texture, both named after it
		static Material Mat(string name)
		{
			// Each call makes a new material, so no two models share one. Mesh names each model's
			// material after the model.
			Material m = new Material(Shader.Find("Diffuse"));
			m.name = name;
			m.mainTexture = new Texture();
			m.mainTexture.name = name;
			return m;
		}

		/// <summary>
		/// Used for frozen cubes, gems and bonus crates. Clips gives the explosion and ricochet
		/// slots two numbered variants each, e.g. objectExplosion1 and objectExplosion2.
		/// </summary>
		static ObjectSounds ObjectSounds(GameObject g)
		{
			ObjectSounds s = g.AddComponent<ObjectSounds>();
			s.launch = Clip("launch");
			s.crash = Clip("crash");
			s.hit = Clip("objectHit");
			s.grabbed = Clip("grabbed");
			s.landing = Clip("landing");
			s.freezing = Clip("freezing");
			s.ice_explosion = Clip("ice_explosion");
			s.explosion = Clips("objectExplosion", 2);
			s.ricochet = Clips("objectRicochet", 2);
			return s;
		}

		static ParticleSystem Particles(string name, GameObject parent)
		{
			// Returns the system rather than its object. Callers keep it in a field and reach the
			// object through .gameObject, as with burnFX.
			return New(name, parent).AddComponent<ParticleSystem>();
		}

		// a model: a mesh with one material
		static GameObject Mesh(string name, GameObject parent, bool skinned = false)
		{
			GameObject g = New(name, parent);
			// Characters' bodies and clothes get a SkinnedMeshRenderer. Props, weapons and hats
			// get a plain MeshRenderer.
			Renderer r = skinned ? (Renderer)g.AddComponent<SkinnedMeshRenderer>() : g.AddComponent<MeshRenderer>();
			r.materials = new[] { Mat(name) };
			return g;
		}

		static Animation Animations(GameObject g, params string[] looping)
		{
			Animation a = g.AddComponent<Animation>();
			// Each name becomes an empty clip registered under that name, and every clip set up
			// here loops.
			foreach (string name in looping)
			{
				AnimationClip clip = new AnimationClip();
				clip.wrapMode = WrapMode.Loop;
				a.AddClip(clip, name);
			}
			return a;
		}

		public static void Build(string name, GameObject root)
		{
			level = New(name, root);
			// The player and every projectile are put on this layer, so turning off collisions of
			// the layer with itself keeps shots from hitting the player who fires them. This is a
			// global physics setting, applied again on each build.
			Physics.IgnoreLayerCollision(IgnoreRaycast, IgnoreRaycast);
			// Geometry, Player, Camera, Npcs and Managers all parent their objects to level, so
			// level must be set before any of them run. Camera receives the player, so Player runs
			// first.
			Geometry();
			GameObject player = Player();
			Camera(player);
			Npcs();
			Managers(name == "level_6");
			// Three nodes with no components; only MovementCircle gets a tag.
			New("Root", level);
			New("testSphere4", level);
			New("MovementCircle", level, "MovementCircle");
		}

		static void Geometry()
		{
			GameObject platform = New("PlayerPlatform", level, "PlayerPlatform");
			PlayerPlatform pp = platform.AddComponent<PlayerPlatform>();
			// Center is the middle of the roof top. The two corners are 0.4 inside the roof's x
			// -4..4, z -3..3 on each side, giving x -3.6..3.6 and z -2.6..2.6.
			pp.centerRef = New("Center", platform, new Vector3(0, Roof, 0)).transform;
			pp.bottomLeftRef = New("BottomLeft", platform, new Vector3(-3.6f, Roof, -2.6f)).transform;
			pp.topRightRef = New("TopRight", platform, new Vector3(3.6f, Roof, 2.6f)).transform;
			Box(New("PlatformMdl", platform), new Vector3(0, Roof / 2, 0), RoofSize);

			// what the mouse points at: the roof to walk on, the plane the player looks over, the ground
			Box(New("ShootingPlane_WalkingPlane", level), new Vector3(0, Roof, 0), new Vector3(RoofSize.x, 0.02f, RoofSize.z), true);
			// A thin 60 x 60 trigger 1 unit above the roof top, at y 4.85.
			Box(New("LookAtPlane", level), new Vector3(0, Roof + 1, 0), new Vector3(60, 0.02f, 60), true);
			GameObject ground = New("Ground", level);
			ground.AddComponent<Ground>();
			// A box 1 high centered at y -0.5, so the ground's top face is at y 0.
			Box(ground, new Vector3(0, -0.5f, 0), new Vector3(60, 1, 60));
			// where thrown things bounce: the ground and the roof
			Box(New("GrenadeCollider", ground), new Vector3(0, 0.1f, 0), new Vector3(60, 0.2f, 60), true).gameObject.AddComponent<GrenadeGroundTrigger>();
			// Each GrenadeGroundTrigger is a 0.2-thick trigger lying just on its surface: y 0..0.2
			// over the ground, and y 3.85..4.05 over the roof's 8 x 6 area.
			Box(New("GrenadeCollider", platform), new Vector3(0, Roof + 0.1f, 0), new Vector3(RoofSize.x, 0.2f, RoofSize.z), true).gameObject.AddComponent<GrenadeGroundTrigger>();

			// Each wall is 1 thick and 4 high (center y 2, so y 0..4). With the top wall at z 10
			// and the bottom one at z -16, the enclosed area is x -15.5..15.5 and z -15.5..9.5.
			Box(New("Wall_left", level, new Vector3(-16, 0, 0), "Wall_left"), new Vector3(0, 2, 0), new Vector3(1, 4, 40));
			Box(New("Wall_right", level, new Vector3(16, 0, 0), "Wall_right"), new Vector3(0, 2, 0), new Vector3(1, 4, 40));
			Box(New("Wall_top", level, new Vector3(0, 0, 10), "Wall_top"), new Vector3(0, 2, 0), new Vector3(40, 4, 1));
			Box(New("Wall_bottom", level, new Vector3(0, 0, -16), "Wall_bottom"), new Vector3(0, 2, 0), new Vector3(40, 4, 1));
			New("PathGrid", level, "PathGrid").AddComponent<ObstacleGridComponent>();
		}

		static void Camera(GameObject player)
		{
			// The camera is 14 above and 14 behind the point it looks at, (0, 1, -2), so it looks
			// down at 45 degrees.
			GameObject cam = New("MainCamera", level, new Vector3(0, 15, -16), "MainCamera");
			cam.transform.LookAt(new Vector3(0, 1, -2));
			cam.AddComponent<Camera>().fieldOfView = 60;
			cam.AddComponent<AS2_CameraManager>();
			cam.AddComponent<FollowCharacter>();
			CameraShakeManager shakes = cam.AddComponent<CameraShakeManager>();
			// duration, noise, smooth time of each shake
			List<CameraShakeManager.Shake> list = new List<CameraShakeManager.Shake>();
			// One Shake is made per ShakeType value, in enum order. A type whose name contains
			// "Explosion" or "Big" gets the stronger data (0.4, 0.25, 0.05), and every other type
			// gets (0.15, 0.05, 0.03).
			foreach (CameraShakeManager.ShakeType type in System.Enum.GetValues(typeof(CameraShakeManager.ShakeType)))
			{
				CameraShakeManager.Shake shake = new CameraShakeManager.Shake();
				shake.type = type;
				bool big = type.ToString().Contains("Explosion") || type.ToString().Contains("Big");
				shake.data = big ? new FollowCharacter.ShakeData(0.4f, 0.25f, 0.05f) : new FollowCharacter.ShakeData(0.15f, 0.05f, 0.03f);
				list.Add(shake);
			}
			shakes.shakes = list.ToArray();
			shakes.relativeShakesRadius = 10;
			AS2_SoundsManager sounds = cam.AddComponent<AS2_SoundsManager>();
			sounds.bonusMoney = Clip("bonusMoney");
			sounds.bonusEnergy = Clip("bonusEnergy");
			sounds.bonusSpawned = Clip("bonusSpawned");
			sounds.gemSpawned = Clip("gemSpawned");
			sounds.hurryUp = Clip("hurryUp");
			sounds.energyLow = Clip("energyLow");
			sounds.specialReady = Clip("specialReady");
			sounds.posJingle = Clip("posJingle");
			sounds.negJingle = Clip("negJingle");
			sounds.ready = Clip("ready");
			sounds.go = Clip("go");
			sounds.ingameMusic = Clip("ingameMusic");
			// Clips numbers its variants from 1, so pianistHit gives pianistHit1 and pianistHit2,
			// and explosions gives explosions1..explosions3.
			sounds.pianistHit = Clips("pianistHit", 2);
			sounds.finalHit = Clip("finalHit");
			sounds.enteringBoss = Clip("enteringBoss");
			sounds.bats = Clip("bats");
			sounds.explosion = Clip("explosion");
			sounds.gemExplosion = Clip("gemExplosion");
			sounds.cannon = Clips("cannon", 2);
			sounds.explosions = Clips("explosions", 3);
			sounds.whistleBomb = Clip("whistleBomb");
			sounds.teleportClip = Clip("teleportClip");
			AS2_LevelSoundsManager levelSounds = cam.AddComponent<AS2_LevelSoundsManager>();
			// Three ambient clips, ambient1..ambient3, with random playback switched on.
			levelSounds.randomSounds = Clips("ambient", 3);
			levelSounds.randomSoundsEnabled = true;
			cam.AddComponent<FinalSceneCamera>();
			cam.AddComponent<InterpolatedTimeEffects>();
		}

		static PlayerSounds Sounds(GameObject g)
		{
			// Shared by the player and every zombie, since Npc also calls it. Each call makes new
			// clip objects, so no two characters share a clip.
			PlayerSounds s = g.AddComponent<PlayerSounds>();
			s.grunt = Clips("grunt", 2);
			s.fall = Clips("fall", 2);
			s.hit = Clips("hit", 2);
			s.death = Clips("death", 2);
			s.block = Clips("block", 2);
			s.swish = Clips("swish", 2);
			s.suffer = Clips("suffer", 3);
			s.playerYes = Clips("playerYes", 3);
			s.change_weapon = Clip("change_weapon");
			s.axeHit = Clip("axeHit");
			s.rage = Clip("rage");
			s.machete = Clip("machete");
			s.specialHit = Clip("specialHit");
			s.lancioBottiglia = Clip("lancioBottiglia");
			s.lancioOggetto = Clip("lancioOggetto");
			s.presaOggetto = Clip("presaOggetto");
			s.splash = Clip("splash");
			s.bossSpecial1 = Clip("bossSpecial1");
			s.bossSpecial2 = Clip("bossSpecial2");
			s.bossSpecial3 = Clip("bossSpecial3");
			s.finalBossCharge = Clip("finalBossCharge");
			s.bazooka = Clip("bazooka");
			s.machineGun = Clip("machineGun");
			s.handGun = Clip("handGun");
			s.shotGun = Clip("shotGun");
			s.throwing = Clip("throwing");
			s.flamethower = Clip("flamethower");
			s.frostChannon = Clip("frostChannon");
			s.blasterCharge = Clip("blasterCharge");
			s.blasterShot = Clip("blasterShot");
			s.girlCry = Clips("girlCry", 2);
			return s;
		}

		// the bones the scripts look up, under model
		static void Skeleton(GameObject g, string model)
		{
			// The head and the two hands hang from one spine and one neck. Path reuses nodes that
			// already exist, so the three calls build a single spine chain under model.
			string spine = model + "/Bip01/Bip01 Pelvis/Bip01 Spine/Bip01 Spine1/Bip01 Spine2";
			Path(g, spine + "/Bip01 Neck/Bip01 Head");
			Path(g, spine + "/Bip01 Neck/Bip01 L Clavicle/Bip01 L UpperArm/Bip01 L Forearm/Bip01 L Hand");
			Path(g, spine + "/Bip01 Neck/Bip01 R Clavicle/Bip01 R UpperArm/Bip01 R Forearm/Bip01 R Hand");
		}

		static void Face(GameObject g)
		{
			FacialExpressions_Behaviour face = g.AddComponent<FacialExpressions_Behaviour>();
			face.node_head = "Bip01 Head";
			face.face_normal = Mat("face_normal");
			face.face_sad = Mat("face_sad");
			face.face_angry = Mat("face_angry");
		}

		static GameObject Player()
		{
			// The player starts at the roof center, on the layer whose self-collisions Build turns
			// off.
			GameObject p = New("Player", level, new Vector3(0, Roof, 0), "Player");
			p.layer = IgnoreRaycast;
			Character c = p.AddComponent<Character>();
			c.characterClass = Character.CharacterClasses.Player;
			CharacterController cc = p.AddComponent<CharacterController>();
			// A center of 0.9 with height 1.8 makes the capsule span y 0..1.8, so the player's
			// feet are at its origin, on the roof top.
			cc.center = new Vector3(0, 0.9f, 0);
			cc.radius = 0.35f;
			cc.height = 1.8f;
			// Two separate skeletons are built, one under player_AS and one under player. headTr
			// below points into the player_AS one.
			Skeleton(p, "player_AS");
			Skeleton(p, "player");
			GameObject gfx = New("gfx", p);
			Mesh("player_body", gfx, true);
			BaseAnimations anims = p.AddComponent<BaseAnimations>();
			anims.playerAnimation = Animations(gfx, "Idle", "Run", "RunFast", "RunExplosive", "RunBurning", "Climb");
			// This string must match the head path Skeleton built. Path then finds the existing
			// node, but a differing string would silently create a new, unrelated chain.
			anims.headTr = Path(p, "player_AS/Bip01/Bip01 Pelvis/Bip01 Spine/Bip01 Spine1/Bip01 Spine2/Bip01 Neck/Bip01 Head");
			Face(p);
			p.AddComponent<PlayerKinematics>();
			PlayerInputs inputs = p.AddComponent<PlayerInputs>();
			// A flat curve: the value is 1 from key 0 to key 1.
			inputs.angularVelocity = new AnimationCurve(new Keyframe(0, 1), new Keyframe(1, 1));
			p.AddComponent<PlayerCombatLogic>();
			p.AddComponent<HealthManager>();
			Sounds(p);
			p.AddComponent<RageController>().rageStarsParticles = Particles("RageStars", p);
			p.AddComponent<Target>().targetType = Target.TargetTypes.Character;
			p.AddComponent<GrabbableItem>().grabbableType = GrabbableItem.GrabbableTypes.CharacterPLAYER;
			Cleaver cleaver = p.AddComponent<Cleaver>();
			cleaver.backCleaver = Mesh("backCleaver", gfx);
			cleaver.handCleaver = Mesh("handCleaver", gfx);
			// The grab point is 1.2 up and 0.4 forward, and both anchor fields share this one
			// transform.
			c.grabAnchorTr = New("GrabAnchor", p, new Vector3(0, 1.2f, 0.4f)).transform;
			c.objectAnchorBoneTr = c.grabAnchorTr;
			c.burnFX = Particles("burnFX", p);
			// The burn effect starts inactive.
			c.burnFX.gameObject.SetActive(false);
			Weapons(p);
			return p;
		}

		static void Weapons(GameObject player)
		{
			// Sits 0.3 right, 1.2 up and 0.3 forward of the player. Every weapon and its
			// projectiles are built under it.
			GameObject wm = New("WeaponsManager", player, new Vector3(0.3f, 1.2f, 0.3f), "WeaponsManager");
			WeaponsManager manager = wm.AddComponent<WeaponsManager>();
			List<WeaponsManager.WeaponData> datas = new List<WeaponsManager.WeaponData>();
			// type, damage, radius, push force, ammo
			object[,] table = {
				{ WeaponsManager.WeaponTypes.Pistol, 40f, 0f, 0.6f, 0 },
				{ WeaponsManager.WeaponTypes.Shotgun, 45f, 0f, 1.5f, 12 },
				{ WeaponsManager.WeaponTypes.Uzi, 25f, 0f, 0.4f, 60 },
				{ WeaponsManager.WeaponTypes.Bazooka, 220f, 2.5f, 3f, 6 },
				{ WeaponsManager.WeaponTypes.Grenades, 180f, 2.5f, 3f, 6 },
				{ WeaponsManager.WeaponTypes.Mines, 200f, 2.5f, 3f, 6 },
				{ WeaponsManager.WeaponTypes.Molotov, 60f, 1.5f, 0.5f, 6 },
				{ WeaponsManager.WeaponTypes.Flamethrower, 12f, 0f, 0.2f, 40 },
				{ WeaponsManager.WeaponTypes.FrostCannon, 60f, 0f, 0.3f, 15 },
				{ WeaponsManager.WeaponTypes.AlienBlaster, 60f, 0.6f, 0f, 10 },
			};
			// The table holds boxed values, so the casts below need exact types. A damage, radius
			// or push-force value written as 40 instead of 40f would box an int, and the (float)
			// unboxing would throw InvalidCastException. The ammo column must stay int.
			for (int i = 0; i < table.GetLength(0); i++)
			{
				WeaponsManager.WeaponData d = new WeaponsManager.WeaponData();
				d.weaponType = (WeaponsManager.WeaponTypes)table[i, 0];
				d.damage = (float)table[i, 1];
				d.radius = (float)table[i, 2];
				d.pushForce = (float)table[i, 3];
				d.maxAmmo = (int)table[i, 4];
				datas.Add(d);
				// Each of the ten rows also gets its weapon object, so weaponDatas and the
				// children of WeaponsManager come out in the same order.
				Weapon(wm, d.weaponType);
			}
			manager.weaponDatas = datas.ToArray();
			// the crates' weapons: six common ones, then the two rare ones (BonusManager's slots 2..9)
			manager.bonusWeapons = new[] {
				WeaponsManager.WeaponTypes.Bazooka, WeaponsManager.WeaponTypes.Shotgun, WeaponsManager.WeaponTypes.Grenades,
				WeaponsManager.WeaponTypes.Mines, WeaponsManager.WeaponTypes.Molotov, WeaponsManager.WeaponTypes.Flamethrower,
				WeaponsManager.WeaponTypes.FrostCannon, WeaponsManager.WeaponTypes.AlienBlaster };
		}

		static void Weapon(GameObject manager, WeaponsManager.WeaponTypes type)
		{
			// Names come from the enum: Pistol gets the child "Pistol", the model "PistolMdl", the
			// sound "PistolShot" and the variants "PistolExploded1" and "PistolExploded2".
			GameObject w = New(type.ToString(), manager);
			Weapon weapon = w.AddComponent<Weapon>();
			weapon.weaponMdl = Mesh(type + "Mdl", w).transform;
			weapon.muzzleFx = Particles("MuzzleFx", w);
			weapon.shellFx = Particles("ShellFx", w);
			WeaponSounds sounds = w.AddComponent<WeaponSounds>();
			sounds.weaponSound = Clip(type + "Shot");
			sounds.weaponExploded = Clips(type + "Exploded", 2);
			sounds.grenade_bounce = Clip("grenade_bounce");
			// A single start point, 0.5 forward, that all eight projectiles of this weapon share.
			Transform anchor = New("StartAnchor", w, new Vector3(0, 0, 0.5f)).transform;
			bool thrown = type == WeaponsManager.WeaponTypes.Grenades || type == WeaponsManager.WeaponTypes.Mines || type == WeaponsManager.WeaponTypes.Molotov;
			// Mines gives MineProjectile1..8, Molotov gives MolotovProjectile1..8, Grenades gives
			// GrenadeProjectile1..8, and every other weapon plain Projectile1..8.
			string prefix = type == WeaponsManager.WeaponTypes.Mines ? "Mine" : type == WeaponsManager.WeaponTypes.Molotov ? "Molotov" : thrown ? "Grenade" : "";
			// Eight projectiles per weapon, so eighty in all across the ten weapons, each starting
			// at the anchor's place.
			for (int i = 0; i < 8; i++)
			{
				GameObject p = New(prefix + "Projectile" + (i + 1), w, new Vector3(0, 0, 0.5f));
				p.layer = IgnoreRaycast;
				Mesh("Ammo", p);
				Rigidbody rb = p.AddComponent<Rigidbody>();
				// Projectiles start kinematic and without gravity.
				rb.isKinematic = true;
				rb.useGravity = false;
				SphereCollider sc = p.AddComponent<SphereCollider>();
				sc.radius = 0.1f;
				// Thrown kinds get a solid sphere, and the others a trigger.
				sc.isTrigger = !thrown;
				p.AddComponent<TrailRenderer>();
				Projectile projectile = p.AddComponent<Projectile>();
				// All three thrown kinds count as Grenade, Bazooka shots are Rocket, and every
				// other weapon fires Shot. The same thrown flag chooses GrenadePhysics or
				// ProjectilePhysics below.
				projectile.type = thrown ? Projectile.ProjectileTypes.Grenade : type == WeaponsManager.WeaponTypes.Bazooka ? Projectile.ProjectileTypes.Rocket : Projectile.ProjectileTypes.Shot;
				if (thrown) p.AddComponent<GrenadePhysics>().startAnchorTr = anchor;
				else p.AddComponent<ProjectilePhysics>().startAnchorTr = anchor;
				// Every projectile gets the bounce clip, thrown or not.
				p.AddComponent<WeaponSounds>().grenade_bounce = Clip("grenade_bounce");
			}
		}

		static void Npcs()
		{
			GameObject manager = New("NPCsManager", level, "NPCsManager");
			NPCsManager npcs = manager.AddComponent<NPCsManager>();
			manager.AddComponent<NPCsWaves>();
			manager.AddComponent<NPCsSetupper>();
			NPCSoundsSetupper sounds = manager.AddComponent<NPCSoundsSetupper>();
			sounds.npcWalkings = Clips("npcWalking", 3);
			sounds.npcDeath = Clips("npcDeath", 3);
			sounds.npcAttack = Clips("npcAttack", 3);
			sounds.bossWalkings = Clips("bossWalking", 2);
			sounds.bossDeath = Clips("bossDeath", 2);
			sounds.bossAttack = Clips("bossAttack", 2);
			sounds.zombieExplosion = Clip("zombieExplosion");
			MaterialRepository materials = manager.AddComponent<MaterialRepository>();
			materials.genericSkin = Mat("genericSkin");
			materials.doctorSkin = Mat("doctorSkin");
			materials.cemeterySkin = Mat("cemeterySkin");
			materials.farmerSkin = Mat("farmerSkin");
			materials.genericCloth_1 = Mat("genericCloth_1");
			materials.genericCloth_2 = Mat("genericCloth_2");
			materials.genericCloth_3 = Mat("genericCloth_3");
			materials.doctorCloth = Mat("doctorCloth");
			materials.farmerCloth = Mat("farmerCloth");
			materials.cemeteryCloth = Mat("cemeteryCloth");
			materials.scientistCloth = Mat("scientistCloth");

			// the five sides the zombies come from, each with the targets at the foot of the wall it climbs
			// (a target stands inside the block, its forward into it, so that a zombie touches the wall first)
			npcs.WSpawner = New("WSpawner", manager, new Vector3(-9, 0, 0)).transform;
			// The spawners mirror each other in x: W and E at x ±9, SW and SE at (±8, -7), S at z
			// -8. All are at ground level.
			npcs.SWSpawner = New("SWSpawner", manager, new Vector3(-8, 0, -7)).transform;
			npcs.SSpawner = New("SSpawner", manager, new Vector3(0, 0, -8)).transform;
			npcs.SESpawner = New("SESpawner", manager, new Vector3(8, 0, -7)).transform;
			npcs.ESpawner = New("ESpawner", manager, new Vector3(9, 0, 0)).transform;
			// Three targets spaced 1.5 apart along z, at z -1.5, 0 and 1.5. They sit 1 inside the
			// roof's x = -4 edge and face +x.
			npcs.WTargets = Targets(manager, "W", new Vector3(-3, 0, 0), Vector3.right, Vector3.forward, 3);
			npcs.ETargets = Targets(manager, "E", new Vector3(3, 0, 0), Vector3.left, Vector3.forward, 3);
			// The south row is at z -2, 1 inside the roof's z = -3 edge, spread along x.
			npcs.STargets = Targets(manager, "S", new Vector3(0, 0, -2), Vector3.forward, Vector3.right, 3);
			npcs.SWTargets = Targets(manager, "SW", new Vector3(-2.5f, 0, -2), Vector3.forward, Vector3.right, 2);
			npcs.SETargets = Targets(manager, "SE", new Vector3(2.5f, 0, -2), Vector3.forward, Vector3.right, 2);
			// A single target for each boss side, standing at ground level outside the roof block.
			npcs.SWBossTargets = Targets(manager, "SWBoss", new Vector3(-6, 0, -6), Vector3.forward, Vector3.right, 1);
			npcs.SEBossTargets = Targets(manager, "SEBoss", new Vector3(6, 0, -6), Vector3.forward, Vector3.right, 1);
			npcs.SBossTargets = Targets(manager, "SBoss", new Vector3(0, 0, -7), Vector3.forward, Vector3.right, 1);

			// Only Enemy_1 gets the BossJailer tag, which chooses its model and its bomb in Npc.
			for (int i = 0; i < PoolSize; i++) Npc(manager, "Enemy_" + (i + 1), i == 0 ? "BossJailer" : "Untagged");
		}

		static Target[] Targets(GameObject parent, string side, Vector3 center, Vector3 forward, Vector3 along, int count)
		{
			Target[] targets = new Target[count];
			for (int i = 0; i < count; i++)
			{
				// The offset 1.5 * (i - (count - 1) / 2) centers the row on center. Count 3 gives
				// -1.5, 0 and 1.5; count 2 gives -0.75 and 0.75; count 1 gives 0.
				GameObject t = New(side + "Target" + (i + 1), parent, center + along * (1.5f * (i - (count - 1) * 0.5f)));
				// Looking at a point one step along forward turns the target's own forward to that
				// world direction.
				t.transform.LookAt(t.transform.position + forward);
				targets[i] = t.AddComponent<Target>();
			}
			return targets;
		}

		static void Npc(GameObject manager, string name, string tag)
		{
			// Zombies start 10 below the ground's top face.
			GameObject n = New(name, manager, new Vector3(0, -10, 0), tag);
			Character c = n.AddComponent<Character>();
			c.characterClass = Character.CharacterClasses.Zombie;
			CharacterController cc = n.AddComponent<CharacterController>();
			// The capsule spans y 0..1.2, smaller than the player's 1.8.
			cc.center = new Vector3(0, 0.6f, 0);
			cc.radius = 0.25f;
			cc.height = 1.2f;
			GameObject hitbox = New("EnemyHitBox_shootable", n, new Vector3(0, 0.9f, 0));
			// A trigger 0.5 x 1 x 0.5 centered 0.9 up, so it covers y 0.4..1.4 of the zombie.
			c.hitbox = Box(hitbox, Vector3.zero, new Vector3(0.5f, 1f, 0.5f), true);
			// c.tag is the tag New gave the object, so only Enemy_1 gets the giant_zombie
			// skeleton. Every zombie also gets a "player" skeleton, like the player.
			string model = c.tag == "BossJailer" ? "giant_zombie" : "zombie_01";
			Skeleton(n, model);
			Skeleton(n, "player");
			GameObject gfx = New("gfx", n);
			Mesh("zombie_body", gfx, true);
			Mesh("zombie_cloth", gfx, true);
			n.AddComponent<NPC_Blink>().gfx = gfx;
			BaseAnimations anims = n.AddComponent<BaseAnimations>();
			anims.playerAnimation = Animations(gfx, "Idle", "Run", "RunFast", "RunExplosive", "RunBurning", "Climb");
			// Built from the same model string Skeleton used, so Path finds the existing head
			// node.
			anims.headTr = Path(n, model + "/Bip01/Bip01 Pelvis/Bip01 Spine/Bip01 Spine1/Bip01 Spine2/Bip01 Neck/Bip01 Head");
			Face(n);
			n.AddComponent<PlayerKinematics>();
			n.AddComponent<PlayerCombatLogic>();
			n.AddComponent<HealthManager>();
			n.AddComponent<NPC_AI_Behaviour>();
			n.AddComponent<SteeringAgentComponent>();
			n.AddComponent<NavigationAgentComponent>();
			n.AddComponent<Target>().targetType = Target.TargetTypes.Character;
			n.AddComponent<GrabbableItem>().grabbableType = GrabbableItem.GrabbableTypes.CharacterNPC;
			SkinDamageFx skin = n.AddComponent<SkinDamageFx>();
			// The list of original materials starts empty, and the damage list holds one new
			// material.
			skin.originalMaterials = new List<Material>();
			skin.damageMaterials = new List<Material> { Mat("damage") };
			NPCSounds sounds = n.AddComponent<NPCSounds>();
			sounds.ricochet = Clips("ricochet", 2);
			sounds.hit = Clip("npcHit");
			sounds.bigHit = Clip("npcBigHit");
			sounds.explosion = Clip("npcExplosion");
			sounds.bombWhistle = Clip("bombWhistle");
			sounds.bombGround = Clip("bombGround");
			sounds.iceRicochet = Clip("iceRicochet");
			// Zombies also get the full PlayerSounds set.
			Sounds(n);
			n.AddComponent<NPCPositionUpdater>();
			c.grabAnchorTr = New("GrabAnchor", n, new Vector3(0, 1, 0.3f)).transform;
			c.objectAnchorBoneTr = c.grabAnchorTr;
			c.burnFX = Particles("burnFX", n);
			Particles("fire", c.burnFX.gameObject);
			Particles("smoke", c.burnFX.gameObject);
			// fire and smoke are children of burnFX, so deactivating burnFX deactivates them as
			// well.
			c.burnFX.gameObject.SetActive(false);
			// only the boss holds a bomb to throw
			if (tag == "BossJailer") c.bossBombGfx = Mesh("BossBombGfx", gfx);
		}

		/// <summary>
		/// Build passes true only for level_6, which alone gets a TeleportingManager.
		/// </summary>
		static void Managers(bool teleports)
		{
			GameObject objects = New("ObjectsManager", level, "ObjectsManager");
			objects.AddComponent<ObjectsManager>();

			GameObject hats = New("HatManager", level);
			HatManager hatManager = hats.AddComponent<HatManager>();
			hatManager.HatPrefabRunner = Mesh("HatRunner", hats);
			hatManager.HatPrefabDoctor = Mesh("HatDoctor", hats);
			hatManager.HatPrefabFarmer_1 = Mesh("HatFarmer_1", hats);
			hatManager.HatPrefabFarmer_2 = Mesh("HatFarmer_2", hats);
			hatManager.HatPrefabCemetery_1 = Mesh("HatCemetery_1", hats);
			hatManager.HatPrefabCemetery_2 = Mesh("HatCemetery_2", hats);
			hatManager.HatPrefabGeneric_1 = Mesh("HatGeneric_1", hats);
			hatManager.HatPrefabGeneric_2 = Mesh("HatGeneric_2", hats);
			hatManager.HatPrefabChristmas = Mesh("HatChristmas", hats);
			hatManager.HatPrefabElfic = Mesh("HatElfic", hats);
			hatManager.HatPrefabTeleporter = Mesh("HatTeleporter", hats);
			hatManager.HatPrefabPlayer = Mesh("HatPlayer", hats);
			hatManager.NumHatsRunner = 6;
			hatManager.NumHatsPlayer = 1;
			hatManager.NumHatsZombie = 12;
			hatManager.NumHatsTeleporter = 4;
			// Mesh leaves every hat active. Deactivating every child of HatManager keeps all
			// twelve hats hidden.
			foreach (Transform t in hats.transform) t.gameObject.SetActive(false);

			GameObject hair = New("HairManager", level);
			HairManager hairManager = hair.AddComponent<HairManager>();
			hairManager.HairPrefab = Mesh("Hair", hair);
			hairManager.HairPrefabRunner = Mesh("HairRunner", hair);
			hairManager.HairPrefabExploder = Mesh("HairExploder", hair);
			hairManager.HairPrefabHairs = Mesh("Hairs", hair);
			hairManager.poolDimension = 8;
			hairManager.poolRunnerDimension = 6;
			hairManager.poolExploderDimension = 6;
			hairManager.poolHairsDimension = 8;
			// The same for the four hair models.
			foreach (Transform t in hair.transform) t.gameObject.SetActive(false);

			GameObject mustaches = New("MustacheManager", level);
			MustacheManager mustacheManager = mustaches.AddComponent<MustacheManager>();
			mustacheManager.MustachePrefab = Mesh("Mustache", mustaches);
			// There is only one mustache model, so it is deactivated directly.
			mustacheManager.MustachePrefab.SetActive(false);
			mustacheManager.numMustaches = 8;

			GameObject shields = New("ShieldsManager", level);
			shields.AddComponent<ShieldsManager>();
			for (int i = 0; i < 4; i++)
			{
				GameObject s = Mesh("Shield" + (i + 1), shields);
				// Four shields, each set to the Shielder class.
				s.AddComponent<Shield>().characterType = Character.CharacterClasses.Shielder;
			}

			GameObject flames = New("FlamePoolsManager", level);
			flames.AddComponent<FlamePoolsManager>();
			for (int i = 0; i < 6; i++)
			{
				GameObject f = New("FlamePool" + (i + 1), flames);
				// A trigger 1.5 wide and 1 high (y 0..1), built disabled.
				Box(f, new Vector3(0, 0.5f, 0), new Vector3(1.5f, 1, 1.5f), true).enabled = false;
				f.AddComponent<FlamePool>().flamesFx = Particles("Flames", f);
			}

			GameObject cubes = New("FrozenCubesManager", level);
			cubes.AddComponent<FrozenCubesManager>();
			for (int i = 0; i < 6; i++)
			{
				GameObject f = New("FrozenCube" + (i + 1), cubes);
				FrozenCube cube = f.AddComponent<FrozenCube>();
				cube.flamesFx = Particles("Flames", f);
				cube.cubeMdl = Mesh("CubeMdl", f);
				ObjectSounds(f);
			}

			// the boss's bombs wait out of the way until thrown
			GameObject bombs = New("BossBombsManager", level, new Vector3(0, -20, 0));
			// The three bombs stay at the manager's origin, so they sit at y -20.
			bombs.AddComponent<BossBombsManager>();
			for (int i = 0; i < 3; i++)
			{
				GameObject b = New("BossBomb" + (i + 1), bombs);
				Rigidbody rb = b.AddComponent<Rigidbody>();
				rb.isKinematic = true;
				b.AddComponent<SphereCollider>().radius = 0.3f;
				b.AddComponent<BossBomb>();
				Mesh("BossBombMdl", b);
				New("BossBombMarker", b).AddComponent<BossBombMarker>();
			}

			GameObject gems = New("GemsManager", level);
			// Spawners always uses the same four places, so gem spawners and bonus spawners share
			// coordinates under their own parents.
			gems.AddComponent<GemsManager>().bonusSpawners = Spawners(gems, "GemSpawner", 4);
			for (int i = 0; i < 3; i++)
			{
				// Gems start 10 below the ground's top face. Without gravity their rigidbodies
				// stay at rest unless something moves them.
				GameObject g = New("Gem" + (i + 1) + "_shootable", gems, new Vector3(0, -10, 0));
				Rigidbody rb = g.AddComponent<Rigidbody>();
				rb.useGravity = false;
				g.AddComponent<SphereCollider>().radius = 0.3f;
				g.AddComponent<TrailRenderer>();
				Gem gem = g.AddComponent<Gem>();
				gem.gfxMdl = Mesh("GemMdl", g);
				gem.blades = Particles("Blades", g);
				g.AddComponent<GemPositionUpdater>();
				ObjectSounds(g);
			}

			GameObject bonuses = New("BonusManager", level);
			bonuses.AddComponent<BonusManager>().bonusSpawners = Spawners(bonuses, "BonusSpawner", 4);
			for (int i = 0; i < 2; i++)
			{
				GameObject b = New("Bonus" + (i + 1) + "_shootable", bonuses, new Vector3(0, -10, 0));
				b.AddComponent<BoxCollider>().size = new Vector3(0.6f, 0.6f, 0.6f);
				Bonus bonus = b.AddComponent<Bonus>();
				bonus.gfxMdl = Mesh("CrateMdl", b);
				bonus.parachuteMdl = Mesh("ParachuteMdl", b);
				// One empty clip, Parachute_fly, is registered and also set as the Animation's
				// default clip.
				Animation a = bonus.parachuteMdl.AddComponent<Animation>();
				AnimationClip fly = new AnimationClip();
				a.AddClip(fly, "Parachute_fly");
				a.clip = fly;
				bonus.blades = Particles("Blades", b);
				ObjectSounds(b);
			}

			RainManager rain = New("RainManager", level).AddComponent<RainManager>();
			rain.rainClip = Clip("rain");
			rain.thunderClips = Clips("thunder", 2);
			// The flash plane is built as a child of the rain object.
			rain.flashPlane = Mesh("FlashPlane", rain.gameObject);

			if (teleports)
			{
				GameObject tm = New("TeleportingManager", level, "TeleportingManager");
				TeleportingManager teleporting = tm.AddComponent<TeleportingManager>();
				// The four teleport points reuse Spawners' places at y 6. The one roof point lies
				// on the roof top at (2.5, -2).
				teleporting.teleportPoints = Spawners(tm, "TeleportPoint", 4);
				teleporting.roofTeleportPoints = new[] { New("RoofTeleportPoint", tm, new Vector3(2.5f, Roof, -2)).transform };
			}
		}

		// points around the roof, where things drop in
		static Transform[] Spawners(GameObject parent, string name, int count)
		{
			// Four fixed places at y 6, which is 2.15 above the roof top.
			Vector3[] places = { new Vector3(-7, 6, -5), new Vector3(7, 6, -5), new Vector3(-6, 6, 3), new Vector3(6, 6, 3) };
			Transform[] spawners = new Transform[count];
			// i % places.Length wraps around, so a count above 4 would reuse places: a fifth
			// spawner would land on the first place. Every caller passes 4.
			for (int i = 0; i < count; i++) spawners[i] = New(name + (i + 1), parent, places[i % places.Length]).transform;
			return spawners;
		}
	}
}
