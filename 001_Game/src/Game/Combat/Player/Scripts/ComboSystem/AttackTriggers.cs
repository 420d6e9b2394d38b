/*
 * Turns animation data into combat effects for one character through its Selector. There are two
 * entry paths. PerformUpdate reads the playing frame and runs ProcessFrame for every frame not yet
 * handled, matching the combo's AnimationTriggers by frame number. ProcessTriggerEvent instead
 * parses a "key/value" string from an animation event into a TriggerType. Both paths end in the
 * same helpers, which act on colliders, the physics body, feedback, audio and the event queue.
 * When it is built from a Selector alone there is no combo, so frame triggers, strong-hit toggles
 * and attack id changes do nothing.
 */
using Game.Combat.Player.AnimationTriggers;
using Game.Common.Helpers;
using Game.Scripts.Components.ClipAnimators;
using Game.Scripts.Components.SpriteAnimations;
using UnityEngine;

namespace Game.Combat.Player.Scripts.ComboSystem
{
    public struct AttackTriggers
    {
        readonly Selector _combatSelector;

        /// <summary>
        /// This is the last frame already handled. It starts at -1 so that frame 0 is processed on
        /// the first update.
        /// </summary>
        int _currentFrame;
        readonly ICombo _combo;

        public AttackTriggers(ICombo combo)
        {
            _combo = combo;
            _combatSelector = combo.Selector;
            _currentFrame = -1;
        }

        public AttackTriggers(Selector selector)
        {
            _combo = null;
            _combatSelector = selector;
            _currentFrame = -1;
        }

        public void PerformUpdate()
        {
            ExecuteAnimationTrigger();
        }

        void ExecuteAnimationTrigger()
        {
            // Unity's bool check on the Animator falls back to the SpriteAnimator's frame when no
            // Animator is assigned or it has been destroyed.
            var currentFrame = _combatSelector.Animator
                ? _combatSelector.Animator.CurrentFrame
                : _combatSelector.SpriteAnimator.currentFrame;

            // If the animation wraps back to a lower frame, nothing runs until it passes the
            // stored frame again.
            if (IsFrameAlreadyProcessed(currentFrame)) return;

            // This catches up on skipped frames. With _currentFrame at -1 and a read of 2, frames
            // 0, 1 and 2 run; a later read of 5 runs 3, 4 and 5.
            for (var i = _currentFrame + 1; i <= currentFrame; i++) ProcessFrame(i);

            _currentFrame = currentFrame;
        }

        bool IsFrameAlreadyProcessed(int frameNumber)
        {
            return _currentFrame >= frameNumber;
        }

        public void ProcessTriggerEvent(int frameNumber, SpriteAnimator.AnimationTrigger trigger)
        {
            // Adapts a SpriteAnimator trigger to the TriggerCallback form so both trigger sources
            // share one parser. The animation name is left empty.
            var triggerCallback = new TriggerCallback
            {
                frameIndex = frameNumber, animationName = string.Empty, boolValue = trigger.boolValue,
                floatValue = trigger.floatValue, intValue = trigger.intValue, strValue = trigger.stringValue,
                vector3Value = trigger.vector3Value
            };

            ProcessTriggerEvent(frameNumber, ref triggerCallback);
        }

        public void ProcessTriggerEvent(int frameNumber, ref TriggerCallback trigger)
        {
            var rawMessage = trigger.strValue;
            // Only the first '/' splits the string. "ColliderToggle/HitBoxA" gives key
            // "ColliderToggle" and value "HitBoxA", and "A/b/c" gives value "b/c". With no '/',
            // the whole string is the key and the value is empty.
            var separatorIndex = rawMessage.IndexOf('/');

            string key;
            string value;

            if (separatorIndex > -1)
            {
                key = rawMessage.Substring(0, separatorIndex);
                value = rawMessage.Substring(separatorIndex + 1);
            }
            else
            {
                key = rawMessage;
                value = string.Empty;
            }

            // Enum.TryParse is case-sensitive here. A key that names no TriggerType is logged and
            // ignored.
            if (!System.Enum.TryParse(key, out TriggerType triggerType))
            {
                Debug.LogWarning($"ANIMATON EVENT MATCHING WITH ANY TRIGGER: KEY {key} VALUE {value} RAW {trigger.strValue}");
                return;
            }

            // The value part is used only as a collider name, an event name or a sound name. The
            // other parameters come from the callback's typed fields.
            switch (triggerType)
            {
                case TriggerType.ColliderToggle:
                    ProcessColliderToggle(frameNumber, value, trigger.boolValue);
                    break;
                case TriggerType.Displace:
                    Displace(trigger.vector3Value);
                    break;
                case TriggerType.AddPhysicForce:
                    AddPhysicForce(trigger.vector3Value);
                    break;
                case TriggerType.SetPhysicForce:
                    SetPhysicForce(trigger.vector3Value);
                    break;
                case TriggerType.ChangeAttackId:
                    GenerateNewAttackId();
                    break;
                // Speed is handled exactly like SetPhysicForce and replaces the body's force.
                case TriggerType.Speed:
                    SetPhysicForce(trigger.vector3Value);
                    break;
                case TriggerType.OverrideGravity:
                    OverrideGravity(trigger.floatValue);
                    break;
                case TriggerType.ResetGravity:
                    ResetGravity();
                    break;
                case TriggerType.NotifyEvent:
                    NotifyEvent(value);
                    break;
                case TriggerType.ToggleStrongHit:
                    ToggleStrong(trigger.boolValue);
                    break;
                case TriggerType.Pause:
                    TriggerPause(trigger.floatValue);
                    break;
                case TriggerType.Flash:
                    TriggerFlash(trigger.floatValue);
                    break;
                case TriggerType.Invulnerable:
                    Invulnerable(trigger.boolValue);
                    break;
                case TriggerType.PlaySound:
                    PlaySound(value);
                    break;
                case TriggerType.GhostTrailToggle:
                    GhostTrail(trigger.boolValue);
                    break;
                case TriggerType.ShakeScreen:
                    ShakeScreen(trigger.floatValue, trigger.vector3Value);
                    break;
            }
        }

