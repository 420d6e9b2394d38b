/*
 * Runs the main menu as a small state machine over menuStates. Two animation events move it from
 * the intro to the press-any-button prompt and then to the main menu. Update reads input only
 * outside the animating and exiting states. Submenus slide out to disabledPosition and slide in to
 * activePosition with DOTween, and a completion callback swaps which group is active. The options
 * menu sits on top with time paused and its own Navigator. Starting or loading a game selects one
 * entry of CheckPoints, which either loads the profile save or replaces it with a stored
 * checkpoint before loading the scene.
 */
using System;
using System.Collections;
using Assets.Game.Terminal;
using DG.Tweening;
using Game.Scene;
using Game.Scenario.BakersFarm.DumpSite.Scripts;
using Game.Scenario.UberCity.AIRS.Combat.BossCombat.Scripts;
using Game.Scenario.UberCity.IronPinUps.SubwayCombat.Scripts;
using Game.Scenario.UberCity.Vikings.Combat.Scripts;
using Game.Scripts.GameDirector.Playing.OptionsMenus;
using Game.Scripts.GameDirector.Playing.OptionsMenus.Sections;
using Services.Audio;
using Services.Files;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Services.Input;

public class MainMenuManager : MonoBehaviour
{
    /// <summary>
    /// Pairs a load action with a storage region; the private constructor means instances come only
    /// from the two factories below.
    /// </summary>
    private class CheckPoint
    {
        private readonly IFileHandler.StorageRegion fileReadMode;
        private readonly Action<CheckPoint> _onSelected;

        private CheckPoint(IFileHandler.StorageRegion fileReadMode,
            Action<CheckPoint> onSelected)
        {
            this.fileReadMode = fileReadMode;
            this._onSelected = onSelected;
        }

        /// <summary>
        /// Loads the current profile's save first, so active_scene is read from the freshly loaded
        /// status.
        /// </summary>
        public static CheckPoint CurrentSavedGame() => new CheckPoint(IFileHandler.StorageRegion.PERSISTENT,
            checkpoint =>
            {
                SaveLoadManager.LoadFromProfile(GeneralSettings.currentProfile);
                Management.Load(GeneralSettings.currentGameStatus.active_scene, "",
                    Management.TransitionType.ZigZagVertical);
            });
        
        /// <summary>
        /// The order matters here: saved games are cleared, the status is replaced from
        /// "/CheckPoints/&lt;name&gt;.json" in the streaming region, that status is written to file
        /// as the new save, and only then is the scene loaded. For example, FromName("new_game")
        /// reads "/CheckPoints/new_game.json".
        /// </summary>
        public static CheckPoint FromName(string checkPointName) => new CheckPoint(IFileHandler.StorageRegion.STREAMING, checkpoint =>
        {
            Terminal.CleanSavedGames();
        
            GeneralSettings.currentGameStatus =
                JsonUtility.FromJson<CurrentGameStatus>(
                    Services.Files.FileService.File.ReadAllText(
                        "/CheckPoints/" + checkPointName + ".json", checkpoint.fileReadMode));
        
            SaveLoadManager.SaveCurrentStatusToFile();
            Management.Load(GeneralSettings.currentGameStatus.active_scene, "",
                Management.TransitionType.ZigZagVertical);
        });

        /// <summary>
        /// Passes itself to the action so the lambda can read fileReadMode.
        /// </summary>
        public void Select() => _onSelected?.Invoke(this);
    }

    public enum menuStates
    {
        animating,
        pressAnyButton,
        mainMenu,
        loadGameMenu,
        languageMenu,
        confirmNewGameMenu,
        exiting
    };

    public GameObject mainMenuGroup;
    public GameObject loadGameGroup;
    public GameObject languageGroup;
    public GameObject optionsMenu;
    public GameObject confirmNewGameMenu;

    public GameObject newGameButton;
    public GameObject loadButton;
    public GameObject languangeButton;
    public GameObject firstLoad;
    public GameObject firstLanguage;
    public GameObject notConfirmNewGameButton;
    public GameObject optionsButton;
    public GameObject submitButton;
    public GameObject backButton;
    
