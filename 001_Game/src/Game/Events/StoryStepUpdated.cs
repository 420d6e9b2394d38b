/*
 * Event data naming a story line and its step before and after.
 */
namespace Game.Events
{
    public class StoryStepUpdated
    {
        public string storyLine;
        public int previousValue;
        public int newValue;
    }
}
