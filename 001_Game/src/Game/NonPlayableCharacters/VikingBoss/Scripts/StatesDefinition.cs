/*
 * String names for the Viking boss's states, including movement, melee and counter attacks, fury,
 * jumping, rock spawning, charging, and the dwarf pick, cradle, align, throw and catch states.
 */
using UnityEngine;

namespace Game.NonPlayableCharacters.VikingBoss.Scripts
{
    public static class StatesDefinition
    {
        /// <summary>
        /// SEEKING_TARGET through ROAM hold the same values as in the other NPC state tables, such
        /// as the axe and shield vikings.
        /// </summary>
        public const string SEEKING_TARGET = "SeekingTarget";
        public const string CHASE = "Chase";
        public const string APPROACH = "Approach";
        public const string MOVE_AROUND = "MoveAround";
        public const string WAIT = "Wait";
        public const string ROAM = "Roam";
        public const string MELEE_ATTACK = "MeleeAttack";
        public const string COUNTER_ATTACK = "CounterAttack";
        public const string INCREASE_FURY = "IncreaseFury";
        public const string JUMP_IN_THE_AIR = "JumpInTheAir";
        public const string SPAWN_ROCKS = "SpawnRocks";
        public const string CHARGE = "Charge";
        public const string ALIGN_TO_THROW_DWARF = "AlignToThrowDwarf";
        public const string THROW_DWARF = "ThrowDwarf";
        public const string GO_TO_PICK_DWARF = "GoToPickDwarf";
        public const string CRADLE_DWARF = "CradleDwarf";
        public const string CATCH_DWARF = "CatchDwarf";
    }
}
