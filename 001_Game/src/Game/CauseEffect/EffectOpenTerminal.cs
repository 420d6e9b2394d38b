/*
 * Replaces the parent scene change with a load of the "Terminal" scene, using a vertical zig-zag
 * transition and passing the assigned terminal content's object name as the string parameter.
 */
using Game.Scene;
using Game.Terminal.Terminals;

namespace Game.CauseEffect
{
    public class EffectOpenTerminal : EffectChangeScene
    {
        public TerminalContent terminalContent;

        protected override void LoadScene()
        {
            ChangeSceneParameters changeSceneParameters = new()
            {
                stringValue = this.terminalContent.name
            };

            Management.Load("Terminal", changeSceneParameters, this.transitionId, Management.TransitionType.ZigZagVertical);
        }
    }
}
