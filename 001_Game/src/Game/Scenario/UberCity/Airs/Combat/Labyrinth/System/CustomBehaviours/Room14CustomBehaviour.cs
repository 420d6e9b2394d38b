/*
 * Room behaviour that depends on the side the player enters from. Entering through a right-hand
 * door puts the glass in front of the scenery and lets combat start if the room is not yet
 * completed this session. Entering from the other side keeps the glass behind and shows fake
 * enemies until the room is completed. Returning from a terminal hides the fake enemies and brings
 * the glass to the front. The room counts as completed once every enemy definition reports itself
 * defeated.
 */
using DG.Tweening;
using Game.Combat.Common.Scripts.CombatCorridorFlow;
using System.Linq;
using UnityEngine;

namespace Game.Scenario.UberCity.Airs.Combat.Labyrinth.System.CustomBehaviours
{
    public class Room14CustomBehaviour : MonoBehaviour, IRoomCustomBehaviour
    {
        public RoomSystem roomSystem;
        private SpriteRenderer _glass;
        private GameObject _fakeEnemies;
        private Room _room;

        private void Awake()
        {
            _room = GetComponent<Room>();
            _glass = transform.Find("Glass").GetComponentInChildren<SpriteRenderer>();
            _fakeEnemies = transform.Find("FakeEnemies").gameObject;
        }

        public void OnEnteredInRoom(Door usingDoor)
        {
            // A null door only hides the fake enemies and leaves the glass layer as it was.
            if (!usingDoor)
            {
                HideFakeEnemies();
                return;
            }

            var right = usingDoor.IsRight;
            SetGlassSortingLayer(right ? "FrontScenario" : "Scenario");

            if (right || roomSystem.IsCompletedAtSession(_room.name))
            {
                HideFakeEnemies();
                return;
            }
            ShowFakeEnemies();
        }

        public void OnLeftRoom(Door usingDoor)
        {
        }

        public void OnBackFromTerminal()
        {
            HideFakeEnemies();
            SetGlassSortingLayer("FrontScenario");
        }

        public bool ShouldCombatBeStarted(Door usingDoor)
        {
            return usingDoor && usingDoor.IsRight && !roomSystem.IsCompletedAtSession(_room.name);
        }

        public bool ShouldMarkAsCompleted()
        {
            return AreAllEnemiesDefeated();
        }

        public void OnCombatStarted()
        {
        }

        public void OnCombatFinished()
        {
        }

        private bool AreAllEnemiesDefeated()
        {
            // All returns true when the list is empty, so a room with no enemy definitions counts
            // as completed.
            return _room.enemyDefinitions.All(enemyDefinition => enemyDefinition.IsDefeated);
        }

        private void SetGlassSortingLayer(string sortingLayerName)
        {
            _glass.sortingLayerName = sortingLayerName;
        }
        
        private void ShowFakeEnemies()
        {
            _fakeEnemies.SetActive(true);
        }

        private void HideFakeEnemies()
        {
            _fakeEnemies.SetActive(false);
        }
    }
}
