/*
 * Static access point over a cached set of scene objects: UpdateInfo loads the cache, and every
 * property and lookup reads from it. UpdateInfo must be called before any access, because the
 * properties dereference the cache without checking it. The values stay as they were loaded until
 * UpdateInfo runs again. The two camera properties fall back to Camera.main when no cached camera
 * is usable.
 */
using System.Collections.Generic;
using Assets.Game.Scenario.Scripts;
using EZObjectPools;
using Game.Combat.Configuration;
using Game.Player;
using Game.Scripts;
using Game.Scripts.Camera;
using Game.Scripts.Camera.FreeCameraLimits;
using Game.Scripts.PathFinding;
using Game.Vehicles;
using NonPlayableCharacters;
using ScrapRiders.GameGUI.Inventory;
using UnityEngine;

public static class SelectorsManager
{
    private static Selectors.Cache _cached;

    public static void UpdateInfo()
    {
        _cached = Selectors.Cache.Load();
    }
    
    public static Transform NpcGroupTr
    {
        get { return _cached.npcTr; }
    }

    public static IEnumerable<NpcFSM> GetAllNpcInScene {
        get { return _cached.allNpcsInGroup; }
    }

    public static CameraStatesManager CameraStatesManager
    {
        get { return _cached.cameraStatesManager; }
    }

    public static PlayerStatesMachine Player
    {
        get { return _cached.player; }
    }

    /// <summary>
    /// Reached through the cached player rather than cached directly, so it needs a player in the
    /// cache.
    /// </summary>
    public static GameCharacter PlayerCharacter
    {
        get { return Player.Character; }
    }

    public static InteractiveSensor InteractiveSensor
    {
        get { return Player.InteractiveSensor; }
    }

    public static GameDirectorMachine GameDirector
    {
        get { return _cached.gameDirector; }
    }

    public static InventoryElementsUI InventoryElementsUi
    {
        get { return _cached.inventoryElementsUi; }
    }

    public static ChoiceElementsUI ChoiceElementsUI
    {
        get { return _cached.choiceElementsUI; }
    }
    
    public static ConversationElementsUI ConversationElementsUI
    {
        get { return _cached.conversationElementsUI; }
    }

    public static InteractionElementsUI InteractionElementsUI
    {
        get { return _cached.interactionElementsUI; }
    }

    public static BikeMapElementsUI BikeMapElementsUI
    {
        get { return _cached.bikeMapElementsUI; }
    }

    public static CameraGroup CameraGroup
    {
        get { return _cached.cameraGroup; }
    }

    public static Camera MainCamera
    {
        // Unity's bool check treats a destroyed camera as missing, so a destroyed cached camera
        // also falls back to Camera.main.
        get { return _cached.mainCamera ? _cached.mainCamera : Camera.main; }
    }

    public static Camera ScenarioCamera
    {
        get { return _cached.scenarioCamera ? _cached.scenarioCamera : Camera.main; }
    }

    public static IFreeCameraLimits FreeCameraLimits
    {
        get { return _cached.freeCameraLimits; }
    }
    
    public static ScenarioSettings.Values ScenarioSettings
    {
        get { return _cached.scenarioSettings; }
    }

    public static CameraSettings CameraSettings
    {
        get { return _cached.cameraSettings; }
    }

    public static AstarPath AStarPath
    {
        get { return _cached.aStarPath; }
    }

    public static RastBike rastBike
    {
        get { return _cached.RastBike; }
    }

    public static NavigationGraph navigationGraph
    {
        get { return _cached.navigationGraph; }
    }
    
    public static EZObjectPool[] enemyPools
    {
        get { return _cached.enemyPools; }
    }
    
    public static CombatParameters combatParameters
    {
        get { return _cached.combatParameters; }
    }
    
    public static CustomInventoryBehaviours customInventoryBehaviours
    {
        get { return _cached.customInventoryBehaviours; }
    }

    /// <summary>
    /// Scans every cause-and-effect linearly and returns the first whose EffectChangeScene has the
    /// given transition id; when several match, dictionary enumeration order decides which one is
    /// returned.
    /// </summary>
    public static CauseAndEffect GetCauseAndEffectSpawnerBySpawnId(string spawnId)
    {
        foreach (var id in _cached.causeAndEffects.Keys)
        {
            var effect = _cached.causeAndEffects[id].gameObject.GetComponent<EffectChangeScene>();
            if (effect && effect.transitionId == spawnId)
            {
                return _cached.causeAndEffects[id];
            }
        }
        return null;
    }

    public static CauseAndEffect GetCauseAndEffectById(string id)
    {
        // An unknown id gives null instead of throwing; PlaySoundCallback uses this null to tell
        // sound names from effect ids.
        if (!_cached.causeAndEffects.ContainsKey(id)) return null;
        return _cached.causeAndEffects[id];
    }

    public static InteractiveElement GetInteractiveElementById(string id)
    {
        // Scans the direct children of the interaction root from last to first, so with duplicate
        // ids the later child wins; every child needs an InteractiveElement.
        for (var i = _cached.interactionElementsTr.childCount - 1; i >= 0; i--)
        {
            var element = _cached.interactionElementsTr.GetChild(i).GetComponent<InteractiveElement>();
            if (element.id == id)
            {
                return element;
            }
        }

        return null;
    }

    public static GameCharacter GetGameCharacterByName(string charName, bool onlyActive = true)
    {
        // The player is matched first, whatever onlyActive says.
        if (charName == Player.Character.characterName) return Player.Character;

        for (var i = _cached.npcTr.childCount-1; i >= 0; i--)
        {
            // Searches each child's hierarchy, including inactive objects, and skips children
            // without an NPC or without a character.
            var npc = _cached.npcTr.GetChild(i).GetComponentInChildren<NpcFSM>(true);
            if (!npc || !npc.GameCharacter) continue;
            
            var character = npc.GameCharacter;

            if (character.characterName != charName) continue;
            // With onlyActive, an inactive match is skipped and the search continues, so an active
            // character with the same name further on can still be found.
            if (!onlyActive || character.gameObject.activeInHierarchy)
                return character;
        }
        return null;
    }
}
