using System;
using System.Collections.Generic;
using System.IO;
using StoryNodesTool;
using UnityEngine;

namespace Start.Scenes
{
    /// <summary>
    /// The story nodes tool's example: a "StoryNodes" object with the functions, the creator, the
    /// importer (holding Data/StoryNodesExample.json as its TextAsset), the execution manager and
    /// the variables; the importer's Import makes the node objects, as the editor does. A Reader
    /// plays the player's part, and each executed node is printed from the tool's "ExecutedNode"
    /// event.
    /// </summary>
    public static class StoryNodesExample
    {
        public const string Name = "StoryNodesExample";

        public static void Register()
        {
            EngineLoop.AddScene(Name, () => Build(Story()));
        }

        public static TextAsset Story()
        {
            var text = File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "Data", Name + ".json"));
            return new TextAsset(text) { name = Name };
        }

        /// <summary>Builds the scene for a story file whose start node is "operator1".</summary>
        public static StoryNodesImporter Build(TextAsset story)
        {
            StoryNodesEventManager.StartListening("ExecutedNode", Print);
            var go = new GameObject("StoryNodes");
            go.AddComponent<StoryNodesFunctions>();
            go.AddComponent<StoryNodesGameObjectCreator>();
            var importer = go.AddComponent<StoryNodesImporter>();
            importer.jsonFiles = new[] { story };
            go.AddComponent<StoryNodesExecutionManager>();
            go.AddComponent<StoryNodesVariables>();
            importer.Import();
            go.AddComponent<Reader>().startNode = go.transform.Find("operator1").gameObject;
            return importer;
        }

        static void Print(StoryNodesEvent e)
        {
            var node = StoryNodesFunctions.instance.GeNodeComponentByOperatorName(e.sender).GetStoryNode();
            var line = node.nodeType + " " + e.sender + " (" + node.description + ")";
            if (e.eventInfo is StoryNodesTextInfo text)
                line += ": " + text.speaker + " says the text under " + text.text;
            else if (e.eventInfo is List<string> options)
                line += ": type 1 to " + options.Count + " for " + string.Join(", ", options);
            else if (e.eventInfo is List<StoryNodeAction> actions)
                line += ": " + string.Join(", ", actions.ConvertAll(a => a.variableName + " is now " + StoryNodesVariables.instance.GetVariableString(a.variableName)));
            else if (node.nodeType == "SwitchNode")
                line += e.eventInfo is StoryNodesCondition c ? ": " + c.variableName + " " + c.variableValue + " holds" : ": no condition holds";
            Debug.Log(line);
        }

        /// <summary>
        /// The player: starts the story at its start node, reads on past each text node, one a
        /// frame, and at a choice picks the option whose number key is typed (standard input, as
        /// Start types keys).
        /// </summary>
        public class Reader : MonoBehaviour
        {
            public GameObject startNode;

            void Start()
            {
                StoryNodesExecutionManager.instance.StartStoryNodesExecution(startNode);
            }

            void Update()
            {
                var manager = StoryNodesExecutionManager.instance;
                var node = manager.GetCurrentActiveNode();
                if (node == null) return;
                if (node.nodeType == "TextNode") manager.GoToNextNode("");
                else if (node.nodeType == "ChoiceNode")
                {
                    for (int option = 1; option <= 9; option++)
                        if (Input.GetKeyDown((KeyCode)((int)KeyCode.Alpha0 + option))) manager.SelectOptionInChoiceNode(option);
                }
            }
        }
    }
}
