/*
 * Grid of file icons for the files app. It fills a fixed set of option slots from the terminal
 * content, moves a highlight over them with the arrow keys, and on submit asks FilesApp to open
 * the matching viewer. FilesApp configures it with its UI container, colours, files, button
 * handler and itself. Configure(Transform) must come before Configure(Config), which colours the
 * focus marker that the first call finds. _index is both the selected file and the child index of
 * its slot, because slot i shows file i. Cancel plays the window backward and then leaves the app
 * through FilesApp.
 */
using System.Collections.Generic;
using Game.Combat.Common;
using Game.Terminal;
using Game.Terminal.Terminals;
using Services.Audio;
using Services.Input;
using Services.Input.Handlers;
using static Assets.Game.Terminal.Terminal;
using TMPro;
using ElreZo.StateMachine;
using UnityEngine;
using UnityEngine.UI;
using Math = System.Math;

namespace Assets.Game.Terminal.States.FilesApp
{
    public class List : State, IConfigurable<Transform>, IConfigurable<FilesApp>, IConfigurable<Config>, IConfigurable<TerminalContent>, IConfigurable<ButtonsHandler>
    {
        /// <summary>
        /// Int value FilesApp puts in the bundle when returning from a viewer. PerformEnter then
        /// keeps _index instead of resetting it.
        /// </summary>
        public const int NOT_UNFOCUS_LAST_SELECTED = 1;

        private WindowAppearAnimation _appearAnimation;
        private WindowAppearAnimation _disappearAnimation;
        
        private Transform _container;
        private Transform _content;
        private Transform _options;
        private Transform _focus;
        private SpriteRenderer _window;
        
        private FilesApp _parentFSM;
        private Config _config;
        private TerminalContent _filesContent;
        private IUIHandler _input;
        private ButtonsHandler _buttonsHandler;

        /// <summary>
        /// Default icon for each file type, filled from the inspector sprites in Initialize.
        /// </summary>
        private Dictionary<FileDescriptor.FileType, Sprite> _fileIcons;
        
        /// <summary>
        /// Slots per grid row, used for up and down moves and for row numbers.
        /// </summary>
        private const int FILES_PER_ROW = 4;
        
        /// <summary>
        /// Selected slot, which the focus methods keep between 0 and MaxFilesInFolder - 1.
        /// </summary>
        private int _index;
        
        public Sprite imageTypeDefaultIcon;
        public Sprite videoTypeDefaultIcon;
        public Sprite executableTypeDefaultIcon;
        public Sprite hackingTypeDefaultIcon;
        public Sprite newsTypeDefaultIcon;
        /// <summary>
        /// Vertical offset of the focus marker below the focused option.
        /// </summary>
        private const float _focusSelectionGap = -1;
        
        
        /// <summary>
        /// Number of usable slots: the smaller of the slot count and the file count. Example: 12
        /// slots and 7 files give 7, so CurrentRow for _index 5 is 1 and TotalRowNumber is
        /// ceil(7/4) = 2.
        /// </summary>
        private int MaxFilesInFolder => Math.Min(_options.childCount, _filesContent.files.Length);
        private int TotalRowNumber => Mathf.CeilToInt((float) MaxFilesInFolder / FILES_PER_ROW);
        private int CurrentRow => Mathf.FloorToInt((float) _index / FILES_PER_ROW);

        public override void Initialize(IState parent, Transform objectTr)
        {
            base.Initialize(parent, objectTr);
            _input = InputService.HandlerForTerminal;
            
            _fileIcons = new Dictionary<FileDescriptor.FileType, Sprite>
            {
                {FileDescriptor.FileType.Image, imageTypeDefaultIcon},
                {FileDescriptor.FileType.Video, videoTypeDefaultIcon},
                {FileDescriptor.FileType.Executable, executableTypeDefaultIcon},
                {FileDescriptor.FileType.HackingGame, hackingTypeDefaultIcon},
                {FileDescriptor.FileType.News, newsTypeDefaultIcon}
            };
        }

