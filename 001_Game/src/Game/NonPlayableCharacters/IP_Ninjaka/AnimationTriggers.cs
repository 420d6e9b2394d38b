namespace Game.NonPlayableCharacters.IP_Ninjaka
{
    /// <summary>
    /// Names of the animation triggers that the jump shot's states wait for.
    /// </summary>
    public static class AnimationTriggers
    {
        public const string VerticalJumpStarted = "VerticalJumpStarted";
        public const string JumpShotTrigger = "JumpShotTrigger";
    }
}
