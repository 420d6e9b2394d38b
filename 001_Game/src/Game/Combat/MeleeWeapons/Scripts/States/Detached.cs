/*
 * Drops the weapon with a small hop. On entry the pick collider is hidden, the sprite is chosen by
 * IsBroken and a PhysicBody gets a launch speed. Each fixed step advances that body, and once the
 * sprite's local height is at zero or below, the state hands over to Broken or WaitingToBePicked.
 */
using Game.Combat.Common.Scripts;
using ElreZo.StateMachine;
using UnityEngine;

namespace Game.Combat.MeleeWeapons.Scripts.States
{
    public class Detached : InlineFsm.State
    {
        private readonly MeleeWeapon.Configuration _configuration;
        private readonly BoxCollider2D _pickCollider2D;
        private readonly PhysicBody  _physicBody;
        private readonly Transform _spriteTr;

        public Detached(MeleeWeapon.Configuration weaponConfiguration, string stateName, BoxCollider2D pickableCollider)
        {
            Name = stateName;
            _configuration = weaponConfiguration;
            _pickCollider2D = pickableCollider;
            
            _spriteTr = _configuration.spriteRenderer.transform;
            _physicBody = new PhysicBody(_configuration.transform, _spriteTr);
            
            OnEnter = PerformEnter;
            OnFixedUpdate = PerformFixedUpdate;
            OnExit = PerformExit;
        }
        
        private void PerformEnter(InlineFsm fsm)
        {
            _pickCollider2D.gameObject.SetActive(false);
            
            _configuration.spriteRenderer.sprite = _configuration.weapon.IsBroken ? 
                _configuration.brokenSprite : _configuration.pickableSprite;
            
            _configuration.spriteRenderer.enabled = true;
            
            _physicBody.Reset();
            
            // This relies on MeleeWeapon.Detach clearing the owner only after entry. With owner
            // facing 1, the weapon starts at the owner's position with speed (2, 5) and its sprite
            // raised 3 units.
            if (_configuration.IsOwned)
            {
                _configuration.transform.position = _configuration.owner.Position;
                _physicBody.AddSpeed(new Vector2(2 * _configuration.owner.FacingDir, 5f));
                _spriteTr.localPosition = new Vector3(0, 3, 0);
                return;
            }
            
            // With no owner, the weapon hops opposite its own facing: localScale.x of 1 gives a
            // speed of (-2, 5).
            _physicBody.AddSpeed(new Vector2(2 * -_configuration.FacingDir, 5f));
        }

        private void PerformFixedUpdate(InlineFsm fsm)
        {
            _physicBody.Update(Movement.Restriction.KeepInsideClosestLimits);

            // While the sprite is above its base, the weapon is still falling.
            if (_spriteTr.localPosition.y > 0f)
            {
                return;
            }
            
            // A weapon that lands with durability at or below zero goes to Broken; otherwise it
            // waits to be picked again.
            fsm.SetCurrentState(_configuration.weapon.IsBroken ?
                MeleeWeapon.States.BROKEN :  MeleeWeapon.States.WAITING_TO_BE_PICKED);
        }
        
        private void PerformExit(InlineFsm fsm)
        {
            // Puts the sprite back at its base so the next state starts on the ground.
            _spriteTr.localPosition = Vector3.zero;
        }
    }
}
