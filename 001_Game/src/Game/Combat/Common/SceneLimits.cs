/*
 * Finds the walls around a point by linecasting 100 units left, right, up and down against wall
 * masks from CombatLayers, and returns the hit coordinates as a Bounds. Where no wall is hit
 * within that distance, the limit is set 20 units from the point instead.
 */
using UnityEngine;

namespace Game.Combat.Common
{
    public static class SceneLimits
    {
        private const int FAR = 100;
        private const int NOT_NEAR = 20;


        /// <summary>
        /// The centre is left at zero. For example, from (5, 0) with a wall at x 12 and none to the
        /// left, right is 12 and left is -15.
        /// </summary>
        public static Bounds Get(Vector2 oldPos, Vector2 newPos = new Vector2(), bool checkInvisibleWall = false)
            => new Bounds(
                LeftLimit(oldPos, newPos, checkInvisibleWall), 
                RightLimit(oldPos, newPos, checkInvisibleWall), 
                TopLimit(oldPos, newPos, checkInvisibleWall),
                BottomLimit(oldPos, newPos, checkInvisibleWall), Vector2.zero);

        private static float TopLimit(Vector2 originalPos, Vector2 newPos, bool checkInvisibleWall)
        {
            var hit = CheckLimit(originalPos, new Vector2(originalPos.x, originalPos.y + FAR), checkInvisibleWall);
            // hit == false uses RaycastHit2D's bool conversion, which is false when no collider
            // was struck.
            return hit == false ? originalPos.y + NOT_NEAR : hit.point.y;
        }
        
        private static float BottomLimit(Vector2 originalPos, Vector2 newPos, bool checkInvisibleWall)
        {
            var hit = CheckLimit(originalPos, new Vector2(originalPos.x, originalPos.y - FAR), checkInvisibleWall);
            return hit == false ? originalPos.y - NOT_NEAR : hit.point.y;
        }
        
        private static float LeftLimit(Vector2 originalPos, Vector2 newPos, bool checkInvisibleWall)
        {
            var hit = CheckLimit(originalPos, new Vector2(originalPos.x - FAR, originalPos.y), checkInvisibleWall);
            return hit == false ? originalPos.x - NOT_NEAR : hit.point.x;
        }

        private static float RightLimit(Vector2 originalPos, Vector2 newPos, bool checkInvisibleWall)
        {
            var hit = CheckLimit(originalPos, new Vector2(originalPos.x + FAR, originalPos.y), checkInvisibleWall);
            return hit == false ? originalPos.x + NOT_NEAR : hit.point.x;
        }

        private static RaycastHit2D CheckLimit(Vector2 startPos, Vector2 endPos, bool checkInvisibleWall)
        {
            // Invisible air-hit walls stop the line only when asked for; otherwise walls and
            // scenario colliders do.
            var layer = checkInvisibleWall ? CombatLayers.INVISIBLE_PLUS_ALL_WALLS_MASK : CombatLayers.WALL_PLUS_SCENARIO_MASK;
            return Physics2D.Linecast(startPos, endPos, layer);
        }
    }
}
