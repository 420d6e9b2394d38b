/*
 * Offers three camera shake presets, which raise the first two ShakeCamera arguments from low to
 * strong. It also offers a method that spawns a random strong-hit effect at this object's
 * position, facing its own direction.
 */
using Game.Combat;
using static Game.Combat.Selectors.Pools.Effects;

using UnityEngine;

namespace Game.Common.InGameCinematics
{
    public class InGameCinematicHelper : MonoBehaviour
    {
        public void ShakeLow()
        {
            Feedback.ShakeCamera(15, 10, 0.1f, 0.5f);
        }

        public void ShakeMiddle()
        {
            Feedback.ShakeCamera(20, 15, 0.1f, 0.5f);
        }

        public void ShakeStrong()
        {
            Feedback.ShakeCamera(30, 20, 0.1f, 0.5f);
        }

        public void SpawnStrongHitEffect()
        {
            var tr = transform;
            var pos = tr.position;
            StrongHits.SpawnRandomAt(pos, pos.y, Facing.GetDirOf(tr));
        }
    }
}
