/*
 * Drives the combat state machine of a Gemelier enemy, adding poison-aura handling and chain and
 * punch sounds to the shared NPC combat behaviour. Initialize builds the brain, wires dependencies
 * and disables colliders. It then runs the aura setup, which registers state-start callbacks only
 * on its first run. Those callbacks move the aura between the sprite and the scene root as the
 * enemy idles, gets up, is knocked airborne, is thrown or dies, and they stop any chain sound
 * still playing. Two fields hold the sound ids shared by the play and stop paths, with zero
 * meaning no sound.
 */
using Assets.Game.NonPlayableCharacters.BW_Gemelier.Sprites.Gemelier2.Poison;
using Game.Combat;
using Game.Combat.Common;
using Game.Combat.Common.Extensions.StateMachineMB;
using Game.Combat.Grabbing;
using Game.Scripts.Components.ClipAnimators;
using NonPlayableCharacters;
using NonPlayableCharacters.Combat;
using ElreZo.StateMachine;
using UnityEngine;

namespace Game.NonPlayableCharacters.BW_Gemelier.Scripts {
    public class BWGemelierCombatFsm : NpcCombatFSM {
        public enum Type {
            Normal,
            Poisoner
        }

        /// <summary>
        /// Only Poisoner makes Resurrect and OnGrab touch the aura; the aura setup in Initialize
        /// runs for either value.
        /// </summary>
        public Type type;

        public static class States {
            public const string FollowingForChainAttack = "FollowingForChainAttack";
            public const string FollowingForCloseChainAttack = "FollowingForCloseChainAttack";
            public const string PrepareChainLongAttack = "PrepareLongChainAttack";
            public const string ChainLongAttack = "ChainLongAttack";
            public const string PrepareCloseChainAttack = "PrepareCloseChainAttack";
            public const string PreparePunchAttack = "PreparePunchAttack";
            public const string PerformPunchAttack = "PunchAttack";
            public const string KeepDistance = "KeepDistance";
            public const string APPROACH_SCREEN_CENTER = "ApproachScreenCenter";
            public const string APPROACH = "Approach";
        }
        
        private PoisonAura _poisonAura;
        /// <summary>
        /// The aura's local position under the sprite, read at setup; SetAuraLocalPosition restores
        /// it after the aura has been dropped into the scene.
        /// </summary>
        private Vector3    _positionAuraLocalPos;
        /// <summary>
        /// Set after the first setup so later Initialize calls do not register the state callbacks,
        /// trigger listener and message listener a second time.
        /// </summary>
        private bool _gemelierAlreadyInitializer;
        /// <summary>
        /// Ids returned by the audio service for the chain sounds; zero means none is playing,
        /// which StopChainAttackSound relies on.
        /// </summary>
        private uint _chainAttackId;
        private uint _upAndDownAttackId;
        private System.Action _unsubscribeFromAnimationTrigger;

        public override void Initialize(IState parent, Transform objectTr) {
            base.Initialize(parent, objectTr);
            _brain = new GemelierBrain(this, _selector);
            ComponentInjector.ConfigureHierarchy(this, _brain);
            _selector.DisableAllColliders();
            SetupPoisonBehaviour();
        }

