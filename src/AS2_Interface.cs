/*
 * Builds and drives the game's Flash-based interface as a state machine. Screens are switched by
 * comparing the inherited State value with the integer page constants. Buttons are MovieClips
 * whose frame labels show their look; the setup helpers wire mouse listeners that swap those
 * frames, and a shared click handler acts on the button's name to toggle sound, open help, pause,
 * quit or close popups. Per-weapon shop data is built once from the fixed cost tables into a
 * dictionary that other code reads through GetWeaponDatas.
 */
using System.Collections.Generic;
using UnityEngine;
using pumpkin.display;
using pumpkin.events;
using pumpkin.text;

public partial class AS2_Interface : FiniteStateMachine {
    private const string aftersunset2_en_version_only = "http://ads.publisher.example/RealMedia/ads/adstream_sx.ads/publisher.example/aftersunset2_en_version_only/PLACEMENT_ID@x01";
    private const string aftersunset2_non_en = "http://ads.publisher.example/RealMedia/ads/adstream_sx.ads/publisher.example/aftersunset2_non_en/PLACEMENT_ID@x01";
    private const string aftersunset2_click_en_flag = "http://ads.publisher.example/RealMedia/ads/adstream_sx.ads/publisher.example/aftersunset2_click_en_flag/PLACEMENT_ID@x01";
    private const string aftersunset2_return_to_original_language = "http://ads.publisher.example/RealMedia/ads/adstream_sx.ads/publisher.example/aftersunset2_return_to_original_language/PLACEMENT_ID@x01";
    private const string aftersunset2_cs_version_only = "http://ads.publisher.example/RealMedia/ads/adstream_sx.ads/publisher.example/aftersunset2_cs_version_only/PLACEMENT_ID@x01";
    private const string aftersunset2_jp_version_only = "http://ads.publisher.example/RealMedia/ads/adstream_sx.ads/publisher.example/aftersunset2_jp_version_only/PLACEMENT_ID@x01";
    private const string aftersunset2_in_version_only = "http://ads.publisher.example/RealMedia/ads/adstream_sx.ads/publisher.example/aftersunset2_in_version_only/PLACEMENT_ID@x01";
    public AS2_Interface.InterfaceSelection currentSelection;
    public bool ResetPlayerPrefsCheat;
    public Texture[] cursors;
    protected int cursorIndex;
    protected Stage stage;
    protected AS2_Interface.PlayerPersistentData playerData;
    
    protected AS2_GameManager gameManager;
    
    protected AS2_SoundsManager soundsManager;
    
    protected AS2_OffgameSoundsManager offgameSoundsManager;
    
    protected FlyerManager flyierManager;
    
    protected LocalizationUtils localizationUtils;
    
    protected GameObject player;
    
    protected HealthManager playerHealth;
    
    protected PlayerKinematics playerKinematic;
    
    protected MovieClip mcLangFlags;
    
    protected MovieClip mcLanguageSelectorModule;
    
    protected MovieClip mcFlagMenuAnim;
    
    protected MovieClip mcFlagMenu;
    
    protected MovieClip mcFlagPopup;
    public bool disableInputForLang;
    public int languageEventsCounter;
    protected float lastClickPressTime = -1f;
    protected bool inputEnabled = true;
    /// <summary>
    /// Holds thirteen language flag clips; the slot count is fixed here, not derived from any
    /// language list.
    /// </summary>
    protected MovieClip[] mcLang = new MovieClip[13];
    public AS2_Interface.LangSelectorType langSelType = AS2_Interface.LangSelectorType.mono;
    public bool firstTimeInStartPage = true;
    protected MovieClip mcOffgame;
    
    protected MovieClip mcPopupOffgame;
    
    protected MovieClip mcPopup;
    protected TextField tfTotalScoreLabel;
    protected TextField tfTotalScore;
    protected TextField tfAccuracyLabel;
    protected TextField tfTimeSavedScore;
    protected TextField tfAccuracyValue;
    protected MovieClip btMenu;
    protected MovieClip btBack;
    protected MovieClip btTryAgain;
    protected MovieClip btPlayAgain;
    
