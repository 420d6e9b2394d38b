// Stand-in for the A* Pathfinding Project's AIDestinationSetter: keeps its agent's destination on
// a target transform, every frame.
using UnityEngine;

namespace Pathfinding
{
    /// <summary>Sets the AILerp on its GameObject to head for the target.</summary>
    public class AIDestinationSetter : MonoBehaviour
    {
        public Transform target;

        AILerp _ai;

        void OnEnable()
        {
            _ai = GetComponent<AILerp>();
        }

        void Update()
        {
            if (target != null && _ai != null) _ai.destination = target.position;
        }
    }
}
