/*
 * Holds the nested data types the interface uses for saved progress, weapon upgrades, menu
 * selections and shop widgets, plus the methods that page through the out-of-game help popup and
 * show or hide it. PlayerPersistentData and WeaponData copy their fields to and from PlayerPrefs
 * under short string keys, loading on construction and writing back on Save.
 * PlayerPersistentData.Save also calls every weapon's Save and then flushes PlayerPrefs to disk.
 * InterfaceSelection and ShopWeapon read and change these objects: a shop purchase spends score or
 * gems, raises a WeaponData level and saves both. The help methods move helpCurrentPage between 1
 * and 3 and map it onto frames of mcHelpOffgame, picking the first frame from the keyboard
 * setting.
 */
using UnityEngine;
using System.Collections.Generic;
//============================================================
// AS2_Interface
//
//----------------------------------------------------------------
//============================================================

public partial class AS2_Interface : FiniteStateMachine {
	#region SubClasses

	public class StartLevelMessage {
		public int levelIndex;
		/// <summary>
		/// The true initializer never takes effect, because the only constructor always assigns
		/// this field.
		/// </summary>
		public bool goToStartPage = true;

		public StartLevelMessage(int _levelIndex, bool _goToStartPage) {
			levelIndex = _levelIndex;
			goToStartPage = _goToStartPage;
		}
	}

	/// <summary>
	/// Keeps the player's progress in memory and mirrors it to PlayerPrefs. Load runs from the
	/// constructor, and the field initializers act as defaults when no key is stored yet. Flags are
	/// ints so they can be stored with PlayerPrefs.SetInt.
	/// </summary>
	public class PlayerPersistentData {
		/// <summary>
		/// Per-level state: 0 locked, 1 unlocked, 2 unlocked with its unlock animation already
		/// shown. Load, Save and Reset start at index 1, so level 0 is never stored and takes this
		/// initializer's value on every run.
		/// </summary>
		private int[] levelsLocked = { 1, 0, 0, 0, 0, 0 };
		/// <summary>
		/// Highest difficulty index played per level, with -1 meaning none yet.
		/// </summary>
		private int[] levelsDiffPlayed = { -1, -1, -1, -1, -1, -1 };
		/// <summary>
		/// Same 0/1/2 encoding as levelsLocked, indexed by difficulty. Index 0 is not persisted, so
		/// it starts unlocked on every run.
		/// </summary>
		private int[] difficultLocked = { 1, 0, 0, 0 };
		private int[] difficultiesRecords = new int[4];

		private int currentLevel;
		private int totalScore;
		private int bestScore;
		private int totalGems;

		private int isFirstTime;
		/// <summary>
		/// Inverted flag: 0 means keyboard input, any other value means not keyboard, so the
		/// default 0 selects keyboard.
		/// </summary>
		private int isKeyboardInput;
		private int firstTimePlayingChristmas;
		private int firstTimePlayingArea51;
		private int canBuyChristmasLevelShowed;
		private int canBuyArea51LevelShowed;


		protected AS2_Interface interfaces;

		/// <summary>
		/// Weapon levels are read and changed in the WeaponData objects of this dictionary. Each
		/// WeaponData loads and saves its own level; Load here does not read them.
		/// </summary>
		private Dictionary<WeaponsManager.WeaponTypes, WeaponData> weaponsPersistentData;

		public PlayerPersistentData(AS2_Interface i) {
			interfaces = i;
			weaponsPersistentData = i.GetWeaponDatas();

			// Runs after the fields are initialized, so their initial values serve as the defaults
			// for missing keys.
			Load();
		}

		public bool CanBuyChristmasLevelShowed() {
			return (canBuyChristmasLevelShowed == 1);
		}

		public void SetCanBuyChristmasLevelShowed() {
			canBuyChristmasLevelShowed = 1;
		}

		public bool CanBuyArea51LevelShowed() {
			return (canBuyArea51LevelShowed == 1);
		}

		public void SetCanBuyArea51LevelShowed() {
			canBuyArea51LevelShowed = 1;
		}

		public bool IsFirstTimePlayingChristmas() {
			return (firstTimePlayingChristmas == 0);
		}

		public void SetFirstTimeChristmasPlayed() {
			firstTimePlayingChristmas = 1;
		}

		public bool IsFirstTimePlayingArea51() {
			return (firstTimePlayingArea51 == 0);
		}

		public void SetFirstTimeArea51Showed() {
			firstTimePlayingArea51 = 1;
		}

		public bool IsKeyboardInput() {
			return (isKeyboardInput == 0);
		}

