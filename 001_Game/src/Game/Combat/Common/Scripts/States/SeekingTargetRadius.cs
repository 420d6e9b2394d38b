/*
 * State that plays an idle animation and every update looks for a hurtbox within detectionRadius
 * of this object, using the hurtbox layer mask and the character's combat team, then tells the NPC
 * state machine and the brain about it.
 */
using Game.NonPlayableCharacters.Scripts.Combat.States;
using Game.Scripts.Components.ClipAnimators;
using ElreZo.StateMachine;
using UnityEngine;
using NonPlayableCharacters;
using Game.NonPlayableCharacters.Scripts.Combat;

namespace Game.Combat.Common.Scripts.States
{
    public class SeekingTargetRadius : State, IConfigurable<INpcCombatBrain>, IConfigurable<IClipAnimator>, IConfigurable<Selector>
    {
        public string animationName = "Idle";
        public float detectionRadius = 20;
        private INpcCombatBrain _mind;
        private IClipAnimator _clipAnimator;
        private IClip _clip;

        private Selector _selector;

        public void Configure(INpcCombatBrain mind)
        {
            _mind = mind;
        }

        public void Configure(IClipAnimator clipAnimator)
        {
            _clipAnimator = clipAnimator;
            _clip = clipAnimator.GetClipByName(animationName);
        }

        public void Configure(Selector dependency)
        {
            _selector = dependency;
        }

        public override void PerformEnter(DataBundle bundle)
        {
            base.PerformEnter(bundle);
            // A non-empty string in the entering bundle overrides the configured clip, letting the
            // caller choose the animation.
            var anim = string.IsNullOrEmpty(bundle.GetString()) ? _clip.Name : bundle.GetString();
            
            _clipAnimator.PlayAnimation(anim);
        }

        public override void PerformUpdate()
        {
            base.PerformUpdate();
            DetectNearEnemy();
        }
        
       private void DetectNearEnemy()
        {
            HitReceiver toSelectEnemy = HitBox.DetectHurtBoxInRadius(transform.position, CombatLayers.HURTBOX_MASK, detectionRadius, _selector.Character.combatTeam);
         
            // When a receiver is found, the root machine gets OnNearEnemyDetected if it is an
            // NpcFSM, and the brain gets the receiver's selector; both repeat every frame while
            // this state stays active and the receiver stays in range.
            if (!toSelectEnemy) return;
            (_selector.RootStateMachine as NpcFSM)?.TriggerMessage("OnNearEnemyDetected");
            _mind.OnEnemySelected(toSelectEnemy.Selector);
        }
        
        private void OnDrawGizmosSelected()
        {
            if (!Active) return;
            
            // Draws the detection circle only while the state is active and its object is selected
            // in the editor.
            Game.NonPlayableCharacters.Scripts.Combat.States.DecisionHelper.DrawGizmoEllipse(transform.position, detectionRadius, detectionRadius, Color.red);
        }
    }
}
