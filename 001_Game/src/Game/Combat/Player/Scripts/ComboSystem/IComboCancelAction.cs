/*
 * Callback for a cancelled combo; when the caller omits the reason, it is NONE.
 */
namespace Game.Combat.Player.Scripts.ComboSystem
{
    public interface IComboCancelAction
    {
        void OnComboCancelled(CancelReasons reason = CancelReasons.NONE);
    }
}
