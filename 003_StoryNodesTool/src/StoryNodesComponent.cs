/*
 * Binds one story node to a GameObject, runs it, and reacts when that node reports back. A SetNode
 * overload stores the node in its typed field and in the general componentNode. ExecuteNode
 * dispatches on componentNode.nodeType to the typed field, so the matching SetNode must run before
 * execution. Awake subscribes to the shared "ExecutedNode" event. When the sender matches this
 * node, the handler passes text, speaker or options to StoryNodesExecutionManager and, with
 * autoFinish set, asks it to advance.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using StoryNodesTool;

public class StoryNodesComponent : MonoBehaviour
{
    /// <summary>
    /// Only OnDrawGizmos reads this; execution and event handling use componentNode.nodeType
    /// instead.
    /// </summary>
    public string nodeType;
    public string nodeId;
    [HideInInspector]
    public bool autoExecute;
    [HideInInspector]
    public bool autoFinish;
    /// <summary>
    /// ExecuteNode and ExecutedNode read nodeType and operatorId through this reference, so both
    /// throw if no SetNode call has assigned it.
    /// </summary>
    public StoryNodes componentNode;

    [HideInInspector]
    public StoryNodesStartNode componentNodeStart;
    [HideInInspector]
    public StoryNodesTextNode componentNodeText;
    [HideInInspector]
    public StoryNodesActionNode componentNodeAction;
    [HideInInspector]
    public StoryNodesChoiceNode componentNodeChoice;
    [HideInInspector]
    public StoryNodesSwitchNode componentNodeSwitch;
    [HideInInspector]
    public StoryNodesEndNode componentNodeEnd;

    /// <summary>
    /// Each overload sets two fields: the typed field that ExecuteNode calls, and the base
    /// reference that is used for type and id checks.
    /// </summary>
    public void SetNode(StoryNodesStartNode newNode)        {
        componentNodeStart = newNode;
        componentNode = newNode;
    }

    public void SetNode(StoryNodesTextNode newNode)        {
        componentNodeText = newNode;
        componentNode = newNode;
    }

    public void SetNode(StoryNodesActionNode newNode)        {
        componentNodeAction = newNode;
        componentNode = newNode;
    }

    public void SetNode(StoryNodesChoiceNode newNode)        {
        componentNodeChoice = newNode;
        componentNode = newNode;
    }

    public void SetNode(StoryNodesSwitchNode newNode)        {
        componentNodeSwitch = newNode;
        componentNode = newNode;
    }

    public void SetNode(StoryNodesEndNode newNode)        {
        componentNodeEnd = newNode;
        componentNode = newNode;
    }
    
    public StoryNodes GetStoryNode()    {
        return componentNode;
    }

    void Awake()        {
        StoryNodesEventManager.StartListening("ExecutedNode", ExecutedNode);
    }
    private void OnEnable()
    {
        // This runs on every enable, not just the first, so re-enabling a component that
        // ExecutedNode disabled runs the node again.
        if (autoExecute)
        {
            ExecuteNode();
        }
    }

    void ExecutedNode(StoryNodesEvent myObj)
    {
        // The shared event can still hold this handler after the component is destroyed.
        if (this == null)
            return;
        // Every component registers on the same event name, so each one receives every node's
        // result; comparing the sender to operatorId keeps only this node's own events.
        if (myObj.sender == componentNode.operatorId)
        {
            // When a StartNode fails, this component is disabled and the manager's active node is
            // cleared; returning early also skips the auto-advance below.
            if (componentNode.nodeType == "StartNode" && myObj.executedOk == false)
            {
                enabled = false;
                StoryNodesExecutionManager.instance.SetCurrentActive(null);
                return;
            }
            if (componentNode.nodeType == "TextNode")
            {
                // The cast requires TextNode events to carry a StoryNodesTextInfo payload; any
                // other payload throws InvalidCastException.
                StoryNodesTextInfo storyNodesTextInfo = (StoryNodesTextInfo)myObj.eventInfo;
                StoryNodesExecutionManager.instance.SetLongText(storyNodesTextInfo.text);
                StoryNodesExecutionManager.instance.SetSpeaker(storyNodesTextInfo.speaker);
            }
            if (componentNode.nodeType == "ChoiceNode")
            {
                List<string> choiceInfo = (List<string>)myObj.eventInfo;
                StoryNodesExecutionManager.instance.SetOptions(choiceInfo);
            }
            if (componentNode.nodeType == "EndNode")
            {
                enabled = false;
            }
            // With autoFinish set, every type except EndNode and SwitchNode advances straight
            // after its result is handled.
            if (componentNode.nodeType != "EndNode" && componentNode.nodeType != "SwitchNode" && autoFinish)
                GoToNextNode();
     }
 
    }


    public void GoToNextNode()
    {
        StoryNodesExecutionManager.instance.GoToNextNode("");
     }

    public void ExecuteNode()
    {
        // An unrecognized nodeType reaches default and does nothing; a recognized type with a null
        // typed field throws.
        switch (componentNode.nodeType)
        {
            case "StartNode":
                componentNodeStart.ExecuteStoryNode();
                break;
            case "ActionNode":
                componentNodeAction.ExecuteStoryNode();
                break;
            case "TextNode":
                componentNodeText.ExecuteStoryNode();
                break;
            case "ChoiceNode":
                componentNodeChoice.ExecuteStoryNode();
                break;
            case "SwitchNode":
                componentNodeSwitch.ExecuteStoryNode();
                break;
            case "EndNode":
                componentNodeEnd.ExecuteStoryNode();
                break;
            default:
                break;
        }
        
    }

    IEnumerator GoToNext()
    {
        GoToNextNode();
        yield return null;
    }

    /// <summary>
    /// The icon choice reads the serialized nodeType string, not componentNode, so the two can
    /// differ.
    /// </summary>
    void OnDrawGizmos()    {   if (nodeType == "StartNode")        {
            Gizmos.DrawIcon(transform.position, "StoryToolGizmo.png");
        }
        else
        {
            Gizmos.DrawIcon(transform.position, "StoryToolGizmoNone.png");
        }
       
    }
}
