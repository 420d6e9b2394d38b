/*
 * Plays a scripted entrance of two characters as a corridor wave, driven by an Animator timeline
 * whose events call the public methods below. StartWave plays the sound and the first animator
 * state. AnimationFinished marks the wave complete. OnFinished then hides both characters,
 * switches the player to the Melee combat state, and shows the life bar that Start hid.
 */
namespace Game.Combat.Common.Scripts.CombatCorridorFlow
{
    using Game.Common.UI;
    using Game.Scripts.Components.SpriteAnimations;
    using UnityEngine;

    [RequireComponent(typeof(Animator))]
    public class GemeliersEntranceCinematicWave : CorridorWave
    {
        private bool                _finished;
        private CharacterLifeBar    _characterLifeBar;
        private readonly Game.Events.Land _landEvent = new Game.Events.Land();
        /// <summary>
        /// Each access repeats the child lookup and GetComponent, so these paths must match the
        /// child hierarchy.
        /// </summary>
        private SpriteAnimator NormalGemelierAnimator       => transform.Find("AnimatedGemelier/Sprite").GetComponent<SpriteAnimator>();
        private SpriteAnimator PoisonGemelier1Animator => transform.Find("AnimatedGemelierPoison/Sprite").GetComponent<SpriteAnimator>();

        void Awake()
        {
            // The life bar is built from a child named UI under this object's grandparent.
            Transform uiTr = transform.parent.parent.Find("UI");
            _characterLifeBar = CharacterLifeBar.From(uiTr, CharacterLifeBar.AnimationType.FromTop);
        }
        
        void Start()
        {
            _characterLifeBar.Hide(true);
        }
        
        public override void Prepare()
        {
            _finished = false;
        }

        public override void StartWave()
        {
            Services.Audio.AudioService.PlaySound("SFX_Ch3_Gemeliers_Cinematic");
            GetComponent<Animator>().Play("Gemelier1_Appear");
        }

        public override void PerformUpdate()
        {
            
        }

        public override void OnFinished()
        {
            // Each sprite sits one level below its root object, so the parent is what gets
            // deactivated.
            NormalGemelierAnimator.gameObject.transform.parent.gameObject.SetActive(false);
            PoisonGemelier1Animator.gameObject.transform.parent.gameObject.SetActive(false);
            
            SelectorsManager.Player.CombatFSM.SetCurrentState("Melee", true);
            _characterLifeBar.Show(true);
        }

        /// <summary>
        /// Stays false until the AnimationFinished event runs. PerformUpdate does nothing, so the
        /// timeline alone decides when the wave ends.
        /// </summary>
        public override bool IsCompleted()
        {
            return _finished;
        }
        
        //Animator methods
        
        public void OnCinematicStarted()
        {
            NormalGemelierAnimator.Play("Appearing");
            PoisonGemelier1Animator.Play("Appearing");
        }

        public void NormalGemelierLands()
        {
            NormalGemelierAnimator.Play("Land");
            Transform tr = NormalGemelierAnimator.transform;
            OnLand(tr);
        }
        
        public void PoisonGemelierLands()
        {
            PoisonGemelier1Animator.Play("Land");
            var tr = PoisonGemelier1Animator.transform;
            OnLand(tr);
        }
        
        public void NormalGemelierAttack()
        {
            NormalGemelierAnimator.Play("DemoAttack");
        }

        public void PoisonGemelierAttack()
        {
            PoisonGemelier1Animator.Play("DemoAttack");
        }

        public void AnimationFinished()
        {
            _finished = true;
        }

        /// <summary>
        /// Reuses one Land event instance for every landing, setting its position and facing before
        /// queuing it. Facing is the sign of the sprite's x scale, so a negative scale gives −1.
        /// Then it shakes the camera.
        /// </summary>
        private void OnLand(Transform tr) {
            _landEvent.SetProperties(tr.position, (int)Mathf.Sign(tr.localScale.x), null);
            Outriders.Events.EventQueue.instance.NotifyEvent("Character_Land", _landEvent);
            Game.Combat.Feedback.ShakeCamera(1f, 10f, 0.1f, 0.5f);
        }
    }
}