    /// <summary>
    /// The factories only build delegates; nothing is read until Select runs. Positions matter,
    /// because LoadGame indexes this array directly: index 0 is the profile save and index 1 is a
    /// new game.
    /// </summary>
    private readonly CheckPoint[] CheckPoints = new CheckPoint[]
    {
        CheckPoint.CurrentSavedGame(),
        CheckPoint.FromName("new_game"),
        CheckPoint.FromName("1_combat_tutorial"),
        CheckPoint.FromName("2_clay_bar_story"),
        CheckPoint.FromName("3_rotte_metting"),
        CheckPoint.FromName("4_fight_outside"),
        CheckPoint.FromName("5_boss_fight"),
        CheckPoint.FromName("6_scrap_riders_base"),
        CheckPoint.FromName("7_SRB_before_meeting"),
        CheckPoint.FromName("8_bakers_bridge"),
        CheckPoint.FromName("9_bakers_dump_site"),
        CheckPoint.FromName("10_bakers_farm"),
        CheckPoint.FromName("11_SRB_before_city"),
        CheckPoint.FromName("12_uber_city_gates"),
        CheckPoint.FromName("13_ironpinups_adventure"),
        CheckPoint.FromName("14_ironpinups_karaoki"),
        CheckPoint.FromName("15_iron_pin_ups_fight"),
        CheckPoint.FromName("16_vikings_intro"),
        CheckPoint.FromName("17_vikings_after_policeman"),
        CheckPoint.FromName("18_vikings_before_fight"),
        CheckPoint.FromName("19_vikings_boss"),
        CheckPoint.FromName("20_airs_intro"),
        CheckPoint.FromName("21_airs_before_fight"),
        CheckPoint.FromName("22_airs_boss"),
        CheckPoint.FromName("23_black_warriors"),
        CheckPoint.FromName("24_black_warriors_boss"),
    };

    /// <summary>
    /// These constants must match the first two positions in CheckPoints.
    /// </summary>
    private const int LOAD_GAME_INDEX = 0;
    private const int NEW_GAME_INDEX = 1;
    private TMPro.TextMeshProUGUI _submitLabel;
    private TMPro.TextMeshProUGUI _backLabel;
    private RectTransform _submitIconRectTransform;
    private RectTransform _backButtonRectTransform;
    /// <summary>
    /// Set once the hint references are found, so both Awake and OnLabelLocalized can call
    /// LoadHintLabels without repeating the lookups.
    /// </summary>
    private bool _loadedHintLabels;
    
    /// <summary>
    /// Time.time at the moment the press-any-button prompt appears; Update ignores presses for 0.5
    /// s after it.
    /// </summary>
    private float _timeAtPressedAnyKeyPresent;
    
    public menuStates currentMenuState;
    public EventSystem currentEventSystem;

    private Services.Input.Handlers.IUIHandler _input;

    public Transform activePosition;
    public Transform disabledPosition;

    /// <summary>
    /// Last selection seen, used to play the browse sound on each change and to restore focus when
    /// the window regains focus.
    /// </summary>
    private GameObject previousSelected;

    private Navigator _navigator;

    private Transform _sectionsTr;
    private Button[] _menuButtons;

    private bool IsPerformingMainMenuAnimation => currentMenuState == menuStates.animating;
    private bool IsExitingFromMainMenu => currentMenuState == menuStates.exiting;


    private void Awake()
    {
        // Clears the checkpoint status of several combat classes each time the menu wakes.
        ResetCheckpoints();

        // Options navigator config
        Transform optionsMenuSectionsParentTr = optionsMenu.transform.Find("Sections");
        // The options menu must have children named "Sections", "Selector" and "Title", or these
        // lookups fail.
        RectTransform selectorRectTr =
            optionsMenu.transform.Find("Selector").GetComponent<RectTransform>();
        EventSystem eventSystem = optionsMenu.GetComponentInChildren<EventSystem>(true);
        TMPro.TMP_Text currentSectionNameDisplayText = optionsMenu.transform.Find("Title").GetComponentInChildren<TMPro.TMP_Text>();

        LoadHintLabels();

        // CloseOptionsMenu is handed in as a callback, so closing from inside the navigator also
        // restores the main menu.
        _navigator = new Navigator(
            eventSystem, currentSectionNameDisplayText, selectorRectTr, CloseOptionsMenu);

        // Every child of Sections must carry a MenuSection; they are configured from last to
        // first.
        for (int i = optionsMenuSectionsParentTr.childCount - 1; i >= 0; --i)
            optionsMenuSectionsParentTr.GetChild(i).GetComponent<MenuSection>().Configure(_navigator);

        // Inactive buttons are included, so opening and closing the options toggles all of them.
        _menuButtons = mainMenuGroup.GetComponentsInChildren<Button>(true);

        // The load button is shown only when the profile has a save;
        // GetMainMenuInitialElementToFocus depends on this flag.
        loadButton.SetActive(IsThereAnySavedDataPresent());
    }
    
