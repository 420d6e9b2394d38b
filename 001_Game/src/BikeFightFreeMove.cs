/*
 * A state for the bike fight in which releasing a shoot button fires a pooled projectile to that
 * side. On entry it disables BikeFightMovement and turns on the bike-fight input handler. Updates
 * re-enable the movement once customTimer passes 0.7 s, and return the arm to its normal animation
 * after 1 s without a shot. Configure must run first: it stores the movement component, finds the
 * arm and body animators under "Sprite", and subscribes to "BIKER_NPC_HURT". When the hurt
 * character is named "Rast", the body sprite flashes red for 0.1 s.
 */
using System.Collections;
using Outriders.Events;
using UnityEngine;

using ElreZo.StateMachine;
using Services.InputService;
using Game.Scripts.Components.SpriteAnimations;
using static Game.Combat.Selectors.Pools;
using static Game.Combat.Selectors.Pools.Proyectile;
using Game.Combat.Common;
using Services.Audio;
using TMPro;

public class BikeFightFreeMove : State, IConfigurable<BikeFightMovement>
{
    public Transform spawnProyectileRight;
    public Transform spawnProyectileLeft;
    BikeFightMovement movementXY;
    Services.InputService.Handlers.IBikeFightHandler _inputHandler;
    //character
    SpriteAnimator armAnim;
    SpriteAnimator rastSprite;
    /// <summary>
    /// Only ever increased, so it counts total update time and the 0.7 s delay applies from the
    /// first update.
    /// </summary>
    float customTimer;

    //shoot
    float shootTimer;

    public void Configure(BikeFightMovement dependency)
    {
        movementXY = dependency;
        armAnim = movementXY.transform.Find("Sprite/ArmBike").GetComponent<SpriteAnimator>();
        rastSprite = movementXY.transform.Find("Sprite").GetComponent<SpriteAnimator>();
        EventQueue.instance.AddListener("BIKER_NPC_HURT", HurtFunction, false);
    }

    public override void Initialize(IState parent, Transform objectTr)
    {
        base.Initialize(parent, objectTr);
        _inputHandler = Services.Input.InputService.HandlerForBikeFight;
        // Starts inactive, so no bike-fight input is read until PerformEnter switches it on.
        _inputHandler.SetActiveState(false);
    }

    public override void PerformEnter(DataBundle bundle)
    {
        base.PerformEnter(bundle);

        // Player movement stays off until PerformUpdate has accumulated more than 0.7 s.
        movementXY.enabled = false;
        _inputHandler.Enable();
        _inputHandler.SetActiveState(true);
    }

    public override void PerformUpdate()
    {
        customTimer += Time.deltaTime;
        shootTimer += Time.deltaTime;
        if (customTimer > 0.7f)
        {
            movementXY.enabled = true;
        }

        if (_inputHandler.shootRightIsPressedUp)
        {
            // Direction +1 spawns the projectile moving right from the right-hand spawn point.
            Proyectile proyectile = Proyectiles.SpawnRandomAt(spawnProyectileRight.position, 1);
            shootTimer = 0;
            armAnim.Play("BrazoRight");
            rastSprite.Play("Idle");
            AudioService.PlaySound("SFX_Gunshots_Pistol");
            // With no projectile available, the rest of this update is skipped, including the
            // left-shot check and the arm reset.
            if (!proyectile)
                return;
        }
        if (_inputHandler.shootLeftIsPressedUp)
        {
            // Direction -1 sends the projectile left, and the body switches to the "IdleBack"
            // animation.
            Proyectile proyectile = Proyectiles.SpawnRandomAt(spawnProyectileLeft.position, -1);
            shootTimer = 0;
            armAnim.Play("BrazoLeft");
            rastSprite.Play("IdleBack");
            AudioService.PlaySound("SFX_Gunshots_Pistol");
            if (!proyectile)
                return;
        }
        // Once a second has passed without shooting, the timer is pinned at 1 and "BrazoNormal" is
        // requested on every update until the next shot.
        if (shootTimer >= 1)
        {
            shootTimer = 1;
            armAnim.Play("BrazoNormal");
        }
    }

    public void HurtFunction(Outriders.Events.Event myEvent)
    {
        // VehicleLifeBox sends the damaged GameCharacter as this event's data.
        GameCharacter dataEvent = myEvent.data as GameCharacter;
        if (dataEvent.characterName == "Rast")
        {
            // Only hits on the character named "Rast" flash the body sprite; other biker hurt
            // events are ignored.
            StartCoroutine("ApplyDamageEffect");
        }

    }
    IEnumerator ApplyDamageEffect()
    {
        rastSprite.GetComponent<SpriteRenderer>().color = Color.red;
        AudioService.PlaySound("SFX_BulletImpact");
        yield return new WaitForSeconds(.1f);
        rastSprite.GetComponent<SpriteRenderer>().color = Color.white;
    }
}