        public void Configure(Transform container)
        {
            _container = container;
            
            // Children are found by name. Content must hold Options, Focus and Masks, which later
            // methods use.
            _content = _container.Find("Content");
            _options = _content.Find("Options");
            _focus = _content.Find("Focus");
            
            _window = _container.Find("Window").GetComponent<SpriteRenderer>();
            
            // The appear animation refocuses the current option when it finishes; the disappear
            // animation plays backward and then leaves the app.
            _appearAnimation = new WindowAppearAnimation(_window, _content, OnCompleteAppear);
            _disappearAnimation = new WindowAppearAnimation(_window, _content, OnCompleteDisappear, false, WindowAppearAnimation.PlayMode.BACKWARD);
            _container.gameObject.SetActive(false);
        }

        public void Configure(ButtonsHandler dependency)
        {
            _buttonsHandler = dependency;
        }
        public void Configure(Config dependency)
        {
            _config = dependency;
            // Relies on _focus, so Configure(Transform) has to run first.
            _focus.GetComponent<SpriteRenderer>().color = _config.focusColor;
        }

        public void Configure(TerminalContent dependency)
        {
            _filesContent = dependency;
        }

        public void Configure(FilesApp dependency)
        {
            _parentFSM = dependency;
        }
            
        public override void PerformEnter(DataBundle bundle)
        {
            base.PerformEnter(bundle);
            
            // Slot texts and icons are refreshed on every entry, including returns from a viewer.
            LoadFiles();

            // Unless FilesApp asks to keep the selection, focus goes back to the first file and
            // the open sound plays. Otherwise the earlier index stays and no sound plays.
            if (!bundle.GetInt().Equals(NOT_UNFOCUS_LAST_SELECTED))
            {
                _index = 0;
                PlayOpenProgramSound();
                FocusCurrentOption();               
            }

            // Masks are shown only while this state is active and are hidden again in PerformExit.
            SetMaskActiveStates(true);
            _container.gameObject.SetActive(true);
            if (bundle.GetBoolean())
            {
                _appearAnimation.Do();
            }

            _buttonsHandler.EnableBothButtons("terminal_open_file","terminal_close");
        }

        public override void PerformUpdate()
        {
            base.PerformUpdate();
            // Input is ignored while the window animates. After that only one input is handled per
            // frame, checked in the order right, left, up, down, cancel, submit.
            if (_appearAnimation.animating || _disappearAnimation.animating)
            {
                return;
            }
            
            if (_input.rightIsPressedDown)
            {
                FocusNextOption();
                return;
            }

            if (_input.leftIsPressedDown)
            {
                FocusPreviousOption();
                return;
            }

            if (_input.upIsPressedDown)
            {
                FocusAboveRow();
                return;
            }
            
            if (_input.downIsPressedDown)
            {
                FocusBelowRow();
                return;
            }
            
            if (_input.cancelIsPressedDown)
            {
                PlayCloseProgramSound();
                _disappearAnimation.Do();
                return;
            }

            if (!_input.submitIsPressedDown)
            {
                return;
            }
        
            
            // _index is also the position in the file array, because slot i shows file i.
            var file = _filesContent.files[_index];
            OpenFile(file);
        }
        
        
        public override void PerformExit()
        {
            base.PerformExit();
            SetMaskActiveStates(false);
            _buttonsHandler.DisableBothButtons();
        }

        private void LoadFiles()
        {
            var maxFilesInFolder = MaxFilesInFolder;

            for (int i = 0, totalCount = _options.childCount; i < totalCount; i++)
            {
                var element = _options.GetChild(i);

                // Slots beyond the file count are hidden, and the rest get the localized file name
                // and an icon.
                if (i >= maxFilesInFolder)
                {
                    element.gameObject.SetActive(false);
                    continue;
                }
               
                var file = _filesContent.files[i];
                var hasIcon = _fileIcons.TryGetValue(file.fileType, out var iconType);

                // The icon is the file's own sprite if it has one, else the default for its type,
                // else the executable default.
                var icon = file.iconSprite
                    ? file.iconSprite
                    : hasIcon
                        ? iconType
                        : _fileIcons[FileDescriptor.FileType.Executable];
                element.GetComponentInChildren<TextMeshPro>().text = LocalizationManager.GetLocalizedValue(file.fileName);
                element.GetComponentInChildren<SpriteRenderer>().sprite = icon;
            }
        }

