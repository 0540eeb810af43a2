/*
 * Drives the help pages, in-game popup buttons and seasonal new-area popups of a UI built from
 * Flash MovieClips. Button releases are routed by the clicked clip's name into switch statements.
 * Depending on the name, they change popup frames, open or close popups through
 * ShowPopup/RemovePopup, switch the input mode through playerInput and playerData, or start a
 * level with SendMessage. The in-game help keeps its page in helpCurrentPage and maps it to frames
 * of mcHelpOffgame. Each frame change is followed by localizing that frame's text fields and
 * showing mouse-only items according to the keyboard setting. The new-area popups all share the
 * mcNewAreaPopup field, which HideNewAreaPopup clears.
 */
using UnityEngine;
using System;
using pumpkin.display;
using pumpkin.events;
using pumpkin.text;

public partial class AS2_Interface : FiniteStateMachine
{

    /// <summary>
    /// Moves the in-game help one page in the direction of the pressed arrow, clamped to pages
    /// 1..3, then shows the frame for that page. Page 1 maps to frame 1 for keyboard input or frame
    /// 2 otherwise, page 2 to frame 3 and page 3 to frame 4. For example, pressing right on page 3
    /// gives 4, which is clamped back to 3, so frame 4 stays shown.
    /// </summary>
    private void SetupIngameHelpPage(MovieClip mc, bool shutSound = false)
    {
        // Callers pass shutSound true to lay out a page without the click.
        if (!shutSound)
        {
            offgameSoundsManager.SendMessage("PlayClick");
        }

        mc.gotoAndStop("up");

        // Any button name other than btHelpRight counts as a step back, so on page 1 the result
        // clamps to 1 and the page does not change.
        int dir = mc.name.Equals("btHelpRight") ? 1 : -1;

        helpCurrentPage = helpCurrentPage + dir;
        helpCurrentPage = Mathf.Clamp(helpCurrentPage, 1, 3);

        MovieClip helpMc = mcPopupIngame.getChildByName<MovieClip>("mcHelpOffgame");
        switch (helpCurrentPage)
        {
            case 1:
                // When playerInput is null, the mouse version of the first page (frame 2) is
                // shown; otherwise the saved keyboard flag in playerData decides between frames 1
                // and 2.
                if (playerInput != null)
                {
                    helpMc.gotoAndStop(playerData.IsKeyboardInput()? 1 : 2);
                }
                else
                {
                    helpMc.gotoAndStop(2);
                }
                break;
            case 2:
                helpMc.gotoAndStop(3);
                break;
            case 3:
                helpMc.gotoAndStop(4);
                break;
            default:
                break;
        }

        // Both frames 1 and 2 count as the first page, so the left arrow is hidden on either; the
        // right arrow is hidden only on page 3.
        mcPopupIngame.getChildByName<MovieClip>("btHelpLeft").visible = helpMc.currentFrame == 1 || helpMc.currentFrame == 2 ? false : true;
        mcPopupIngame.getChildByName<MovieClip>("btHelpRight").visible = helpCurrentPage == 3 ? false : true;

        // The text fields live on the frame now shown, so they are looked up and localized after
        // gotoAndStop. Frames 1 and 2 share the field name tfInputHelp but load different keys.
        if (helpMc.currentFrame == 1)
        {
            localizationUtils.AddTranslationText(helpMc.getChildByName<TextField>("tfInputHelp"), "{help1}");
        }
        else if (helpMc.currentFrame == 2)
        {
            localizationUtils.AddTranslationText(helpMc.getChildByName<TextField>("tfInputHelp"), "{help2}");
        }
        else if (helpMc.currentFrame == 3)
        {
            localizationUtils.AddTranslationText(helpMc.getChildByName<TextField>("tfHelp1"), "{help1}");
            localizationUtils.AddTranslationText(helpMc.getChildByName<TextField>("tfHelp2"), "{help2}");
            localizationUtils.AddTranslationText(helpMc.getChildByName<TextField>("tfHelp2b"), "{help2b}");
            localizationUtils.AddTranslationText(helpMc.getChildByName<TextField>("tfHelp5"), "{help5}");

            // The keys clip and its caption appear only in mouse mode.
            helpMc.getChildByName<MovieClip>("mcKeys").visible = !playerData.IsKeyboardInput();
            helpMc.getChildByName<TextField>("tfHelp2b").visible = !playerData.IsKeyboardInput();
        }
        else if (helpMc.currentFrame == 4)
        {
            // The mouse pointer graphic and its text are shown only when keyboard input is off.
            helpMc.getChildByName<MovieClip>("mcMousePoint").visible = !playerData.IsKeyboardInput();
            helpMc.getChildByName<TextField>("tfHelp3").visible = !playerData.IsKeyboardInput();

            localizationUtils.AddTranslationText(helpMc.getChildByName<TextField>("tfHelp3"), "{help3}");
            localizationUtils.AddTranslationText(helpMc.getChildByName<TextField>("tfHelp4"), "{help4}");
            localizationUtils.AddTranslationText(helpMc.getChildByName<TextField>("tfHelp6"), "{help6}");
        }
    }

