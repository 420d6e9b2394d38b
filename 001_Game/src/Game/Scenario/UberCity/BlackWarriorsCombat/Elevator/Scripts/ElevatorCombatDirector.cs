/*
 * Stages the elevator combat as a three-state machine. An external call to
 * OnDirectorFinishedInitialization enters combat mode, pins the camera and starts Intro, which
 * raises the player's elevator into place. Combating sends enemies up through free EnemyElevators,
 * up to a cap that grows as more enemies fall, until every enemy under the Enemies child has been
 * defeated. EndingScene lifts the elevator away, then the story step is set and the office scene
 * loads. Update and FixedUpdate only forward to the state machine.
 */
using DG.Tweening;
using Game.Combat.Common.Scripts.CombatCorridorFlow;
using Game.Scripts.Camera;
using static Game.Scripts.Camera.StateMachine.Managed;
using Outriders.Events;
using ElreZo.StateMachine;
using UnityEngine;
using Event = Outriders.Events.Event;
using Input = Services.Input.InputService;

namespace Game.Scenario.UberCity.BlackWarriorsCombat.Elevator.Scripts
{
    public class ElevatorCombatDirector : MonoBehaviour
    {
        public Transform elevatorTr;
        public EnemyElevator[] enemyElevators;

        public GameObject cliffGameObject;
        public AstarPath aStarPath;

        private InlineFsm _inlineFsm;
        
        private void Awake()
        {
            _inlineFsm = new InlineFsm();
            _inlineFsm.AddState(new Intro(this));
            _inlineFsm.AddState(new Combating(this));
            _inlineFsm.AddState(new EndingScene(this));
        }
        
        private void OnValidate()
        {
            // Editor-only layout: enemies are stacked at x −48.7, from y −20 upward in steps of 6
            // (−20, −14, −8, and so on).
            var enemyDefinitions = transform.Find("Enemies").GetComponentsInChildren<EnemyDefinition>(true);
            var defaultY = -20f;
            
            foreach (var enemyDefinition in enemyDefinitions)
            {
                enemyDefinition.transform.localPosition = new Vector3(-48.7f, defaultY);
                defaultY += 6;
            }
        }

        private void Update()
        {
            _inlineFsm.Update();
        }

        private void FixedUpdate()
        {
            _inlineFsm.FixedUpdate();
        }
        
        public void OnDirectorFinishedInitialization()
        {   
            SelectorsManager.GameDirector.GoToCombatState();
            SelectorsManager.CameraStatesManager.GoToManagedState(new ElevatorCameraHandler());
            
            // The FSM has no state until this call, so nothing happens in Update before it.
            _inlineFsm.SetCurrentState(Intro.NAME);
        }

        private void OnCombatFinished()
        {
            _inlineFsm.SetCurrentState(EndingScene.NAME);
        }
        
        private void OnEndingStateFinished()
        {   
            // Clears the state before loading so that EndingScene is not re-entered.
            _inlineFsm.UnsetState();
            
            StoryStepManager.instance.SetStoryStep("main", 450);
            Scene.Management.Load("BlackWarriorsOffice", "", Scene.Management.TransitionType.FadeBlur);
        }
        
        #region Intro
        private class Intro : InlineFsm.State
        {
            public const string NAME = "Intro";
            
            public Intro(ElevatorCombatDirector director)
            {
                Name = NAME;
                
                OnEnter = fsm =>
                {
                    // Cliff checks are off while the player stands on the moving elevator, and
                    // Combating turns them back on.
                    SelectorsManager.Player.CombatFSM._selector.Feet.checkCliffOverlap = false;
                    var transform = SelectorsManager.Player.CombatFSM._selector.RootTr;
                    transform.SetParent(director.elevatorTr);
                    transform.localPosition = Vector3.zero;
                    Input.HandlerForCombat.Disable();
                    
                    var elevatorPosition = director.elevatorTr.localPosition;
                    // Moves the elevator to y −50 first, then tweens it to −10 over 1s; Combating
                    // starts on completion.
                    var newPos = new Vector3(elevatorPosition.x, -50);
                    director.elevatorTr.localPosition = newPos;
                    
                    director.elevatorTr.DOLocalMoveY(-10, 1)
                        .OnComplete(() => fsm.SetCurrentState(Combating.NAME));
                };
            }
        }
        #endregion

        #region Combating
        private class Combating : InlineFsm.State
        {
            public const string NAME = "COMBATING";
            
            private readonly EnemyDefinition[] _enemyDefinitions;
            private int _currentActiveEnemies;
            private int _totalSpawned;
            private int _totalDefeated;
            private int _totalEnemies;
            private readonly ElevatorCombatDirector _director;
            
