/*
 * Builds the main menu scene in code and exposes the helpers that build option sections, rows and
 * labels for other menus. The scene wires a MainMenuManager to an event system, an intro Animator
 * whose clip event calls OnIntroAnimationFinished, and a second, disabled Animator on the menu
 * panel whose event calls OnAnimationFinished. Every menu group is a child of that panel and all
 * but the main group start hidden; the manager keeps each group and the first button of some of
 * them. Labels start with their localization key as text and carry a LocalizableString.
 */
using Game.GUIComponents.OptionSelector;
using Game.Initialization;
using Game.MainMenu;
using Game.Scripts.GameDirector.Playing.OptionsMenus;
using Game.Scripts.GameDirector.Playing.OptionsMenus.Elements;
using Game.Scripts.GameDirector.Playing.OptionsMenus.Helpers;
using Game.Scripts.GameDirector.Playing.OptionsMenus.PropertySavers;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Start.Cyvano;
using static Start.Scenes.Logo;

namespace Start.Scenes
{
    /// <summary>
    /// The main menu: the intro clip ends on "press any button"; the menu then appears (New Game,
    /// Continue when a save exists, Options, Language, Quit), with the new-game confirm, the
    /// language list and the options menu (audio volumes, vsync and full screen). The arrows move,
    /// Return presses, Escape goes back.
    /// </summary>
    public static class MainMenu
    {
        public static void Register()
        {
            EngineLoop.AddScene("MainMenu", () =>
            {
                GameLog.Follow();
                CyvanoDemo.MainCamera();
                // An empty array: this loader is given no files to load.
                new GameObject("LocalizationLoader").AddComponent<LocalizationLoader>().filesToLoad = new string[0];
                var manager = new GameObject("MainMenuManager").AddComponent<MainMenuManager>();
                var events = new GameObject("EventSystem");
                manager.currentEventSystem = events.AddComponent<EventSystem>();
                events.AddComponent<StandaloneInputModule>();
                manager.activePosition = new GameObject("ActivePosition").transform;
                manager.disabledPosition = new GameObject("DisabledPosition").transform;
                // The disabled position sits 2000 units to the left of the origin, while the
                // active position stays at the origin.
                manager.disabledPosition.position = new Vector3(-2000f, 0f, 0f);

                var canvas = new GameObject("Canvas");
                canvas.AddComponent<Canvas>();
                var panel = Child(canvas, "Panel");
                var intro = Child(panel, "RastIntro");
                intro.AddComponent<InitialAnimationListener>().mainMenuManager = manager;
                // Each tuple pairs a time with a method name; here the times equal the clip's own
                // length argument, 2 and 1.
                intro.AddComponent<Animator>().runtimeAnimatorController = Controller(
                    Clip("Intro", 2f, (2f, "OnIntroAnimationFinished")), Clip("MenuAppear", 1f));
                // The press-any-button label starts hidden.
                Label(panel, "PressAnyButton", "main_menu_press_any_button").SetActive(false);
                var appear = Child(panel, "Panel");
                appear.AddComponent<AnimationFinishedListener>().mainMenuManager = manager;
                var appearAnimator = appear.AddComponent<Animator>();
                appearAnimator.runtimeAnimatorController = Controller(Clip("MenuAppear", 1f, (1f, "OnAnimationFinished")));
                // The appear animator starts disabled, so its clip does not play when the scene
                // loads.
                appearAnimator.enabled = false;

                manager.mainMenuGroup = Child(appear, "MainMenuGroup");
                // Only Continue and NewGame pass the manager, so only their labels report
                // OnLabelLocalized; Options, Language and Quit do not.
                manager.loadButton = Button(manager.mainMenuGroup, 0, "Continue", "main_menu_continue", manager.ChangeMenuGroupToLoadGame, manager);
                manager.newGameButton = Button(manager.mainMenuGroup, 1, "NewGame", "main_menu_new_game", manager.StartNewGame, manager);
                manager.optionsButton = Button(manager.mainMenuGroup, 2, "Options", "main_menu_options", manager.OpenOptionsMenu);
                manager.languangeButton = Button(manager.mainMenuGroup, 3, "Language", "main_menu_language", manager.ChangeMenuGroupToLanguageSelection);
                Button(manager.mainMenuGroup, 4, "Quit", "main_menu_quit", manager.ExitGame);

                manager.loadGameGroup = Child(appear, "LoadGameGroup");
                // The load group's single button sits at row 0, so it lands at y 0.
                manager.firstLoad = Button(manager.loadGameGroup, 0, "SavedGame", "main_menu_continue", manager.ChangeMenuGroupToLoadGame);
                manager.loadGameGroup.SetActive(false);

                manager.languageGroup = Child(appear, "LanguageGroup");
                string[] languages = { "ENG", "ES", "FR", "DE", "IT" };
                for (int i = 0; i < languages.Length; i++)
                {
                    // The copy is declared inside the loop body, so each lambda captures its own
                    // language; capturing languages[i] would read the shared i after the loop,
                    // when it equals 5.
                    var language = languages[i];
                    // The language code is both the button's name and its label key.
                    var button = Button(manager.languageGroup, i, language, language, () => manager.SelectLanguage(language));
                    // The ?? keeps the first button made, ENG, as firstLanguage.
                    manager.firstLanguage = manager.firstLanguage ?? button;
                }
                manager.languageGroup.SetActive(false);

                manager.confirmNewGameMenu = Child(appear, "ConfirmNewGameGroup");
                Label(manager.confirmNewGameMenu, "Question", "main_menu_confirm_new_game");
                // The confirm buttons use rows 1 and 2, so No sits at y -120 and Yes at y -240;
                // the Question label gets no row.
                manager.notConfirmNewGameButton = Button(manager.confirmNewGameMenu, 1, "No", "main_menu_no", manager.BackToMainMenu);
                Button(manager.confirmNewGameMenu, 2, "Yes", "main_menu_yes", manager.ProceedWithNewGame);
                manager.confirmNewGameMenu.SetActive(false);

                manager.submitButton = Hint(canvas, "SubmitButton", "main_menu_submit", manager);
                manager.backButton = Hint(canvas, "BackButton", "main_menu_back", manager);
                // The options menu comes last and starts inactive, as OptionsMenu leaves it.
                manager.optionsMenu = OptionsMenu(canvas);
            });
        }

