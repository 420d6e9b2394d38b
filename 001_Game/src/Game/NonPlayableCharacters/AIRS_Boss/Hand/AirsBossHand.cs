/*
 * Runs one boss hand as a state machine whose named states are entered by string through
 * SetCurrentState. Child states call back through the On... methods to chain an attack,
 * Vulnerable, RecoverFromPunch, BackToTv and Idle. Initialize looks up the NpcSprite, HitBox,
 * HurtBox and SpriteShadow children, builds the Selector and the nested HitHandler, wires the hurt
 * box to that handler and then hands the hand, selector, animator and combat FSM to the child
 * states. Hits taken by the hand damage the character of the boss's combat FSM rather than a
 * health value of its own, and they only land while the hand is Vulnerable.
 */
using ElreZo.StateMachine;
using UnityEngine;
using Game.Scripts.Components;
using Game.Combat;
using Game.Combat.Common;
using Game.Combat.Common.Scripts;
using Game.Common.Helpers;
using DG.Tweening;
using Game.Events;
using Outriders.Events;
using Game.Scenario.Common.SawTrap;
using Services.Audio;
using Game.Combat.Grabbing;
using NonPlayableCharacters;
using Game.NonPlayableCharacters.AIRS_Boss.Scripts.States;
using Game.Combat.Common.Extensions;
using Game.Combat.Common.Extensions.StateMachineMB;

namespace Game.NonPlayableCharacters.AIRS_Boss.Hand
{
    public class AirsBossHand : StateMachineMB
    {
        /// <summary>
        /// Names passed to SetCurrentState and compared with currentStateName; IsFree and the hit
        /// handler's Vulnerable check both depend on these exact strings.
        /// </summary>
        public static class States
        {
            public const string IDLE = "Idle";
            public const string SPLASH_ATTACK = "SplashAttack";
            public const string DRAG_ATTACK = "DragAttack";
            public const string VULNERABLE = "Vulnerable";
            public const string RECOVER_FROM_PUNCH = "RecoverFromPunch";
            public const string BACK_TO_TV = "BackToTv";
            public const string PAUSED = "Paused";
            public const string DEAD = "Dead";
        }

        /// <summary>
        /// Must be assigned before Initialize, because the HitHandler constructor reads its
        /// _selector there.
        /// </summary>
        [HideInInspector] public AirsBossCombatFsm airsBossCombatFsm;

        public Transform SpriteTr { get; private set; }

        /// <summary>
        /// True only in Idle, so every other named state marks the hand as busy.
        /// </summary>
        public bool IsFree => currentStateName == States.IDLE;

        public SpriteRenderer spriteRenderer { get; private set; }
        public Transform HandTr { get; private set; }
        public HitBoxComponent hitBoxComponent { get; private set; }
        public HitReceiver hurtBox { get; private set; }

        public Team team = Team.Team2;

        public GameObject smokePrefab;
        public Material spriteMaterial;

        /// <summary>
        /// Fixed buffer of ten results that DragAttack passes to the hit box overlap query, reused
        /// rather than allocated per query.
        /// </summary>
        internal readonly RaycastHit2D[] hitResults = new RaycastHit2D[10];

        SineMovement _horizontalSineMovenent;
        SineMovement _verticalSineMovement;
        SpriteClipAnimator _spriteAnimator;
        GameObject _smoke;
        public Selector selector { get; private set; }

        public Selector target => airsBossCombatFsm.GetTarget();

        /// <summary>
        /// Reads and writes the world position of the hand's own transform, so it stays consistent
        /// whether the hand is detached or parented to the boss.
        /// </summary>
        public Vector3 Position
        {
            get
            {
                return HandTr.position;
            }

            set
            {
                HandTr.position = value;
            }
        }

        private HitHandler _hitHandler;

        /// <summary>
        /// The smoke is instantiated as a separate root object in Initialize, so it has to be
        /// destroyed along with the hand.
        /// </summary>
        void OnDestroy()
        {
            if (_smoke)
                Destroy(_smoke.gameObject);
        }

