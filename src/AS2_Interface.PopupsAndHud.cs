/*
 * Keeps the in-game popups as a stack in the linked list `popups`, where the last entry is the one
 * on screen. `ShowPopup` pushes a name, or moves it to the end if present, and then draws it.
 * `RemovePopup` pops the end and redraws the new top. Popups whose names contain neither
 * "tutorial" nor "controls" pause the time manager's master source when first pushed and resume it
 * when popped. The rest of the file drives the HUD: the think bubble over the player, the mouse
 * crosshair, nav bar buttons, life icons and the special bar.
 */
using UnityEngine;
using pumpkin.display;
using pumpkin.events;
using System.Linq;
using pumpkin.text;
using System.Collections.Generic;

public partial class AS2_Interface : FiniteStateMachine
{
	#region Popups 
	
	/// <summary>
	/// `firstTime` is true only when the name was just appended to `popups`, so pausing happens
	/// once per push and a re-shown popup does not pause again. The method then picks the clip to
	/// show and runs per-name setup.
	/// </summary>
	protected void ShowPopup(string name, bool firstTime)
	{	
		if (firstTime)
		{
            popups.AddLast(name);
            Debug.Log("SHOW POPUP 2 " + name);
			// This test must match the resume test in `RemovePopup`, or pause and resume calls
			// fall out of step.
			if (!IsAPopupTutorial (name) && !IsAPopupControls(name)) {
				TimeManager.Instance.MasterSource.Pause();		
			}
		}
		
		if (IsAPopupTutorial(name) || IsAPopupControls(name)) {
			// Only the exact names take this branch. A name like "first_tutorial" goes to the else
			// branch, which hides both popup clips.
			if("tutorial" == name || "controls" == name )
			{
				SetCursorVisibility(true);
			
				// `mcPopupIngame` is parked on its "help" frame while it is hidden behind the
				// tutorial animation.
				mcPopupIngame.gotoAndStop("help");
				mcPopupIngame.visible = false;
				mcPopupTutorialAnim.visible = true;
				mcPopupTutorialAnim.gotoAndStop("start");
				mcPopupTutorialAnim.play();
				// The frame script clears itself on first run, so the animation stops on "end" and
				// the handler does not fire on later plays.
				mcPopupTutorialAnim.addFrameScript("end", n =>{
					mcPopupTutorialAnim.gotoAndStop("end");
					mcPopupTutorialAnim.addFrameScript ("end", null);
				});
			}
			else
			{
				mcPopupIngame.gotoAndStop("help");
				mcPopupIngame.visible = false;
				mcPopupTutorialAnim.visible = false;
			}

		} else {
			// For every other popup the name is used directly as a frame label of `mcPopupIngame`,
			// so a new popup name needs a matching label.
			mcPopupIngame.gotoAndStop(name);
			mcPopupIngame.visible = true;
			mcPopupTutorialAnim.visible = false;
		}
		
		Debug.Log ("ShowPopup " + name);
	
		switch (name) {
		case ("paused"):
			btPlayPopup.visible = true;
			btInputKeyboard.gotoAndStop(playerData.IsKeyboardInput() ? "dn" : "up");
			btInputMouse.gotoAndStop(!playerData.IsKeyboardInput() ? "dn" : "up");
			btSoundOnPopup.visible = SoundsManager.Instance.SoundsActive;
			btSoundOffPopup.visible = !SoundsManager.Instance.SoundsActive;
			
			localizationUtils.AddTranslationText (mcPopupIngame.getChildByName<MovieClip>("mcPopupBgSprite").getChildByName<MovieClip>("mcWoodPanel").getChildByName<TextField>("tfLabel"), "{ingame_paused}");
			break;

		case ("quit"):
			btPlayPopup.visible = false;
			localizationUtils.AddTranslationText (mcPopupIngame.getChildByName<MovieClip>("mcPopupBgSprite").getChildByName<MovieClip>("mcWoodPanel").getChildByName<TextField>("tfLabel"), "{ingame_paused}");
			localizationUtils.AddTranslationText (mcPopupIngame.getChildByName<TextField>("tfPopup"), "{ingame_quit}");
			break;
		case ("help"):
			// si es help muestro un movie con dos paginas una con teclado y otra con mouse
			SetupButton(mcPopupIngame.getChildByName<MovieClip>("btHelpRight"), OnIngameBtLeftBtRightRelease);
			SetupButton(mcPopupIngame.getChildByName<MovieClip>("btHelpLeft"), OnIngameBtLeftBtRightRelease);
			// Keyboard input opens help page 1 and mouse input opens page 2.
			helpCurrentPage = playerData.IsKeyboardInput() ? 1 : 2;
			mcPopupIngame.getChildByName<MovieClip>("mcHelpOffgame").gotoAndStop(helpCurrentPage);
			SetupIngameHelpPage(mcPopupIngame.getChildByName<MovieClip>("btHelpLeft"), true);
			
			MovieClip mcHelp = mcPopupIngame.getChildByName<MovieClip>("mcHelpOffgame");
			mcHelp.getChildByName<MovieClip>("mcInputHelp").gotoAndStop(playerData.IsKeyboardInput() ? "keyboard" : "mouse");

			localizationUtils.AddTranslationText (mcPopupIngame.getChildByName<MovieClip>("mcPopupBgSprite").getChildByName<MovieClip>("mcWoodPanel").getChildByName<TextField>("tfLabel"), "{ingame_help}");
			localizationUtils.AddTranslationText (mcHelp.getChildByName<MovieClip>("mcInputHelp").getChildByName<TextField>("tfHelp1"), "{help1}");
			localizationUtils.AddTranslationText (mcHelp.getChildByName<MovieClip>("mcInputHelp").getChildByName<TextField>("tfHelp2"), "{help2}");
			localizationUtils.AddTranslationText (mcHelp.getChildByName<MovieClip>("mcInputHelp").getChildByName<TextField>("tfHelp9"), "{help9}");
			localizationUtils.AddTranslationText (mcHelp.getChildByName<MovieClip>("mcInputHelp").getChildByName<TextField>("tfHelp10"), "{help10}");
			localizationUtils.AddTranslationText (mcHelp.getChildByName<MovieClip>("mcInputHelp").getChildByName<TextField>("tfOr"), "{or}");
			// `btPlayPopup` is fetched again here because the `gotoAndStop` above changed the
			// frame of `mcPopupIngame`.
			btPlayPopup = mcPopupIngame.getChildByName<MovieClip>("btPlayPopup");
			btPlayPopup.visible = true;
			SetupButton(btPlayPopup, OnBtPopupRelease);
			break;
		case ("first_tutorial"):
			break;
		case ("tutorial"):
			SetCursorVisibility(true);
			mcPopupTutorial.gotoAndStop(1);
			SetupButton(mcPopupTutorial.getChildByName<MovieClip>("btHelpRight"), OnIngameTutorialBtLeftBtRightRelease);
			SetupButton(mcPopupTutorial.getChildByName<MovieClip>("btHelpLeft"), OnIngameTutorialBtLeftBtRightRelease);
			
			MovieClip mcHelpTutorial = mcPopupTutorial.getChildByName<MovieClip>("mcHelpOffgame");
			// The tutorial help clip always shows frame 3.
			mcHelpTutorial.gotoAndStop(3);
            // `mcKeys` and `tfHelp2b` are visible only when mouse input is selected.
            mcHelpTutorial.getChildByName<MovieClip>("mcKeys").visible = !playerData.IsKeyboardInput();
            mcHelpTutorial.getChildByName<TextField>("tfHelp2b").visible = !playerData.IsKeyboardInput();
			
			localizationUtils.AddTranslationText (mcPopupTutorial.getChildByName<MovieClip>("mcPopupBgSprite").getChildByName<MovieClip>("mcWoodPanel").getChildByName<TextField>("tfLabel"), "{ingame_tutorial_title}");
			localizationUtils.AddTranslationText (mcHelpTutorial.getChildByName<TextField>("tfHelp2b"), "{help2b}");
			localizationUtils.AddTranslationText (mcHelpTutorial.getChildByName<TextField>("tfHelp5"), "{help5}");
			mcPopupTutorial.getChildByName<MovieClip>("btHelpRight").visible = true;
			mcPopupTutorial.getChildByName<MovieClip>("btHelpLeft").visible = false;
			break;
		case ("controls"):
			mcPopupTutorial.gotoAndStop(2);
			btControlsPlay = mcPopupTutorial.getChildByName<MovieClip>("btControlsPlay");
			// The play button is disabled here and wired to `OnBtPopupRelease` at the end of this
			// case.
			DisableButton(btControlsPlay);
			
			btTutorialInputKeyboard = mcPopupTutorial.getChildByName<MovieClip>("btTutorialInputKeyboard");
			btTutorialInputMouse = mcPopupTutorial.getChildByName<MovieClip>("btTutorialInputMouse");
			
			SetupToggleButton(btTutorialInputKeyboard, OnToggleBtPopupRelease);
			SetupToggleButton(btTutorialInputMouse, OnToggleBtPopupRelease);

			btTutorialInputMouse.parent.getChildByName<MovieClip>("mcInputHelp").visible = true;
			btTutorialInputMouse.parent.getChildByName<MovieClip>("mcInputHelp").gotoAndStop(playerData.IsKeyboardInput()?"keyboard" : "mouse" );
			
			localizationUtils.AddTranslationText (btTutorialInputMouse.parent.getChildByName<MovieClip>("mcInputHelp").getChildByName<TextField>("tfHelp1"), "{help1}");
			localizationUtils.AddTranslationText (btTutorialInputMouse.parent.getChildByName<MovieClip>("mcInputHelp").getChildByName<TextField>("tfHelp2"), "{help2}");
			localizationUtils.AddTranslationText (btTutorialInputMouse.parent.getChildByName<MovieClip>("mcInputHelp").getChildByName<TextField>("tfHelp9"), "{help9}");
			
			localizationUtils.AddTranslationText (btTutorialInputMouse.parent.getChildByName<MovieClip>("mcInputHelp").getChildByName<TextField>("tfHelp1"), "{help1}");
			localizationUtils.AddTranslationText (btTutorialInputMouse.parent.getChildByName<MovieClip>("mcInputHelp").getChildByName<TextField>("tfHelp10"), "{help10}");
			localizationUtils.AddTranslationText (btTutorialInputMouse.parent.getChildByName<MovieClip>("mcInputHelp").getChildByName<TextField>("tfOr"), "{or}");
			
			localizationUtils.AddTranslationText (mcPopupTutorial.getChildByName<MovieClip>("mcPopupBgSprite").getChildByName<MovieClip>("mcWoodPanel").getChildByName<TextField>("tfLabel"), "{choose_controls}");
			
			// Pushes the stored input choice to the player input object, so the toggle states set
			// below match the input actually in use.
			playerInput.SendMessage("OnSwapKeyboardInputs", playerData.IsKeyboardInput());
			btTutorialInputKeyboard.gotoAndStop(playerData.IsKeyboardInput() ? "dn" : "up");
			btTutorialInputMouse.gotoAndStop(!playerData.IsKeyboardInput() ? "dn" : "up");
			
			SetupButton(btControlsPlay, OnBtPopupRelease);
			break;
		}
	}
	
