using UnityEngine;

namespace Game.Helpers
{
    /// <summary>
    /// Allow to set a desired starting position on a GameObject
    /// By default all GameObjects have their y position to 0, but if this component is attached
    /// and a new position is stablished, it will assigne that position in the Start stage
    /// </summary>
    public class PositionAtStart : MonoBehaviour
    {
        public Vector3 position;
        
        private void Start()
        {         
            // World position, so it ignores the parent's transform, unlike LocalPositionAtStart.
            transform.position = position;
        }
    }
}
