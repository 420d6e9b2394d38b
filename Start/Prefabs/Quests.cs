using Game.Quests;
using Game.Scripts.Components;
using UnityEngine;

namespace Start.Prefabs
{
    /// <summary>
    /// The quests as the game holds them: a QuestsContentIndex of story lines named after the
    /// story steps they follow, each quest with its step range and objectives (text keys of
    /// StreamingAssets/ENG_quests.json), loaded as assets are, so each StoryLine's OnEnable hands
    /// its quests their line; and the QuestNotifier that announces a quest whose last objective
    /// the story step completes.
    /// </summary>
    public static class Quests
    {
        public static QuestsContentIndex Index()
        {
            var index = ScriptableObject.CreateInstance<QuestsContentIndex>();
            index.storyLines = new[]
            {
                Line("main", Quest("main_letter", 0, 2, (1, "read_letter"))),
                Line("mechanic", Quest("mechanic_lamp", 0, 3, (1, "lend_screwdriver"), (2, "screwdriver_back"))),
            };
            return index;
        }

        /// <summary>The notifier, with the quest and objective icons (blank placeholders).</summary>
        public static void Notifier(QuestsContentIndex index)
        {
            var notifier = new GameObject("QuestNotifier").AddComponent<QuestNotifier>();
            notifier.questContentIndex = index;
            notifier.questIconSprite = Resources.Load<Sprite>("Quests/QuestIcon");
            notifier.objectiveIconSprite = Resources.Load<Sprite>("Quests/ObjectiveIcon");
        }

        static StoryLine Line(string name, params Quest[] quests)
        {
            var asset = ScriptableObject.CreateInstance<StoryLine>();
            asset.quests = quests;
            var line = Object.Instantiate(asset);
            line.name = name;
            return line;
        }

        static Quest Quest(string id, int stepMin, int stepMax, params (int step, string key)[] objectives)
        {
            return new Quest
            {
                id = id, stepMin = stepMin, stepMax = stepMax,
                questNameTextKey = "quest_" + id + "_name", questDescriptionTextKey = "quest_" + id + "_description",
                objectives = System.Array.ConvertAll(objectives, o => new Objective
                {
                    storyStep = o.step, nameTextKey = "objective_" + o.key + "_name", descriptionTextKey = "objective_" + o.key + "_description",
                }),
            };
        }
    }
}
