/*
 * Runs the corridor wave in which the player jumps aboard. StartWave starts a coroutine that shows
 * the localized ship_trip line for 2 s, disables combat input, waits 1 s, and then puts the player
 * into AutoHandled with the first child's JumpToPoint. When the jump lands, the player goes to
 * Melee and the wave completes.
 */
using System.Collections;
using Game.Combat.Common.Scripts.CombatCorridorFlow;
using Game.Combat.Player.Scripts.AutoHandled.Generic;
using static Game.Combat.Selectors.Pools.InGameDialogBox;
using Services.Input;
using ElreZo.StateMachine;
using UnityEngine;

namespace Game.Scenario.UberCity.Vikings.Combat.Scripts
{
  public class RastEntersTheDrakkar : CorridorWave
  {
    private bool _completed;

    public override void Prepare()
    {
      _completed = false;
    }

    public override void StartWave()
    {
      StartCoroutine(StartJump());
    }

    private IEnumerator StartJump()
    {
      var text = LocalizationManager.GetLocalizedValue("ship_trip");
      InGameDialog.SpawnDialogForPlayer(text, 2f);
      var player = SelectorsManager.Player;
      // Input stays disabled after this wave; DrakkarSails.OnFinished re-enables it.
      InputService.HandlerForCombat.Disable();
      yield return new WaitForSeconds(1f);
      var jumpToPoint = transform.GetChild(0).GetComponent<JumpToPoint>();
      jumpToPoint.onFinished = OnJumpFinished;
      DataBundle bundle = DataBundle.Create().PutObject(jumpToPoint);
      player.CombatFSM.SetCurrentState("AutoHandled", bundle, true);
    }

    public override void PerformUpdate()
    {
    }

    public override bool IsCompleted()
    {
      return _completed;
    }

    public override void OnFinished()
    {
    }

    private void OnJumpFinished(Game.Combat.Selector selector)
    {
      _completed = true;
      // This runs as the JumpToPoint's onFinished callback, which is set just before the
      // AutoHandled state starts.
      SelectorsManager.Player.CombatFSM.SetCurrentState("Melee", true);
    }
  }
}