    private void Start()
    {
        Cursor.visible = Debug.isDebugBuild;
        _input = InputService.HandlerForUI;
        // Starting in animating makes Update and LateUpdate ignore input until the animation
        // events arrive.
        currentMenuState = menuStates.animating;

        submitButton.SetActive(false);
        backButton.SetActive(false);

        AudioService.PlaySound("MUS_MainMenu");

        // The selection is captured before the event system is disabled;
        // OnInitialAnimationFinished re-enables it.
        previousSelected = currentEventSystem.currentSelectedGameObject;
        currentEventSystem.enabled = false;
        
    }

    private void LoadHintLabels()
    {
        if (_loadedHintLabels)
        {
            return;
        }
        
        _submitIconRectTransform = submitButton.transform.Find("Sprite").GetComponent<RectTransform>();
        _submitLabel = _submitIconRectTransform.Find("Label").GetComponent<TMPro.TextMeshProUGUI>();

        _backButtonRectTransform = backButton.transform.Find("Sprite").GetComponent<RectTransform>();
        _backLabel = _backButtonRectTransform.Find("Label").GetComponent<TMPro.TextMeshProUGUI>();
        
        _loadedHintLabels = true;
    }

    private void OnApplicationFocus(bool hasFocus)
    {
        if (!hasFocus)
        {
            return;
        }

        // A recorded selection always wins, and focus falls back by menu state only when nothing
        // was recorded.
        if (previousSelected != null)
        {
            currentEventSystem.SetSelectedGameObject(previousSelected);
            return;
        }

        switch (currentMenuState)
        {
            case menuStates.mainMenu:
                currentEventSystem.SetSelectedGameObject(GetMainMenuInitialElementToFocus());
                break;
            case menuStates.loadGameMenu:
                currentEventSystem.SetSelectedGameObject(firstLoad);
                break;
            case menuStates.languageMenu:
                currentEventSystem.SetSelectedGameObject(firstLanguage);
                break;
            case menuStates.confirmNewGameMenu:
                currentEventSystem.SetSelectedGameObject(notConfirmNewGameButton);
                break;
            // Covers the animating, pressAnyButton and exiting states.
            default:
                currentEventSystem.SetSelectedGameObject(loadButton);
                break;
        }
    }

    // Called in the actual MainMenuAnimation from Unity
    public void OnIntroAnimationFinished()
    {
        _input.Enable();
        GameObject.Find("Canvas/Panel").transform.Find("PressAnyButton").gameObject.SetActive(true);
        _timeAtPressedAnyKeyPresent = Time.time;
        currentMenuState = menuStates.pressAnyButton;
    }

    // Called in the actual MainMenuAnimation from Unity
    public void OnInitialAnimationFinished()
    {
        // Only the submit hint is shown here; the back hint appears only in submenus.
        currentMenuState = menuStates.mainMenu;
        submitButton.SetActive(true);
        currentEventSystem.SetSelectedGameObject(GetMainMenuInitialElementToFocus());
        currentEventSystem.enabled = true;
    }