            public Combating(ElevatorCombatDirector director)
            {
                Name = NAME;
                _director = director;
                // Enemies spawn in the order GetComponentsInChildren returns them, including
                // inactive ones.
                _enemyDefinitions = director.transform.Find("Enemies").GetComponentsInChildren<EnemyDefinition>(true);
                
                OnEnter = fsm =>
                {
                    SelectorsManager.Player.CombatFSM._selector.Feet.checkCliffOverlap = true;
                    _totalDefeated = 0;
                    _totalSpawned = 0;
                    _currentActiveEnemies = 0;
                    _totalEnemies = _enemyDefinitions.Length;
                    
                    Input.HandlerForCombat.Enable();
                    
                    // Removing before adding keeps a single subscription if the state is entered
                    // more than once.
                    EventQueue.instance.RemoveListener("NPC_DEAD_COMPLETED", OnEnemyDead);
                    EventQueue.instance.AddListener("NPC_DEAD_COMPLETED", OnEnemyDead);
                };

                OnUpdate = fsm =>
                {
                    // The count is checked before spawning, so combat ends on the first frame
                    // after the last death event.
                    if (_totalDefeated >= _enemyDefinitions.Length)
                    {
                        _director.OnCombatFinished();
                        return;
                    }
                    
                    var totalConcurrentEnemies = GetTotalNumberOfConcurrentEnemiesInCombat();
                    
                    // Check if we can spawn more enemies
                    if (_currentActiveEnemies >= totalConcurrentEnemies || _totalSpawned >= _enemyDefinitions.Length)
                        return;
                    
                    var freeElevator = GetFreeElevator();
                    if (!freeElevator)
                        return;
                    
                    // Spawn an enemy from the list
                    var enemyDefinition = _enemyDefinitions[_totalSpawned];
                    freeElevator.Transport(enemyDefinition);

                    _currentActiveEnemies++;
                    _totalSpawned++;
                };
                
                OnExit = fsm =>
                {
                    EventQueue.instance.RemoveListener("NPC_DEAD_COMPLETED", OnEnemyDead);
                };
            }
            
            private void OnEnemyDead(Event receivedEvent)
            {
                // Every NPC_DEAD_COMPLETED event counts as a defeat, whichever NPC raised it. The
                // active count is kept at zero or above.
                _totalDefeated++;
                _currentActiveEnemies = Mathf.Max(0, _currentActiveEnemies - 1);
            }

            private EnemyElevator GetFreeElevator()
            {
                foreach (var enemyElevator in _director.enemyElevators)
                {
                    if (enemyElevator.IsFree()) 
                        return enemyElevator;
                }

                return null;
            }

            /// <summary>
            /// Example: with 10 enemies and 3 defeated, 0.3 is above 0.2, which gives 4. With 8
            /// defeated, 0.8 gives 6. The cap is never more than the number of enemies.
            /// </summary>
            private int GetTotalNumberOfConcurrentEnemiesInCombat()
            {
                var res = 3;
                var totalPercentDead = Mathf.Ceil(_totalDefeated)/_enemyDefinitions.Length;
                if (totalPercentDead > 0.7f)
                    res = 6;
                else if (totalPercentDead > 0.5f)
                    res = 5;
                else if (totalPercentDead > 0.2f) 
                    res = 4;
                
                return Mathf.Min(res, _enemyDefinitions.Length);
            }
        }
        #endregion
        
        #region EndingScene
        private class EndingScene : InlineFsm.State
        {
            public const string NAME = "EndingScene";
            
            public EndingScene(ElevatorCombatDirector director)
            {
                Name = NAME;
                
                OnEnter = fsm =>
                {
                    Input.HandlerForCombat.Disable();
                    
                    // The elevator rises to y 20 over 2s before the scene change.
                    director.elevatorTr.DOLocalMoveY(20, 2)
                        .OnComplete(director.OnEndingStateFinished);
                };
                
                OnExit = fsm =>
                {
                    Input.HandlerForCombat.Enable();
                };
            }
        }
        #endregion

        #region ElevatorCameraHandler
        /// <summary>
        /// Puts the camera at the same fixed point on every update, for as long as the managed
        /// state lasts.
        /// </summary>
        private class ElevatorCameraHandler : IHandler
        {
            public void OnEnter(CameraGroup cameraGroup) {}
            public void OnUpdate(CameraGroup cameraGroup) 
            {
                cameraGroup.Position = new Vector3(67.9f, 26);  
            }
            public void OnExit(CameraGroup cameraGroup) { }
        }

        #endregion
    }
}
