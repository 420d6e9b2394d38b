/*
 * Breakable scenery that reacts to a single hit. Awake finds the "Particles", "Base", "Middle" and
 * "HitBox" children, sets each particle system's sorting order from its height, and registers the
 * child HitReceiver with a Selector built on Base. The first hit hides Middle and HitBox, aims
 * every emitter away along the hit direction, shifts each one's "Floor" child up or down at random
 * and bursts all particles. After that, _enabled is false and every later hit returns
 * HitResult.False. Grabbing is refused.
 */
using Game.Combat.Grabbing;
using Services.Audio;
using UnityEngine;

namespace Game.Combat.Common.Elements.DestructibleElement
{
    public class DestructibleElement : MonoBehaviour, IReceivedHitHandler
    {
        private ParticleSystem[]              _particles;
        /// <summary>
        /// Cleared by the first hit so that the debris effect plays only once.
        /// </summary>
        private bool _enabled = true;
        private Selector _selector;
        private Transform                     _base; 
        private Transform                     _middle;
        private Transform                     _hitBox;

        private void Awake()
        {
            Transform tr = transform;
            _particles = tr.Find("Particles").GetComponentsInChildren<ParticleSystem>();
            _base = tr.Find("Base");
            _middle = tr.Find("Middle");
            _hitBox = tr.Find("HitBox");
            
            ConfigureParticleEmitters();
            _selector = new Selector(tr, _base, _base, false);

            base.GetComponentInChildren<HitReceiver>().Configure(this, _selector);
        }

        private void ConfigureParticleEmitters()
        {
            // The sorting order comes from each emitter's world Y at Awake only. Moving an emitter
            // later leaves its sorting order unchanged.
            for (int i = _particles.Length - 1; i >= 0; i--)
            {
                ParticleSystemRenderer psr = _particles[i].GetComponent<ParticleSystemRenderer>();
                float posY = _particles[i].transform.position.y;
                psr.sortingOrder = Game.Common.Helpers.ZSorting.GetSortingOrderForPosition(posY);
            }
        }

        public HitResult OnHit(HitDescriptor hit)
        {
            if (!_enabled) return HitResult.False;
                
            _middle.gameObject.SetActive(false);
            _hitBox.gameObject.SetActive(false);

            for (int i = _particles.Length - 1; i >=0 ; i--)
            {
                ParticleSystem part = _particles[i];
                ParticleSystem.ShapeModule shapeModule = part.shape;
                // The hit direction turns the emission shape: 1 gives a Z rotation of -90 degrees
                // and -1 gives 90 degrees.
                shapeModule.rotation = new Vector3(0f, 0f, -90 * hit.direction);
                
                // Every particle system needs a "Floor" child; otherwise floor is null and the
                // next line throws.
                Transform floor = part.transform.Find("Floor");
                
                Vector3 position =  floor.localPosition;
                // Moves the floor by a random amount between -0.5 and 0.5 units, so the debris
                // does not land at the same height each time.
                position.y += Random.Range(-0.5f, 0.5f);
                floor.localPosition = position;
                
                // Emits the configured maximum particle count in a single burst.
                part.Emit(part.main.maxParticles);
            }

            _enabled = false;
            return HitResult.Hit;
        }

        public bool OnGrab(IGrabber grabber)
        {
            return false;
        }

        public void OnGrabThrow(HitDescriptor thrown) { }
        public void OnRelease() { }
    }
}
