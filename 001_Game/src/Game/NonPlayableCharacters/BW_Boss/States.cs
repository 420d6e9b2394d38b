/*
 * String names for the BW boss's states: target seeking, movement, waiting and roaming, getting
 * up, jumps, melee attacks, shots and rock spawning.
 */
namespace Game.NonPlayableCharacters.BW_Boss
{
    public static class States
    {
        public const string SEEKING_TARGET = "SeekingTarget";
        public const string APPROACH = "Approach";
        public const string MOVE_AROUND = "MoveAround";
        public const string WAIT = "Wait";
        public const string ROAM = "Roam";
        public const string CHASE = "Chase";
        public const string MOVE_BACK = "MoveBack";
        public const string GET_UP = "GetUp";
        public const string VERTICAL_JUMP = "VerticalJump";
        public const string JUMP_TO_CHASE = "JumpToChase";
        public const string JUMP_BACK = "JumpBack";
        /// <summary>
        /// The three attack values use an Attack_ prefix with an underscore, unlike the other
        /// PascalCase values.
        /// </summary>
        public const string ATTACK_CHARGE = "Attack_Charge";
        public const string ATTACK_PUNCH = "Attack_Punch";
        public const string ATTACK_HOOK = "Attack_Hook";
        public const string AIR_SHOT = "AirShot";
        public const string HORIZONTAL_SHOT = "HorizontalShot";
        public const string FIRE_SHOT = "FireShot";
        public const string SPAWN_ROCKS = "SpawnRocks";
        /// <summary>
        /// This value ends in _Prepare, a suffix the constant name lacks, so the name and the
        /// string do not match word for word.
        /// </summary>
        public const string JUMP_IN_THE_AIR = "JumpInTheAir_Prepare";
    }
}
