/*
 * String names for the melee Black Warrior's states: idle, grabbed and thrown, hurt variants,
 * falling and lying in the ground, getting up, following, seeking and approaching a target, attack
 * preparation, combo, charge, uppercut, keeping distance and dead.
 */
namespace NonPlayableCharacters.MeleeBlackWarrior1.Combat.Scripts
{
    public static class MeleeStates
    {
        public const string IDLE = "Idle";

        public const string GRABBED = "Grabbed";

        public const string THROWN = "Thrown";

        public const string HURT = "Hurt";

        public const string HURT_ELECTROCUTED = "HurtElectrocuted";

        public const string FALL_DOWN = "FallDown";

        public const string FOLLOWING_TARGET = "FollowingTarget";

        public const string SEEKING_TARGET = "SeekingTarget";

        public const string PREPARE_ATTACK = "PrepareAttack";

        /// <summary>
        /// ATTACK maps to StaticCombo, a value that does not match its constant name.
        /// </summary>
        public const string ATTACK = "StaticCombo";

        public const string PREPARING_CHARGE = "PreparingCharge";

        public const string CHARGE_PUNCH = "ChargePunch";

        public const string UPPERCUT = "Uppercut";

        public const string KEEP_DISTANCE = "KeepDistance";

        public const string APPROACHING_TARGET = "ApproachingTarget";

        public const string DEAD = "Dead";

        public const string GET_UP = "GetUp";

        public const string IN_GROUND = "InGround";

        public const string HURT_IN_THE_AIR = "HurtInTheAir";
    }
}