    protected MovieClip mcNorronorLogo;
    protected string currentStateLabel;
    protected int totalGameScore;
    protected int timeSavedScore;
    private AS2_Interface.StartLevelMessage startLevelMsg;
    protected MovieClip mcLoadingBar;
    protected TextField tfLoadingLabel;
    protected TextField tfLoadingValue;
    protected MovieClip mcStartpage;
    
    protected MovieClip mcMenuButtons;
    protected MovieClip btPlaySP;
    protected MovieClip btContinueSP;
    protected MovieClip btMoreGames;
    protected MovieClip btHighscore;
    
    protected MovieClip mcBlackFade;
    protected MovieClip mcHiscoreSelectionPopup;
    protected MovieClip btCloseHighscore;
    /// <summary>
    /// Four slots, matching the four entries of btDiffs and mcDiffScore.
    /// </summary>
    protected MovieClip[] highscoreDiffButtons = new MovieClip[4];
    protected int playButtonWidth = 80;
    protected int continueButtonWidth = 130;
    protected int playAgainButtonWidth = 160;
    protected int buttonsWidth = 160;
    protected int tryAgainButtonWidth = 140;
    protected MovieClip[] mcWinDiff = new MovieClip[6];
    protected MovieClip[] mcDiffScore = new MovieClip[4];
    
    protected MovieClip mcShopPage;
    
    protected MovieClip btPlayShop;
    
    protected MovieClip btUpgrade;
    
    protected MovieClip btUpgradeBack;
    
    protected MovieClip mcUpgradePopup;
    
    protected MovieClip mcUpgradeNorronorLogo;
    
    protected MovieClip btUpgradeSoundOn;
    
    protected MovieClip btUpgradeSoundOff;
    
    protected MovieClip btUpgradeMenu;
    
    protected MovieClip btUpgradeHelp;
    
    protected MovieClip mcWoodPanelAnim;
    /// <summary>
    /// Four difficulty buttons and six map buttons; the map count matches LevelsCount and the six
    /// entries of mapsCosts.
    /// </summary>
    protected AS2_Interface.ShopButton[] btDiffs = new AS2_Interface.ShopButton[4];
    protected AS2_Interface.ShopButton[] btMaps = new AS2_Interface.ShopButton[6];
    /// <summary>
    /// Sized by the weapon enum's MaxWeaponTypes member, so it has one slot per weapon type, the
    /// same range InitWeaponDatas walks.
    /// </summary>
    protected AS2_Interface.ShopWeapon[] shopWeapon = new AS2_Interface.ShopWeapon[(int)WeaponsManager.WeaponTypes.MaxWeaponTypes];
    protected MovieClip mcMapsClip;
    
    protected MovieClip btMapPrev;
    
    protected MovieClip btMapNext;
    
    protected MovieClip mcMapScroll;
    
    protected MovieClip btBuyNewLevel;
    
    protected MovieClip mcWeaponsScroller;
    
    protected MovieClip btWeaponsPrev;
    
    protected MovieClip btWeaponsNext;
    
    protected MovieClip mcYouHave;
    
