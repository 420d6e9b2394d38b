/*
 * Marks the end of a story path: it reports its execution and then clears the manager's active
 * node.
 */
using UnityEngine;

namespace StoryNodesTool
{
    [System.Serializable]
    public class StoryNodesEndNode : StoryNodes
    {
       
        public StoryNodesEndNode(string nodeId, string nodeDescription, string operatorId, string filename)
                 : base(nodeId, "EndNode", nodeDescription, operatorId, filename)
        {
            
        }

        public override void ExecuteStoryNode()
        {
            StoryNodesEvent storyNodesEvent = new StoryNodesEvent(operatorId, true, null);
            StoryNodesEventManager.TriggerEvent("ExecutedNode", storyNodesEvent);
            // Set directly because SetCurrentActive ignores null, and with no active node
            // GoToNextNode does nothing.
            StoryNodesExecutionManager.instance.currentActiveNode = null;
        }

        
    }

}
