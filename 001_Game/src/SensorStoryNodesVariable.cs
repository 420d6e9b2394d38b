/*
 * Each frame reads a story-node variable by name, converts varValue to the chosen type, and sets
 * detected to !isNegated when the chosen comparison holds. A false comparison leaves detected as
 * it was, so once set it stays until something else changes it, such as ResetDetected.
 */
using UnityEngine;

public class SensorStoryNodesVariable : Sensor
{
    public bool isNegated = false;
    public string varName;
    /// <summary>
    /// varValue is kept as text and parsed again every frame: Int32.Parse for intType and
    /// Single.Parse for floatType, each of which throws if the text is not a number of that kind.
    /// </summary>
    public string varValue;

    public enum variableCompare
    {
        lessThan,
        greaterThan,
        equals,
    }

    public enum variableType
    {
        intType,
        floatType,
        stringType,
    }

    public variableCompare compareType;
    /// <summary>
    /// varType picks the getter and the parse; any value other than intType or floatType falls to
    /// the string branch.
    /// </summary>
    public variableType varType;

    void Update()
    {
        // In every branch, the stored variable is on the left of the comparison and the parsed
        // varValue is on the right.
        if(varType == variableType.intType)
        {
            if (compareType == variableCompare.equals)
            {
                if ((StoryNodesVariables.instance.GetVariableInt(varName) == System.Int32.Parse(varValue)))
                {
                    if (!isNegated)
                    {
                        detected = true;
                    }
                    else
                    {
                        detected = false;
                    }
                }
            }
            else if (compareType == variableCompare.lessThan)
            {
                // Example: with the variable at 3, varValue "5" and lessThan, 3 < 5 holds and
                // detected becomes true; with equals, it is left untouched.
                if ((StoryNodesVariables.instance.GetVariableInt(varName) < System.Int32.Parse(varValue)))
                {
                    if (!isNegated)
                    {
                        detected = true;
                    }
                    else
                    {
                        detected = false;
                    }
                }
            }
            else if (compareType == variableCompare.greaterThan)
            {
                if ((StoryNodesVariables.instance.GetVariableInt(varName) > System.Int32.Parse(varValue)))
                {
                    if (!isNegated)
                    {
                        detected = true;
                    }
                    else
                    {
                        detected = false;
                    }
                }
            }
        }
        else if(varType == variableType.floatType)
        {
            if (compareType == variableCompare.equals)
            {
                // Float equality is exact, so a value reached by arithmetic may differ slightly
                // from the parsed text and fail to match.
                if ((StoryNodesVariables.instance.GetVariableFloat(varName) == System.Single.Parse(varValue)))
                {
                    if (!isNegated)
                    {
                        detected = true;
                    }
                    else
                    {
                        detected = false;
                    }
                }
            }
            else if (compareType == variableCompare.lessThan)
            {
                if ((StoryNodesVariables.instance.GetVariableFloat(varName) < System.Single.Parse(varValue)))
                {
                    if (!isNegated)
                    {
                        detected = true;
                    }
                    else
                    {
                        detected = false;
                    }
                }
            }
            else if (compareType == variableCompare.greaterThan)
            {
                if ((StoryNodesVariables.instance.GetVariableFloat(varName) > System.Single.Parse(varValue)))
                {
                    if (!isNegated)
                    {
                        detected = true;
                    }
                    else
                    {
                        detected = false;
                    }
                }
            }
        }
        else
        {
            // Strings support only equals; lessThan and greaterThan on a string variable never
            // change detected.
            if (compareType == variableCompare.equals)
            {
                // String == is an ordinal, case-sensitive comparison.
                if ((StoryNodesVariables.instance.GetVariableString(varName) == varValue))
                {
                    if (!isNegated)
                    {
                        detected = true;
                    }
                    else
                    {
                        detected = false;
                    }
                }
            }
        }
    }
}
