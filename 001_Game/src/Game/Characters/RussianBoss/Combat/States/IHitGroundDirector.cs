namespace Game.Characters.RussianBoss.Combat.States
{
    /// <summary>
    /// The hit-ground machine, told by its child states as the boss lands, hits the ground,
    /// takes damage and frees its arm.
    /// </summary>
    public interface IHitGroundDirector
    {
        void OnLandingPointSet();
        void OnGroundHit();
        void OnDamageReceived(int damage);
        void OnArmExtracted();
    }
}
