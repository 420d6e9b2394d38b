/*
 * Top-level state machine for an enemy biker. It switches by name between the wander, melee,
 * shoot-range and death states, and it injects the rider's GameCharacter, Rigidbody2D, sprite
 * renderer and animator into each state as that state is added. It also listens on the global
 * event queue for death and hurt events; every biker hears every event, and only the one whose
 * GameCharacter matches the event's data reacts. Death switches to DeathState and hurt triggers
 * the sprite's DamageEffect. WanderState reads the shoot and melee flags to choose the next
 * attack.
 */
using ElreZo.StateMachine;
using UnityEngine;
using Outriders.Events;
using Game.Combat.Common;
using Game.Scripts.Components.SpriteAnimations;
namespace Game.BikeFight.Enemies.Scripts
{
    public class VehicleNpcStateMachine : StateMachineMB
    {
        /// <summary>
        /// Whoever publishes these events must use the same names.
        /// </summary>
        public const string evenDeathBiker = "BIKER_NPC_DEAD";
        public const string evenHurtBiker = "BIKER_NPC_HURT";
        public float vehicleSpeed = 3;

        public bool shoot;
        public bool melee;
        /// <summary>
        /// These properties search for components on every access. The rigidbody and character come
        /// from this object or a parent, and the renderer and animator come from a child named
        /// Sprite.
        /// </summary>
        Rigidbody2D RigidBodyInstance { get { return GetComponentInParent<Rigidbody2D>();} }
        GameCharacter GameCharacterInstance { get { return GetComponentInParent<GameCharacter>(); } }
        SpriteRenderer SpriteRendererInstance { get { return transform.Find("Sprite").GetComponent<SpriteRenderer>(); } }
        SpriteAnimator SpriteAnimatorInstance { get { return transform.Find("Sprite").GetComponent<SpriteAnimator>(); } }
        public override void Initialize(IState parent, Transform objectTr)
        {            
            base.Initialize(parent, objectTr);              
            // Listeners are registered when the machine is initialized.
            EventQueue.instance.AddListener(evenDeathBiker, BikerIsDead);
            EventQueue.instance.AddListener(evenHurtBiker, BikerIsHurt);
            Debug.Log("Inicializada->" + this);
        }
        void BikerIsDead(Outriders.Events.Event myEvent)
        {
            // Data that is not a GameCharacter casts to null and does not match a rider that has a
            // character.
            if (myEvent.data as GameCharacter == GameCharacterInstance)
            {
                GoToDeathState();
            }
        }
        void BikerIsHurt(Outriders.Events.Event myEvent)
        {
            if (myEvent.data as GameCharacter == GameCharacterInstance)
            {
                SpriteRendererInstance.GetComponent<DamageEffect>().DamageEffectFunction();
            }
        }
        public override void PerformEnter(DataBundle bundle)
        {
            base.PerformEnter(bundle);
        }

        protected override void OnStateAdded(IState state)
        {
            base.OnStateAdded(state);
            Debug.Log(state);
            // Each interface is checked on its own, so a state implementing all four receives all
            // four. The nested machines get theirs through their own Configure methods.
            if (state is IConfigurable<GameCharacter> configurable)
            {
                configurable.Configure(GameCharacterInstance);
            }
            if (state is IConfigurable<Rigidbody2D> configurableRigid)
            {
                configurableRigid.Configure(RigidBodyInstance);
            }
            if (state is IConfigurable<SpriteRenderer> configurableSpriteRenderer)
            {
                configurableSpriteRenderer.Configure(SpriteRendererInstance);
            }
            if (state is IConfigurable<SpriteAnimator> configurableSpriteAnimator)
            {
                configurableSpriteAnimator.Configure(SpriteAnimatorInstance);
            }
        }

        public override void PerformExit()
        {
            base.PerformExit();
        }

        #region StateChanges  
        public void SetStateByName(string nameState)
        {
            SetCurrentState(nameState);
        }
        public void GoToChargeState()
        {
            // Charging enters the melee machine, which always begins with alignment.
            SetCurrentState("MeleeStateMachine");
        }
        public void GoToShootState()
        {
            // Shooting enters the ranged machine, which always begins with aiming.
            SetCurrentState("ShootRangeStateMachine");
        }
        public void GoToWanderState()
        {
            SetCurrentState("WanderState");
        }

        public void GoToDeathState()
        {
            SetCurrentState("DeathState");
        }
        #endregion
    }
}
