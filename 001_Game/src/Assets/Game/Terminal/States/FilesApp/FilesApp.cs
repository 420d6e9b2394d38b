/*
 * Sub state machine for the terminal's files app: it picks the starting screen, sends file
 * selections to the matching viewer state and leads back to the main screen. On entry it shows the
 * file list with its appear animation, or the empty-list screen when the terminal content has no
 * files. Dependencies handed to it are passed down its hierarchy with ComponentInjector. Each
 * child state added receives this machine as its FilesApp and as its hacking-game callback
 * receiver. Viewers come back through CloseViewer, which reopens the list without animation and
 * keeps the previous selection.
 */
using Game.Combat.Common;
using Game.Combat.Common.Extensions;
using Game.Terminal.Hacking;
using Game.Terminal.Terminals;
using static Assets.Game.Terminal.Terminal;
using ElreZo.StateMachine;
using UnityEngine;
using ComponentInjector = Game.Combat.Common.Extensions.StateMachineMB.ComponentInjector;

namespace Assets.Game.Terminal.States.FilesApp
{
    public class FilesApp : StateMachineMB, IConfigurable<Config>, IConfigurable<TerminalContent>, IHackingGameCallbackReceiver,IConfigurable<Camera>, IConfigurable<ButtonsHandler>
    {
        /// <summary>
        /// Set in Configure(TerminalContent). HasFiles reads its file array, so it must be
        /// configured before the app is entered.
        /// </summary>
        private TerminalContent _content;

        /// <summary>
        /// Names used to switch between child states.
        /// </summary>
        private static class States
        {
            public const string List = "List";
            public const string EmptyList = "EmptyFileList";
            public const string ViewingImage = "ViewingImage";
            public const string ViewingVideo = "ViewingVideo";
            public const string ViewingExecutable = "ViewingExecutable";
            public const string ViewingHackingGame = "ViewingHackingGame";
            public const string ViewingNewsGame = "ViewingNews";
        }

        public override void Initialize(IState parent, Transform objectTr)
        {
            base.Initialize(parent, objectTr);
            
            var container = transform.Find("Screen");
            var states = transform.Find("States");
            
            // Child states sit under the States object and their UI sits under Screen. The list
            // and empty screens get their UI container here rather than through the injector.
            var list = states.Find("List").GetComponent<List>();
            list.Configure(container.Find("FileList"));
            
            var noFilesList = states.Find("EmptyFileList").GetComponent<EmptyList>();
            noFilesList.Configure(container.Find("EmptyFileList"));
        }

        public void Configure(ButtonsHandler dependency)
        {
            ComponentInjector.ConfigureHierarchy(this, dependency);
        }
        public void Configure(Config dependency)
        {
            ComponentInjector.ConfigureHierarchy(this, dependency);
        }

        protected override void OnStateAdded(IState state)
        {
            base.OnStateAdded(state);
            
            // Gives child states such as List and EmptyList a way to call back into this machine,
            // for example to open viewers or leave the app.
            if(state is IConfigurable<FilesApp> list)
                list.Configure(this);
            
            if(state is IConfigurable<IHackingGameCallbackReceiver> viewingState)
                viewingState.Configure(this);
        }

        public void ExitFilesApp()
        {
            // Casts the parent to StateMachineMB and switches it to its MainScreen state.
            var parentFSM = (_parent as StateMachineMB);
            parentFSM.SetCurrentState("MainScreen");
        }

        public override void PerformEnter(DataBundle bundle)
        {
            base.PerformEnter(bundle);
            ShowListWithAnimation();
        }

        public void ShowImageViewer(FileDescriptor file)
        {
            OpenFile(file, States.ViewingImage);
        }

        public void ShowVideoViewer(FileDescriptor file)
        {
            OpenFile(file, States.ViewingVideo);
        }

        public void ShowExecutableViewer(FileDescriptor file)
        {
            OpenFile(file, States.ViewingExecutable);
        }

        public void ShowHackingGame(FileDescriptor file)
        {
            OpenFile(file, States.ViewingHackingGame);
        }

        public void ShowNewsFile(FileDescriptor file)
        {
            OpenFile(file, States.ViewingNewsGame);
        }

        public void OnGameSucceed()
        {
            SetCurrentState(States.ViewingHackingGame, DataBundle.Create(), true);
        }

        public void OnCancelGameRequest()
        {
            CloseViewer();
        }

        public void CloseViewer()
        {
            // Boolean false skips the list's appear animation, and NOT_UNFOCUS_LAST_SELECTED keeps
            // the focused file, so the player lands back on the file they opened.
            SetCurrentState(States.List, DataBundle.Create().PutBoolean(false).PutInt(List.NOT_UNFOCUS_LAST_SELECTED));
        }

        public override void PerformExit()
        {
            base.PerformExit();
            // Leaves no child state current, so the next entry picks its screen again through
            // ShowListWithAnimation.
            UnsetCurrentState();
        }

        private void ShowListWithAnimation()
        {
            // Example: with 0 files the empty-list screen opens, and with 3 files the list opens,
            // both with the appear animation.
            SetCurrentState(HasFiles ? States.List : States.EmptyList, DataBundle.Create().PutBoolean(true));
        }

        private void OpenFile(FileDescriptor file, string stateToGo)
        {
            // The opened-before flag is read before switching state, and the file's events run
            // after the viewer has been entered. Files opened before fire their already-opened
            // events, and new files fire their open events.
            var opened = Save.IsFileOpenedBefore(file.fileName);
            SetCurrentState(stateToGo, DataBundle.Create().PutString(file.fileName));
            
            if (opened)
            {
                file.TriggerAlreadyOpenedFileEvents();
                return;
            }
         
            file.TriggerOpenEvents();
            
        }

        public void Configure(TerminalContent dependency)
        {
            _content = dependency;
            ComponentInjector.ConfigureHierarchy(this, dependency);
        }

        public void Configure(Camera dependency)
        {
            ComponentInjector.ConfigureHierarchy(this, dependency);
        }

        private bool HasFiles => _content.files.Length != 0;
    }
}
