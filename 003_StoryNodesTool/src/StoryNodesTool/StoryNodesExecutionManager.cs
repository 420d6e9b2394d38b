using UnityEngine;
using System.Collections.Generic;
using StoryNodesTool;



namespace StoryNodesTool
{
    public class StoryNodesExecutionManager : MonoBehaviour
    {
        //This class provides all the necessary classes and function to execute the Story Nodes created with the graph editor
         
        public static StoryNodesExecutionManager instance;

        /// <summary>
        /// Only one node is enabled at a time; SetCurrentActive disables the old one before
        /// enabling the new one.
        /// </summary>
        public StoryNodesComponent currentActiveNode; //The current active node in the execution 

        /// <summary>
        /// Overwritten by SetSelectedOutput before each choice is followed, so this starting value
        /// is not used by the choice path.
        /// </summary>
        private string selectedOutput = "output_0"; //Default output connector example=output_1
        //for the conditional structures: Switch Node

        //Choice Node variables:
        private List<string> choiceOptions = new List<string>(); //List of available options to choose
                                                                 //for the Choice node: Each one is one output for the node.

        private string longText;
        private string speaker;




        // Use this for initialization
        void Awake()
    {
        // The most recently awakened manager becomes the static instance that nodes call into.
        instance = this;
    }

        
       
        public void SetSelectedOutput(string output)
        {
            selectedOutput = output;
        }

        // functions relates to node execution:
        public StoryNodesComponent GetCurrentActiveNode()
        {
            return currentActiveNode;
        }

        //Set the current active node
        public void SetCurrentActive(StoryNodesComponent currentActive)
        {
            //desactive previous node
            if (currentActiveNode != null)
            {
                currentActiveNode.enabled = false;

            }
            // Passing null keeps the old node as current even though it has just been disabled, so
            // a missing next node leaves a disabled current node.
            if (currentActive != null)
            {
                currentActiveNode = currentActive;
                //Activate new node
                currentActiveNode.enabled = true;
            }
        }

        //Start StoryNodes execution
        public bool StartStoryNodesExecution(StoryNodesComponent startNode)
        {
            // Only a node whose type is "StartNode" can begin a flow; anything else returns false
            // and leaves the current node as it was.
            if (startNode.GetStoryNode().nodeType.Equals("StartNode"))
            {
                SetCurrentActive(startNode);
                return true;
            }
            else
            {
                return false;
            }
        }

        public bool StartStoryNodesExecution(GameObject startNodeObject)
        {
            // Throws if the object has no StoryNodesComponent, because GetStoryNode is then called
            // on null.
            StoryNodesComponent startNode = startNodeObject.GetComponent<StoryNodesComponent>();
            return StartStoryNodesExecution(startNode);
        }

        
        //Go to next node in execution
        public void GoToNextNode(string output)
        {
            // An empty output name is treated as "output_1", the normal next connector.
            if (output == "") { //Normal output by default
                output = "output_1";
            }
            if (currentActiveNode != null)
            {
                
                string currentNodeOperatorId = currentActiveNode.GetStoryNode().operatorId;
                // If no link leaves this connector, the same operator id comes back and the
                // current node is selected again.
                string nextOperatorId = StoryNodesFunctions.instance.GetNextOperatorFromLink(currentNodeOperatorId,output);
                Debug.Log("VAMOS A NEXT NODE"+ nextOperatorId);
                StoryNodesComponent nextNode = StoryNodesFunctions.instance.GeNodeComponentByOperatorName(nextOperatorId);
                SetCurrentActive(nextNode);
     
            }

        
            

        }

        //Execute current active node
        public void ExecuteCurrentActiveNode()
        {
            // Throws if no node is active, for example after an end node has run.
            currentActiveNode.ExecuteNode();                    
        }


       

        //Choice Node functions:
        
        //Select choice option in Chocie node
        public void SelectOptionInChoiceNode(int optionSelected)
        {
            // Option N follows connector "output_N", so option 2 follows "output_2".
            if (currentActiveNode.componentNodeChoice != null)
            {
                currentActiveNode.componentNodeChoice.SetSelectedOption(optionSelected);
                SetSelectedOutput("output_" + optionSelected);
                GoToNextNode(selectedOutput);

            }
        }

        //Get the available options in choiceNode for the user to choose
        public List<string> GetOptionsInChoiceNode()
        {
            if (currentActiveNode.componentNodeChoice != null)
            {
                return currentActiveNode.componentNodeChoice.GetAvailableOptions();
            }
            // Null means the active node is not a choice node.
            return null;
        }
        public string GetLongText()
        {
            return longText;
        }
        public string GetSpeaker()
        {
            return speaker;
        }
        public List<string> GetOptions()
        {
            return choiceOptions;
        }
        public void SetLongText(string newLongText)
        {
            longText = newLongText;
        }
        public void SetSpeaker(string newSpeaker)
        {
            speaker = newSpeaker;
        }
        public void SetOptions(List<string> newOptions){
            choiceOptions = newOptions;
        }


    }
}