		/// <summary>
		/// Stores the inverse of the argument; see the field's encoding.
		/// </summary>
		public void SetKeyboardInput(bool useKeyboard) {
			isKeyboardInput = useKeyboard ? 0 : 1;
		}

		/// <summary>
		/// A weapon level of 0 means the weapon is not bought yet.
		/// </summary>
		public bool IsAvailableWeapon(WeaponsManager.WeaponTypes t) {
			return (GetWeaponLevel(t) > 0);
		}

		/// <summary>
		/// The dictionary indexer throws KeyNotFoundException if the type has no entry.
		/// </summary>
		public int GetWeaponLevel(WeaponsManager.WeaponTypes t) {
			return weaponsPersistentData[t].weaponLevel;
		}

		public int GetDifficultyRecord(int idx) {
			return difficultiesRecords[idx];
		}

		public void SetDifficultyRecord(int idx, int score) {
			difficultiesRecords[idx] = score;
		}

		public void UpdateWeaponLevel(WeaponsManager.WeaponTypes t) {
			weaponsPersistentData[t].weaponLevel++;
		}

		public bool IsFirstTime() {
			return isFirstTime == 0;
		}

		public void SetFirstTimePlayed() {
			isFirstTime = 1;
		}

		public int GetTotalScore() {
			return totalScore;
		}

		public void SetTotalScore(int newTotalScore) {
			totalScore = newTotalScore;
		}

		public int GetTotalGems() {
			return totalGems;
		}

		public void SetTotalGems(int newTotalGems) {
			totalGems = newTotalGems;
		}

		public int GetCurrentLevel() {
			return currentLevel;
		}

		public void SetCurrentLevel(int _lvl) {
			currentLevel = _lvl;
		}

		/// <summary>
		/// Only state 0 counts as locked; both 1 and 2 are unlocked.
		/// </summary>
		public bool IsLockedDifficult(int diffId) {
			return (difficultLocked[diffId] == 0);
		}

		public void UpdateDifficultUnlocked(int diffId) {
			difficultLocked[diffId] = 1;
		}

		/// <summary>
		/// Setting state 2 also keeps IsLockedDifficult false, so the unlock animation plays at
		/// most once per unlock.
		/// </summary>
		public bool DifficultUnlockAnimShowed(int diffId) {
			return (difficultLocked[diffId] == 2);
		}

		public void SetDifficultUnlockAnimShowed(int diffId) {
			difficultLocked[diffId] = 2;
		}

		public bool IsLockedLevel(int level) {
			return (levelsLocked[level] == 0);
		}

		public void UpdateLevelUnlocked(int levelId) {
			levelsLocked[levelId] = 1;
		}

		public bool LevelUnlockAnimShowed(int levelId) {
			return (levelsLocked[levelId] == 2);
		}

		public void SetLevelUnlockAnimShowed(int levelId) {
			levelsLocked[levelId] = 2;
		}

		/// <summary>
		/// Only ever raises the stored value. Example: stored -1, call with 2 stores 2; a later
		/// call with 1 leaves 2.
		/// </summary>
		public void SetDifficultPlayedForLevel(int levelID, int diffID) {
			if (levelsDiffPlayed[levelID] < diffID) {
				levelsDiffPlayed[levelID] = diffID;
			}
		}

		public int GetMaxDifficultPlayedForLevel(int levelID) {
			return levelsDiffPlayed[levelID];
		}

