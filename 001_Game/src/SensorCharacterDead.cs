/*
 * Listens for NPC_DEAD events while enabled. When the dead NPC's character name matches charName,
 * it latches detected to !isNegated; only ResetDetected clears it.
 */
using Game.Events;
using Outriders.Events;
using UnityEngine;

public class SensorCharacterDead : Sensor
{
    public bool isNegated = false;
    public string charName;



    void OnEnable()
    {
        EventQueue.instance.AddListener("NPC_DEAD", this.OnNpcDead);
    }

    void OnDisable()
    {
        EventQueue.instance.RemoveListener("NPC_DEAD", this.OnNpcDead);
    }

    private void OnNpcDead(Outriders.Events.Event npcDeadEvent)
    {
        // Events that arrive while the object is inactive in the hierarchy, or that carry no
        // NpcDeath, are ignored.
        if (!gameObject.activeInHierarchy)
            return;

        NpcDeath death = npcDeadEvent.data as NpcDeath;
        if (death == null)
            return;

        if (death.Npc.GameCharacter.characterName != charName)
            return;

        detected = !isNegated;
    }
}
