/*
 * Shows a localized blocking notification, and through its callback activates a cause-and-effect
 * object chosen by id.
 */
using Game.Notifications;
using Services.Audio;
using UnityEngine;

public class EffectLaunchImportantNotification : Effect
{
    public string notificationText;
    public string causeEffect = "";

    public ImportantNotification.ButtonLabel buttonLabel = ImportantNotification.ButtonLabel.Continue;

    public override void LaunchEffect()
    {
        string text = LocalizationManager.GetLocalizedValue(notificationText);
        NotificationsManager.instance.LaunchImportantNotification(text, () =>
        {
            // The id is looked up only when the notification manager invokes this callback, not
            // when the effect launches.
            SelectorsManager.GetCauseAndEffectById(causeEffect).gameObject.SetActive(true);
        }, buttonLabel);
    }

    public override void ExecuteEffect()
    {
        base.ExecuteEffect();
    }
}