		//==================================================
		// reset : resetta tutti i dati relativi al player
		//==================================================
		public void Reset() {
			// Zeroes the progress fields and writes them straight to PlayerPrefs. bestScore and
			// the Christmas, Area51 and can-buy flags are written with their current values. The
			// writes are not flushed here; PlayerPrefs.Save does that.
			Debug.Log("RESET PERSISTENT DATA");
			currentLevel = 0;
			totalScore = 0;
			totalGems = 0;
			isFirstTime = 0;
			isKeyboardInput = 0;
			PlayerPrefs.SetInt("cl", currentLevel);
			PlayerPrefs.SetInt("ts", totalScore);
			PlayerPrefs.SetInt("tg", totalGems);
			PlayerPrefs.SetInt("ft", isFirstTime);
			PlayerPrefs.SetInt("bs", bestScore);
			PlayerPrefs.SetInt("kbi", isKeyboardInput);
			PlayerPrefs.SetInt("ftpc", firstTimePlayingChristmas);
			PlayerPrefs.SetInt("ftpa51", firstTimePlayingArea51);
			PlayerPrefs.SetInt("cbcls", canBuyChristmasLevelShowed);
			PlayerPrefs.SetInt("cbcla51", canBuyArea51LevelShowed);

			for (int i = 1; i < levelsLocked.Length; i++) {
				// The assignment expression both clears the in-memory entry and yields the 0 that
				// is stored, keeping memory and prefs in step. Index 0 is skipped as in Load and
				// Save.
				PlayerPrefs.SetInt("map" + i, levelsLocked[i] = 0);
			}

			for (int i = 1; i < difficultLocked.Length; i++) {
				PlayerPrefs.SetInt("dif" + i, difficultLocked[i] = 0);
			}

			for (int i = 0; i < levelsDiffPlayed.Length; i++) {
				// Resets to -1, meaning no difficulty played, the same value the field initializer
				// uses.
				PlayerPrefs.SetInt("lvldifpl" + i, levelsDiffPlayed[i] = -1);
			}

			for (int i = 0; i < difficultiesRecords.Length; i++) {
				PlayerPrefs.SetInt("record" + i, difficultiesRecords[i] = 0);
			}

			// Reaches every weapon through the interface's dictionary by casting each enum value
			// below MaxWeaponTypes. Each WeaponData.Reset sets its level to 1 and writes that
			// value.
			for (int j = 0; j < (int)WeaponsManager.WeaponTypes.MaxWeaponTypes; j++) {
				interfaces.GetWeaponDatas()[(WeaponsManager.WeaponTypes)j].Reset();
			}
		}

		public void Load() {
			// Each field's current value is passed as the default, so a missing key leaves the
			// field as it was.
			currentLevel = PlayerPrefs.GetInt("cl", currentLevel);
			totalScore = PlayerPrefs.GetInt("ts", totalScore);
			totalGems = PlayerPrefs.GetInt("tg", totalGems);
			isFirstTime = PlayerPrefs.GetInt("ft", isFirstTime);
			isKeyboardInput = PlayerPrefs.GetInt("kbi", isKeyboardInput);
			firstTimePlayingChristmas = PlayerPrefs.GetInt("ftpc", firstTimePlayingChristmas);
			firstTimePlayingArea51 = PlayerPrefs.GetInt("ftpa51", firstTimePlayingArea51);

			canBuyChristmasLevelShowed = PlayerPrefs.GetInt("cbcls", canBuyChristmasLevelShowed);
			canBuyArea51LevelShowed = PlayerPrefs.GetInt("cbcla51", canBuyArea51LevelShowed);


			Debug.Log("LOAD TOTAL SCORE" + totalScore);
			bestScore = PlayerPrefs.GetInt("bs", bestScore);

			// Starts at 1 for the same reason as the Save and Reset loops: index 0 has no key.
			for (int i = 1; i < levelsLocked.Length; i++) {
				levelsLocked[i] = PlayerPrefs.GetInt("map" + i, levelsLocked[i]);
			}

			for (int i = 0; i < levelsDiffPlayed.Length; i++) {
				levelsDiffPlayed[i] = PlayerPrefs.GetInt("lvldifpl" + i, levelsDiffPlayed[i]);
			}

			for (int i = 1; i < difficultLocked.Length; i++) {
				difficultLocked[i] = PlayerPrefs.GetInt("dif" + i, difficultLocked[i]);
			}

			for (int i = 0; i < difficultiesRecords.Length; i++) {
				difficultiesRecords[i] = PlayerPrefs.GetInt("record" + i, difficultiesRecords[i]);
			}
		}

		/// <summary>
		/// Writes every field under the same keys Load reads. Keep the two key lists and loop
		/// bounds identical, or values will not round-trip.
		/// </summary>
		public void Save() {
			Debug.Log("SAVE PERSISTENT DATA");
			PlayerPrefs.SetInt("cl", currentLevel);
			PlayerPrefs.SetInt("ts", totalScore);
			PlayerPrefs.SetInt("tg", totalGems);
			PlayerPrefs.SetInt("ft", isFirstTime);
			PlayerPrefs.SetInt("bs", bestScore);
			PlayerPrefs.SetInt("kbi", isKeyboardInput);
			PlayerPrefs.SetInt("ftpc", firstTimePlayingChristmas);
			PlayerPrefs.SetInt("ftpa51", firstTimePlayingArea51);

			PlayerPrefs.SetInt("cbcls", canBuyChristmasLevelShowed);
			PlayerPrefs.SetInt("cbcla51", canBuyArea51LevelShowed);

			for (int i = 1; i < levelsLocked.Length; i++) {
				PlayerPrefs.SetInt("map" + i, levelsLocked[i]);
			}

			for (int i = 0; i < levelsDiffPlayed.Length; i++) {
				PlayerPrefs.SetInt("lvldifpl" + i, levelsDiffPlayed[i]);
			}

			for (int i = 1; i < difficultLocked.Length; i++) {
				PlayerPrefs.SetInt("dif" + i, difficultLocked[i]);
			}

			for (int i = 0; i < difficultiesRecords.Length; i++) {
				PlayerPrefs.SetInt("record" + i, difficultiesRecords[i]);
			}

			// Weapon levels are saved through their own objects, so Save also stores every
			// weapon's level under its own key.
			for (int j = 0; j < (int)WeaponsManager.WeaponTypes.MaxWeaponTypes; j++) {
				interfaces.GetWeaponDatas()[(WeaponsManager.WeaponTypes)j].Save();
			}

			// Flushes the pending PlayerPrefs writes to disk, including any made earlier by
			// SaveSelection or Reset.
			PlayerPrefs.Save();
		}
	}

