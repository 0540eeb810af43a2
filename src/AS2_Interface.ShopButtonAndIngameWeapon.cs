/*
 * Sets up the difficulty and map buttons of the shop and start pages and reacts to them, and keeps
 * the in-game weapon and ammo display in step with the weapons manager. UpdateShopButton builds
 * one button's look from player data: lock state, translated labels and map price. The mouse
 * handlers then move its movie clip between the up, ov and dn labels, leaving alone any clip on
 * dn, gh or lk. A click stores the chosen index in the shared currentSelection on the shop page,
 * or requests highscores on the start page. Buying a map unlocks it, saves player data and
 * refreshes the map buttons. IngameWeapon reads the selected weapon when it is built, and
 * SwapIngameWeapon has to run before UpdateInterfaceAmmo scales the ammo bar.
 */
using System;
using UnityEngine;
using pumpkin.display;
using pumpkin.events;
using pumpkin.text;

public partial class AS2_Interface : FiniteStateMachine
{
    public enum LangSelectorType
    {
        eng = 0,
        mono = 1,
        menu = 2,
        popup = 3
    }

    /// <summary>
    /// Used as the key into InterfaceSelection.selectedWeapons when an IngameWeapon is built.
    /// </summary>
    public enum WeaponKind
    {
        Primary = 0,
        Secondary = 1,
        Third = 2
    }

    public partial class ShopButton
    {
        /// <summary>
        /// Chooses which branch UpdateShopButton takes; only Difficulty buttons have a tfDiffLabel
        /// child that is toggled on rollover.
        /// </summary>
        public enum ButtonType
        {
            Difficulty = 0,
            Map = 1
        }

