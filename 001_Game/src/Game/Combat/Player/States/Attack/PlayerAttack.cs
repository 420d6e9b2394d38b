/*
 * Attack state whose inherited animationName comes from the FightAnimations value chosen in the
 * inspector; Unity calls OnValidate when that value is edited, and it copies the enum name across.
 */
using Game.Combat.Common;
using Game.Combat.Common.Extensions.State;
using Game.Combat.Common.States;
using static Game.Combat.Common.States.Attack.Attack;
using Game.Scripts.Components.ClipAnimators;
using ElreZo.StateMachine;
using UnityEngine;

namespace Game.Combat.Player.States.Attack
{
  public class PlayerAttack : Common.States.Attack.Attack
  {
    public FightAnimations hitAnimation;
    
    private void OnValidate()
    {
      animationName = hitAnimation.ToString();
    }
  }
}
