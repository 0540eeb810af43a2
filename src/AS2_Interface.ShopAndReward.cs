/*
 * Runs the shop's map and difficulty buttons, the weapon upgrade popup and the end-of-level reward
 * screen, all as part of the interface state machine. Map and weapon scrollers keep an index in a
 * shared field, clamp it, tween a container to a stored x position and then hide the arrow at each
 * bound. OnRewardEnter adds the level's score and gems to the stored totals, unlocks the next map
 * and difficulty, saves, and chains the reward and coin animations. The coin counters show the old
 * totals until that chain ends. OnRewardExec then submits the level score once, on its first tick
 * after entry.
 */
using System.Collections.Generic;
using UnityEngine;
using pumpkin.display;
using pumpkin.events;
using pumpkin.text;
using pumpkin.tweener;
using Sprite = pumpkin.display.Sprite;

public partial class AS2_Interface : FiniteStateMachine
{
	// ------------------------------------------------------------------------
	// BUTTONS CALLBACK
	// ------------------------------------------------------------------------
	
	private void OnBtMapPrevNextRelease(CEvent evt)
	{
		MovieClip bt = evt.currentTarget as MovieClip;
		bt.gotoAndStop("up");
				
		// Clamping first keeps a stale or out-of-range index from reaching mapScrollX; with 6 map
		// buttons the index stays within 1..4.
		mapIndex = Mathf.Clamp(mapIndex, 1, btMaps.Length - 2);
		
		switch (bt.name)
		{
			case "btMapPrev":
			{
				if(mapIndex > 1)
				{											
					// Pre-decrement moves the index before reading the position, e.g. index 3
					// tweens to mapScrollX[2] and leaves mapIndex at 2.
					Tweener.addTween(mcMapScroll, Tweener.Hash("x", mapScrollX[--mapIndex], "time", 0.1f, "transition", Tweener.TransitionType.easeOutExpo));
				}				
				
				break;
			}
			
			case "btMapNext":
			{
				if(mapIndex < btMaps.Length - 2)
				{
					Tweener.addTween(mcMapScroll, Tweener.Hash("x", mapScrollX[++mapIndex], "time", 0.1f, "transition", Tweener.TransitionType.easeOutExpo));
				}
				
				break;
			}					
		}
		
		// Must follow the index change so the arrows match the new position.
		UpdateMapPrevNextButtonsVisibility();
	}
	
	private void UpdateMapPrevNextButtonsVisibility()
	{
		// Same bounds as the clamp in OnBtMapPrevNextRelease: with 6 buttons, index 4 hides Next
		// and index 1 hides Prev.
		btMapNext.visible = (mapIndex < btMaps.Length - 2);
		btMapPrev.visible = (mapIndex > 1);
	}
	
	private void OnShopBtPlayRelease(CEvent evt)
	{
		offgameSoundsManager.SendMessage("PlayGoOffgame");
		
		MovieClip bt = evt.currentTarget as MovieClip;
		bt.gotoAndStop("up");
		
		// Must be set before StartLevel is sent; it is true only when the launched map equals the
		// one SetRandomDoubleGemsLevel picked.
		gameManager.IsDoubleGem = (currentSelection.lastMapSelected == lastSelectedDoubleGemsLevel);
		Debug.Log("gameManager.IsDoubleGem = currentSelection.lastMapSelected == lastSelectedDoubleGemsLevel: " + gameManager.IsDoubleGem);
		
		gameObject.SendMessage("StartLevel", new StartLevelMessage(currentSelection.lastMapSelected, false));
	}
	
	private void OnShopBtDiffDown(CEvent evt)
	{
		MovieClip bt = evt.currentTarget as MovieClip;
	
		// The "dn" frame acts as a latch: once shown, repeated presses leave it alone.
		if(bt.currentLabel.Equals("dn")) return;
	
		bt.gotoAndStop("dn");
	}
	