    /// <summary>
    /// Handles the tutorial popup's two help pages. Either arrow toggles the frame: frame 3 goes to
    /// 4, and any other frame goes to 3, so the button's identity is not read.
    /// </summary>
    private void OnIngameTutorialBtLeftBtRightRelease(CEvent evt)
    {
        offgameSoundsManager.SendMessage("PlayClick");

        MovieClip mc = evt.currentTarget as MovieClip;
        mc.gotoAndStop("up");

        MovieClip helpMc = mcPopupTutorial.getChildByName<MovieClip>("mcHelpOffgame");
        helpMc.gotoAndStop(helpMc.currentFrame == 3 ? 4 : 3);

        if (helpMc.currentFrame == 3)
        {
            localizationUtils.AddTranslationText(helpMc.getChildByName<TextField>("tfHelp1"), "{help1}");
            localizationUtils.AddTranslationText(helpMc.getChildByName<TextField>("tfHelp2"), "{help2}");
            localizationUtils.AddTranslationText(helpMc.getChildByName<TextField>("tfHelp2b"), "{help2b}");
            localizationUtils.AddTranslationText(helpMc.getChildByName<TextField>("tfHelp5"), "{help5}");

            helpMc.getChildByName<MovieClip>("mcKeys").visible = !playerData.IsKeyboardInput();
            helpMc.getChildByName<TextField>("tfHelp2b").visible = !playerData.IsKeyboardInput();
        } 
        else
        {
            helpMc.getChildByName<TextField>("tfHelp3").visible = !playerData.IsKeyboardInput();
            helpMc.getChildByName<MovieClip>("mcMousePoint").visible = !playerData.IsKeyboardInput();

            localizationUtils.AddTranslationText(helpMc.getChildByName<TextField>("tfHelp3"), "{help3}");
            localizationUtils.AddTranslationText(helpMc.getChildByName<TextField>("tfHelp4"), "{help4}");
            localizationUtils.AddTranslationText(helpMc.getChildByName<TextField>("tfHelp6"), "{help6}");
        }

        // The right arrow appears only on frame 3 and the left arrow only on frame 4, matching the
        // two-page toggle above.
        mcPopupTutorial.getChildByName<MovieClip>("btHelpRight").visible = helpMc.currentFrame == 3;
        mcPopupTutorial.getChildByName<MovieClip>("btHelpLeft").visible = !(helpMc.currentFrame == 3);

    }