    private void Update()
    {
        if (IsPerformingMainMenuAnimation || IsExitingFromMainMenu)
        {
            return;
        }

        if (currentMenuState == menuStates.pressAnyButton)
        {
            // Needs both a press and at least 0.5 s since the prompt appeared; with the prompt at
            // 10.0, a press at 10.3 is ignored and one at 10.6 is accepted.
            if (!_input.anyButtonDown || (Time.time - _timeAtPressedAnyKeyPresent) < .5f)
            {
                return;
            }
            
            GameObject panel = GameObject.Find("Canvas/Panel");
            panel.transform.Find("RastIntro").GetComponent<Animator>().Play("MenuAppear");
            panel.transform.Find("PressAnyButton").gameObject.SetActive(false);
            GameObject.Find("Canvas/Panel/Panel").GetComponent<Animator>().enabled = true;
            // Returns to animating; OnInitialAnimationFinished later moves the menu to mainMenu.
            currentMenuState = menuStates.animating;
            
            AudioService.PlaySound("UI_Select");
        }
        else
        {

            // This only plays the sound; Update itself takes no action on submit.
            if (_input.submitIsPressedDown && !optionsMenu.activeInHierarchy)
            {
                AudioService.PlaySound("UI_Select");
            }

            // Cancel returns from any submenu; in mainMenu state, or while the options are open,
            // Update ignores it.
            if (_input.cancelIsPressedDown && !optionsMenu.activeInHierarchy &&
                currentMenuState != menuStates.mainMenu)
            {
                BackToMainMenu();
                AudioService.PlaySound("UI_Close");
            }

            if (optionsMenu.activeInHierarchy)
            {
                _navigator.PerformUpdate();
            }

            // Any change of selection, however it happened, plays the browse sound.
            if (previousSelected != currentEventSystem.currentSelectedGameObject)
            {
                previousSelected = currentEventSystem.currentSelectedGameObject;
                AudioService.PlaySound("UI_Inventory_Browse");
            }
        }
        
    }

    private void LateUpdate()
    {
        // The navigator's late update runs only while the options are visible and the menu is
        // neither animating nor exiting.
        if (IsPerformingMainMenuAnimation || IsExitingFromMainMenu || !optionsMenu.activeInHierarchy)
        {
            return;
        }

        _navigator.PerformLateUpdate();
    }
    
    public void StartNewGame()
    {
        // With an existing save the player must confirm first; without one the new game starts at
        // once.
        if (IsThereAnySavedDataPresent())
        {
            ChangeMenuGroupToConfirmNewGameSection();
            return;
        }
        
        ProceedWithNewGame();
    }

    public void LoadGame(int loadIndex)
    {
        // Disabling the component stops Update and LateUpdate, and the exiting state is set as
        // well, before the checkpoint starts the scene load.
        enabled = false;
        currentEventSystem.enabled = false;

        // Avoid to interact with main menu now we are exiting to level
        currentMenuState = menuStates.exiting;

        // Set init vars
        GeneralSettings.storyStepInit = true;
        GeneralSettings.profileLoaded = true;
        
        // Trigger.
        CheckPoints[loadIndex].Select();

        AudioService.PlaySound("UI_Select");
    }

    /// <summary>
    /// Resizes a hint button to fit its label. For the New Game and Load buttons, a text of more
    /// than one space-separated word gets its first word coloured, so "Press Start" becomes
    /// "&lt;color=#f77360&gt;Press&lt;/color&gt; Start". Labels from other buttons are ignored.
    /// </summary>
    public void OnLabelLocalized(GameObject labelGameObject, string localizedValue)
    {
        // Makes sure the hint references exist before they are compared; after the first call this
        // does nothing.
        LoadHintLabels();
        
        if (labelGameObject == _submitLabel.gameObject)
        {
            AdjustButtonComponentSizes(submitButton, _submitLabel, _submitIconRectTransform);
            return;
        }

        if (labelGameObject == _backLabel.gameObject)
        {
            AdjustButtonComponentSizes(backButton, _backLabel, _backButtonRectTransform);
            return;
        }
        
        // Assumes the label is a direct child of its button.
        GameObject buttonGameObject = labelGameObject.transform.parent.gameObject;

        bool canNotApplyIgnoringGamePadButtonsInLabel = buttonGameObject != newGameButton &&
                                                        buttonGameObject != loadButton;
        if (canNotApplyIgnoringGamePadButtonsInLabel)
        {
            return;
        }
        
        // Uses the legacy UI Text on the label or its children, not the TMP hint labels.
        Text label = labelGameObject.GetComponentInChildren<Text>();

        const int localizedKeyword = 0;
        string[] localizedValueTokens = localizedValue.Split(' ');
        // A single word is left as it is.
        bool isGamePadLoadVariant = localizedValueTokens.Length > 1;

        if (!isGamePadLoadVariant)
        {
            return;
        }
        
        localizedValueTokens[localizedKeyword] =
            "<color=#f77360>" + localizedValueTokens[localizedKeyword] + "</color>";

        // Uses the concatenated keyword
        label.text = string.Join(" ", localizedValueTokens);
    }