        /// <summary>
        /// Only triggers whose frame equals this frame run. Types without a case here, such as
        /// Flash, Invulnerable, PlaySound and GhostTrailToggle, are ignored on this path.
        /// </summary>
        void ProcessFrame(int animationFrame)
        {
            if (_combo == null) return;

            foreach (var trigger in _combo.AnimationTriggers)
            {
                if (trigger.frame != animationFrame) continue;

                switch (trigger.type)
                {
                    case TriggerType.ColliderToggle:
                        ProcessColliderToggle(trigger.frame, trigger.colliderName, trigger.boolValue);
                        break;
                    case TriggerType.AddPhysicForce:
                        AddPhysicForce(trigger.vector3Value);
                        break;
                    case TriggerType.SetPhysicForce:
                        SetPhysicForce(trigger.vector3Value);
                        break;
                    case TriggerType.OverrideGravity:
                        OverrideGravity(trigger.floatValue);
                        break;
                    case TriggerType.ResetGravity:
                        ResetGravity();
                        break;
                    case TriggerType.ChangeAttackId:
                        GenerateNewAttackId();
                        break;
                    case TriggerType.NotifyEvent:
                        NotifyEvent(trigger.stringValue);
                        break;
                    case TriggerType.Speed:
                        SetPhysicForce(trigger.vector3Value);
                        break;
                    case TriggerType.ToggleStrongHit:
                        ToggleStrong(trigger.boolValue);
                        break;
                    case TriggerType.Pause:
                        TriggerPause(trigger.floatValue);
                        break;
                    case TriggerType.Displace:
                        Displace(trigger.vector3Value);
                        break;
                    case TriggerType.ShakeScreen:
                        ShakeScreen(trigger.floatValue, trigger.vector3Value);
                        break;
                }
            }
        }

        public void ProcessColliderToggle(int frame, string colliderName, bool boolValue)
        {
            // A missing collider only logs a warning. Toggling means activating or deactivating
            // the collider's GameObject.
            var hitBox = _combatSelector.FindCollider(colliderName);

            if (!hitBox)
            {
                Debug.LogWarning($"Collider {colliderName} not found for frame {frame}");
                return;
            }

            hitBox.gameObject.SetActive(boolValue);
        }

        public void AddPhysicForce(Vector3 force)
        {
            // `force` is a copy of the Vector3, so mirroring x by FacingDir leaves the caller's
            // vector unchanged. Forces are authored facing right and flipped for the current
            // facing.
            force.x *= _combatSelector.FacingDir;
            _combatSelector.PhysicBody.AddSpeed(force);
        }

        void Displace(Vector3 vector3Value)
        {
            // The x and y values are pixel counts, truncated to int before conversion, so 3.7
            // becomes 3 pixels. The horizontal move is mirrored by facing.
            var moveX = PixelSize.InUnityUnits((int)vector3Value.x) * _combatSelector.FacingDir;
            var moveY = PixelSize.InUnityUnits((int)vector3Value.y);

            _combatSelector.MoveTo(
                _combatSelector.Transform,
                _combatSelector.Transform.position + new Vector3(moveX, moveY),
                100f,
                Movement.Restriction.KeepInsideClosestLimits
            );
        }

        void SetPhysicForce(Vector3 force)
        {
            // Unlike AddPhysicForce, which adds speed, this hands the body a whole new force.
            force.x *= _combatSelector.FacingDir;
            _combatSelector.PhysicBody.UpdateForce(force);
        }

        void ToggleStrong(bool enable)
        {
            // This does nothing when the struct was built without a combo.
            _combo?.UpdateStrongHitValue(enable);
        }

        static void TriggerPause(float pauseTime)
        {
            Feedback.PauseTime(pauseTime);
        }

        void TriggerFlash(float brightValue)
        {
            // A new FlashHandler is created on every call and flashes white.
            var flashHandler = new Combat.Common.FlashHandler(_combatSelector.SpriteRenderer, Color.white);
            flashHandler.ManualFlash(brightValue, Color.white);
        }

        void Invulnerable(bool status)
        {
            _combatSelector.SetInvulnerable(status);
        }

        void PlaySound(string soundEventName)
        {
            Services.Audio.AudioService.PlaySound(soundEventName);
        }

        public void GhostTrail(bool active)
        {
            _combatSelector.ToggleGhostTrail(active);
        }

        void ShakeScreen(float force, Vector3 options)
        {
            Feedback.ShakeCamera(force, options.x, options.y, options.z);
        }

        public void OverrideGravity(float gravityValue)
        {
            _combatSelector.PhysicBody.OverrideGravity(gravityValue);
        }

        void ResetGravity()
        {
            _combatSelector.PhysicBody.ResetGravity();
        }

        void GenerateNewAttackId()
        {
            _combo?.RegenerateAttackId();
        }

        void NotifyEvent(string eventName)
        {
            // The combo is passed as the payload, so it is null when the struct was built from a
            // Selector alone.
            Outriders.Events.EventQueue.instance.NotifyEvent(eventName, _combo);
        }
    }
}
