/*
 * Puts the player back on solid ground after a survived cliff fall. Entry reads the fall's start
 * point and the cliff collider, in that order, and starts a coroutine. The coroutine pauses the
 * root state machine, disables hits and waits 0.5 s, then moves the player to a recover point,
 * flashes three times, enters Melee with "AirCombo" and resumes. The recover point is a child
 * named RecoverPoint if one exists, else it is derived from words in the collider's name, else it
 * is the screen center.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Game.Combat.Common;
using ElreZo.StateMachine;
using UnityEngine;

namespace Game.Combat.Player.Scripts.States
{
    public class RecoverAfterCliffFall : State, IConfigurable<Selector>
    {
        public Sprite recoverSprite;
        private const string jumpHoldAnimation = "Attack_Jump_Hold";
        private Vector3 _startingPoint;
        private Selector _selector;

        public override void PerformEnter(DataBundle bundle)
        {
            base.PerformEnter(bundle);
            _startingPoint = bundle.GetVector3();
            _cliffCollider = (Collider2D)bundle.GetObject(); 
            StartCoroutine(Recover());
        }

        public void Configure(Selector dependency)
        {
            _selector = dependency;
        }

        public override void PerformExit()
        {
            base.PerformExit();
            // Exiting mid-coroutine skips its closing ManualResume and HitReceiver.Enable calls.
            StopAllCoroutines();
        }

        private IEnumerator Recover()
        {
            var flash = new FlashHandler(_selector.SpriteRenderer, Color.white);
            
            // The pause and the disabled hit receiver last for the whole sequence, about 1 s.
            _selector.RootStateMachine.ManualPause();
            _selector.HitReceiver.Disable();
            _selector.SpriteAnimator.Play(jumpHoldAnimation);

            yield return new WaitForSeconds(0.5f);       
            _selector.Transform.position = GetRecoverPointFor();
            // Lifts the sprite 5 units above the root and shows the recover sprite.
            _selector.spriteTr.localPosition = new Vector3(0, 5, 0); 
            _selector.SpriteRenderer.sprite = recoverSprite;
            _selector.RestoreDepthPosition();
            
            flash.ManualFlash(1, Color.white);
            yield return new WaitForSeconds(0.1f);
            
            flash.Stop();
            yield return new WaitForSeconds(0.1f);
            
            flash.ManualFlash(1, Color.white);
            yield return new WaitForSeconds(0.1f);
            
            flash.Stop();
            yield return new WaitForSeconds(0.1f);            
            
            flash.ManualFlash(1, Color.white);
            yield return new WaitForSeconds(0.1f);
            
            flash.Stop();

            var bundle = DataBundle.Create().PutString("AirCombo");
            // The state changes first, and only then are the root machine and the hit receiver
            // resumed.
            _selector.CombatStateMachine.SetCurrentState(nameof(Melee), bundle);

            _selector.RootStateMachine.ManualResume();
            _selector.HitReceiver.Enable();
        }

        private Vector3 GetRecoverPointFor()
        {
            // A child placed by hand under the collider takes priority over the name rules.
            var recoverPoint = _cliffCollider.transform.Find("RecoverPoint");

            if (recoverPoint)
            {
                return recoverPoint.position;
            }
            
            // Words are checked in the order top, bottom, left, right, so a name with several of
            // them uses the first one matched, e.g. "TopLeft" is treated as top.
            var colliderName = _cliffCollider.name.ToLower();

            if (colliderName.Contains("top"))
            {
                return VerticalRecoverPoint(-1);
            }

            if (colliderName.Contains("bottom"))
            {
                return VerticalRecoverPoint(1);
            }

            if (colliderName.Contains("left"))
            {
                return HorizontalRecoverPoint(1);
            }

            if (colliderName.Contains("right"))
            {
                return HorizontalRecoverPoint(-1);
            }
            
            return ScreenBounds.Get().center;
        }

        private Vector3 VerticalRecoverPoint(int dir)
        {
            var colliderBounds = _cliffCollider.bounds;
            // dir 1 uses the collider's upper edge and -1 its lower edge; the point keeps the
            // start x, lies 0.1 beyond that edge and has z 0.
            var yMargin = dir == 1 ? colliderBounds.max : colliderBounds.min;
            return new Vector3(_startingPoint.x, yMargin.y) + new Vector3(0, 0.1f * dir);
        }
        
        private Vector3 HorizontalRecoverPoint(int dir)
        {
            float xOffset = dir;
            
            // Probes up to ten points outward at offsets dir, 3dir and so on up to 19dir. The
            // first probe with no cliff within radius 1 is returned pushed 2 units further; e.g.
            // dir 1 with the third probe clear returns start + 7 on x. If all ten probes hit a
            // cliff, the result is start + 12dir.
            for(var i = 9; i >= 0; i--)
            {
                var point = _startingPoint + new Vector3(xOffset, 0);
                var layerMask = CombatLayers.CLIFF_LAYER_MASK;
                
                // A zero-distance cast only tests overlap at the probe point.
                if (!Physics2D.CircleCast(point, 1, Vector2.zero, 0, layerMask))
                    return point + new Vector3(2 * dir, 0);
                
                xOffset += (2 * dir);
            }

            return _startingPoint + new Vector3(12 * dir, 0);
        }

        private class VerticalComparer : IComparer<Vector2>
        {
            public int Compare(Vector2 x, Vector2 y)
            {
                return x.y.CompareTo(y.y);
            }
        }

        private VerticalComparer _verticalComparer = new VerticalComparer();
        private Collider2D _cliffCollider;
    }
}
