/*
 * Runs a corridor wave that finishes as soon as it starts. Prepare looks up the LastPart and
 * ExitScreen grid graphs by name. StartWave puts the landing platform and tavern street sprites on
 * the scenario physics layer, then scans both graphs synchronously and marks the wave finished.
 * The trigger-delegate methods do nothing.
 */
using System;
using Game.Combat.Common;
using Game.Combat.Common.Scripts.CombatCorridorFlow;
using Game.Combat.Common.Scripts.TriggerDelegation;
using Pathfinding;
using Pathfinding.Util;
using UnityEngine;

namespace Game.Scenario.UberCity.Vikings.Combat.Scripts
{
    public class OnReachedTabernStreet : CorridorWave, ITriggerDelegate
    {
        public Transform landingSpritePlatformTr;
        public Transform tavernStreetSpriteTr;
        
        private bool _finished;

        private GridGraph _lastLevelGraph;
        private GridGraph _exitSceneGraph;

        public override void Prepare()
        {
            // Array.Find returns null when no graph has the name. The cast keeps that null, and
            // the Scan calls in ScanZone would then throw.
            _lastLevelGraph =
                (GridGraph) Array.Find(SelectorsManager.AStarPath.graphs, graph => graph.name == "LastPart");
            _exitSceneGraph =
                (GridGraph) Array.Find(SelectorsManager.AStarPath.graphs, graph => graph.name == "ExitScreen");
        }

        public override void StartWave()
        {
            tavernStreetSpriteTr.gameObject.layer = CombatLayers.SCENARIO_LAYER_INDEX;
            landingSpritePlatformTr.gameObject.layer = CombatLayers.SCENARIO_LAYER_INDEX;
            ScanZone();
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
        }

        public void OnDelegatedTriggerEnter2D(Collider2D other, Transform emitter)
        {
        }

        public void OnDelegatedTriggerStay2D(Collider2D other, Transform emitter)
        {
        }

        public void OnDelegatedTriggerExit2D(Collider2D other, Transform emitter)
        {
        }

        /// <summary>
        /// The scans run before _finished is set, so the next IsCompleted check sees graphs that
        /// already include the new walkable areas.
        /// </summary>
        private void ScanZone()
        {
            _lastLevelGraph.Scan();
            _exitSceneGraph.Scan();
            _finished = true;
        }
    }
}