	private void OnShopBtMapDown(CEvent evt)
	{
		MovieClip bt = evt.currentTarget as MovieClip;
	
		if(bt.currentLabel.Equals("dn")) return;
	
		bt.gotoAndStop("dn");
	}
	
	private void OnShopBtDiffEnter(CEvent evt)
	{
		MovieClip bt = evt.currentTarget as MovieClip;
		
		// Hover does not override a latched "dn" button.
		if(bt.currentLabel.Equals("dn")) return;
	
		bt.gotoAndStop("ov");		
	}
	
	private void OnShopBtDiffLeave(CEvent evt)
	{
		MovieClip bt = evt.currentTarget as MovieClip;
		
		// Leaving restores "up" only for buttons not latched in "dn".
		if(bt.currentLabel.Equals("dn")) return;
	
		bt.gotoAndStop("up");
	}
	
	private void OnBtUpgradeRelease(CEvent evt)
	{
		offgameSoundsManager.SendMessage("PlayClick");
	
		MovieClip bt = evt.currentTarget as MovieClip;
		bt.gotoAndStop("up");
		
		ShowUpgradePopup();
	}
	
	private void OnBtUpgradeBackRelease(CEvent evt)
	{
		offgameSoundsManager.SendMessage("PlayClick");
	
		// The shop page total is refreshed after closing, since purchases in the popup change the
		// stored score.
		HideUpgradePopup();
		
		UpdateShopCoins();
	}
	
	private void UpdateShopCoins()
	{
		// Writes into the shop page's own counter, which is a different text field from the
		// popup's tfYouhave.
		mcShopPage
			.getChildByName<MovieClip>("mcYouHave")
			.getChildByName<TextField>("tfYouhave").text = playerData.GetTotalScore().ToString();
	}
	
	private void UpdateShopsButtons(ShopButton.ButtonType btType, bool both = false)
	{
		// Passing both = true refreshes maps and difficulties whatever btType is.
		if(btType == ShopButton.ButtonType.Map || both)
		{
			for (int i = 0; i < btMaps.Length; i++)
			{
				btMaps[i].UpdateShopButton();
			}
		}
		
		if(btType == ShopButton.ButtonType.Difficulty || both)
		{
			for (int i = 0; i < btDiffs.Length; i++)
			{
				btDiffs[i].UpdateShopButton();
			}
		}
	}
	
	private void UpdateShopWeaponButtons()
	{
		for (int i = 0; i < shopWeapon.Length; i++)
		{
			shopWeapon[i].UpdateWeaponInterface();
			
			WeaponsManager.WeaponTypes type = shopWeapon[i].datas.type;
			int level = shopWeapon[i].datas.weaponLevel;
			int maxLevel = shopWeapon[i].datas.maxWeaponLevel;
			// Gem weapons are priced against total gems, all others against total score.
			int playerScore = (shopWeapon[i].datas.isAGemsWeapon) ? playerData.GetTotalGems() : playerData.GetTotalScore();
			
			// Checking level < maxLevel first keeps upgradeCosts from being read at weaponLevel
			// once a weapon is maxed. Example: level 2 of 3, cost 500, score 300 gives a disabled
			// button showing 500.
			if(level < maxLevel && shopWeapon[i].datas.upgradeCosts[shopWeapon[i].datas.weaponLevel] > playerScore)
			{
				DisableButton(shopWeapon[i].btPrice);

				shopWeapon[i].btPrice.getChildByName<TextField>("tfPrice").text = shopWeapon[i].datas.upgradeCosts[shopWeapon[i].datas.weaponLevel].ToString();
			}
			else if (level >= maxLevel)
			{
				// A maxed weapon gets a disabled button with an empty price.
				DisableButton(shopWeapon[i].btPrice);

				shopWeapon[i].btPrice.getChildByName<TextField>("tfPrice").text = string.Empty;
			}
			else
			{
				// Only an affordable, unmaxed weapon gets an active button wired to its OnBtPrice.
				SetupOffgameButton(shopWeapon[i].btPrice, shopWeapon[i].OnBtPrice, string.Empty);
			}
		}
	}
	
