/*
 * Loops a passing effect in the tunnel: a two-state InlineFsm alternates a 5s wait with a pass in
 * which a sprite and a light slide across at 70 units per second. A black overlay darkens as the
 * sprite nears the screen's centre. The pass ends when the sprite reaches its destination, which
 * sends the machine back to waiting.
 */
using Game.Combat;
using Game.Combat.Common;
using Game.Combat.Common.Scripts.CombatCorridorFlow;

using ElreZo.StateMachine;

using UnityEngine;
using Bounds = Game.Combat.Common.Bounds;

namespace Game.Scenario.UberCity.IronPinUps.SubwayCombat.Scripts
{
    public class TunnelCycle : MonoBehaviour
    {
        public Transform spriteTr;
        public Transform lightTr;
        public SpriteRenderer blackOverlay;
        private InlineFsm _fsm;
        
        private void Awake()
        {
            var trans = transform;
            _fsm = new InlineFsm();
            _fsm.AddState(new Waiting());
            _fsm.AddState(new Appearing(spriteTr, lightTr, blackOverlay));
            // States are named from their class names here and in each constructor, so a renamed
            // class stays consistent.
            _fsm.SetCurrentState(typeof(Waiting).Name);
        }

        private void Update()
        {
            _fsm.Update();
        }

        /// <summary>
        /// Accumulates frame time from zero on each entry and hands over to Appearing once 5s have
        /// passed.
        /// </summary>
        private class Waiting :
            InlineFsm.State
        {
            private float _time;
            public Waiting()
            {
                Name = GetType().Name;
                OnEnter = fsm =>
                {
                    _time = 0;
                };
                
                OnUpdate = fsm =>
                {
                    _time += Time.deltaTime;

                    if (_time < 5f)
                    {
                        return;
                    }
                    
                    fsm.SetCurrentState(typeof(Appearing).Name);
                };
            }
        }

        
        
        private class Appearing :
            InlineFsm.State
        {
            /// <summary>
            /// The screen bounds are read once, when the constructor runs in Awake, so the overlay
            /// uses the screen as it was then. The destinations are captured by both lambdas and
            /// set anew on each entry.
            /// </summary>
            public Appearing(Transform spriteTr, Transform lightTr, SpriteRenderer blackOverlay)
            {
                Name = GetType().Name;
                Vector3 spriteDestination = Vector3.zero;
                Vector3 lightDestination = Vector3.zero;
                Bounds screenBounds = ScreenBounds.Get();
                OnEnter = fsm =>
                {
                    Vector3 spritePosition = spriteTr.localPosition;
                    Vector3 lightPosition = lightTr.localPosition;

                    // The direction comes from the current order. If the sprite is left of the
                    // light, the sprite resets to x 181.92 and heads to 64.75, 117.17 units or
                    // about 1.7s at 70 units per second, while the light heads to -123.4.
                    // Otherwise the light resets to 123.26 and heads to -0.14, while the sprite
                    // heads to -58.81.
                    if (spritePosition.x < lightPosition.x)
                    {
                        spritePosition.x = 181.92f;
                        spriteDestination = new Vector3(64.75f, spritePosition.y, spritePosition.z);
                        lightDestination = new Vector3(-123.4f , lightPosition.y, lightPosition.z);
                    }
                    else
                    {
                        lightPosition.x = 123.26f;
                        lightDestination = new Vector3(-0.14f, lightPosition.y, lightPosition.z);
                        spriteDestination = new Vector3(-58.81f, spritePosition.y, spritePosition.z);
                    }
                    
                    spriteTr.localPosition = spritePosition;
                    lightTr.localPosition = lightPosition;
                };
                
                OnUpdate = fsm =>
                {
                    Vector3 spritePosition = spriteTr.localPosition;
                    Vector3 lightPosition = lightTr.localPosition;
                    
                    const float speed = 70f;
                    
                    // Both move the same distance per frame, so the light can arrive before or
                    // after the sprite.
                    var dist = speed* Time.deltaTime;
                    
                    Vector3 spriteLocal = Vector3.MoveTowards(spritePosition, spriteDestination, dist);
                    Vector3 lightLocal = Vector3.MoveTowards(lightPosition, lightDestination, dist);

                    Color halfColor = new Color(0, 0, 0, 0.5f);
                    Color fullColor = Color.clear;
                    
                    // The overlay factor is the gap between the screen centre and the sprite's
                    // world x, less 10, divided by twice the screen width. Lerp clamps it, so the
                    // overlay is half-black at gap 0 and clear at twice the width or more; with a
                    // width of 20, a gap of 20 gives a factor of 0.5 and alpha 0.25.
                    float dif = Mathf.Abs(screenBounds.center.x - spriteTr.position.x - 10);

                    float factor = Mathf.Max(0, dif / (screenBounds.Width() * 2));

                    blackOverlay.color = Color.Lerp(halfColor, fullColor, factor);
                    
                    spriteTr.localPosition = spriteLocal;
                    lightTr.localPosition = lightLocal;

                    // This compares the position read before this frame's move, so the switch to
                    // Waiting happens on the frame after arrival; Vector3 equality is approximate.
                    if (spritePosition == spriteDestination)
                    {
                        fsm.SetCurrentState(typeof(Waiting).Name);
                    }
                };
            }
        }
    }
}
