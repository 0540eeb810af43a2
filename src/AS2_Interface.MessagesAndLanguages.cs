/*
 * Provides the event handlers and helpers that AS2_Interface uses for button hover frames, black
 * fades, registering and switching its states, pause and resume, in-game HUD counters,
 * end-of-level flyers, the language selector and the offgame screens. StartInterface finds the
 * managers, registers eight states with fsmObject and then enters StartPage, while StartLevel,
 * GoToReward and SetState change State afterwards. The language selector behaves according to
 * langSelType: InitMultilinguageInterface builds it and clears firstTimeInStartPage, and the click
 * and hover handlers then share mcLang, mcLangFlags, disableInputForLang and inputEnabled. Each
 * fade clip removes itself from stage when a frame script on a target label runs. stage must be
 * set before InitOffgame or any fade runs.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using pumpkin.display;
using pumpkin.events;
using pumpkin.text;
using UnityEngine;

public partial class AS2_Interface : FiniteStateMachine
{
	/// <summary>
	/// A clip resting on the "dn" frame keeps it, so hovering cannot overwrite the selected look;
	/// any other clip moves to "ov".
	/// </summary>
	private void OnToggleBtnsEnter(CEvent evt)
	{
		MovieClip movieClip = evt.currentTarget as MovieClip;
		if (movieClip.currentLabel.Equals("dn"))
		{
			return;
		}
		movieClip.gotoAndStop("ov");
	}

	/// <summary>
	/// Mirrors OnToggleBtnsEnter and returns the clip to "up" unless it rests on "dn".
	/// </summary>
	private void OnToggleBtnsLeave(CEvent evt)
	{
		MovieClip movieClip = evt.currentTarget as MovieClip;
		if (movieClip.currentLabel.Equals("dn"))
		{
			return;
		}
		movieClip.gotoAndStop("up");
	}

	/// <summary>
	/// The overlay camera name is set before stage is read from the instance. If stage is null,
	/// nothing is built.
	/// </summary>
	private void InitFade()
	{
		MovieClipOverlayCameraBehaviour.overlayCameraName = "UICamera";
		stage = MovieClipOverlayCameraBehaviour.instance.stage;
		if (stage != null)
		{
			InitOffgame("loading");
			btBack = mcPopupOffgame.getChildByName<MovieClip>("btBack");
			HideNavBarButtons(mcOffgame);
			btMenu.visible = false;
			tfLoadingValue.text = "100 %";
		}
	}

	/// <summary>
	/// The frame script on labelToStop calls StopFade, which stops mcBlackFade and removes it from
	/// stage. The clip must therefore be on stage when that label is reached.
	/// </summary>
	private void PlayFade(string labelToPlay, string labelToStop)
	{
		mcBlackFade.gotoAndStop(labelToPlay);
		mcBlackFade.play();
		mcBlackFade.addFrameScript(labelToStop, StopFade);
	}

	private void StopFade(CEvent evt)
	{
		MovieClip movieClip = evt.currentTarget as MovieClip;
		movieClip.stop();
		stage.removeChild(movieClip);
	}

	/// <summary>
	/// Order matters here. playerData exists before InitInterfaceSelection receives it,
	/// Localizations is initialized before listeners are added, and every state is registered
	/// before State is set to StartPage, so that transition finds its handlers.
	/// </summary>
	private void StartInterface()
	{
		InitWeaponDatas();
		playerData = new PlayerPersistentData(this);
		currentSelection = new InterfaceSelection(this, playerData);
		gameManager = GameObject.FindGameObjectWithTag("GameManagers").GetComponent<AS2_GameManager>();
		offgameSoundsManager = GameObject.FindGameObjectWithTag("Interface").GetComponent<AS2_OffgameSoundsManager>();
		localizationUtils = GameObject.FindGameObjectWithTag("GameManagers").GetComponent<LocalizationUtils>();
		Localizations.Instance.initialize();
		Localizations.Instance.listeners.Add(base.gameObject);
		Localizations.Instance.listeners.Add(localizationUtils.gameObject);
		MovieClipOverlayCameraBehaviour.overlayCameraName = "UICamera";
		stage = MovieClipOverlayCameraBehaviour.instance.stage;
		// The Void state uses one no-op delegate for its enter, exec and exit.
		DALTETEC.Core.FSM.Object<FiniteStateMachine.FSMObject, int>.Function empty = delegate
		{
		};
		fsmObject.AddState(Void, empty, empty, empty);
		fsmObject.AddState(Loading, OnLoadingEnter, OnLoadingExec, OnLoadingExit);
		fsmObject.AddState(StartPage, OnStartEnter, OnStartExec, OnStartExit);
		fsmObject.AddState(IngamePage, OnIngameEnter, OnIngameExec, OnIngameExit);
		fsmObject.AddState(RewardPage, OnRewardEnter, OnRewardExec, OnRewardExit);
		fsmObject.AddState(NegRewardPage, OnNegRewardEnter, OnNegRewardExec, OnNegRewardExit);
		fsmObject.AddState(FinalRewardPage, OnFinalRewardEnter, OnFinalRewardExec, OnFinalRewardExit);
		fsmObject.AddState(ShopPage, OnShopPageEnter, OnShopPageExec, OnShopPageExit);
		base.State = StartPage;
	}

	/// <summary>
	/// The message is stored before the state change so that the Loading handlers can read
	/// startLevelMsg.
	/// </summary>
	private void StartLevel(StartLevelMessage msg)
	{
		startLevelMsg = msg;
		base.State = Loading;
	}

	/// <summary>
	/// The negative page is chosen only when the game is over outside the start page. For example,
	/// GameOver being true while on StartPage still leads to RewardPage.
	/// </summary>
	private void GoToReward()
	{
		if (gameManager.GameOver && base.State != StartPage)
		{
			base.State = NegRewardPage;
		}
		else
		{
			base.State = RewardPage;
		}
	}

	/// <summary>
	/// Each type is tested on its own, and an unknown type leaves State unchanged.
	/// </summary>
	private void GoToRewardCheat(string type)
	{
		if (type.Equals("normal"))
		{
			base.State = RewardPage;
		}
		if (type.Equals("negative"))
		{
			base.State = NegRewardPage;
		}
		if (type.Equals("final"))
		{
			base.State = FinalRewardPage;
		}
	}

	/// <summary>
	/// The pause popup opens only during IngamePage, and only when no popup is open or the top
	/// popup is a tutorial or controls popup. Otherwise the open popup stays on top.
	/// </summary>
	private void OnPause()
	{
		if (btPause != null)
		{
			btPause.visible = false;
			btPlay.visible = true;
		}
		flyierManager.PauseFlyiers();
		if (IngamePage == base.State && (popups.Count == 0 || IsAPopupTutorial(popups.Last.Value) || IsAPopupControls(popups.Last.Value)))
		{
			Debug.Log("SHOWING PAUSE POPUP FROM ONPAUSE()");
			ShowPopup("paused");
		}
		SetCursorVisibility(true);
		mcBloodAnim.gotoAndStop("end");
	}

	/// <summary>
	/// Reverses the button and flyer changes of OnPause and restores the nav bar label tint and
	/// alpha, both chosen by isArea51. It does not close the pause popup.
	/// </summary>
	private void OnResume()
	{
		if (btPause != null)
		{
			btPause.visible = true;
			btPlay.visible = false;
		}
		flyierManager.UnpauseFlyiers();
		mcIngame.getChildByName<MovieClip>("mcNavBarIngame").getChildByName<MovieClip>("mcLabel").getChildByName<TextField>("tfLabel")
			.colorTransform = (isArea51 ? new Color(0.353f, 0.051f, 0.3686f) : new Color(0.651f, 0.949f, 0.1765f));
		mcIngame.getChildByName<MovieClip>("mcNavBarIngame").getChildByName<MovieClip>("mcLabel").getChildByName<TextField>("tfLabel").alpha = (isArea51 ? 0.5f : 0.4f);
		mcIngame.getChildByName<MovieClip>("mcNavBarIngame").getChildByName<MovieClip>("mcLabel").getChildByName<MovieClip>("mcPauseGlow").visible = false;
	}

	/// <summary>
	/// The null checks allow calls before the HUD text fields are found. The gem count is read from
	/// gameManager instead of being passed in.
	/// </summary>
	private void UpdateScore(int score)
	{
		if (tfScoreTotal != null)
		{
			tfScoreTotal.text = score.ToString();
		}
		if (tfGemsTotal != null)
		{
			tfGemsTotal.text = gameManager.GemsTaken.ToString();
		}
	}

	/// <summary>
	/// The counter drops before it is shown, so 10 becomes 9 on screen. The "end" frame script
	/// rewinds to "start" and then clears itself, so each death plays the animation once.
	/// </summary>
	private void UpdateZombieCounter()
	{
		interfaceZombieCounter--;
		if (tfZombieCounter != null)
		{
			tfZombieCounter.text = interfaceZombieCounter.ToString();
		}
		mcZombiesCounter.gotoAndPlay("start");
		mcZombiesCounter.addFrameScript("end", delegate
		{
			mcZombiesCounter.gotoAndStop("start");
			mcZombiesCounter.addFrameScript("end", null);
		});
	}

	private void OnFinishGood()
	{
		// The flyer is centred on screen, for example at (640, 360) on 1280x720, and is created
		// through SendMessage to CreateFlyier.
		flyierManager.SendMessage("CreateFlyier", new FlyerManager.Flyier(FlyerManager.Flyier.FlyierType.GoodEnd, "{flyer_win}", (int)((float)Screen.width * 0.5f), (int)((float)Screen.height * 0.5f)));
	}

	private void OnFinishPlayerDead()
	{
		// Uses the same GoodEnd flyer type as a win, and only the text key differs.
		flyierManager.SendMessage("CreateFlyier", new FlyerManager.Flyier(FlyerManager.Flyier.FlyierType.GoodEnd, "{flyer_lose}", (int)((float)Screen.width * 0.5f), (int)((float)Screen.height * 0.5f)));
	}

	private void OnFinishTimeout()
	{
		flyierManager.SendMessage("CreateFlyier", new FlyerManager.Flyier(FlyerManager.Flyier.FlyierType.GoodEnd, "{time_s_up}", (int)((float)Screen.width * 0.5f), (int)((float)Screen.height * 0.5f)));
	}

	private void OnInterfacePlayPressed()
	{
		// The ReadyGo flyer takes two text keys and sits at 70% of the screen height, for example
		// y = 504 on a 720-pixel screen.
		flyierManager.SendMessage("CreateFlyier", new FlyerManager.Flyier(FlyerManager.Flyier.FlyierType.ReadyGo, "{ingame_intro}", "{ingame_intro2}", (int)((float)Screen.width * 0.5f), (int)((float)Screen.height * 0.7f)));
	}

	private void OnBonusHit(int idx)
	{
		// This text flyer sits at three quarters of the screen height, for example (640, 540) on
		// 1280x720.
		flyierManager.SendMessage("CreateFlyier", new FlyerManager.Flyier(FlyerManager.Flyier.FlyierType.Text, "{flyer_bonus_ammo}", (int)((float)Screen.width * 0.5f), (int)((float)Screen.height * 0.75f)));
	}

	private void OnNotifyDeath(Character c)
	{
		// Only deaths of characters other than the player reduce the counter.
		if (c.gameObject != player)
		{
			UpdateZombieCounter();
		}
	}

	private void InitMultilinguageInterface()
	{
		mcLanguageSelectorModule = mcStartpage.getChildByName<MovieClip>("mcSPUIelements").getChildByName<MovieClip>("mcLanguageSelectorModule");
		mcLangFlags = mcLanguageSelectorModule.getChildByName<MovieClip>("mcLangFlags");
		// The module frame is (int)langSelType, so the enum values must match its frame numbers.
		// The flag clip's labels are upper-case language codes.
		mcLanguageSelectorModule.gotoAndStop((int)langSelType);
		mcLangFlags.gotoAndStop(Localizations.Instance.currentLanguage.ToUpper());
		mcLangFlags.getChildByName<MovieClip>("mcFlagOver").visible = false;
		mcLangFlags.addEventListener(MouseEvent.CLICK, OnFlagsClick);
		mcLangFlags.addEventListener(MouseEvent.MOUSE_ENTER, OnLangEnter);
		mcLangFlags.addEventListener(MouseEvent.MOUSE_LEAVE, OnLangLeave);
		// True when CheckValidLanguage maps mcLanguage to anything other than "en".
		bool isSupportedNonEnglish = !Localizations.Instance.CheckValidLanguage(Localizations.Instance.mcLanguage).Equals("en");
		switch (langSelType)
		{
		case LangSelectorType.mono:
			mcLanguageSelectorModule.visible = Localizations.Instance.mcLanguage != "en";
			mcLanguageSelectorModule.visible = isSupportedNonEnglish;
			// In mono mode the flag shows the language that a click will switch to: mcLanguage
			// while another language is current, otherwise "EN".
			if (Localizations.Instance.currentLanguage != Localizations.Instance.mcLanguage)
			{
				mcLangFlags.gotoAndStop(Localizations.Instance.mcLanguage.ToUpper());
			}
			else
			{
				mcLangFlags.gotoAndStop("EN");
			}
			mcLangFlags.getChildByName<MovieClip>("mcFlagOver").visible = false;
			// The language request is sent only on the first entry to the start page.
			if (!firstTimeInStartPage)
			{
				break;
			}
			// languageEventsCounter rises only in this branch, so the request chain in
			// OnFlagsClick, which waits for values 1 and then 2, can only start from here.
			if (Localizations.Instance.mcLanguage != "en" && isSupportedNonEnglish)
			{
				StartCoroutine(LaunchLangEvent(aftersunset2_non_en));
				languageEventsCounter++;
			}
			else if (Localizations.Instance.mcLanguage == "jp")
			{
				StartCoroutine(LaunchLangEvent(aftersunset2_jp_version_only));
			}
			else if (Localizations.Instance.mcLanguage == "cs")
			{
				StartCoroutine(LaunchLangEvent(aftersunset2_cs_version_only));
			}
			else if (Localizations.Instance.mcLanguage == "in")
			{
				StartCoroutine(LaunchLangEvent(aftersunset2_in_version_only));
			}
			else
			{
				StartCoroutine(LaunchLangEvent(aftersunset2_en_version_only));
			}
			break;
		case LangSelectorType.menu:
			mcFlagMenuAnim = mcLanguageSelectorModule.getChildByName<MovieClip>("mcFlagMenuAnim");
			mcFlagMenuAnim.gotoAndStop(1);
			mcFlagMenu = mcFlagMenuAnim.getChildByName<MovieClip>("mcFlagMenu");
			// Children are named mcLang1 to mcLangN, and each rests on frame j + 1; for example, j
			// = 0 gives "mcLang1" on frame 1. Their frame labels are later read as language codes.
			for (int j = 0; j < mcLang.Length; j++)
			{
				mcLang[j] = mcFlagMenu.getChildByName<MovieClip>("mcLang" + (j + 1).ToString());
				mcLang[j].gotoAndStop(j + 1);
				mcLang[j].addEventListener(MouseEvent.CLICK, OnLangClick);
				mcLang[j].addEventListener(MouseEvent.MOUSE_ENTER, OnLangEnter);
				mcLang[j].addEventListener(MouseEvent.MOUSE_LEAVE, OnLangLeave);
				mcLang[j].getChildByName<MovieClip>("mcFlagOver").visible = false;
			}
			// The menu stays hidden until the flag is clicked.
			mcFlagMenuAnim.visible = false;
			break;
		case LangSelectorType.popup:
			mcFlagPopup = mcLanguageSelectorModule.getChildByName<MovieClip>("mcFlagPopup");
			for (int i = 0; i < mcLang.Length; i++)
			{
				mcLang[i] = mcFlagPopup.getChildByName<MovieClip>("mcLang" + (i + 1).ToString());
				mcLang[i].gotoAndStop(i + 1);
				mcLang[i].addEventListener(MouseEvent.CLICK, OnLangClick);
				mcLang[i].addEventListener(MouseEvent.MOUSE_ENTER, OnLangEnter);
				mcLang[i].addEventListener(MouseEvent.MOUSE_LEAVE, OnLangLeave);
				mcLang[i].getChildByName<MovieClip>("mcFlagOver").visible = false;
			}
			// The popup opens only on the first visit, and disableInputForLang mirrors it so that
			// hovering the main flag is ignored while the popup is up.
			mcFlagPopup.visible = firstTimeInStartPage;
			disableInputForLang = mcFlagPopup.visible;
			mcFlagPopup.getChildByName<MovieClip>("mcClosePopup").addEventListener(MouseEvent.CLICK, delegate
			{
				mcFlagPopup.visible = false;
				disableInputForLang = false;
			});
			break;
		// Forces English, hides the flag and removes the listeners added above.
		case LangSelectorType.eng:
			mcLangFlags.gotoAndStop("en");
			mcLangFlags.visible = false;
			Localizations.Instance.currentLanguage = "en";
			mcLangFlags.getChildByName<MovieClip>("mcFlagOver").visible = false;
			mcLangFlags.removeAllEventListeners(MouseEvent.CLICK);
			mcLangFlags.removeAllEventListeners(MouseEvent.MOUSE_ENTER);
			mcLangFlags.removeAllEventListeners(MouseEvent.MOUSE_LEAVE);
			break;
		}
		// Cleared after every mode so that later calls skip the first-visit behaviour.
		firstTimeInStartPage = false;
	}

	private void MultilanguageExec()
	{
		// Closes the menu on a left click that lands on no entry and not on the main flag. Hover
		// is read from the mcFlagOver visibility that OnLangEnter and OnLangLeave set.
		if (Input.GetMouseButtonDown(0) && langSelType == LangSelectorType.menu && !IsAnyLangHovered() && !mcLangFlags.getChildByName<MovieClip>("mcFlagOver").visible)
		{
			mcFlagMenuAnim.gotoAndStop("end");
			mcFlagMenuAnim.visible = false;
		}
	}

	/// <summary>
	/// Scans every entry with no early exit and returns true if any overlay is visible.
	/// </summary>
	private bool IsAnyLangHovered()
	{
		bool result = false;
		for (int i = 0; i < mcLang.Length; i++)
		{
			if (mcLang[i].getChildByName<MovieClip>("mcFlagOver").visible)
			{
				result = true;
			}
		}
		return result;
	}

	private void OnLangClick(CEvent evt)
	{
		if (!inputEnabled)
		{
			return;
		}
		MovieClip movieClip = evt.currentTarget as MovieClip;
		int langIndex = Array.IndexOf(mcLang, movieClip);
		// The current frame label of the chosen entry is the language code: it is lowercased for
		// Localizations and uppercased for the mcLangFlags frame. The menu animates closed from
		// "stop" to "end", the popup closes and hover is re-enabled, and changeLanguage runs last.
		Localizations.Instance.currentLanguage = mcLang[langIndex].currentLabel.ToLower();
		mcLangFlags.gotoAndStop(mcLang[langIndex].currentLabel.ToUpper());
		if (langSelType == LangSelectorType.menu)
		{
			mcFlagMenuAnim.gotoAndPlay("stop");
			mcFlagMenuAnim.addFrameScript("end", delegate
			{
				mcFlagMenuAnim.gotoAndStop("end");
				mcFlagMenuAnim.visible = false;
			});
		}
		if (langSelType == LangSelectorType.popup)
		{
			mcFlagPopup.visible = false;
			disableInputForLang = false;
		}
		Localizations.Instance.changeLanguage(mcLang[langIndex].currentLabel.ToLower());
		mcLangFlags.getChildByName<MovieClip>("mcFlagOver").visible = false;
	}

	private void OnLangEnter(CEvent evt)
	{
		if (!inputEnabled)
		{
			return;
		}
		MovieClip movieClip = evt.currentTarget as MovieClip;
		// Hover on the main flag is ignored while the popup is open, but hover on the menu entries
		// is always shown.
		if (!movieClip.name.Equals("mcLangFlags") || !disableInputForLang)
		{
			movieClip.getChildByName<MovieClip>("mcFlagOver").visible = true;
		}
	}

	private void OnLangLeave(CEvent evt)
	{
		if (inputEnabled)
		{
			MovieClip movieClip = evt.currentTarget as MovieClip;
			movieClip.getChildByName<MovieClip>("mcFlagOver").visible = false;
		}
	}

	/// <summary>
	/// Sends a request with a one-byte body to the given address and waits for it to finish. The
	/// response is not read.
	/// </summary>
	private IEnumerator LaunchLangEvent(string langEvt)
	{
		byte[] bytes = new byte[1];
		WWW wwwLangEvent = new WWW(langEvt, bytes);
		yield return wwwLangEvent;
	}

	private void OnFlagsClick(CEvent evt)
	{
		if (!inputEnabled)
		{
			return;
		}
		switch (langSelType)
		{
		case LangSelectorType.mono:
			mcLangFlags.getChildByName<MovieClip>("mcFlagOver").visible = false;
			// Mono mode toggles between mcLanguage and "en". Trace with mcLanguage "de": when "de"
			// is current, the language changes to "en" and the flag shows "DE"; the next click
			// changes back to "de" and the flag shows "EN". A counter value of 1 sends one request
			// and moves to 2, and the return click then sends another and moves to 3, after which
			// no more requests are sent.
			if (Localizations.Instance.currentLanguage != Localizations.Instance.mcLanguage)
			{
				Localizations.Instance.changeLanguage(Localizations.Instance.mcLanguage);
				mcLangFlags.gotoAndStop("EN");
				if (languageEventsCounter == 2)
				{
					StartCoroutine(LaunchLangEvent(aftersunset2_return_to_original_language));
					languageEventsCounter++;
				}
			}
			else if (Localizations.Instance.currentLanguage != "en")
			{
				Localizations.Instance.changeLanguage("en");
				mcLangFlags.gotoAndStop(Localizations.Instance.mcLanguage.ToUpper());
				if (languageEventsCounter == 1)
				{
					StartCoroutine(LaunchLangEvent(aftersunset2_click_en_flag));
					languageEventsCounter++;
				}
			}
			break;
		case LangSelectorType.menu:
			// The "stop" label means the menu is open and held. A click replays from "stop" until
			// "end"; otherwise the menu becomes visible and plays from frame 1 until it holds at
			// "stop".
			if (mcFlagMenuAnim.currentLabel == "stop")
			{
				mcFlagMenuAnim.gotoAndPlay("stop");
				mcFlagMenuAnim.addFrameScript("end", delegate
				{
					mcFlagMenuAnim.gotoAndStop("end");
				});
			}
			else
			{
				mcFlagMenuAnim.visible = true;
				mcFlagMenuAnim.gotoAndPlay(1);
				mcFlagMenuAnim.addFrameScript("stop", delegate
				{
					mcFlagMenuAnim.gotoAndStop("stop");
				});
			}
			break;
		case LangSelectorType.popup:
			// Reopens the popup and suppresses hover on the main flag.
			mcFlagPopup.visible = true;
			disableInputForLang = true;
			break;
		}
	}

	public void SetState(int state)
	{
		base.State = state;
	}

	private void BlackFadeIn()
	{
		UnityEngine.Debug.Log("FADE IN");
		// Creates a new full-screen clip on every call, scaled by screen size over clip size; for
		// example, a clip 100 pixels wide on a 1280-pixel screen gets scaleX 12.8. It removes
		// itself when the "fadeout" frame runs.
		MovieClip blackFade = new MovieClip("Flash/Utils.swf:mcBlackFadeClass");
		stage.addChild(blackFade);
		blackFade.scaleX = (float)Screen.width / blackFade.width;
		blackFade.scaleY = (float)Screen.height / blackFade.height;
		blackFade.gotoAndPlay("fadein");
		blackFade.addFrameScript("fadeout", delegate
		{
			blackFade.stop();
			stage.removeChild(blackFade);
		});
	}

	private void BlackFadeOut()
	{
		UnityEngine.Debug.Log("FADE OUT");
		// Plays from "fadeout" and removes itself when the "fadein" frame runs.
		MovieClip blackFade = new MovieClip("Flash/Utils.swf:mcBlackFadeClass");
		stage.addChild(blackFade);
		blackFade.scaleX = (float)Screen.width / blackFade.width;
		blackFade.scaleY = (float)Screen.height / blackFade.height;
		blackFade.gotoAndPlay("fadeout");
		blackFade.addFrameScript("fadein", delegate
		{
			blackFade.stop();
			stage.removeChild(blackFade);
		});
	}

	public void InitOffgame(string offgameLabel)
	{
		// Builds a new clip on every call, named "mc" plus the upper-case label; for example,
		// "loading" gives "mcLOADING". The hasEventListener checks stop the logo from collecting
		// duplicate handlers.
		mcOffgame = new MovieClip(SWFPath + "mcOffgameClass");
		mcOffgame.name = "mc" + offgameLabel.ToUpper();
		stage.addChild(mcOffgame);
		mcPopupOffgame = mcOffgame.getChildByName<MovieClip>("mcPopupOffgame");
		mcPopupOffgame.gotoAndStop(offgameLabel);
		InitOffgameNavBarButtons(mcOffgame);
		btMenu = mcOffgame.getChildByName<MovieClip>("btMenu");
		SetupOffgameButton(btMenu, string.Empty);
		mcNorronorLogo = mcOffgame.getChildByName<MovieClip>("mcNorronorLogo");
		if (!mcNorronorLogo.hasEventListener(MouseEvent.CLICK))
		{
			mcNorronorLogo.addEventListener(MouseEvent.CLICK, OnOffgameBtnsClick);
		}
		if (!mcNorronorLogo.hasEventListener(MouseEvent.MOUSE_ENTER))
		{
			mcNorronorLogo.addEventListener(MouseEvent.MOUSE_ENTER, OnNorronorLogoEnter);
		}
		if (!mcNorronorLogo.hasEventListener(MouseEvent.MOUSE_LEAVE))
		{
			mcNorronorLogo.addEventListener(MouseEvent.MOUSE_LEAVE, OnNorronorLogoLeave);
		}
	}

	public void InitOffgameNavBarButtons(MovieClip mc)
	{
		btSoundOff = mc.getChildByName<MovieClip>("btSoundOff");
		btSoundOn = mc.getChildByName<MovieClip>("btSoundOn");
		btHelp = mc.getChildByName<MovieClip>("btHelp");
		SetupButton(btHelp);
		btHelpEnabled = true;
		SetupButton(btSoundOff);
		SetupButton(btSoundOn);
		// Both sound buttons are set up, but only the one that matches SoundsActive is visible.
		btSoundOn.visible = SoundsManager.Instance.SoundsActive;
		btSoundOff.visible = !SoundsManager.Instance.SoundsActive;
	}
}
