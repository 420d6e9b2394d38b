/*
 * String names for the BatGirl NPC's states: target seeking, static and jump attacks, chasing and
 * approaching, moving around, waiting, roaming, and approaching the screen centre.
 */
using UnityEngine;

namespace Game.NonPlayableCharacters.IP_BatGirl
{
    public static class States
    {
        public const string SEEKING_TARGET = "SeekingTarget";
        public const string STATIC_ATTACK = "StaticAttack";
        public const string JUMP_ATTACK = "JumpAttack";
        public const string CHASE = "Chase";
        public const string APPROACH = "Approach";
        public const string MOVE_AROUND = "MoveAround";
        public const string WAIT = "Wait";
        public const string ROAM = "Roam";
        public const string APPROACH_SCREEN_CENTER = "ApproachScreenCenter";
    }
}