	/// <summary>
	/// Shop and persistence record for one weapon type. weaponLevel indexes upgradeCosts, so
	/// upgradeCosts[weaponLevel] is the price of the next level and needs an entry for every level
	/// below maxWeaponLevel.
	/// </summary>
	public class WeaponData {
		public WeaponsManager.WeaponTypes type;
		public WeaponKind kind;
		public bool selected;
		public int[] upgradeCosts;
		public string frameLabel;
		public int maxWeaponLevel;
		public bool isAGemsWeapon;
		public int weaponLevel = 1;

		public WeaponData(WeaponsManager.WeaponTypes t) {
			type = t;
			Load();
		}

		public void Load() {
			int defaultValue = 1;
			// The key is the enum name plus "lvl", so renaming an enum member orphans its saved
			// level. A missing key gives level 1, which counts as bought.
			weaponLevel = PlayerPrefs.GetInt(type.ToString() + "lvl", defaultValue);
		}

		public void Save() {
			PlayerPrefs.SetInt(type.ToString() + "lvl", weaponLevel);
		}

		/// <summary>
		/// Writes 1 directly rather than going through Save, so the stored value matches memory at
		/// once.
		/// </summary>
		public void Reset() {
			Debug.Log("RESETTING WEAPON DATAS: " + type.ToString());
			weaponLevel = 1;
			PlayerPrefs.SetInt(type.ToString() + "lvl", 1);

		}
	}

	/// <summary>
	/// Remembers the last difficulty and map chosen in the menu. These values go to PlayerPrefs
	/// under "diff" and "map" without a flush.
	/// </summary>
	public class InterfaceSelection {
		public PlayerPersistentData playerSelectionData;

		public AS2_Interface interfaces;
		public Dictionary<AS2_Interface.WeaponKind, AS2_Interface.WeaponData> selectedWeapons = new Dictionary<WeaponKind, WeaponData>();


		public AS2_GameManager.GameDifficults lastDifficultSelected;
		public int lastMapSelected;

		public InterfaceSelection(AS2_Interface i, PlayerPersistentData pd) {
			interfaces = i;
			playerSelectionData = pd;
			// Seeds the Primary slot with the Pistol entry from the interface's weapon dictionary.
			// A second Add with the same kind would throw.
			selectedWeapons.Add(WeaponKind.Primary, interfaces.GetWeaponDatas()[WeaponsManager.WeaponTypes.Pistol]);

			// Both fields still hold their defaults here, so a first run loads the first
			// GameDifficults value and map 0.
			LoadSelection();

		}

		public void SaveSelection() {
			PlayerPrefs.SetInt("diff", (int)lastDifficultSelected);
			PlayerPrefs.SetInt("map", lastMapSelected);
		}

		public void LoadSelection() {
			lastDifficultSelected = (AS2_GameManager.GameDifficults)PlayerPrefs.GetInt("diff", (int)lastDifficultSelected);
			lastMapSelected = PlayerPrefs.GetInt("map", lastMapSelected);
		}

		public void UpdateSelection(WeaponData second, WeaponData third, AS2_GameManager.GameDifficults newD, int mapToPlay) {
			// A locked difficulty falls back to Easy and a locked map to 0, so a locked choice is
			// never stored. Only the difficulty and map arguments are used.
			lastDifficultSelected = playerSelectionData.IsLockedDifficult((int)newD) ? AS2_GameManager.GameDifficults.Easy : newD;
			lastMapSelected = playerSelectionData.IsLockedLevel(mapToPlay) ? 0 : mapToPlay;

			SaveSelection();
		}

