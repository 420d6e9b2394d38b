/*
 * Builds or refreshes one child GameObject per imported story node under this object, each
 * carrying a StoryNodesComponent. Each node type has its own CreateGameObjectWithNode overload,
 * which asks ExistGameObjectWithNode whether a child named after the node's operatorId exists. If
 * none exists, AddNodeComponent makes a new child and fills its component; otherwise
 * ModifyNodeComponent finds that child by name and passes it the new node data. The child's name
 * is the only lookup key, so a renamed child is not matched and a second child is created for that
 * operator.
 */
using UnityEngine;
using StoryNodesTool;

public class StoryNodesGameObjectCreator : MonoBehaviour
{
    /// <summary>
    /// Scratch reference set by the public overloads and by ExistGameObjectWithNode; the Add and
    /// Modify helpers take a parameter of the same name, which hides this field inside them.
    /// </summary>
    GameObject tempGO;
    /// <summary>
    /// Start-node entry point used by the importer. The five overloads below repeat this branch for
    /// the other node types, and the argument's static type picks the matching Add or Modify
    /// helper.
    /// </summary>
    public void CreateGameObjectWithNode(StoryNodesStartNode nodeToCreate)
    {
        // The existence check also leaves the found child in tempGO, but the else branch clears it
        // before the call, so ModifyNodeComponent always receives null and does its own lookup.
        if (!ExistGameObjectWithNode(nodeToCreate.operatorId))
        {
            tempGO = null;
            tempGO = new GameObject();
            AddNodeComponent(nodeToCreate, tempGO);
        }
        else
        {
            tempGO = null;
            ModifyNodeComponent(nodeToCreate, tempGO);
        }
    }

    public void CreateGameObjectWithNode(StoryNodesTextNode nodeToCreate)
    {
        if (!ExistGameObjectWithNode(nodeToCreate.operatorId))
        {
            tempGO = null;
            tempGO = new GameObject();
            AddNodeComponent(nodeToCreate, tempGO);
        }
        else
        {
            tempGO = null;
            ModifyNodeComponent(nodeToCreate, tempGO);
        }
    }
    public void CreateGameObjectWithNode(StoryNodesActionNode nodeToCreate)
    {
        if (!ExistGameObjectWithNode(nodeToCreate.operatorId))
        {
            tempGO = null;
            tempGO = new GameObject();
            AddNodeComponent(nodeToCreate, tempGO);
        }
        else
        {
            tempGO = null;
            ModifyNodeComponent(nodeToCreate, tempGO);
        }
    }
    public void CreateGameObjectWithNode(StoryNodesChoiceNode nodeToCreate)
    {
        if (!ExistGameObjectWithNode(nodeToCreate.operatorId))
        {
            tempGO = null;
            tempGO = new GameObject();
            AddNodeComponent(nodeToCreate, tempGO);
        }
        else
        {
            tempGO = null;
            ModifyNodeComponent(nodeToCreate, tempGO);
        }
    }
    public void CreateGameObjectWithNode(StoryNodesSwitchNode nodeToCreate)
    {
        if (!ExistGameObjectWithNode(nodeToCreate.operatorId))
        {
            tempGO = null;
            tempGO = new GameObject();
            AddNodeComponent(nodeToCreate, tempGO);
        }
        else
        {
            tempGO = null;
            ModifyNodeComponent(nodeToCreate, tempGO);
        }
    }
    public void CreateGameObjectWithNode(StoryNodesEndNode nodeToCreate)
    {
        if (!ExistGameObjectWithNode(nodeToCreate.operatorId))
        {
            tempGO = null;
            tempGO = new GameObject();
            AddNodeComponent(nodeToCreate, tempGO);
        }
        else
        {
            tempGO = null;
            ModifyNodeComponent(nodeToCreate, tempGO);
        }
    }