        /// <summary>
        /// Resets the clip to up, attaches the mouse handlers, then applies lock, selection and
        /// label state for a map or a difficulty button. OnBtBuyMapRelease calls it again after a
        /// purchase so the now-unlocked map is redrawn and its buy button hidden.
        /// </summary>
        public void UpdateShopButton()
        {
            interfaces.DisableButton(mc);
            mc.gotoAndStop("up");
            mc.addEventListener(MouseEvent.CLICK, new EventDispatcher.EventCallback(OnShopBtClick));
            mc.addEventListener(MouseEvent.MOUSE_LEAVE, new EventDispatcher.EventCallback(OnShopBtLeave));
            mc.addEventListener(MouseEvent.MOUSE_ENTER, new EventDispatcher.EventCallback(OnShopBtEnter));

            if (btnType == ButtonType.Map)
            {
                // The double-gems marker is a sibling clip and shows only on the map whose id
                // matches lastSelectedDoubleGemsLevel.
                mcDoubleGems = mc.parent.getChildByName<MovieClip>("mcLevelBonus");
                mcDoubleGems.visible = (interfaces.lastSelectedDoubleGemsLevel == id);
                bool isLockedMap = interfaces.playerData.IsLockedLevel(id);

                if (isLockedMap)
                {
                    Debug.Log("isLockedMapisLockedMap = " + isLockedMap);
                    interfaces.LockButton(mc);
                    TextField lockedLabel = mc.getChildByName<MovieClip>("mcLockedBubbleAnim").getChildByName<MovieClip>("mcBubbleText").getChildByName<TextField>("tfLabel");
                    lockedLabel.mouseEnabled = false;
                    // The bubble text key is built from the map id, e.g. id 3 gives
                    // {main_rollover_map3}.
                    interfaces.localizationUtils.AddTranslationText(lockedLabel, "{main_rollover_map" + id.ToString() + "}");
                }

                // Puts the remembered map on dn so the page reopens with the previous choice
                // pressed.
                if (id == interfaces.currentSelection.lastMapSelected)
                {
                    mc.gotoAndStop("dn");
                }

                TextField tfMapName = mc.getChildByName<TextField>("tfMapName");
                tfMapName.mouseEnabled = false;

                if (mc.getChildByName<MovieClip>("mcLockedBubbleAnim") != null)
                {
                    mc.getChildByName<MovieClip>("mcLockedBubbleAnim").mouseEnabled = false;
                }

                interfaces.localizationUtils.AddTranslationText(tfMapName, "{" + interfaces.GetMapNameFromId(id) + "}");
                tfMapName.visible = true;

                // Map ids 4 and 5 hide their name label while locked; every other map keeps it
                // visible.
                if (id == 4 || id == 5)
                {
                    if (isLockedMap)
                    {
                        tfMapName.visible = false;
                    }
                }

				Debug.Log("mapId = " + id + " tfMapName.text = " + tfMapName.text);
                
				btBuyMap = mc.parent.getChildByName<MovieClip>("btBuyMap");

                if (btBuyMap != null)
                {
                    // The buy button is clickable only when the total score covers mapsCosts[id],
                    // e.g. a cost of 500 with a score of 600 enables it and a score of 400
                    // disables it.
                    int buttonPrize = interfaces.mapsCosts[id];

                    if (buttonPrize <= interfaces.playerData.GetTotalScore())
                    {
                        interfaces.SetupButton(btBuyMap, OnBtBuyMapRelease);
                    }
                    else
                    {
                        interfaces.DisableButton(btBuyMap);
                    }

                    mc.removeEventListener(MouseEvent.MOUSE_ENTER, interfaces.OnBtLockedEnter);
                    mc.removeEventListener(MouseEvent.MOUSE_LEAVE, interfaces.OnBtLockedLeave);
                    btBuyMap.getChildByName<TextField>("tfPrice").text = buttonPrize.ToString();
                    // Shown only while the map is still locked, so it disappears once
                    // UpdateLevelUnlocked has run and this method is called again.
                    btBuyMap.visible = isLockedMap;
                }
            }
            else
            {
                if (interfaces.playerData.IsLockedDifficult(id))
                {
                    interfaces.LockButton(mc);
                    TextField lockedLabel = mc.getChildByName<MovieClip>("mcLockedBubbleAnim").getChildByName<MovieClip>("mcBubbleText").getChildByName<TextField>("tfLabel");
                    interfaces.localizationUtils.AddTranslationText(lockedLabel, "{main_rollover_suggest" + id.ToString() + "}");
                    lockedLabel.mouseEnabled = false;
                }

                if (id == (int)interfaces.currentSelection.lastDifficultSelected)
                {
                    interfaces.gameManager.CurrentDifficult = interfaces.currentSelection.lastDifficultSelected;
                    mc.gotoAndStop("dn");
                }

                TextField tfDiffLabel = mc.getChildByName<TextField>("tfDiffLabel");
                // Label keys are one-based, so id 0 uses {main_difficulty_level1}; the label
                // starts hidden and appears only through SetRolloverOptionsVisibility.
                interfaces.localizationUtils.AddTranslationText(tfDiffLabel, "{main_difficulty_level" + (id + 1).ToString() + "}");
                tfDiffLabel.visible = false;
                tfDiffLabel.mouseEnabled = false;
            }
        }

        /// <summary>
        /// Rechecks the price against the total score, and on success deducts it, unlocks the map,
        /// redraws this button and selects it through a synthetic click. The coin display update,
        /// save and map-button refresh run whether or not the purchase went through.
        /// </summary>
        private void OnBtBuyMapRelease(CEvent evt)
        {
            MovieClip n = (MovieClip)evt.currentTarget;
            interfaces.offgameSoundsManager.SendMessage("PlayClick");
            n.gotoAndStop("dn");
            int tScore = interfaces.playerData.GetTotalScore();
            bool buyMap = (tScore >= interfaces.mapsCosts[id]);
            interfaces.hasSpentMoney = true;

            if (buyMap)
            {
                // Example: a score of 600 and a cost of 500 pass 100 to the shop display.
                tScore -= interfaces.mapsCosts[id];
                interfaces.UpdateShopInterface(tScore, interfaces.playerData.GetTotalGems());
                interfaces.playerData.UpdateLevelUnlocked(id);
                interfaces.offgameSoundsManager.SendMessage("PlayClickUpgrade");
                // The redraw comes before the synthetic click because OnShopBtClick ignores clips
                // sitting on dn, gh or lk.
                UpdateShopButton();
                CEvent cEvent = new CEvent(MouseEvent.CLICK);
                cEvent.currentTarget = this.mc;
                OnShopBtClick(cEvent);
                // Stored as the button's position in myArr, and set whichever page state
                // OnShopBtClick found.
                interfaces.currentSelection.lastMapSelected = Array.IndexOf(myArr, this);
            }
            interfaces.UpdateShopCoins();
            interfaces.playerData.Save();
            interfaces.UpdateShopsButtons(ButtonType.Map, false);
        }

