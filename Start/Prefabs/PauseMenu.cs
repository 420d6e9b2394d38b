/*
 * Builds the pause menu as a disabled PausedState. Menu makes the canvas, title, selector, event
 * system and the actions component, then the objectives, options and confirm sections, and only
 * then the root entries that point to them. It switches the menu and the state off at the end.
 * Build gets the director's GameDirectorMachine, installs the menu as its pausedState, and links
 * the actions back to that machine. Objectives lays out the quest list and the quest detail rows
 * and hands both to one ObjectivesSection with the quest index.
 */
using Game.GUIComponents.Confirm;
using Game.Menus.OptionsMenu.Scripts;
using Game.Quests;
using Game.Scripts;
using Game.Scripts.GameDirector.Playing;
using Game.Scripts.GameDirector.Playing.OptionsMenus;
using Game.Scripts.GameDirector.Playing.OptionsMenus.CustomActions;
using Game.Scripts.GameDirector.Playing.OptionsMenus.CustomSections;
using Game.Scripts.GameDirector.Playing.OptionsMenus.CustomSections.Objectives;
using Game.Scripts.GameDirector.Playing.OptionsMenus.Helpers;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using static Start.Scenes.Logo;
using static Start.Scenes.MainMenu;

namespace Start.Prefabs
{
    /// <summary>
    /// The director's pausedState (and the terminal's): a disabled PausedState whose "PauseMenu"
    /// holds the title, the selector, its event system and the sections: the root (resume,
    /// objectives, options, main menu, quit), the objectives (the quest list and the focused quest's
    /// objectives), the options as the main menu builds them, and the confirm that the main menu
    /// and quit entries ask through. The menu's actions (GameDirectionOptionsMenuActions, the
    /// terminal's TerminalOptionsMenuActions) sit beside it.
    /// </summary>
    public static class PauseMenu
    {
        public static void Build(GameObject director, QuestsContentIndex quests)
        {
            // The director must carry a GameDirectorMachine, otherwise machine is null and the
            // next line throws.
            var machine = director.GetComponent<GameDirectorMachine>();
            machine.pausedState = Menu<GameDirectionOptionsMenuActions>(quests, out var actions);
            // The back link is set after Menu returns, since the actions object only exists once
            // Menu has run.
            actions.gameDirectorFsm = machine;
        }

        /// <summary>The disabled PausedState with its menu, and the menu's actions of the given type beside it.</summary>
        public static PausedState Menu<TActions>(QuestsContentIndex quests, out TActions actions) where TActions : OptionsMenuActions
        {
            var paused = new GameObject("PausedState");
            var menu = Child(paused, "PauseMenu");
            menu.AddComponent<Canvas>();
            Label(Child(menu, "Title"), "Text", "pause_title");
            Child(menu, "Selector").AddComponent<RectTransform>();
            var events = Child(menu, "EventSystem");
            events.AddComponent<EventSystem>();
            events.AddComponent<StandaloneInputModule>();
            var sections = Child(menu, "Sections");
            // The actions are added before any entry, because Resume, MainMenu and Quit are given
            // them below.
            actions = paused.AddComponent<TActions>();

            // The sections are made before the root's entries, so the navigation entries and the
            // confirm users have their targets ready.
            var root = Section(sections, "Root", "pause_title");
            var objectives = Objectives(sections, quests);
            var options = Options(sections, "Options");
            var confirm = Confirm(sections);
            // The second argument is each entry's place in the root, from 0 (Resume) to 4 (Quit).
            Element<ResumeGame>(root, 0, "Resume", "pause_resume").optionsMenuActions = actions;
            Element<NavigationElement>(root, 1, "Objectives", "pause_objectives").destination = objectives;
            // Options returns the section's object, and the entry points to the PropertySection on
            // it.
            Element<NavigationElement>(root, 2, "Options", "options_title").destination = options.GetComponent<PropertySection>();
            var mainMenu = Element<GoToMainMenu>(root, 3, "MainMenu", "pause_main_menu");
            mainMenu.confirmSection = confirm;
            mainMenu.optionsMenuActions = actions;
            var quit = Element<QuitGame>(root, 4, "Quit", "pause_quit");
            quit.confirmSection = confirm;
            quit.optionsMenuActions = actions;
            // Added on the object that holds the quit entry, not on the entry itself.
            quit.transform.parent.gameObject.AddComponent<DisableQuitGameIfPlatformDoesNotNeedIt>();

            // The menu starts hidden and the state disabled. The pause and resume events are
            // created here so they are not null.
            menu.SetActive(false);
            var state = paused.AddComponent<PausedState>();
            state.onPause = new UnityEvent();
            state.onResume = new UnityEvent();
            state.enabled = false;
            return state;
        }

