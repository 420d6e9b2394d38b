/*
 * Lists the reasons a combo can be cancelled, with NONE used as the default reason.
 */
namespace Game.Combat.Player.Scripts.ComboSystem
{
    public enum CancelReasons
    {
        NONE,
        NO_HIT,
        TIME,
        MOVEMENT,
        JUMP
    }
}
