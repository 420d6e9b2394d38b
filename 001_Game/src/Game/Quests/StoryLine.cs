/*
 * An asset holding an ordered quest array. On enable it sets each quest's storyLine back to this
 * asset, which is how a quest reaches its story line.
 */
using UnityEngine;

namespace Game.Quests
{
    [CreateAssetMenu(fileName = "StoryLine", menuName = "ScrapRiders/Quests/StoryLine", order = 2)]
    public class StoryLine : ScriptableObject
    {
        public Quest[] quests;

        private void OnEnable()
        {
            foreach (var quest in quests)
            {
                quest.storyLine = this;
            }
        }
    }
}