	private void UpdateShopInterface( int coins, int gems )
	{
		Debug.Log("update shop interface" + coins);
		// Overwrites the stored totals with the given values, not adding to them; tfYouhave and
		// tfYouhaveDiamonds must already be bound by InitShopWeapons.
		playerData.SetTotalScore(coins);
		tfYouhave.text = playerData.GetTotalScore().ToString();
		playerData.SetTotalGems(gems);
		tfYouhaveDiamonds.text = playerData.GetTotalGems().ToString();
	}
	
	// ------------------------------------------------------------------------
	// UPGRADE POPUP
	// ------------------------------------------------------------------------
	
	private void InitUpgradePopup()
	{
		mcUpgradePopup = new MovieClip(SWFPath + "mcOffgameClass");
	
		MovieClip mcPopup = mcUpgradePopup.getChildByName<MovieClip>("mcPopupOffgame");

		// The popup clip is placed on its "upgradeSolo" frame before any children are looked up.
		mcPopup.gotoAndStop("upgradeSolo");
		
		// Hidden straight away, so the popup is added to the stage invisible until
		// ShowUpgradePopup.
		HideUpgradePopup();
		
		mcWoodPanelAnim = mcPopup.getChildByName<MovieClip>("mcWoodPanelAnim");
		mcWoodPanelAnim.gotoAndStop("start");
		
		TextField tfTitle = mcWoodPanelAnim.getChildByName<MovieClip>("mcWoodPanelSprite").getChildByName<TextField>("tfLabel");
		localizationUtils.AddTranslationText(tfTitle, "{main_upgrade_weapon}");
		
		// The frame script stops the panel on "end" and then removes itself, so it fires once per
		// play; ShowUpgradePopup registers it again.
		mcWoodPanelAnim.addFrameScript("end", delegate(CEvent n)
		{
			mcWoodPanelAnim.gotoAndStop("end");
			mcWoodPanelAnim.addFrameScript("end", null);
		});
	
		Sprite mcWoodRight = mcPopup.getChildByName<MovieClip>("mcWoodRight");
		// With mouse events off, this decorative piece does not take clicks.
		mcWoodRight.mouseEnabled = false;
		
		// mcWeaponsScroller must be bound before InitShopWeapons, which finds every slot after the
		// first inside it.
		mcWeaponsScroller = mcPopup.getChildByName<MovieClip>("mcWeaponsScroller");
		btWeaponsPrev = mcPopup.getChildByName<MovieClip>("btWeaponsPrev");
		btWeaponsNext = mcPopup.getChildByName<MovieClip>("btWeaponsNext");
		
		SetupButton(btWeaponsPrev, OnBtWeaponPrevNextRelease);
		SetupButton(btWeaponsNext, OnBtWeaponPrevNextRelease);
		
		TextField tfSpecialWeapons = mcPopup.getChildByName<TextField>("tfSpecialWeapon");
		TextField tfBasicGun = mcPopup.getChildByName<TextField>("tfBasicGun");
		
		localizationUtils.AddTranslationText(tfSpecialWeapons, "{special_weapons}");
		localizationUtils.AddTranslationText(tfBasicGun, "{basic_gun}");
		
		btUpgradeBack = mcPopup.getChildByName<MovieClip>("btBack");
		btUpgradeSoundOff = mcUpgradePopup.getChildByName<MovieClip>("btSoundOff");
		btUpgradeSoundOn = mcUpgradePopup.getChildByName<MovieClip>("btSoundOn");
		
		SetupButton(btUpgradeBack, OnBtUpgradeBackRelease);
		SetupButton(btUpgradeSoundOff);
		SetupButton(btUpgradeSoundOn);
		
		// Exactly one of the two sound buttons is visible, matching the current sound state.
		btUpgradeSoundOn.visible = SoundsManager.Instance.SoundsActive;
		btUpgradeSoundOff.visible = !(btUpgradeSoundOn.visible);
		
		mcUpgradeNorronorLogo = mcUpgradePopup.getChildByName<MovieClip>("mcNorronorLogo");
		// The hasEventListener checks stop a second handler of the same kind being added to the
		// logo.
		if (!mcUpgradeNorronorLogo.hasEventListener(MouseEvent.CLICK)) mcUpgradeNorronorLogo.addEventListener(MouseEvent.CLICK, OnOffgameBtnsClick);
		if (!mcUpgradeNorronorLogo.hasEventListener(MouseEvent.MOUSE_ENTER)) mcUpgradeNorronorLogo.addEventListener(MouseEvent.MOUSE_ENTER, OnNorronorLogoEnter);
		if (!mcUpgradeNorronorLogo.hasEventListener(MouseEvent.MOUSE_LEAVE)) mcUpgradeNorronorLogo.addEventListener(MouseEvent.MOUSE_LEAVE, OnNorronorLogoLeave);
					
		btUpgradeMenu = mcUpgradePopup.getChildByName<MovieClip>("btMenu");
		btUpgradeHelp = mcUpgradePopup.getChildByName<MovieClip>("btHelp");
		
		SetupOffgameButton(btUpgradeMenu, string.Empty);
		SetupButton(btUpgradeHelp);
		
		InitShopWeapons(mcPopup);
		
		// Added to the stage only after every child is bound and wired.
		this.stage.addChild(mcUpgradePopup);
	}
	
