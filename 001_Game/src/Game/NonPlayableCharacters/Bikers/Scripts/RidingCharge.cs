/*
 * Runs a biker's charge across the screen. On entry it picks a point past the far screen edge,
 * starts the charge sound and the fast-ride animation, and puts the rider's combat FSM into its
 * riding animation. Each frame it moves toward that point and switches to WaitAfterCharge on
 * arrival. Each physics step it first checks the wheel box against walls, which detaches the rider
 * and starts the explosion, and then hits any opposing hurt boxes under the hit box.
 */
using Assets.Game.NonPlayableCharacters.Bikers.Scripts;
using Game.Combat;
using Game.Combat.Common;
using Game.Combat.Common.Extensions.StateMachineMB;
using Game.Scripts.Components.ClipAnimators;
using NonPlayableCharacters;
using NonPlayableCharacters.Combat;
using ElreZo.StateMachine;
using UnityEngine;
using Movement = Game.Combat.Movement;

namespace Game.NonPlayableCharacters.Bikers.Scripts {
    public class RidingCharge : State, IConfigurable<Selector>, IConfigurable<IClipAnimator>, IConfigurable<NpcFSM> {
        /// <summary>
        /// Up to 20 hurt boxes are read per physics step; a one-slot buffer is enough for walls
        /// because only whether any wall is touched matters.
        /// </summary>
        private readonly RaycastHit2D[] _hits = new RaycastHit2D[20];
        private readonly Collider2D[] _wallHits = new Collider2D[1];
        private Selector _selector;
        private Vector3 _destinationPos;
        private IClipAnimator _clipAnimator;

        private BoxCollider2D _hitBox;
        private BoxCollider2D _wheelHitBox;
        /// <summary>
        /// Combat FSM of the rider, taken from the injected NpcFSM rather than from this state's
        /// own machine.
        /// </summary>
        private NpcCombatFSM _pilotCombatFsm;
        private const string RIDE_FAST_ANIMATION = "Ride_Fast";
        private string _attackId;

        public override void Initialize(IState parent, Transform objectTr) {
            base.Initialize(parent, objectTr);
            _hitBox = transform.Find("HitBox").GetComponent<BoxCollider2D>();
            _wheelHitBox = transform.Find("WheelHitBox").GetComponent<BoxCollider2D>();
        }

        public void Configure(Selector dependency) {
            _selector = dependency;
        }
        
        public void Configure(IClipAnimator dependency) {
            _clipAnimator = dependency;
        }

        public void Configure(NpcFSM dependency) {
            _pilotCombatFsm = dependency.CombatFsm;
        }
        
        public override void PerformEnter(DataBundle bundle) {
            base.PerformEnter(bundle);
            (_selector.RootStateMachine as NpcFSM).TriggerMessage("RidingCharge");
            // One attack id per charge, reused by every hit built during it.
            _attackId = AttackRegistry.GenerateAttackId(name);
            var camera = ScreenBounds.Get();
            _destinationPos = _selector.Transform.position;
            Services.Audio.AudioService.PlaySound("SFX_BW_Bike_Joust");
            // The bike charges away from the side it starts on: at or right of the screen center
            // it heads 7 units past the left edge, otherwise 7 units past the right edge.
            if (GetCurrentSide(camera.center.x) == 1) {
                _destinationPos.x = camera.left - 7;
            } else {
                _destinationPos.x = camera.right + 7;
            }
            _pilotCombatFsm.SetCurrentState("PlayAnimation", DataBundle.Create().PutString("Riding"),true);
            _clipAnimator.PlayAnimation(RIDE_FAST_ANIMATION, 0);
        }

        public override void PerformUpdate() {
            base.PerformUpdate();
            // Moves at speed 35 with no scene-bound restriction, so the bike can leave the visible
            // screen; it stops within 0.2 units of the destination.
            Movement.MoveTo(_selector.Transform, _destinationPos, 35, Movement.Restriction.None, false);
            
            if (Vector2.Distance(_selector.Transform.position, _destinationPos) < 0.2f) {
                ParentStateMachineMb.SetCurrentState("WaitAfterCharge");
            }
        }
        
        public override void PerformFixedUpdate() {
            base.PerformFixedUpdate();
            CheckHitWithWall();
            CheckHit();
        }

        private int GetCurrentSide(float cameraCenterPos) {
            // Returns -1 only when strictly left of the given center; a position exactly at the
            // center counts as the right side.
            return _selector.Transform.position.x < cameraCenterPos ? -1 : 1;
        }

        private void CheckHitWithWall() {
            var wheelHitBoxOffset = _wheelHitBox.offset;
            var position = _wheelHitBox.transform.position + new Vector3(wheelHitBoxOffset.x, wheelHitBoxOffset.y);
            var numFound = Physics2D.OverlapBoxNonAlloc(position, _wheelHitBox.size, 0, _wallHits, CombatLayers.WALL_MASK);
            if (numFound == 0) {
                return;
            }
            
            // The parent state machine is cast to EnemyBikerCombat, and the cast throws if it is
            // any other type.
            var enemyCombatFsm = (EnemyBikerCombat)ParentStateMachineMb;
            enemyCombatFsm.DetachRider(_selector.FacingDir);
            enemyCombatFsm.SetCurrentState("Exploding", DataBundle.Create().PutFloat(2).PutBoolean(true));
        }

        private void CheckHit() {
            // The descriptor is rebuilt each physics step from the current position and facing
            // direction.
            var hit = new HitDescriptor(_attackId, 2, _selector.FacingDir, true, false, _selector.Transform.position,
                _selector.Transform, Vector2.one / 2f, HitDescriptor.Type.MELEE, null, false) {
                hitPauseTime = 0.2f
            };

            var options = CollisionOptions.Default;
            options.attackerTeam = _selector.Character.combatTeam;
            var hitSomething = false;
            var numFound = HitBox.OverlappingHurtBoxesFor(_hitBox, _selector, _hits, options);
            for (var i = 0; i < numFound; i++) {
                // Every overlapping hurt box is hit, and a punch sound plays for each successful
                // hit.
                if (_hits[i].collider.GetComponent<HitReceiver>().Hit(hit).success) {
                    hitSomething = true;
                    Services.Audio.AudioService.PlaySound("SFX_Punch");
                }
            }

            // A single 0.2-second pause follows, however many targets were hit in this step.
            if (hitSomething) {
                _selector.PerformPause(0.2f, null);
            }
        }
    }
}
