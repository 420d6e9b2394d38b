/*
 * Runs a one-time break effect for a container when it is first hit, then removes it. Start
 * connects the child "HurtBox" HitReceiver to this handler. The first OnHit swaps in the destroyed
 * sprite, plays the hit sound and spawns the template chosen by the serialized enum just above the
 * container. It then jumps the sprite sideways, blinks it and deactivates the whole object.
 * Because the destroyed sprite also marks the container as broken, any later hit returns
 * HitResult.False. Grabbing is refused, and an editor gizmo previews the chosen template's sprite.
 */
using Game.Combat.Grabbing;
using Game.Scripts;
using Services.Audio;
using DG.Tweening;
using UnityEngine;

namespace Game.Combat.Common.DestructibleContainer
{
    public class DestructibleContainer : MonoBehaviour, IReceivedHitHandler
    {
        /// <summary>
        /// Put on the renderer at the first hit and compared against it on every hit. If the
        /// renderer already starts with this sprite, every hit, the first included, is rejected.
        /// </summary>
        public Sprite destroyedSprite;
        public GameObject ratTemplate;
        public GameObject canTemplate;
        public GameObject trafficSignalTemplate;
        public GameObject pipeTemplate;
        public GameObject swordTemplate;
        public GameObject bulletTemplate;

        /// <summary>
        /// Selects which template field is used, both by SpawnElement and by the gizmo preview.
        /// </summary>
        [SerializeField]
        private SpawnedObject _spawned = SpawnedObject.CAN;
        public AK.Wwise.Event onHitSound;

        private SpriteRenderer      _spriteRenderer;
        private Selector            _selector;
        
        /// <summary>
        /// Needs a child "Sprite" with a SpriteRenderer, and under it a "HurtBox" with a
        /// HitReceiver. If either is missing, Find returns null and the chained GetComponent call
        /// throws.
        /// </summary>
        private void Start()
        {
            Transform tr     = transform;
            Transform sprite = tr.Find("Sprite");
            _spriteRenderer  = sprite.GetComponent<SpriteRenderer>();
            _selector        = new Selector(tr, sprite);
            sprite.Find("HurtBox").GetComponent<HitReceiver>().Configure(this, _selector);
        }

        public HitResult OnHit(HitDescriptor hit)
        {
            // The sprite comparison keeps this to one break, one sound and one spawn per
            // container.
            if (_spriteRenderer.sprite == destroyedSprite) return HitResult.False;
            _spriteRenderer.sprite = destroyedSprite;
            AudioService.PlaySound(onHitSound, gameObject);
            SpawnElement();
            // The hit direction sets which way the sprite jumps: 1 moves it 4 units right and -1
            // moves it 4 units left.
            StartHitSequence(hit.direction);
            return HitResult.Hit;
        }

        private void StartHitSequence(int direction)
        {
            Transform spriteTr = transform.Find("Sprite");
            // The jump has power 2, one bounce and lasts 0.3 s. The blink is appended, so it
            // starts after the jump: 0.1 s shown and 0.1 s hidden, looped 3 times for about 0.6 s.
            // After that the whole object is deactivated.
            spriteTr
               .DOJump(spriteTr.position + new Vector3(4 * direction, 0), 2, 1, 0.3f)
               .Append(DOTween.Sequence().AppendCallback(() => spriteTr.gameObject.SetActive(true)).AppendInterval(0.1f)
                              .AppendCallback(() => spriteTr.gameObject.SetActive(false)).AppendInterval(0.1f)
                              .SetLoops(3)
                              .OnComplete((() => gameObject.SetActive(false))));
        }

        /// <summary>
        /// If the chosen template field is unassigned, nothing is spawned.
        /// </summary>
        private void SpawnElement()
        {
            GameObject template = GetSelectedTemplate();
            if (template)
            {
                // The spawn goes 0.1 units above the container, with no rotation.
                Instantiate(template, transform.position + new Vector3(0, 0.1f), Quaternion.identity);
            }
        }

        /// <summary>
        /// An enum value whose field is unassigned gives null, and callers treat null as "spawn
        /// nothing".
        /// </summary>
        private GameObject GetSelectedTemplate()
        {
            switch (_spawned)
            {
                case SpawnedObject.RAT: return ratTemplate;
                case SpawnedObject.CAN: return canTemplate;
                case SpawnedObject.PIPE: return pipeTemplate;
                case SpawnedObject.TRAFFIC_SIGNAL: return trafficSignalTemplate;
                case SpawnedObject.SWORD: return swordTemplate;
                case SpawnedObject.BULLET: return bulletTemplate;
                default: return null;
            }
        }

        private enum SpawnedObject
        {
            RAT,
            CAN,
            TRAFFIC_SIGNAL,
            PIPE,
            SWORD,
            BULLET
        }

        /// <summary>
        /// Containers can't be grabbed, so the throw and release callbacks below do nothing.
        /// </summary>
        public bool OnGrab(IGrabber grabber)
        {
            return false;
        }

        public void OnGrabThrow(HitDescriptor thrown) { }
        public void OnRelease() { }

        #region Developer Tools

        /// <summary>
        /// Draws the chosen template's first child sprite 5 units above the container at scale 1.
        /// The template must have a SpriteRenderer in its children.
        /// </summary>
        private void OnDrawGizmos()
        {
            GameObject templateObject = GetSelectedTemplate();
            if (!templateObject) return;
            Sprite templateSprite = templateObject.GetComponentInChildren<SpriteRenderer>().sprite;
            var position = transform.position + new Vector3(0f, 5f);
            GizmoHelpers.DrawSprite(templateSprite, position, 1);
        }

        #endregion
    }
}
