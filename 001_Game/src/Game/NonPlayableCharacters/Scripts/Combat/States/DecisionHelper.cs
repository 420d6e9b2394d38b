/*
 * Static spatial queries for NPC combat decisions: how crowded a point is with attacking NPCs,
 * whether positions are in reach or on the same plane, whether a straight line reaches the
 * target's feet, and where a position lies relative to the screen bounds, plus gizmo drawing for
 * circles and ellipses. The attacker count reuses one shared buffer, so each call overwrites the
 * previous call's hits.
 */
using UnityEngine;
using Game.Combat;
using Game.Combat.Common;
using Game.Combat.Common.Scripts;
using Game.Scripts.Components;
using NonPlayableCharacters.Combat;
using Bounds = Game.Combat.Common.Bounds;

namespace Game.NonPlayableCharacters.Scripts.Combat.States
{
    public static class DecisionHelper
    {
        /// <summary>
        /// CircleCastNonAlloc fills at most these ten entries, so colliders beyond the tenth are
        /// never examined.
        /// </summary>
        private static readonly RaycastHit2D[] _hits = new RaycastHit2D[10];
        private const float NEAR_CIRCLE_ENEMIES_RADIUS = 10f; 
        private const int NUM_MAX_ATTACKERS = 3;

        /// <summary>
        /// Count the numbers of attackers in a circle around a gameobject. The counting includes the requester gameobject.
        /// </summary>
        /// <param name="requesterSelector">The object that want to know if are already max attackers.</param>
        /// <param name="centerPosition">The position of the computation circle.</param>
        public static bool MaxNumbersOfAttackersAround(Selector requesterSelector, Vector3 centerPosition)
        {
            // The requester's own hit is kept in the count and skipped by reference below.
            int hitCount = Physics2D.CircleCastNonAlloc(
                centerPosition,
                NEAR_CIRCLE_ENEMIES_RADIUS,
                Vector2.zero,
                _hits,
                100f,
                CombatLayers.FEET_MASK);
            
            if (hitCount <= 1) // Only include the requester gameobject
                return false;
            
            int attackersCount = 0;
            // Checks every hit; the requester is skipped by reference below.
            for (int i = 0; i < hitCount; i++)
            {
                var hit = _hits[i];
                var feet = hit.collider.GetComponent<Feet>();
                if (!feet) continue;

                var selector = feet.combatSelector;
                // Colliders without a combat selector, the requester itself and selectors that are
                // not characters are ignored.
                if (selector == null || selector == requesterSelector || !selector.IsCharacter)
                    continue;

                // A combat machine of any other type gives null here and is never counted.
                var combatStateMachine = (feet.combatSelector.CombatStateMachine as NpcCombatFSM);
                
                if(combatStateMachine && combatStateMachine.IsAttacking())
                    attackersCount++;
            }

            // For example, three attacking NPCs in the circle besides the requester give true, and
            // two give false.
            return attackersCount >= NUM_MAX_ATTACKERS;
        }

        /// <summary>
        /// Returns the angle of the vector from destination to source in degrees, from -180 to 180;
        /// source (0,1) and destination (0,0) give 90.
        /// </summary>
        public static float GetDirectionDegrees(Vector3 source, Vector3 destination)
        {
            float deltaX = source.x - destination.x;
            float angle = Mathf.Atan2(source.y - destination.y, deltaX);
            return Mathf.Rad2Deg * angle;
        }

        /// <summary>
        /// The vertical gap is ignored; the reach distance itself counts as in reach.
        /// </summary>
        public static bool CanReach(Vector3 sourcePos, Vector3 targetPos, float reachDistance)
        {
            return Mathf.Abs(targetPos.x - sourcePos.x) <= reachDistance;
        }

        public static bool SamePlane(Vector3 sourcePos, Vector3 targetPos, float samePlaneDistance = 0.5f)
        {
            return Mathf.Abs(targetPos.y - sourcePos.y) < samePlaneDistance;
        }

        public static bool CanTargetBeReachedInStraightLine(Selector actorSelector, Selector targetSelector)
        {
            LayerMask layerMask = CombatLayers.FEET_MASK;
            // The actor's own feet are switched off for the linecast so that they are not the
            // first collider hit, and are switched back on straight after.
            actorSelector.Feet.SetCollisionEnabledStatus(false);
            RaycastHit2D hit = Physics2D.Linecast(
                actorSelector.Position,
                targetSelector.Position,
                layerMask);
            actorSelector.Feet.SetCollisionEnabledStatus(true);
            if (!hit) return false;
            var hitCollider = hit.collider;
            // Only the first feet collider hit is checked, so any other character standing between
            // actor and target makes this false.
            if (!hitCollider.CompareTag("Feet")) return false;
            var feet = hitCollider.GetComponent<Feet>();
            return feet == targetSelector.Feet;
        }

        public static bool ToFarFromScreenCenter(Vector3 currentPosition, float farThreshold = 10)
        {
            return Vector3.Distance(ScreenBounds.Get().center, currentPosition) > farThreshold;
        }

        public static bool InsideScreenBounds(this Vector3 currentPosition, float hDistance = 0, float vDistance = 0)
        {
            Bounds bounds = ScreenBounds.Get();
            // With top above bottom, positive distances shrink the bounds inward on each side and
            // negative ones enlarge them.
            bounds = new Bounds(bounds.left + hDistance, bounds.right - hDistance, bounds.top - vDistance,
                bounds.bottom + vDistance, bounds.center);
            return bounds.Contains(currentPosition);
        }

        /// <summary>
        /// Returns true if there is any obstacle between source and target positions.
        /// </summary>
        public static bool IsThereAnyObstacleInBetween(Vector3 sourcePos, Vector3 targetPos, int layerMask)
        {
            // The RaycastHit2D result converts to true when any collider on the mask lies on the
            // line.
            return Physics2D.Linecast(sourcePos, targetPos, layerMask);
        }

        public static void DrawGizmoCircle(Vector3 center, int radius, Color color)
        {
            DrawGizmoEllipse(center, radius, radius, color);
        }

        public static void DrawGizmoEllipse(Vector3 pos, float radiusX, float radiusY, Color color)
        {
            Vector3 prevPos = Vector3.zero;
            Vector3 newPos = Vector3.zero;
            Gizmos.color = color;
            for (var i = 0; i < 360; ++i)
            {
                // The -90 shift makes i = 0 start at (radiusX, 0); consecutive points are joined
                // one degree apart.
                int j = i - 90;

                newPos.x = Mathf.Sin(Mathf.Deg2Rad * -j) * radiusX;
                newPos.y = Mathf.Cos(Mathf.Deg2Rad * -j) * radiusY;

                // The first point has no predecessor, so lines begin at the second point.
                if (i > 0)
                {
                    Gizmos.DrawLine(prevPos + pos, newPos + pos);
                }

                prevPos = newPos;
            }
        }
    }
}
