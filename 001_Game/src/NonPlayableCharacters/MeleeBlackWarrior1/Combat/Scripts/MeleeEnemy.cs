/*
 * Drives melee bully NPCs in combat. After the base setup it picks a brain by whether a FollowSlot
 * state exists and builds an ArmoredBehaviour from the parent BW_BullyFSM's armored and normal
 * combat collections. It then updates the brain every frame. Hits and throws pass through the
 * ArmoredBehaviour first, which can cancel a hit, let it through, or break the armor and switch to
 * the normal hit sounds.
 */
using Game.Combat;
using Game.Combat.Common.Extensions.StateMachineMB;
using Game.Combat.Enemy.Melee;
using Game.NonPlayableCharacters.Scripts.Combat;
using NonPlayableCharacters.BW_Bully;
using NonPlayableCharacters.Combat;
using Pathfinding;
using ElreZo.StateMachine;
using UnityEngine;
using AK.Wwise;
using Assets.Game.NonPlayableCharacters.Scripts.Combat;

namespace NonPlayableCharacters.MeleeBlackWarrior1.Combat.Scripts
{
	public class MeleeEnemy : NpcCombatFSM
	{
	    public BW_BullyFSM.Type Type => (ParentFSM as BW_BullyFSM).type;
		public AK.Wwise.Event normalOnHitSoundEvent;
		public AK.Wwise.Event normalGrabbedHitSound;
		public AK.Wwise.Event armoredOnHitSoundEvent;
		ArmoredBehaviour _armoredBehaviour;
		
        public override void Initialize(IState parent, Transform objectTr)
		{
			// Runs first because _selector, _clipAnimator and _hitHandler, used below, are created
			// there; the cast to SpriteClipAnimator holds because the base creates that type.
			base.Initialize(parent, objectTr);
			Seeker seeker = GetComponentInParent<Seeker>();
			global::Assets.Game.NonPlayableCharacters.Scripts.Combat.TargetDetector targetDetector = GetComponentInChildren<global::Assets.Game.NonPlayableCharacters.Scripts.Combat.TargetDetector>();
			// A melee enemy with a FollowSlot state fights from a slot of its target's battle circle.
			_brain = HasState("FollowSlot") ? new BattleCircleBrain(this, targetDetector, _selector) : new Brain(this, targetDetector, _selector);
			BW_BullyFSM npcFsm = (BW_BullyFSM)_selector.RootStateMachine;
			// Bald uses the bald collection as its unarmored one, while Black and Armored both use
			// the black collection.
			var combatCollection = Type == BW_BullyFSM.Type.Bald ? npcFsm._baldCombatCollection: npcFsm._blackCombatCollection;
			_armoredBehaviour = new ArmoredBehaviour(_selector, (global::Game.Scripts.Components.SpriteClipAnimator)_clipAnimator, _hitHandler, enemyType,
					npcFsm._armoredCombatCollection, combatCollection);
			AdjustHitSounds();
			_armoredBehaviour.ResetSpriteCollection();
			// Passes the brain to the child states, which the base call could not do because the
			// brain did not exist yet.
			this.ConfigureHierarchy(_selector, _brain, seeker);
		}

		public override void Resurrect() {
			base.Resurrect();
			// Picks the sounds again from IsArmoredEnemy, since breaking the armor switched them
			// to the normal ones.
			AdjustHitSounds();
		}

		public override void OnBeforeStateChange(string oldStateName, string newStateName) {
			base.OnBeforeStateChange(oldStateName, newStateName);
			var battleCircleBrain = _brain as BattleCircleBrain;
			battleCircleBrain?.OnBeforeStateChange(oldStateName, newStateName);
		}

		public override void PerformEnter(DataBundle bundle) {
			base.PerformEnter(bundle);
			_armoredBehaviour.ResetSpriteCollection();
		}

		public override void PerformUpdate()
		{
			base.PerformUpdate();
			_brain.Update();
		}

		void OnDrawGizmosSelected()
		{
			_brain?.DrawGizmosSelected();
		}

		/// <summary>
		/// Unlike the base version, this never switches to Idle; releasing from Grabbed is left to
		/// the brain.
		/// </summary>
		public override void OnRelease() {
			if (currentStateName.Equals(States.Grabbed.Name)) {
				_brain.OnBeReleased();
			}
		}

		public override void OnGrabThrow(HitDescriptor thrownDescriptor) {
			// The armored behaviour may change the descriptor by reference before the base applies
			// its damage.
			_armoredBehaviour.OnGrabThrow(ref thrownDescriptor);
			base.OnGrabThrow(thrownDescriptor);
		}

		public override HitResult OnHit(HitDescriptor hit)
		{
			switch (_armoredBehaviour.OnHit(ref hit))
            {
                // NoHit returns HitResult.False without calling the base, so no hit handling,
                // sound, event or message follows.
                case ArmoredBehaviour.Result.NoHit:
                    return HitResult.False;

                case ArmoredBehaviour.Result.Unarmored:
                case ArmoredBehaviour.Result.Hit:
                    // Armored enemies flash on every landed hit, in addition to the base flash for
                    // strong hits.
                    if (_armoredBehaviour.IsArmoredEnemy) {
                        _flashHandler.Flash(0.1f);
                    }
                    return base.OnHit(hit);
                case ArmoredBehaviour.Result.BreaksTheArmor:
                    // Switching the sounds before the base call makes the armor-breaking hit
                    // itself play the normal hit sound.
                    SetNormalHitSounds();
                    _flashHandler.Flash(0.1f);
                    return base.OnHit(hit);
                default:
					return base.OnHit(hit);
            }
		}

		void AdjustHitSounds()
		{
			// While the enemy is armored, the one armored event serves both plain and grabbed
			// hits.
			onGrabbedHitSound.soundAssetEvent = _armoredBehaviour.IsArmoredEnemy ? armoredOnHitSoundEvent : normalGrabbedHitSound;
			onHitSound.soundAssetEvent = _armoredBehaviour.IsArmoredEnemy ? armoredOnHitSoundEvent : normalOnHitSoundEvent;
		}

		void SetNormalHitSounds()
		{
			onGrabbedHitSound.soundAssetEvent = normalGrabbedHitSound;
			onHitSound.soundAssetEvent = normalOnHitSoundEvent;
		}
	}
}
