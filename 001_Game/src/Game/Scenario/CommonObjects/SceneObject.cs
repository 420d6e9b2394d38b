/*
 * Empty MonoBehaviour with no fields or behaviour of its own.
 */
using UnityEngine;

namespace Game.Scenario.CommonObjects
{
    public class SceneObject : MonoBehaviour
    {
        
    }
}
