/*
 * Combat state of the corridor flow: entering it starts the current block's fight, and each update
 * advances that fight. Configure must supply the director before the state is entered.
 */
namespace Game.Combat.Common.Scripts.CombatCorridorFlow.States
{
    using ElreZo.StateMachine;

    public class Combating : State, IConfigurable<ICorridorCombatDirector>
    {
        private ICorridorCombatDirector _director;

        public override void PerformEnter(DataBundle bundle)
        {
            base.PerformEnter(bundle);
            _director.CurrentBlock.StartFight();
        }

        public override void PerformUpdate()
        {
            base.PerformUpdate();
            _director.CurrentBlock.UpdateFight();
        }

        #region Implementation of IConfigurable with IConfigurableData

        public void Configure(ICorridorCombatDirector dependency)
        {
            _director = dependency;
        }

        #endregion
    }
}
