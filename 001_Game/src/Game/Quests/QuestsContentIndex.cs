/*
 * An asset listing story lines, with a linear lookup by asset name that ignores case under the
 * current culture and returns null when nothing matches.
 */
using UnityEngine;

namespace Game.Quests
{
    [CreateAssetMenu(fileName = "QuestsContentIndex", menuName = "ScrapRiders/Quests/ContentIndex", order = 1)]
    public class QuestsContentIndex : ScriptableObject
    {
        public StoryLine[] storyLines;

        public StoryLine GetStoryLineByName(string storyLineName)
        {
            foreach (var storyLine in storyLines)
            {
                // The first match wins when two names differ only in case.
                if (!string.Equals(storyLine.name, storyLineName, System.StringComparison.CurrentCultureIgnoreCase)) continue;
                return storyLine;
            }

            return null;
        }
    }
}
