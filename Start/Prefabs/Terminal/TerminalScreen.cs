/*
 * Builds the computer terminal's screen hierarchy in code around a content index. It creates a
 * standalone orthographic camera, the "Terminal" root with its UI buttons and logo, and a "States"
 * child with every screen state. Build calls Login, Main, Emails and Files, plus HackingGame.Build
 * twice: once as the top-level hacking state and once as a file viewer. Each state machine
 * component (login, email, files and the Terminal itself) is added only after its states exist.
 * The Window, Text and Label helpers give windows and texts a uniform shape of named children.
 */
using Assets.Game.Terminal.States;
using Assets.Game.Terminal.States.Login;
using Game.Scripts.Components;
using Game.Scripts.Components.SpriteAnimations;
using Game.Terminal.Content;
using Game.Terminal.Scripts.News;
using TMPro;
using UnityEngine;
using static Start.Scenes.Logo;
using EmailScreen = Assets.Game.Terminal.States.EmailScreen;
using FilesScreen = Assets.Game.Terminal.States.FilesApp;
using FileType = Game.Terminal.Terminals.FileDescriptor.FileType;
using TerminalMachine = Assets.Game.Terminal.Terminal;

namespace Start.Prefabs.Terminal
{
    /// <summary>
    /// The terminal: the "Terminal" machine with its buttons bar and logo, and under its "States"
    /// the start up, the login screen (credentials, hacking done), the hacking game, the main
    /// screen with its three icons, the email app (list, empty list, detail), the files app (list,
    /// empty list, the image, video, news and program viewers, the hacking game) and the closing.
    /// Each app's "Screen" holds the windows its states find by name.
    /// </summary>
    public static class TerminalScreen
    {
        /// <summary>Slots of the email list and of the files grid.</summary>
        const int EmailSlots = 6, FileSlots = 8;

        public static TerminalMachine Build(TerminalContentIndex index)
        {
            // The camera is a separate root object, not a child of the terminal.
            new GameObject("TerminalScreenCamera").AddComponent<Camera>().orthographic = true;
            var terminal = new GameObject("Terminal");
            var buttons = Child(terminal, "UIButtons");
            Text(Child(buttons, "Continue"), "Label");
            var back = Child(buttons, "Back");
            // Back pairs its Label text with its Sprite renderer in one group; Continue gets only
            // a label.
            var group = back.AddComponent<SpriteWithLabelGroup>();
            group.label = Text(back, "Label");
            group.spriteRenderer = Child(back, "Sprite").AddComponent<SpriteRenderer>();
            Child(terminal, "Logo").AddComponent<SpriteRenderer>();

            var states = Child(terminal, "States");
            Child(states, TerminalMachine.States.StartingUp).AddComponent<StartingUp>();
            Login(states);
            HackingGame.Build(states, TerminalMachine.States.Hacking);
            Main(states);
            Emails(states);
            Files(states);
            Child(states, TerminalMachine.States.Closing).AddComponent<Closing>();

            // Added after all the states exist, then given the content index and a notifications
            // prefab.
            var machine = terminal.AddComponent<TerminalMachine>();
            machine.contentIndex = index;
            machine.NotificationsUIPrefab = Notifications.Build();
            // The notifications prefab is also registered under the "NotificationsUI" resource
            // name.
            EngineLoop.AddResource("NotificationsUI", machine.NotificationsUIPrefab);
            return machine;
        }

        static void Login(GameObject states)
        {
            var login = Child(states, TerminalMachine.States.LoginScreen);
            var content = Child(login, "Content");
            Child(content, "Logo").AddComponent<SpriteRenderer>();
            Text(Child(Child(content, "UserName"), "Field"), "Value");
            Text(Child(Child(content, "Password"), "Field"), "Value");
            var loginStates = Child(login, "States");
            var credentials = Child(loginStates, LoginScreen.States.CredentialsScreen);
            // Both login sub-states name their label AccessGrantedLabel. The credentials screen
            // shows the terminal_access_denied key and the hacking-succeeded state shows
            // terminal_access_granted.
            Label(credentials, "AccessGrantedLabel", "terminal_access_denied");
            credentials.AddComponent<CredentialsScreen>();
            var done = Child(loginStates, LoginScreen.States.HackingSucceed);
            Label(done, "AccessGrantedLabel", "terminal_access_granted");
            done.AddComponent<HackingDone>();
            // Added after its CredentialsScreen and HackingSucceed sub-states exist.
            Gameplay.Nested<LoginScreen>(login);
        }

        static void Main(GameObject states)
        {
            var main = Child(states, TerminalMachine.States.MainScreen);
            var icons = new GameObject[3];
            // The icon order (Emails, Files, Exit) is the index order that MainScreen.Icons
            // receives.
            string[] names = { "Emails", "Files", "Exit" };
            for (int i = 0; i < icons.Length; i++)
            {
                icons[i] = Child(main, names[i]);
                icons[i].AddComponent<SpriteRenderer>();
                Text(icons[i], "Text");
            }
            main.AddComponent<MainScreen>().Icons = icons;
        }

