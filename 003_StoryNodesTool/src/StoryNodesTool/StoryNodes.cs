/*
 * Defines the serializable base record for story nodes and the action node, which changes story
 * variables when it runs. Each action holds a variable name and a value string made of an
 * operator, a space and an operand, possibly wrapped in quotes. ExecuteActions splits that string
 * through StoryNodesFunctions, chooses a plain text store, a random roll, or an int, float or text
 * operation, and writes the result through StoryNodesVariables. After all actions have run, it
 * raises ExecutedNode and then ExecutedActionNode with the same event object.
 */
using System.Collections.Generic;
using System;
using UnityEngine;
namespace StoryNodesTool
{
    /// <summary>
    /// Base record shared by node types. Subclass constructors pass their fixed type name, such as
    /// "ActionNode", as nodeType.
    /// </summary>
    [Serializable]
    public class StoryNodes
    {
        public string nodeId;
        public string nodeType;
        public string description;
        public string operatorId;
        public string fileName;


        public StoryNodes(string node_id, string node_type, string node_description, string operator_id, string file_name)
        {
            nodeId = node_id;
            nodeType = node_type;
            operatorId = operator_id;
            description = node_description;
            fileName = file_name;
        }
        /// <summary>
        /// Does nothing here; the action node overrides it to run its actions.
        /// </summary>
        public virtual void ExecuteStoryNode()
        {

        }
        public virtual void GetyNodeName()
        {

        }
    }
    #region CLASScondition
    /// <summary>
    /// One action entry, whose variableValue holds the imported operator and operand text, for
    /// example "+ 5" with or without surrounding quotes.
    /// </summary>
    [Serializable]
    public class StoryNodeAction
    {
        public string variableName;
        public string variableValue;
    }
    #endregion
    #region ACTIONS NODE
    [Serializable]
    public class StoryNodesActionNode : StoryNodes
    {
        public List<StoryNodeAction> actionsList = new List<StoryNodeAction>();


        /// <summary>
        /// Keeps a reference to the caller's list, replacing the field's initial empty list.
        /// </summary>
        public StoryNodesActionNode(string nodeId, string nodeDescription, List<StoryNodeAction> actionsList, string operatorId, string filename) : base(nodeId, "ActionNode", nodeDescription, operatorId, filename)
        {
            this.actionsList = actionsList;
        }
        public override void ExecuteStoryNode()
        {
            ExecuteActions();
        }

        /// <summary>
        /// Actions run in list order, and each one reads the variables left by those before it.
        /// </summary>
        void ExecuteActions()
        {
            int intVariableValue;
            float floatVariableValue;
            for (int i = 0; i < actionsList.Count; i++)
            {
                // GetVarOperator returns the first space-separated token without quotes, or an
                // empty string when the value contains no space. Example: "\"+ 5\"" gives "+",
                // while "\"gold\"" gives "".
                string actionOperator = StoryNodesFunctions.instance.GetVarOperator(actionsList[i].variableValue).Replace("\"", "");
                bool isInt = false;
                bool isFloat = false;

                Debug.Log("EJECUTAMOS ACTION::" + actionsList[i].variableName + "//" + actionsList[i].variableValue);
                // With no operator, the whole value is stored as text, and SetVariable removes its
                // quotes.
                if (actionOperator == "")
                {
                    StoryNodesVariables.instance.SetVariable(actionsList[i].variableName, actionsList[i].variableValue);
                    continue;
                }
                else if (actionOperator.Equals("?"))
                {
                    // Random roll: the second token, with quotes removed, must look like
                    // "min-max". Example: "? 1-6" calls Random.Range(1, 6), which for ints returns
                    // 1 through 5. A missing '-' or a non-numeric bound throws.
                    string rangeValue = StoryNodesFunctions.instance.GetVarValue(actionsList[i].variableValue.Split(' ')[1]);//Con el 1 hará referencia al valor a ganar
                    string[] rangeRandom = rangeValue.Split('-');
                    int rangeMax = int.Parse(rangeRandom[1]);
                    int valueResult = UnityEngine.Random.Range(int.Parse(rangeRandom[0]), rangeMax);
                    StoryNodesVariables.instance.SetVariable(actionsList[i].variableName, valueResult);
                    continue;
                }

                // A non-empty operator means the value contains a space, so index 1 exists. The
                // token is tried as an int first, so "5" takes the int path and "2.5" the float
                // path; only the text up to the next space is parsed, so "+ 5 6" uses 5.
                isInt = Int32.TryParse(actionsList[i].variableValue.Split(' ')[1].Replace("\"", ""), out intVariableValue);
                isFloat = float.TryParse(actionsList[i].variableValue.Split(' ')[1].Replace("\"", ""), out floatVariableValue);


                if (isInt)
                {
                    ExecuteActionOperation(actionsList[i].variableName, intVariableValue, actionOperator);
                    continue;
                }
                else if (isFloat)
                {
                    ExecuteActionOperation(actionsList[i].variableName, floatVariableValue, actionOperator);
                    continue;
                }
                else
                {
                    // Text operations get the raw value after the first space, with quotes
                    // removed, so the operator part is not included.
                    ExecuteActionOperation(actionsList[i].variableName, actionsList[i].variableValue.Substring(actionsList[i].variableValue.IndexOf(' ') + 1).Replace("\"", ""), actionOperator);
                    continue;
                }
            }
            // Raised once, after every action has run, with success set to true and the full
            // action list.
            StoryNodesEvent storyNodesEvent = new StoryNodesEvent(operatorId, true, this.actionsList);
            StoryNodesEventManager.TriggerEvent("ExecutedNode", storyNodesEvent);
            StoryNodesEventManager.TriggerEvent("ExecutedActionNode", storyNodesEvent);
        }