		/// <summary>
		/// Returns to Easy and map 0 and stores them.
		/// </summary>
		public void ResetSelection() {
			lastDifficultSelected = AS2_GameManager.GameDifficults.Easy;
			lastMapSelected = 0;
			SaveSelection();
		}
	}



	public class ShopWeapon {
		public WeaponData datas;
		public pumpkin.display.MovieClip parent;
		public pumpkin.display.MovieClip btPrice;
		public pumpkin.display.MovieClip mcWeapon;
		public pumpkin.display.MovieClip mcStar;
		public pumpkin.display.MovieClip mcWeaponRays;
		public pumpkin.text.TextField tfPrice;
		public pumpkin.text.TextField tfBuy;

		public InterfaceSelection currentSelection;

		protected AS2_Interface interfaces;
		protected AS2_GameManager gameManager;
		protected bool isPrimary;

		protected int weaponPower;

		public ShopWeapon(AS2_Interface _i, InterfaceSelection cs, pumpkin.display.MovieClip p, WeaponsManager.WeaponTypes k) {
			// Requires a GameObject tagged "GameManagers" with an AS2_GameManager component, or
			// the chained calls fail.
			gameManager = GameObject.FindGameObjectWithTag("GameManagers").GetComponent<AS2_GameManager>();
			interfaces = _i;
			currentSelection = cs;
			parent = p;

			// Binds this widget to the interface's WeaponData for k, so later level changes affect
			// the shared object that Save persists.
			datas = interfaces.weapons[k];

			//In base alla tipologia aggiorno il layout dell'interfaccia
			if (datas.isAGemsWeapon) {
				// Frame 2 is the gem layout and frame 1 the coin layout. It must be chosen before
				// the children are looked up, so the lookups find that layout's clips.
				parent.gotoAndStop(2);

			} else {
				parent.gotoAndStop(1);
			}

			isPrimary = datas.kind == AS2_Interface.WeaponKind.Primary;

			// These lookups must come before UpdateWeaponInterface, which uses mcWeapon, mcStar
			// and btPrice.
			mcStar = parent.getChildByName<pumpkin.display.MovieClip>("mcStar");
			mcWeapon = parent.getChildByName<pumpkin.display.MovieClip>("mcWeapon");
			btPrice = parent.getChildByName<pumpkin.display.MovieClip>("btPrice");
			tfPrice = btPrice.getChildByName<pumpkin.text.TextField>("tfPrice");
			tfBuy = parent.getChildByName<pumpkin.text.TextField>("tfBuy");

			int wLevel = currentSelection.playerSelectionData.GetWeaponLevel(datas.type) + 1;

			//Aggiorno l'interfaccia
			UpdateWeaponInterface();

		}

		/// <summary>
		/// Resets the pressed clip to its "up" frame, plays the weapon click sound and redraws from
		/// the current datas.
		/// </summary>
		private void OnBtPrevNext(pumpkin.events.CEvent evt) {
			pumpkin.display.MovieClip b = evt.currentTarget as pumpkin.display.MovieClip;
			b.gotoAndStop("up");
			//click audio
			interfaces.offgameSoundsManager.SendMessage("PlayClickWeapon");

			//Aggiorno il layout dell'interfaccia
			UpdateWeaponInterface();

		}

		/// <summary>
		/// Scans the enum values after the current type and returns the first weapon of the same
		/// kind. Returns datas itself if none follows, so the end of the list never wraps.
		/// </summary>
		private WeaponData NextWeaponSelected() {
			WeaponData result = datas;
			for (int i = (int)datas.type + 1; i < (int)WeaponsManager.WeaponTypes.MaxWeaponTypes; i++) {
				bool sameType = datas.kind == interfaces.GetWeaponDatas()[(WeaponsManager.WeaponTypes)i].kind;
				if (sameType) {
					result = interfaces.GetWeaponDatas()[(WeaponsManager.WeaponTypes)i];
					break;
				}

			}

			return result;
		}

		/// <summary>
		/// Mirror of NextWeaponSelected, scanning down to None inclusive. The dictionary therefore
		/// needs an entry for None, or the indexer throws.
		/// </summary>
		private WeaponData PrevWeaponSelected() {
			WeaponData result = datas;
			for (int i = (int)datas.type - 1; i >= (int)WeaponsManager.WeaponTypes.None; i--) {
				bool sameType = datas.kind == interfaces.GetWeaponDatas()[(WeaponsManager.WeaponTypes)i].kind;
				if (sameType) {
					result = interfaces.GetWeaponDatas()[(WeaponsManager.WeaponTypes)i];
					break;
				}
			}

			return result;
		}