    /// <summary>
    /// Handles the input-mode toggle buttons. Each case notifies playerInput, stores the choice in
    /// playerData and saves it, then redraws both buttons of the pair from the stored flag, so
    /// exactly one of them shows "dn".
    /// </summary>
    private void OnToggleBtPopupRelease(CEvent evt)
    {
        MovieClip btmc = evt.currentTarget as MovieClip;

        switch(btmc.name)
        {
            case "btInputKeyboard":
                {
                    playerInput.SendMessage("OnSwapKeyboardInputs", true);
                    playerData.SetKeyboardInput(true);
                    playerData.Save();

                    btInputKeyboard.gotoAndStop(playerData.IsKeyboardInput() ? "dn" : "up");
                    btInputMouse.gotoAndStop(!playerData.IsKeyboardInput() ? "dn" : "up");
                }
                break;

            case "btInputMouse":
                {
                    playerInput.SendMessage("OnSwapKeyboardInputs", false);
                    playerData.SetKeyboardInput(false);
                    playerData.Save();

                    btInputKeyboard.gotoAndStop(playerData.IsKeyboardInput() ? "dn" : "up");
                    btInputMouse.gotoAndStop(!playerData.IsKeyboardInput() ? "dn" : "up");
                }
                break;

            case "btTutorialInputKeyboard":
                {
                    playerInput.SendMessage("OnSwapKeyboardInputs", true);
                    playerData.SetKeyboardInput(true);
                    playerData.Save();

                    btTutorialInputKeyboard.gotoAndStop(playerData.IsKeyboardInput() ? "dn" : "up");
                    btTutorialInputMouse.gotoAndStop(!playerData.IsKeyboardInput() ? "dn" : "up");

                    // Once a mode is picked on the tutorial screen, the controls play button is
                    // wired to OnBtPopupRelease.
                    SetupButton(btControlsPlay, OnBtPopupRelease);

                    // The help clip is switched to its keyboard frame before its fields are
                    // localized, because tfHelp10 and tfOr are looked up on that frame.
                    btTutorialInputKeyboard.parent.getChildByName<MovieClip>("mcInputHelp").gotoAndStop("keyboard");

                    localizationUtils.AddTranslationText(btTutorialInputMouse.parent.getChildByName<MovieClip>("mcInputHelp").getChildByName<TextField>("tfHelp1"), "{help1}");
                    localizationUtils.AddTranslationText(btTutorialInputMouse.parent.getChildByName<MovieClip>("mcInputHelp").getChildByName<TextField>("tfHelp10"), "{help10}");
                    localizationUtils.AddTranslationText(btTutorialInputMouse.parent.getChildByName<MovieClip>("mcInputHelp").getChildByName<TextField>("tfOr"), "{or}");
                }
                break;

            case "btTutorialInputMouse":
                {
                    playerInput.SendMessage("OnSwapKeyboardInputs", false);
                    playerData.SetKeyboardInput(false);
                    playerData.Save();

                    btTutorialInputKeyboard.gotoAndStop(playerData.IsKeyboardInput() ? "dn" : "up");
                    btTutorialInputMouse.gotoAndStop(!playerData.IsKeyboardInput() ? "dn" : "up");

                    SetupButton(btControlsPlay, OnBtPopupRelease);

                    // The mouse frame holds tfHelp2 and tfHelp9 instead of the keyboard frame's
                    // tfHelp10 and tfOr.
                    btTutorialInputMouse.parent.getChildByName<MovieClip>("mcInputHelp").gotoAndStop("mouse");

                    localizationUtils.AddTranslationText(btTutorialInputMouse.parent.getChildByName<MovieClip>("mcInputHelp").getChildByName<TextField>("tfHelp1"), "{help1}");
                    localizationUtils.AddTranslationText(btTutorialInputMouse.parent.getChildByName<MovieClip>("mcInputHelp").getChildByName<TextField>("tfHelp2"), "{help2}");
                    localizationUtils.AddTranslationText(btTutorialInputMouse.parent.getChildByName<MovieClip>("mcInputHelp").getChildByName<TextField>("tfHelp9"), "{help9}");
                }
                break;
        }

        // The sound and the "dn" state run after the switch for any name, including names no case
        // handles.
        offgameSoundsManager.SendMessage("PlayClick");

        btmc.gotoAndStop("dn");

    }