        /// <summary>The options menu: its title, selector, event system, and the sections the navigator pushes.</summary>
        static GameObject OptionsMenu(GameObject canvas)
        {
            var menu = Child(canvas, "OptionsMenu");
            Label(Child(menu, "Title"), "Text", "options_title");
            Child(menu, "Selector").AddComponent<RectTransform>();
            // The options menu has its own EventSystem; it stays inactive with the menu, so it is
            // not active alongside the scene's one at start.
            var events = Child(menu, "EventSystem");
            events.AddComponent<EventSystem>();
            events.AddComponent<StandaloneInputModule>();
            // The root section Options returns is not kept here.
            Options(Child(menu, "Sections"), "Root");
            menu.SetActive(false);
            return menu;
        }

        /// <summary>The options' sections under sections: the root, named rootName (audio, video), then the audio and video sections. The pause menu holds them too.</summary>
        public static GameObject Options(GameObject sections, string rootName)
        {
            var root = Section(sections, rootName, "options_title");
            var audio = Section(sections, "Audio", "options_audio");
            var video = Section(sections, "Video", "options_video");
            // Each navigation row points at the PropertySection of the section it opens.
            Element<NavigationElement>(root, 0, "Audio", "options_audio").destination = audio.GetComponent<PropertySection>();
            Element<NavigationElement>(root, 1, "Video", "options_video").destination = video.GetComponent<PropertySection>();
            Volume(audio, 0, "options_master_volume", GameParameter.AUDIO_MASTER_VOLUME);
            Volume(audio, 1, "options_music_volume", GameParameter.AUDIO_MUSIC_VOLUME);
            Volume(audio, 2, "options_sfx_volume", GameParameter.AUDIO_SFX_VOLUME);
            OnOff(video, 0, "options_vsync", GameParameter.VIDEO_VSYNC_ENABLED);
            OnOff(video, 1, "options_full_screen", GameParameter.VIDEO_FULL_SCREEN);
            return root;
        }

        public static GameObject Section(GameObject sections, string name, string titleKey)
        {
            var section = Child(sections, name);
            section.AddComponent<PropertySection>().sectionNameKey = titleKey;
            // Element finds rows' parent by the name "Elements", so a section must be made here
            // before any element is added to it.
            Child(section, "Elements");
            return section;
        }

