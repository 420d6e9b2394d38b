/*
 * A process-wide string that the story line validator appends quest and objective text keys to,
 * one per line.
 */
namespace Game.Quests
{
    public class QuestKeys
    {
        public static string keys = "";
    }
}