    /// <summary>
    /// Central handler for popup buttons: it plays the click, resets the button art, then acts on
    /// the button's name.
    /// </summary>
    private void OnBtPopupRelease(CEvent evt)
    {
        offgameSoundsManager.SendMessage("PlayClick");

        MovieClip btmc = evt.currentTarget as MovieClip;
        btmc.gotoAndStop("up");

        switch (btmc.name)
        {
            case "btPlayPopup":
                {
                    RemovePopup();
                }
                break;

            case "btHelpPopup":
                {
                    // The shared popup clip is moved to its help frame before ShowPopup, so the
                    // popup opens with the help content.
                    mcPopupIngame.gotoAndStop("help");
                    ShowPopup("help");
                }
                break;

            case "btMenuPopup":
                {
                    mcPopupIngame.gotoAndStop("quit");
                    ShowPopup("quit");
                }
                break;

            case "btYes":
                {
                    while (RemovePopup() != null) ;

                    // The loop above calls RemovePopup until it returns null, which closes every
                    // stacked popup before control goes back to StartPage.
                    State = StartPage;
                }
                break;

            case "btNo":
                {
                    RemovePopup();
                }
                break;

            case "btPlayTutorial":
                {
                    // The name of the closed popup decides below whether the level is told that
                    // play was pressed.
                    string name = RemovePopup();

                    // The first play is recorded and saved before gameplay resumes, and the cursor
                    // is hidden.
                    playerData.SetFirstTimePlayed();
                    playerData.Save();

                    SetCursorVisibility(false);

                    if(IsAPopupTutorial(name))
                    {
                        LevelRoot.Instance.BroadcastMessage("OnInterfacePlayPressed");
                    }

                    // isArea51 picks one of two fixed tints and alphas for the navigation bar
                    // label; the pause glow is turned off in both cases.
                    mcIngame.getChildByName<MovieClip>("mcNavBarIngame").getChildByName<MovieClip>("mcLabel").getChildByName<TextField>("tfLabel").colorTransform = isArea51 ? new Color(0.353f, 0.051f, 0.3686f) : new Color(0.651f, 0.949f, 0.1765f);
                    mcIngame.getChildByName<MovieClip>("mcNavBarIngame").getChildByName<MovieClip>("mcLabel").getChildByName<TextField>("tfLabel").alpha = isArea51 ? 0.5f : 0.4f;
                    mcIngame.getChildByName<MovieClip>("mcNavBarIngame").getChildByName<MovieClip>("mcLabel").getChildByName<MovieClip>("mcPauseGlow").visible = false;
                }
                break;

            case "btControlsPlay":
                {
                    // The controls popup closes first so that the tutorial popup replaces it
                    // rather than stacking on top of it.
                    RemovePopup();

                    ShowPopup("tutorial");
                }
                break;

            case "btSoundOnPopup":
            case "btSoundOffPopup":
                {
                    // Sound and music are each inverted on their own, and only SoundsActive
                    // decides which of the two buttons is visible.
                    SoundsManager.Instance.SoundsActive = !SoundsManager.Instance.SoundsActive;
                    SoundsManager.Instance.MusicActive = !SoundsManager.Instance.MusicActive;

                    btSoundOnPopup.visible = SoundsManager.Instance.SoundsActive;
                    btSoundOffPopup.visible = !SoundsManager.Instance.SoundsActive;

                }
                break;

            case "btInputKeyboard":
                {
                    // Unlike OnToggleBtPopupRelease, this path does not write or save playerData,
                    // so the button states reflect whatever playerData already holds.
                    playerInput.SendMessage("OnSwapKeyboardInputs", true);

                    btInputKeyboard.gotoAndStop(playerData.IsKeyboardInput() ? "dn" : "up");
                    btInputMouse.gotoAndStop(!playerData.IsKeyboardInput() ? "dn" : "up");
                }
                break;

            case "btInputMouse":
                {
                    playerInput.SendMessage("OnSwapKeyboardInputs", false);

                    btInputKeyboard.gotoAndStop(playerData.IsKeyboardInput() ? "dn" : "up");
                    btInputMouse.gotoAndStop(!playerData.IsKeyboardInput() ? "dn" : "up");
                }
                break;

            case "btTutorialInputKeyboard":
                {
                    playerInput.SendMessage("OnSwapKeyboardInputs", true);
                    // Only the input notice and the play-button wiring happen here; button art and
                    // saved settings are handled in OnToggleBtPopupRelease.
                    SetupButton(btControlsPlay, OnBtPopupRelease);
                }
                break;

            case "btTutorialInputMouse":
                {
                    playerInput.SendMessage("OnSwapKeyboardInputs", false);
                    SetupButton(btControlsPlay, OnBtPopupRelease);
                }
                break;
        }

    }

