/*
 * String names for the IP boss's states, covering target seeking, katana, area, air-area, second,
 * run and slide attacks, movement, disappearing, jumps, teleport and fast chase.
 */
using UnityEngine;

namespace Game.NonPlayableCharacters.IP_Boss
{
    public static class StatesDefinition
    {
        public const string SEEKING_TARGET = "SeekingTarget";
        public const string KATANA_ATTACK = "KatanaAttack";
        public const string AREA_ATTACK = "AreaAttack";
        public const string AIR_AREA_ATTACK = "AirAreaAttack";
        public const string SECOND_ATTACK = "SecondAttack";
        public const string RUN_ATTACK = "RunAttack";
        public const string SLIDE_ATTACK = "SlideAttack";
        public const string CHASE = "Chase";
        public const string APPROACH = "Approach";
        public const string MOVE_AROUND = "MoveAround";
        public const string WAIT = "Wait";
        public const string ROAM = "Roam";
        /// <summary>
        /// The value is spelled Dissapear, and any comparison against the literal must use this
        /// exact spelling.
        /// </summary>
        public const string DISAPPEAR = "Dissapear";
        public const string JUMP_EVADE = "JumpEvade";
        public const string JUMP_ALIGN = "JumpAlign";
        public const string JUMP_BACK = "JumpBack";
        public const string TELEPORT = "Teleport";
        public const string FAST_CHASE = "FastChase";
    }
}