		/// <summary>
		/// Redraws the widget from datas.weaponLevel, and is called again after every purchase.
		/// </summary>
		public void UpdateWeaponInterface() {
			//Gestisco l'aspetto del tasto e il suo testo
			mcWeapon.gotoAndStop(datas.frameLabel);
			// Star frames are 1-based, so level 0 shows frame 1 and level 2 shows frame 3.
			mcStar.gotoAndStop(datas.weaponLevel + 1);

			// Level 0 shows the buy text and levels 1 up to max-1 the upgrade text; at the cap the
			// price button is disabled and hidden, so OnBtPrice cannot be clicked there.
			if (datas.weaponLevel < datas.maxWeaponLevel) {
				interfaces.localizationUtils.AddTranslationText(parent.getChildByName<pumpkin.text.TextField>("tfBuy"), datas.weaponLevel == 0
	? "{main_buy_weapon}" : "{main_upgrade_weapon}");
				interfaces.SetupOffgameButton(btPrice, OnBtPrice, string.Empty);
				// Shows the cost of the next level. Example: level 1 shows upgradeCosts[1].
				btPrice.getChildByName<pumpkin.text.TextField>("tfPrice").text = datas.upgradeCosts[datas.weaponLevel] + "";
			} else {
				interfaces.localizationUtils.AddTranslationText(parent.getChildByName<pumpkin.text.TextField>("tfBuy"), "{main_upgrade_max}");
				interfaces.DisableButton(btPrice);
				btPrice.visible = false;
			}

			if (datas.isAGemsWeapon) {


				mcWeaponRays = parent.getChildByName<pumpkin.display.MovieClip>("mcWeaponRays");
				// The rays show only while at least two upgrades remain and the player's gems
				// cover the next cost. The && short-circuits before indexing upgradeCosts once
				// level reaches max-1. Example: max 3, level 2 hides them.
				mcWeaponRays.visible = !(datas.weaponLevel >= datas.maxWeaponLevel - 1) && !(interfaces.playerData.GetTotalGems() < datas.upgradeCosts[datas.weaponLevel]);
			}

		}


		/// <summary>
		/// Price button handler. It pays with gems or score depending on the weapon, raises the
		/// level on success, then saves and refreshes the shop either way.
		/// </summary>
		public void OnBtPrice(pumpkin.events.CEvent evt) {
			//La quantità corretta, monete o gemme in base all'arma
			int amount = datas.isAGemsWeapon ? interfaces.playerData.GetTotalGems() : interfaces.playerData.GetTotalScore();
			// Both checks use the cost of the current level, and it is read before the level
			// increments.
			bool underLevelCap = datas.weaponLevel < datas.maxWeaponLevel;
			bool enoughForUpgrade = amount >= datas.upgradeCosts[datas.weaponLevel];
			interfaces.hasSpentMoney = true;
			if (underLevelCap && enoughForUpgrade) {
				// amount becomes the new balance of the currency spent. Example: 500 gems, cost
				// 200, so 300 is passed on as gems while score stays unchanged.
				amount -= datas.upgradeCosts[datas.weaponLevel];

				//UPDATE DI MONETE E GEMME SPESE
				if (datas.isAGemsWeapon) {
					interfaces.UpdateShopInterface(interfaces.playerData.GetTotalScore(),
						amount);
				} else {
					interfaces.UpdateShopInterface(amount,
						interfaces.playerData.GetTotalGems());
				}
				//UPDATE DEL LIVELLO NEI PERSISTENTDATA
				datas.weaponLevel++;

				// The level has just been raised after UpdateShopInterface, so the next redraw
				// shows the new star and the next price.
				interfaces.offgameSoundsManager.SendMessage("PlayClickUpgrade");
			}
			// Redraw comes first, then the weapon and the player data are saved. playerData.Save
			// writes every weapon level again and flushes PlayerPrefs, and then the other shop
			// buttons refresh.
			UpdateWeaponInterface();
			datas.Save();
			interfaces.playerData.Save();
			interfaces.UpdateShopWeaponButtons();
		}

	}

	public partial class ShopButton {

		public pumpkin.display.MovieClip mc;
		public pumpkin.display.MovieClip btBuyMap;
		public pumpkin.display.MovieClip mcDoubleGems;
		public ButtonType btnType;
		public ShopButton[] myArr;
		public AS2_Interface interfaces;
		public int id;
		public int scrIndex;