	/// <summary>
	/// If the name is already stacked, it is moved to the end and redrawn without pausing. For
	/// example, with [paused, help], `ShowPopup("paused")` gives [help, paused] and no second
	/// pause.
	/// </summary>
	public void ShowPopup(string name)
	{	
		LinkedListNode<string> node = popups.Find(name);
		if(node != null)
		{
			popups.Remove(node);
			popups.AddLast(node);
			ShowPopup(name, false);
		}
		else
		{
			ShowPopup(name, true);
		}
		
		// On every show, the nav bar label is set to white at full alpha and its pause glow is
		// shown.
		mcIngame.getChildByName<MovieClip>("mcNavBarIngame").getChildByName<MovieClip>("mcLabel").getChildByName<TextField>("tfLabel").colorTransform = Color.white;
		mcIngame.getChildByName<MovieClip>("mcNavBarIngame").getChildByName<MovieClip>("mcLabel").getChildByName<TextField>("tfLabel").alpha = 1;
		mcIngame.getChildByName<MovieClip>("mcNavBarIngame").getChildByName<MovieClip>("mcLabel").getChildByName<MovieClip>("mcPauseGlow").visible = true;
	}

	/// <summary>
	/// Returns null on an empty stack, which lets callers loop until it is empty. Otherwise it
	/// returns the popped name.
	/// </summary>
	public string RemovePopup()
	{	
		if (popups.Count == 0) return null;
		
		string name = popups.Last.Value;
		popups.RemoveLast();
		
		// The main popup clip is hidden first. If the next top needs it, the redraw below shows it
		// again.
		mcPopupIngame.visible = false;

		switch (name) {
		case("paused"):
			btPlayPopup.visible = false;
			break;
		case("controls"): case("tutorial"):
			mcPopupTutorialAnim.visible = false;
			break;
		case ("popup_tutorial"):
			mcPopupTutorialAnim.visible = false;
			break;
		}
		
		// Mirrors the pause condition in `ShowPopup`.
		if (!IsAPopupTutorial (name) && !IsAPopupControls(name)) {
			TimeManager.Instance.MasterSource.Resume();			
		}
		
		// The new top is redrawn with `firstTime` false, so it is not pushed again and does not
		// pause time again.
		if (popups.Count > 0) {
            ShowPopup(popups.Last.Value, false);
		}
		

		// The cursor is hidden only once no popup remains.
		if(popups.Count <= 0)
			SetCursorVisibility(false);
			
		Debug.Log("REMOVE POPUP: " + name);
		return name;
		
	}	
	/// <summary>
	/// This is a substring test, so names like "first_tutorial" and "popup_tutorial" also count.
	/// </summary>
	protected bool IsAPopupTutorial(string name)
	{
        return name.IndexOf("tutorial") > -1;
	}

