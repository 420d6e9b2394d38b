/*
 * State that plays the end of a successful hack. On enter it records the terminal as hacked in the
 * save data. A nested typer then adds one asterisk to the password field every 0.1 s, with a
 * typing sound. After the sixth asterisk the state is notified, waits 0.5 s, shows the
 * access-granted label, waits 1 s more and tells the login screen to go to the main screen. The
 * typer advances only through PerformUpdate.
 */
using DG.Tweening;
using Game.Combat.Common;
using Game.Terminal.Terminals;
using Services.Audio;
using TMPro;
using ElreZo.StateMachine;
using UnityEngine;

namespace Assets.Game.Terminal.States.Login
{
    public class HackingDone
        : State, HackingDone.IPasswordTypedListener, IConfigurable<LoginScreen>, IConfigurable<TerminalContent>
    {
        private PasswordTyper _passwordTyper;
        private LoginScreen _loginScreen;
        private GameObject _accessGrantedLabel;
        private string _terminalName;
        public override void Initialize(IState parent, Transform objectTr)
        {
            base.Initialize(parent, objectTr);
            // The password field is found two levels up, under an object named Content, at
            // Password/Field/Value.
            Transform content = transform.parent.parent.Find("Content");
            _accessGrantedLabel = transform.Find("AccessGrantedLabel").gameObject;
            var passwordText = content.Find("Password/Field/Value").GetComponent<TextMeshPro>();
            // PasswordTyper is a struct kept in a non-readonly field, so its Update and Reset
            // calls change this stored value. Copying it to a local or marking the field readonly
            // would make those calls work on a copy and lose the progress.
            _passwordTyper = new PasswordTyper(passwordText, this);
            _accessGrantedLabel.SetActive(false);
        }

        public void Configure(LoginScreen dependency)
        {
            _loginScreen = dependency;
        }

        public void Configure(TerminalContent dependency)
        {
            // Only the name is kept, and it is the key under which the hack is saved.
            _terminalName = dependency.name;
        }

        public override void PerformEnter(DataBundle bundle)
        {
            base.PerformEnter(bundle);
            Save.SaveAsHacked(_terminalName);
            _accessGrantedLabel.SetActive(false);
            // Reset restarts the timer and count only; the field's text is left as it is.
            _passwordTyper.Reset();
        }

        public override void PerformUpdate()
        {
            base.PerformUpdate();
            _passwordTyper.Update(Entities.Services.Time.TimeService.DeltaTime);
        }

        public override void PerformExit()
        {
            base.PerformExit();
            _accessGrantedLabel.SetActive(false);
        }

        public void OnPasswordTyped()
        {
            // The label appears 0.5 s after the last asterisk, and the screen changes 1 s after
            // that.
            DOTween
                .Sequence()
                .AppendInterval(0.5f)
                .AppendCallback(() => { _accessGrantedLabel.SetActive(true); })
                .AppendInterval(1f)
                .AppendCallback(() =>
                {
                    _loginScreen.GoToMainScreen(
                        true);
                });
        }

        private struct PasswordTyper
        {
            private float _accumulatedTime;
            private const float timeToWait = 0.1f;
            private const int _times = 6;
            private readonly IPasswordTypedListener _passwordTypedListener;
            private readonly TextMeshPro _text;
            private int _timesDone;


            public PasswordTyper(TextMeshPro text, IPasswordTypedListener passwordTypedListener)
            {
                _accumulatedTime = 0f;
                _text = text;
                _passwordTypedListener = passwordTypedListener;
                _timesDone = 0;
            }

            public void Update(float deltaTime)
            {
                // After six asterisks the typer stays idle until Reset.
                if (_timesDone >= _times) return;

                _accumulatedTime += deltaTime;
                if (_accumulatedTime < timeToWait) return;

                AddAsterisk();
                // Set to zero rather than reduced by 0.1, so leftover time is dropped. With frames
                // of 0.033 s, each asterisk takes four frames, about 0.13 s.
                _accumulatedTime = 0;
                _timesDone++;
                PlayTypingSound();

                // Fires exactly once per run, because _timesDone stops at 6.
                if (_timesDone == _times)
                {
                    _passwordTypedListener.OnPasswordTyped();
                }
            }

            public void Reset()
            {
                _accumulatedTime = 0f;
                _timesDone = 0;
            }

            private void AddAsterisk()
            {
                _text.text += "*";
            }

            private void PlayTypingSound()
            {
                AudioService.PlaySound("UIT_Type");
            }
        }

        public interface IPasswordTypedListener
        {
            void OnPasswordTyped();
        }
    }
}
