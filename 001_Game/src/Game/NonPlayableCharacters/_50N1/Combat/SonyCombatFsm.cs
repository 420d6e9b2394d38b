/*
 * Combat FSM for 50N1. Initialize finds a Seeker among the parents and two detector children,
 * builds the SonyCombatBrain, then wires the brain, selector and seeker into the child states.
 * Entering combat disables the sprite's PlaySoundCallback; exiting turns it back on and clears the
 * brain's target. Update and release are forwarded to the brain. After each hit is handled by the
 * base class, 9999 health points are restored.
 */
using global::NonPlayableCharacters.Combat;
using Game.Combat;
using Game.Combat.Common.Extensions.StateMachineMB;
using Pathfinding;
using ElreZo.StateMachine;
using UnityEngine;

namespace Game.NonPlayableCharacters._50N1.Combat
{
    public class SonyCombatFsm : NpcCombatFSM
    {
        public override void Initialize(IState parent, Transform objectTr)
        {
            base.Initialize(parent, objectTr);
            Seeker seeker = GetComponentInParent<Seeker>();
            // transform.Find only searches direct children by name. If a detector child is
            // missing, Find returns null and the GetComponent call throws.
            var targetDetector = transform.Find("TargetDetector").GetComponent<global::Assets.Game.NonPlayableCharacters.Scripts.Combat.TargetDetector>();
            var shortTargetDetector = transform.Find("ShortTargetDetector").GetComponent<global::Assets.Game.NonPlayableCharacters.Scripts.Combat.TargetDetector>();
            // The brain must exist before ConfigureHierarchy, which receives it.
            _brain = new SonyCombatBrain(this, _selector, targetDetector, shortTargetDetector);
            this.ConfigureHierarchy(_brain, _selector, seeker);
        }

        public override void OnRelease()
        {
            _brain.OnBeReleased();
        }

        public override void PerformEnter(DataBundle bundle)
        {
            base.PerformEnter(bundle);
            _selector.spriteTr.GetComponent<PlaySoundCallback>().enabled = false;
        }

        public override void PerformUpdate()
        {
            base.PerformUpdate();
            _brain.Update();
        }

        public override void PerformExit()
        {
            base.PerformExit();
            _selector.spriteTr.GetComponent<PlaySoundCallback>().enabled = true;
            ((SonyCombatBrain) _brain).OnStopCombat();
        }

        public override HitResult OnHit(HitDescriptor hit)
        {
            var hitResult = base.OnHit(hit);
            // base.OnHit sees the health from before the refill; the refill is applied after the
            // hit has been handled.
            _selector.Character.RestoreHealthPoints(9999);
            return hitResult;
        }
    }
}