    // X-MAS AREA
    private void ShowPlayNewAreaFreePopup()
    {
        // Builds the popup from its library symbol and centres it using the screen size in pixels.
        mcNewAreaPopup = new MovieClip("Flash/after_sunset_2.swf:mcPopupChristmasLevelClass");
        mcNewAreaPopup.x = Screen.width * 0.5f;
        mcNewAreaPopup.y = Screen.height * 0.5f;

        btNewAreaOk = mcNewAreaPopup.getChildByName<MovieClip>("btOk");
        btNewAreaNotNow = mcNewAreaPopup.getChildByName<MovieClip>("btNotNow");
        tfNewAreaInfo = mcNewAreaPopup.getChildByName<TextField>("tfChristmasInfo");

        localizationUtils.AddTranslationText(tfNewAreaInfo, "{try_area51}");
        // OK starts the new area, and "not now" runs the fallback in OnBtNewAreaNotNowRelease.
        localizationUtils.AddTranslationButton(btNewAreaOk, "{ok}", OnBtNewAreaOkRelease, LocalizedButton.ButtonType.small, LocalizedButton.Alignment.center, true);
        localizationUtils.AddTranslationButton(btNewAreaNotNow, "{not_now}", OnBtNewAreaNotNowRelease, LocalizedButton.ButtonType.small, LocalizedButton.Alignment.center, true);

        // The wooden panel's label is hidden, leaving only the info text.
        mcNewAreaPopup.getChildByName<MovieClip>("mcPopupBgSprite").getChildByName<MovieClip>("mcWoodPanel").getChildByName<TextField>("tfLabel").visible = false;

        stage.addChild(mcNewAreaPopup);

        // Records and saves that this offer has been shown.
        playerData.SetFirstTimeArea51Showed();
        playerData.Save();
    }

    private void ShowCanBuyNewAreaPopup()
    {
        // Variant with a single OK button, whose handler only hides the popup.
        mcNewAreaPopup = new MovieClip("Flash/after_sunset_2.swf:mcPopupChristmasMoneyClass");
        mcNewAreaPopup.x = Screen.width * 0.5f;
        mcNewAreaPopup.y = Screen.height * 0.5f;

        btNewAreaOk = mcNewAreaPopup.getChildByName<MovieClip>("btOk");

        SetupButton(btNewAreaOk, OnBtNewAreaOkHidePopupRelease);

        tfNewAreaInfo = mcNewAreaPopup.getChildByName<TextField>("tfChristmasInfo");

        localizationUtils.AddTranslationText(tfNewAreaInfo, "{enough_coins_for_area51}");

        mcNewAreaPopup.getChildByName<MovieClip>("mcPopupBgSprite").getChildByName<MovieClip>("mcWoodPanel").getChildByName<TextField>("tfLabel").visible = false;

        stage.addChild(mcNewAreaPopup);
    }

