/*
 * String names for the shield viking's states: target seeking, chase, approach, moving around,
 * waiting, roaming and melee attack.
 */
using UnityEngine;

namespace Game.NonPlayableCharacters.Viking_ShieldMan.Scripts
{
    public static class StatesDefinition
    {
        public const string SEEKING_TARGET = "SeekingTarget";
        public const string CHASE = "Chase";
        public const string APPROACH = "Approach";
        public const string MOVE_AROUND = "MoveAround";
        public const string WAIT = "Wait";
        public const string ROAM = "Roam";
        public const string MELEE_ATTACK = "MeleeAttack";
    }
}
