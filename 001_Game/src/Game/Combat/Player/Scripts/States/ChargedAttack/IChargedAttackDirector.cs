/*
 * Lets a charged-attack state either fire the attack or cancel it.
 */
namespace Game.Combat.Player.Scripts.States.ChargedAttack
{
    public interface IChargedAttackDirector
    {
        void TriggerAttack();

        void CancelAttack();
    }
}
