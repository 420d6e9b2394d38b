/*
 * Lists the kinds of effect an animation trigger can ask the player's combat code for, from
 * collider toggles and forces to sounds and screen shake.
 */
namespace Game.Combat.Player.AnimationTriggers
{
    public enum TriggerType
    {
        ColliderToggle,
        Speed,
        AddPhysicForce,
        SetPhysicForce,
        OverrideGravity,
        ResetGravity,
        ChangeAttackId,
        NotifyEvent,
        ToggleStrongHit,
        Pause,
        Displace,
        Flash,
        Invulnerable,
        PlaySound,
        GhostTrailToggle,
        ShakeScreen
    }
}
