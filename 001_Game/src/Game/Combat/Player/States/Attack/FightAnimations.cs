/*
 * Names the player's fight animations: punches, poke, knee, kicks, charge variants, uppercut, jump
 * kick and grab attack.
 */
namespace Game.Combat.Player.States.Attack
{
    public enum FightAnimations
    {
        PunchLeft,
        PunchRight,
        Poke,
        KneeHit,
        Kick,
        Charge,
        ChargeAttack,
        Uppercut,
        JumpKick,
        GrabAttack,
        ChargeKick,
        ChargePunch,
    }
}