        private void OpenFile(FileDescriptor file)
        {
            switch (file.fileType)
            {
                case FileDescriptor.FileType.Video :
                    _parentFSM.ShowVideoViewer(file);
                    break;
                case FileDescriptor.FileType.Executable:
                    _parentFSM.ShowExecutableViewer(file);
                    break;
                case FileDescriptor.FileType.Image:
                    _parentFSM.ShowImageViewer(file);
                    break;
                case FileDescriptor.FileType.HackingGame:
                    _parentFSM.ShowHackingGame(file);
                    break;
                case FileDescriptor.FileType.News:
                    _parentFSM.ShowNewsFile(file);
                    break;
                default: return;
            }
        }

        private void OnCompleteAppear()
        {
            ResetTextColors();
            FocusCurrentOption();
        }

        private void OnCompleteDisappear()
        {
            _parentFSM.ExitFilesApp();
        }
        
        /// <summary>
        /// Moves right and wraps from the last file to the first. Example: with 7 files, _index 6
        /// becomes 0.
        /// </summary>
        private void FocusNextOption()
        {
            UnfocusCurrentOption();
            _index++;
            
            if (_index > MaxFilesInFolder -1)
            {
                 _index = 0;
            }
            
            PlayChangeFocus();

            FocusCurrentOption();
        }

        private void FocusAboveRow()
        {
            // On the first row, up does nothing instead of wrapping.
            if (CurrentRow == 0)
            {
                return;
            }
            
            UnfocusCurrentOption();
            _index -= FILES_PER_ROW;
            
            PlayChangeFocus();

            FocusCurrentOption();
        }
        
        private void FocusBelowRow()
        {
            // Moves down only when a file exists exactly one row below. Example: with 10 files,
            // _index 5 moves to 9, but _index 6 stays because 10 is past the last file.
            if (_index + FILES_PER_ROW >= MaxFilesInFolder)
            {
                return;
            }

            UnfocusCurrentOption();
            _index += FILES_PER_ROW;
            
            PlayChangeFocus();

            FocusCurrentOption();
        }
        
        /// <summary>
        /// Moves left and wraps from the first file to the last. With 7 files, 0 becomes 6.
        /// </summary>
        private void FocusPreviousOption()
        {
            UnfocusCurrentOption();
            _index--;

            if (_index < 0)
            {
                _index = MaxFilesInFolder - 1;
            }
            
            PlayChangeFocus();

            FocusCurrentOption();
        }

        private void UnfocusCurrentOption()
        {
            // The old option gets the normal text colour back before _index changes, so only one
            // option looks focused.
            _options.GetChild(_index).GetComponentInChildren<TextMeshPro>().color = _config.normalColor;
        }

        /// <summary>
        /// Sets the text of every used slot to black, stopping at the first unused slot. It runs
        /// after the appear animation, just before the current option is focused again.
        /// </summary>
        private void ResetTextColors()
        {
            for (int i = 0, totalCount = _options.childCount; i < totalCount; i++)
            {
                var maxFilesInFolder = MaxFilesInFolder;
                var element = _options.GetChild(i);
                if (i >= maxFilesInFolder)
                {
                    break;
                }
               
                element.GetComponentInChildren<TextMeshPro>().color = Color.black;
            }
        }

        private void FocusCurrentOption()
        {
            var option = _options.GetChild(_index);

            var optionText = option.GetComponentInChildren<TextMeshPro>();
            optionText.color = _config.focusTextColor;
            
            // Moves the single shared focus marker to the chosen option, _focusSelectionGap units
            // below it.
            _focus.position = option.position + new Vector3(0, _focusSelectionGap);
        }
        
        private void SetMaskActiveStates(bool status)
        {
            _content.Find("Masks").gameObject.SetActive(status);
        }

        private static void PlayOpenProgramSound()
        {
            AudioService.PlaySound("UIT_OpenProgram");
        }
        private static void PlayCloseProgramSound()
        {
            AudioService.PlaySound("UIT_CloseProgram");
        }
        private static void PlayChangeFocus()
        {
            AudioService.PlaySound("UIT_Type");
        }
    }
}
