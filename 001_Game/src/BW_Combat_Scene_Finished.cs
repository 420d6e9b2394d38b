/*
 * Runs the scripted moments of one combat corridor. It shows localized speech bubbles over the
 * character in sonyGameObject, passes corridor-flow progress to a checkpoint handler, and loads
 * the next scene when the corridor finishes. Awake hooks up the trigger emitters and event-queue
 * listeners, and the corridor flow and emitters then call back into the interface methods. Each
 * event dialog and each emitter's dialog fires once per instance: the one-shot listeners remove
 * themselves, and a flag per emitter blocks repeats. Checkpoint state lives in a static handler,
 * so it outlasts this instance until ResetCheckpointStatus clears it.
 */
using System.Collections.Generic;
using Game.Combat;
using Game.Combat.Common.Scripts.CombatCorridorFlow;
using Game.Combat.Common.Scripts.CombatCorridorFlow.Checkpoints;
using Game.Combat.Common.Scripts.TriggerDelegation;
using Game.Combat.DialogBox.Scripts;
using static Game.Combat.Selectors.Pools.InGameDialogBox;
using Game.Events;
using Game.Scene;
using Game.Scripts.Components;
using NonPlayableCharacters.Combat;
using Outriders.Events;
using UnityEngine;
using Event = Outriders.Events.Event;

