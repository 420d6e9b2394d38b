/*
 * Tests the story nodes tool by building its example scene on a story JSON and recording, in run
 * order, the sender of every "ExecutedNode" event. Story and Node assemble that JSON as text:
 * operators keyed by id, plus links from an operator's connector to the target's input_1.
 * Execution and variables live in the StoryNodesExecutionManager and StoryNodesVariables
 * singletons, which the tests read after stepping frames. Type waits for a choice and presses its
 * number key.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using Start.Scenes;
using StoryNodesTool;
using UnityEngine;
using Xunit;

namespace Tests.StoryNodesTool
{
    /// <summary>The story nodes tool through the example scene: import, execution, actions, switches, variables.</summary>
    public class StoryNodesToolTests
    {
        StoryNodesImporter importer;
        List<string> log;
        /// <summary>
        /// xUnit builds a new instance for each test, so this starts empty every time; the switch
        /// test builds several times and clears it itself.
        /// </summary>
        readonly List<string> executed = new List<string>();

        /// <summary>Builds the example scene on a story, recording each executed node.</summary>
        void Build(TextAsset story)
        {
            // With the invariant culture, values such as 2.5 and 3.75 are parsed and written with
            // a dot, whatever the machine's locale.
            CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
            // The new world drops the last test's listeners: this one listens from the scene's start.
            log = Engine.Start(() =>
            {
                StoryNodesEventManager.StartListening("ExecutedNode", e => executed.Add(e.sender));
                importer = StoryNodesExample.Build(story);
            });
        }

        /// <summary>Types each option's number key once the story waits at a choice, then lets it run on.</summary>
        static void Type(params int[] options)
        {
            foreach (var option in options)
            {
                // Waits at most 60 frames for a ChoiceNode; with no active node, ?. yields null,
                // which counts as not a choice.
                for (int i = 0; i < 60 && StoryNodesExecutionManager.instance.GetCurrentActiveNode()?.nodeType != "ChoiceNode"; i++) EngineLoop.Frame();
                // The digit keys are consecutive from Alpha0, so option 3 gives Alpha3.
                var key = (KeyCode)((int)KeyCode.Alpha0 + option);
                Input.Press(key);
                EngineLoop.Frame();
                Input.Release(key);
                EngineLoop.Frame();
            }
            // Twenty frames let the story run on past the last choice.
            EngineLoop.Frames(20);
        }

        /// <summary>A story of operators with the given fields, linked "from>connector>to".</summary>
        static TextAsset Story(string operators, params string[] links)
        {
            // Each link "from>connector>to" is split on '>': for example, "operator1>output_1>act"
            // gives fromOperator operator1, fromConnector output_1 and toOperator act.
            var linkJson = links.Select(l => l.Split('>')).Select(l =>
                "{\"fromOperator\":\"" + l[0] + "\",\"fromConnector\":\"" + l[1] + "\",\"toOperator\":\"" + l[2] + "\",\"toConnector\":\"input_1\"}");
            return new TextAsset("{\"operators\":{" + operators + "},\"links\":[" + string.Join(",", linkJson) + "]}") { name = "story" };
        }

        static string Node(string id, string type, string fields = "")
        {
            // Fields go straight after description, so they must begin with a comma. Node("end",
            // "EndNode") gives {"node_type":"EndNode","node_id":"end","description":""}.
            return "\"" + id + "\":{\"node_type\":\"" + type + "\",\"node_id\":\"" + id + "\",\"description\":\"\"" + fields + "}";
        }

        static StoryNodes NodeOf(Transform t)
        {
            return t.GetComponent<StoryNodesComponent>().GetStoryNode();
        }

        [Fact]
        public void ImportMakesOneDisabledNodeObjectPerOperatorNamedByItsId()
        {
            Build(StoryNodesExample.Story());
            var children = Enumerable.Range(0, importer.transform.childCount).Select(i => importer.transform.GetChild(i)).ToList();
            // The children keep the operators' order: operator1 to operator10.
            Assert.Equal(Enumerable.Range(1, 10).Select(i => "operator" + i), children.Select(c => c.name));
            Assert.All(children, c => Assert.Equal(c.name, NodeOf(c).operatorId));
            Assert.All(children, c => Assert.False(c.GetComponent<StoryNodesComponent>().enabled));
            Assert.Equal(new[] { "StartNode", "TextNode", "ChoiceNode", "TextNode", "TextNode", "ActionNode", "SwitchNode", "TextNode", "TextNode", "EndNode" },
                children.Select(c => c.GetComponent<StoryNodesComponent>().nodeType));
            Assert.Equal(new[] { "operator3option_0", "operator3option_1" }, ((StoryNodesChoiceNode)NodeOf(children[2])).choiceNodeOptions);
            var action = ((StoryNodesActionNode)NodeOf(children[5])).actionsList.Single();
            // The action's value keeps its JSON quotes at import.
            Assert.Equal(("gold", "\"+ 10\""), (action.variableName, action.variableValue));
            Assert.Equal("Guide", ((StoryNodesTextNode)NodeOf(children[1])).speaker);

            // Importing again leaves ten children, so a re-import adds no duplicates.
            importer.Import();
            Assert.Equal(10, importer.transform.childCount);
        }

        [Fact]
        public void TheStoryWalksTextAndChoiceAndFollowsTheFirstOption()
        {
            Build(StoryNodesExample.Story());
            Type(1);
            // Option 1 leads to operator4 and skips operator5. The action adds 10 gold, the switch
            // then takes operator8, and no node is active after the end.
            Assert.Equal(new[] { "operator1", "operator2", "operator3", "operator4", "operator6", "operator7", "operator8", "operator10" }, executed);
            Assert.Equal("10", StoryNodesVariables.instance.storyNodesVariables["gold"]);
            Assert.Null(StoryNodesExecutionManager.instance.GetCurrentActiveNode());
        }

        [Fact]
        public void AnOptionWithoutALinkRepeatsTheChoiceAndTheSecondOptionTakesTheSwitchFallback()
        {
            Build(StoryNodesExample.Story());
            // Option 3 has no link, so the choice runs again; option 2 leads through operator5 to
            // the switch's fallback, operator9.
            Type(3, 2);
            Assert.Equal(new[] { "operator1", "operator2", "operator3", "operator3", "operator5", "operator7", "operator9", "operator10" }, executed);
        }

        [Fact]
        public void ActionsRunInOrderWithEachOperator()
        {
            // Worked through: a is 7, +5 gives 12, -2 gives 10, *3 gives 30, and /4 gives 7, kept
            // as a whole number. f is 1.5 × 2.5 = 3.75, ". there" appends to "hi" without a space,
            // and "? 3-4" is expected to leave 3.
            var actions = new[] { "a:= 7", "a:+ 5", "a:- 2", "a:* 3", "a:/ 4", "f:= 1.5", "f:* 2.5", "s:hi", "s:. there", "r:? 3-4" };
            // Each action becomes a numbered entry such as "0":{"a":"= 7"}, and the numbers keep
            // them in order.
            var fields = string.Join(",", actions.Select((a, i) => "\"" + i + "\":{\"" + a.Split(':')[0] + "\":\"" + a.Split(':')[1] + "\"}"));
            Build(Story(Node("operator1", "StartNode", ",\"conditions\":{}") + "," + Node("act", "ActionNode", ",\"actions\":{" + fields + "}") + "," + Node("end", "EndNode"),
                "operator1>output_1>act", "act>output_1>end"));
            EngineLoop.Frames(2);
            Assert.Equal(new[] { "operator1", "act", "end" }, executed);
            var variables = StoryNodesVariables.instance.storyNodesVariables;
            Assert.Equal(new[] { "7", "3.75", "hithere", "3" }, new[] { variables["a"], variables["f"], variables["s"], variables["r"] });
        }

        [Fact]
        public void ASwitchTakesTheFirstConditionThatHoldsElseTheOutputAfterTheLast()
        {
            // Condition i leads to output_i, and output_6, after the last condition, is the
            // fallback.
            var conditions = new[] { "v:< 2", "v:<= 3", "v:> 9", "v:>= 8", "v:5", "name:bob" };
            var fields = string.Join(",", conditions.Select((c, i) => "\"" + i + "\":{\"" + c.Split(':')[0] + "\":\"" + c.Split(':')[1] + "\"}"));
            var ends = Enumerable.Range(0, 7).Select(i => Node("end" + i, "EndNode"));
            var story = Story(Node("operator1", "StartNode", ",\"conditions\":{}") + "," + Node("switch", "SwitchNode", ",\"conditions\":{" + fields + "}") + "," + string.Join(",", ends),
                new[] { "operator1>output_1>switch" }.Concat(Enumerable.Range(0, 7).Select(i => "switch>output_" + i + ">end" + i)).ToArray());
            // For example, v=3 fails "< 2" but holds "<= 3", giving end1, and v=8 fails "> 9" but
            // holds ">= 8", giving end3. A v of 6 with name bob passes the name test for end5;
            // without bob nothing holds, giving end6.
            foreach (var (v, name, end) in new[] { ("1", "", "end0"), ("3", "", "end1"), ("10", "", "end2"), ("8", "", "end3"), ("5", "", "end4"), ("6", "bob", "end5"), ("6", "", "end6") })
            {
                executed.Clear();
                Build(story);
                // Set after Build but before any frame is stepped, so the switch sees these
                // values.
                StoryNodesVariables.instance.SetVariable("v", v);
                StoryNodesVariables.instance.SetVariable("name", name);
                EngineLoop.Frames(2);
                Assert.Equal(new[] { "operator1", "switch", end }, executed);
            }
        }

        [Fact]
        public void VariablesAreKeptAsTextWithoutQuotesAndMissingOnesBecomeZero()
        {
            Build(StoryNodesExample.Story());
            var variables = StoryNodesVariables.instance;
            variables.SetVariable("n", 4);
            variables.SetVariable("x", 2.5f);
            // Quotes are stripped from both the key and the value, so this is stored as t = word.
            variables.SetVariable("\"t\"", "\"word\"");
            Assert.Equal(new[] { "4", "2.5", "word" }, new[] { "n", "x", "t" }.Select(k => variables.storyNodesVariables[k]));
            Assert.Equal((4, 2.5f), (variables.GetVariableInt("n"), variables.GetVariableFloat("x")));

            // Reading a missing variable returns "" or 0 and also stores "0" under its name, as
            // the next asserts show.
            Assert.Equal("", variables.GetVariableString("m"));
            Assert.Equal(0, variables.GetVariableInt("k"));
            Assert.Equal(new[] { "0", "0" }, new[] { "m", "k" }.Select(k => variables.storyNodesVariables[k]));

            // "word" cannot be read as an int, so the result is 0 and an error line is logged.
            Assert.Equal(0, variables.GetVariableInt("t"));
            Assert.Contains("Error: There has been an error trying to get the variable: t", log);
        }

        [Fact]
        public void AnUnknownNodeTypeIsLoggedAndGetsNoObject()
        {
            Build(Story(Node("operator1", "StartNode", ",\"conditions\":{}") + "," + Node("odd", "MysteryNode")));
            Assert.Contains("Error: Error importing node_type: MysteryNode", log);
            // The unknown node gets no child object, and the import carries on.
            Assert.Null(importer.transform.Find("odd"));
        }

        [Fact]
        public void AStartNodeWhoseConditionFailsEndsTheStoryThereAndOnlyAStartNodeCanStartOne()
        {
            // Gold is missing at the start, so it reads as 0 and the ">= 10" condition fails.
            var story = Story(Node("operator1", "StartNode", ",\"conditions\":{\"0\":{\"gold\":\">= 10\"}}") + "," + Node("end", "EndNode"), "operator1>output_1>end");
            Build(story);
            EngineLoop.Frames(2);
            // The failed start still counts as executed, then the story ends there with its
            // component disabled.
            Assert.Equal(new[] { "operator1" }, executed);
            Assert.False(importer.transform.Find("operator1").GetComponent<StoryNodesComponent>().enabled);

            // Starting from a node that is not a start node returns false and runs nothing.
            Assert.False(StoryNodesExecutionManager.instance.StartStoryNodesExecution(importer.transform.Find("end").gameObject));
            Assert.Equal(new[] { "operator1" }, executed);

            StoryNodesVariables.instance.SetVariable("gold", 10);
            Assert.True(StoryNodesExecutionManager.instance.StartStoryNodesExecution(importer.transform.Find("operator1").gameObject));
            // With gold at 10, the story runs from start to end inside this call; no frames are
            // stepped before the assert.
            Assert.Equal(new[] { "operator1", "operator1", "end" }, executed);
        }

        [Fact]
        public void DividingByZeroInAnActionStopsTheStoryAtTheAction()
        {
            Build(Story(Node("operator1", "StartNode", ",\"conditions\":{}") + "," + Node("act", "ActionNode", ",\"actions\":{\"0\":{\"a\":\"/ 0\"}}") + "," + Node("end", "EndNode"),
                "operator1>output_1>act", "act>output_1>end"));
            EngineLoop.Frames(2);
            // The action fails with the exception, so act never reaches executed and the end is
            // never run.
            Assert.Equal(new[] { "operator1" }, executed);
            Assert.Contains(log, l => l.Contains("DivideByZeroException"));
            // The failed action stays the active node.
            Assert.Equal("act", StoryNodesExecutionManager.instance.GetCurrentActiveNode().name);
        }
    }
}
