/*
 * Plays idle, fallout and get-up animations on request and drops poison puddles through the shared
 * puddle pool. While it has a parent transform it spawns nothing by itself. Once detached, it
 * spawns a puddle at its own position every five seconds. A grab spawns one at the grabber's
 * position, and every spawn plays a sound and restarts the five-second timer.
 */
using System;
using Game.Combat.Grabbing;
using Game.Scripts.Components.SpriteAnimations;
using Services.Audio;
using UnityEngine;

namespace Assets.Game.NonPlayableCharacters.BW_Gemelier.Sprites.Gemelier2.Poison
{
    public class PoisonAura : MonoBehaviour
    {
        public enum Type
        {
            Active,
            Void
        }

        public Type type;

        private SpriteAnimator _spriteAnimator;
        private float _timeSinceSpawned;
        private const float TimeToSpawnAPoisonPuddle = 5f;
        private Transform _tr;

        private void Awake()
        {
            _tr = transform;
            LoadSpriteAnimator();
        }

        public void Idle()
        {
            PlayAnimation("Idle");
        }

        public void Fallout()
        {
            PlayAnimation("Fallout");
        }

        public void GetUp()
        {
            PlayAnimation("GetUp");
        }

        public void OnGrab(IGrabber grabber)
        {
            SpawnPuddle(grabber.Position);
        }

        private void PlayAnimation(string animationName)
        {
            // Loading lazily lets animation requests work even when they arrive before Awake has
            // run.
            LoadSpriteAnimator();
            _spriteAnimator.Play(animationName);
        }

        private void Update()
        {
            if (IsAuraEnabledInEnemy)
            {
                return;
            }

            // The timer stands still while parented and resumes from its last value after
            // detaching, unless a grab has reset it.
            _timeSinceSpawned += Time.deltaTime;

            if (_timeSinceSpawned < TimeToSpawnAPoisonPuddle)
            {
                return;
            }

            SpawnPuddle(_tr.position);
        }

        private void SpawnPuddle(Vector3 position)
        {
            global::Game.Combat.Selectors.Pools.Puddles.Poison.SpawnPoisonAt(position);
            AudioService.PlaySound("SFX_BlackWarriors_Gemeliers_PoisonPuddle");
            _timeSinceSpawned = 0;
        }

        private void LoadSpriteAnimator()
        {
            if (_spriteAnimator)
            {
                return;
            }
            _spriteAnimator = GetComponent<SpriteAnimator>();
        }

        /// <summary>
        /// True when the aura has a parent, so the early return in Update holds only while
        /// attached.
        /// </summary>
        private bool IsAuraEnabledInEnemy => transform.parent != null;
    }
}