	protected bool IsAPopupControls(string name)
	{
		Debug.Log("IsAPopupControls " + name.Contains("controls"));
		return name.Contains("controls");
	}
	
	protected bool IsAQuitPopup(string name)
	{
        return name.IndexOf("quit") > -1;
	}

	/// <summary>
	/// Pops every popup, and each pop resumes time for non-tutorial popups. Popping runs from the
	/// top down, so the tutorial or controls popup remembered last is the lowest one in the stack.
	/// It is then pushed back through the public `ShowPopup` as a fresh entry, which does not
	/// pause.
	/// </summary>
	private void RemoveAllPopupsExceptTutorial()
	{
        string tutorialPopup = null;
        string popup = null; 
        while ((popup = RemovePopup()) != null)
		{
			if (IsAPopupTutorial(popup)|| IsAPopupControls(popup) )
            {
                tutorialPopup = popup;
            }
		}
        
        Debug.Log("REMOVE ALL POPUPS EXCEPT TUTORIAL");
        
        if (tutorialPopup != null)
        {
		    ShowPopup(tutorialPopup);
        }
	}
	#endregion

	/// <summary>
	/// The think clip is created only once. Each call inserts it one index above `mcPopupIngame` in
	/// `mcIngame`.
	/// </summary>
	private void InitThinkMC()
	{
        if (mcThinkAnim == null) { mcThinkAnim = new MovieClip(PathSWF + "mcThinkAnimClass"); }
		mcThinkAnim.visible = false;
		mcIngame.addChildAt(mcThinkAnim, mcIngame.getChildIndex(mcPopupIngame) + 1);
	}
	
