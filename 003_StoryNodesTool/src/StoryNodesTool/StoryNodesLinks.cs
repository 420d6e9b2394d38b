/*
 * Serializable record of one graph link: the operator and connector a connection leaves from, the
 * operator and connector it reaches, and the file it belongs to.
 */
using UnityEngine;

namespace StoryNodesTool
{
    [System.Serializable]
    public class StoryNodesLinks
    {
        public string fromOperator = "";
        public string fromConnector = "";
        public string toOperator = "";
        public string toConnector = "";
        public string filename = "";

        public StoryNodesLinks(string newFromOperator, string newFromConnector, string newToOperator, string newToConnector, string newFilename)
        {
            fromConnector = newFromConnector;
            fromOperator = newFromOperator;
            toConnector = newToConnector;
            toOperator = newToOperator;
            filename = newFilename;
        }
    }
}