        static void Emails(GameObject states)
        {
            var app = Child(states, TerminalMachine.States.EmailApp);
            var screen = Child(app, "Screen");
            var list = Window(screen, "EmailList");
            var content = Child(list, "Content");
            var options = Child(content, "Options");
            // Row i sits at y = -i, so the six rows span 0 down to -5.
            for (int i = 0; i < EmailSlots; i++) Text(Child(options, "Email" + i), "Text").transform.localPosition = new Vector3(0, -i);
            Child(content, "Focus").AddComponent<SpriteRenderer>();
            Label(Window(screen, "EmptyList"), "Label", "terminal_no_emails");
            var detail = Window(screen, "EmailDetail");
            var detailContent = Child(detail, "Content");
            Text(detailContent, "Subject");
            Text(Child(detailContent, "From"), "Value");
            Text(Child(detailContent, "To"), "Value");
            Text(detailContent, "Text");
            var appStates = Child(app, "States");
            Child(appStates, EmailApp.States.List).AddComponent<EmailScreen.List>();
            Child(appStates, EmailApp.States.EmptyList).AddComponent<EmailScreen.EmptyList>();
            Child(appStates, EmailApp.States.Detail).AddComponent<EmailScreen.Detail>();
            Gameplay.Nested<EmailApp>(app);
        }

        static void Files(GameObject states)
        {
            var app = Child(states, TerminalMachine.States.FilesApp);
            var screen = Child(app, "Screen");
            var content = Child(Window(screen, "FileList"), "Content");
            var options = Child(content, "Options");
            for (int i = 0; i < FileSlots; i++)
            {
                var slot = Child(options, "File" + i);
                // Integer division picks the row. For example, slot 5 gives x = 1 * 2 = 2 and y =
                // -(1) * 2 = -2, while slot 7 lands at (6, -2).
                slot.transform.localPosition = new Vector3(i % 4 * 2, -(i / 4) * 2);
                Child(slot, "Icon").AddComponent<SpriteRenderer>();
                Text(slot, "Name");
            }
            Child(content, "Focus").AddComponent<SpriteRenderer>();
            // Created only as a named, empty container.
            Child(content, "Masks");
            Label(Window(screen, "EmptyFileList"), "Label", "terminal_no_files");

            var appStates = Child(app, "States");
            var list = Child(appStates, "List").AddComponent<FilesScreen.List>();
            // Each file type's default icon is loaded from Terminal/Icons/<type>; Resources.Load
            // yields null when no sprite is there.
            list.imageTypeDefaultIcon = Icon("image");
            list.videoTypeDefaultIcon = Icon("video");
            list.executableTypeDefaultIcon = Icon("executable");
            list.hackingTypeDefaultIcon = Icon("hacking");
            list.newsTypeDefaultIcon = Icon("news");
            Child(appStates, "EmptyFileList").AddComponent<FilesScreen.EmptyList>();
            Viewer(appStates, "ViewingImage", FileType.Image);
            Viewer(appStates, "ViewingVideo", FileType.Video);
            // Viewer skips ViewingFile for executables, so this state gets ViewingExecutable
            // instead.
            var executable = Viewer(appStates, "ViewingExecutable", FileType.Executable);
            executable.AddComponent<FilesScreen.ViewingExecutable>().defaultExecutableSprite = Icon("executable");
            // The path resolves because Viewer named the window after FileType.Executable:
            // Viewer/Executable/Content.
            var labels = Child(executable.transform.Find("Viewer/Executable/Content").gameObject, "Labels");
            foreach (var label in new[] { "LoadingLabel", "DependenciesLabel", "ExecutingLabel", "FinalLabel" }) Text(labels, label);
            // The hacking viewer comes from HackingGame.Build rather than Viewer.
            HackingGame.Build(appStates, "ViewingHackingGame");
            var news = Viewer(appStates, "ViewingNews", FileType.News);
            // Viewer/News exists because Viewer named the window after FileType.News; the news
            // text also gets Subtitles.
            Text(news.transform.Find("Viewer/News").gameObject, "NewsText").gameObject.AddComponent<Subtitles>();
            Gameplay.Nested<FilesScreen.FilesApp>(app);
        }

        /// <summary>A file viewer state: its "Viewer/&lt;type&gt;" window with the titled bar and the content that shows the media.</summary>
        static GameObject Viewer(GameObject states, string name, FileType type)
        {
            var state = Child(states, name);
            // The window takes the enum member's name, for example "Image" or "Video", which
            // callers then find by path.
            var window = Window(Child(state, "Viewer"), type.ToString());
            var content = Child(window, "Content");
            content.AddComponent<SpriteRenderer>();
            content.AddComponent<SpriteAnimator>();
            // Finds the frame that Window created and puts the title text on a Bar under it.
            Text(Child(window.transform.Find("Window").gameObject, "Bar"), "Title");
            if (type != FileType.Executable) state.AddComponent<FilesScreen.ViewingFile>().fileType = type;
            return state;
        }

        /// <summary>A window: the container with its "Window" frame.</summary>
        static GameObject Window(GameObject parent, string name)
        {
            var container = Child(parent, name);
            // Every window gets a "Window" child with a SpriteRenderer as its frame; the container
            // itself is returned.
            Child(container, "Window").AddComponent<SpriteRenderer>();
            return container;
        }

        static Sprite Icon(string type)
        {
            return Resources.Load<Sprite>("Terminal/Icons/" + type);
        }

        /// <summary>A text of the terminal's screen.</summary>
        public static TextMeshPro Text(GameObject parent, string name)
        {
            return Child(parent, name).AddComponent<TextMeshPro>();
        }

        /// <summary>A text that shows a localized key once the terminal has loaded its strings.</summary>
        public static GameObject Label(GameObject parent, string name, string key)
        {
            var text = Text(parent, name);
            // The localized key goes on the same object as the TextMeshPro, and that object is
            // returned.
            text.gameObject.AddComponent<Game.Terminal.LocalizedLabel>().key = key;
            return text.gameObject;
        }
    }
}
