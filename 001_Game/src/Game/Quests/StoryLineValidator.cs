/*
 * Checks a story line's quest data and collects readable error messages instead of throwing.
 * Execute clears the previous errors and then checks that each quest's stepMin does not fall
 * inside the previous quest's range. It then checks each quest's step bounds and its objective
 * steps. As a side effect, every quest and objective text key visited is appended to
 * QuestKeys.keys, which this class never clears, so each run appends again. Every message is
 * prefixed with the story line name, and when coloredText is set, values are wrapped in orange
 * rich-text color tags.
 */
using System.Collections.Generic;
using Game.Quests;

namespace Game.Quests
{
    public class StoryLineValidator
    {
        private readonly StoryLine _storyLine;
        private readonly List<string> _errors = new List<string>();
        /// <summary>
        /// When true, OrangeText wraps inserted values in color tags; otherwise values are inserted
        /// as plain text.
        /// </summary>
        private readonly bool _coloredText;

        public StoryLineValidator(StoryLine storyLine, bool coloredText = false)
        {
            _storyLine = storyLine;
            _coloredText = coloredText;
        }

        /// <summary>
        /// A live list that each Execute call clears and refills, so a caller holding a reference
        /// sees it change.
        /// </summary>
        public List<string> errors => _errors;

        public void Execute()
        {
            // Clearing first makes the list reflect only this run.
            _errors.Clear();
            ValidateQuestProperties();
        }

        private void ValidateQuestProperties()
        {
            var questsProperty = _storyLine.quests;
            var count = questsProperty.Length;

            // The sorting check returns early when there are no quests.
            ValidateQuestStoryStepsSorting(questsProperty);

            for (var i = 0; i < count; i++)
            {
                var quest = questsProperty[i];
                var stepMin = quest.stepMin;
                var stepMax = quest.stepMax;
                QuestKeys.keys += quest.questNameTextKey + "\n";
                QuestKeys.keys += quest.questDescriptionTextKey + "\n";
                var stepMinValue = stepMin;
                var stepMaxValue = stepMax;

                // Equal values pass this check. With stepMin 5 and stepMax 3, an error is added.
                if (stepMinValue > stepMaxValue)
                {
                    var questId = quest.id;
                    var error = $"The quest {questId} stepMin({stepMinValue}) value is higher or equal than the stepMax value({stepMaxValue})";
                    AddError(error);
                }

                // The bound checks are independent, so one quest can produce several errors.
                if (stepMinValue < 0)
                {
                    var questId = quest.id;
                    AddError($"The step min of {OrangeText(questId)}({stepMin}) is below zero");
                }
                
                if (stepMaxValue < 0)
                {
                    var questId = quest.id;
                    AddError($"The step max of {OrangeText(questId)}({stepMax}) is below zero");
                }
                

                // Objectives are checked per quest, after that quest's own bounds.
                ValidateQuestObjectives(quest);
            }
        }

        /// <summary>
        /// Each objective's storyStep must lie within the quest's stepMin and stepMax, both
        /// inclusive, and steps must strictly increase along the array.
        /// </summary>
        private void ValidateQuestObjectives(Quest quest)
        {
            var count = quest.objectives.Length;
            var questStepMin = quest.stepMin;
            var questStepMax = quest.stepMax;
            
            for (var i = 0; i < count; i++)
            {
                var objective = quest.objectives[i];
                var storyStepValue = objective.storyStep;
                var questId = quest.id;
                QuestKeys.keys += objective.nameTextKey + "\n";
                QuestKeys.keys += objective.descriptionTextKey + "\n";

                // Validate objective step value limits
                if (storyStepValue < questStepMin || storyStepValue > questStepMax)
                {
                    var error = $"The story objective at index " +
                                $"{OrangeText(i)} of the quest " +
                                $"{OrangeText(questId)} " +
                                $"is invalid because the storyStep property value " +
                                $"({OrangeText(storyStepValue)}) is not between the " +
                                $"stepMin({OrangeText(questStepMin)})" +
                                $" and stepMax ({OrangeText(questStepMax)} quest values)";
                    AddError(error);
                }
                
                // Validate Sorting
                if (i == 0) continue;

                var prevStoryStep = quest.objectives[i - 1].storyStep;
                // The order must be strictly increasing. Steps 2, 4, 4 flag index 2.
                if (storyStepValue > prevStoryStep) continue;

                var error2 = $"The story objective at index <color=orange>{i}</color> of the quest {OrangeText(questId)} has a invalid " +
                             $"storyStep value ({OrangeText(storyStepValue)}) because is lower or equal than the value of the previous objective at index {OrangeText(i-1)}" +
                             $" with value ({OrangeText(prevStoryStep)})";
                    
                AddError(error2);
            }
        }

        /// <summary>
        /// Compares each quest only with the one just before it, carrying that quest's range in
        /// stepMin and stepMax, with both bounds inclusive. For example, after a range of 0 to 5, a
        /// next stepMin of 5 errors and 6 passes. A next stepMin of 2 after a range of 5 to 10 also
        /// passes, since only the start falling inside the previous range is checked.
        /// </summary>
        private void ValidateQuestStoryStepsSorting(Quest[] questsProperty)
        {
            var count = questsProperty.Length;
            if (count == 0) return;
            var firstQuest = questsProperty[0];
            var stepMin = firstQuest.stepMin;
            var stepMax = firstQuest.stepMax;
            
            for (var i = 1; i < count; i++)
            {
                var quest = questsProperty[i];
                var questStepMin = quest.stepMin;
                var questStepMax = quest.stepMax;

                if (questStepMin >= stepMin && questStepMin <= stepMax)
                {
                    var questName = quest.id;
                    var prevQuestName = firstQuest.id;
                    var error = $"stepMin value of {OrangeText(questName)} ({questStepMin}) is inside the range of {OrangeText(prevQuestName)} steps ({stepMin}-{stepMax})";
                    AddError(error);
                }

                // The range is carried forward, so the next iteration compares against this quest.
                stepMin = questStepMin;
                stepMax = questStepMax;
            }
            
        }

        private void AddError(string error)
        {
            // The story line asset name prefixes every message, so errors from several story lines
            // can share one list.
            var errorMsg = $"{_storyLine.name}: " + error;
            _errors.Add(errorMsg);
        }

        /// <summary>
        /// The int overload converts to a string and applies the same coloring rule.
        /// </summary>
        private string OrangeText(int text) => OrangeText(text.ToString());
        private string OrangeText(string text)
        {
            return _coloredText ? $"<color=orange>{text}</color>" : text;
        }
    }
}
