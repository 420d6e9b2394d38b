/*
 * Represents one labyrinth room and its scene data: doors, terminals, enemy definitions, camera
 * limits, start point and grid size. Most of these are found through child names or component
 * lookups. In Awake each child door gets this room as its owner, and an IRoomCustomBehaviour on
 * the same object replaces the shared do-nothing default. Enemy definitions are gathered from an
 * Enemies child. Door events are forwarded to LabyrinthSystem, whose reference RoomSystem assigns.
 */
using System.Collections.Generic;
using Game.Combat.Common.Scripts.CombatCorridorFlow;
using Game.Scenario.UberCity.Airs.Combat.Labyrinth.System.CustomBehaviours;
using Game.Scenario.UberCity.AIRS.Combat.Labyrinth.System;
using UnityEngine;

namespace Game.Scenario.UberCity.Airs.Combat.Labyrinth.System
{
    public class Room : MonoBehaviour
    {
        /// <summary>
        /// GetCameraPosition shifts the camera toward the entry door's side only for _2x1 and _2x2.
        /// </summary>
        public enum Schema
        {
            _1x1,
            _2x1,
            _2x2
        }

        /// <summary>
        /// Selects which record RoomSystem checks to treat the room as done: this session's, or the
        /// saved one.
        /// </summary>
        public enum CompletedWhen
        {
            CompletedAtSession,
            CompletedAtLeastOneTime
        }
        
        public bool standard = true;
        public Schema schema;
        /// <summary>
        /// Set by RoomSystem on entry and refreshed from the session record at scene start.
        /// </summary>
        public bool visited;
        public Sprite MapMiniature;
        public GameObject roomMiniaturePrefab;
        public CompletedWhen completedWhen;
        public Transform aStartCenterPosition;

        /// <summary>
        /// A single stateless instance serves every room that has no behaviour of its own.
        /// </summary>
        private static readonly NullRoomBehaviour _nullRoomBehaviour = new NullRoomBehaviour();

        /// <summary>
        /// Searches children, including this object, on each access, and returns only active doors.
        /// </summary>
        public IEnumerable<Door> doors
        {
            get { return GetComponentsInChildren<Door>(); }
        }

        private Transform _tr;

        [HideInInspector] public LabyrinthSystem labyrinthSystem;
	
		/// <summary>
		/// Stays empty rather than null when there is no Enemies child, so callers can iterate and
		/// check Length.
		/// </summary>
		public EnemyDefinition[] enemyDefinitions { get; private set; } = new EnemyDefinition[0];
		public IRoomCustomBehaviour customBehaviour { get; private set; } = _nullRoomBehaviour;

        /// <summary>
        /// Unlike doors, this includes inactive terminals.
        /// </summary>
        public IEnumerable<LabyrinthComputerInteractiveElement> computer
        {
            get
            {
                return GetComponentsInChildren<LabyrinthComputerInteractiveElement>(includeInactive: true);
            }
        }

        /// <summary>
        /// CameraLimits needs children named Top, Right, Bottom and Left, and RoomSystem reads all
        /// four on every room change.
        /// </summary>
        public Transform TopLimit
        {
            get { return Limits.Find(n: "Top"); }
        }

        public Transform RightLimit
        {
            get { return Limits.Find(n: "Right"); }
        }

        public Transform BottomLimit
        {
            get { return Limits.Find(n: "Bottom"); }
        }

        public Transform LeftLimit
        {
            get { return Limits.Find(n: "Left"); }
        }

        /// <summary>
        /// Without a StartPosition child, the player starts 7 units below the room origin; a room
        /// at (0, 0, 0) gives (0, -7, 0).
        /// </summary>
        public Vector3 startPosition
        {
            get
            {
                Transform sceneStart = transform.Find(n: "StartPosition");
                return sceneStart
                    ? sceneStart.position
                    : transform.position + new Vector3(x: 0,
                        y: -7);
            }
        }

        private Transform Limits
        {
            get { return transform.Find(n: "CameraLimits"); }
        }

        /// <summary>
        /// 11.25 counts as a map zoom of 1 in GetMapZoomSize.
        /// </summary>
        public float cameraOrthographicSize = NORMAL_ORTHOGRAPHIC_SIZE;

        /// <summary>
        /// Node counts (width by depth) given to the A* graph on room entry.
        /// </summary>
        public Vector2Int gridGraphSize = new Vector2Int(x: 90,
            y: 50);
        private const float NORMAL_ORTHOGRAPHIC_SIZE = 11.25f;
        private const float WIDTH = 40f;
        private const float HEIGHT = 22.5f;

        private void Awake()
        {
			_tr = transform;
            foreach (var door in doors)
            {
                door.room = this;
            }

            // An interface lookup finds any component implementing IRoomCustomBehaviour. If none
            // exists, the shared null behaviour stays.
            var customBehaviour = GetComponent<IRoomCustomBehaviour>();
            if (customBehaviour != null)
            {
                this.customBehaviour = customBehaviour;
            }

            var enemiesTransform = _tr.Find("Enemies");
            // With no Enemies child the array stays empty, so SetStatus never starts combat in
            // this room.
            if (!enemiesTransform) return;
            enemyDefinitions = enemiesTransform.GetComponentsInChildren<EnemyDefinition>(true);
        }

        internal void OnAboutToUseDoor(Door door)
        {
            LabyrinthSystem.OnAboutToUseDoor(door);
        }

        internal void OnUsedDoor(Door door)
        {
            labyrinthSystem.OnUsedDoor(door);
        }

        /// <summary>
        /// The camera starts at the room origin. For _2x1 and _2x2 rooms it moves 60 units left for
        /// a left door or right for a right door. For example, a _2x1 room at (100, 0) entered by a
        /// left door puts the camera at (40, 0). A null door keeps the origin.
        /// </summary>
        internal Vector3 GetCameraPosition(Door door)
        {
            var cameraPosition = _tr.position;
            if (!door)
                return cameraPosition;
            
            switch (schema)
            {
                case Schema._1x1:
                    return cameraPosition;

                case Schema._2x1 or Schema._2x2:
                    if (!door)
                        return cameraPosition;
                    if (door.IsLeft)
                        cameraPosition -= new Vector3(x: 60,
                            y: 0);
                    if (door.IsRight)
                        cameraPosition += new Vector3(x: 60,
                            y: 0);
                    return cameraPosition;
            }

            return cameraPosition;
        }

        /// <summary>
        /// Ratio of this room's camera size to the normal size; a size of 22.5 gives 2.
        /// </summary>
        public float GetMapZoomSize()
        {
            return cameraOrthographicSize / NORMAL_ORTHOGRAPHIC_SIZE;
        }
    }
}
