/*
 * String names for the Ninjaka NPC's states: target seeking, jump-shot attack, chase, approach,
 * moving around, waiting, roaming, and approaching the screen centre.
 */
using UnityEngine;

namespace Game.NonPlayableCharacters.IP_Ninjaka
{
    public static class States
    {
        public const string SEEKING_TARGET = "SeekingTarget";
        public const string JUMP_SHOT_ATTACK = "JumpShotAttack";
        public const string CHASE = "Chase";
        public const string APPROACH = "Approach";
        public const string MOVE_AROUND = "MoveAround";
        public const string WAIT = "Wait";
        public const string ROAM = "Roam";
        public const string APPROACH_SCREEN_CENTER = "ApproachScreenCenter";
    }
}