    private void ShowCanBuyArea51LevelPopup()
    {
        // Builds the same symbol, text and handler as ShowCanBuyNewAreaPopup.
        mcNewAreaPopup = new MovieClip("Flash/after_sunset_2.swf:mcPopupChristmasMoneyClass");
        mcNewAreaPopup.x = Screen.width * 0.5f;
        mcNewAreaPopup.y = Screen.height * 0.5f;

        btNewAreaOk = mcNewAreaPopup.getChildByName<MovieClip>("btOk");

        SetupButton(btNewAreaOk, OnBtNewAreaOkHidePopupRelease);

        tfNewAreaInfo = mcNewAreaPopup.getChildByName<TextField>("tfChristmasInfo");

        localizationUtils.AddTranslationText(tfNewAreaInfo, "{enough_coins_for_area51}");

        mcNewAreaPopup.getChildByName<MovieClip>("mcPopupBgSprite").getChildByName<MovieClip>("mcWoodPanel").getChildByName<TextField>("tfLabel").visible = false;

        stage.addChild(mcNewAreaPopup);
    }

    private void OnBtNewAreaOkRelease(CEvent evt)
    {
        // The popup is hidden first because HideNewAreaPopup clears mcNewAreaPopup, which nothing
        // below uses.
        HideNewAreaPopup();

        // Start level
        currentSelection.lastMapSelected = 5;
        // Map index 5 is saved as the last selection and also passed to StartLevel, so the two
        // values must stay equal.
        currentSelection.SaveSelection();

        isPlayingChristmasFirstTime = true;
        SendMessage("StartLevel", new StartLevelMessage(5, false));
    }

    private void OnBtNewAreaNotNowRelease(CEvent evt)
    {
        HideNewAreaPopup();

        // Only on the start page: the selection is reset to map 0, and a first-time player is sent
        // straight into that map.
        if (State == StartPage)
        {
            currentSelection.lastMapSelected = 0;
            if (playerData.IsFirstTime())
            {
                SendMessage("StartLevel", new StartLevelMessage(currentSelection.lastMapSelected, false));
            }
        }
    }

    private void OnBtNewAreaOkHidePopupRelease(CEvent evt)
    {
        HideNewAreaPopup();
    }

    /// <summary>
    /// Hides the popup, detaches it from the stage and clears the field. A second call before a new
    /// popup is built would find the field null.
    /// </summary>
    private void HideNewAreaPopup()
    {
        mcNewAreaPopup.visible = false;
        stage.removeChild(mcNewAreaPopup);
        mcNewAreaPopup = null;
    }

