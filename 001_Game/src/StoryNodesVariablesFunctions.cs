/*
 * Connects story-node graph events to game systems once Start has subscribed. When an action node
 * runs, its actions named "function_<Name>" are dispatched with '-'-separated arguments. They go
 * to story-step, inventory, cause-and-effect, animation or sound calls, and the variables are then
 * synced through GeneralSettings. Before a switch node runs, its conditions are evaluated the same
 * way and the outcome is stored in the story variable "function". OnDestroy removes both
 * listeners.
 */
using System.Collections.Generic;
using UnityEngine;
using StoryNodesTool;
using Game.Common.Helpers;

public class StoryNodesVariablesFunctions : MonoBehaviour
{
    void Start()
    {
        // Events raised before Start runs are not received.
        StoryNodesEventManager.StartListening("ExecutedActionNode", ActionExecuted);
        StoryNodesEventManager.StartListening("PreviousSwitchExecution", PreviousSwitch);
    }

    /// <summary>
    /// Calls GeneralSettings.VariablesFromDictionaryToList first and then
    /// VariablesFromListToDictionary. Each helper's name differs from the call it wraps, so go by
    /// the bodies.
    /// </summary>
    public static void InitStoryNodes()
    {
        UpdateStoryNodesVariablesInGeneralSettings();
        UpdateStoryNodesVariablesInStoyNodes();
    }

    static void UpdateStoryNodesVariablesInStoyNodes()
    {
        GeneralSettings.VariablesFromListToDictionary();
    }

    static void UpdateStoryNodesVariablesInGeneralSettings()
    {
        GeneralSettings.VariablesFromDictionaryToList();
    }

    void ActionExecuted(StoryNodesEvent actionNodeEvent)
    {
        // eventInfo must be a List<StoryNodeAction>; anything else makes the cast null and the
        // Count access throw.
        List<StoryNodeAction> actionNodeActions = actionNodeEvent.eventInfo as List<StoryNodeAction>;

        if (actionNodeActions.Count > 0)
        {
            for (int i = 0; i < actionNodeActions.Count; i++)
            {
                // Quotes are stripped, the name is split on '_' and the value on '-'. For example,
                // the name "function_ActionAddItemToInventory" with the value "potion-2" calls
                // ActionAddItemToInventory("potion", 2). Unknown names are ignored, and a missing
                // argument or a non-integer amount throws.
                if (actionNodeActions[i].variableName.Contains("function"))
                {
                    var functionValues = actionNodeActions[i].variableName.Replace("\"", "").Split('_');
                    var variables = actionNodeActions[i].variableValue.Replace("\"", "").Split('-');
                    if (functionValues[1].Equals("ActionSetStoryStep"))
                    {
                        Debug.Log(variables[0]);
                        Debug.Log(variables[1]);
                        ActionSetStoryStep(variables[0], int.Parse(variables[1]));
                    }
                    else if (functionValues[1].Equals("ActionAddItemToInventory"))
                    {
                        ActionAddItemToInventory(variables[0], int.Parse(variables[1]));
                    }
                    else if (functionValues[1].Equals("ActionRemoveItemFromInventory"))
                    {
                        ActionRemoveItemFromInventory(variables[0], int.Parse(variables[1]));
                    }
                    else if (functionValues[1].Equals("ActionEnableCauseEffect"))
                    {
                        ActionEnableCauseEffect(variables[0]);
                    }
                    else if (functionValues[1].Equals("ActionCustomTalkingAnimation"))
                    {
                        ActionCustomTalkingAnimation(variables[0], variables[1]);
                    }
                    else if (functionValues[1].Equals("ActionPlaySoundEvent"))
                    {
                        ActionPlaySoundEvent(variables[0]);
                    }


                }
            }

            // Runs once after all actions, and only when the list was not empty.
            UpdateStoryNodesVariablesInGeneralSettings();
        }
    }

