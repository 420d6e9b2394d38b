using UnityEngine;
using System.Collections.Generic;
using StoryNodesTool;

namespace StoryNodesTool
{
    [ExecuteInEditMode]
    public class StoryNodesFunctions : MonoBehaviour
    {
        public static StoryNodesFunctions instance;
        public JSONObject jsonFileComplete;

        //This class contains all the necessary functions to read the Story Nodes file extension ".ssns"
        public List<JSONObject> jsonOperators = new List<JSONObject>(); //Operators saved in the Story Nodes file
        public List<JSONObject> jsonLinks = new List<JSONObject>(); //Links saved in the Story Nodes file


        void Awake()
        {
            // Set in Awake, and also in edit mode because of ExecuteInEditMode, so lookups work
            // before any Start runs.
            instance = this;
        }


        // Use this for initialization
        void Start()
        {
            if (instance == null)
            {
                instance = this;
            }
        }

        //Gets the operator orm Story Nodes file by the operator name in this case the operator name is the Operator id obtained from the JSON
        //Ex: operatorName: operator1, operator2, operator3....
        public JSONObject GetOperatorByName(string operatorName)
        {
            // Each operator entry is an object keyed by operator id; the first matching key across
            // all entries wins.
            for (int i = 0; i < jsonOperators.Count; i++)
            {
                foreach (string jsonOperator in jsonOperators[i].keys)
                {
                    if (jsonOperator == operatorName)
                    {
                        return (jsonOperators[i].GetField(jsonOperator));
                    }
                }
            }
            return null;
        }

        //Get if the conditon is bigger, smaller, equal...
        public string GetVarOperator(string variableValue)
        {
            // A value such as "\">= 10\"" splits into an operator and a value; a value with no
            // space has no operator, so an empty string is returned.
            string[] varValueSplit = variableValue.Split(new string[] { " " }, System.StringSplitOptions.None);
            string varOperator = "";
            if (varValueSplit.Length > 1)
            {
                varOperator = varValueSplit[0].Replace("\"","");
            }
            return varOperator;
        }

        //Get the value of the condition: the one to be evaluated true or false in relation to the variable
        public string GetVarValue(string variableValue)
        {
            // Quotes are removed before splitting, so "\"> 3\"" gives "3" and "\"red\"" gives
            // "red".
            string varvalue = variableValue.Replace("\"", "");
            string[] varValueSplit = varvalue.Split(new string[] { " " }, System.StringSplitOptions.None);
            if (varValueSplit.Length > 1)
            {
                // Only the second part is kept, so a value containing more spaces loses everything
                // after its second part.
                varvalue= varValueSplit[1];
            }
            return varvalue;
        }

        //Check if a condition int is satisfied in relation to the variable int
        public bool CheckIntCondition(string operatorName, int value, string varName)
        {
            Debug.Log(operatorName+":::"+value+"//"+ varName);
            
            // An empty or unrecognised operator falls through to the equality test at the end.
            if (operatorName.Equals("<"))
            {
                return StoryNodesVariables.instance.GetVariableInt(varName) < value;
            }
            else if(operatorName.Equals("<="))
            {
                return StoryNodesVariables.instance.GetVariableInt(varName) <= value;
            }
            else if (operatorName.Equals(">"))
            {
                return StoryNodesVariables.instance.GetVariableInt(varName) > value;

            }
            else if (operatorName.Equals(">="))
            {
                return StoryNodesVariables.instance.GetVariableInt(varName) >= value;
            }
            else
            {

                return StoryNodesVariables.instance.GetVariableInt(varName) == value;

            }
            
        }

        //Check if a condition float is satisfied in relation to the variable float
        public bool CheckFloatCondition(string operatorName, float value, string varName)
        {
            // Same operator rules as the integer check, including the equality fallback for an
            // empty operator.
            if (operatorName.Equals("<"))
            {
                return StoryNodesVariables.instance.GetVariableFloat(varName) < value;
            }
            else if (operatorName.Equals("<="))
            {
                return StoryNodesVariables.instance.GetVariableFloat(varName) <= value;
            }
            else if (operatorName.Equals(">"))
            {
                return StoryNodesVariables.instance.GetVariableFloat(varName) > value;

            }
            else if (operatorName.Equals(">="))
            {
                return StoryNodesVariables.instance.GetVariableFloat(varName) >= value;
            }
            else
            {

                return StoryNodesVariables.instance.GetVariableFloat(varName) == value;

            }

        }
        //Check if a condition String is satisfied in relation to the variable String
        public bool CheckStringCondition(string value, string varName)
        {
         
            // An exact, case-sensitive string comparison.
            return StoryNodesVariables.instance.GetVariableString(varName) == value;

        }

        //Get next operator by link
        public string GetNextOperatorFromLink(string operatorId, string output)
        {
            if (output == "")//Default output
            {
                output = "output_1";
            }
            string nextOperatorId = operatorId;
            // The break only leaves the inner loop, so a later link group with a matching
            // connector overrides an earlier match.
            for (int i = 0; i < jsonLinks.Count; i++)
            {
                foreach (JSONObject link in jsonLinks[i].list)
                {
                    string from = link.GetField("fromOperator").str;
                    string connectorFrom = link.GetField("fromConnector").str;
                    string to = link.GetField("toOperator").str;
                    string connectorTo = link.GetField("toConnector").str;
                    if (from == operatorId && connectorFrom == output)
                    {
                        nextOperatorId = to;
                        break;
                    }
                }

            }
            return nextOperatorId;
        }

       //Get de StoryNodes component of the node by its name
        public StoryNodesComponent GeNodeComponentByOperatorName(string operatorId)
        {
            // Only nodes placed under this object's hierarchy can be found; returns null if no
            // operator id matches.
            StoryNodesComponent[] storyNodesComponents = this.gameObject.GetComponentsInChildren<StoryNodesComponent>();
            for(int i = 0; i < storyNodesComponents.Length; i++)
            {
                if (storyNodesComponents[i].GetStoryNode().operatorId == operatorId)
                {
                    return storyNodesComponents[i];
                }
            
            }

            return null;
        }


             

    }
}
