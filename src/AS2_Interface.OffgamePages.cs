/*
 * Runs the menu side of the interface outside gameplay: it wires movie clips to mouse handlers and
 * builds the start page, the shop page, the highscore popup and the loading screen that streams
 * and loads a level. Each page is a state of the finite state machine with Enter, Exec and Exit
 * handlers. Enter builds clips and attaches listeners, and Exit takes clips off the stage. Button
 * handlers switch on the clip's instance name and either assign State or send Unity messages such
 * as StartLevel. Loading runs as a coroutine that fills the loading bar, notifies the game
 * managers with startLevelMsg and then picks the next state.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using pumpkin.display;
using pumpkin.events;
using pumpkin.text;




public partial class AS2_Interface : FiniteStateMachine
{
	#region off game events
	/// <summary>
	/// Attaches the shared hover and press handlers. Each hasEventListener check stops repeated
	/// setup of the same clip from stacking duplicate listeners when a page is entered again.
	/// Presses go to OnOffgameBtnsClick, which dispatches on the clip's name.
	/// </summary>
	public void SetupOffgameButton (MovieClip mc, string txt = "")
	{			
		mc.gotoAndStop ("up");
		if (!mc.hasEventListener(MouseEvent.MOUSE_DOWN))
			mc.addEventListener (MouseEvent.MOUSE_DOWN, OnOffgameBtnsClick);
		
		if (!mc.hasEventListener(MouseEvent.MOUSE_ENTER))
			mc.addEventListener (MouseEvent.MOUSE_ENTER, OnOffgameBtnsEnter);
		
		if (!mc.hasEventListener(MouseEvent.MOUSE_LEAVE))
			mc.addEventListener (MouseEvent.MOUSE_LEAVE, OnOffgameBtnsLeave);
	}
	
	/// <summary>
	/// Variant for buttons with their own release action: the callback runs on mouse up and mouse
	/// down goes to OnBtnsDown. The guard checks only the event type, so a clip that already has
	/// any MOUSE_UP listener keeps it and this callback is not added.
	/// </summary>
	public void SetupOffgameButton (MovieClip mc, EventDispatcher.EventCallback ReleaseCallback, string txt = "")
	{		
		mc.gotoAndStop ("up");		
		
		if (!mc.hasEventListener(MouseEvent.MOUSE_UP))
			mc.addEventListener (MouseEvent.MOUSE_UP, ReleaseCallback);
		
		if (!mc.hasEventListener(MouseEvent.MOUSE_DOWN))
			mc.addEventListener (MouseEvent.MOUSE_DOWN, OnBtnsDown);
		
		if (!mc.hasEventListener(MouseEvent.MOUSE_ENTER))
			mc.addEventListener (MouseEvent.MOUSE_ENTER, OnOffgameBtnsEnter);
		
		if (!mc.hasEventListener(MouseEvent.MOUSE_LEAVE))
			mc.addEventListener (MouseEvent.MOUSE_LEAVE, OnOffgameBtnsLeave);
	}
	
	public void OnTranslationBtnsEnter (LocalizedButton bt)
	{
	}
	
	public void OnTranslationBtnsLeave (LocalizedButton bt)
	{
	}
	
	/// <summary>
	/// Dispatches localized buttons by their clip name and ignores them while inputEnabled is
	/// false. Most cases play a sound first, then either change State or send StartLevel for the
	/// player's current level.
	/// </summary>
	public void OnTranslationBtnsClick (LocalizedButton bt)
	{
		if (!inputEnabled)
			return;
		
		switch (bt.mc.name)
		{
			case "btContinue":
				offgameSoundsManager.SendMessage("PlayGoOffgame");
				// After the last reward, Continue shows the final reward page instead of starting
				// the next level.
				if (lastReward)
					State = FinalRewardPage;
				else
					gameObject.SendMessage ("StartLevel", new StartLevelMessage(playerData.GetCurrentLevel(), false));
				break;
			
			case "btContinueSP":
				offgameSoundsManager.SendMessage("PlayGoOffgame");
				gameObject.SendMessage ("StartLevel", new StartLevelMessage(playerData.GetCurrentLevel(), false));
				break;
			
			case "btPlaySP":
				break;
			
			case "btPlayAgain":
				offgameSoundsManager.SendMessage("PlayClick");
				State = StartPage;
				break;
			
			case "btTryAgain":
				offgameSoundsManager.SendMessage("PlayGoOffgame");
				gameObject.SendMessage ("StartLevel", new StartLevelMessage(playerData.GetCurrentLevel(), false));
				break;
			
			case "btBack":
				offgameSoundsManager.SendMessage("PlayClick");
				// On the start page Back hides the offgame overlay and rewires the start page's
				// own nav bar. On the three reward pages it only closes the help.
				if (State == StartPage)
				{					
					mcOffgame.visible = false;
					InitOffgameNavBarButtons(mcStartpage.getChildByName<MovieClip>("mcSPUIelements"));
				}
				else if (State == RewardPage || State == NegRewardPage || State == FinalRewardPage)
				{
					HideOffgameHelp();
				}
		
				// Runs for every Back press, whatever the page, so the help button is visible
				// again after any overlay closes.
				if (btHelp != null)
					btHelp.visible = true;
				break;
				
			case "btMoreGames":
				offgameSoundsManager.SendMessage("PlayClick");
				// ExternalEval runs script in the hosting web page, here opening a new browser
				// tab, so it only acts when the build runs inside a page.
				Application.ExternalEval("window.open('http://www.norronor.com','_blank')");
				break;
		}
	}
	
	/// <summary>
	/// Press handler for offgame buttons: it shows the "dn" frame and plays a click before it
	/// dispatches on the name, so names with no case still get that feedback.
	/// </summary>
	public void OnOffgameBtnsClick (CEvent evt)
	{
		if (!inputEnabled)
			return;
		
		MovieClip mc = evt.currentTarget as MovieClip;
		mc.gotoAndStop ("dn");
		
		offgameSoundsManager.SendMessage("PlayClick");
		switch (mc.name)
		{
		case "btMenu":			
			State = StartPage;
			if (btHelp != null)
				btHelp.visible = true;
			break;
		// Both logo clip names share one case. Clicking the logo does nothing while the in-game
		// page is active.
		case "mcNorronorLogo":
		case "mcNorronor":
			if (State != IngamePage)
			{
				Application.ExternalEval ("window.open('http://www.norronor.com','_blank')");
			}
			break;			
		case "btHighScore":
			Debug.Log("SHOWING HIGHSCORE POPUP");
			ShowHighscorePopup();
			break;
		}
	}		
	
	/// <summary>
	/// Hover only swaps to the "ov" frame. With input disabled the frame stays as it was, so
	/// blocked buttons don't react.
	/// </summary>
	public void OnOffgameBtnsEnter (CEvent evt)
	{
		if (!inputEnabled)
			return;
		
		MovieClip mc = evt.currentTarget as MovieClip;
        mc.gotoAndStop("ov");
	}
	
	public void OnOffgameBtnsLeave (CEvent evt)
	{	
		if (!inputEnabled)
			return;
		
		MovieClip mc = evt.currentTarget as MovieClip;
		mc.gotoAndStop ("up");
	}
	
	/// <summary>
	/// Sets the clip and its right, left and fill child pieces to the same frame label so a
	/// composite small button stays in one visual state. All three children must exist under those
	/// names.
	/// </summary>
	public void SetSmallButtonChildrenState (MovieClip mc, string stateLabel)
	{
		mc.gotoAndStop (stateLabel);
		mc.getChildByName<MovieClip> ("mcButtonSmallRightUp").gotoAndStop(stateLabel);
		mc.getChildByName<MovieClip> ("mcButtonSmallLeftUp").gotoAndStop(stateLabel);
		mc.getChildByName<MovieClip> ("mcButtonSmallFillUp").gotoAndStop(stateLabel);
	}
	
	/// <summary>
	/// Hides the system cursor and sets cursorIndex to 1 while over the logo. The Leave handler
	/// restores both.
	/// </summary>
	public void OnNorronorLogoEnter (CEvent evt)
	{
		Screen.showCursor = false;	
		cursorIndex = 1;
	}
	
	public void OnNorronorLogoLeave (CEvent evt)
	{
		Screen.showCursor = true;	
		cursorIndex = 0;
	}
	#endregion
	
	 #region loading page
	/// <summary>
	/// Two-phase coroutine. While the level is still streaming, the bar covers frames 0 to 80. Once
	/// it can be loaded, the async load covers frames 80 to 100.
	/// </summary>
	IEnumerator LoadLevel (string name)
	{		
		// Load the level asynchronously		
		while (!Application.CanStreamedLevelBeLoaded (name))
	    {
	        float streamPerc = Application.GetStreamProgressForLevel (name);
	        // Streaming progress 0.5 gives frame 40, and 1.0 gives frame 80.
	        mcLoadingBar.gotoAndStop (Mathf.RoundToInt(streamPerc * 80));
		
	        yield return new WaitForEndOfFrame ();
			SetLoadingTexts();
	    }
		
		// The parent is told only after streaming is complete and just before the async load
		// begins.
		transform.parent.SendMessage("OnLoadNewLevel");
		
		AsyncOperation asyncOp = Application.LoadLevelAsync (name);
		
		while (!asyncOp.isDone)
	    {
	        // Async progress 0.5 gives frame 80 + 10 = 90.
	        mcLoadingBar.gotoAndStop (80 + Mathf.RoundToInt(asyncOp.progress * 20));
		
	        yield return new WaitForEndOfFrame ();
			SetLoadingTexts();
	    }
		// Texts are refreshed once after the load and again a frame later.
		SetLoadingTexts();
		yield return new WaitForEndOfFrame ();		
		SetLoadingTexts();		
		
		// goToStartPage is read before State is assigned, because leaving the loading state sets
		// startLevelMsg to null in OnLoadingExit.
		GameObject.FindGameObjectWithTag("GameManagers").SendMessage("OnLevelStarted_Managers", startLevelMsg);
		if (startLevelMsg.goToStartPage)
			State = StartPage;
		else
			State = IngamePage;
	}
	#endregion
	
	/// <summary>
	/// Picks the input help frame from the input mode. Keyboard mode fills tfOr and tfHelp10, and
	/// mouse mode fills tfHelp2 and tfHelp9. It is called on every loading frame, so the texts keep
	/// up with the current setting.
	/// </summary>
	void SetLoadingTexts()
	{
		string inputtype = playerData.IsKeyboardInput () ? "keyboard" : "mouse";
		MovieClip mcInputHelp = mcPopupOffgame.getChildByName<MovieClip> ("mcInputHelp");
		mcInputHelp.gotoAndStop(inputtype);
		localizationUtils.AddTranslationText (mcInputHelp.getChildByName<TextField> ("tfHelp1"), "{help1}");
		if (inputtype.Equals("keyboard"))
		{
			localizationUtils.AddTranslationText (mcInputHelp.getChildByName<TextField> ("tfOr"), "{or}");
			localizationUtils.AddTranslationText (mcInputHelp.getChildByName<TextField> ("tfHelp10"), "{help10}");
		}
		else
		{
			localizationUtils.AddTranslationText (mcInputHelp.getChildByName<TextField> ("tfHelp2"), "{help2}");
			localizationUtils.AddTranslationText (mcInputHelp.getChildByName<TextField> ("tfHelp9"), "{help9}");			
		}

		localizationUtils.AddTranslationText (mcPopupOffgame.getChildByName<TextField> ("tfHelp2b"), "{help2b}");		
		localizationUtils.AddTranslationText (mcPopupOffgame.getChildByName<TextField> ("tfHelp5"), "{help5}");
		// tfHelp2b and the mcKeys clip show only in mouse mode.
		bool showinput = !playerData.IsKeyboardInput ();
		mcPopupOffgame.getChildByName<TextField> ("tfHelp2b").visible = showinput;
		mcPopupOffgame.getChildByName<MovieClip>("mcKeys").visible = showinput;
		localizationUtils.AddTranslationText (mcPopupOffgame.getChildByName<TextField> ("tfLoadingLabel"), "{loading}");

	}
	
	/// <summary>
	/// Builds the loading page and starts LoadLevel. mcLoadingBar must be assigned before the
	/// coroutine starts, because the coroutine drives its frame.
	/// </summary>
	void OnLoadingEnter (FSMObject self, float time)
	{
		InitOffgame ("loading");
		SetLoadingTexts();	
		HideNavBarButtons(mcOffgame);
		btMenu.visible = false;
		mcLoadingBar = mcPopupOffgame.getChildByName<MovieClip> ("mcLoadingBar");
		mcLoadingBar.gotoAndStop (1);
		localizationUtils.AddTranslationText (mcPopupOffgame.getChildByName<TextField> ("tfLabel"), "{loading_title}");
		tfLoadingLabel = mcPopupOffgame.getChildByName<TextField> ("tfLoadingLabel");
		tfLoadingValue = mcPopupOffgame.getChildByName<TextField> ("tfLoading");
		localizationUtils.AddTranslationText (mcPopupOffgame.getChildByName<TextField> ("tfLoadingLabel"), "{loading}");
		
		// levelIndex from the pending start message selects the scene name in LevelNames.
		StartCoroutine(LoadLevel(LevelNames[startLevelMsg.levelIndex]));
	}
	
	void OnLoadingExec (FSMObject self, float time)
	{
		
	}
	
	void OnLoadingExit (FSMObject self, float time)
	{
		// The stage may not exist yet, so removal is guarded. Clearing startLevelMsg marks the
		// load request as used.
		if (stage != null)
			stage.removeChild (mcOffgame);

		startLevelMsg = null;
	}
	
	/// <summary>
	/// Builds the start page on the UI camera's stage and takes stage from that overlay instance,
	/// which the other pages later use.
	/// </summary>
	void OnStartEnter (FSMObject self, float time)
	{
		Screen.showCursor = true;
		cursorIndex = 0;
		
        offgameSoundsManager.SendMessage("PlayMusic");
		MovieClipOverlayCameraBehaviour.overlayCameraName = "UICamera";
		stage = MovieClipOverlayCameraBehaviour.instance.stage;
		
		mcStartpage = new MovieClip (SWFPath + "mcStartpageUIanimClass");
		
		mcStartpage.gotoAndPlay ("start");		
		// The frame script holds the intro on its "end" frame and then removes itself, so it runs
		// once per visit.
		mcStartpage.addFrameScript("end", delegate(CEvent n) {
			mcStartpage.gotoAndStop("end");
			mcStartpage.addFrameScript("end", null);
		});
		
		stage.addChild (mcStartpage);
		mcStartpage.visible = true;

		MovieClip mcSPUIelements = mcStartpage.getChildByName<MovieClip>("mcSPUIelements");
        mcMenuButtons = mcStartpage.getChildByName<MovieClip>("mcMenuButtons");
        btHighscore = mcSPUIelements.getChildByName<MovieClip>("btHighscore");
        btPlaySP = mcMenuButtons.getChildByName<MovieClip>("btPlaySP");
        btMoreGames = mcMenuButtons.getChildByName<MovieClip>("btMoreGames");
        btMoreGames.mouseChildrenEnabled = true;

        localizationUtils.AddTranslationButton(btPlaySP, "{sp_play}", OnBtPlaySPRelease, LocalizedButton.ButtonType.big, LocalizedButton.Alignment.left, true);
		
		mcNorronorLogo = mcSPUIelements.getChildByName<MovieClip>("mcNorronor");		
		// The same duplicate guard as the button setup, because the logo clip is wired again on
		// each visit.
		if (!mcNorronorLogo.hasEventListener(MouseEvent.CLICK))
			mcNorronorLogo.addEventListener (MouseEvent.CLICK, OnOffgameBtnsClick);
		
		if (!mcNorronorLogo.hasEventListener(MouseEvent.MOUSE_ENTER))
			mcNorronorLogo.addEventListener (MouseEvent.MOUSE_ENTER, OnNorronorLogoEnter);
		
		if (!mcNorronorLogo.hasEventListener(MouseEvent.MOUSE_LEAVE))
			mcNorronorLogo.addEventListener (MouseEvent.MOUSE_LEAVE, OnNorronorLogoLeave);
		
		SetupButton (btHighscore, OnBtHighscoreRelease);
		
        localizationUtils.AddTranslationButton(btMoreGames, "{sp_moregames}", OnOffgameBtnsClick, LocalizedButton.ButtonType.small, LocalizedButton.Alignment.left, true);
		
		InitHighscorePopup();
		InitOffgameHelp();
		InitOffgameNavBarButtons(mcSPUIelements);
		// The displayed score starts from the saved total.
		gameManager.Score = playerData.GetTotalScore();

        InitMultilinguageInterface();

    }
    void OnStartExec(FSMObject self, float time)
    {
        MultilanguageExec();
    }
	
	/// <summary>
	/// Clears the listeners on the two localized buttons, takes all four start page clips off the
	/// stage and drops the help clip reference. It also resets disableInputForLang.
	/// </summary>
	void OnStartExit (FSMObject self, float time)
	{
		RemoveAllEventFromButton(btPlaySP);
		RemoveAllEventFromButton(btMoreGames);
		stage.removeChild (mcStartpage);
		stage.removeChild (mcOffgame);
		stage.removeChild (mcOffgameHelp);
		stage.removeChild (mcHiscoreSelectionPopup);
		mcOffgameHelp = null;
		disableInputForLang = false;
	}
		
	/// <summary>
	/// Only a player for whom both first-time checks hold gets the free new area popup; everyone
	/// else goes to the shop.
	/// </summary>
	void OnBtPlaySPRelease (CEvent evt)
	{
		offgameSoundsManager.SendMessage("PlayClick");
		if (playerData.IsFirstTimePlayingArea51() && playerData.IsFirstTime())
			ShowPlayNewAreaFreePopup();
		else
			State = ShopPage;
	}
	
	void OnBtCloseHighscore (CEvent evt)
	{
		offgameSoundsManager.SendMessage("PlayClick");
		HideHighscorePopup();
	}
	
	void OnBtHighscoreRelease (CEvent evt)
	{
        offgameSoundsManager.SendMessage("PlayClick");
        btHighscore.gotoAndStop("up");
        ShowHighscorePopup();
    }

	/// <summary>
	/// index is the pressed button's slot in highscoreDiffButtons, 0 to 3, or -1 if it isn't there.
	/// iswinner becomes true if, for any of the first four levels, index is at least that level's
	/// max difficulty played. For example, index 0 against a level with max -1 passes.
	/// </summary>
	void OnHighscoreButtonsRelease (CEvent evt)
	{
        MovieClip mc = evt.currentTarget as MovieClip;
		offgameSoundsManager.SendMessage("PlayClick");
		
		int index = Array.IndexOf(highscoreDiffButtons, mc);
		bool iswinner = false;
		for (int i = 0; i < 4; i++)
		{
			if (index >= playerData.GetMaxDifficultPlayedForLevel(i))
			{
				iswinner = true;
			}
		}
		
		if (iswinner)
		{
			string diffname = string.Empty;
			switch(index)
			{
			// The numeric id sent is index+1, so "Easy" is 1 and "Extreme" is 4.
			case 0: diffname = "Easy";break;
			case 1: diffname = "Medium";break;
			case 2: diffname = "Hard";break;
			case 3: diffname = "Extreme";break;
			}
			GameObject.FindGameObjectWithTag("GameManagers").SendMessage("ShowHighscores", new NorronorAPIManager.HighscoreData((uint)(index+1), diffname));
		}
    }
	
	/// <summary>
	/// Builds the popup with buttons btDiff1 to btDiff4. Label keys use i+1, while the locked
	/// suggestion key uses i. Labels ignore the mouse so clicks reach the button, and the popup is
	/// added hidden to the stage.
	/// </summary>
	void InitHighscorePopup()
	{
		mcHiscoreSelectionPopup = new MovieClip (PathSWF + "mcHiscoreSelectionPopupClass");
		btCloseHighscore = mcHiscoreSelectionPopup.getChildByName<MovieClip>("btCloseHighscore");
		SetupButton (btCloseHighscore, OnBtCloseHighscore);
		
		MovieClip mcChooseDiff = mcHiscoreSelectionPopup.getChildByName<MovieClip>("mcChooseDiff");
		tfChooseDifficult = mcChooseDiff.getChildByName<TextField>("tfText");
		localizationUtils.AddTranslationText (tfChooseDifficult, "{main_difficulty_choose}");
		for (int i = 0; i < 4; i++)
		{
			highscoreDiffButtons[i] = mcHiscoreSelectionPopup.getChildByName<MovieClip>("btDiff" + (i+1).ToString());
			localizationUtils.AddTranslationText(highscoreDiffButtons[i].getChildByName<TextField> ("tfDiffLabel"), "{main_difficulty_level" + (i+1).ToString() + "}");		
			highscoreDiffButtons[i].getChildByName<TextField>("tfDiffLabel").mouseEnabled = false;
			SetupButton (highscoreDiffButtons[i], OnHighscoreButtonsRelease);
			if (playerData.IsLockedDifficult(i))
			{
				LockButton(highscoreDiffButtons[i]);
				localizationUtils.AddTranslationText(highscoreDiffButtons[i].getChildByName<MovieClip>("mcLockedBubbleAnim").getChildByName<MovieClip>("mcBubbleText").getChildByName<TextField> ("tfLabel"), "{main_rollover_suggest" + i.ToString() +"}");		
			}
		}
		
		stage.addChild (mcHiscoreSelectionPopup);
		mcHiscoreSelectionPopup.visible = false;
	}
	
	void ShowHighscorePopup()
	{
		mcHiscoreSelectionPopup.visible = true;
	}
	
	void HideHighscorePopup()
	{
		mcHiscoreSelectionPopup.visible = false;
    }
	
	/// <summary>
	/// Maps a level id to its name. Any id outside 0 to 5 falls back to "hospital".
	/// </summary>
	string GetMapNameFromId(int id)
	{
		switch(id)
		{
		case 0: return "hospital";
		case 1:	return "farmland";
		case 2: return "gas_station";
		case 3: return "cemetery";
		case 4: return "christmas_area";
		case 5:	return "area_51";		
		default: return "hospital";
		}
	}
	#region shop page	
	/// <summary>
	/// Each map slot is 135 units further left than the previous one. With x = 100, slot 2 sits at
	/// -170.
	/// </summary>
	void SetMapsScrollerCoordinates()
	{
		mapScrollX = new float[btMaps.Length];
		for (int i = 0; i < btMaps.Length; i++)
		{
			mapScrollX[i] = mcMapScroll.x - i*135;
		}

		mapIndex = currentSelection.lastMapSelected;
		
		// The last selected map is remapped and clamped to 1 through Length-2. With six maps, 4
		// becomes 0 and is then clamped to 1, while 5 is clamped to 4.
		if (mapIndex == 4)
			mapIndex = 0;
		mapIndex = Mathf.Clamp(mapIndex, 1, btMaps.Length-2);
		
		mcMapScroll.x = mapScrollX[mapIndex];
	}
	
	/// <summary>
	/// Weapon slots step 129 units to the left. The index starts at 0 and the clamp raises it to 2,
	/// so the scroller opens on the third weapon.
	/// </summary>
	void SetWeaponScrollerCoordinates()
	{
		weaponScrollX = new float[shopWeapon.Length];
		for (int i = 0; i < shopWeapon.Length; i++)
		{
			weaponScrollX[i] = mcWeaponsScroller.x - i*129;
		}
		
		weaponIndex = 0;
		weaponIndex = Mathf.Clamp(weaponIndex, 2, shopWeapon.Length-2);
		
		mcWeaponsScroller.x = weaponScrollX[weaponIndex];
	}
	
	/// <summary>
	/// Builds the shop page from the "shop" offgame clip, sets up its buttons, map scroller and
	/// difficulty rows, and then fades in.
	/// </summary>
	void OnShopPageEnter (FSMObject self, float time)
	{	
		cursorIndex = 0;
        Screen.showCursor = true;
		InitOffgame ("shop");

		InitUpgradePopup ();
		InitOffgameHelp();

        mcShopPage = mcPopupOffgame;
        // A first Christmas visit resets the selection to map 0 once and then clears the flag.
        if (isPlayingChristmasFirstTime)
        {
            currentSelection.lastMapSelected = 0;
            isPlayingChristmasFirstTime = false;
        }
        btPlayShop = mcShopPage.getChildByName<MovieClip>("btPlayShop");
		SetupOffgameButton (btPlayShop, OnShopBtPlayRelease);
		
		btMapNext = mcShopPage.getChildByName<MovieClip>("btMapNext");
		SetupOffgameButton(btMapNext, OnBtMapPrevNextRelease);
		
		btMapPrev = mcShopPage.getChildByName<MovieClip>("btMapPrev");
		SetupOffgameButton(btMapPrev, OnBtMapPrevNextRelease);
		
		btUpgrade = mcShopPage.getChildByName<MovieClip>("btUpgrade");

		localizationUtils.AddTranslationButton(btUpgrade, "{main_upgrade_weapon}", OnBtUpgradeRelease, LocalizedButton.ButtonType.small, LocalizedButton.Alignment.center);
		
		mcShopPage.getChildByName<MovieClip>("mcWoodRight").mouseEnabled = false;

		tfChooseDifficult = mcShopPage.getChildByName<MovieClip>("mcChooseDiff").getChildByName<TextField>("tfText");
		localizationUtils.AddTranslationText (tfChooseDifficult, "{main_difficulty_choose}");

		tfChooseLevel = mcShopPage.getChildByName<MovieClip>("mcChooseLevel").getChildByName<TextField>("tfText");
		localizationUtils.AddTranslationText (tfChooseLevel, "{main_area_choose}");
		
		mcNorronorLogo = mcOffgame.getChildByName<MovieClip>("mcNorronorLogo");
		if (!mcNorronorLogo.hasEventListener(MouseEvent.CLICK))
			mcNorronorLogo.addEventListener (MouseEvent.CLICK, OnOffgameBtnsClick);
		
		if (!mcNorronorLogo.hasEventListener(MouseEvent.MOUSE_ENTER))
			mcNorronorLogo.addEventListener (MouseEvent.MOUSE_ENTER, OnNorronorLogoEnter);
		
		if (!mcNorronorLogo.hasEventListener(MouseEvent.MOUSE_LEAVE))
			mcNorronorLogo.addEventListener (MouseEvent.MOUSE_LEAVE, OnNorronorLogoLeave);
		
		tfUnlockFeedback = mcShopPage.getChildByName<TextField>("tfUnlockFeedback");
		localizationUtils.AddTranslationText (tfUnlockFeedback, "{shop_weapon_crate}");
		
		mcMapScroll = mcShopPage.getChildByName<MovieClip>("mcMapScroll");
		
		// Six maps are set up. Only the first four iterations also build the difficulty record
		// displays and difficulty buttons.
		int maxmaps = 6;
		for (int i = 0; i < maxmaps; i++)
		{
			if (i < 4)
			{
				mcDiffScore[i] = mcShopPage.getChildByName<MovieClip>("mcDiffScore" + (i+1).ToString());
				// A record display shows only when its record is above zero.
				mcDiffScore[i].visible = playerData.GetDifficultyRecord(i)>0;
				mcDiffScore[i].getChildByName<TextField>("tfText").text = playerData.GetDifficultyRecord(i).ToString();
				
				// Each ShopButton gets the array it belongs to, so buttons in the same group can
				// refer to one another.
				btDiffs[i] = new ShopButton(this,mcPopupOffgame.getChildByName<MovieClip>("btDiff" + (i+1).ToString()), btDiffs, ShopButton.ButtonType.Difficulty, i);				
			}
			MovieClip mcMapObj = mcMapScroll.getChildByName<MovieClip>("mcMapObj" + (i+1).ToString());
			mcWinDiff[i] = mcMapObj.getChildByName<MovieClip>("mcWinDiff" + (i+1).ToString());
			// A max difficulty of -1 hides the badge. Otherwise the frame is that value + 1, so
			// difficulty 2 shows frame 3.
			mcWinDiff[i].visible = playerData.GetMaxDifficultPlayedForLevel(i)>=0;
			mcWinDiff[i].gotoAndStop(playerData.GetMaxDifficultPlayedForLevel(i)+1);
			mcWinDiff[i].mouseEnabled = false;			
			btMaps[i] = new ShopButton(this,mcMapObj.getChildByName<MovieClip>("btMap" + (i+1).ToString()), btMaps, ShopButton.ButtonType.Map, i);			
		}
		// Must come after the loop, because it sizes its positions from btMaps, which the loop
		// fills.
		SetMapsScrollerCoordinates();
		UpdateShopWeaponButtons();
		SetRandomDoubleGemsLevel ();
		UpdateMapPrevNextButtonsVisibility();	
		gameObject.SendMessage("StartFade", new UIFader.FadeMessage (UIFader.FadeType.FadeIn, 0.5f, null));
		UpdateShopCoins ();
		if (playerData.IsFirstTimePlayingArea51())
			ShowPlayNewAreaFreePopup();
	}
	
	void OnShopPageExec (FSMObject self, float time)
	{		
		// Space starts the last selected map directly, without going through the Play button.
		if (Input.GetKeyDown(KeyCode.Space))
		{
			gameObject.SendMessage("StartLevel", new StartLevelMessage(currentSelection.lastMapSelected, false));
		}
	}
	
	/// <summary>
	/// Removes the shop clips, saves the selection and player data, and then starts a half-second
	/// fade out.
	/// </summary>
	void OnShopPageExit (FSMObject self, float time)
	{		
        stage.removeChild (mcOffgame);
        stage.removeChild(mcOffgameHelp);
        stage.removeChild(mcUpgradePopup);
        currentSelection.SaveSelection();
		playerData.Save();

		gameObject.SendMessage("StartFade", new UIFader.FadeMessage (UIFader.FadeType.FadeOut, 0.5f, null));
	}
	#endregion
}
