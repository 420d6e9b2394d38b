/*
 * Text node holding a line of story text and its speaker; execution packs both into a
 * StoryNodesTextInfo payload for listeners.
 */
using UnityEngine;

namespace StoryNodesTool
{
    [System.Serializable]
    public class StoryNodesTextNode : StoryNodes {
        public string longText;
        public string speaker;


        public StoryNodesTextNode(string nodeId, string nodeDescription, string nodeText, string nodeSpeaker, string operatorId, string filename)
            : base(nodeId, "TextNode", nodeDescription, operatorId, filename)
        {
            longText = nodeText;
            speaker = nodeSpeaker;

        }

        public string GetLongText()
        {
            return longText;
        }

        public string GetSpeaker()
        {
            return speaker;
        }

        public override void ExecuteStoryNode()
        {
            StoryNodesTextInfo textInfo = new StoryNodesTextInfo();
            textInfo.text = GetLongText();
            textInfo.speaker = GetSpeaker();
            StoryNodesEvent storyNodesEvent = new StoryNodesEvent(operatorId, true, textInfo);
            // The same event object is triggered twice, first for ExecutedTextNode listeners and
            // then for the general ExecutedNode listeners.
            StoryNodesEventManager.TriggerEvent("ExecutedTextNode", storyNodesEvent);
            StoryNodesEventManager.TriggerEvent("ExecutedNode", storyNodesEvent);

        }


    }
}
