/*
 * Event payloads for movement moments. Step and Land carry the world point, facing direction and
 * character involved, while Dodge carries only the point and facing direction. Each one is filled
 * through an internal SetProperties call.
 */
using Game.Combat;
using UnityEngine;

namespace Game.Events
{
    public class Step
    {
        public Vector3 Point { get; private set; }
        /// <summary>
        /// The facing direction is an integer passed through unchanged from the caller.
        /// </summary>
        public int FacingDir { get; private set; }
        public GameCharacter GameCharacter { get; private set; }

        internal void SetProperties (Vector3 point, int facingDir, GameCharacter character)
        {
            Point = point;
            FacingDir = facingDir;
            GameCharacter = character;
        }
    }

    public class Dodge
    {
        public Vector3 Point { get; private set; }
        public int FacingDir { get; private set; }

        internal void SetProperties(Vector3 point, int facingDir)
        {
            Point = point;
            FacingDir = facingDir;
        }
    }

    public class Land
    {
        public Vector3 Point { get; private set; }
        public int FacingDir { get; private set; }
        public GameCharacter GameCharacter { get; private set; }

        internal void SetProperties(Vector3 point, int facingDir, GameCharacter character)
        {
            Point = point;
            FacingDir = facingDir;
            GameCharacter = character;
        }
    }
}