        /// <summary>
        /// Hides the difficulty label and returns the clip to up, except for clips on dn, gh or lk,
        /// which keep their label.
        /// </summary>
        private void OnShopBtLeave(CEvent evt)
        {			
			MovieClip movieClip = (MovieClip)evt.currentTarget;
            SetRolloverOptionsVisibility(false);

            if (movieClip.currentLabel.Equals("dn") || movieClip.currentLabel.Equals("gh") || movieClip.currentLabel.Equals("lk"))
            {
                return;
            }
			
			movieClip.gotoAndStop("up");
			SetRolloverOptionsVisibility(false);
        }

        /// <summary>
        /// Shows the difficulty label and moves an idle clip to ov; clips on dn, gh or lk keep
        /// their current label.
        /// </summary>
        private void OnShopBtEnter(CEvent evt)
        {
            MovieClip movieClip = (MovieClip)evt.currentTarget;
            SetRolloverOptionsVisibility(true);

            if (movieClip.currentLabel.Equals("dn") || movieClip.currentLabel.Equals("gh") || movieClip.currentLabel.Equals("lk"))
            {
                return;
            }

            movieClip.gotoAndStop("ov");
            SetRolloverOptionsVisibility(true);
        }

        /// <summary>
        /// Public so OnBtBuyMapRelease can pass a synthetic event whose currentTarget is this
        /// button's clip. Clips already on dn, gh or lk are ignored, so a pressed button is not
        /// selected a second time.
        /// </summary>
        public void OnShopBtClick(CEvent evt)
        {
            MovieClip movieClip = (MovieClip)evt.currentTarget;

            if (movieClip.currentLabel.Equals("dn") || movieClip.currentLabel.Equals("gh") || movieClip.currentLabel.Equals("lk"))
            {
                return;
            }

            interfaces.offgameSoundsManager.SendMessage("PlayClick");
            // UpAll releases the other buttons first, so only one button in the group is pressed
            // at a time.
            UpAll();
            movieClip.gotoAndStop("dn");

            if (interfaces.State == ShopPage)
            {
                if (btnType == ButtonType.Difficulty)
                {
                    // The position in myArr is cast straight to the difficulty enum, so the array
                    // order must match the enum order.
                    interfaces.currentSelection.lastDifficultSelected = (AS2_GameManager.GameDifficults)Array.IndexOf(myArr, this);
                    interfaces.gameManager.CurrentDifficult = interfaces.currentSelection.lastDifficultSelected;
                }
                else
                {
                    interfaces.currentSelection.lastMapSelected = Array.IndexOf(myArr, this);
                }
            }
            else if (interfaces.State == StartPage)
            {
                int myNum = Array.IndexOf(myArr, this);
                bool available = false;

                // The difficulty counts as available if it is at or above the highest difficulty
                // played on any of levels 0 to 3, e.g. myNum 2 qualifies when level 0 has a
                // maximum of 1.
                for (int i = 0; i < 4; i++)
                {
                    if (myNum >= interfaces.playerData.GetMaxDifficultPlayedForLevel(i))
                    {
                        available = true;
                    }
                }

                if (available)
                {
                    uint hsDiffIndex = (uint)myNum;
                    string hsDiff = String.Empty;

                    // Indices outside 0 to 3 leave the name empty but the request is still sent.
                    switch (myNum)
                    {
                        case 0:
                            hsDiff = "Easy";
                            break;
                        case 1:
                            hsDiff = "Medium";
                            break;
                        case 2:
                            hsDiff = "Hard";
                            break;
                        case 3:
                            hsDiff = "Extreme";
                            break;
                        default:
                            break;
                    }

                    // The highscore index is one-based: position 0 sends 1 together with Easy.
                    GameObject.FindGameObjectWithTag("GameManagers").SendMessage("ShowHighscores", new NorronorAPIManager.HighscoreData(hsDiffIndex + 1, hsDiff));
                }
            }
        }