		/// <summary>
		/// Stores its arguments and then draws itself through UpdateShopButton, so every field it
		/// reads must be assigned before that call.
		/// </summary>
		public ShopButton(AS2_Interface _interface, pumpkin.display.MovieClip m, ShopButton[] Arr, ButtonType t, int idx) {
			interfaces = _interface;
			mc = m;

			btnType = t;
			myArr = Arr;
			id = idx;

			UpdateShopButton();
		}

	}

	#endregion
	//============================================================
	// Helper method to setup each offgame help page
	//============================================================
	private void SetupOffgameHelpPage(pumpkin.display.MovieClip mc, bool shutSound = false) {
		// shutSound lets a caller change page without the click sound.
		if (!shutSound) {
			offgameSoundsManager.SendMessage("PlayClick");
		}

		mc.gotoAndStop("up");

		// The button's name picks the direction: "btHelpRight" moves forward and any other name
		// moves back.
		int helpCurrentPageIncrement = mc.name.Equals("btHelpRight") ? 1 : -1;
		helpCurrentPage += helpCurrentPageIncrement;
		// Keeps the page in 1..3. Example: pressing right on page 3 gives 4, which clamps back to
		// 3.
		helpCurrentPage = Mathf.Clamp(helpCurrentPage, 1, 3);

		// Page 1 maps to frame 1 with keyboard input or frame 2 otherwise; pages 2 and 3 map to
		// frames 3 and 4.
		switch (helpCurrentPage) {
			case 1:
				mcHelpOffgame.gotoAndStop(playerData.IsKeyboardInput() ? 1 : 2);
				break;

			case 2:
				mcHelpOffgame.gotoAndStop(3);
				break;

			case 3:
				mcHelpOffgame.gotoAndStop(4);
				break;
		}

		// Frames 1 and 2 are both page 1, so the left arrow hides on either and the right arrow
		// hides only on page 3.
		btHelpLeft.visible = mcHelpOffgame.currentFrame == 1 || mcHelpOffgame.currentFrame == 2 ? false : true;
		btHelpRight.visible = helpCurrentPage == 3 ? false : true;

		if (mcHelpOffgame.currentFrame == 1) {
			DisableButton(btHelpBack);

			// Text fields are looked up after gotoAndStop, so they refer to the clips on the frame
			// now shown. Each branch then translates them and sets up the back button again.
			tfOffgameHelp1 = mcPopupOffgameHelp.getChildByName<pumpkin.display.MovieClip>("mcHelpOffgame").getChildByName<pumpkin.text.TextField>("tfHelp1");
			tfOffgameHelp10 = mcPopupOffgameHelp.getChildByName<pumpkin.display.MovieClip>("mcHelpOffgame").getChildByName<pumpkin.text.TextField>("tfHelp10");
			tfOffgameOr = mcPopupOffgameHelp.getChildByName<pumpkin.display.MovieClip>("mcHelpOffgame").getChildByName<pumpkin.text.TextField>("tfOr");

			localizationUtils.AddTranslationText(tfOffgameHelp1, "{help1}");
			localizationUtils.AddTranslationText(tfOffgameHelp10, "{help10}");
			localizationUtils.AddTranslationText(tfOffgameOr, "{or}");

			SetupButton(btHelpBack, OnBtHelpBackRelease);
		} else if (mcHelpOffgame.currentFrame == 2) {
			DisableButton(btHelpBack);

			tfOffgameHelp1 = mcPopupOffgameHelp.getChildByName<pumpkin.display.MovieClip>("mcHelpOffgame").getChildByName<pumpkin.text.TextField>("tfHelp1");
			tfOffgameHelp2 = mcPopupOffgameHelp.getChildByName<pumpkin.display.MovieClip>("mcHelpOffgame").getChildByName<pumpkin.text.TextField>("tfHelp2");
			tfOffgameHelp9 = mcPopupOffgameHelp.getChildByName<pumpkin.display.MovieClip>("mcHelpOffgame").getChildByName<pumpkin.text.TextField>("tfHelp9");

			localizationUtils.AddTranslationText(tfOffgameHelp1, "{help1}");
			localizationUtils.AddTranslationText(tfOffgameHelp2, "{help2}");
			localizationUtils.AddTranslationText(tfOffgameHelp9, "{help9}");

			SetupButton(btHelpBack, OnBtHelpBackRelease);
		} else if (mcHelpOffgame.currentFrame == 3) {
			DisableButton(btHelpBack);

			pumpkin.display.MovieClip mcHelpPage2 = mcPopupOffgameHelp.getChildByName<pumpkin.display.MovieClip>("mcHelpOffgame")
			.getChildByName<pumpkin.display.MovieClip>("mcHelpOffgame2");


			// The inner clip uses the opposite frame order from the outer one: frame 2 for
			// keyboard input, frame 1 otherwise.
			mcHelpPage2.gotoAndStop(playerData.IsKeyboardInput() ? 2 : 1);

			tfOffgameHelp2b = mcHelpPage2.getChildByName<pumpkin.text.TextField>("tfHelp2b");
			tfOffgameHelp3 = mcHelpPage2.getChildByName<pumpkin.text.TextField>("tfHelp3");
			tfOffgameHelp4 = mcHelpPage2.getChildByName<pumpkin.text.TextField>("tfHelp4");
			tfOffgameHelp5 = mcHelpPage2.getChildByName<pumpkin.text.TextField>("tfHelp5");

			localizationUtils.AddTranslationText(tfOffgameHelp2b, "{help2b}");
			localizationUtils.AddTranslationText(tfOffgameHelp3, "{help3}");
			localizationUtils.AddTranslationText(tfOffgameHelp4, "{help4}");
			localizationUtils.AddTranslationText(tfOffgameHelp5, "{help5}");

			// Checked for null before use; when found, this text is shown only for non-keyboard
			// input.
			if (tfOffgameHelp3 != null) {
				tfOffgameHelp3.visible = playerData.IsKeyboardInput() ? false : true;
			}

			SetupButton(btHelpBack, OnBtHelpBackRelease);
		} else if (mcHelpOffgame.currentFrame == 4) {
			DisableButton(btHelpBack);

			tfOffgameHelp6 = mcPopupOffgameHelp.getChildByName<pumpkin.display.MovieClip>("mcHelpOffgame").getChildByName<pumpkin.text.TextField>("tfHelp6");
			tfOffgameHelp7 = mcPopupOffgameHelp.getChildByName<pumpkin.display.MovieClip>("mcHelpOffgame").getChildByName<pumpkin.text.TextField>("tfHelp7");
			tfOffgameHelp8 = mcPopupOffgameHelp.getChildByName<pumpkin.display.MovieClip>("mcHelpOffgame").getChildByName<pumpkin.text.TextField>("tfHelp8");

			localizationUtils.AddTranslationText(tfOffgameHelp6, "{help6}");
			localizationUtils.AddTranslationText(tfOffgameHelp7, "{help7}");
			localizationUtils.AddTranslationText(tfOffgameHelp8, "{help8}");

			SetupButton(btHelpBack, OnBtHelpBackRelease);
		}
	}

