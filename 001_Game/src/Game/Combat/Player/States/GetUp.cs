/*
 * Player get-up state that reuses the shared melee get-up and, when getting up completes, passes
 * the event to the configured get-up assistant.
 */
using Game.Combat.Common;
using Game.Combat.Common.Melee.States;

namespace Game.Combat.Player.States
{
    public class GetUp : global::Game.Combat.Common.Melee.States.GetUp, IConfigurable<IGetUpAssistant>
    {
        private IGetUpAssistant _assistant;

        public void Configure(IGetUpAssistant assistant)
        {
            _assistant = assistant;
        }
        
        protected override void OnGotUp()
        {
            _assistant.OnGotUp();
        }
    }
}