    protected MovieClip mcYouHaveDiamonds;
    protected TextField tfYouhaveLabel;
    protected TextField tfYouhave;
    protected TextField tfYouhaveDiamonds;
    protected TextField tfDifficult;
    protected TextField tfUnlockFeedback;
    protected TextField tfChooseDifficult;
    protected TextField tfChooseLevel;
    protected bool hasSpentMoney;
    protected bool isTimeToGetDoubleGem = true;
    protected int lastSelectedDoubleGemsLevel = -1;
    protected int[] doubleGemsRandomPool;
    protected float offsetX;
    protected int mapIndex;
    protected float[] mapScrollX;
    protected int weaponIndex;
    protected float[] weaponScrollX;
    /// <summary>
    /// Each cost table below has three entries, matching the maxWeaponLevel of 3 that
    /// InitWeaponDatas sets for every weapon in its switch.
    /// </summary>
    private int[] pistolsCosts = new int[]{
            1,
            8000,
            20000};
    private int[] shotgunCosts = new int[]{
            1,
            5000,
            16000};
    private int[] bazookaCosts = new int[]{
            1,
            5000,
            16000};
    private int[] molotovCosts = new int[]{
            1,
            5000,
            16000};
    private int[] flameThrowerCosts = new int[]{
            1,
            5000,
            16000};
    private int[] grenadesCosts = new int[]{
            1,
            5000,
            16000};
    private int[] minesCosts = new int[]{
            1,
            5000,
            16000};
    private int[] uziCosts = new int[]{
            1,
            5000,
            16000};
    /// <summary>
    /// This table and the next hold much smaller numbers than the others; they belong to the two
    /// weapons InitWeaponDatas marks with isAGemsWeapon.
    /// </summary>
    private int[] frostCannonCosts = new int[]{
            1,
            20,
            68};
    private int[] alienBlasterCosts = new int[]{
            1,
            30,
            82};
    /// <summary>
    /// One entry per level, six in all like LevelNames; the first four are zero and only the last
    /// two carry a cost.
    /// </summary>
    protected int[] mapsCosts = new int[]{
            0,
            0,
            0,
            0,
            200000,
            300000};
    /// <summary>
    /// Filled by InitWeaponDatas with one WeaponData per weapon type and handed out as-is by
    /// GetWeaponDatas.
    /// </summary>
    protected Dictionary<WeaponsManager.WeaponTypes, AS2_Interface.WeaponData> weapons = new Dictionary<WeaponsManager.WeaponTypes, AS2_Interface.WeaponData>();
    
    protected MovieClip mcPopupReward;
    
    protected MovieClip mcUpgradeReward;
    
    protected MovieClip btContinue;
    
    protected MovieClip btUpgradeRewardNext;
    
    protected MovieClip btUpgradeRewardPrev;
    protected TextField tfPopupTitle;
    protected TextField tfAccuracyScore;
    protected TextField tfCurrentScoreLabel;
    protected TextField tfCurrentScore;
    protected TextField tfEnergySavedLabel;
    protected TextField tfEnergyValue;
    protected TextField tfEnergySavedScore;
    protected TextField tfDifficultyBonusLabel;
    protected TextField tfDifficultyBonusValue;
    protected TextField tfGemsTakenLabel;
    protected TextField tfGemsTakenValue;
    protected MovieClip[] mcRewardLife = new MovieClip[6];
    protected bool lastReward;
    protected int rewardCurrentLevel;
    protected int interfaceAccuracy;
    protected int totalScoreToSubmit;
    
    protected TextField tfTryAgainLabel;
    
    protected MovieClip mcCoinAnim;
    private float cheatTimer = -1f;
    private bool firstTimeUpdate = true;
    private bool newRecord;
    
    public MovieClip mcIngame;
    
    public MovieClip mcGlowParent;
    
    protected MovieClip mcEnergy;
    
    protected MovieClip mcScore;
    
    protected MovieClip mcZombiesCounter;
    
    protected MovieClip[] mcLife = new MovieClip[6];
    
    protected MovieClip mcCleaver1;
    
    protected MovieClip mcCleaver2;
    
    protected MovieClip mcCleaver3;
    
    protected MovieClip mcCrosshair;
    
    protected MovieClip mcCounterAnim;
    
    protected MovieClip mcThinkAnim;
    
    protected MovieClip mcSpecialBar;
    
    protected MovieClip mcAnimatedIngame;
    
    protected MovieClip mcEnergyBar;
    
    protected MovieClip btAudio;
    
    protected MovieClip btSoundOff;
    
    protected MovieClip btSoundOn;
    
    protected MovieClip btHelp;
    protected bool btHelpEnabled = true;
    
    protected MovieClip btPlay;
    
    protected MovieClip btPause;
    
    protected MovieClip btQuit;
    protected bool btQuitEnabled = true;
    protected TextField tfScoreTotal;
    protected TextField tfGemsTotal;
    protected TextField tfScore;
    protected TextField tfZombieCounter;
    
    protected MovieClip mcPopupIngame;
    
    protected MovieClip mcPopupTutorialAnim;
    
    protected MovieClip mcPopupTutorial;
    
