/*
 * Holds the authored data for one attack as an asset created from the Unity editor menu: the clip
 * to play, its animation triggers, hit effects such as pause and shake, damage, force and
 * displacement.
 */
using Game.Combat.Player.AnimationTriggers;
using UnityEngine;

namespace Game.Combat.Player.Scripts.ComboSystem
{
    [CreateAssetMenu(fileName = "Attack_Definition", menuName = "ScrapRiders/Combat/Attack Definition")]
    public class AttackDefinition : ScriptableObject
    {
        /// <summary>
        /// Resolved with IClipAnimator.GetClipByName when an owner such as AirComboTree is
        /// configured.
        /// </summary>
        public string animationName;
        public bool isStrong;
        public bool isGore;
        public float pauseTimeOnHit;
        public AnimationTrigger[] animationTriggers;
        
        public bool hitTheSameTeamCharacters = true;
        public bool resetPhysicsForceOnStart = true;
        
        public float shakeForceOnStrongHit = 10f;
        
        public int damage = 1;
        public Vector2 attackForce = new Vector2(0.3f, 0.5f);
        public Vector2 pixelsDisplacement = Vector2.zero;
    }
}
