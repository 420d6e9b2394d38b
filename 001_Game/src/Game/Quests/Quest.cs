/*
 * Serializable quest data checked against one story step value. A quest is visible inside a step
 * range, and each objective counts as completed from its own step onward.
 */
using UnityEngine;

namespace Game.Quests
{
    [System.Serializable]
    public class Quest
    {
        public string id;
        public int stepMin;
        public int stepMax;
        public string questNameTextKey;
        public string questDescriptionTextKey;
        public Objective[] objectives;
        
        public StoryLine storyLine {get; internal set;}

        public bool IsVisibleWithStepValue(int step)
        {
            // The upper bound is exclusive. With stepMin 3 and stepMax 7, steps 3 to 6 show the
            // quest and step 7 does not.
            return step >= stepMin && step < stepMax;
        }
    }
    
    [System.Serializable]
    public class Objective
    {
        public int storyStep;
        public string nameTextKey;
        public string descriptionTextKey;

        public bool IsCompletedWithStepValue(int step)
        {
            return step >= storyStep;
        }
    }
}
