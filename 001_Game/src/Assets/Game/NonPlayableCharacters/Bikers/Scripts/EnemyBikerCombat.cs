/*
 * Combat state machine for a biker whose rider is a separate NPC found under the child
 * "RidingEnemy". The biker ignores hits and grabs itself; hits land on the rider, and the rider's
 * hit event makes the biker explode or drift and then detaches the rider into the NPC group.
 * Initialize finds, initializes and subscribes to the rider only once, then injects the selector,
 * animator and rider into child states. Entry reattaches the rider with its shadow hidden, and the
 * biker counts as dead when the rider does.
 */
using System;
using Game.Combat;
using Game.Combat.Common.Extensions.StateMachineMB;
using Game.Combat.Grabbing;
using Game.Scripts;
using NonPlayableCharacters;
using NonPlayableCharacters.Combat;
using UnityEngine;
using static NonPlayableCharacters.Combat.NpcCombatFSM;

namespace Assets.Game.NonPlayableCharacters.Bikers.Scripts
{
    public class EnemyBikerCombat : NpcCombatFSM
    {
        public static class States
        {
            public const string IDLE = "Idle";
            public const string APPROACHING_SIDE = "ApproachingSide";
            public const string PREPARE_CHARGE = "PrepareCharge";
            public const string RIDING = "Riding";
            public const string WAIT_AFTER_CHARGE = "WaitAfterCharge";
            public const string DRIFTING = "Drifting";
            public const string WAITING_TO_EXPLODE = "WaitingToExplode";
            public const string EXPLODING = "Exploding";
        }

        private NpcFSM _ridingEnemy;
        private bool _alreadySubscribedToEnemyHitEvent;

        public override void Initialize(ElreZo.StateMachine.IState parent, Transform objectTr)
        {
            base.Initialize(parent, objectTr);

            if (!_ridingEnemy)
            {
                Transform ridingEnemyTr = transform.Find("RidingEnemy");
                _ridingEnemy = ridingEnemyTr.GetComponentInChildren<NpcFSM>();
                _ridingEnemy.ForceInitialization();
                _ridingEnemy.GoToCombatState();
                // The enlarged 4 by 4 hurt box lets hits aimed at the bike register on the rider;
                // DetachRider restores the normal size.
                _ridingEnemy.CombatFsm.Selector.ResizeHurtBox(new Vector2(4, 4));
            }

            if (!_alreadySubscribedToEnemyHitEvent)
            {
                // The flag stops repeated initialization from adding the handler again, which
                // would detach and change state more than once per hit.
                _ridingEnemy.CombatFsm.onHit += EnemyReceivedHit;
            }

            _alreadySubscribedToEnemyHitEvent = true;

            ComponentInjector.ConfigureHierarchy(this, _selector, _clipAnimator, _ridingEnemy);
        }

        private void EnemyReceivedHit(HitDescriptor hitDescriptor)
        {
            // Once the biker is exploding or about to explode, further hits on the rider leave it
            // alone.
            if (currentStateName == EnemyBikerCombat.States.EXPLODING || currentStateName == EnemyBikerCombat.States.WAITING_TO_EXPLODE)
            {
                return;
            }

            if (hitDescriptor.type == HitDescriptor.Type.EXPLOSION)
            {
                SetCurrentState(EnemyBikerCombat.States.EXPLODING, ElreZo.StateMachine.DataBundle.Create().PutFloat(2f).PutBoolean(true));
            }
            else
            {
                SetCurrentState(EnemyBikerCombat.States.DRIFTING);
            }

            // An explosion faces the rider along the hit direction, and any other hit faces it the
            // opposite way: direction 1 gives 1 for an explosion and -1 otherwise.
            int faceDir = hitDescriptor.type == HitDescriptor.Type.EXPLOSION ? hitDescriptor.direction : -hitDescriptor.direction;
            DetachRider(faceDir);
        }

        public void DetachRider(int faceDir)
        {
            _ridingEnemy.CombatFsm.Selector.ResetHurtBoxSize();

            Transform ridingEnemyParentTr = _ridingEnemy.transform.parent;
            // Moving the rider's parent into the NPC group stops it from following the bike from
            // then on.
            ridingEnemyParentTr.SetParent(SelectorsManager.NpcGroupTr);

            Selector ridingEnemySelector = _ridingEnemy.CombatFsm.Selector;
            ridingEnemySelector.Shadow.Enable();

            ridingEnemyParentTr.GetComponent<IZIndexAdjuster>().deltaSortingOrder = 1;

            ridingEnemySelector.FaceTo(faceDir);
        }

        public override void PerformEnter(ElreZo.StateMachine.DataBundle bundle)
        {
            base.PerformEnter(bundle);

            _selector.ResetSpritePosition();
            _selector.Shadow.Enable();
            _selector.HitReceiver.Disable(false);
            SetCurrentState(initialStateName, true);

            // Undoes DetachRider: the rider root goes back under the bike at x 0.5, shows one
            // sorting step above it, drops its shadow and has its sprite raised half a unit.
            Transform ridingEnemyTr = _ridingEnemy.RootTr;
            ridingEnemyTr.SetParent(transform);
            ridingEnemyTr.localPosition = new Vector3(0.5f, 0, 0);
            ridingEnemyTr.GetComponent<IZIndexAdjuster>().deltaSortingOrder = 1;

            _ridingEnemy.CombatFsm.Selector.Shadow.Disable();

            _ridingEnemy.CombatFsm.Selector.spriteTr.transform.localPosition = new Vector3(0f, 0.5f, 0f);
            Vector3 ridingEnemyScale = ridingEnemyTr.localScale;
            // A negative x scale is made positive, so the rider is no longer mirrored when it is
            // reattached.
            ridingEnemyScale.x = Mathf.Abs(ridingEnemyScale.x);
            ridingEnemyTr.localScale = ridingEnemyScale;
        }

        public override void Resurrect()
        {
            base.Resurrect();
            _ridingEnemy.Resurrect();

            //restore riding sprite position (see EnemyBikerCombat.PerformEnter)
            _ridingEnemy.CombatFsm.Selector.spriteTr.transform.localPosition = new Vector3(0f, 0.5f, 0f);
        }

        public override HitResult OnHit(HitDescriptor hit)
        {
            // Hits on the bike itself never land; damage reaches the biker only through the rider.
            return HitResult.False;
        }

        public override bool OnGrab(IGrabber grabber)
        {
            return false;
        }

        public override bool IsDead => _ridingEnemy.IsDead();
    }
}
