/*
 * Shows a video, image or news file from the files app as a state; the serialized fileType picks
 * both the Viewer child used as the window and, in PerformEnter, which setup runs. The bundle's
 * string names the file, which is looked up in the configured file list, and the open is recorded
 * in the save. Video and news set up the sprite animator on the content, and news also subscribes
 * to animator triggers to drive subtitles; DisposeNews undoes that on enter and on cancel. Audio
 * starts once the window has appeared, and cancel stops it and closes the window, whose completion
 * calls CloseViewer.
 */
using Game.Combat.Common;
using Game.Scripts.Components.SpriteAnimations;
using Game.Terminal;
using static Assets.Game.Terminal.Terminal;
using Game.Terminal.Scripts.News;
using Game.Terminal.Terminals;
using Services.Audio;
using Services.Input;
using Services.Input.Handlers;
using TMPro;
using ElreZo.StateMachine;
using UnityEngine;

namespace Assets.Game.Terminal.States.FilesApp
{
    public class ViewingFile : State,
        IConfigurable<FilesApp>,
        IConfigurable<TerminalContent>,
        IConfigurable<Terminal.Config>,
        IConfigurable<ButtonsHandler>
    {
        /// <summary>
        /// Set per state instance; a child named Viewer/&lt;fileType&gt; must exist, since
        /// Initialize finds the container by that name.
        /// </summary>
        public FileDescriptor.FileType fileType;

        private WindowAppearAnimation _appearAnimation;
        private WindowAppearAnimation _disappearAnimation;
        private Transform _container;
        private Transform _content;
        private SpriteRenderer _window;
        private FilesApp _parentFSM;
        private Terminal.Config _config;
        private FilesApp _app;
        private TerminalContent _filesContent;
        private IUIHandler _input;
        private string _currentFileOpenedName;
        private ButtonsHandler _buttonsHandler;

        public override void Initialize(IState parent, Transform objectTr)
        {
            base.Initialize(parent, objectTr);
            // The enum's name forms the path; for example, Video gives "Viewer/Video".
            _container = transform.Find($"Viewer/{fileType}");
            _content = _container.Find("Content");
            _window = _container.Find("Window").GetComponent<SpriteRenderer>();
            _input = InputService.HandlerForTerminal;
            _appearAnimation = new WindowAppearAnimation(_window, _content, OnCompleteAppear, false, WindowAppearAnimation.PlayMode.FORWARD, 10f);
            _disappearAnimation = new WindowAppearAnimation(_window, _content, OnCompleteDisappear, false, WindowAppearAnimation.PlayMode.BACKWARD, 10f);
            _container.gameObject.SetActive(false);
        }

        public void Configure(FilesApp dependency)
        {
            _app = dependency;
        }

        public void Configure(TerminalContent dependency)
        {
            _filesContent = dependency;
        }

        public void Configure(Terminal.Config dependency)
        {
            _config = dependency;
        }

        public void Configure(ButtonsHandler dependency)
        {
            _buttonsHandler = dependency;
        }

        public override void PerformEnter(DataBundle bundle)
        {
            base.PerformEnter(bundle);
            PlayOpenSound();
            _currentFileOpenedName = bundle.GetString();
            // Runs after the new name is set, so it checks the file about to open; for news it
            // removes a handler that may remain from an earlier open, so ShowNews adds only one.
            DisposeNews();
            SetWindowTitle();
            // Any other file type gets no content setup here but still shows the window.
            if (fileType == FileDescriptor.FileType.Video)
            {
                ShowVideo();
            }
            else if (fileType == FileDescriptor.FileType.Image)
            {
                ShowImage();
            }
            else if (fileType == FileDescriptor.FileType.News)
            {
                ShowNews();
            }
            _container.gameObject.SetActive(true);
            Save.AddOpenedFile(_filesContent.name, _currentFileOpenedName);
            _appearAnimation.Do();
            _buttonsHandler.EnableOnlyBackButton("terminal_close");
        }

        public override void PerformUpdate()
        {
            base.PerformUpdate();
            if (_appearAnimation.animating || _disappearAnimation.animating)
            {
                return;
            }
            if (!_input.cancelIsPressedDown)
            {
                return;
            }

            PlayCloseSound();
            StopFileAudio();
            _disappearAnimation.Do();
            // News cleanup happens at cancel time, while the disappear animation is still playing.
            DisposeNews();
        }

        public override void PerformExit()
        {
            base.PerformExit();
            _buttonsHandler.DisableBothButtons();
        }

        private void SetWindowTitle()
        {
            var file = GetFileByName(_currentFileOpenedName);

            var title = _window.transform.Find("Bar/Title").GetComponent<TextMeshPro>();
            title.text = LocalizationManager.GetLocalizedValue(file.fileName);
        }

        private void ShowVideo()
        {
            var file = GetFileByName(_currentFileOpenedName);
            // Content scale is 10 times the file's deltaScale; a deltaScale of 1.5 gives 15 × 15,
            // with Z set to 0 by the two-argument Vector3.
            var scaleValue = 10 * file.deltaScale;
            _content.transform.localScale = new Vector3(scaleValue, scaleValue);
            var animator = _content.GetComponent<SpriteAnimator>();
            animator.collection = file.animationsCollection;
            animator.playAnimationOnStart = file.mediaName;
            animator.initialAnimation = file.mediaName;
        }

        private void ShowImage()
        {
            var file = GetFileByName(_currentFileOpenedName);
            // Only the sprite is changed; the content keeps whatever scale it already has.
            _content.GetComponent<SpriteRenderer>().sprite = file.imageSprite;
        }

        private void ShowNews()
        {
            var animator = _content.GetComponent<SpriteAnimator>();
            // News is a video plus a trigger handler that shows subtitles.
            animator.onAnimationTrigger += OnNewsAnimationTrigger;
            ShowVideo();
        }

        private void OnCompleteAppear()
        {
            var file = GetFileByName(_currentFileOpenedName);
            AudioPlayer.PlayAudio(file.audioFile);
        }

        private FileDescriptor GetFileByName(string fileName)
        {
            // When names repeat, the last match wins; returns null if none matches.
            var files = _filesContent.files;
            for (int i = files.Length - 1; i >= 0; i--)
            {
                if (files[i].fileName.Equals(fileName))
                {
                    return files[i];
                }
            }
            return null;
        }

        private void OnCompleteDisappear()
        {
            _app.CloseViewer();
        }

        /// <summary>
        /// This class keeps its own static handle, shared across all instances of this state.
        /// </summary>
        private static class AudioPlayer
        {
            private const uint NO_AUDIO = 0;
            private static uint _playingAudio;

            public static void PlayAudio(string audioName)
            {
                if (audioName == string.Empty)
                {
                    return;
                }
                _playingAudio = AudioService.PlaySound(audioName);
            }

            public static void Stop()
            {
                // 0 is the initial handle, so Stop does nothing before any sound has played.
                if (_playingAudio == NO_AUDIO)
                {
                    return;
                }

                AudioService.StopSound(_playingAudio);
            }
        }

        private static void PlayOpenSound()
        {
            AudioService.PlaySound("UIT_OpenProgram");
        }

        private static void PlayCloseSound()
        {
            AudioService.PlaySound("UIT_CloseProgram");
        }

        private static void StopFileAudio()
        {
            AudioPlayer.Stop();
        }

        private void DisposeNews()
        {
            var file = GetFileByName(_currentFileOpenedName);
            if (file.fileType != FileDescriptor.FileType.News)
            {
                return;
            }

            // Hides the subtitle object so text from the last news clip does not carry over.
            var newsText = _container.Find("NewsText");
            newsText.gameObject.SetActive(false);

            var animator = _content.GetComponent<SpriteAnimator>();
            animator.onAnimationTrigger -= OnNewsAnimationTrigger;
        }

        /// <summary>
        /// Handles a trigger's string: the hide code hides subtitles, and a "News/" code is looked
        /// up without that prefix; for example, "News/headline_1" uses the key "headline_1".
        /// </summary>
        private void OnNewsAnimationTrigger(int frame, SpriteAnimator.AnimationTrigger trigger)
        {
            var codeToExecute = trigger.stringValue;
            if (codeToExecute == "News_Subtitles_Hide")
            {
                _container.Find("NewsText").GetComponent<Subtitles>().Hide();
                return;
            }

            // Ignores empty and non-news codes, and any trigger that arrives while the opened file
            // is not news.
            if (codeToExecute == string.Empty || !codeToExecute.StartsWith("News/") || GetFileByName(_currentFileOpenedName).fileType != FileDescriptor.FileType.News)
            {
                return;
            }

            var localizedString = LocalizationManager.GetLocalizedValue(codeToExecute.Replace("News/", string.Empty));
            // If the lookup returns the trigger's own string, no subtitle is set.
            if (localizedString == trigger.stringValue)
            {
                return;
            }

            var t = _container.Find("NewsText");
            var subtitle = t.GetComponent<Subtitles>();
            subtitle.SetText(localizedString);
        }
    }
}
