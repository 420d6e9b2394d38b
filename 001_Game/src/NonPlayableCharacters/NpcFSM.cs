/*
 * Runs an NPC's top-level state machine, switching between the exploration and combat states
 * registered under the names in States. The component sits on a child of the NPC root: the root
 * holds GameCharacter, AILerp, Rigidbody2D and Collider2D, and a child of the root named NpcSprite
 * holds the rendering and animation components. As each state is added, OnStateAdded hands it the
 * components it declares through IConfigurable<T>. Resurrect revives the NPC through its combat
 * sub-machine and announces it on the event queue, and other code can subscribe to string messages
 * raised by TriggerMessage.
 */
using Game.Combat.Common;
using Game.Scripts.Components.SpriteAnimations;
using Pathfinding;
using Outriders.Events;
using Game.Events;
using NonPlayableCharacters.Combat;
using ElreZo.StateMachine;
using UnityEngine;

namespace NonPlayableCharacters
{
    public class NpcFSM : StateMachineMB
    {
        private Renderer _spriteRenderer;
        public static class States
        {
            public const string Exploration = "Exploring";
            public const string Combat = "Combat";
        }

        public delegate void OnMessage(string key);

        public GameCharacter GameCharacter { get; private set; }
        private OnMessage _onMessage;
        public Transform RootTr => transform.parent;
       
        /// <summary>
        /// One instance per NPC, given this NPC through SetProperties in Initialize and reused for
        /// every NPC_RESURRECTED notification.
        /// </summary>
        private readonly NpcSpawned _spawnedEvent = new NpcSpawned();

        public override void Initialize(IState parent, Transform objectTr)
        {
            // Set before base.Initialize so that any state added from then on receives a non-null
            // GameCharacter in OnStateAdded.
            GameCharacter = transform.parent.GetComponent<GameCharacter>();
            _spawnedEvent.SetProperties(this);
            base.Initialize(parent, objectTr);
        }

        public void GoToExploreState()
        {
            SetCurrentState(States.Exploration);
        }

        public void GoToCombatState()
        {
            SetCurrentState(States.Combat);
        }

        /// <summary>
        /// A direct cast of the state registered as Combat; it throws InvalidCastException if that
        /// state is not an NpcCombatFSM.
        /// </summary>
        public NpcCombatFSM CombatFsm => (NpcCombatFSM) stateMachine.GetState(States.Combat);

        public Renderer SpriteRenderer
        {
            get
            {
                // Unity's overloaded check also re-runs the lookup after the cached renderer has
                // been destroyed.
                if (!_spriteRenderer)
                {
                    _spriteRenderer = transform.parent.Find("NpcSprite").GetComponent<Renderer>();
                }

                return _spriteRenderer;
            }
        }

        protected override void OnStateAdded(IState state)
        {
            base.OnStateAdded(state);
            var myTr = transform;
            // The checks are independent, so a state implementing several IConfigurable<T>
            // interfaces is configured with each matching component.
            if (state is IConfigurable<AILerp> configurableAILerpState)
            {
                var aiLerp = myTr.parent.GetComponent<AILerp>();
                configurableAILerpState.Configure(aiLerp);
            }

            var spriteGo = myTr.parent.Find("NpcSprite");

            if (state is IConfigurable<tk2dSprite> configurableTk2dSpriteState)
            {
                var tk2dSprite = spriteGo.GetComponent<tk2dSprite>();
                configurableTk2dSpriteState.Configure(tk2dSprite);
            }

            if (state is IConfigurable<SpriteRenderer> configurableSpriteRendererState)
            {
                var rendererMB = spriteGo.GetComponent<SpriteRenderer>();
                configurableSpriteRendererState.Configure(rendererMB);
            }

            if (state is IConfigurable<tk2dSpriteAnimator> configurableTk2dSpriteAnimatorState)
            {
                var spriteAnimator = spriteGo.GetComponent<tk2dSpriteAnimator>();
                configurableTk2dSpriteAnimatorState.Configure(spriteAnimator);
            }

            if (state is IConfigurable<SpriteAnimator> configurableSpriteAnimatorBehaviour)
            {
                var spriteAnimator = spriteGo.GetComponent<SpriteAnimator>();
                configurableSpriteAnimatorBehaviour.Configure(spriteAnimator);
            }

            var rigidbody2D = myTr.parent.GetComponent<Rigidbody2D>();
            if (state is IConfigurable<Rigidbody2D> configurableRigidbody2D)
            {
                configurableRigidbody2D.Configure(rigidbody2D);
            }

            if (state is IConfigurable<GameCharacter> configurableGameCharacter)
                configurableGameCharacter.Configure(GameCharacter);

            var collider2D = transform.parent.GetComponent<Collider2D>();
            if (state is IConfigurable<Collider2D> configurableCollider)
                configurableCollider.Configure(collider2D);
        }

        public void SetPosition(Vector3 position)
        {
            transform.parent.position = position;
        }

        public virtual void Resurrect()
        {
            transform.parent.gameObject.SetActive(true);
            GameCharacter.RestoreAllHealthPoints();
            CombatFsm.Resurrect();
            // The root is reactivated and health restored before the combat sub-machine resets and
            // Combat is entered again with an empty bundle, and listeners are notified last, so
            // they see the NPC already restored.
            SetCurrentState(States.Combat, DataBundle.Create(), true);
            EventQueue.instance.NotifyEvent("NPC_RESURRECTED", _spawnedEvent);
        }

        public bool IsDead() => CombatFsm.IsDead;
        public bool IsActive() => CombatFsm.IsActive;

        public void StartListenMessages(OnMessage messageListener)
        {
            _onMessage += messageListener;
        }
        public void StopListeningMessages(OnMessage messageListener)
        {
            _onMessage -= messageListener;
        }

        internal void TriggerMessage(string message)
        {
            // With no subscribers the delegate is null and the message is dropped.
            _onMessage?.Invoke(message);
        }
    }
}