	//============================================================
	// Helper method to show the offgame help section with
	// the current page selected
	//============================================================
	private void ShowOffgameHelp() {
		// Hides the start page while the help popup is open; in other states only the popup is
		// toggled.
		mcOffgameHelp.visible = true;

		//Hide current state foreground
		if (State == StartPage) {
			mcStartpage.visible = false;
		}
	}

	//============================================================
	// Callback method of the offgame help button
	//============================================================
	private void OnBtHelpBackRelease(pumpkin.events.CEvent evt) {
		// Plays the click, resets the pressed clip to "up", then closes the popup through
		// HideOffgameHelp.
		offgameSoundsManager.SendMessage("PlayClick");

		pumpkin.display.MovieClip mc = evt.currentTarget as pumpkin.display.MovieClip;
		mc.gotoAndStop("up");

		HideOffgameHelp();
	}

	//============================================================
	// Helper method to hide the offgame help section with
	// the current page selected
	//============================================================
	private void HideOffgameHelp() {
		// Undoes ShowOffgameHelp, making the start page visible again if that is the current
		// state.
		mcOffgameHelp.visible = false;

		//Show current state foreground
		if (State == StartPage) {
			mcStartpage.visible = true;
		}
	}

	//============================================================
	// method to show the continue buttons depending on
	// the current state
	//============================================================
	public void ShowContinueButtons() {
		//Show any button dependently from current state
		if (State == StartPage) {
			// The start page shows none of these buttons.
			return;
		}

		// Buttons are only made visible here, never hidden. The reward page shows menu, continue
		// and help, the negative reward page only continue, and other states are left unchanged.
		if (State == RewardPage) {
			btMenu.visible = true;
			btContinue.visible = true;
			btHelp.visible = true;
		} else if (State == NegRewardPage) {
			btContinue.visible = true;
		}
	}

	/// <summary>
	/// Sets the shared inputEnabled flag; UnlockInput sets it back.
	/// </summary>
	public void LockInput() {
		inputEnabled = false;
	}

	public void UnlockInput() {
		inputEnabled = true;
	}

}