        /// <summary>
        /// Integer arithmetic on the stored value; a missing or non-numeric variable reads as 0.
        /// Division truncates toward zero, so stored 7 with "/ 2" stores 3, and a zero operand
        /// throws DivideByZeroException. "=" and any other operator both store the operand as is.
        /// </summary>
        void ExecuteActionOperation(string variableName, int variableValue, string actionOperator)
        {
            int storedValue = StoryNodesVariables.instance.GetVariableInt(variableName);
            int result;
            if (actionOperator.Equals("+"))
            {
                result = storedValue + variableValue;
                StoryNodesVariables.instance.SetVariable(variableName, result);
                return;
            }
            else if (actionOperator.Equals("-"))
            {
                result = storedValue - variableValue;
                StoryNodesVariables.instance.SetVariable(variableName, result);
                return;
            }
            else if (actionOperator.Equals("*"))
            {
                result = storedValue * variableValue;
                StoryNodesVariables.instance.SetVariable(variableName, result);
                return;
            }
            else if (actionOperator.Equals("/"))
            {
                result = storedValue / variableValue;
                StoryNodesVariables.instance.SetVariable(variableName, result);
                return;
            }
            else if (actionOperator.Equals("="))
            {
                result = variableValue;
                StoryNodesVariables.instance.SetVariable(variableName, result);
                return;
            }
            else
            {
                result = variableValue;
                StoryNodesVariables.instance.SetVariable(variableName, result);
                return;
            }

        }
        /// <summary>
        /// Float version of the same rules. Dividing by zero gives infinity or NaN instead of
        /// throwing.
        /// </summary>
        void ExecuteActionOperation(string variableName, float variableValue, string actionOperator)
        {
            float storedValue = StoryNodesVariables.instance.GetVariableFloat(variableName);
            float result;
            if (actionOperator.Equals("+"))
            {
                result = storedValue + variableValue;
                StoryNodesVariables.instance.SetVariable(variableName, result);
                return;
            }
            else if (actionOperator.Equals("-"))
            {
                result = storedValue - variableValue;
                StoryNodesVariables.instance.SetVariable(variableName, result);
                return;
            }
            else if (actionOperator.Equals("*"))
            {
                result = storedValue * variableValue;
                StoryNodesVariables.instance.SetVariable(variableName, result);
                return;
            }
            else if (actionOperator.Equals("/"))
            {
                result = storedValue / variableValue;
                StoryNodesVariables.instance.SetVariable(variableName, result);
                return;
            }
            else if (actionOperator.Equals("="))
            {
                result = variableValue;
                StoryNodesVariables.instance.SetVariable(variableName, result);
                return;
            }
            else
            {
                result = variableValue;
                StoryNodesVariables.instance.SetVariable(variableName, result);
                return;
            }
        }
        /// <summary>
        /// Text version: "=" replaces the stored text, "." appends to it, and anything else also
        /// replaces it. Example: stored "ab" with ". cd" stores "abcd".
        /// </summary>
        void ExecuteActionOperation(string variableName, string variableValue, string actionOperator)
        {
            string storedValue = StoryNodesVariables.instance.GetVariableString(variableName); 
            string result;
            if (actionOperator.Equals("="))
            {
                result = variableValue;
                StoryNodesVariables.instance.SetVariable(variableName, result);
                return;
            }
            else if (actionOperator.Equals("."))
            {
                result = storedValue + variableValue;
                StoryNodesVariables.instance.SetVariable(variableName, result);
                return;
            }
            else
            {
                result = variableValue;
                StoryNodesVariables.instance.SetVariable(variableName, result);
                return;
            }
        }
    }//FIN STORYNODEACTIONNODE
    #endregion
}