    /// <summary>
    /// Builds the off-game help screen once. It starts on page 1, wires the menu, sound, arrow and
    /// back buttons and the logo, then adds the screen to the stage hidden.
    /// </summary>
    private void InitOffgameHelp()
    {
        mcOffgameHelp = new MovieClip(SWFPath + "mcOffgameClass");
        mcPopupOffgameHelp = mcOffgameHelp.getChildByName<MovieClip>("mcPopupOffgame");
        mcPopupOffgameHelp.gotoAndStop("help");

        mcHelpOffgame = mcPopupOffgameHelp.getChildByName<MovieClip>("mcHelpOffgame");

        helpCurrentPage = 1;
        mcHelpOffgame.gotoAndStop(helpCurrentPage);

        btHelpMenu = mcOffgameHelp.getChildByName<MovieClip>("btMenu");
        btHelpHelp = mcOffgameHelp.getChildByName<MovieClip>("btHelp");

        // The menu button is set up with an empty string as its second argument.
        SetupOffgameButton(btHelpMenu, string.Empty);

        btHelpSoundOff = mcOffgameHelp.getChildByName<MovieClip>("btSoundOff");
        btHelpSoundOn = mcOffgameHelp.getChildByName<MovieClip>("btSoundOn");

        SetupButton(btHelpSoundOff);
        SetupButton(btHelpSoundOn);

        // Exactly one sound button is shown, matching the current SoundsActive flag.
        btHelpSoundOn.visible = SoundsManager.Instance.SoundsActive;
        btHelpSoundOff.visible = !SoundsManager.Instance.SoundsActive;

        tfOffgameHelp1 = mcPopupOffgameHelp.getChildByName<MovieClip>("mcHelpOffgame").getChildByName<TextField>("tfHelp1");
        tfOffgameHelp2 = mcPopupOffgameHelp.getChildByName<MovieClip>("mcHelpOffgame").getChildByName<TextField>("tfHelp2");
        tfOffgameHelp2b = mcPopupOffgameHelp.getChildByName<MovieClip>("mcHelpOffgame").getChildByName<TextField>("tfHelp2b");
        tfOffgameHelp3 = mcPopupOffgameHelp.getChildByName<MovieClip>("mcHelpOffgame").getChildByName<TextField>("tfHelp3");
        tfOffgameHelp4 = mcPopupOffgameHelp.getChildByName<MovieClip>("mcHelpOffgame").getChildByName<TextField>("tfHelp4");
        tfOffgameHelp5 = mcPopupOffgameHelp.getChildByName<MovieClip>("mcHelpOffgame").getChildByName<TextField>("tfHelp5");

        localizationUtils.AddTranslationText(tfOffgameHelp1, "{help1}");
        localizationUtils.AddTranslationText(tfOffgameHelp2, "{help2}");
        localizationUtils.AddTranslationText(tfOffgameHelp2b, "{help2b}");
        localizationUtils.AddTranslationText(tfOffgameHelp3, "{help3}");
        localizationUtils.AddTranslationText(tfOffgameHelp4, "{help4}");
        localizationUtils.AddTranslationText(tfOffgameHelp5, "{help5}");

        // tfHelp3 is looked up while frame 1 is showing and can be null, so the mouse-only items
        // are touched only if it was found.
        if (tfOffgameHelp3 != null)
        {
            mcPopupOffgameHelp.getChildByName<MovieClip>("mcHelpOffgame").getChildByName<MovieClip>("mcMousePoint").visible = !playerData.IsKeyboardInput();
            tfOffgameHelp3.visible = !playerData.IsKeyboardInput();
        }

        btHelpLeft = mcPopupOffgameHelp.getChildByName<MovieClip>("btHelpLeft");
        SetupButton(btHelpLeft, OnBtLeftBtRightRelease);

        btHelpRight = mcPopupOffgameHelp.getChildByName<MovieClip>("btHelpRight");
        SetupButton(btHelpRight, OnBtLeftBtRightRelease);

        btHelpBack = mcPopupOffgameHelp.getChildByName<MovieClip>("btBack");
        SetupButton(btHelpBack, OnBtHelpBackRelease);

        // The help button is hidden because this screen is the help screen itself.
        btHelpHelp.visible = false;

        // Lays out the starting page with the second argument true, passing the left arrow as the
        // button.
        SetupOffgameHelpPage(btHelpLeft, true);

        mcHelpNorronorLogo = mcOffgameHelp.getChildByName<MovieClip>("mcNorronorLogo");

        // Each logo handler is added only if that event has no listener yet, so no handler is
        // registered twice on the clip.
        if (!mcHelpNorronorLogo.hasEventListener(MouseEvent.CLICK))
        {
            mcHelpNorronorLogo.addEventListener(MouseEvent.CLICK, OnOffgameBtnsClick);
        }

        if (!mcHelpNorronorLogo.hasEventListener(MouseEvent.MOUSE_ENTER))
        {
            mcHelpNorronorLogo.addEventListener(MouseEvent.MOUSE_ENTER, OnNorronorLogoEnter);
        }

        if (!mcHelpNorronorLogo.hasEventListener(MouseEvent.MOUSE_LEAVE))
        {
            mcHelpNorronorLogo.addEventListener(MouseEvent.MOUSE_LEAVE, OnNorronorLogoLeave);
        }

        stage.addChild(mcOffgameHelp);

        // Added to the stage but hidden; the screen is shown later by making it visible.
        mcOffgameHelp.visible = false;
    }

    void OnBtLeftBtRightRelease(CEvent evt)
    {
        // Forwards the clicked arrow to SetupOffgameHelpPage with false as the second argument.
        MovieClip mc = evt.currentTarget as MovieClip;
        SetupOffgameHelpPage(mc, false);
    }
}