    /// <summary>
    /// Only the first condition that holds is reported. It is written to the "function" variable as
    /// "function_Name@arg@arg" and the method returns. If none holds, "0" is written, so that no
    /// condition of an earlier switch is taken as holding.
    /// </summary>
    void PreviousSwitch(StoryNodesEvent switchNodeEvent)
    {
        // eventInfo must be a List<StoryNodesCondition>, parsed like the actions in
        // ActionExecuted.
        List<StoryNodesCondition> previousConditions = switchNodeEvent.eventInfo as List<StoryNodesCondition>;
        string result = "0";
        for (int i = 0; i < previousConditions.Count; i++)
        {
            //if has function
            if (previousConditions[i].variableName.Contains("function"))
            {
                var functionValues = previousConditions[i].variableName.Replace("\"", "").Split('_');
                var variables = previousConditions[i].variableValue.Replace("\"", "").Split('-');
                if (functionValues[1] == "HasItemInInventory")
                {
                    if (HasIntemInInventory(variables[0], int.Parse(variables[1])))
                    {
                        result = "function_HasItemInInventory@" + variables[0] + "@" + variables[1];
                        StoryNodesVariables.instance.SetVariable("function", result);
                        return;
                    }                   
                }
                else if (functionValues[1] == "IsStoryStepEquals")
                {
                    var step = variables[0];
                    var value = variables[1];

                    // The story line and value are joined with '_' before the check, so "main-3"
                    // is checked as "main_3".
                    if (IsStoryStepEquals(step + "_" + value))
                    {
                        result = "function_IsStoryStepEquals@" + variables[0] + "@" + variables[1];
                        Debug.Log("result IsStoryStepEquals");
                        Debug.Log(result);
                        StoryNodesVariables.instance.SetVariable("function", result);
                        return;
                    }
                }
                else if (functionValues[1] == "IsStoryStepGreater")
                {
                    var step = variables[0];
                    var value = variables[1];
                    if (IsStoryStepGreater(step + "_" + value))
                    {
                        result = "function_IsStoryStepGreater@" + variables[0] + "@" + variables[1];
                        Debug.Log("result function_IsStoryStepGreater");
                        Debug.Log(result);
                        StoryNodesVariables.instance.SetVariable("function", result);
                        return;
                    }
                }
                else if (functionValues[1] == "IsStoryStepLower")
                {
                    var step = variables[0];
                    var value = variables[1];
                    if (IsStoryStepLower(step + "_" + value))
                    {
                        result = "function_IsStoryStepLower@" + variables[0] + "@" + variables[1];
                        Debug.Log("resultado check function_IsStoryStepLower");
                        Debug.Log(result);
                        StoryNodesVariables.instance.SetVariable("function", result);
                        return;
                    }
                }
                else if (functionValues[1] == "IsStoryStepBetween")
                {
                    var step = variables[0];
                    var valueMin = variables[1];
                    var valueMax = variables[2];
                    // "main-2-5" checks between "main_2" and "main_5"; this condition needs three
                    // arguments.
                    if (IsStoryStepBetween(step + "_" + valueMin, step + "_" + valueMax))
                    {
                        result = "function_IsStoryStepBetween@" + variables[0] + "@" + variables[1] + "@" + variables[2];
                        Debug.Log("resultado check function_IsStoryStepBetween");
                        Debug.Log(result);
                        StoryNodesVariables.instance.SetVariable("function", result);
                        return;
                    }
                }

            }
        }
        StoryNodesVariables.instance.SetVariable("function", result);
    }

    void ActionSetStoryStep(string storyLine, int storyStep)
    {
        StoryStepManager.instance.SetStoryStep(storyLine, storyStep);
    }

    void ActionAddItemToInventory(string invId, int amount)
    {
        InventoryManager.AddItemInventory(invId, amount);
    }

    void ActionRemoveItemFromInventory(string invId, int amount)
    {
        InventoryManager.RemoveItemInventory(invId, amount);
    }

    void ActionEnableCauseEffect(string causeEffectId)
    {
        // Looks the element up by id and activates its GameObject.
        SelectorsManager.GetCauseAndEffectById(causeEffectId).gameObject.SetActive(true);
    }

    void ActionEnableInteractionElement(string interactionId)
    {
        SelectorsManager.GetInteractiveElementById(interactionId).gameObject.SetActive(true);
    }

    void ActionDisableInteractionElement(string interactionId)
    {
        SelectorsManager.GetInteractiveElementById(interactionId).gameObject.SetActive(false);
    }

    void ActionCustomTalkingAnimation(string speaker, string customAnimation)
    {
        
        // Any speaker other than the player character gets the animation on that NPC's
        // NpcExploreTalk, found by name. For the player, a "RastCustomAnimation" event carries the
        // speaker and animation to its listeners.
        if (speaker != SelectorsManager.PlayerCharacter.characterName)
        {
            SelectorsManager.GetGameCharacterByName(speaker, true).GetComponentInChildren<NpcExploreSateMachine>().GetComponentInChildren<NpcExploreTalk>().SetCustomAnimation(customAnimation);
        }
        else
        {
            DevelopmentLog.Log(speaker);
            var mEvent = new StoryNodesEvent(speaker, true, customAnimation);
            StoryNodesEventManager.TriggerEvent("RastCustomAnimation", mEvent);
        }
        
    }

    void ActionPlaySoundEvent(string soundEvent)
    {
        Services.Audio.AudioService.PlaySound(soundEvent);
    }
    //-------F U N C T I O N S ---------

    bool HasIntemInInventory(string invId, int amount)
    {
        return InventoryManager.CheckAvailabilityInCurrentInventory(invId, amount);
    }

    bool IsStoryStepEquals(string line_step)
    {
        // The step checks take the single "line_step" string that PreviousSwitch builds.
        return StoryStepManager.instance.CheckEqualsThan(line_step);
    }

    bool IsStoryStepGreater(string line_step)
    {
        return StoryStepManager.instance.CheckGreaterThan(line_step);
    }

    bool IsStoryStepLower(string line_step)
    {
        return StoryStepManager.instance.CheckLessThan(line_step);
    }

    bool IsStoryStepBetween(string line_step_min, string line_step_max)
    {
        return StoryStepManager.instance.CheckBetween(line_step_min, line_step_max);
    }

    void OnDestroy()
    {
        // Unsubscribes the same handlers Start added, so events after destruction are not routed
        // to this object.
        StoryNodesEventManager.StopListening("ExecutedActionNode", ActionExecuted);
        StoryNodesEventManager.StopListening("PreviousSwitchExecution", PreviousSwitch);
    }
}