        /// <summary>
        /// Children are looked up by name, so a renamed child fails with a null reference here; the
        /// hit handler must exist before the hurt box is configured with it, and base.Initialize
        /// runs before the child states receive their dependencies.
        /// </summary>
        public override void Initialize(IState parent, Transform objectTr)
        {
            HandTr = transform;
            SpriteTr = HandTr.Find("NpcSprite");
            spriteRenderer = SpriteTr.GetComponent<SpriteRenderer>();
            _spriteAnimator = new SpriteClipAnimator(SpriteTr.GetComponent<Game.Scripts.Components.SpriteAnimations.SpriteAnimator>());
            hitBoxComponent = SpriteTr.Find("HitBox").GetComponent<HitBoxComponent>();
            selector = new Selector(HandTr, SpriteTr, SpriteTr.Find("SpriteShadow"));
            _hitHandler = new HitHandler(selector, airsBossCombatFsm, spriteMaterial, this);
            hurtBox = SpriteTr.Find("HurtBox").GetComponent<HitReceiver>();
            hurtBox.Configure(_hitHandler, selector);
            hurtBox.team = team;

            // Created once and left inactive; SpawnSmoke only moves and reactivates this single
            // instance, so a second call relocates the same smoke.
            _smoke = Instantiate(smokePrefab);
            _smoke.SetActive(false);

            base.Initialize(parent, objectTr);
            this.ConfigureHierarchy(this, selector, _spriteAnimator, airsBossCombatFsm);
        }

        /// <summary>
        /// Ticks the flash handler every frame after the base update so a flash started in OnHit
        /// runs its course.
        /// </summary>
        protected override void ExtendedUpdate()
        {
            base.ExtendedUpdate();
            _hitHandler.Update();
        }

        public void PlayAnimation(string animationName)
        {
            _spriteAnimator.PlayAnimation(animationName, 0, -1f, false);
        }

        public void SpawnSmoke(Vector3 position)
        {
            _smoke.transform.position = position;
            _smoke.SetActive(true);
        }

        public void GoToSplashAttack()
        {
            base.SetCurrentState(States.SPLASH_ATTACK);
        }

        public void GoToDragAttack()
        {
            base.SetCurrentState(States.DRAG_ATTACK);
        }

        public void GoToPaused()
        {
            base.SetCurrentState(States.PAUSED);
        }

        /// <summary>
        /// Unparents while keeping the world position, so movement of the boss no longer carries
        /// the hand during an attack.
        /// </summary>
        internal void Detach()
        {
            this.transform.SetParent(null);
        }

        /// <summary>
        /// Reparents to the boss transform keeping the world position, which leaves a local offset
        /// that ReturnToTv then eases back toward the idle pose.
        /// </summary>
        internal void AttachAgain()
        {
            this.transform.SetParent(airsBossCombatFsm._selector.Transform, true);
        }

        /// <summary>
        /// Leaves the machine with no active state, unlike GoToPaused, which enters the named
        /// Paused state.
        /// </summary>
        internal void Pause()
        {
            base.UnsetCurrentState();
        }

        internal void Kill()
        {
            SetCurrentState(States.DEAD);
        }

        /// <summary>
        /// Both attack endings lead to Vulnerable, the only state in which OnHit applies damage.
        /// </summary>
        public void OnSmashDone()
        {
            SetCurrentState(States.VULNERABLE);
        }

        public void OnDragAttackDone()
        {
            SetCurrentState(States.VULNERABLE);
        }

        public void BackToTv()
        {
            SetCurrentState(States.BACK_TO_TV);
        }

        /// <summary>
        /// Vulnerable ends in RecoverFromPunch; the return trip ends in Idle through
        /// OnBackToTvParentDone.
        /// </summary>
        public void OnVulnerableTimeFinished()
        {
            SetCurrentState(AirsBossHand.States.RECOVER_FROM_PUNCH);
        }

        public void OnBackToTvParentDone()
        {
            SetCurrentState(AirsBossHand.States.IDLE);
        }

        /// <summary>
        /// Called by the Dead state once the fall and the darkening have both finished; afterwards
        /// no state is active.
        /// </summary>
        public void OnHandDeadBehaviourDone()
        {
            UnsetCurrentState();
        }

        /// <summary>
        /// Receives hits from the hand's hurt box and forwards them to the boss: it filters repeats
        /// by attack id, damages the boss character, pushes the hand sideways, flashes the sprite
        /// and reports the result to the combat FSM. The grab callbacks are empty and OnGrab
        /// refuses every grab.
        /// </summary>
        private class HitHandler : IHitHandler, IReceivedHitHandler
        {
            readonly Selector _selector;
            readonly AirsBossCombatFsm _airsBossCombatFsm;
            readonly NpcHit _hitEvent = new NpcHit();
            readonly AttackRegistry _attackRegistry = new AttackRegistry();