    /// <summary>
    /// Attaches the component and hands it the node, then parents the object under this GameObject
    /// and names it with operatorId so that later imports find it through transform.Find. The
    /// component is left disabled; start nodes get autoExecute and autoFinish both true.
    /// </summary>
    void AddNodeComponent(StoryNodesStartNode nodeToCreate, GameObject tempGO)
    {
        tempGO.AddComponent<StoryNodesComponent>().SetNode(nodeToCreate);
        tempGO.transform.parent = gameObject.transform;
        tempGO.name = nodeToCreate.operatorId;
        // nodeId and nodeType are copied onto the component only here at creation;
        // ModifyNodeComponent does not set them again.
        tempGO.GetComponent<StoryNodesComponent>().nodeId = nodeToCreate.nodeId;
        tempGO.GetComponent<StoryNodesComponent>().nodeType = nodeToCreate.nodeType;
        tempGO.GetComponent<StoryNodesComponent>().enabled = false;
        tempGO.GetComponent<StoryNodesComponent>().autoExecute = true;
        tempGO.GetComponent<StoryNodesComponent>().autoFinish = true;
    }
    /// <summary>
    /// Ignores the passed-in object and looks the child up by operatorId, then gives its existing
    /// component the new node and disables it. transform.Find with a plain name searches direct
    /// children only, and a missing child makes .gameObject throw, so this depends on the existence
    /// check run just before.
    /// </summary>
    void ModifyNodeComponent(StoryNodesStartNode nodeToCreate, GameObject tempGO)
    {
        tempGO = transform.Find(nodeToCreate.operatorId).gameObject;
        tempGO.GetComponent<StoryNodesComponent>().SetNode(nodeToCreate);
        tempGO.GetComponent<StoryNodesComponent>().enabled = false;
    }


    /// <summary>
    /// Matches the start-node version except that autoFinish is false. Text, choice and end nodes
    /// use false, and start, action and switch nodes use true.
    /// </summary>
    void AddNodeComponent(StoryNodesTextNode nodeToCreate, GameObject tempGO)
    {
        tempGO.AddComponent<StoryNodesComponent>().SetNode(nodeToCreate);
        tempGO.transform.parent = gameObject.transform;
        tempGO.name = nodeToCreate.operatorId;
        tempGO.GetComponent<StoryNodesComponent>().nodeId = nodeToCreate.nodeId;
        tempGO.GetComponent<StoryNodesComponent>().nodeType = nodeToCreate.nodeType;
        tempGO.GetComponent<StoryNodesComponent>().enabled = false;
        tempGO.GetComponent<StoryNodesComponent>().autoExecute = true;
        tempGO.GetComponent<StoryNodesComponent>().autoFinish = false;
    }
    void ModifyNodeComponent(StoryNodesTextNode nodeToCreate, GameObject tempGO)
    {
        // Logs the node's long text and the passed object, which is null here because the caller
        // clears tempGO before the call.
        Debug.Log(nodeToCreate.longText);
        Debug.Log(tempGO);
        tempGO = transform.Find(nodeToCreate.operatorId).gameObject;
        tempGO.GetComponent<StoryNodesComponent>().SetNode(nodeToCreate);
        tempGO.GetComponent<StoryNodesComponent>().enabled = false;
    }


    void AddNodeComponent(StoryNodesActionNode nodeToCreate, GameObject tempGO)
    {
        tempGO.AddComponent<StoryNodesComponent>().SetNode(nodeToCreate);
        tempGO.transform.parent = gameObject.transform;
        tempGO.name = nodeToCreate.operatorId;
        tempGO.GetComponent<StoryNodesComponent>().nodeId = nodeToCreate.nodeId;
        tempGO.GetComponent<StoryNodesComponent>().nodeType = nodeToCreate.nodeType;
        tempGO.GetComponent<StoryNodesComponent>().enabled = false;
        tempGO.GetComponent<StoryNodesComponent>().autoExecute = true;
        tempGO.GetComponent<StoryNodesComponent>().autoFinish = true;

    }
    void ModifyNodeComponent(StoryNodesActionNode nodeToCreate, GameObject tempGO)
    {
        tempGO = transform.Find(nodeToCreate.operatorId).gameObject;
        tempGO.GetComponent<StoryNodesComponent>().SetNode(nodeToCreate);
        tempGO.GetComponent<StoryNodesComponent>().enabled = false;
    }