public class BW_Combat_Scene_Finished : MonoBehaviour, ICorridorBlockCallback,
    ITriggerDelegate
{
    public GameObject sonyGameObject;
    public TriggerEmitter[] triggerEmitters;
    /// <summary>
    /// Set on the first OnFinished, so later calls return before requesting the scene load again.
    /// </summary>
    private bool _triggered;

    /// <summary>
    /// Keyed by the emitter GameObject's name, with one flag per emitter that turns true after its
    /// first qualifying player contact.
    /// </summary>
    private Dictionary<string, bool> _alreadyTriggeredBehaviours;
    /// <summary>
    /// Filled lazily by SpawnDialog on the first dialog and reused after that.
    /// </summary>
    private Game.Combat.Selector _sonySelector;
    private CombatCorridorFlow _combatCorridorFlow;
    /// <summary>
    /// Static, so every instance of this component shares one handler, and its checkpoint progress
    /// is kept across instances until ResetCheckpointStatus is called.
    /// </summary>
    private static readonly CheckpointHandler _checkpointHandler = new CheckpointHandler();

    public static void ResetCheckpointStatus()
    {
        _checkpointHandler.Reset();
    }

    private void Awake()
    {
        _combatCorridorFlow = GetComponent<CombatCorridorFlow>();

        _alreadyTriggeredBehaviours = new Dictionary<string, bool>(triggerEmitters.Length);

        foreach (var emitter in triggerEmitters)
        {
            emitter.triggerDelegate = this;
            // Dictionary.Add throws if two emitters share a name, so emitter names must be unique.
            _alreadyTriggeredBehaviours.Add(emitter.name, false);
        }

        EventQueue.instance.AddListener("Player_Dead", OnPlayerDead, false);
        EventQueue.instance.AddListener("Npc_Received_Hit", NpcReceivedHit, false);
    }

    private void OnPlayerDead(Event eventdata)
    {
        // Player death uses the RAGE vignette, while the other dialogs use the NORMAL default.
        SpawnDialog("sony_rast_dies", InGameDialogBox.VignetteMode.RAGE);
        
        EventQueue.instance.RemoveListener("Player_Dead", OnPlayerDead);
    }

    private void OnDestroy()
    {
        EventQueue.instance.RemoveListener("Player_Dead", OnPlayerDead);
        EventQueue.instance.RemoveListener("Npc_Received_Hit", NpcReceivedHit);
    }

    private void NpcReceivedHit(Event eventData)
    {
        // The cast assumes every "Npc_Received_Hit" payload is an NpcHit.
        NpcHit hitData = (NpcHit) eventData.data;
        // Only electricity hits on the NPC whose root transform is sonyGameObject's count. Any
        // other hit returns early and leaves the listener registered.
        if (hitData.type != HitDescriptor.Type.ELECTRICITY || hitData.Npc.RootTr != sonyGameObject.transform)
            return;
        
        // Removing the listener before spawning means this line is shown on the first matching hit
        // only.
        EventQueue.instance.RemoveListener("Npc_Received_Hit", NpcReceivedHit);
        SpawnDialog("sony_receives_electric_hit");
    }

    public void OnLastBlockStarted()
    {
        SpawnDialog("sony_keeps_combating");
    }

    public void OnRastNotCompletingLastBlock()
    {
        SpawnDialog("sony_says_go_for_rotte");
    }

    public void OnStarted()
    {
        _checkpointHandler.OnGameStarted(_combatCorridorFlow);
    }

    public void OnFinished()
    {
        if (_triggered)
        {
            return;
        }

        _triggered = true;

        // Goes to the "BlackWarriorsBuilding" scene with default parameters and the Dissolve1
        // transition, and only once because of the guard above.
        Management.Load("BlackWarriorsBuilding", new ChangeSceneParameters(),
            string.Empty, Management.TransitionType.Dissolve1);
    }

    public void OnCurrentBlockChanged(CorridorBlock corridorBlock)
    {
        _checkpointHandler.OnCurrentBlockChanged(_combatCorridorFlow, corridorBlock);
    }

    public void OnBlockReached(CorridorBlock corridorBlock)
    {
    }

    public void OnDebugInitializationDone()
    {
        // Places the character 3 units to the left of the player along x, keeping the player's y
        // and z.
        sonyGameObject.transform.position = SelectorsManager.Player.transform.position - new Vector3(3,0,0);;
    }

    public bool ReachedACheckpoint()
    {
        return _checkpointHandler.ReachedACheckpoint;
    }
    
    public int ReachedCheckpointIndex()
    {
        return _checkpointHandler.ReachedCheckpointIndex;
    }

    public void OnDelegatedTriggerEnter2D(Collider2D other, Transform emitter)
    {
        if (!other.CompareTag("Feet"))
        {
            return;
        }

        // Emitters that were not registered in Awake have no entry, so their contacts are ignored.
        if (!_alreadyTriggeredBehaviours.TryGetValue(emitter.name, out bool wasTriggered))
            return;

        if (wasTriggered)
            return;

        // Only the player's feet count. The Feet component on the collider supplies the selector
        // that tells the player apart from NPCs.
        if (!other.GetComponent<Feet>().combatSelector.IsPlayer)
        {
            return;
        }

        // Three emitter names map to dialog keys. Any other registered emitter shows nothing but
        // is still marked as triggered below.
        if (emitter.name == "50n1Dialog1")
        {
            SpawnDialog("sony_dialog_1");
        }
        
        if (emitter.name == "50n1Dialog2")
        {
            SpawnDialog("sony_dialog_2");
        }
        
        if (emitter.name == "50n1Dialog3")
        {
            SpawnDialog("sony_dialog_3");
        }

        // Marked after the checks pass, so a player leaving and re-entering the same emitter gets
        // no second dialog.
        _alreadyTriggeredBehaviours[emitter.name] = true;
    }
    
    public void OnDelegatedTriggerStay2D(Collider2D other, Transform emitter)
    {
    }

    public void OnDelegatedTriggerExit2D(Collider2D other, Transform emitter)
    {
    }

    /// <summary>
    /// message is a localization key and is looked up before spawning. The bubble is attached to
    /// the selector's spriteTr with SCENARIO sorting and the given vignette.
    /// </summary>
    private void SpawnDialog(string message, InGameDialogBox.VignetteMode vignetteMode = InGameDialogBox.VignetteMode.NORMAL)
    {
        if (_sonySelector == null)
        {
            // Takes the selector from the first NpcCombatFSM found in the character's children.
            _sonySelector = sonyGameObject.GetComponentInChildren<NpcCombatFSM>()._selector;
        }
        
        InGameDialog.SpawnDialogFor(_sonySelector.spriteTr, LocalizationManager.GetLocalizedValue(message), 2,
            InGameDialogBox.SortingMode.SCENARIO, vignetteMode);
    }
}