	private void UpdateThinkMcPosition()
	{
		// The camera and player are looked up by tag only while their cached references are null.
		if(mainCamera == null) {mainCamera = GameObject.FindGameObjectWithTag("MainCamera").GetComponent<Camera>();}
		if(player == null) {player = GameObject.FindGameObjectWithTag("Player");}
		
		if(mcThinkAnim.visible)
		{
			// The bubble is anchored at a fixed offset above the player. Screen points have their
			// origin at the bottom left, so y is flipped for the display list. For example, with a
			// height of 600 and `posMC.y` of 450, the clip y is 150. x is clamped to between 0 and
			// the screen width.
			Vector3 posMC = mainCamera.WorldToScreenPoint(player.transform.position + new Vector3(0.2f, 1.35f, 0));
			
			mcThinkAnim.x = Mathf.Clamp(posMC.x, 0, Screen.width);
			mcThinkAnim.y = Screen.height - posMC.y;
		}
	}
	
	private void ShowCleaverThinking()
	{
		mcThinkAnim.visible = true;
		mcThinkAnim.gotoAndPlay("start");
		// This uses the same self-clearing frame script as the tutorial animation, so the bubble
		// stays on "end" until it is hidden.
		mcThinkAnim.addFrameScript("end", n => {
			mcThinkAnim.gotoAndStop("end");
			mcThinkAnim.addFrameScript("end", null);
		});
	}
	