    void AddNodeComponent(StoryNodesChoiceNode nodeToCreate, GameObject tempGO)
    {
        tempGO.AddComponent<StoryNodesComponent>().SetNode(nodeToCreate);
        tempGO.transform.parent = gameObject.transform;
        tempGO.name = nodeToCreate.operatorId;
        tempGO.GetComponent<StoryNodesComponent>().nodeId = nodeToCreate.nodeId;
        tempGO.GetComponent<StoryNodesComponent>().nodeType = nodeToCreate.nodeType;
        tempGO.GetComponent<StoryNodesComponent>().enabled = false;
        tempGO.GetComponent<StoryNodesComponent>().autoExecute = true;
        tempGO.GetComponent<StoryNodesComponent>().autoFinish = false;
    }

    void ModifyNodeComponent(StoryNodesChoiceNode nodeToCreate, GameObject tempGO)
    {
        tempGO = transform.Find(nodeToCreate.operatorId).gameObject;
        tempGO.GetComponent<StoryNodesComponent>().SetNode(nodeToCreate);
        tempGO.GetComponent<StoryNodesComponent>().enabled = false;
    }


    void AddNodeComponent(StoryNodesSwitchNode nodeToCreate, GameObject tempGO)
    {
        tempGO.AddComponent<StoryNodesComponent>().SetNode(nodeToCreate);
        tempGO.transform.parent = gameObject.transform;
        tempGO.name = nodeToCreate.operatorId;
        tempGO.GetComponent<StoryNodesComponent>().nodeId = nodeToCreate.nodeId;
        tempGO.GetComponent<StoryNodesComponent>().nodeType = nodeToCreate.nodeType;
        tempGO.GetComponent<StoryNodesComponent>().enabled = false;
        tempGO.GetComponent<StoryNodesComponent>().autoExecute = true;
        tempGO.GetComponent<StoryNodesComponent>().autoFinish = true;

    }
    void ModifyNodeComponent(StoryNodesSwitchNode nodeToCreate, GameObject tempGO)
    {
        tempGO = transform.Find(nodeToCreate.operatorId).gameObject;
        tempGO.GetComponent<StoryNodesComponent>().SetNode(nodeToCreate);
        tempGO.GetComponent<StoryNodesComponent>().enabled = false;
    }

    /// <summary>
    /// End nodes, like text and choice nodes, are created with autoFinish false.
    /// </summary>
    void AddNodeComponent(StoryNodesEndNode nodeToCreate, GameObject tempGO)
    {
        tempGO.AddComponent<StoryNodesComponent>().SetNode(nodeToCreate);
        tempGO.transform.parent = gameObject.transform;
        tempGO.name = nodeToCreate.operatorId;
        tempGO.GetComponent<StoryNodesComponent>().nodeId = nodeToCreate.nodeId;
        tempGO.GetComponent<StoryNodesComponent>().nodeType = nodeToCreate.nodeType;
        tempGO.GetComponent<StoryNodesComponent>().enabled = false;
        tempGO.GetComponent<StoryNodesComponent>().autoExecute = true;
        tempGO.GetComponent<StoryNodesComponent>().autoFinish = false;
    }

    void ModifyNodeComponent(StoryNodesEndNode nodeToCreate, GameObject tempGO)
    {
        tempGO = transform.Find(nodeToCreate.operatorId).gameObject;
        tempGO.GetComponent<StoryNodesComponent>().SetNode(nodeToCreate);
        tempGO.GetComponent<StoryNodesComponent>().enabled = false;
    }

    /// <summary>
    /// Returns whether a direct child named operatorId exists and leaves that child, or null, in
    /// the tempGO field. The Transform returned by Find is tested through Unity's implicit bool
    /// conversion, which is false when nothing was found.
    /// </summary>
    bool ExistGameObjectWithNode(string operatorId)
    {
        tempGO = null;
        if (transform.Find(operatorId))
        {
            tempGO = transform.Find(operatorId).gameObject;
        }
        if (tempGO != null)
        { return true; }
        return false;
    }
}
