/*
 * Empty MonoBehaviour component that declares no fields or methods of its own.
 */
using UnityEngine;

namespace Game.Scenario.BakersFarm.DumpSite.Scripts
{
    public class Container : MonoBehaviour
    {
    }
}
