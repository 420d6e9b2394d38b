/*
 * A state machine state that plays a two-part throw animation and releases the shared axe at an
 * animation trigger. Dependencies arrive through the IConfigurable Configure calls, and the
 * animator callbacks are registered once when configured. On entry the character faces its target
 * and plays the anticipation clip. The SpawnAxe trigger launches the axe from the first child's
 * position in the facing direction. The end of the attack clip hands control back to the brain.
 */
using Game.Combat.Common;
using Game.Combat.Common.Extensions;
using Game.NonPlayableCharacters.Scripts.Combat;
using Game.NonPlayableCharacters.Viking_AxeMan.Scripts.Axe;
using Game.Scripts.Components.ClipAnimators;
using Services.Audio;
using ElreZo.StateMachine;
using UnityEngine;

namespace Game.NonPlayableCharacters.Viking_AxeMan.Scripts.States
{
    public class ThrowAxeAttack : State, IConfigurable<Axe.Axe>, IConfigurable<Combat.Selector>, IConfigurable<IClipAnimator>, IConfigurable<INpcCombatBrain>
    {
        private Axe.Axe _axe;
        private IClipAnimator _clipAnimator;
        private Combat.Selector _selector;
        private INpcCombatBrain _brain;
        
        private Transform _axeSpawnPoint;
        
        private const string SPAWN_AXE_TRIGGER_KEY = "SpawnAxe";

        public void Configure(Axe.Axe dependency)
        {
            _axe = dependency;
        }

        public void Configure(Combat.Selector dependency)
        {
            _selector = dependency;
        }

        public void Configure(IClipAnimator dependency)
        {
            _clipAnimator = dependency;
            // The animator is shared with other states and these listeners stay registered, so
            // both handlers check Active before acting.
            _clipAnimator.AddOnFinishListener(OnAnimationFinished);
            _clipAnimator.AddTriggerListener(OnAnimationTrigger);
        }

        public void Configure(INpcCombatBrain dependency)
        {
            _brain = dependency;
        }

        public override void Initialize(IState parent, Transform objectTr)
        {
            base.Initialize(parent, objectTr);
            // The first child transform marks where the axe appears.
            _axeSpawnPoint = transform.GetChild(0);
        }

        public override void PerformEnter(DataBundle bundle)
        {
            base.PerformEnter(bundle);

            // Facing is set here and later read by Spawn, so the axe flies toward where the target
            // was at entry.
            _selector.FaceTo(_brain.GetTarget().transform);
            
            _clipAnimator.PlayAnimation("Attack_TrowAxe_Anticipation");
        }
        
        

        private void OnAnimationFinished(string finishedAnimation)
        {
            if (!Active)
                return;
            
            // Chains anticipation into the attack clip; the end of the attack clip asks the brain
            // for the next state.
            if (finishedAnimation == "Attack_TrowAxe_Anticipation")
            {
                _clipAnimator.PlayAnimation("Attack_TrowAxe_Attack");
                AudioService.PlaySound("SFX_Vikings_AxeMan_ThrowAxe");
            }
            
            if(finishedAnimation == "Attack_TrowAxe_Attack")
                _brain.OnDecisionNeeded("ThrowAxeFinished");
        }

        private void OnAnimationTrigger(ref TriggerCallback triggerCallback)
        {
            if (!Active)
                return;
            
            // Only the SpawnAxe key launches the axe; other triggers on the shared animator are
            // ignored.
            if (triggerCallback.strValue != SPAWN_AXE_TRIGGER_KEY)
                return;
            
            _clipAnimator.PlayAnimation("Attack_TrowAxe_Attack");
            _axe.Spawn(_axeSpawnPoint.position, _selector.FacingDir);
        }
    }
}