        private void SetupPoisonBehaviour() {
            // The aura is looked up once, including inactive children, and reused on later setups.
            if (!_poisonAura) {
                _poisonAura = _selector.spriteTr.GetComponentInChildren<PoisonAura>(true);
            }

            _positionAuraLocalPos     = _poisonAura.transform.localPosition;
            _selector.Modifiers.immuneToPoison = true;
            
            if (!_gemelierAlreadyInitializer) {
                AddCallbackForStateStarted("Idle", () => {
                    SetAuraLocalPosition();
                    _poisonAura.Idle();
                });
                AddCallbackForStateStarted("Hurt", ListenAndStopChainAttack);
                // Airborne hits, throws and death detach the aura so it falls away, while ground
                // hits and grabs only silence the chain sounds.
                AddCallbackForStateStarted("HurtInTheAir", DropAuraAndStopChainAttack);
                AddCallbackForStateStarted("Thrown", DropAuraAndStopChainAttack);
                AddCallbackForStateStarted("GetUp", () => {
                    SetAuraLocalPosition();
                    _poisonAura.GetUp();
                });
                AddCallbackForStateStarted("Grabbed", ListenAndStopChainAttack);
                // The string matches States.PrepareChainLongAttack; the returned id is kept so the
                // spin sound can be stopped when the attack is interrupted.
                AddCallbackForStateStarted("PrepareLongChainAttack", () => {
                    _chainAttackId = Services.Audio.AudioService.PlaySound("SFX_BlackWarriors_Gemeliers_Chain_SpinThrow");
                });
                AddCallbackForStateStarted("PunchAttack", OnPreparePunchAttack);
                
                // Any earlier trigger subscription is released before the new one is stored.
                _unsubscribeFromAnimationTrigger?.Invoke();
                _unsubscribeFromAnimationTrigger = _clipAnimator.AddTriggerListener(OnAnimationTrigger);

                ((NpcFSM)ParentFSM).StartListenMessages(message => {
                    // Death detaches the aura and silences chain sounds, the same as an airborne
                    // hit.
                    if (message == "OnDead") {
                        DropAuraAndStopChainAttack();
                    }
                });
            }

            void OnPreparePunchAttack() {
                Services.Audio.AudioService.PlaySound("SFX_BlackWarriors_Gemeliers_Punch");
            }

            void ListenAndStopChainAttack() {
                StopChainAttackSound();
            }
            
            _poisonAura.Idle();
            _gemelierAlreadyInitializer = true;
        }

        /// <summary>
        /// Reparents the aura to the sprite and restores the recorded offset; Idle, GetUp and
        /// Resurrect use it after a possible drop.
        /// </summary>
        private void SetAuraLocalPosition() {
            Transform auraTr = _poisonAura.transform;
            auraTr.SetParent(_selector.spriteTr);
            auraTr.localPosition = _positionAuraLocalPos;
        }

        private void DropAuraAndStopChainAttack() {
            // SetParent(null) keeps the world position, so the aura stays where it was while the
            // body moves on, and then Fallout plays.
            _poisonAura.transform.SetParent(null);
            _poisonAura.Fallout();
            StopChainAttackSound();
        }

        private void StopChainAttackSound() {
            // Each id is stopped and reset to zero on its own, so calling this with nothing
            // playing does nothing.
            if (_chainAttackId != 0) {
                Services.Audio.AudioService.StopSound(_chainAttackId);
                _chainAttackId = 0;   
            }

            if (_upAndDownAttackId != 0) {
                Services.Audio.AudioService.StopSound(_upAndDownAttackId);
                _upAndDownAttackId = 0;
            }
        }

        public override void Resurrect() {
            base.Resurrect();
            if (type != Type.Poisoner) {
                return;
            }
            SetAuraLocalPosition();
            _poisonAura.Idle();
        }

        public override bool OnGrab(IGrabber grabber) {
            if (type != Type.Poisoner) {
                return base.OnGrab(grabber);
            }

            // The aura learns of the grab before the base grab logic runs; both branches return
            // the base result.
            _poisonAura.OnGrab(grabber);
            return base.OnGrab(grabber);
        }

        private void OnAnimationTrigger(ref TriggerCallback trigger) {
            if (!Active) {
                return;
            }
            
            // Only the OnChainUpDownStarted trigger is handled, and only while Active; its sound
            // id is stored for StopChainAttackSound.
            if (trigger.strValue == "OnChainUpDownStarted") {
                _upAndDownAttackId = Services.Audio.AudioService.PlaySound("SFX_BlackWarriors_Gemeliers_Chain_UpDown");
            }
        }
    }
}