	private void HideCleaverThinking()
	{
		mcThinkAnim.visible = false;
	}
	
	private void UpdateCrosshair()
	{
		// The colour is compared before assigning, so it is only written when the enemy state
		// flips.
		if(playerInput.LookingAtEnemy && mcCrosshair.colorTransform != Color.red)
		{
			mcCrosshair.colorTransform = Color.red;
		}

		if(!playerInput.LookingAtEnemy && mcCrosshair.colorTransform != Color.white)
		{
			mcCrosshair.colorTransform = Color.white;
		}
		
		
		// Looking at an enemy takes priority over looking up. Only looking up without an enemy
		// shows the "ground" frame.
		if(playerInput.LookingAtEnemy)
		{
			mcCrosshair.gotoAndStop("crosshair");
		}
		else if(playerInput.LookingUp)
		{
			mcCrosshair.gotoAndStop("ground");
		}
		else
		{
			mcCrosshair.gotoAndStop("crosshair");
		}

		
		if(mcCrosshair.x != Input.mousePosition.x)
		{
			mcCrosshair.x = Input.mousePosition.x;
		}
		
		// Mouse y is measured from the bottom, so it is flipped to the display list's top-down y.
		if(mcCrosshair.y != Screen.height - Input.mousePosition.y)
		{
			mcCrosshair.y = Screen.height - Input.mousePosition.y;
		}
	}
	
	/// <summary>
	/// Caches the three nav bar buttons found under the given clip. `btHelpEnabled` is set true to
	/// match the `SetupButton` call, so the early return in `EnableBtnHelp` stays correct.
	/// </summary>
	public void InitIngameNavBarButtons (MovieClip mc)
	{
		btSoundOff = mc.getChildByName<MovieClip>("mcNavBarIngame").getChildByName<MovieClip>("btSoundOff");
		btSoundOn = mc.getChildByName<MovieClip>("mcNavBarIngame").getChildByName<MovieClip>("btSoundOn");
		btHelp = mc.getChildByName<MovieClip>("mcNavBarIngame").getChildByName<MovieClip>("btHelp");
		SetupButton(btHelp);
		btHelpEnabled = true;
		
		SetupButton(btSoundOff);
		SetupButton(btSoundOn);
		btSoundOn.visible = SoundsManager.Instance.SoundsActive;
		btSoundOff.visible = !SoundsManager.Instance.SoundsActive;
	}
	
	public void HideNavBarButtons(MovieClip mc)
	{
		btSoundOff.visible = btSoundOn.visible = btHelp.visible = false;
	}
	
	public void SetHUDVisibility(bool visible = true)
	{
		//energy hud
        mcScore.visible = visible;
		mcZombiesCounter.visible = visible;
		mcEnergy.visible = visible;

		//cleaver hud
		mcCleaver1.visible = visible;
		mcCleaver2.visible = visible;
		mcCleaver3.visible = visible;

        mcIngame.getChildByName<MovieClip>("mcNavBarIngame").visible = visible;
		
		
		// This needs `currentWeapon` to be assigned before the call.
		currentWeapon.mcWeapon.visible = visible;
	}

	/// <summary>
	/// The flag records the current state, so repeated calls with the same value do nothing.
	/// </summary>
	private void EnableBtnHelp(bool _enable)
	{
		if(btHelpEnabled == _enable)
			return;
		
		if(_enable)
		{
			SetupButton(btHelp);
		}
		else
		{
			DisableButton(btHelp);
		}
		
		btHelpEnabled = _enable;
	}

	private void EnableBtnQuit(bool _enable)
	{
		if(btQuitEnabled == _enable)
			return;
		
		if(_enable)
		{
			SetupButton(btQuit);
		}
		else
		{
			DisableButton(btQuit);
		}
		
		btQuitEnabled = _enable;
	}
	
