/*
 * Room behaviour that keeps NullRoomBehaviour's rules for starting and completing combat and acts
 * only when combat starts. At that point, each undefeated enemy whose combat FSM is a ShooterEnemy
 * gets points for its TurretMove state and is switched to turret mode.
 */
using Game.Combat.Enemy.Shooter;
using Game.NonPlayableCharacters.BW_Shooter.Combat.Scripts.States;
using Game.Scenario.UberCity.Airs.Combat.Labyrinth.System;
using Game.Scenario.UberCity.Airs.Combat.Labyrinth.System.CustomBehaviours;
using UnityEngine;

namespace Game.Scenario.UberCity.AIRS.Combat.Labyrinth.System.CustomBehaviours.Room5
{
    public class Room5CustomBehaviour : MonoBehaviour, IRoomCustomBehaviour
    {
        private Room _room;
        private readonly NullRoomBehaviour _defaultBehaviour = new NullRoomBehaviour();
        public Transform[] leftTurretMoves;
        public Transform[] rightTurretMove;

        private void Awake()
        {
            // The Room must be on the same GameObject, because OnCombatStarted reads its enemy
            // definitions.
            _room = GetComponent<Room>();
        }

        public void OnEnteredInRoom(Door usingDoor)
        {
           
        }

        public void OnLeftRoom(Door usingDoor)
        {
        }

        public void OnBackFromTerminal()
        {
        }

        public bool ShouldCombatBeStarted(Door usingDoor)
        {
           return _defaultBehaviour.ShouldCombatBeStarted(usingDoor);
        }

        public bool ShouldMarkAsCompleted()
        {
            return _defaultBehaviour.ShouldMarkAsCompleted(); 
        }

        public void OnCombatStarted()
        {
            Debug.Log(_room.enemyDefinitions.Length);
            foreach (var enemyDefinition in _room.enemyDefinitions)
            {
                if(enemyDefinition.IsDefeated) continue;
                var shooter = enemyDefinition.instance.CombatFsm as ShooterEnemy;
                if (!shooter) continue;
                var turretMove = shooter.GetState<TurretMove>("TurretMove");
                // Enemies left of the room's x position use leftTurretMoves, and all others,
                // including one exactly at that position, use rightTurretMove.
                turretMove.SetPoints(enemyDefinition.transform.position.x < _room.transform.position.x
                    ? leftTurretMoves
                    :rightTurretMove);
                shooter.SetTurretMode();
            }
        }

        public void OnCombatFinished()
        {
        }
        
    }
}