	private void InitShopWeapons(MovieClip mcParent)
	{
		// These currency fields are later written by UpdateShopInterface and
		// UpdateCoinsAfterAnimation, so they point at whichever screen called this last.
		mcYouHave = mcParent.getChildByName<MovieClip>("mcYouHave");
		mcYouHaveDiamonds = mcParent.getChildByName<MovieClip>("mcYouHaveDiamonds");
	
		tfYouhave = mcYouHave.getChildByName<TextField>("tfYouhave");
		tfYouhave.text = playerData.GetTotalScore().ToString();
		tfYouhaveDiamonds = mcYouHaveDiamonds.getChildByName<TextField>("tfYouhave");
		tfYouhaveDiamonds.text = playerData.GetTotalGems().ToString();
		
		for (int i = 0; i < shopWeapon.Length; i++)
		{
			// Slot 1 sits directly in the parent clip; slots 2 and up sit inside the scroller.
			MovieClip mcWeaponSlot = ((i == 0) ? mcParent.getChildByName<MovieClip>("mcWeaponSlot" + (i + 1)) : mcWeaponsScroller.getChildByName<MovieClip>("mcWeaponSlot" + (i + 1)));
			// The weapon type is the loop index cast to WeaponTypes, so shopWeapon order follows
			// the enum order.
			shopWeapon[i] = new ShopWeapon(this, currentSelection, mcWeaponSlot, (WeaponsManager.WeaponTypes)i);
		}
		
		SetWeaponScrollerCoordinates();
		
		weaponIndex = Mathf.Clamp(weaponIndex, 1, shopWeapon.Length - 3);
		// Pre-decrement after the clamp: an index of 1 places the scroller at weaponScrollX[0] and
		// leaves weaponIndex at 0. The next arrow press clamps it back to 1 before moving.
		mcWeaponsScroller.x = weaponScrollX[--weaponIndex];
		
		UpdateWeaponPrevNextButtonsVisibility();
	}
	
	private void ShowUpgradePopup()
	{
		mcUpgradePopup.visible = true;
		
		mcWoodPanelAnim.gotoAndPlay("start");
		
		mcWoodPanelAnim.addFrameScript("end", delegate(CEvent n)
		{
			mcWoodPanelAnim.gotoAndStop("end");
			mcWoodPanelAnim.addFrameScript("end", null);
		});
	}
	
	private void HideUpgradePopup()
	{
		mcUpgradePopup.visible = false;
	}
	
	// ------------------------------------------------------------------------
	// WEAPONS SCROLLER CALLBACK
	// ------------------------------------------------------------------------
		
