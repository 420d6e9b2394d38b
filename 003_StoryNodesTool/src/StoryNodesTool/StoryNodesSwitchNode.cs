/*
 * Switch node that picks an output by testing its conditions in order. It fires
 * PreviousSwitchExecution before testing and ExecutedNode with the winning condition afterwards.
 * It then asks the execution manager to follow the chosen output, so unlike the start node it
 * advances the story itself.
 */
using System.Collections.Generic;
using UnityEngine;

namespace StoryNodesTool
{
    [System.Serializable]
    public class StoryNodesSwitchNode : StoryNodes
    {
        public List<StoryNodesCondition>  switchNodeOutputs = new List<StoryNodesCondition>();
        private string conditionOperator;
       
      

        public StoryNodesSwitchNode(string nodeId, string nodeDescription, List<StoryNodesCondition> outputsList, string operatorId, string filename)
                 : base(nodeId, "SwitchNode", nodeDescription, operatorId, filename)
        {
            switchNodeOutputs = outputsList;

        }


        //Execute Switch Node
        public override void ExecuteStoryNode()
        {
            StoryNodesEvent previousSwitchNodeEvent = new StoryNodesEvent(operatorId, false, switchNodeOutputs); //onExecutedNode BEFORE CHECK
            StoryNodesEventManager.TriggerEvent("PreviousSwitchExecution", previousSwitchNodeEvent);
            StoryNodesCondition selectedCondition = null;
            // Defaults to one past the last index: with three conditions and no match the output
            // is "output_3", and the event carries a null condition.
            int outputSelected = switchNodeOutputs.Count;

            for (int i = 0; i < switchNodeOutputs.Count; i++)
            {
                if (CheckOutput(switchNodeOutputs[i]))
                {
                    selectedCondition = switchNodeOutputs[i]; 
                    // Outputs are zero-based, so the first matching condition selects "output_0"
                    // and later conditions are not checked.
                    outputSelected = i;
                    break;
                }
                
            }       
            StoryNodesEvent executedNodeEvent = new StoryNodesEvent(operatorId, true, selectedCondition); //onExecutedNode
            StoryNodesEventManager.TriggerEvent("ExecutedNode", executedNodeEvent);

            string outputLinkName = "output_"+outputSelected;
            StoryNodesExecutionManager.instance.GoToNextNode(outputLinkName);
            
        }

        //Check all the outputs vs the conditions
        private bool CheckOutput(StoryNodesCondition condition)
        {
            // Double quotes are stripped from both parts before parsing, so a value stored with
            // surrounding quotes, such as a quoted 10, still takes the int path.
            string conditionOperator = StoryNodesFunctions.instance.GetVarOperator(condition.variableValue).Replace("\"","");
            string conditionValueString = StoryNodesFunctions.instance.GetVarValue(condition.variableValue).Replace("\"", "");
            Debug.Log(conditionOperator);
            Debug.Log(conditionValueString);

            int conditionValueInt;
            bool isInt = int.TryParse(conditionValueString, out conditionValueInt);
            float conditionValueFloat;
            bool isFloat = float.TryParse(conditionValueString, out conditionValueFloat);
            if (isInt)
            {

                return StoryNodesFunctions.instance.CheckIntCondition(conditionOperator, conditionValueInt, condition.variableName);
            }
            else if (isFloat)
            {

                return StoryNodesFunctions.instance.CheckFloatCondition(conditionOperator, conditionValueFloat, condition.variableName);


            }
            else
            {
                // For variable names containing "function", the value is split on '-' and each
                // piece is appended after '@'. For example, name "function1" with value "a-b"
                // becomes "function1@a@b", which is passed in the value position with the literal
                // "function" as the name.
                if (condition.variableName.Contains("function"))
                {
                    string[] conditionValueSplit = conditionValueString.Split('-');
                    string variableNameToCheck = condition.variableName;
                    for (int i = 0; i < conditionValueSplit.Length; i++)
                    {
                        variableNameToCheck = variableNameToCheck + "@" + conditionValueSplit[i];
                    }
                    return StoryNodesFunctions.instance.CheckStringCondition(variableNameToCheck, "function");

                }
                else { 
                    // Same argument order as the start node's string check: value first, variable
                    // name second.
                    return StoryNodesFunctions.instance.CheckStringCondition(conditionValueString, condition.variableName);
                }

            }

        }


    }

}
