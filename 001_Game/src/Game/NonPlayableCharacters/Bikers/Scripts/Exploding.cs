/*
 * Detonates a biker and removes it once the blast clip ends. On entry it reads an x offset and a
 * sound flag from the bundle, places an explosion area beside its own collider toward the facing
 * side, posts an "NPC_DEAD" event and starts the clip. Update hides the whole biker object once
 * that clip has finished.
 */
using Game.Combat;
using Game.Combat.Damage;
using Game.Events;
using Game.Scripts.Components.ClipAnimators;
using Services.Audio;
using ElreZo.StateMachine;
using UnityEngine;
using Game.Combat.Common;

namespace Game.NonPlayableCharacters.Bikers.Scripts
{
    public class Exploding : State, IConfigurable<Selector>, IConfigurable<IClipAnimator>
    {
        private Selector _selector;
        private IClipAnimator _clipAnimator;
        private BoxCollider2D _hitArea;
        
        /// <summary>
        /// One event object, set up once in Configure(Selector), is reused for every notification.
        /// </summary>
        private readonly NpcDeath _event = new();
        private float _deltaXPosition;

        private const string EXPLODING_ANIMATION = "Exploding";


        public override void Initialize(IState parent, Transform objectTr)
        {
            base.Initialize(parent, objectTr);
            _hitArea = GetComponent<BoxCollider2D>();
        }
        
        public void Configure(Selector dependency)
        {
            _selector = dependency;
            // The `as` cast gives null when the root machine is not an NpcFSM, and that null is
            // what the event then receives.
            _event.SetProperties((_selector.RootStateMachine as global::NonPlayableCharacters.NpcFSM));

        }

        public void Configure(IClipAnimator dependency)
        {
            _clipAnimator = dependency;
        }

        public override void PerformEnter(DataBundle bundle)
        {
            base.PerformEnter(bundle);
            // The bundle is read in order, a float and then a boolean, so the sender must pack
            // them in that order.
            _deltaXPosition = bundle.GetFloat();
            _clipAnimator.PlayAnimation(EXPLODING_ANIMATION, 0, -1f, false);
            var colliderPos =(Vector2) transform.position + _hitArea.offset;
            var colliderOffset= Mathf.Sign(_selector.FacingDir) * _deltaXPosition;
            // Example: collider centre (2,1), FacingDir -1, offset 3, giving a blast at (-1,1);
            // only the sign of FacingDir matters.
            var bombPos = new Vector2(colliderPos.x + colliderOffset, colliderPos.y);
            Explosion.Cast(name,bombPos,_hitArea.size,(int)AttackType.NpcDamage, _selector.HitReceiver);
            if(bundle.GetBoolean())
                AudioService.PlaySound("SFX_BW_Bike_Explosion");
            Outriders.Events.EventQueue.instance.NotifyEvent("NPC_DEAD", _event);
        }

        public override void PerformUpdate()
        {
            base.PerformUpdate();
            if (!_clipAnimator.IsCurrentClipFinished) return;
            // Deactivates the root object, not only this state.
            _selector.Transform.gameObject.SetActive(false);
        }
    }
}