	private void OnBtWeaponPrevNextRelease(CEvent evt)
	{
		MovieClip bt = evt.currentTarget as MovieClip;
		bt.gotoAndStop("up");
				
		// Same scheme as the map scroller, but the upper bound is Length - 3; with 8 weapons the
		// index stays within 1..5.
		weaponIndex = Mathf.Clamp(weaponIndex, 1, shopWeapon.Length - 3);
		
		switch (bt.name)
		{
			case "btWeaponsPrev":
			{
				if(weaponIndex > 1)
				{											
					// Pre-decrement tweens to the previous slot position, e.g. index 4 moves to
					// weaponScrollX[3].
					Tweener.addTween(mcWeaponsScroller, Tweener.Hash("x", weaponScrollX[--weaponIndex], "time", 0.1f, "transition", Tweener.TransitionType.easeOutExpo));
				}				
				
				break;
			}
			
			case "btWeaponsNext":
			{
				if(weaponIndex < shopWeapon.Length - 3)
				{
					Tweener.addTween(mcWeaponsScroller, Tweener.Hash("x", weaponScrollX[++weaponIndex], "time", 0.1f, "transition", Tweener.TransitionType.easeOutExpo));
				}
				
				break;
			}					
		}
		
		UpdateWeaponPrevNextButtonsVisibility();
	}
	
	private void UpdateWeaponPrevNextButtonsVisibility()
	{
		// Bounds mirror the clamp in OnBtWeaponPrevNextRelease.
		btWeaponsNext.visible = (weaponIndex < shopWeapon.Length - 3);
		btWeaponsPrev.visible = (weaponIndex > 1);
	}
	
	private void SetRandomDoubleGemsLevel()
	{
		int res = lastSelectedDoubleGemsLevel;
		
		// A new level is drawn only when isTimeToGetDoubleGem is set; otherwise the previous
		// choice is kept and shown again.
		if(isTimeToGetDoubleGem)
		{
			List<int> luckyLevels = new List<int>();
		
			for (int i = 0; i < btMaps.Length; i++)
			{
				btMaps[i].mcDoubleGems.visible = false;
				// All double-gem badges are hidden first, and candidates are unlocked levels other
				// than the previous pick.
				if(!playerData.IsLockedLevel(i) && lastSelectedDoubleGemsLevel != i) luckyLevels.Add(i);
			}
			
			if(luckyLevels.Count > 0)
			{
				// The integer Random.Range excludes its upper bound, so the result is always a
				// valid list index.
				res = luckyLevels[UnityEngine.Random.Range(0, luckyLevels.Count)];
			}
			else
			{
				// With no candidate, level 0 is used.
				res = 0;
			}
			
			// Clearing the flag means later calls keep the same level until the flag is set again.
			isTimeToGetDoubleGem = false;
		}
		
		lastSelectedDoubleGemsLevel = res;
		
		btMaps[lastSelectedDoubleGemsLevel].mcDoubleGems.visible = true;
	}
	
	// ------------------------------------------------------------------------
	// REWARD SCREEN
	// ------------------------------------------------------------------------
	
