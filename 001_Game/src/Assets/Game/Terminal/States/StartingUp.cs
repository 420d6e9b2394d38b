/*
 * Boot state of the terminal. On entry it sends terminals that still need hacking to the login
 * screen. Otherwise it plays a reversed louver distortion on the screen camera for the configured
 * time, then opens the main screen.
 */
using Game.Combat.Common;
using Game.Terminal.Terminals;
using CYVANO.FancyCameraTransitions;
using static Assets.Game.Terminal.Terminal;
using ElreZo.StateMachine;
using UnityEngine;
using State = ElreZo.StateMachine.State;

namespace Assets.Game.Terminal.States
{
    public class StartingUp : State, IConfigurable<TerminalContent>, IConfigurable<Config>, IConfigurable<Camera>
    {
        private Camera _screenCamera;
        private TerminalContent _terminalContent;
        private Config _config;

        public void Configure(TerminalContent terminalContent)
        {
            _terminalContent = terminalContent;
        }

        public void Configure(Config dependency)
        {
            _config = dependency;
        }

        public void Configure(Camera screenCamera)
        {
            _screenCamera = screenCamera;
        }

        public override void PerformEnter(DataBundle bundle)
        {
            base.PerformEnter(bundle);
            PlayEnterAnimation();
        }

        private void PlayEnterAnimation()
        { 
            // Uses the terminal content, config and camera, so all three must be configured before
            // the state is entered.
            if (_terminalContent.NeedsToBeHacked)
            {
                // Skips the boot animation and passes the string CredentialsScreen in the bundle
                // to the login state.
                StateMachine().SetCurrentState("LoginScreen", DataBundle.Create().PutString("CredentialsScreen"));
                return;
            }
            
            _screenCamera.FCT_DistortionLouverThinVertical(_config.startAnimationColor).SetBackwards(true).Play(_config.startupAnimationTime).OnComplete(()=>
            {
                // Passing true makes MainScreen play its welcome sound.
                StateMachine().SetCurrentState("MainScreen", DataBundle.Create().PutBoolean(true));
            });
        }
    }
}
