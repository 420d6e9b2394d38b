/*
 * String names for the axe viking's states: target seeking, melee and thrown axe attacks, chase,
 * overpass, moving away, approach, moving around, waiting and roaming.
 */
using UnityEngine;

namespace Game.NonPlayableCharacters.Viking_AxeMan.Scripts
{
    public static class StatesDefinition
    {
        public const string SEEKING_TARGET = "SeekingTarget";
        public const string MELEE_AXE_ATTACK = "MeleeAxeAttack";
        public const string THROW_AXE_ATTACK = "ThrowAxeAttack";
        public const string CHASE = "Chase";
        public const string OVERPASS = "Overpass";
        public const string MOVE_AWAY = "MoveAway";
        public const string APPROACH = "Approach";
        public const string MOVE_AROUND = "MoveAround";
        public const string WAIT = "Wait";
        public const string ROAM = "Roam";
    }
}
