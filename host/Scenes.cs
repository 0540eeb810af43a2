// The scenes as the Unity project holds them: the objects, their components and the inspector values the game
// needs, with placeholder art (blank clips, empty prefabs). LevelRoot is the root of everything.
using pumpkin.display;
using UnityEngine;

namespace Host
{
	public static class Scenes
	{
		static GameObject prefabs;

		// an object at localPosition under parent (or at the root), with a tag
		internal static GameObject New(string name, GameObject parent, Vector3 localPosition, string tag = "Untagged")
		{
			GameObject g = new GameObject(name);
			g.tag = tag;
			if (parent != null) g.transform.parent = parent.transform;
			g.transform.localPosition = localPosition;
			return g;
		}

		internal static GameObject New(string name, GameObject parent, string tag = "Untagged")
		{
			return New(name, parent, Vector3.zero, tag);
		}

		// a placeholder sound, named after what it is
		internal static AudioClip Clip(string name)
		{
			AudioClip c = new AudioClip();
			c.name = name;
			return c;
		}

		internal static AudioClip[] Clips(string name, int count)
		{
			AudioClip[] clips = new AudioClip[count];
			for (int i = 0; i < count; i++) clips[i] = Clip(name + (i + 1));
			return clips;
		}

		// an empty prefab: kept under an inactive holder, as an asset that the game instantiates
		static GameObject Prefab(string name)
		{
			if (prefabs == null || !prefabs)
			{
				prefabs = new GameObject("Prefabs");
				prefabs.SetActive(false);
				Object.DontDestroyOnLoad(prefabs);
			}
			return New(name, prefabs);
		}

		// The boot scene: LevelRoot with the game managers and the interface.
		public static void BuildBoot()
		{
			prefabs = null;
			GameObject root = New("LevelRoot", null, "LevelRoot");
			root.AddComponent<LevelRoot>();

			GameObject managers = New("GameManagers", root, "GameManagers");
			managers.AddComponent<TimeManager>();
			managers.AddComponent<SoundsManager>();
			managers.AddComponent<AS2_GameManager>();
			managers.AddComponent<MovelistManager>();
			managers.AddComponent<LocalizationUtils>();
			EffectsManager effects = managers.AddComponent<EffectsManager>();
			effects.explosion = Prefab("explosion");
			effects.zombieDeath = Prefab("zombieDeath");
			effects.zombieDeathExploder = Prefab("zombieDeathExploder");
			effects.bossBombGround = Prefab("bossBombGround");
			effects.axeExplosion = Prefab("axeExplosion");
			effects.objectHit = Prefab("objectHit");
			effects.exploderExplosion = Prefab("exploderExplosion");
			effects.frozenHit = Prefab("frozenHit");
			effects.frozenMelt = Prefab("frozenMelt");
			effects.iceExplosion = Prefab("iceExplosion");
			effects.gemExplosion = Prefab("gemExplosion");
			effects.teleportFX = Prefab("teleportFX");
			effects.wood_little = Prefab("wood_little");
			effects.wood_big = Prefab("wood_big");
			effects.bottle = Prefab("bottle");
			effects.dust = Prefab("dust");
			effects.rage_aura = Prefab("rage_aura");
			effects.bonus_money = Prefab("bonus_money");
			effects.bonus_medKit = Prefab("bonus_medKit");
			managers.AddComponent<CharacterFxManager>().list = new CharacterFxManager.CharacterHitFx[0];
			managers.AddComponent<CheatsManager>();
			managers.AddComponent<NorronorAPIManager>();

			GameObject ui = New("Interface", root, "Interface");
			AS2_Interface ifc = ui.AddComponent<AS2_Interface>();
			ifc.cursors = new[] { new Texture() };
			AS2_OffgameSoundsManager offgameSounds = ui.AddComponent<AS2_OffgameSoundsManager>();
			offgameSounds.click = Clip("click");
			offgameSounds.clickUpgrade = Clip("clickUpgrade");
			offgameSounds.clickWeapon = Clip("clickWeapon");
			offgameSounds.music = Clip("music");
			offgameSounds.interfaceMusic = Clip("interfaceMusic");
			offgameSounds.endGame = Clip("endGame");
			offgameSounds.goOffgame = Clip("goOffgame");
			ui.AddComponent<UIFader>();
			ui.AddComponent<FlyerManager>();
			GameObject uiCamera = New("UICamera", ui);
			uiCamera.AddComponent<Camera>();
			uiCamera.AddComponent<MovieClipOverlayCameraBehaviour>();
		}

		// A level scene, built when the game loads it: its content goes under LevelRoot.
		public static void BuildLevel(string name)
		{
			LevelScene.Build(name, LevelRoot.Instance.gameObject);
		}
	}
}
