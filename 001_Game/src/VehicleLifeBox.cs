/*
 * A hitbox that passes damage to the parent GameCharacter and then broadcasts "BIKER_NPC_HURT"
 * with that character as data. It also broadcasts "BIKER_NPC_DEAD" when life is at or below zero.
 */
using Outriders.Events;
using UnityEngine;

public class VehicleLifeBox : MonoBehaviour
{

    GameCharacter _character;

    void Start()
    {
        _character = GetComponentInParent<GameCharacter>();
    }

    public void DamageReceived(int damage)
    {
        _character.Damage(damage);
        EventQueue.instance.NotifyEvent(new Outriders.Events.Event("BIKER_NPC_HURT", _character));
        // The hurt event is sent even on the killing hit, before the dead event; any later hit at
        // zero life sends the dead event again.
        if (_character.GetCurrentLife() <= 0)
        {
            EventQueue.instance.NotifyEvent(new Outriders.Events.Event("BIKER_NPC_DEAD", _character));
        }

    }
}
