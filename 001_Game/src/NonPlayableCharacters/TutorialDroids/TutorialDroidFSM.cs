/*
 * Sets up a tutorial droid from its inspector type: Normal, Mom or Fighter. The type picks which
 * animation library the sprite uses, and it is passed to the combat mind and to the child states
 * that ask for this machine. Initialize finds the character on the parent object and the combat
 * machine under States/Combat, builds the Droid1Mind and hands both down the hierarchy. Resurrect
 * restarts the combat machine in Appearing using the chosen hologram type.
 */
using Game.Combat.Common.Extensions.StateMachineMB;
using static Game.Common.Shaders.Hologram;
using Game.NonPlayableCharacters.Scripts.Combat;
using Game.Scripts.Components.SpriteAnimations;
using NonPlayableCharacters.Combat;
using ElreZo.StateMachine;
using UnityEngine;

namespace NonPlayableCharacters.TutorialDroids
{
    public class TutorialDroidFSM : NpcFSM
    {
        public enum Type
        {
            Normal,
            Mom,
            Fighter
        }

        public Type type;
        
        public HologramType resurrectAnimationType;

        /// <summary>
        /// Only one of the three libraries is used, chosen by type in GetLibrary.
        /// </summary>
        public AnimationsCollection _normalLibrary;
        public AnimationsCollection _momLibrary;
        public AnimationsCollection _fighterLibrary;
        
        private Droid1Mind _mind;
        private GameCharacter _character;

        /// <summary>
        /// Unity runs this when inspector values change, so switching type swaps the library and
        /// the preview sprite right away.
        /// </summary>
        void OnValidate()
        {
            var library = GetLibrary();
            
            SetExplorationAnimationLibrary(library);
            UpdateSpriteAnimatorLibrary(library);
        }

        public override void Initialize(IState parent, Transform objectTr)
        {
            base.Initialize(parent, objectTr);

            var smTr = transform;
            var root = smTr.parent;
            // The sprite object must be a sibling named NpcSprite, found under the same parent as
            // this machine.
            var spriteRootTr = root.Find("NpcSprite");
            var combatFSMTr = smTr.Find("States/Combat");
             
            _character = root.GetComponent<GameCharacter>();
            _mind = new Droid1Mind(combatFSMTr.GetComponent<StateMachineMB>(), type);

            // Gives the mind and character to the child states, then gives them this machine,
            // which is how the combat KeepDistance state learns the droid type.
            this.ConfigureHierarchy(_mind, _character);
            this.ConfigureHierarchy(this);
        }

        public override void Resurrect()
        {
            // A droid that is already appearing is left alone, so the hologram effect is not
            // restarted.
            if (CombatFsm.currentStateName == "Appearing") return;
            base.Resurrect();
            // The hologram type is sent as an int; Appearing casts it back to HologramType.
            CombatFsm.SetCurrentState("Appearing", DataBundle.Create()
                .PutInt((int) resurrectAnimationType));
        }

        private void SetExplorationAnimationLibrary(AnimationsCollection library)
        {
            if (library == null) return;
            var parent = transform.parent;
            var spriteRootTr = parent.Find("NpcSprite");
            
            var animator = spriteRootTr.GetComponent<SpriteAnimator>();
            animator.collection = library;
            // Needs the library to have an Idle1 animation with at least one frame, whose first
            // frame becomes the shown sprite.
            var sprite = library.GetAnimationByName("Idle1").frames[0].sprite;
            spriteRootTr.GetComponent<SpriteRenderer>().sprite = sprite;
        }

        private void UpdateSpriteAnimatorLibrary(AnimationsCollection library)
        {
            if (library == null) return;
            var parent = transform.parent;
            var spriteRootTr = parent.Find("NpcSprite");
            
            var animator = spriteRootTr.GetComponent<SpriteAnimator>(); 
            var spriteRenderer = spriteRootTr.GetComponent<SpriteRenderer>();
            var sprite = library.GetAnimationByName("Idle1").frames[0].sprite;
            // Sets the renderer to the first Idle1 frame, just like
            // SetExplorationAnimationLibrary, without touching the animator's collection.
            spriteRenderer.sprite = sprite;
        }

        private AnimationsCollection GetLibrary()
        {
            switch (type)
            {
                case Type.Fighter: return _fighterLibrary;
                case Type.Mom: return _momLibrary;
                case Type.Normal: return _normalLibrary; 
            }
            // Reached only for a value outside the three named types, which falls back to the
            // Normal library.
            return _normalLibrary;
        }
    }
}
