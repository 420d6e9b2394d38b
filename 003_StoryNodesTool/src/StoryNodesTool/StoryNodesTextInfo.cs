/*
 * Event payload holding a text node's text and its speaker.
 */
using UnityEngine;
namespace StoryNodesTool
{
    [System.Serializable]
    public class StoryNodesTextInfo
    {
        public string text = "";
        public string speaker = "";
    }
}