    /// <summary>
    /// Sets the language, reinitialises localisation and reloads files, then re-localises each
    /// LocalizableString under Canvas. GetComponentsInChildren without includeInactive skips
    /// inactive objects.
    /// </summary>
    public void SelectLanguage(string languageKey)
    {
        GeneralSettings.currentLanguage = languageKey;

        LocalizationManager.Init();
        LocalizationLoader.instance.LoadFiles();

        LocalizableString[] localizableElements =
            GameObject.Find("Canvas").GetComponentsInChildren<LocalizableString>();
        foreach (LocalizableString localizableString in localizableElements)
        {
            localizableString.Localize();
        }
    }

    /// <summary>
    /// Slides the open submenu off in 0.2 s; EnableMain then swaps the groups and slides the main
    /// group back. Focus goes back to the button that opened the submenu. The state becomes
    /// mainMenu at once, before the tween ends.
    /// </summary>
    public void BackToMainMenu()
    {
        backButton.SetActive(false);

        if (currentMenuState == menuStates.loadGameMenu)
        {
            loadGameGroup.transform
                .DOMoveX(disabledPosition.position.x, .2f)
                        .OnComplete(EnableMain);
            StartCoroutine(setUIActive(loadButton));
        }
        else if (currentMenuState == menuStates.languageMenu)
        {
            languageGroup.transform
                .DOMoveX(disabledPosition.position.x, .2f)
                .OnComplete(EnableMain);
            StartCoroutine(setUIActive(languangeButton));
        }
        else if (currentMenuState == menuStates.confirmNewGameMenu)
        {
            confirmNewGameMenu.transform
                .DOMoveX(disabledPosition.position.x, .2f)
                .OnComplete(EnableMain);
            StartCoroutine(setUIActive(newGameButton));
        }
        else
        {
            // Already on the main menu, so the only action is to refocus.
            currentEventSystem.SetSelectedGameObject(GetMainMenuInitialElementToFocus());
        }

        currentMenuState = menuStates.mainMenu;
    }

    public void ProceedWithNewGame() => LoadGame(NEW_GAME_INDEX);

    /// <summary>
    /// Loads the profile save straight away through index 0, without showing the load group.
    /// </summary>
    public void ChangeMenuGroupToLoadGame() => LoadGame(LOAD_GAME_INDEX);

    /// <summary>
    /// Uses the same slide pattern as the other submenus; focus lands on the button that declines a
    /// new game.
    /// </summary>
    public void ChangeMenuGroupToConfirmNewGameSection()
    {
        backButton.SetActive(true);

        currentMenuState = menuStates.confirmNewGameMenu;
        mainMenuGroup.transform
            .DOMoveX(disabledPosition.position.x, .2f)
                    .OnComplete(EnableConfirmNewGameGroup);

        StartCoroutine(setUIActive(notConfirmNewGameButton));
    }

    public void ChangeMenuGroupToLanguageSelection()
    {
        backButton.SetActive(true);

        currentMenuState = menuStates.languageMenu;
        mainMenuGroup.transform
            .DOMoveX(disabledPosition.position.x, .2f)
                .OnComplete(EnableLnguage);

        StartCoroutine(setUIActive(firstLanguage));
    }

    /// <summary>
    /// Disables the event system and every main button, shows the options and pauses the game with
    /// timeScale 0. The navigator then opens the first MenuSection found, inactive ones included.
    /// CloseOptionsMenu undoes each of these steps.
    /// </summary>
    public void OpenOptionsMenu()
    {
        currentEventSystem.enabled = false;

        foreach (Button button in _menuButtons)
        {
            button.interactable = false;
        }
        
        optionsMenu.SetActive(true);
        Time.timeScale = 0;

        _sectionsTr = optionsMenu.transform.Find("Sections");
        MenuSection firstSection =
            _sectionsTr.GetComponentInChildren<MenuSection>(true);
        _navigator.NavigateTo(firstSection);

        AudioService.PlaySound("UI_Select");
    }

