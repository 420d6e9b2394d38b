namespace Game.Combat
{
    /// <summary>
    /// The side a fighter or a hit is on. None is hostile to every team, NotTargetable can't be hit
    /// by a team's attack.
    /// </summary>
    public enum Team
    {
        None,
        Player,
        Enemy,
        Team2,
        NotTargetable
    }
}
