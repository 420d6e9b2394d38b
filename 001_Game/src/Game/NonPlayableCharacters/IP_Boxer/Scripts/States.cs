/*
 * String names of the boxer's states, shared by Brain and the states so that SetState calls and
 * name comparisons use one spelling. The first group holds targeting, movement and defence states,
 * and the second holds attacks and their follow-ups.
 */
namespace Game.NonPlayableCharacters.IP_Boxer.Scripts
{
    public class States
    {
        //Decision states
        public const string SEEKING_TARGET = "SeekingTarget";
        public const string CHASE = "Chase";
        public const string APPROACH = "Approach";
        public const string MOVE_AROUND = "MoveAround";
        public const string WAIT = "Wait";
        public const string ROAM = "Roam";
        public const string COVER = "Cover";
        public const string MOVE_BACK = "MoveBack";

        //Combat States
        public const string PUNCH_ATTACK = "PunchAttack";
        public const string UPPERCUT_ATTACK = "UpperCut";
        public const string MOVEMENT_PUNCH = "MovementPunch";
        public const string MOVEMENT_PUNCH_SUCCESS = "MovementPunchSuccess";
        public const string APPROACH_SCREEN_CENTER = "ApproachScreenCenter";
    }
}