        /// <summary>
        /// Returns each button to up except those on gh or lk, and hides every difficulty label;
        /// the caller then puts the clicked clip on dn.
        /// </summary>
        private void UpAll()
        {
            for (int i = 0; i < this.myArr.Length; i++)
            {
                if (!this.myArr[i].mc.currentLabel.Equals("gh") && !this.myArr[i].mc.currentLabel.Equals("lk"))
                {
                    this.myArr[i].mc.gotoAndStop("up");
                }

                if (this.myArr[i].btnType == ButtonType.Difficulty)
                {
                    this.myArr[i].mc.getChildByName<TextField>("tfDiffLabel").visible = false;
                }
            }
        }

        private void SetRolloverOptionsVisibility(bool vis)
        {
            if (btnType == ButtonType.Difficulty)
            {
                mc.getChildByName<TextField>("tfDiffLabel").visible = vis;
            }
        }
    }

    /// <summary>
    /// Drives one weapon slot of the in-game display: its frame art and an ammo bar scaled to the
    /// current ammo.
    /// </summary>
    public class IngameWeapon
    {
        public WeaponData datas;
        public InterfaceSelection currentSelection;
        public MovieClip mcWeapon;
        public MovieClip mcWeaponFrames;
        public MovieClip mcAmmo;

        public WeaponsManager.WeaponTypes wt;
        public WeaponKind kind;

        protected WeaponsManager weaponManager;
        /// <summary>
        /// Starts false, so UpdateInterfaceAmmo leaves the bar alone until SwapIngameWeapon has run
        /// with a weapon other than Pistol.
        /// </summary>
        protected bool ammoUpdatable;

        /// <summary>
        /// Needs an object tagged WeaponsManager. The slot is hidden when the selected weapon's
        /// level is 0 or less, and its frame label is applied only when the level is above 0.
        /// </summary>
        public IngameWeapon(MovieClip parent, InterfaceSelection cs, WeaponKind wk)
        {
            this.weaponManager = GameObject.FindGameObjectWithTag("WeaponsManager").GetComponent<WeaponsManager>();
            this.datas = cs.selectedWeapons[wk];
            this.mcWeapon = parent;
            this.mcWeaponFrames = this.mcWeapon.getChildByName<MovieClip>("mcWeaponFrames");
            this.mcWeapon.visible = this.datas.weaponLevel > 0;

            if (this.datas.weaponLevel > 0)
            {
                this.mcWeaponFrames.gotoAndStop(this.datas.frameLabel);
            }

            this.mcWeaponFrames.getChildByName<MovieClip>("mcWeapon").gotoAndStop("off");

            this.SetWeaponSelection(false);

            this.mcAmmo = this.mcWeapon.getChildByName<MovieClip>("mcAmmo");
            // Ammo visibility follows the weapon the manager currently holds, not this slot's own
            // data.
            this.mcAmmo.visible = (this.weaponManager.CurrentWeaponData.weaponType != WeaponsManager.WeaponTypes.Pistol);
        }

        /// <summary>
        /// Switches the frame art to the label named after the current weapon type and refills the
        /// bar; a Pistol hides the bar and stops ammo updates.
        /// </summary>
        public void SwapIngameWeapon()
        {
            this.mcWeaponFrames.gotoAndStop(weaponManager.CurrentWeaponData.weaponType.ToString());
            this.mcAmmo.getChildByName<MovieClip>("mcAmmoFill").scaleX = 1f;
            this.mcAmmo.visible = (weaponManager.CurrentWeaponData.weaponType != WeaponsManager.WeaponTypes.Pistol);
            this.ammoUpdatable = (weaponManager.CurrentWeaponData.weaponType != WeaponsManager.WeaponTypes.Pistol);
        }

        public void UpdateInterfaceAmmo(int currAmmo)
        {
            if (this.ammoUpdatable && this.weaponManager.CurrentWeaponData.weaponType != WeaponsManager.WeaponTypes.Pistol)
            {
                this.mcAmmo.visible = true;
                // The bar width is the ammo ratio, e.g. 15 of 30 rounds gives a scaleX of 0.5.
                this.mcAmmo.getChildByName<MovieClip>("mcAmmoFill").scaleX = (float)currAmmo / (float)this.weaponManager.CurrentWeaponData.maxAmmo;
            }
        }

        public void SetWeaponSelection(bool selection)
        {
        }
    }
}