	public void OnHealthChanged(float health)
	{
		// Splits max health evenly across the life icons and truncates to whole icons. For
		// example, with max 100 and 5 icons each icon is worth 20. Health 45 gives 2.25, so
		// `intHealth` is 2 and `lifes` is 5-1-2=2, meaning icons 0 to 2 count as lost. At full
		// health `lifes` is -1 and the loop does not run.
		float healthEachLife = playerHealth.MaxHealthValue / mcLife.Length;
		float lifesLeft = health / healthEachLife;
		int intHealth = (int)lifesLeft;
		
		int lifes = mcLife.Length - 1 - intHealth;

		for(int i = 0; i <= lifes; i ++)
		{
			// Only icons still idle on "start" begin the loss animation and decrement
			// `lifeCounter`, so repeated calls do not count the same icon twice.
			if(mcLife[i].currentLabel.Equals("start") && !mcLife[i].isPlaying)
			{
				lifeCounter --;
				mcLife[i].gotoAndPlay("start");
				mcLife[i].addFrameScript("end", StopLosingLifeAnimation);
			}
			
			//blood animation
			mcBloodAnim.visible = true;
			mcBloodAnim.gotoAndPlay("start");
			mcBloodAnim.addFrameScript("end", n=>{
				mcBloodAnim.gotoAndStop("start");
				mcBloodAnim.visible = false;
			});
		}
		
		// The low-energy flyer and sound fire when fewer than 3 whole icons remain.
		// `energyLowSent` latches this so it fires only once, and nothing in this file resets it.
		if(intHealth < 3 && !energyLowSent)
		{
			energyLowSent = true;
			flyierManager.SendMessage("CreateFlyier", new FlyerManager.Flyier(FlyerManager.Flyier.FlyierType.Text, "{flyer_low}", (int)(Screen.width * 0.5f), (int)(Screen.height * 0.75f)));
			soundsManager.SendMessage("PlayGeneralGameSound", AS2_SoundsManager.GeneralGameSounds.energy_low);
		}
		
		Debug.Log("intHealth: " + intHealth + " lifeCounter: " + lifeCounter);
	}
	
	/// <summary>
	/// Frame script handler that holds the finished icon on its "end" frame.
	/// </summary>
	private void StopLosingLifeAnimation(CEvent evt)
	{
		MovieClip mc = evt.currentTarget as MovieClip;
		mc.gotoAndStop("end");
	}
	private void OnMaxHealth()
	{
		// Restores the counter to the full icon count and resets every icon to "start".
		lifeCounter = mcLife.Length;
		for(int i = 0; i < mcLife.Length; i ++)
		{
			mcLife[i].gotoAndStop("start");
		}
	}
	
	
	private void OnEmptyHealth()
	{
		lifeCounter = 0;
		for(int i = 0; i < mcLife.Length; i ++)
		{
			mcLife[i].gotoAndStop("end");
		}
	}
	
	private void OnSpecialChanged(int rageValue)
	{
		// The bar scale treats 100 as full, so a value of 50 gives a scale of 0.5.
		// `specialFlyerSent` is cleared on every change.
		mcSpecialBar.getChildByName<MovieClip>("mcSpecialBar").scaleX = rageValue * 0.01f;
		specialFlyerSent = false;
		
		// The icon animates only at or above `MAX_SPECIAL_VALUE`. Below that it rests on frame 1.
		if(rageValue >= RageController.MAX_SPECIAL_VALUE)
		{
			mcSpecialBar.getChildByName<MovieClip>("mcBarSpecialIcon").play();
		}
		else
		{
			mcSpecialBar.getChildByName<MovieClip>("mcBarSpecialIcon").gotoAndStop(1);
		}
	}
	
	private void OnSyncFakeToHealth()
	{
	}
	
	
	private void HideShowIngame(bool _visible)
	{
		mcIngame.getChildByName<MovieClip>("mcZombiesCounter").visible = _visible;
		mcIngame.getChildByName<MovieClip>("mcScore").visible = _visible;
	}
	

	/// <summary>
	/// Both help arrows share this handler. The clicked button is passed with `false` to
	/// `SetupIngameHelpPage`.
	/// </summary>
	private void OnIngameBtLeftBtRightRelease(CEvent evt)
	{
		MovieClip mc = evt.currentTarget as MovieClip;
		SetupIngameHelpPage(mc, false);
	}

}