	private void OnRewardEnter(FSMObject self, float time)
	{
		Debug.Log("ON REWARD ENTER");
		cursorIndex = 0;
		Screen.showCursor = true;
		
		soundsManager.SendMessage("StopAllSources");
		offgameSoundsManager.SendMessage("PlayMusic");
		
		hasSpentMoney = false;
		
		Debug.Log("REWARD NUM OF GEMS: " + gameManager.GemsTaken);
		
		gameObject.SendMessage("StartFade", new UIFader.FadeMessage(UIFader.FadeType.FadeIn, 0.5f, null));
		
		// The following lookups read mcPopupOffgame and mcOffgame, which are used right after
		// InitOffgame("reward").
		InitOffgame("reward");
		InitOffgameHelp();
	
		mcPopupOffgame.getChildByName<MovieClip>("mcWoodRight").mouseEnabled = false;

		MovieClip mcRewardAnim = mcPopupOffgame.getChildByName<MovieClip>("mcRewardAnim");
		
		// These rebind the shared scroller fields to the reward screen's clips, so the arrow
		// handler and InitShopWeapons act on this screen, not the upgrade popup.
		mcWeaponsScroller = mcPopupOffgame.getChildByName<MovieClip>("mcWeaponsScroller");
		btWeaponsNext = mcPopupOffgame.getChildByName<MovieClip>("btWeaponsNext");
		btWeaponsPrev = mcPopupOffgame.getChildByName<MovieClip>("btWeaponsPrev");
		
		SetupButton(btWeaponsNext, OnBtWeaponPrevNextRelease);
		SetupButton(btWeaponsPrev, OnBtWeaponPrevNextRelease);
		
		mcNorronorLogo = mcOffgame.getChildByName<MovieClip>("mcNorronorLogo");
		if (!mcNorronorLogo.hasEventListener(MouseEvent.CLICK)) mcNorronorLogo.addEventListener(MouseEvent.CLICK, OnOffgameBtnsClick);
		if (!mcNorronorLogo.hasEventListener(MouseEvent.MOUSE_ENTER)) mcNorronorLogo.addEventListener(MouseEvent.MOUSE_ENTER, OnNorronorLogoEnter);
		if (!mcNorronorLogo.hasEventListener(MouseEvent.MOUSE_LEAVE)) mcNorronorLogo.addEventListener(MouseEvent.MOUSE_LEAVE, OnNorronorLogoLeave);	
		
		mcRewardAnim.gotoAndStop("start");
		mcPopupReward = mcRewardAnim.getChildByName<MovieClip>("mcReward");
		
		// Called only after the scroller is rebound, because weapon slots past the first are found
		// inside it.
		InitShopWeapons(mcPopupOffgame);
				
		MovieClip mcCupIco = mcPopupReward.getChildByName<MovieClip>("mcCupIco");
		
		mcCupIco.visible = false;
		
		mcCoinAnim = mcPopupReward.getChildByName<MovieClip>("mcCoinAnim");
		mcCoinAnim.visible = false;
		
		tfPopupTitle = mcPopupReward.getChildByName<MovieClip>("mcWoodPanel").getChildByName<TextField>("tfLabel");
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
		
		TextField tfSpecialWeapons = mcPopupOffgame.getChildByName<TextField>("tfSpecialWeapon");
		TextField tfBasicGun = mcPopupOffgame.getChildByName<TextField>("tfBasicGun");
		
		localizationUtils.AddTranslationText(tfSpecialWeapons, "{special_weapons}");
		localizationUtils.AddTranslationText(tfBasicGun, "{basic_gun}");

		int energySaved = lifeCounter;
		
		for (int i = 0; i < 3; i++)
		{
			// Each of the three hearts has two halves, which fill indices 0 to 5 in order.
			mcRewardLife[i * 2] = mcPopupReward.getChildByName<MovieClip>("mcEnergyRew").getChildByName<MovieClip>("mcLife" + (i + 1).ToString()).getChildByName<MovieClip>("mcHalfLife1");
			mcRewardLife[i * 2 + 1] = mcPopupReward.getChildByName<MovieClip>("mcEnergyRew").getChildByName<MovieClip>("mcLife" + (i + 1).ToString()).getChildByName<MovieClip>("mcHalfLife2");
			
			mcRewardLife[i * 2].gotoAndStop("start");
			mcRewardLife[i * 2 + 1].gotoAndStop("start");
		}
		
		// Lives count in halves; the first Length - lifeCounter halves are emptied. With six
		// halves and lifeCounter 4, halves 0 and 1 show "end".
		for (int i = 0; i < mcRewardLife.Length - lifeCounter; i++)
		{
			mcRewardLife[i].gotoAndStop("end");
		}
		
		int difficultyBonus = 0;
		
		switch (currentSelection.lastDifficultSelected)
		{
			case AS2_GameManager.GameDifficults.Medium:
			{
				difficultyBonus = 2000;
				break;
			}
			
			case AS2_GameManager.GameDifficults.Hard:
			{
				difficultyBonus = 5000;
				break;
			}
			
			case AS2_GameManager.GameDifficults.Expert:
			{
				difficultyBonus = 8000;
				break;
			}
			
			default:
			{
				// Easy and any difficulty not listed above get 1000.
				difficultyBonus = 1000;
				break;
			}
		}
		
		int currentScore = gameManager.Score;
		
		int energySavedScore = energySaved * 50;
		
		int accuracy = interfaceAccuracy;
		
		int accuracyScore = accuracy * 10;
		
		// Example: score 12000, 4 halves saved (200), 75% accuracy (750) and Hard (5000) give
		// 17950.
		int levelTotalScore = currentScore + energySavedScore + accuracyScore + difficultyBonus;
		
		int lastTotalScore = gameManager.Score + playerData.GetTotalScore();
		int lastGems = gameManager.GemsTaken + playerData.GetTotalGems();
		
		int playerScore = playerData.GetTotalScore();
		int updatedGems = playerData.GetTotalGems();
		
		// The counters show the pre-reward totals here; the locals are then increased and stored,
		// and UpdateCoinsAfterAnimation displays the new totals.
		tfYouhave.text = playerScore.ToString();
		
		
		playerScore += levelTotalScore;
		
		tfYouhaveDiamonds.text = updatedGems.ToString();
		
		updatedGems += gameManager.GemsTaken;
		
		// Kept in a field for OnRewardExec to submit as the highscore.
		totalScoreToSubmit = levelTotalScore;
		
		tfCurrentScore.text = currentScore.ToString();
		tfAccuracyScore.text = accuracyScore.ToString();
		tfAccuracyValue.text = accuracy.ToString() + "%";
		tfEnergySavedScore.text = energySavedScore.ToString();
		tfDifficultyBonusValue.text = difficultyBonus.ToString();
		// The frame number is the difficulty enum value plus one.
		mcPopupReward.getChildByName<MovieClip>("mcDifficultyBonusRew").gotoAndStop(((int)currentSelection.lastDifficultSelected + 1));
		tfTotalScore.text = levelTotalScore.ToString();
		
		localizationUtils.AddTranslationText(tfPopupTitle, "{flyer_win}");
		localizationUtils.AddTranslationText(tfCurrentScoreLabel, "{reward_current_score}");
		localizationUtils.AddTranslationText(tfAccuracyLabel, "{reward_accuracy}");
		localizationUtils.AddTranslationText(tfEnergySavedLabel, "{reward_energy_saved}");
		localizationUtils.AddTranslationText(tfDifficultyBonusLabel, "{reward_difficult_multiplier}");
		localizationUtils.AddTranslationText(tfTotalScoreLabel, "{reward_total_score}");
		
		btContinue = mcPopupOffgame.getChildByName<MovieClip>("btContinue");
		
		SetupButton(btContinue, OnRewardBtContinueRelease);
	
		int lastMap = currentSelection.lastMapSelected;
		AS2_GameManager.GameDifficults lastDiff = currentSelection.lastDifficultSelected;
		
		// Unlocks the next difficulty, except after Expert, only if it is still locked.
		if(lastDiff != AS2_GameManager.GameDifficults.Expert && playerData.IsLockedDifficult((int)(lastDiff + 1))) playerData.UpdateDifficultUnlocked((int)(lastDiff + 1));
	
		// Only maps below 3 unlock and preselect the next map.
		if(lastMap < 3)
		{
			playerData.UpdateLevelUnlocked(lastMap + 1);
			currentSelection.lastMapSelected = lastMap + 1;
		}
		
		// Uses the map just played, read before currentSelection was advanced.
		playerData.SetDifficultPlayedForLevel(lastMap, (int)lastDiff);
		
		playerData.SetTotalScore(playerScore);
		playerData.SetTotalGems(updatedGems);
		
		ShowArea51LevelAvailable();
		
		int record = playerData.GetDifficultyRecord((int)lastDiff);
		bool isNewRecord = false;

		// Only a strictly higher score replaces the stored record for this difficulty.
		if (levelTotalScore > record) 
		{
			playerData.SetDifficultyRecord((int)lastDiff, levelTotalScore);
			isNewRecord = true;
		}
		else
		{
			Debug.Log("NO RECORD"+ record);
		}
		
		mcCupIco.visible = isNewRecord;

		// Saved after all totals, unlocks and records are changed.
		playerData.Save();
		
		// Zeroing the level counters keeps them from being added to the totals again.
		gameManager.GemsTaken = 0;
		gameManager.Score = 0;
		
		mcPopupReward.visible = true;
		
		mcRewardAnim.gotoAndPlay("start");
		
		// Chained: the reward animation's end starts the coin animation, whose end updates the
		// counters; the outer script then removes itself.
		mcRewardAnim.addFrameScript("end", delegate(CEvent n)
		{
			mcRewardAnim.gotoAndStop("end");
			
			mcCoinAnim.visible = true;
			mcCoinAnim.gotoAndPlay("start");
			
			mcCoinAnim.addFrameScript("end", delegate(CEvent m)
			{
				mcCoinAnim.gotoAndStop("end");
				UpdateCoinsAfterAnimation();
			});
		
			mcRewardAnim.addFrameScript("end", null);
		});
		

		// Weapon prices are checked against the new totals, which are already stored.
		UpdateShopWeaponButtons();
		
		cheatTimer = -1;
		
		// One-time flag: it resets the selection to map 0, overriding the advance made above.
		if(isPlayingChristmasFirstTime)
		{
			isPlayingChristmasFirstTime = false;
			currentSelection.lastMapSelected = 0;
		}
		
		// Lets OnRewardExec run its one-time work on its first tick.
		firstTimeUpdate = true;
	}
	