    protected MovieClip btYes;
    
    protected MovieClip btNo;
    
    protected MovieClip btPlayPopup;
    
    protected MovieClip btInputKeyboard;
    
    protected MovieClip btInputMouse;
    
    protected MovieClip btTutorialInputKeyboard;
    
    protected MovieClip btTutorialInputMouse;
    
    protected MovieClip btControlsPlay;
    
    protected MovieClip btSoundOnPopup;
    
    protected MovieClip btSoundOffPopup;
    
    protected MovieClip btHelpPopup;
    
    protected MovieClip btMenuPopup;
    
    protected MovieClip btPlayTutorial;
    
    protected MovieClip mcSvolaz;
    
    protected MovieClip mcSvolazCombo;
    
    protected bool dropActive;
    protected string comboString;
    protected TextFormat orangeText;
    protected List<MovieClip> flyiersList = new List<MovieClip>();
    /// <summary>
    /// Holds popup names as strings; ShowPopup, RemovePopup and RemoveAllPopupsExceptTutorial act
    /// on it from the click handler.
    /// </summary>
    protected LinkedList<string> popups = new LinkedList<string>();
    protected InputsPumpManager pumpManager;
    protected float pumpActiveTimer = -1f;
    
    protected float pumpActivePeriod = 0.3f;
    protected float energyBarXScaleMaxValue;
    
    protected MovieClip mcBloodAnim;
    protected float interfaceHealthValue = 100f;
    protected float interfacePianistHealthValue = 100f;
    protected float interfaceHealthBarScale = 1f;
    protected int lifeCounter;
    protected HealthManager playerFakeHealt;
    protected HealthManager pianistFakeHealt;
    protected PlayerInputs playerInput;
    protected bool specialFlyerSent;
    protected NPCsManager npcsManager;
    protected int interfaceZombieCounter;
    protected int numOfZombie;
    protected bool halfWayPassed;
    protected bool energyLowSent;
    protected Color timeColor;
    protected float armBlinkTime = 0.5f;
    protected float armBlinkTimer = -1f;
    protected int armCurrentFrame = 1;
    protected AS2_Interface.IngameWeapon[] ingameWeapons = new AS2_Interface.IngameWeapon[3];
    protected AS2_Interface.IngameWeapon currentWeapon;
    protected Camera mainCamera;
    protected bool isArea51;
    protected MovieClip mcNewAreaPopup;
    
    protected MovieClip btNewAreaOk;
    
    protected MovieClip btNewAreaNotNow;
    protected TextField tfNewAreaInfo;
    protected bool isPlayingChristmasFirstTime;
    protected MovieClip mcOffgameHelp;
    protected MovieClip mcPopupOffgameHelp;
    protected MovieClip mcHelpOffgame;
    protected MovieClip mcWoodHeader;
    protected MovieClip mcHelpNorronorLogo;
    protected MovieClip btHelpBack;
    protected MovieClip btHelpLeft;
    protected MovieClip btHelpRight;
    protected MovieClip btHelpSoundOn;
    protected MovieClip btHelpSoundOff;
    protected MovieClip btHelpMenu;
    protected MovieClip btHelpHelp;
    protected TextField tfOffgameOr;
    protected TextField tfOffgameHelpK;
    protected TextField tfOffgameHelpM;
    protected TextField tfOffgameHelp1;
    protected TextField tfOffgameHelp2;
    protected TextField tfOffgameHelp2b;
    protected TextField tfOffgameHelp3;
    protected TextField tfOffgameHelp4;
    protected TextField tfOffgameHelp5;
    protected TextField tfOffgameHelp6;
    protected TextField tfOffgameHelp7;
    protected TextField tfOffgameHelp8;
    protected TextField tfOffgameHelp9;
    protected TextField tfOffgameHelp10;
    protected int helpCurrentPage;
    
    /// <summary>
    /// Kept separately from LevelNames; both currently describe six levels, so a change to one must
    /// be matched in the other.
    /// </summary>
    public static int LevelsCount = 6;
    
