/*
 * Runs the wave that ends a combat corridor on the drakkar: the scenario slides sideways under the
 * ship, then an exit pointer appears, and the wave completes when the player touches it. StartWave
 * disables combat input, tweens the scenario and slows the auto parallax. When the tween
 * completes, it hands scrolling to the camera parallax, re-enables input, recentres the Level grid
 * graph and switches the engine off. While this is the parent block's current wave, Update keeps
 * the free camera limits tied to the block's anchors. Touching the pointer sends the player into
 * the AutoHandled state with a jump, and OnExitFromShip returns control in Melee.
 */
using System;
using DG.Tweening;
using Game.Combat.Common.Scripts.CombatCorridorFlow;
using Game.Combat.Common.Scripts.TriggerDelegation;
using Game.Combat.Player.Scripts.AutoHandled.Generic;
using Game.Scenario.UberCity.Vikings.Combat.Scripts.Components;
using Game.Scripts.Camera;
using Game.Scripts.Components;
using Pathfinding;
using ElreZo.StateMachine;
using UnityEngine;
using UnityEngine.Rendering;
using Outriders.Events;

namespace Game.Scenario.UberCity.Vikings.Combat.Scripts
{
    public class AfterCombat : CorridorWave, ITriggerDelegate
    {
        public Drakkar drakkar;
        public GameObject exitShipPointer;
        public JumpToPoint _exitShipPoint;
        public AutoTextureOffset autoParallax;
        public TextureOffsetParallaxScroll cameraMovementParallax;

        public Transform landingPlatformTr;
        
        
        
        private bool _finished;

        private void Awake()
        {
            // The pointer stays hidden until the scenario has finished moving. This wave receives
            // its trigger events.
            exitShipPointer.SetActive(false);
            exitShipPointer.GetComponent<TriggerEmitter>().triggerDelegate = this;
        }


        public override void Prepare()
        {
            _parentBlock.NeedsToUpdateCameraBounds = true;
            _finished = false;
            
            drakkar.ToggleBottomCliff(false);
            drakkar.MoveToBack();
        }

        public override void StartWave()
        {
            Transform scenario = GameObject.Find("Scenario").transform;
            
            void Callback()
            {
                autoParallax.speed = Vector2.zero;
                autoParallax.enabled = false;
                cameraMovementParallax.enabled = true;
                
                Services.Input.InputService.HandlerForCombat.Enable();
                
                exitShipPointer.gameObject.SetActive(true);
                
                var grid = (GridGraph) Array.Find(SelectorsManager.AStarPath.graphs, (graph => graph.name == "Level"));
                // Recentres the pathfinding grid on the moved scenario so navigation follows the
                // new position.
                grid.center = scenario.position;

                drakkar.SetEngineStatus(false);
            }

            const float timeToMove = 5f;
            float timeSinceStarted = 0f;
            
            Services.Input.InputService.HandlerForCombat.Disable();
            // Moves the scenario left by 80% of the block's width over 5 seconds; for a width of
            // 20 that is 16 units.
            scenario.transform.DOLocalMoveX(scenario.localPosition.x - _parentBlock.Size.x * (0.8f), timeToMove)
                .OnUpdate(() =>
                {
                    timeSinceStarted += Time.deltaTime;
                    float percent = timeSinceStarted / timeToMove;
                    // Parallax speed falls linearly with elapsed time, not with the eased
                    // position. At 2.5 s it is 0.125, and it reaches 0 at the end.
                    autoParallax.speed = new Vector2(0.25f - (percent * 0.25f), 0);
                })
                .SetEase(Ease.OutQuint)
                .OnComplete(() => Callback());
        }

        private void Update()
        {
            // Sticking the camera to the drakkar limits to hide things offscreen that shouldn't be seen
            // Also, it helps to increase a little bit the difficulty

            if (_parentBlock.CurrentWave != this) return;
            
            var freeCameraLimits = SelectorsManager.FreeCameraLimits;
            
            // Position corrections for a top-left anchor, no change for a bottom-right one
            var pos = _parentBlock.TopLeftAnchor.position;
            // The top limit drifts toward the anchor by at most Time.deltaTime * 2 per frame
            // instead of jumping. The bottom limit snaps to its anchor every frame.
            var topLimit = Vector3.MoveTowards(new Vector3(pos.x, freeCameraLimits.Top, 0), pos, Time.deltaTime * 2f);
            
            freeCameraLimits.Top = topLimit.y;            
            freeCameraLimits.Bottom = _parentBlock.BottomRightAnchor.position.y;            
        }

        public override void PerformUpdate()
        { }


        public override bool IsCompleted()
        {
            return _finished;
        }        
        
        public override void OnFinished()
        { }
        
        
        
        public void OnDelegatedTriggerEnter2D(Collider2D other, Transform emitter)
        {
            // Only the player's collider, matched by name, entering the exit pointer ends the
            // wave.
            if(!enabled || other.name != SelectorsManager.Player.name) return;
            if (emitter.name != exitShipPointer.name) return;

            Services.Input.InputService.HandlerForCombat.Disable();

            var spriteRenderer = landingPlatformTr.Find("Sprite").GetComponent<SpriteRenderer>();
            spriteRenderer.sortingLayerName = "Default";

            var exitShip = _exitShipPoint;
            // The shared JumpToPoint's callback is overwritten on each entry.
            exitShip.onFinished = OnExitFromShip;

            var bundle = DataBundle.Create().PutObject(exitShip);
            SelectorsManager.Player.CombatFSM.SetCurrentState("AutoHandled", bundle, true);
            
            drakkar.ToggleShields(false);

            // IsCompleted reports true from here on; only Prepare resets it.
            _finished = true;
        }
        
        public void OnDelegatedTriggerStay2D(Collider2D other, Transform emitter)
        { }
        
        public void OnDelegatedTriggerExit2D(Collider2D other, Transform emitter)
        { }
        
        
        private void OnExitFromShip(Game.Combat.Selector selector)
        {
            exitShipPointer.gameObject.SetActive(false);
            
            Services.Input.InputService.HandlerForCombat.Enable();
            SelectorsManager.Player.CombatFSM.SetCurrentState("Melee");
        }
    }
}
