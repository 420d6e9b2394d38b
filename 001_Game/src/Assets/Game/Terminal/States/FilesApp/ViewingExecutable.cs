/*
 * Shows an executable file from the files app as a state; the bundle's string names the file,
 * which is looked up in the configured file list. If the save already records the file as opened,
 * all labels are filled at once; otherwise a DOTween sequence reveals the loading, dependencies,
 * running and done labels one after another. The window opens with a forward animation whose
 * completion starts the file's audio. Cancel, once no animation runs, stops that audio and plays
 * the backward animation, whose completion calls CloseViewer. PerformExit kills the label sequence
 * and restores the final label's colour.
 */
using DG.Tweening;
using Game.Combat.Common;
using Game.Scripts.Components.SpriteAnimations;
using Game.Terminal;
using static Assets.Game.Terminal.Terminal;
using Game.Terminal.Terminals;
using Services.Audio;
using Services.Input;
using Services.Input.Handlers;
using TMPro;
using ElreZo.StateMachine;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Game.Terminal.States.FilesApp
{
    public class ViewingExecutable : State,
        IConfigurable<FilesApp>,
        IConfigurable<TerminalContent>,
        IConfigurable<Terminal.Config>,
        IConfigurable<ButtonsHandler>
    {
        /// <summary>
        /// Shown when a file has no animation collection.
        /// </summary>
        public Sprite defaultExecutableSprite;

        private const string DEFAULT_EXECUTABLE_MEDIA_NAME = "DefaultExecutable";

        private WindowAppearAnimation _appearAnimation;
        private WindowAppearAnimation _disappearAnimation;
        private Transform _container;
        private Transform _content;
        private SpriteRenderer _window;
        private FilesApp _parentFSM;
        private Terminal.Config _config;
        private FilesApp _app;
        private TerminalContent _filesContent;
        /// <summary>
        /// These properties search the hierarchy on every access instead of caching, so they
        /// reflect the current children of Content.
        /// </summary>
        private Transform Labels => _content.Find("Labels");
        private TextMeshPro LoadingLabel => Labels.Find("LoadingLabel").GetComponent<TextMeshPro>();
        private TextMeshPro DependenciesLabel => Labels.Find("DependenciesLabel").GetComponent<TextMeshPro>();
        private TextMeshPro ExecutingLabel => Labels.Find("ExecutingLabel").GetComponent<TextMeshPro>();
        private TextMeshPro FinalLabel => Labels.Find("FinalLabel").GetComponent<TextMeshPro>();
        /// <summary>
        /// Used both as the content's scale and as the loop count of the final label's blink.
        /// </summary>
        private const int FILE_BASE_SCALE = 10;
        private IUIHandler _input;
        private string _currentFileOpenedName;
        /// <summary>
        /// Only set for first-time opens; it is killed in PerformExit so pending label callbacks
        /// stop after leaving.
        /// </summary>
        private Sequence _executableSequence;
        private ButtonsHandler _buttonsHandler;

        public override void Initialize(IState parent, Transform objectTr)
        {
            base.Initialize(parent, objectTr);
            // Paths are relative to this state's transform; the window stays hidden until
            // PerformEnter.
            _container = transform.Find("Viewer/Executable");
            _content = _container.Find("Content");
            _window = _container.Find("Window").GetComponent<SpriteRenderer>();
            _input = InputService.HandlerForTerminal;
            _appearAnimation = new WindowAppearAnimation(_window, _content, OnCompleteAppear, false, WindowAppearAnimation.PlayMode.FORWARD, FILE_BASE_SCALE);
            _disappearAnimation = new WindowAppearAnimation(_window, _content, OnCompleteDisappear, false, WindowAppearAnimation.PlayMode.BACKWARD, FILE_BASE_SCALE);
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
            SetWindowTitle();
            // ShowExecutable runs before AddOpenedFile, so its check sees whether the file was
            // opened before this visit.
            ShowExecutable();
            _container.gameObject.SetActive(true);
            Save.AddOpenedFile(_filesContent.name, _currentFileOpenedName);
            _appearAnimation.Do();
            _buttonsHandler.EnableOnlyBackButton("terminal_close");
        }

        public override void PerformUpdate()
        {
            base.PerformUpdate();
            // Only cancel is handled, and only when no window animation is playing.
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
        }

        public override void PerformExit()
        {
            base.PerformExit();
            // Null-conditional because the sequence exists only after a first-time open.
            _executableSequence?.Kill();
            RestoreCustomLabelAlpha();
            _buttonsHandler.DisableBothButtons();
        }

        private void SetWindowTitle()
        {
            var file = GetFileByName(_currentFileOpenedName);

            var title = _window.transform.Find("Bar/Title").GetComponent<TextMeshPro>();
            title.text = LocalizationManager.GetLocalizedValue(file.fileName);
        }

        private void ShowExecutable()
        {
            // Previously opened files skip the staged reveal and show every label straight away.
            if (Save.IsFileOpenedBefore(_currentFileOpenedName))
            {
                ShowPreviouslyOpenedExecutable();
                return;
            }
            ShowNotPreviouslyOpenedExecutable();
        }

        private void ShowPreviouslyOpenedExecutable()
        {
            var file = GetFileByName(_currentFileOpenedName);
            _content.transform.localScale = new Vector3(FILE_BASE_SCALE, FILE_BASE_SCALE, FILE_BASE_SCALE);
            PlayMediaFor(file);
            SetVisibleStatusForAllChildren(Labels, true);
            var localizedFileName = LocalizationManager.GetLocalizedValue(file.fileName);
            var labelText = LocalizationManager.GetLocalizedValue("executable_loading_app").Replace("@name", localizedFileName);
            LoadingLabel.text = labelText;
            labelText = LocalizationManager.GetLocalizedValue("executable_loading_dependencies");
            DependenciesLabel.text = labelText;
            labelText = LocalizationManager.GetLocalizedValue("executable_running");
            ExecutingLabel.text = labelText;
            // Called for its side effects: it fills the final label and starts its blink.
            ShowDoneLabel();
        }

        private void ShowNotPreviouslyOpenedExecutable()
        {
            var file = GetFileByName(_currentFileOpenedName);
            _content.transform.localScale = new Vector3(FILE_BASE_SCALE, FILE_BASE_SCALE, FILE_BASE_SCALE);
            PlayMediaFor(file);

            // All labels are hidden first and their parent is then enabled, so each label appears
            // only when its step in the sequence runs.
            var labels = _content.Find("Labels");
            SetVisibleStatusForAllChildren(labels, false);
            labels.gameObject.SetActive(true);

            // Timing: after a 1 s wait, each of the first three labels shows, gets its OK suffix
            // 0.4 s later and is followed by 0.5 s; the final label appears at 1 + 3×0.9 = 3.7 s
            // and then blinks.
            _executableSequence = DOTween.Sequence()
                .AppendInterval(1f)
                .Append(ShowLoadingLabel(file))
                .AppendInterval(0.5f)
                .Append(ShowDependenciesLabel())
                .AppendInterval(0.5f)
                .Append(ShowExecutingLabel())
                .AppendInterval(0.5f)
                .Append(ShowDoneLabel());
        }

        private void PlayMediaFor(FileDescriptor file)
        {
            var animator = _content.GetComponent<SpriteAnimator>();
            // Unity null check: when the collection is missing, the content falls back to the
            // default sprite and the start-animation name is cleared.
            if (!file.animationsCollection)
            {
                _content.GetComponent<SpriteRenderer>().sprite = defaultExecutableSprite;
                animator.playAnimationOnStart = string.Empty;
                return;
            }
            animator.collection = file.animationsCollection;
            animator.playAnimationOnStart = file.mediaName;
            animator.initialAnimation = file.mediaName;
        }

        private Sequence ShowLoadingLabel(FileDescriptor file)
        {
            var localizedFileName = LocalizationManager.GetLocalizedValue(file.fileName);
            // The "@name" placeholder in the localized template is replaced with the localized
            // file name.
            var loadingLabelText = LocalizationManager.GetLocalizedValue("executable_loading_app").Replace("@name", localizedFileName);
            return ShowLabel("LoadingLabel", loadingLabelText);
        }

        private Sequence ShowDependenciesLabel()
        {
            var dependenciesLabelText = LocalizationManager.GetLocalizedValue("executable_loading_dependencies");
            return ShowLabel("DependenciesLabel", dependenciesLabelText);
        }

        private Sequence ShowExecutingLabel()
        {
            var executingLabelText = LocalizationManager.GetLocalizedValue("executable_running");
            return ShowLabel("ExecutingLabel", executingLabelText);
        }

        private Sequence ShowDoneLabel()
        {
            var file = GetFileByName(_currentFileOpenedName);
            // Resets the label to opaque white first, since a blink cut short by killing a
            // sequence can leave its alpha below 1.
            RestoreCustomLabelAlpha();
            // A non-empty strParam on the file supplies a custom key for the final message;
            // otherwise the default key is used.
            var keyValue = file.strParam != string.Empty ? file.strParam : "executable_default_done";
            var finalLabelText = LocalizationManager.GetLocalizedValue(keyValue);

            var textComponent = FinalLabel;
            // The fade runs 10 yoyo loops of 0.5 s, alternating fade-out and fade-in for 5 s;
            // because the count is even, it ends at the starting alpha.
            return ShowLabel("FinalLabel", finalLabelText, false).Append(textComponent.DOFade(0, 0.5f).SetEase(Ease.Linear).SetLoops(FILE_BASE_SCALE, LoopType.Yoyo));
        }

        private static void SetVisibleStatusForAllChildren(Transform labels, bool status)
        {
            // Changes only the direct children of the given transform.
            for (int i = labels.childCount - 1; i >= 0; i--)
            {
                labels.GetChild(i).gameObject.SetActive(status);
            }
        }

        /// <summary>
        /// Builds a sub-sequence that sets and shows the label, waits 0.4 s and, when withOk is
        /// true, appends "..." and the localized OK word to the same text.
        /// </summary>
        private Sequence ShowLabel(string labelName, string text, bool withOk = true)
        {
            var s = DOTween.Sequence()
                .AppendCallback(() =>
                {
                    // The label is found when the callback runs, not when the sequence is built.
                    var label = Labels.Find(labelName).GetComponent<TextMeshPro>();
                    label.text = text;
                    label.gameObject.SetActive(true);
                })
                .AppendInterval(0.4f);
            if (withOk)
            {
                s.AppendCallback(() =>
                {
                    var ok = LocalizationManager.GetLocalizedValue("executable_ok");
                    Labels.Find(labelName).GetComponent<TextMeshPro>().text = text + "..." + ok;
                });
            }
            return s;

        }

        private void OnCompleteAppear()
        {
            var file = GetFileByName(_currentFileOpenedName);
            // Audio starts only once the window has fully appeared.
            AudioPlayer.PlayAudio(file.audioFile);
        }

        private FileDescriptor GetFileByName(string fileName)
        {
            // Searches from the end, so when names repeat the last entry wins; returns null when
            // no name matches.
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
            // Hands control back to the files app once the closing animation ends.
            _app.CloseViewer();
        }

        private void RestoreCustomLabelAlpha()
        {
            FinalLabel.color = Color.white;
        }

        /// <summary>
        /// Static, so the tracked sound handle is shared by every instance of this state.
        /// </summary>
        private static class AudioPlayer
        {
            private const uint NO_AUDIO = 0;
            private static uint _playingAudio;

            public static void PlayAudio(string audioName)
            {
                // Files with an empty audio name play nothing and leave the previous handle in
                // place.
                if (audioName == string.Empty)
                {
                    return;
                }
                _playingAudio = AudioService.PlaySound(audioName);
            }

            public static void Stop()
            {
                // A handle of 0 means nothing has been played yet.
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
    }
}
