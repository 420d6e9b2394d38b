/*
 * A reusable falling projectile driven by its own state machine. Initialize finds its child
 * objects by fixed names, bundles them into Components, injects that bundle into the state
 * hierarchy and hides the object. TriggerFrom places it, stores the attack id, enters GoingDown
 * with an empty bundle and shows it. OnReachGround switches to Exploding. OnExploded hides the
 * projectile, puts the child sprites and root back at local zero and reports to listener, so an
 * owner can trigger it again. Initialize must run before TriggerFrom, and listener must be set
 * before OnExploded is reached.
 */
using Game.Common.Helpers;
using Game.Combat.Common;
using Game.Combat.Common.Extensions.StateMachineMB;
using Game.Scripts.Components.SpriteAnimations;
using ElreZo.StateMachine;
using UnityEngine;

namespace Game.Characters.RussianBoss.Combat.States.BulletRainStates
{
    public class Bullet : StateMachineMB
    {
        /// <summary>
        /// Receives each bullet once its explosion finishes; the bullet is already hidden and reset
        /// when this is called.
        /// </summary>
        public interface IBulletExplosionCallback
        {
            void OnExploded(Bullet bullet);
        }
        
        public IBulletExplosionCallback listener;
        
        public string attackId { get; private set; }
        
        private SpriteRenderer _bulletSprite;
        private SpriteRenderer _shadowSprite;
        private SpriteRenderer _explosionSprite;

        public const float DISTANCE_FROM_SHADOW = 70f;
        public const float NORMAL_SPEED = 60f;

        private static class States
        {
            public const string GoingDown = "GoingDown";
            public const string Exploding = "Exploding";
        }

        /// <summary>
        /// The flag lives as static state in GoingDown, so one call affects every bullet at once.
        /// </summary>
        public static void ResetExplodedSoundPlayedFlag()
        {
            GoingDown.ResetExplodedSoundPlayedFlag();
        }

        public void TriggerFrom(Vector3 position, string attackId)
        {
            transform.position = position;
            this.attackId = attackId;
            // The state is entered while the object may still be inactive; activation comes only
            // after position, id and state are set.
            SetCurrentState(States.GoingDown, DataBundle.Create());
            
            gameObject.SetActive(true);
        }

        public override void Initialize(IState parent, Transform objectTr)
        {
            base.Initialize(parent, objectTr);
            
            // Requires children named exactly "Bullet", "Shadow", "Explosion" (with a "HitBox"
            // child) and "Line"; a missing name makes Find return null and the next call throws.
            Transform bullet = transform.Find("Bullet");
            _bulletSprite = bullet.GetComponent<SpriteRenderer>();

            _shadowSprite = transform.Find("Shadow").GetComponent<SpriteRenderer>();
            
            Transform explosion = transform.Find("Explosion");
            BoxCollider2D hitBox = explosion.Find("HitBox").GetComponent<BoxCollider2D>();
            _explosionSprite = explosion.GetComponent<SpriteRenderer>();
            SpriteAnimator animator = explosion.GetComponent<SpriteAnimator>();

            LineRenderer laser = transform.Find("Line").GetComponent<LineRenderer>();

            Components components = new Components(this, _bulletSprite, _shadowSprite, _explosionSprite, animator, hitBox, laser);
            // Hands every gathered component, plus this machine, to
            // ComponentInjector.ConfigureHierarchy for the states below.
            ComponentInjector.ConfigureHierarchy(this, components);
            
            // Stays hidden until TriggerFrom shows it.
            gameObject.SetActive(false);
        }

        public void OnReachGround()
        {
            SetCurrentState(States.Exploding);
        }

        public void OnExploded()
        {
            this.gameObject.SetActive(false);
            
            // Child sprites move during a fall, so they are zeroed here to make the next
            // TriggerFrom start from the same layout.
            this._bulletSprite.transform.localPosition = Vector3.zero;
            this._shadowSprite.transform.localPosition = Vector3.zero;
            this._explosionSprite.transform.gameObject.SetActive(false);
            
            this.transform.localPosition = Vector3.zero;
            // Called last, so the listener always sees an inactive, reset bullet.
            listener.OnExploded(this);
        }
        
        /// <summary>
        /// Immutable set of the bullet's parts, passed by value to the injected states.
        /// </summary>
        public readonly struct Components
        {
            public readonly SpriteRenderer sprite;
            public readonly SpriteRenderer shadow;
            public readonly SpriteRenderer explosion;
            public readonly SpriteAnimator animator;
            public readonly Bullet bullet;
            public readonly BoxCollider2D hitBox;
            public readonly LineRenderer laser;

            public Components(Bullet bullet, SpriteRenderer sprite, SpriteRenderer shadow, SpriteRenderer explosion, SpriteAnimator animator,  BoxCollider2D hitBox, LineRenderer laser)
            {
                this.bullet = bullet;
                this.sprite = sprite;
                this.shadow = shadow;
                this.explosion = explosion;
                this.animator = animator;
                this.hitBox = hitBox;
                this.laser = laser;
            }
        }
    }
}
