/*
 * Runs the in-game HUD and the screens that follow a run, as enter, exec and exit handlers of the
 * interface state machine. OnIngameEnter builds the overlay clips, finds scene objects by tag,
 * resets counters and lives, then either shows the controls popup or broadcasts play start.
 * OnIngameExit tears the HUD down and keeps the run's accuracy. OnNegRewardEnter then reads
 * mcPopupReward, which OnIngameEnter created, to show the failed run's numbers, adds score and
 * gems to the saved totals and stores a per-difficulty record. Its first exec frame submits the
 * high score. Continue buttons and Space lead to the shop page.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using pumpkin.events;
using pumpkin.display;
using pumpkin.text;


public partial class AS2_Interface : FiniteStateMachine {
	
	#region METHODS

	/// <summary>
	/// Clearing the "end" frame script first keeps the coin callback from firing after the state is
	/// left; then the offgame clips come off the stage and a 0.5 second fade-out starts.
	/// </summary>
	private void OnRewardExit(FiniteStateMachine.FSMObject self, float time)
	{
		// Unset coin anim ending
		mcCoinAnim.addFrameScript("end", null);
		
		// Reset stage
		stage.removeChild(mcOffgame);
		stage.removeChild(mcOffgameHelp);
		gameObject.SendMessage("StartFade", new UIFader.FadeMessage(UIFader.FadeType.FadeOut, 0.5f));
		Debug.Log("ON REWARD EXIT");
		

	}

    #region Shop unlock methods

    //NEXT MAP
    private void ShowChristmasLevelAvailable()
    {
        Debug.Log("playerData.CanBuyChristmasLevelShowed()? : " + this.playerData.CanBuyChristmasLevelShowed() + " playerData.GetTotalScore() " + this.playerData.GetTotalScore() + " mapsCosts[4] " + mapsCosts[4]);
        // The shown flag is set and saved before the popup, so each player profile sees this popup
        // only once. It appears only when the total reaches mapsCosts[4]: with a cost of 5000, a
        // total of 4999 does nothing and 5000 shows it.
        if (this.playerData.CanBuyChristmasLevelShowed() == false)
        {
            if (this.playerData.GetTotalScore() >= mapsCosts[4])
            {
                this.playerData.SetCanBuyChristmasLevelShowed();
                this.playerData.Save();
                this.ShowCanBuyNewAreaPopup();
            }
        }
    }

    //AREA 51
    private void ShowArea51LevelAvailable()
    {
        Debug.Log("playerData.CanBuyChristmasLevelShowed()? : " + this.playerData.CanBuyArea51LevelShowed() + " playerData.GetTotalScore() " + this.playerData.GetTotalScore() + " mapsCosts[4] " + mapsCosts[4]);
        // Same one-time pattern as the Christmas check, keyed on the Area 51 flag and compared
        // against mapsCosts[5].
        if (this.playerData.CanBuyArea51LevelShowed() == false)
        {
            if (this.playerData.GetTotalScore() >= mapsCosts[5])
            {
                this.playerData.SetCanBuyArea51LevelShowed();
                this.playerData.Save();
                this.ShowCanBuyArea51LevelPopup();
            }
        }
    }
    #endregion

    /// <summary>
    /// The sender is reset to its "up" frame before the state change, so the button does not stay
    /// drawn as pressed.
    /// </summary>
    private void OnRewardBtContinueRelease(CEvent evt)
    {
        offgameSoundsManager.SendMessage("PlayClick");
        MovieClip eventSender = evt.currentTarget as MovieClip;
        eventSender.gotoAndStop("up");
        State = AS2_Interface.ShopPage;
    }

    #region NEGATIVE REWARD STATE

    /// <summary>
    /// Depends on OnIngameEnter having run: mcPopupReward, numOfZombie, interfaceZombieCounter and
    /// interfaceAccuracy (set in OnIngameExit) are all filled there.
    /// </summary>
    private void OnNegRewardEnter(FiniteStateMachine.FSMObject self, float time)
    {
        Debug.Log("ON NEGATIVE REWARD ENTER");

        // Set cursor visibility
        cursorIndex = 0;
        Screen.showCursor = true;
        offgameSoundsManager.SendMessage("PlayMusic");

        this.SetHUDVisibility(false);
        
        // Create UI componentes
        mcPopupReward.visible = true;
        
        // _______> Add translations:

        MovieClip bgPanel = mcPopupReward.getChildByName<MovieClip>("mcPopupBgSprite").getChildByName<MovieClip>("mcWoodPanel");
        tfPopupTitle = bgPanel.getChildByName<TextField>("tfLabel");
        
        tfCurrentScoreLabel = mcPopupReward.getChildByName<TextField>("tfCurrentScoreLabel");
        tfCurrentScore = mcPopupReward.getChildByName<TextField>("tfCurrentScore");
        tfAccuracyLabel = mcPopupReward.getChildByName<TextField>("tfAccuracyLabel");
        tfAccuracyScore = mcPopupReward.getChildByName<TextField>("tfAccuracyScore");
        tfAccuracyValue = mcPopupReward.getChildByName<TextField>("tfAccuracyValue");
        tfEnergySavedLabel = mcPopupReward.getChildByName<TextField>("tfEnergySavedLabel");
        tfEnergySavedScore = mcPopupReward.getChildByName<TextField>("tfEnergySavedScore");
        tfDifficultyBonusLabel = mcPopupReward.getChildByName<TextField>("tfDifficultyBonusLabel");
        tfDifficultyBonusValue = mcPopupReward.getChildByName<TextField>("tfDifficultyBonusValue");
        tfTotalScoreLabel = mcPopupReward.getChildByName<TextField>("tfTotalScoreLabel");
        tfTotalScore = mcPopupReward.getChildByName<TextField>("tfTotalScore");
        btContinue = mcPopupReward.getChildByName<MovieClip>("btContinuePopup");
        
        // btContinue is wired here but hidden further down and again on the first exec frame, so
        // in this state the Space key in OnNegRewardExec leads to the shop.
        SetupButton(btContinue, OnNegativeRewardBtContinueRelease);
        
        // Disable useless elements
        tfAccuracyValue.visible = false;
        // A failed run shows no accuracy value, energy reward or difficulty bonus, so those clips
        // are hidden.
        mcPopupReward.getChildByName<MovieClip>("mcEnergyRew").visible = false;
        tfDifficultyBonusLabel.visible = false;
        mcPopupReward.getChildByName<MovieClip>("mcDifficultyBonusRew").visible = false;
        tfDifficultyBonusValue.visible = false;
        
        localizationUtils.AddTranslationText(tfPopupTitle, "{neg_reward_failed}");
        localizationUtils.AddTranslationText(tfCurrentScoreLabel, "{reward_current_score}");
        localizationUtils.AddTranslationText(tfTotalScoreLabel, "{reward_total_score}");
        localizationUtils.AddTranslationText(tfAccuracyLabel, "{reward_accuracy}");
        localizationUtils.AddTranslationText(tfEnergySavedLabel, "{neg_reward_killedzombie}");
        
        // _______> Set values:
        
        // Set coin anim ending
        mcCoinAnim = mcPopupReward.getChildByName<MovieClip>("mcCoinAnim");
        
        // Set Artworks
        mcYouHave = mcPopupReward.getChildByName<MovieClip>("mcYouHave");
        // Shows the saved total before this run is added; the coin animation's end script later
        // replaces it.
        tfYouhave = mcYouHave.getChildByName<TextField>("tfYouhave");
        tfYouhave.text = playerData.GetTotalScore().ToString();
        
        mcYouHaveDiamonds = mcPopupReward.getChildByName<MovieClip>("mcYouHaveDiamonds");
        tfYouhaveDiamonds = mcYouHaveDiamonds.getChildByName<TextField>("tfYouhave");
        tfYouhaveDiamonds.text = playerData.GetTotalGems().ToString();
        
        // Built from the total before the update, for example 1200 saved plus 300 this run gives
        // 1500, which SetTotalScore stores below.
        int newScore = gameManager.Score + playerData.GetTotalScore();
		mcCoinAnim.gotoAndPlay("start");
		// The lambda reads playerData when the animation reaches "end", after SetTotalScore has
		// run, so the counter jumps from the old total to the new one (1200 to 1500 in the
		// example).
		mcCoinAnim.addFrameScript("end", (CEvent n) => {
			
			// Stop num counter
			mcCoinAnim.gotoAndStop("end");
			tfYouhave.text = playerData.GetTotalScore().ToString();
		});
		
		// Set score values
		tfCurrentScore.text = gameManager.Score.ToString();
		tfAccuracyScore.text = interfaceAccuracy.ToString() + "%";
		// Shows killed over total: 20 zombies with 8 still counted gives "12/20".
		tfEnergySavedScore.text = (numOfZombie - interfaceZombieCounter).ToString() + "/" + numOfZombie.ToString();
		// On a failed run the total line is just this run's score, with no bonuses added.
		tfTotalScore.text = gameManager.Score.ToString();
		
		// Save new score
		playerData.SetTotalScore(newScore);

		// Set gems values
		int newGems = gameManager.GemsTaken + playerData.GetTotalGems();
		
		playerData.SetTotalGems(newGems);
		
		// If new record, save it
		AS2_GameManager.GameDifficults diff = currentSelection.lastDifficultSelected;
		// Records are stored per difficulty index. The check is strictly greater, so equalling the
		// old record does not count as a new one.
		int oldHighscore = playerData.GetDifficultyRecord((int)diff);
		newRecord = false;
		
		if (gameManager.Score > oldHighscore)
		{
			Debug.Log("negative new record for" + ((int)diff) + "old" + oldHighscore + "new" + gameManager.Score);
			playerData.SetDifficultyRecord((int)diff, gameManager.Score);
			
			newRecord = true;
		}
		else
		{
			Debug.Log("negative NO RECORD" + oldHighscore);
		}
		
		// One Save persists the new score, gems and any record together.
		playerData.Save();
		
		// Hide btContinue
		btContinue.visible = false;
		totalScoreToSubmit = gameManager.Score;//in case is a record we should use this score for submit score because gamemanager score is reseted.
		
		// Reset score values
		gameManager.Score = 0;
		gameManager.GemsTaken = 0;
		
		// Makes the next exec frame submit the high score exactly once.
		firstTimeUpdate = true;
	}

    private void OnNegRewardExec(FiniteStateMachine.FSMObject self, float time)
    {
        // Checked every frame, so Space moves to the shop even before the submission block has
        // run.
        if (Input.GetKeyDown(KeyCode.Space))
        {
            State = ShopPage;
        }

        if (firstTimeUpdate)
        {
            firstTimeUpdate = false;
            btContinue.visible = false;
            // Maps the difficulty to a label, with Expert sent as "Extreme"; any other value
            // leaves the label empty.
            string diff = string.Empty;
            switch (currentSelection.lastDifficultSelected)
            {
                case AS2_GameManager.GameDifficults.Easy:
                    diff = "Easy";
                    break;
                case AS2_GameManager.GameDifficults.Medium:
                    diff = "Medium";
                    break;
                case AS2_GameManager.GameDifficults.Hard:
                    diff = "Hard";
                    break;
                case AS2_GameManager.GameDifficults.Expert:
                    diff = "Extreme";
                    break;
            }
            // Sends the score saved before gameManager.Score was zeroed, along with the difficulty
            // enum value plus one and the label. The component is looked up by tag at the moment
            // of the call.
            GameObject.FindGameObjectWithTag("GameManagers").GetComponent<NorronorAPIManager>().SaveHighscore(totalScoreToSubmit, ((uint)currentSelection.lastDifficultSelected) + 1, diff);
        }

    }

    /// <summary>
    /// mcIngame stays on the stage after OnIngameExit unless the game ended as Finished; in the
    /// failed path it is removed here, together with the reward popup it contains.
    /// </summary>
    private void OnNegRewardExit(FiniteStateMachine.FSMObject self, float time)
    {
        // Unset coin anim ending
        mcCoinAnim.addFrameScript("end", null);
        stage.removeChild(mcIngame);

        // Reset stage
        gameObject.SendMessage("StartFade", new UIFader.FadeMessage(UIFader.FadeType.FadeOut, 0.5f));
        Debug.Log("ON REWARD EXIT");


    }

    /// <summary>
    /// Same click, "up" reset and shop transition as the positive reward continue button.
    /// </summary>
    private void OnNegativeRewardBtContinueRelease(CEvent evt)
    {
        offgameSoundsManager.SendMessage("PlayClick");
        MovieClip eventSender = evt.currentTarget as MovieClip;
        eventSender.gotoAndStop("up");
        State = AS2_Interface.ShopPage;
    }

    #endregion
	
	#region FINAL REWARD STATE
	
	/// <summary>
	/// Only restores the system cursor; the final reward exec and exit handlers do nothing.
	/// </summary>
	private void OnFinalRewardEnter(FiniteStateMachine.FSMObject self, float time)
	{
		Debug.Log("ON FINAL REWARD ENTER");
		cursorIndex = 0;
		Screen.showCursor = true;
	}
	
	private void OnFinalRewardExec(FiniteStateMachine.FSMObject self, float time)
	{
		
	}
	
	private void OnFinalRewardExit(FiniteStateMachine.FSMObject self, float time)
	{
		
	}
	
	#endregion
	
	#region INGAME STATE
	
	private void OnIngameEnter(FiniteStateMachine.FSMObject self, float time)
	{
		// Area 51 styling below depends on this scene-name test.
		isArea51 = Application.loadedLevelName.Equals("level_6");
		
		cursorIndex = 0;
		Screen.showCursor = true;
		
		Debug.Log("<<<<<<<<<< INGAME PAGE >>>>>>>>>>" + offgameSoundsManager);

        // Get references
        interfaceHealthValue = 100;
        
        // lifeCounter starts at the array length. The loop below writes indices 0 to 5, so mcLife
        // needs at least six slots.
        lifeCounter = mcLife.Length;
		
		mainCamera = GameObject.FindGameObjectWithTag("MainCamera").GetComponent<Camera>();
		player = GameObject.FindGameObjectWithTag ("Player");
		playerHealth = player.GetComponent<HealthManager>();
		playerInput = player.GetComponent<PlayerInputs>();
		
		soundsManager = GameObject.FindGameObjectWithTag("MainCamera").GetComponent<AS2_SoundsManager>();
		flyierManager = gameObject.GetComponent<FlyerManager>();
		npcsManager = GameObject.FindGameObjectWithTag("NPCsManager").GetComponent<NPCsManager>();
		
		// Set kb/m inputs
		playerInput.SendMessage("OnSwapKeyboardInputs", playerData.IsKeyboardInput());
		
		// Add UIs
		mcGlowParent = new MovieClip(SWFPath + "mcGlowParentClass");
        mcIngame = new MovieClip(SWFPath + "mcIngameClass");
		InitThinkMC();
		
		// Get child
		mcPopupReward = mcIngame.getChildByName<MovieClip>("mcPopupReward");
		mcPopupReward.visible = false;
		
		offgameSoundsManager.SendMessage("StopMusic");
		soundsManager.SendMessage("PlayIngameMusic");
		
		// The overlay camera name is set before the stage is read from the overlay instance, so
		// the stage belongs to that camera.
		MovieClipOverlayCameraBehaviour.overlayCameraName = "UICamera";
		
		//Get new stage
		stage = MovieClipOverlayCameraBehaviour.instance.stage;
		
		flyiersList = new List<MovieClip>();
		
		mcNorronorLogo = mcIngame.getChildByName<MovieClip>("mcNorronorLogo");

		mcPopupTutorialAnim = mcIngame.getChildByName<MovieClip>("mcPopupTutorialAnim");
		mcPopupTutorial = mcPopupTutorialAnim.getChildByName<MovieClip>("mcPopupTutorial");
		mcPopupTutorialAnim.visible = false;
		
		btPlayTutorial = mcPopupTutorial.getChildByName<MovieClip>("btPlayTutorial");
		SetupButton(btPlayTutorial, OnBtPopupRelease);
		
		mcBloodAnim = mcIngame.getChildByName<MovieClip>("mcBloodAnim");
		mcBloodAnim.gotoAndStop("start");
		mcBloodAnim.visible = false;
		mcBloodAnim.alpha = 0.8f;
		
		mcCleaver1 = mcIngame.getChildByName<MovieClip>("mcCleaver1");
		mcCleaver1.scaleX = 0.8f;
		mcCleaver1.scaleY = 0.8f;
		mcCleaver1.visible = true;
		
		mcCleaver2 = mcIngame.getChildByName<MovieClip>("mcCleaver2");
		mcCleaver2.scaleX = 0.8f;
		mcCleaver2.scaleY = 0.8f;
		mcCleaver2.visible = true;
		
		mcCleaver3 = mcIngame.getChildByName<MovieClip>("mcCleaver3");
		mcCleaver3.scaleX = 0.8f;
		mcCleaver3.scaleY = 0.8f;
		mcCleaver3.visible = true;
		
		// Init crosshair
		mcCrosshair = mcIngame.getChildByName<MovieClip>("mcCrosshair");
		mcCrosshair.visible = true;
		mcCrosshair.x = Input.mousePosition.x;
		// Mouse y is flipped because the screen origin is at the bottom while the overlay's origin
		// is at the top.
		mcCrosshair.y = Screen.height - Input.mousePosition.y;
		mcCrosshair.mouseEnabled = false;
		mcCrosshair.gotoAndStop("crosshair");
		
		// Init counters
		mcScore = mcIngame.getChildByName<MovieClip>("mcScore");
		mcZombiesCounter = mcIngame.getChildByName<MovieClip>("mcZombiesCounter");
		mcZombiesCounter.gotoAndStop("start");
		mcCounterAnim = mcZombiesCounter.getChildByName<MovieClip>("mcCounterAnim");
		tfZombieCounter = mcCounterAnim.getChildByName<TextField>("tfZombieCounter");
		
		tfScoreTotal = mcScore.getChildByName<TextField>("tfScoreTotal");
		
		// numOfZombie comes from the level's wave count. interfaceZombieCounter starts equal to it
		// and is what the halfway check and the energy-saved line compare against.
		numOfZombie = npcsManager.gameObject.GetComponent<NPCsWaves>().LevelWaveCount;
		tfZombieCounter.text = numOfZombie.ToString();
		
		tfScoreTotal.text = "0";
		
		interfaceZombieCounter = numOfZombie;

        // Add lifes
        mcEnergy = mcIngame.getChildByName<MovieClip>("mcEnergy");

		for(int i=0; i<3; i++) {
			
			Debug.Log("ingame init counter: " + i);
			// Each heart has two halves stored next to each other: for i = 1, mcLife2's halves go
			// into indices 2 and 3.
			mcLife[i * 2] = mcEnergy.getChildByName<MovieClip>("mcLife" + (i + 1).ToString()).getChildByName<MovieClip>("mcHalfLife1");
			mcLife[(i * 2) + 1] = mcEnergy.getChildByName<MovieClip>("mcLife" + (i + 1).ToString()).getChildByName<MovieClip>("mcHalfLife2");
			mcLife[i * 2].gotoAndStop("start");
			mcLife[(i * 2) + 1].gotoAndStop("start");
		}
		
		// Add stage
		stage.addChild(mcIngame);
		
		// Init popup
		InitIngamePopup();

		// Init weapons styles
		currentWeapon = new IngameWeapon(mcIngame.getChildByName<MovieClip>("mcWeapon1"), currentSelection, WeaponKind.Primary);
		
		// The navigation label gets a different tint and opacity on the Area 51 level.
		mcIngame.getChildByName<MovieClip>("mcNavBarIngame").getChildByName<MovieClip>("mcLabel").getChildByName<TextField>("tfLabel").colorTransform = isArea51 ? new Color(0.3530f, 0.0510f, 0.3686f) : new Color(0.6510f, 0.9490f, 0.1765f);
		mcIngame.getChildByName<MovieClip>("mcNavBarIngame").getChildByName<MovieClip>("mcLabel").getChildByName<TextField>("tfLabel").alpha = isArea51 ? 0.50f : 0.40f;
		
		mcIngame.getChildByName<MovieClip>("mcNavBarIngame").getChildByName<MovieClip>("mcLabel").getChildByName<MovieClip>("mcPauseGlow").visible = false;
		
		// New game manager session
		gameManager.SendMessage("NewSession");
		
		// The first time, the controls popup opens with the cursor visible and no play broadcast
		// is sent. Otherwise the cursor is hidden, which shows the crosshair, and
		// OnInterfacePlayPressed starts play at once.
		if (playerData.IsFirstTime())
		{
			ShowPopup("controls");
			Screen.showCursor = true;
		}
		else
		{
			SetCursorVisibility(false);
			
			mcPopupTutorialAnim.visible = false;
			LevelRoot.Instance.BroadcastMessage("OnInterfacePlayPressed");
		}
		
		// Localize
		halfWayPassed = false;
		
		localizationUtils.AddTranslationText(mcIngame.getChildByName<MovieClip>("mcNavBarIngame").getChildByName<MovieClip>("mcLabel").getChildByName<TextField>("tfLabel"), "{ingame_pause_suggest}");

        // DontRequireReceiver lets the broadcast go out even when no object handles IngameStarted.
        LevelRoot.Instance.BroadcastMessage("IngameStarted", SendMessageOptions.DontRequireReceiver);
        
        // fadein
		gameObject.SendMessage("StartFade", new UIFader.FadeMessage(UIFader.FadeType.FadeIn, 0.7f));
	}
	
	private void OnIngameExec(FiniteStateMachine.FSMObject self, float time)
	{
		float dt = TimeManager.Instance.MasterSource.DeltaTime;
		
		//Think MC movements
		UpdateThinkMcPosition();
		
		// Pause controls
		if (Input.GetKeyDown(KeyCode.P))
		{
			// P toggles pause based on the time source: while paused it removes every popup except
			// the tutorial, otherwise it opens the "paused" popup.
			if (TimeManager.Instance.MasterSource.IsPaused)
			{
				RemoveAllPopupsExceptTutorial();
			}
			else
			{
				ShowPopup("paused");
			}
		}
		
		// Half is rounded: with 20 zombies the message fires once the counter reaches 10.
		// halfWayPassed keeps it to a single broadcast per session.
		if (interfaceZombieCounter <= Mathf.Round(numOfZombie * 0.5f) && !halfWayPassed)
		{
			halfWayPassed = true;
			LevelRoot.Instance.BroadcastMessage("HalfWayPassed");
		}
		
		UpdateCrosshair();
	}
	
	private void OnIngameExit(FiniteStateMachine.FSMObject self, float time)
	{
		Debug.Log("INGAME EXIT");
		
		
		// Set cursor visibility
		SetCursorVisibility(true);
		
		// Remove flyiers
		if (flyiersList.Count > 0)
		{
			// Each flyer is hidden and taken off the stage before the list is cleared.
			foreach (MovieClip flyier in flyiersList)
			{
				flyier.visible = false;
				stage.removeChild(flyier);
			}
		}
		
		flyiersList.Clear();

		// Stored here so the negative reward screen can show accuracy after the game ends.
		interfaceAccuracy = gameManager.Accuracy;
        
        // Only a Finished game removes mcIngame here; otherwise it stays, because the negative
        // reward popup lives inside it.
        if (gameManager.GameOverType == AS2_GameManager.GameOverTypes.Finished)
        {
        	stage.removeChild(mcIngame);
        }
		stage.removeChild(mcGlowParent);
		mcGlowParent = null;
		// Send messages
		
		Debug.Log("***************************** MANDO IL MESSAGGIO OnExitGameo");
		// OnReset is broadcast before OnExitGame, so receivers reset before they handle the exit.
		LevelRoot.Instance.BroadcastMessage("OnReset");
		LevelRoot.Instance.BroadcastMessage("OnExitGame");
		soundsManager.SendMessage("StopAllSources");
        
        // fadeout
		gameObject.SendMessage("StartFade", new UIFader.FadeMessage(UIFader.FadeType.FadeOut, 0.5f));

		
		isTimeToGetDoubleGem = true;
		playerData.SetFirstTimePlayed();
	}

    #region MECHANIC METHODS
    
    private void SetCursorVisibility(bool visib)
    {
        // The crosshair is visible exactly when the system cursor is hidden.
        Screen.showCursor = visib;

        mcCrosshair.visible = !Screen.showCursor;
    }


    // Interface weapon methods
    private void SwapInterfaceWeapon()
    {
        if (currentWeapon != null)
        {
            currentWeapon.SwapIngameWeapon();
        }
    }

    private void UpdateInterfaceAmmo(int currentAmmo)
    {
        // The weapon display gets one less than the value passed, for example 6 becomes 5.
        currentWeapon.UpdateInterfaceAmmo(currentAmmo - 1);
    }

    // Special weapon methods
    private void OnAxeExplosion(Vector3 expPos)
    {
        // The cleavers act as a counter that empties from the third icon down. The first call
        // hides 3, the second finds 3 hidden and hides 2, and the third finds 2 hidden and hides
        // 1.
        if (!mcCleaver2.visible)
        {
            mcCleaver1.visible = false;
        }

        if (!mcCleaver3.visible)
        {
            mcCleaver2.visible = false;
        }

        mcCleaver3.visible = false;
    }

    #endregion

    #region INGAME POPUP METHODS
    
    public void InitIngamePopup()
    {
        mcPopupIngame = mcIngame.getChildByName<MovieClip>("mcPopupIngame");
        // The popup's buttons sit on different frames: the pause, help, sound, menu and input
        // buttons are fetched while on "paused", and the yes and no buttons after the jump to
        // "quit".
        mcPopupIngame.gotoAndStop("paused");
        
        btPlayPopup = mcPopupIngame.getChildByName<MovieClip>("btPlayPopup");
        SetupButton(btPlayPopup, OnBtPopupRelease);
        
        btHelpPopup = mcPopupIngame.getChildByName<MovieClip>("btHelpPopup");
        SetupButton(btHelpPopup, OnBtPopupRelease);
        
        btSoundOnPopup = mcPopupIngame.getChildByName<MovieClip>("btSoundOnPopup");
        SetupButton(btSoundOnPopup, OnBtPopupRelease);
        
        btSoundOffPopup = mcPopupIngame.getChildByName<MovieClip>("btSoundOffPopup");
        SetupButton(btSoundOffPopup, OnBtPopupRelease);
        
        btMenuPopup = mcPopupIngame.getChildByName<MovieClip>("btMenuPopup");
        SetupButton(btMenuPopup, OnBtPopupRelease);
        
        btInputKeyboard = mcPopupIngame.getChildByName<MovieClip>("btInputKeyboard");
        SetupToggleButton(btInputKeyboard, OnToggleBtPopupRelease);
        
        btInputMouse = mcPopupIngame.getChildByName<MovieClip>("btInputMouse");
        SetupToggleButton(btInputMouse, OnToggleBtPopupRelease);
        
        // The toggle for the active input mode is shown pressed ("dn") and the other one "up".
        btInputKeyboard.gotoAndStop(playerData.IsKeyboardInput() ? "dn" : "up");
        btInputMouse.gotoAndStop(!playerData.IsKeyboardInput() ? "dn" : "up");
        
        // Only one of the two sound buttons is visible, matching the current sound state.
        btSoundOnPopup.visible = SoundsManager.Instance.SoundsActive;
        btSoundOffPopup.visible = !SoundsManager.Instance.SoundsActive;
        
        mcPopupIngame.gotoAndStop("quit");
        btYes = mcPopupIngame.getChildByName<MovieClip>("btYes");
        btNo = mcPopupIngame.getChildByName<MovieClip>("btNo");
        SetupButton(btYes, OnBtPopupRelease);
        SetupButton(btNo, OnBtPopupRelease);
        
        // Hide popup
        mcPopupIngame.visible = false;
    }
    
    #endregion

    #endregion

	#endregion

}
