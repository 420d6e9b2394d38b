/*
 * BasicComboStep variant that also keeps the player's special attack level fully charged on every
 * update.
 */
using Game.Combat.Player;
using ElreZo.StateMachine;

namespace Game.CombatTutorial.States
{
  public class PerformGroundSpecialAttack : BasicComboStep
  {
    public override void PerformUpdate() {
      base.PerformUpdate();
      SelectorsManager.Player.CombatFSM.specialAttackLevel.FullCharge();
    }
  }
}
