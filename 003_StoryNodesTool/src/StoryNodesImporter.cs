/*
 * Turns the assigned JSON story files into story node objects, a list of links between them, a
 * plain-text table of dialogue lines, and one child GameObject per node. Start and Import parse
 * every TextAsset and append its "operators" and "links" fields to the lists on the sibling
 * StoryNodesFunctions component in jsonFiles order, so list index n and jsonFiles[n] refer to the
 * same file. UpdateCreatedNodes then walks each operator, builds the matching node type and has
 * StoryNodesGameObjectCreator create or refresh its child. UpdateCreatedLinks runs last and fills
 * the link list, and the shared filename field carries the current file's name into each
 * constructor.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Holds one import's result: the nodes built from all files and the links between them.
/// UpdateCreatedNodes builds a new instance on each call.
/// </summary>
[System.Serializable]
public class StoryNodesDocumentNodes
{
    public List<StoryNodesTool.StoryNodes> storyNodes;
    public List<StoryNodesTool.StoryNodesLinks> storyLinks;
}
[System.Serializable]
public class StoryNodesImporter : MonoBehaviour
{
    public TextAsset[] jsonFiles;
    /// <summary>
    /// Accumulated text table: one "$scene_" header line per file, then one "key&lt;==&gt;text"
    /// line per text node and per choice option, each line ending in a carriage return.
    /// </summary>
    string conversationTexts = "";
    StoryNodesDocumentNodes documentNodes;
    /// <summary>
    /// Name of the file being processed. It is set at the start of each file's pass in the node and
    /// link loops, and the Create methods read it, so they give correct file names only when called
    /// inside those loops.
    /// </summary>
    string filename;

    // Use this for initialization
    void Start()
    {

        // Appends each file's operators and links on startup. Unlike Import, it does not clear the
        // lists first and builds no nodes.
        for (int i = 0; i < jsonFiles.Length; i++)
        {
            // jsonFileComplete ends up holding only the last file parsed.
            GetComponent<StoryNodesTool.StoryNodesFunctions>().jsonFileComplete = new JSONObject(jsonFiles[i].text);
            GetComponent<StoryNodesTool.StoryNodesFunctions>().jsonOperators.Add(GetComponent<StoryNodesTool.StoryNodesFunctions>().jsonFileComplete.GetField("operators"));
            GetComponent<StoryNodesTool.StoryNodesFunctions>().jsonLinks.Add(GetComponent<StoryNodesTool.StoryNodesFunctions>().jsonFileComplete.GetField("links"));
        }
    }
    /// <summary>
    /// Rebuilds everything from the current jsonFiles. It destroys children whose names repeat,
    /// resets the parsed JSON lists, reloads each file, and then rebuilds nodes and links.
    /// </summary>
    public void Import()
    {
        GameObject[] GOs = new GameObject[transform.childCount];
        List<string> goNames = new List<string>();
        // A child whose name was already seen earlier in this pass is destroyed at once, so the
        // first child in sibling order is kept. Example: children A, B, A leave A and B.
        for (int i = 0; i < transform.childCount; i++)
        {
            GOs[i] = transform.GetChild(i).gameObject;
            if (!goNames.Contains(GOs[i].name))
            {
                goNames.Add(GOs[i].name);
            }
            else
            {
                Debug.Log("Objeto duplicado destruido:" + GOs[i].name);
                DestroyImmediate(GOs[i]);
            }
        }

        // The Create methods only append to this table, so clearing it here stops text from an
        // earlier import from piling up.
        conversationTexts = "";
        //REINICIAR TODO LO RELATIVO A LOS JSON
        if (GetComponent<StoryNodesTool.StoryNodesFunctions>().jsonOperators.Count != 0)
        { GetComponent<StoryNodesTool.StoryNodesFunctions>().jsonOperators.Clear(); }
        if (GetComponent<StoryNodesTool.StoryNodesFunctions>().jsonLinks.Count != 0)
        { GetComponent<StoryNodesTool.StoryNodesFunctions>().jsonLinks.Clear(); }

        for (int i = 0; i < jsonFiles.Length; i++)
        {
            GetComponent<StoryNodesTool.StoryNodesFunctions>().jsonFileComplete = new JSONObject(jsonFiles[i].text);
            GetComponent<StoryNodesTool.StoryNodesFunctions>().jsonOperators.Add(GetComponent<StoryNodesTool.StoryNodesFunctions>().jsonFileComplete.GetField("operators"));
            GetComponent<StoryNodesTool.StoryNodesFunctions>().jsonLinks.Add(GetComponent<StoryNodesTool.StoryNodesFunctions>().jsonFileComplete.GetField("links"));
        }
        // Must run after the lists are reloaded, because it walks jsonOperators by index and pairs
        // index n with jsonFiles[n].
        UpdateCreatedNodes();
    }
    /// <summary>
    /// Builds a fresh document from the loaded operators. For file n it takes the name from
    /// jsonFiles[n], writes the scene header, and dispatches each operator key on its node_type
    /// string to the matching Create method. An unknown type is logged and skipped, and
    /// documentNodes is replaced only after all files are done.
    /// </summary>
    private void UpdateCreatedNodes()
    {
        StoryNodesDocumentNodes docNodes = new StoryNodesDocumentNodes();
        docNodes.storyNodes = new List<StoryNodesTool.StoryNodes>();

        for (int n = 0; n < GetComponent<StoryNodesTool.StoryNodesFunctions>().jsonOperators.Count; n++)
        {
            filename = jsonFiles[n].name;
            conversationTexts = conversationTexts + "$scene_" + filename + "\r";

            foreach (string name in GetComponent<StoryNodesTool.StoryNodesFunctions>().jsonOperators[n].keys) //Estamos en Cada uno de los nodos, es decir, en cada Operator
            {
                // GetOperatorByName searches every file in order and returns the first match. When
                // two files share an operator key, the first file's operator is built, but it is
                // tagged with the current file's name.
                JSONObject jsonOperator = GetComponent<StoryNodesTool.StoryNodesFunctions>().GetOperatorByName(name);
                if (jsonOperator.GetField("node_type").str == "StartNode")
                {
                    docNodes.storyNodes.Add(CreateStartNode(jsonOperator, name));
                }
                else if (jsonOperator.GetField("node_type").str == "TextNode")
                {
                    docNodes.storyNodes.Add(CreateTextNode(jsonOperator, name));
                }
                else if (jsonOperator.GetField("node_type").str == "ChoiceNode")
                {
                    docNodes.storyNodes.Add(CreateChoiceNode(jsonOperator, name));
                }
                else if (jsonOperator.GetField("node_type").str == "ActionNode")
                {
                    docNodes.storyNodes.Add(CreateActionNode(jsonOperator, name));
                }
                else if (jsonOperator.GetField("node_type").str == "SwitchNode")
                {
                    docNodes.storyNodes.Add(CreateSwitchNode(jsonOperator, name));
                }
                else if (jsonOperator.GetField("node_type").str == "EndNode")
                {
                    docNodes.storyNodes.Add(CreateEndNode(jsonOperator, name));
                }
                else
                {
                    Debug.LogError("Error importing node_type: " + jsonOperator.GetField("node_type").str);
                }
            }

        }
        documentNodes = docNodes;
        UpdateCreatedLinks();
    }
    StoryNodesTool.StoryNodesStartNode CreateStartNode(JSONObject jsonOperator, string operatorname)
    {
        string tempNodeId = jsonOperator.GetField("node_id").str;
        string tempDescription = jsonOperator.GetField("description").str;
        List<StoryNodesTool.StoryNodesCondition> conditionsList = new List<StoryNodesTool.StoryNodesCondition>();
        // The conditions field is re-parsed from its text into a new JSONObject and walked by key,
        // skipping a key named "length". For each entry, the first inner key is the variable name,
        // and its value is kept in JSON text form through ToString rather than .str.
        JSONObject conditions = new JSONObject(jsonOperator.GetField("conditions").ToString());

        foreach (string nameCond in conditions.keys)
        {
            if (nameCond != "length")
            {
                string varName = conditions.GetField(nameCond).keys[0];
                string varValue = conditions.GetField(nameCond).GetField(varName).ToString();
                StoryNodesTool.StoryNodesCondition condition = new StoryNodesTool.StoryNodesCondition();
                condition.variableName = varName;
                condition.variableValue = varValue;
                conditionsList.Add(condition);
            }
        }
        StoryNodesTool.StoryNodesStartNode storyNodeCreated = new StoryNodesTool.StoryNodesStartNode(tempNodeId, tempDescription, conditionsList, operatorname, filename);

        Debug.Log("Created:" + storyNodeCreated);

        // Each node gets its child GameObject as soon as it is built, so scene children change
        // even if the import stops before documentNodes is assigned.
        GetComponent<StoryNodesGameObjectCreator>().CreateGameObjectWithNode(storyNodeCreated);
        return storyNodeCreated;
    }

    StoryNodesTool.StoryNodesTextNode CreateTextNode(JSONObject jsonOperator, string operatorname)
    {
        Debug.Log(operatorname);

        string tempNodeId = jsonOperator.GetField("node_id").str;
        string tempDescription = jsonOperator.GetField("description").str;
        // The node stores its operator name as its long text, and the actual line goes into
        // conversationTexts under that same key.
        string tempLongtext = operatorname;
        string tempSpeaker = jsonOperator.GetField("speaker").str;
        // Example: operator "operator2" with longtext Hello appends "operator2<==>Hello" followed
        // by a carriage return.
        conversationTexts = conversationTexts + operatorname + "<==>" + jsonOperator.GetField("longtext").str + "\r";
        StoryNodesTool.StoryNodesTextNode storyNodeCreated = new StoryNodesTool.StoryNodesTextNode(tempNodeId, tempDescription, tempLongtext, tempSpeaker, operatorname, filename);

        Debug.Log("Created:" + storyNodeCreated);
        GetComponent<StoryNodesGameObjectCreator>().CreateGameObjectWithNode(storyNodeCreated);
        return storyNodeCreated;
    }
    StoryNodesTool.StoryNodesChoiceNode CreateChoiceNode(JSONObject jsonOperator, string operatorname)
    {
        string tempNodeId = jsonOperator.GetField("node_id").str;
        string tempDescription = jsonOperator.GetField("description").str;

        List<string> tempOptions = new List<string>();

        // Options are numbered by a counter that skips the "length" key, which gives keys such as
        // "operator3option_0" and "operator3option_1". Each option's text is written to the table
        // in its ToString form.
        JSONObject options = new JSONObject(jsonOperator.GetField("options").ToString());

        int cont = 0;
        foreach (string nameOption in options.keys)
        {
            if (nameOption != "length")
            {
                string tempLongtext = operatorname + "option_" + cont.ToString();
                conversationTexts = conversationTexts + tempLongtext + "<==>" + options.GetField(nameOption).ToString() + "\r";
                tempOptions.Add(tempLongtext);
                cont++;
            }
        }

        StoryNodesTool.StoryNodesChoiceNode storyNodeCreated = new StoryNodesTool.StoryNodesChoiceNode(tempNodeId, tempDescription, tempOptions, operatorname, filename);
        GetComponent<StoryNodesGameObjectCreator>().CreateGameObjectWithNode(storyNodeCreated);
        return storyNodeCreated;
    }
    StoryNodesTool.StoryNodesActionNode CreateActionNode(JSONObject jsonOperator, string operatorname)
    {
        string tempNodeId = jsonOperator.GetField("node_id").str;
        string tempDescription = jsonOperator.GetField("description").str;
        List<StoryNodesTool.StoryNodeAction> actionsList = new List<StoryNodesTool.StoryNodeAction>();
        // Actions are read the same way as conditions: the first inner key is the variable, and
        // its JSON text is the value string that StoryNodesActionNode later splits into operator
        // and operand.
        JSONObject actions = new JSONObject(jsonOperator.GetField("actions").ToString());
        foreach (string nameAction in actions.keys)
        {
            if (nameAction != "length")
            {
                string varName = actions.GetField(nameAction).keys[0];
                string varValue = actions.GetField(nameAction).GetField(varName).ToString();
                StoryNodesTool.StoryNodeAction action = new StoryNodesTool.StoryNodeAction();
                action.variableName = varName;
                action.variableValue = varValue;
                actionsList.Add(action);
            }
        }
        StoryNodesTool.StoryNodesActionNode storyNodeCreated = new StoryNodesTool.StoryNodesActionNode(tempNodeId, tempDescription, actionsList, operatorname, filename);
        GetComponent<StoryNodesGameObjectCreator>().CreateGameObjectWithNode(storyNodeCreated);
        return storyNodeCreated;
    }

    StoryNodesTool.StoryNodesSwitchNode CreateSwitchNode(JSONObject jsonOperator, string operatorname)
    {
        string tempNodeId = jsonOperator.GetField("node_id").str;
        string tempDescription = jsonOperator.GetField("description").str;
        List<StoryNodesTool.StoryNodesCondition> conditionsList = new List<StoryNodesTool.StoryNodesCondition>();
        JSONObject conditions = new JSONObject(jsonOperator.GetField("conditions").ToString());

        foreach (string nameCond in conditions.keys)
        {
            if (nameCond != "length")
            {
                string varName = conditions.GetField(nameCond).keys[0];
                string varValue = conditions.GetField(nameCond).GetField(varName).ToString();
                StoryNodesTool.StoryNodesCondition condition = new StoryNodesTool.StoryNodesCondition();
                condition.variableName = varName;
                condition.variableValue = varValue;
                conditionsList.Add(condition);
            }
        }
        StoryNodesTool.StoryNodesSwitchNode storyNodeCreated = new StoryNodesTool.StoryNodesSwitchNode(tempNodeId, tempDescription, conditionsList, operatorname, filename);

        GetComponent<StoryNodesGameObjectCreator>().CreateGameObjectWithNode(storyNodeCreated);

        return storyNodeCreated;
    }

    /// <summary>
    /// End nodes carry no data beyond id, description, operator name and file name.
    /// </summary>
    StoryNodesTool.StoryNodesEndNode CreateEndNode(JSONObject jsonOperator, string operatorname)
    {
        string tempNodeId = jsonOperator.GetField("node_id").str;
        string tempDescription = jsonOperator.GetField("description").str;
        StoryNodesTool.StoryNodesEndNode storyNodeCreated = new StoryNodesTool.StoryNodesEndNode(tempNodeId, tempDescription, operatorname, filename);

        GetComponent<StoryNodesGameObjectCreator>().CreateGameObjectWithNode(storyNodeCreated);
        return storyNodeCreated;
    }

    #region LINKS UPDATE
    /// <summary>
    /// Collects every link from every file, tags each with the name from jsonFiles[j], and stores
    /// them on documentNodes. documentNodes must already be assigned, which is why
    /// UpdateCreatedNodes calls this last.
    /// </summary>
    void UpdateCreatedLinks()
    {
        List<StoryNodesTool.StoryNodesLinks> linksCreated = new List<StoryNodesTool.StoryNodesLinks>();
        for (int j = 0; j < GetComponent<StoryNodesTool.StoryNodesFunctions>().jsonLinks.Count; j++)
        {
            filename = jsonFiles[j].name;
            foreach (JSONObject link in GetComponent<StoryNodesTool.StoryNodesFunctions>().jsonLinks[j].list)
            {
                string fromOperator = link.GetField("fromOperator").str;
                string fromConnector = link.GetField("fromConnector").str;
                string toOperator = link.GetField("toOperator").str;
                string toConnector = link.GetField("toConnector").str;
                StoryNodesTool.StoryNodesLinks linkCreated = new StoryNodesTool.StoryNodesLinks(fromOperator, fromConnector, toOperator, toConnector, filename);
                linksCreated.Add(linkCreated);
            }
        }
        documentNodes.storyLinks = linksCreated;
    }
    #endregion
}
