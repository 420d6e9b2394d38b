using Game.Combat;
using Game.NonPlayableCharacters.Scripts.Combat;

namespace Game.NonPlayableCharacters.BW_Boss.Scripts
{
    /// <summary>
    /// What the boss's own states ask of its brain beyond any NPC brain: the target's selector
    /// and the end of the high jump.
    /// </summary>
    public interface BW_Boss_Brain : INpcCombatBrain
    {
        Selector GetTargetSelector();

        void OnJumpInTheAirFinished();
    }
}
