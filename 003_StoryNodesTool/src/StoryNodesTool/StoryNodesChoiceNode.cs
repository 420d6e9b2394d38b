/*
 * Represents a story choice. On execution it broadcasts its option list, and the execution manager
 * later records the player's pick through SetSelectedOption. The manager then follows the output
 * connector named after that index.
 */
using System.Collections.Generic;
using UnityEngine;

namespace StoryNodesTool
{
    [System.Serializable]
    public class StoryNodesChoiceNode : StoryNodes {
        private int selectedOption;
        public List<string> choiceNodeOptions = new List<string>();


        public StoryNodesChoiceNode(string nodeId, string nodeDescription, List<string> optionsList, string operatorId, string filename)
                 : base(nodeId, "ChoiceNode", nodeDescription, operatorId, filename)
        {
            // Keeps the caller's list itself, not a copy, so later changes to that list show up in
            // the node's available options.
            choiceNodeOptions = optionsList;

        }

        public override void ExecuteStoryNode()
        {
            StoryNodesEvent storyNodesEvent = new StoryNodesEvent(operatorId, true, choiceNodeOptions);
            StoryNodesEventManager.TriggerEvent("ExecutedNode", storyNodesEvent);
            StoryNodesEventManager.TriggerEvent("ExecutedChoiceNode", storyNodesEvent);

        }

        public int GetSelectedOption()
        {
            return selectedOption;
        }
        public void SetSelectedOption(int optionNumber)
        {
            selectedOption = optionNumber;
        }
        public List<string> GetAvailableOptions()
        {
            return choiceNodeOptions;
        }
    }

}
