/*
 * Receives the MinorNotification that is being closed.
 */
namespace Game.Notifications
{
    public interface IMinorNotificationFlowHandler
    {
        void OnClose(MinorNotification minorNotification);
    }
}
