/*
 * A terminal state that hosts the hacking game as its child state "HackingGame". It hands its
 * dependencies to ComponentInjector.ConfigureHierarchy and registers itself as the hacking
 * callback receiver for its children. Entering plays the open sound and starts the game. On
 * success or cancel, it unsets the child state and forwards the result to the receiver it was
 * configured with, and a cancel also plays the close sound.
 */
using Services.Audio;
using Game.Terminal.Hacking;
using Game.Terminal.Terminals;
using Assets.Game.Terminal;
using Game.Combat.Common;
using Game.Combat.Common.Extensions.StateMachineMB;
using ElreZo.StateMachine;

namespace Game.Terminal.Scripts.States.FilesApp
{
    public class ViewingHackingGame : StateMachineMB, IConfigurable<TerminalContent>, IConfigurable<global::UnityEngine.Camera>, IConfigurable<IHackingGameCallbackReceiver>, IHackingGameCallbackReceiver, IConfigurable<Assets.Game.Terminal.Terminal.ButtonsHandler>
    {
        private Services.Input.Handlers.IUIHandler _input;
        private IHackingGameCallbackReceiver _parentHackingCallbackReceived;

        public void Configure(TerminalContent dependency)
        {
            ComponentInjector.ConfigureHierarchy(this, dependency);
        }

        public void Configure(global::UnityEngine.Camera dependency)
        {
            ComponentInjector.ConfigureHierarchy(this, dependency);
        }

        public void Configure(IHackingGameCallbackReceiver dependency)
        {
            _parentHackingCallbackReceived = dependency;
            // The hierarchy receives this object, not the parent receiver, so game results pass
            // through OnGameSucceed and OnCancelGameRequest here before reaching the parent.
            ComponentInjector.ConfigureHierarchy(this, this);
        }

        public void Configure(Assets.Game.Terminal.Terminal.ButtonsHandler dependency)
        {
            ComponentInjector.ConfigureHierarchy(this, dependency);
        }

        public override void PerformEnter(DataBundle bundle)
        {
            base.PerformEnter(bundle);
            PlayOpenSound();
            SetCurrentState("HackingGame", DataBundle.Create());
        }

        public void OnGameSucceed()
        {
            // The child state is unset before the parent is told, and the parent receiver must
            // already be configured.
            UnsetCurrentState();

            _parentHackingCallbackReceived.OnGameSucceed();
        }

        public void OnCancelGameRequest()
        {
            UnsetCurrentState();
            PlayCloseSound();

            _parentHackingCallbackReceived.OnCancelGameRequest();
        }

        private static void PlayOpenSound() => AudioService.PlaySound("UIT_OpenProgram");

        private static void PlayCloseSound() => AudioService.PlaySound("UIT_CloseProgram");
    }
}