	private void UpdateCoinsAfterAnimation()
	{
		Debug.Log("update coins after animation" + totalGameScore + "hasspent" + hasSpentMoney);
		// Reads the totals already stored by OnRewardEnter, so the counters jump to the new values
		// only after the coin animation.
		tfYouhave.text = playerData.GetTotalScore().ToString();
		tfYouhaveDiamonds.text = playerData.GetTotalGems().ToString();
	}
	
	private void OnRewardExec(FSMObject self, float time)
	{
		if(Input.GetKeyDown(KeyCode.Space))
		{
			// Space goes to the shop only while no new-area popup is showing.
			if(mcNewAreaPopup == null || !mcNewAreaPopup.visible)
			{
				State = ShopPage;
			}
		}
		
		if(firstTimeUpdate) 
		{
			// Cleared first so the hiding and the highscore submission happen once per reward
			// entry.
			firstTimeUpdate = false;
			btContinue.visible = false;
			btMenu.visible = false;
			btHelp.visible = false;
			
			string strHighscoreType = string.Empty;
			switch (currentSelection.lastDifficultSelected) 
			{ 
			case AS2_GameManager.GameDifficults.Easy: strHighscoreType= "Easy"; break;
			case AS2_GameManager.GameDifficults.Medium: strHighscoreType= "Medium"; break;
			case AS2_GameManager.GameDifficults.Hard: strHighscoreType= "Hard"; break;
			// Expert is submitted under the name "Extreme".
			case AS2_GameManager.GameDifficults.Expert: strHighscoreType= "Extreme"; break;
			}
			
			// The rank passed is the difficulty enum value plus one, together with the score saved
			// in totalScoreToSubmit.
			GameObject.FindGameObjectWithTag("GameManagers").GetComponent<NorronorAPIManager>().SaveHighscore(totalScoreToSubmit, (uint)currentSelection.lastDifficultSelected+ 1, strHighscoreType);
		}
	}
}
