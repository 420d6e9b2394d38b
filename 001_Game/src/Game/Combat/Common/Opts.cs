namespace Game.Combat.Common
{
    /// <summary>
    /// How a combo runs: by itself or on presses, whether it opens with an attack, how long it waits
    /// for the next one and the idle animation between attacks.
    /// </summary>
    public struct Opts
    {
        public bool automatic;
        public bool triggerFirstAttack;
        public float timeToCancelCombo;
        public string idleAnimationName;
    }
}