    /// <summary>
    /// Gets the first UI to be focused based on the MainMenu buttons
    /// availability.
    /// </summary>
    private GameObject GetMainMenuInitialElementToFocus()
    {
        // activeSelf reflects the flag set in Awake from the save check.
        if (!loadButton.activeSelf)
        {
            return newGameButton;
        }

        return loadButton;
    }

    /// <summary>
    /// Allows hint labels to automatically adjust its root container size to wrap the label content.
    /// </summary>
    private static void AdjustButtonComponentSizes(GameObject button, TMPro.TMP_Text label, RectTransform iconRectTransform)
    {
        // Hidden buttons are not resized.
        if (!button.activeSelf)
        {
            return;
        }
        
        const float PADDING = 7.5f;
        
        // The button width is the label's preferred width plus the icon width plus 7.5, and its
        // height is kept; a label of 80 with an icon of 20 gives 107.5.
        float preferredLabelWidth = label.preferredWidth;
        label.ForceMeshUpdate();

        RectTransform buttonRectTransform = button.GetComponent<RectTransform>();
        float iconWidth = iconRectTransform.sizeDelta.x;
        
        label.rectTransform.sizeDelta = new Vector2(preferredLabelWidth,
            label.rectTransform.sizeDelta.y);

        buttonRectTransform.sizeDelta = new Vector2(preferredLabelWidth + iconWidth + PADDING, buttonRectTransform.rect.height);
    }
    
    /// <summary>
    /// Reverses OpenOptionsMenu, putting focus on the options button and setting timeScale back to
    /// 1.
    /// </summary>
    private void CloseOptionsMenu()
    {
        _navigator.ClearNavigation();
        optionsMenu.SetActive(false);
        currentEventSystem.enabled = true;
        currentEventSystem.SetSelectedGameObject(optionsButton);

        foreach (Button button in _menuButtons)
        {
            button.interactable = true;
        }
        
        Time.timeScale = 1;
    }

    public void ExitGame() => GeneralSettings.playingPlatform.Quit();

    #region HELPERS

    /// <summary>
    /// Hides every submenu whichever one was open, then slides the main group to activePosition.
    /// </summary>
    private void EnableMain()
    {
        mainMenuGroup.SetActive(true);
        languageGroup.SetActive(false);
        loadGameGroup.SetActive(false);
        confirmNewGameMenu.SetActive(false);

        mainMenuGroup.transform.DOMoveX(activePosition.position.x, .2f);
    }

    private void EnableLoad()
    {
        mainMenuGroup.SetActive(false);
        loadGameGroup.SetActive(true);

        loadGameGroup.transform.DOMoveX(activePosition.position.x, .2f);
    }

    private void EnableLnguage()
    {
        mainMenuGroup.SetActive(false);
        languageGroup.SetActive(true);

        languageGroup.transform.DOMoveX(activePosition.position.x, .2f);
    }
    
    private void EnableConfirmNewGameGroup()
    {
        mainMenuGroup.SetActive(false);
        confirmNewGameMenu.SetActive(true);

        confirmNewGameMenu.transform.DOMoveX(activePosition.position.x, .2f);
    }

    /// <summary>
    /// Clears the selection, waits one frame, then selects the object and calls OnSelect on its
    /// Button, which the object must have.
    /// </summary>
    IEnumerator setUIActive(GameObject objectToActivate)
    {
        currentEventSystem.SetSelectedGameObject(null);

        yield return null;
        
        currentEventSystem.SetSelectedGameObject(objectToActivate);
        objectToActivate.GetComponent<Button>().OnSelect(
            new BaseEventData(currentEventSystem));
    }

    private static bool IsThereAnySavedDataPresent()
    {
        return SaveLoadManager.ThereIsAnySavedDataInCurrentProfile(GeneralSettings.currentProfile);
    }

    /// <summary>
    /// Static, so it resets the shared checkpoint status of each listed class in a fixed order.
    /// </summary>
    static void ResetCheckpoints()
    {
        DumpSiteCombatFinished.ResetCheckpointStatus();
        SubwayCombatFinished.ResetCheckpointStatus();
        VikingsCombatFinished.ResetCheckpointStatus();
        BW_Combat_Scene_Finished.ResetCheckpointStatus();
        CombatDirector.ResetCheckpointStatus();
    }
    #endregion
}