    /// <summary>
    /// Scene names in play order; CurrentLevel searches this array, so a scene missing from it
    /// yields level -1.
    /// </summary>
    public static string[] LevelNames = new string[6]{"level_1", "level_2", "level_3", "level_4", "level_5", "level_6"};
    
    /// <summary>
    /// Page ids compared with the inherited State. Void and Loading are negative, so any check
    /// against the real pages (0 to 5) skips them.
    /// </summary>
    public static int Void = -2;
    
    public static int Loading = -1;
    
    public static int StartPage = 0;
    
    public static int IngamePage = 1;
    
    public static int RewardPage = 2;
    
    public static int NegRewardPage = 3;
    
    public static int FinalRewardPage = 4;
    
    public static int ShopPage = 5;
    
    /// <summary>
    /// Returned unchanged by PathSWF; as a public static non-readonly field it can be reassigned at
    /// runtime.
    /// </summary>
    public static string SWFPath = "Flash/after_sunset_2.swf:";
    /// <summary>
    /// Returns the live dictionary, not a copy, so a caller that changes a WeaponData changes what
    /// this class sees too.
    /// </summary>
    public Dictionary<WeaponsManager.WeaponTypes, AS2_Interface.WeaponData> GetWeaponDatas() {
        return weapons;
    }
    /// <summary>
    /// Walks every weapon enum value below MaxWeaponTypes and adds one WeaponData each.
    /// Dictionary.Add throws on a key that is already present, so this must run only once per
    /// instance. Pistol is the only weapon made Primary and preselected; Bazooka, Shotgun and Uzi
    /// are Secondary, the rest Third. Any enum value the switch does not name still gets an entry,
    /// with whatever the WeaponData constructor set plus its frameLabel.
    /// </summary>
    private void InitWeaponDatas() {
        for (int i = 0; (i < (int)WeaponsManager.WeaponTypes.MaxWeaponTypes); i++) {
            AS2_Interface.WeaponData weaponData = new AS2_Interface.WeaponData(((WeaponsManager.WeaponTypes)(i)));
            switch (((WeaponsManager.WeaponTypes)(i))) {
                case WeaponsManager.WeaponTypes.Pistol:
                    weaponData.kind = AS2_Interface.WeaponKind.Primary;
                    weaponData.selected = true;
                    // The cost array is assigned by reference, since arrays are reference types,
                    // so every WeaponData using a table shares it with this class's field.
                    weaponData.upgradeCosts = pistolsCosts;
                    weaponData.maxWeaponLevel = 3;
                    weaponData.isAGemsWeapon = false;
                    break;
                case WeaponsManager.WeaponTypes.Bazooka:
                    weaponData.kind = AS2_Interface.WeaponKind.Secondary;
                    weaponData.selected = false;
                    weaponData.upgradeCosts = bazookaCosts;
                    weaponData.maxWeaponLevel = 3;
                    weaponData.isAGemsWeapon = false;
                    break;
                case WeaponsManager.WeaponTypes.Shotgun:
                    weaponData.kind = AS2_Interface.WeaponKind.Secondary;
                    weaponData.selected = false;
                    weaponData.upgradeCosts = shotgunCosts;
                    weaponData.maxWeaponLevel = 3;
                    weaponData.isAGemsWeapon = false;
                    break;
                case WeaponsManager.WeaponTypes.Uzi:
                    weaponData.kind = AS2_Interface.WeaponKind.Secondary;
                    weaponData.selected = false;
                    weaponData.upgradeCosts = uziCosts;
                    weaponData.maxWeaponLevel = 3;
                    weaponData.isAGemsWeapon = false;
                    break;
                case WeaponsManager.WeaponTypes.Grenades:
                    weaponData.kind = AS2_Interface.WeaponKind.Third;
                    weaponData.selected = false;
                    weaponData.upgradeCosts = grenadesCosts;
                    weaponData.maxWeaponLevel = 3;
                    weaponData.isAGemsWeapon = false;
                    break;
                case WeaponsManager.WeaponTypes.Mines:
                    weaponData.kind = AS2_Interface.WeaponKind.Third;
                    weaponData.selected = false;
                    weaponData.upgradeCosts = minesCosts;
                    weaponData.maxWeaponLevel = 3;
                    weaponData.isAGemsWeapon = false;
                    break;
                case WeaponsManager.WeaponTypes.Molotov:
                    weaponData.kind = AS2_Interface.WeaponKind.Third;
                    weaponData.selected = false;
                    weaponData.upgradeCosts = molotovCosts;
                    weaponData.maxWeaponLevel = 3;
                    weaponData.isAGemsWeapon = false;
                    break;
                case WeaponsManager.WeaponTypes.Flamethrower:
                    weaponData.kind = AS2_Interface.WeaponKind.Third;
                    weaponData.selected = false;
                    weaponData.upgradeCosts = flameThrowerCosts;
                    weaponData.maxWeaponLevel = 3;
                    weaponData.isAGemsWeapon = false;
                    break;
                // The frost cannon and alien blaster are the only two flagged isAGemsWeapon, and
                // their cost tables are the small-number ones.
                case WeaponsManager.WeaponTypes.FrostCannon:
                    weaponData.kind = AS2_Interface.WeaponKind.Third;
                    weaponData.selected = false;
                    weaponData.upgradeCosts = frostCannonCosts;
                    weaponData.maxWeaponLevel = 3;
                    weaponData.isAGemsWeapon = true;
                    break;
                case WeaponsManager.WeaponTypes.AlienBlaster:
                    weaponData.kind = AS2_Interface.WeaponKind.Third;
                    weaponData.selected = false;
                    weaponData.upgradeCosts = alienBlasterCosts;
                    weaponData.maxWeaponLevel = 3;
                    weaponData.isAGemsWeapon = true;
                    break;
            }
            // The frame label is the enum member's name, e.g. Flamethrower gives "Flamethrower",
            // so the Flash clips must carry labels spelled exactly like the enum members.
            weaponData.frameLabel = weaponData.type.ToString();
            weapons.Add(((WeaponsManager.WeaponTypes)(i)), weaponData);
        }
    }
    public string PathSWF {
        get {
            return SWFPath;
        }
    }
    public bool InputEnabled {
        get {
            return inputEnabled;
        }
    }
    public Stage currentStage {
        get {
            return stage;
        }
    }
    public AS2_Interface.PlayerPersistentData PlayerData {
        get {
            return playerData;
        }
    }
    /// <summary>
    /// Array.IndexOf gives the position of the loaded scene's name in LevelNames: "level_3" gives
    /// 2, and a scene not in the list, such as a menu scene, gives -1.
    /// </summary>
    public int CurrentLevel {
        get {
            return System.Array.IndexOf(LevelNames, Application.loadedLevelName);
        }
    }
    public MovieClip Ingame {
        get {
            return mcIngame;
        }
    }
    public float LastClickPressTime {
        get {
            return lastClickPressTime;
        }
    }
    /// <summary>
    /// Returns the same stage as currentStage; the two properties are interchangeable.
    /// </summary>
    public Stage interfaceStage {
        get {
            return stage;
        }
    }
    /// <summary>
    /// Outside the ingame page, when cursorIndex is positive, draws the first cursor texture at 32
    /// by 32 pixels under the mouse. Input.mousePosition counts y from the bottom of the screen
    /// while GUI rectangles count from the top, hence Screen.height minus y; x is shifted 5 pixels
    /// left.
    /// </summary>
    private void OnGUI() {
        if (IngamePage != base.State) {
            if ((cursorIndex > 0)) {
                GUI.DrawTexture(new Rect((Input.mousePosition.x - 5), (Screen.height - Input.mousePosition.y), 32, 32), cursors[0]);
            }
        }
    }
    /// <summary>
    /// Strips the up, down, enter and leave listeners so the setup helpers can rewire a button
    /// without doubling those handlers.
    /// </summary>
    public void RemoveAllEventFromButton(MovieClip m) {
        m.removeAllEventListeners(MouseEvent.MOUSE_UP);
        m.removeAllEventListeners(MouseEvent.MOUSE_DOWN);
        m.removeAllEventListeners(MouseEvent.MOUSE_ENTER);
        m.removeAllEventListeners(MouseEvent.MOUSE_LEAVE);
    }
    /// <summary>
    /// Wires a plain button: the "up" frame at rest, "ov" on hover, "dn" on press, and OnBtnsClick
    /// on click. OnBtnsClick picks its action by the clip's name, so the clip must be named after
    /// one of its cases.
    /// </summary>
    public void SetupButton(MovieClip mc) {
        RemoveAllEventFromButton(mc);
        mc.gotoAndStop("up");
        mc.addEventListener(MouseEvent.CLICK, OnBtnsClick);
        mc.addEventListener(MouseEvent.MOUSE_DOWN, OnBtnsDown);
        mc.addEventListener(MouseEvent.MOUSE_ENTER, OnBtnsEnter);
        mc.addEventListener(MouseEvent.MOUSE_LEAVE, OnBtnsLeave);
    }
    /// <summary>
    /// Same hover and press look as the other overload, but the action is the caller's callback on
    /// mouse up rather than OnBtnsClick on click.
    /// </summary>
    public void SetupButton(MovieClip mc, EventDispatcher.EventCallback ReleaseCallback) {
        RemoveAllEventFromButton(mc);
        mc.gotoAndStop("up");
        mc.addEventListener(MouseEvent.MOUSE_UP, ReleaseCallback);
        mc.addEventListener(MouseEvent.MOUSE_DOWN, OnBtnsDown);
        mc.addEventListener(MouseEvent.MOUSE_ENTER, OnBtnsEnter);
        mc.addEventListener(MouseEvent.MOUSE_LEAVE, OnBtnsLeave);
    }
    /// <summary>
    /// Uses the toggle handlers for down, enter and leave, with the caller's callback on mouse up.
    /// </summary>
    public void SetupToggleButton(MovieClip mc, EventDispatcher.EventCallback ReleaseCallback) {
        RemoveAllEventFromButton(mc);
        mc.gotoAndStop("up");
        mc.addEventListener(MouseEvent.MOUSE_UP, ReleaseCallback);
        mc.addEventListener(MouseEvent.MOUSE_DOWN, OnToggleBtnsDown);
        mc.addEventListener(MouseEvent.MOUSE_ENTER, OnToggleBtnsEnter);
        mc.addEventListener(MouseEvent.MOUSE_LEAVE, OnToggleBtnsLeave);
    }
    /// <summary>
    /// Leaves the button on its "gh" frame with no up, down, enter or leave listeners, so it no
    /// longer reacts to those events.
    /// </summary>
    public void DisableButton(MovieClip mc) {
        RemoveAllEventFromButton(mc);
        mc.gotoAndStop("gh");
    }
    /// <summary>
    /// Like DisableButton, but resets both child lock animations to "start" and adds only enter and
    /// leave handlers, which show and hide the locked bubble. The clip must contain children named
    /// mcLockAnimMap and mcLockedBubbleAnim.
    /// </summary>
    public void LockButton(MovieClip mc) {
        RemoveAllEventFromButton(mc);
        mc.gotoAndStop("gh");
        mc.getChildByName<MovieClip>("mcLockAnimMap").gotoAndStop("start");
        mc.getChildByName<MovieClip>("mcLockedBubbleAnim").gotoAndStop("start");
        mc.addEventListener(MouseEvent.MOUSE_ENTER, OnBtLockedEnter);
        mc.addEventListener(MouseEvent.MOUSE_LEAVE, OnBtLockedLeave);
    }
    /// <summary>
    /// Shows the locked bubble and plays it once: the frame script on "end" stops the clip there
    /// and then clears itself, so the animation neither loops nor keeps firing the script. The
    /// lambda captures lockAnim, so it acts on this button's bubble.
    /// </summary>
    private void OnBtLockedEnter(CEvent evt) {
        MovieClip target = (evt.currentTarget as MovieClip);
        target.gotoAndStop("gh");
        MovieClip lockAnim = target.getChildByName<MovieClip>("mcLockedBubbleAnim");
        lockAnim.visible = true;
        lockAnim.gotoAndPlay("start");
        lockAnim.addFrameScript("end", delegate(CEvent n) {
                    lockAnim.gotoAndStop("end");
                    lockAnim.addFrameScript("end", null);
                });
    }
    /// <summary>
    /// Keeps the button on its "gh" frame and only hides the bubble, so the next enter plays it
    /// again from "start".
    /// </summary>
    private void OnBtLockedLeave(CEvent evt) {
        MovieClip target = (evt.currentTarget as MovieClip);
        target.gotoAndStop("gh");
        target.getChildByName<MovieClip>("mcLockedBubbleAnim").visible = false;
    }
    /// <summary>
    /// Records the press time from the master time source, then acts on the clip's name; a name
    /// that no case lists only changes the frame and the time.
    /// </summary>
    private void OnBtnsClick(CEvent evt) {
        MovieClip bt = (evt.currentTarget as MovieClip);
        bt.gotoAndStop("dn");
        lastClickPressTime = TimeManager.Instance.MasterSource.TotalTime;
        switch (bt.name) {
            // Sounds and music are negated separately, so they flip together only if they already
            // matched. Every on/off pair then takes its visibility from SoundsActive alone. The
            // help and upgrade pairs are checked for null on their On clip only, and the matching
            // Off clip is then used without a check.
            case "btSoundOff":
            case "btSoundOn":
                SoundsManager.Instance.SoundsActive = !(SoundsManager.Instance.SoundsActive);
                SoundsManager.Instance.MusicActive = !(SoundsManager.Instance.MusicActive);
                btSoundOff.visible = !(SoundsManager.Instance.SoundsActive);
                btSoundOn.visible = SoundsManager.Instance.SoundsActive;
                if (btHelpSoundOn != null) {
                    btHelpSoundOn.visible = SoundsManager.Instance.SoundsActive;
                    btHelpSoundOff.visible = !(SoundsManager.Instance.SoundsActive);
                }
                if (btUpgradeSoundOn != null) {
                    btUpgradeSoundOn.visible = SoundsManager.Instance.SoundsActive;
                    btUpgradeSoundOff.visible = !(SoundsManager.Instance.SoundsActive);
                }
                break;
            // On the ingame and negative reward pages, help opens as an ingame popup on its "help"
            // frame; on any other page it opens the offgame help screen.
            case "btHelp":
                offgameSoundsManager.SendMessage("PlayClick");
                if (((base.State == IngamePage) 
                            || (base.State == NegRewardPage))) {
                    mcPopupIngame.gotoAndStop("help");
                    ShowPopup("help");
                }
                else {
                    ShowOffgameHelp();
                }
                break;
            // Removes popups until RemovePopup returns null, so all of them are closed before the
            // state moves to the start page.
            case "btYes":
                while ((RemovePopup() != null)) {
                }
                base.State = StartPage;
                break;
            // Removes a single popup; one Yes/No dialog is closed and any popup beneath it stays.
            case "btNo":
                RemovePopup();
                break;
            // Closes every popup except the tutorial one, which resumes play while keeping the
            // tutorial on screen.
            case "btPlay":
                RemoveAllPopupsExceptTutorial();
                break;
            case "btPause":
                ShowPopup("paused");
                break;
            case "btQuit":
                ShowPopup("quit");
                break;
        }
    }
    private void OnBtnsDown(CEvent evt) {
        MovieClip target = (evt.currentTarget as MovieClip);
        target.gotoAndStop("dn");
    }
    private void OnBtnsEnter(CEvent evt) {
        MovieClip target = (evt.currentTarget as MovieClip);
        target.gotoAndStop("ov");
    }
    private void OnBtnsLeave(CEvent evt) {
        MovieClip target = (evt.currentTarget as MovieClip);
        target.gotoAndStop("up");
    }
    /// <summary>
    /// Returns early when the clip is already on "dn", so a toggle that is already pressed is not
    /// sent to that frame again.
    /// </summary>
    private void OnToggleBtnsDown(CEvent evt) {
        MovieClip target = (evt.currentTarget as MovieClip);
        if (target.currentLabel.Equals("dn")) {
            return;
        }
        target.gotoAndStop("dn");
    }
}
