/*
 * Listens for story step updates and shows a minor notification when a quest is finished by that
 * step. A quest counts as finished when its last objective was not complete under the previous
 * step value but is complete under the new one. The notification shows the localized quest name
 * with the quest icon.
 */
using Game.Events;
using Game.Notifications;
using Game.Quests;
using Outriders.Events;
using UnityEngine;
using Event = Outriders.Events.Event;

namespace Game.Scripts.Components {
  public class QuestNotifier : MonoBehaviour {
    public QuestsContentIndex questContentIndex;

    public Sprite objectiveIconSprite;

    public Sprite questIconSprite;

    private void Awake() {
      // Subscribes in Awake, so notifications follow this object from its first frame.
      EventQueue.instance.AddListener("Story_Step_Updated", OnQuestUpdated);
    }

    private void OnQuestUpdated(Event eventData) {
      // The event payload must be a StoryStepUpdated, or this cast throws.
      var storyStepUpdatedEvent = (StoryStepUpdated)eventData.data;
      StoryLine regionByFile = questContentIndex.GetStoryLineByName(storyStepUpdatedEvent.storyLine);

      if(regionByFile == null) {
        return;
      }

      foreach(Quest quest in regionByFile.quests) {
        for(int i = 0, i2 = quest.objectives.Length; i < i2; ++i) {
          Objective objective = quest.objectives[i];
          bool completedInPrevStep = objective.IsCompletedWithStepValue(storyStepUpdatedEvent.previousValue);
          bool completedInCurrentStep = objective.IsCompletedWithStepValue(storyStepUpdatedEvent.newValue);

          // Only the last objective can pass; with three objectives only i = 2 is checked, and
          // only on its transition to complete.
          if(completedInPrevStep || !completedInCurrentStep || i != quest.objectives.Length - 1) {
            continue;
          }

          string localizedValue = LocalizationManager.GetLocalizedValue(quest.questNameTextKey);
          NotificationsManager.instance.LaunchMinorNotification(localizedValue, questIconSprite);
        }
      }
    }
  }
}
