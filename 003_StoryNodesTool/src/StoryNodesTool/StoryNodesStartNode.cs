/*
 * Start node that checks a list of variable conditions before a story begins. StoryNodesFunctions
 * splits each condition's stored value into an operator and a value. The value is classed as int,
 * float or string, and the matching check is called. Execution reports in one event whether every
 * condition held, and the node does not move on to another node itself.
 */
using System.Collections.Generic;
using UnityEngine;

namespace StoryNodesTool
{
    /// <summary>
    /// Pairs a variable name with a value string that also encodes the comparison operator; the
    /// switch node reuses it for its outputs.
    /// </summary>
    [System.Serializable]
    public class StoryNodesCondition
    {
        public string variableName;
        public string variableValue;
        
    }
    [System.Serializable]
    public class StoryNodesStartNode : StoryNodes {
        public List<StoryNodesCondition> startNodeConditions = new List<StoryNodesCondition>() ;
        public string conditionOperator;

        
        public StoryNodesStartNode( string nodeId, string nodeDescription, List<StoryNodesCondition> conditionsList, string operatorId, string filename) 
                 : base( nodeId, "StartNode", nodeDescription, operatorId, filename)
        {
            startNodeConditions = conditionsList;
           
        }

        public List<StoryNodesCondition> GetStartConditions()
        {
            return startNodeConditions;
        }

        //Check the condition:
        private bool CheckCondition(StoryNodesCondition condition)
        {
            string conditionOperator = StoryNodesFunctions.instance.GetVarOperator(condition.variableValue);
            string conditionValueString = StoryNodesFunctions.instance.GetVarValue(condition.variableValue);
            int conditionValueInt;
            // Int is tried first, so "5" takes the int path even though it would also parse as a
            // float, while "2.5" fails as int and uses the float path.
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
              
                // Strings are checked without an operator, and the value is passed first with the
                // variable name second.
                return StoryNodesFunctions.instance.CheckStringCondition(conditionValueString, condition.variableName);


            }
            
        }

        //Execute Start Node
        public override void ExecuteStoryNode()
        {
            // Starts true, so an empty condition list counts as satisfied; the loop stops at the
            // first failed condition.
            bool allConditionsSatisfies = true;
            for (int i = 0; i < startNodeConditions.Count; i++)
            {
                if (CheckCondition(startNodeConditions[i]) == false)
                {
                    allConditionsSatisfies = false;
                    break;
                }
            }
            StoryNodesEvent storyNodesEvent = new StoryNodesEvent(operatorId, allConditionsSatisfies, null);
            StoryNodesEventManager.TriggerEvent("ExecutedNode", storyNodesEvent);
        }
    }

}