        /// <summary>The confirm: its question and the yes/no Confirm, which the section focuses as its one element.</summary>
        static ConfirmSection Confirm(GameObject sections)
        {
            var section = Child(sections, "Confirm");
            var elements = Child(section, "Elements");
            var confirm = Child(elements, "Confirm");
            confirm.AddComponent<RectTransform>();
            Child(confirm, "Label").AddComponent<TextMeshProUGUI>();
            var options = Child(confirm, "Options");
            Label(options, "Yes", "options_yes");
            Label(options, "No", "options_no");
            Child(confirm, "Selector").AddComponent<RectTransform>();
            // PropertyElement is added before Confirm on the same object. The section uses the
            // pause title as its name key.
            confirm.AddComponent<PropertyElement>();
            confirm.AddComponent<Confirm>();
            var confirmSection = section.AddComponent<ConfirmSection>();
            confirmSection.sectionNameKey = "pause_title";
            return confirmSection;
        }

        /// <summary>
        /// The objectives: the quest list (five rows) and, beside it, the focused quest's name,
        /// description and objectives (four rows, each with its badge), the label shown when no
        /// quest is active, and the submit hint.
        /// </summary>
        static ObjectivesSection Objectives(GameObject sections, QuestsContentIndex quests)
        {
            var section = Child(sections, "Objectives");
            var elements = Child(section, "Elements");
            var list = Child(elements, "QuestList");
            var listElements = Child(list, "Elements");
            // Five rows of 48 units fill the 240-unit list exactly (5 × 48 = 240).
            listElements.AddComponent<RectTransform>().sizeDelta = new Vector2(400f, 240f);
            var rows = Child(listElements, "Quests");
            rows.AddComponent<RectTransform>();
            for (int i = 0; i < 5; i++)
            {
                var row = Child(rows, "Quest");
                // Each row gets its index, 0 to 4, for placement.
                Place(row, i);
                row.GetComponent<RectTransform>().sizeDelta = new Vector2(400f, 48f);
                Row<Button>(row);
                Child(row, "Text").AddComponent<TextMeshProUGUI>();
                row.AddComponent<QuestElement>();
            }
            Child(list, "SelectedBorder").AddComponent<Image>();
            Arrows(list);

            var detail = Child(elements, "QuestDetail");
            var info = Child(Child(detail, "Elements"), "QuestInfo");
            Child(Child(info, "Title"), "Text").AddComponent<TextMeshProUGUI>();
            Child(Child(info, "Description"), "Text").AddComponent<TextMeshProUGUI>();
            // Finds the Elements made just above, so QuestInfo and Objectives share one parent.
            var objectives = Child(detail.transform.Find("Elements").gameObject, "Objectives");
            var objectiveList = Child(objectives, "ObjectiveList");
            var objectiveRows = Child(Child(objectiveList, "Mask"), "Elements");
            objectiveRows.AddComponent<RectTransform>();
            // Four 40-unit rows with 10 units of spacing take 4 × 40 + 3 × 10 = 190 units.
            objectiveRows.AddComponent<VerticalLayoutGroup>().spacing = 10f;
            for (int i = 0; i < 4; i++)
            {
                var row = Child(objectiveRows, "Objective");
                Place(row, i);
                var box = Child(row, "Box");
                box.AddComponent<RectTransform>().sizeDelta = new Vector2(400f, 40f);
                Row<Button>(box);
                Child(box, "Text").AddComponent<TextMeshProUGUI>();
                box.AddComponent<ObjectiveElement>();
                Child(row, "Badge").AddComponent<Image>();
            }
            Child(objectiveList, "SelectedObjectiveBorder").AddComponent<RectTransform>();
            Arrows(objectiveList);
            Child(Child(objectives, "ObjectiveInformation"), "Description").AddComponent<TextMeshProUGUI>();

            // The section, the list and the detail all use pause_objectives as their name key.
            var objectivesSection = section.AddComponent<ObjectivesSection>();
            objectivesSection.sectionNameKey = "pause_objectives";
            objectivesSection.questList = list.AddComponent<QuestList>();
            objectivesSection.questList.sectionNameKey = "pause_objectives";
            objectivesSection.questDetail = detail.AddComponent<QuestDetail>();
            objectivesSection.questDetail.sectionNameKey = "pause_objectives";
            // Label returns the label shown when no quest is active. The submit hint is a text
            // under UIButtons/Submit.
            objectivesSection.noQuestActiveLabel = Label(section, "NoQuests", "objectives_no_quest");
            objectivesSection.uiButtons = Child(section, "UIButtons");
            objectivesSection.submitLabel = Child(Child(objectivesSection.uiButtons, "Submit"), "Label").AddComponent<TextMeshProUGUI>();
            // The section reads quests from the index passed into Menu.
            objectivesSection.questsList = quests;
            return objectivesSection;
        }

        /// <summary>
        /// Gives a list its Up and Down arrow objects under Arrows. It is used by both the quest
        /// list and the objective list.
        /// </summary>
        static void Arrows(GameObject list)
        {
            var arrows = Child(list, "Arrows");
            Child(arrows, "Up");
            Child(arrows, "Down");
        }
    }
}
