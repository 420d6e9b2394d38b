namespace Game.Combat.Damage
{
    /// <summary>
    /// Damage of an attack by its kind, read as an int; an NPC's explosion does what the
    /// exploding NPCs' own explosion does by default.
    /// </summary>
    public enum AttackType
    {
        NpcDamage = 6
    }
}