        /// <summary>A row of a section: its label, and the element with a control beside it.</summary>
        public static T Element<T>(GameObject section, int row, string name, string labelKey) where T : MenuElement
        {
            // A section not made by Section has no Elements child; Find then returns null and
            // .gameObject throws.
            var line = Child(section.transform.Find("Elements").gameObject, name);
            Place(line, row);
            Label(line, "Label", labelKey);
            var element = Child(line, "Control");
            element.AddComponent<RectTransform>();
            // Only non-property elements, such as NavigationElement, get a Button here;
            // PropertyElement rows get their control from the caller, a Slider in Volume or an
            // OptionSelector in OnOff.
            if (!typeof(PropertyElement).IsAssignableFrom(typeof(T))) Row<Button>(element);
            return element.AddComponent<T>();
        }

        static void Volume(GameObject section, int row, string labelKey, GameParameter parameter)
        {
            var element = Element<PropertyElement>(section, row, parameter.ToString(), labelKey).gameObject;
            // The slider keeps Unity's default minimum of 0, so volumes range from 0 to 100.
            Row<Slider>(element).maxValue = 100f;
            element.AddComponent<AudioPropertySaver>().referencingParameter = parameter;
        }

        static void OnOff(GameObject section, int row, string labelKey, GameParameter parameter)
        {
            var element = Element<PropertyElement>(section, row, parameter.ToString(), labelKey).gameObject;
            element.AddComponent<VideoPropertySaver>().referencingParameter = parameter;
            var arrows = Child(element, "Arrows");
            Child(arrows, "Left").AddComponent<RectTransform>();
            Child(arrows, "Right").AddComponent<RectTransform>();
            Child(element, "Value").AddComponent<TextMeshProUGUI>();
            var selector = Row<OptionSelector>(element);
            // Index 0 is on and 1 is off; both values are localization keys.
            selector.values = new[] { "options_on", "options_off" };
            selector.onSelectedIndexUpdated = new UnityEvent<int>();
            // The localizer is added to the same element and receives each label value the
            // selector reports.
            selector.onUpdatedLabelValue.AddListener(element.AddComponent<OptionSelectorChoiceLocalizer>().OnLabelTextSet);
        }

        /// <summary>A button with a localized label, pressed with Return; the menu's own buttons tell the manager their label.</summary>
        static GameObject Button(GameObject group, int row, string name, string labelKey, UnityAction onClick, MainMenuManager manager = null)
        {
            var button = Child(group, name);
            Place(button, row);
            // Row adds the Button with vertical-only navigation before the click handler is
            // attached.
            Row<Button>(button).onClick.AddListener(onClick);
            var label = Child(button, "Label");
            // Menu buttons use the UI Text component, while Label uses TextMeshProUGUI.
            label.AddComponent<Text>().text = labelKey;
            var localizable = label.AddComponent<LocalizableString>();
            // The parenthesized assignment creates the event and adds the listener in one
            // statement, and only when a manager was passed.
            if (manager != null) (localizable.onLocalizationDone = new UnityEvent<GameObject, string>()).AddListener(manager.OnLabelLocalized);
            return button;
        }

        /// <summary>A hint at the bottom (select, back): an icon whose label the manager fits the hint to.</summary>
        static GameObject Hint(GameObject canvas, string name, string labelKey, MainMenuManager manager)
        {
            var hint = Child(canvas, name);
            hint.AddComponent<RectTransform>();
            var sprite = Child(hint, "Sprite");
            sprite.AddComponent<RectTransform>();
            var label = Label(sprite, "Label", labelKey);
            (label.GetComponent<LocalizableString>().onLocalizationDone = new UnityEvent<GameObject, string>()).AddListener(manager.OnLabelLocalized);
            return hint;
        }

        public static GameObject Label(GameObject parent, string name, string key)
        {
            var label = Child(parent, name);
            label.AddComponent<TextMeshProUGUI>().text = key;
            label.AddComponent<LocalizableString>();
            return label;
        }

        /// <summary>Rows 120 apart, so the automatic navigation goes from each to the next.</summary>
        public static void Place(GameObject row, int index)
        {
            // Row 0 sits at y 0 and row 3 at y -360, measured from the anchor.
            row.AddComponent<RectTransform>().anchoredPosition = new Vector2(0f, -120f * index);
        }

        /// <summary>A row's selectable, which navigates up and down only, as a vertical list does: Left and Right never leave the menu.</summary>
        public static T Row<T>(GameObject row) where T : Selectable
        {
            var selectable = row.AddComponent<T>();
            // Other Navigation fields keep their struct defaults; only the mode is set.
            selectable.navigation = new Navigation { mode = Navigation.Mode.Vertical };
            return selectable;
        }
    }
}