            FlashHandler _flashHandler;
            StateMachineMB _handFsm;

            public HitHandler(Selector selector, AirsBossCombatFsm airsBossCombatFsm, Material spriteMaterial, StateMachineMB handFsm)
            {
                _selector = selector;
                _airsBossCombatFsm = airsBossCombatFsm;
                _flashHandler = new FlashHandler(_selector.SpriteRenderer, Color.white, spriteMaterial);
                _hitEvent.SetProperties(_airsBossCombatFsm._selector.RootStateMachine as NpcFSM);
                _handFsm = handFsm;
            }

            ~HitHandler()
            {
                _flashHandler.Dispose();
            }

            internal void Update()
            {
                _flashHandler.Update(Time.deltaTime);
            }

            public void OnGrabThrown()
            { }

            /// <summary>
            /// Returns False with no side effects for an attack id already seen or when the hand is
            /// not Vulnerable; otherwise the id is registered first, so further contacts from the
            /// same attack are ignored.
            /// </summary>
            public HitResult OnHit(HitDescriptor hit)
            {
                if (IsAttackInRegistry(hit) || _handFsm.currentStateName != States.VULNERABLE)
                    return HitResult.False;

                RegisterAttack(hit);

                _hitEvent.UpdateHitProperties(_airsBossCombatFsm._selector, hit);
                Outriders.Events.EventQueue.instance.NotifyEvent("Npc_Received_Hit", _hitEvent);

                GameCharacter character = _airsBossCombatFsm._selector.Character;
                // The dead flag is sampled before and after Damage, so Death is reported only for
                // the hit that crosses from alive to dead; a hit on a character that is already
                // dead is reported as Hit.
                bool wasDeadBeforeHit = character.IsDead;

                character.Damage(hit.damage);

                bool nowIsDead = character.IsDead;

                DisplaceWithHit(ref hit);
                Flash();

                const string triggerName = "OnHit";
                _airsBossCombatFsm._selector.TriggerMessage(triggerName);

                if (wasDeadBeforeHit == false && nowIsDead == true)
                {
                    _airsBossCombatFsm.OnHit(HitResult.Death);
                    AudioService.PlaySound(_airsBossCombatFsm.onDeadSound.soundAssetEvent, _selector.gameObject);
                    return HitResult.Death;
                }
                else
                {
                    AudioService.PlaySound(_airsBossCombatFsm.onHitSound.soundAssetEvent, _selector.gameObject);
                    _airsBossCombatFsm.OnHit(HitResult.Hit);
                    return HitResult.Hit;
                }
            }

            public bool OnGrab(IGrabber grabber) => false;
            public void OnGrabThrow(HitDescriptor thrown)
            { }
            public void OnRelease()
            { }

            public void RegisterAttack(HitDescriptor hit)
            {
                _attackRegistry.RegisterAttack(hit.id);
            }


            public bool IsAttackInRegistry(HitDescriptor hit)
            {
                return _attackRegistry.AttackIsInRegistry(hit.id);
            }

            /// <summary>
            /// Reports only whether the attack id is new; the Vulnerable check lives in OnHit.
            /// </summary>
            public bool HitWouldAffect(ref HitDescriptor hit)
            {
                return !_attackRegistry.AttackIsInRegistry(hit.id);
            }

            /// <summary>
            /// The hit's x pixel displacement is truncated to an int, 2 is added for strong hits,
            /// the total is converted by PixelSize.InUnityUnits with 10 and applied along the sign
            /// of the direction. For example, x 3.7 on a strong hit gives 3 + 2 = 5 pixels, and a
            /// direction of 0 counts as positive because Mathf.Sign(0) returns 1.
            /// </summary>
            void DisplaceWithHit(ref HitDescriptor hit)
            {
                int baseDisplacement = (int)hit.pixelsDisplacement.x;
                if (hit.isStrong)
                    baseDisplacement += 2;

                float displacementInUnityUnits = PixelSize.InUnityUnits(baseDisplacement, 10);

                Vector3 nextPos = _selector.Transform.position + new Vector3((displacementInUnityUnits) * Mathf.Sign(hit.direction), 0f);
                _selector.Translate(nextPos);
            }

            /// <summary>
            /// White flash lasting 0.1 seconds, advanced by Update.
            /// </summary>
            void Flash() => _flashHandler.Flash(.1f);
        }
    }
}
