/*
 * Distance tests between two positions: reach compares only the horizontal gap (inclusive), while
 * same-plane compares only the vertical gap against a strict threshold, half a unit by default.
 */
using Game.Events;
using UnityEngine;


namespace Game.NonPlayableCharacters.Scripts.Combat
{
    public static class AttackHelper
    {
        public static bool CanReach(Vector3 targetPos, Vector3 actorPos, float reachDistance)
        {
            return Mathf.Abs(targetPos.x - actorPos.x) <= reachDistance;
        }

        public static bool SamePlane(Vector3 targetPos, Vector3 actorPos, float samePlaneDistance = 0.5f)
        {
            return Mathf.Abs(targetPos.y - actorPos.y) < samePlaneDistance;
        }
    }
}
