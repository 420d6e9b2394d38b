/*
 * Runs the corridor wave in which the drakkar sails off. StartWave rescans the Ship pathfinding
 * graph, starts the engine, and tweens the whole Scenario object left by one block width over 5 s.
 * The auto-parallax speed ramps from 0 to 0.25 during the tween. When the tween completes, the
 * ship moves to the front and the wave finishes. While this wave is current, Update drives the
 * free camera's top and bottom limits from this object's first two children.
 */
using System;
using Game.Combat.Common.Scripts.CombatCorridorFlow;
using Game.Scenario.UberCity.Vikings.Combat.Scripts.Components;
using Game.Scripts.Camera;
using Game.Scripts.Components;
using Pathfinding;
using DG.Tweening;
using Services.Input;
using UnityEngine;

namespace Game.Scenario.UberCity.Vikings.Combat.Scripts
{
    public class DrakkarSails : CorridorWave
    {
        public Drakkar drakkar;
        public TextureOffsetParallaxScroll cameraMovementParallax;
        public AutoTextureOffset autoParallax;    

        private Transform shipTr;

        //States
        private bool _finished;

        private void Awake()
        {
            shipTr = drakkar.transform;   
        }
        public override void Prepare()
        {
            // The block stops updating camera bounds and drops both invisible walls; Update below
            // sets the camera limits instead.
            _parentBlock.NeedsToUpdateCameraBounds = false;
            _parentBlock.needsLeftInvisibleWalls = false;
            _parentBlock.needsRightInvisibleWalls = false;
        }

        public override void StartWave()
        {
            drakkar.ToggleBottomCliff(true);
            cameraMovementParallax.enabled = false;
            autoParallax.speed = Vector2.zero;
            autoParallax.enabled = true;
            var shipGraph = Array.Find(SelectorsManager.AStarPath.graphs, graph => graph.name == "Ship");
            // The empty loop drains the async scan iterator, so the Ship graph is fully scanned
            // before the tween starts.
            foreach (var progress in SelectorsManager.AStarPath.ScanAsync(shipGraph))
            {
            }
            var scenario = GameObject.Find("Scenario").transform;
            drakkar.SetEngineStatus(true);
            float timeSinceStarted = 0f;
            // The ease is InQuint over 5 s. The parallax speed rises linearly with elapsed time,
            // for example 0.125 at 2.5 s.
            scenario.DOLocalMoveX(scenario.localPosition.x - _parentBlock.Size.x, 5f)
                    .OnUpdate(() =>
                    {
                        timeSinceStarted += Time.deltaTime;
                        float timePercentage = timeSinceStarted / 5f;
                        autoParallax.speed = new Vector2(.25f * timePercentage, 0f);
                    })
                    .SetEase(Ease.InQuint)
                    .OnComplete(() =>
                    {
                        drakkar.MoveToFront();
                        autoParallax.speed = new Vector2(.25f, 0f);
                        _finished = true;
                    });
        }

        private void Update()
        {
            if (_parentBlock.CurrentWave != this)
            {
                return;
            }
            // The camera's top follows child 0's y. Its bottom moves toward child 1's y at 1 unit
            // per second instead of jumping there.
            var freeCameraLimits = SelectorsManager.FreeCameraLimits;
            Vector3 bottomLimit = transform.GetChild(1).position;
            Vector3 desiredPos = Vector3.MoveTowards(new Vector3(
                bottomLimit.x, freeCameraLimits.Bottom, 0f),
                bottomLimit, Time.deltaTime);
            freeCameraLimits.Top = transform.GetChild(0).position.y;
            freeCameraLimits.Bottom = desiredPos.y;
        }

        public override void PerformUpdate()
        {
        }

        public override bool IsCompleted()
        {
            return _finished;
        }

        public override void OnFinished()
        {
            // This turns combat input back on; RastEntersTheDrakkar turns it off before its jump.
            InputService.HandlerForCombat.Enable();
        }
    }
}
