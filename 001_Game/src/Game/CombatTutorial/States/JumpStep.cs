/*
 * Tutorial step that completes as soon as the player's melee state machine is in the state named
 * AirCombo.
 */
namespace Game.CombatTutorial.States
{
  public class JumpStep : TutorialStep
  {
    protected override void CheckCompletion()
    {
      if (_provider.RastMeleeFsm.currentStateName != "AirCombo") return;
      
      ButtonObjectiveCompleted();
      AllActionsCompleted();
    }
  }
}
