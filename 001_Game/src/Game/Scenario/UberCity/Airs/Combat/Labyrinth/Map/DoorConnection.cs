/*
 * Pairs two doors so the map can show the link between them.
 */
using UnityEngine;

namespace Game.Scenario.UberCity.Airs.Combat.Labyrinth.Map
{
    public class DoorConnection : MonoBehaviour
    {
        public System.Door door1;
        public System.Door door2;
    }
}
