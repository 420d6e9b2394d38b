/*
 * Shows a localized minor notification, optionally with the picture named by pictureName, which
 * defaults to empty.
 */
using Game.Notifications;
using Services.Audio;

public class EffectLaunchMinorNotification : Effect
{
    
    public string notificationText;
    public string pictureName = "";

    public override void LaunchEffect()
    {
        string text = LocalizationManager.GetLocalizedValue(notificationText);
        NotificationsManager.instance.LaunchMinorNotification(text, pictureName);
    }
}
