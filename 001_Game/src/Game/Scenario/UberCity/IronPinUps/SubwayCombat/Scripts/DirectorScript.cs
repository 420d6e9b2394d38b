/*
 * Runs the subway boss fight as a chain of InlineFsm states that share one Components object built
 * in Awake. Initializing hides the roof debris and leaves the machine idle. StartHandling launches
 * the opening timeline, then Combating runs the fight until a hit leaves the boss dead.
 * StartCinematic plays fades, dialog and a second timeline that ends with the roof breaking, and
 * ChangeScene loads the next scene. States never choose their successor: each reports to
 * OnStateComplete, which holds the whole order. Nothing past Initializing happens until something
 * outside calls StartHandling.
 */
using System;

using DG.Tweening;

using Game.Combat;
using Game.Combat.Common;
using Game.Combat.Common.Scripts.CombatCorridorFlow;
using Game.Combat.Common.Scripts.CombatCorridorFlow.Checkpoints;
using Game.Combat.Common.Scripts.CombatCorridorFlow.MinionSpawner;
using InGameDialogBox = Game.Combat.DialogBox.Scripts.InGameDialogBox;
using static Game.Combat.Selectors.Pools.InGameDialogBox;
using Game.Common.UI;
using Game.Player;
using Game.Scenario.UberCity.IronPinUps.SubwayCombat.Cinematics.SubwayRoofInitialCinamtic;
using Game.Scene;
using Game.Scripts.Components;
using Game.Scripts.Components.SpriteAnimations;
using Game.Scripts.Camera.FreeCameraLimits;

using NonPlayableCharacters;
using NonPlayableCharacters.Combat;

using CYVANO.FancyCameraTransitions;

using Services.Audio;
using Services.Input;

using ElreZo.StateMachine;

using UnityEngine;
using UnityEngine.Playables;
using UnityEngine.Serialization;

namespace Game.Scenario.UberCity.IronPinUps.SubwayCombat.Scripts
{
    public class DirectorScript : MonoBehaviour
    {
        /// <summary>
        /// References handed to every state's constructor, so the nested states, which hold no
        /// DirectorScript instance of their own, can reach the scene objects; director lets them
        /// report completion back.
        /// </summary>
        private class Components
        {
            public GameObject bossWaitingBack;
            public GameObject bossGameObject;
            public NpcFSM bossFsm;
            public PlayableDirector initialCinematic;
            public PlayableDirector cinematicDirector;
            public GameObject scrapRoof;
            public GameObject bossLifeBarGameObject;
            public DirectorScript director;
            public Game.Combat.Common.Scripts.CombatCorridorFlow.MinionSpawner.MinionSpawner minionSpawner;
        }
        
        /// <summary>
        /// These strings are both the InlineFsm keys and the switch labels in OnStateComplete, so a
        /// state's Name must be one of them for its completion to be routed anywhere.
        /// </summary>
        private class States
        {
            public const string Initializing = "Initializing";
            public const string InitialCinematic = "InitialCinematic";
            public const string Combating = "Combating";
            public const string StartCinematic = "StartCinematic";
            public const string ChangeScene = "ChangeScene";
        }

        /// <summary>
        /// Entered from Awake. It hides the roof debris and reports completion at once from
        /// OnEnter, which OnStateComplete answers with UnsetState, so the machine holds no state
        /// until StartHandling selects InitialCinematic.
        /// </summary>
        private class Initializing :
            InlineFsm.State
        {
            public Initializing(Components components)
            {
                Name = States.Initializing;
                OnEnter = fsm =>
                {
                    components.scrapRoof.gameObject.SetActive(false);
                    components.director.OnStateComplete(this);
                };
            }
        }

        /// <summary>
        /// Plays the opening timeline and, when it ends, puts the live player and boss where the
        /// timeline's sprites finished.
        /// </summary>
        private class InitialCinematic :
            InlineFsm.State
        {
            private Components _components;

            public InitialCinematic(Components components)
            {
                Name = States.InitialCinematic;
                // Runs at construction in Awake: the timeline object stays off but its children
                // are switched on, so enabling the parent in OnEnter shows everything at once.
                components.initialCinematic.gameObject.SetActive(false);
                foreach (Transform child in components.initialCinematic.transform)
                {
                    child.gameObject.SetActive(true);
                }
                OnEnter = fsm =>
                {
                    // The live player, boss and waiting boss are hidden so only the timeline's own
                    // objects are seen while it plays.
                    components.bossFsm.RootTr.gameObject.SetActive(false);
                    SelectorsManager.Player.gameObject.SetActive(false);
                    components.bossWaitingBack.SetActive(false);
                    components.initialCinematic.gameObject.SetActive(true);
                    foreach (Transform child in components.initialCinematic.transform)
                    {
                        child.gameObject.SetActive(true);
                    }
                    components.initialCinematic.Play();
                };
                OnUpdate = fsm =>
                {
                    // Completion is judged by the elapsed time reaching the duration, checked on
                    // each Update; a timeline of zero duration completes on the first Update after
                    // it starts.
                    if (components.initialCinematic.time < components.initialCinematic.duration)
                    {
                        return;
                    }
                    components.director.OnStateComplete(this);
                };
                OnExit = fsm =>
                {
                    components.initialCinematic.gameObject.SetActive(false);
                    var player = SelectorsManager.Player;
                    // The end poses are read by path, so the children must keep the names
                    // Rast/RastSprite and Boss/BossSprite; Transform.Find returns null otherwise
                    // and reading its position throws. Positions are set before the objects are
                    // re-enabled, so they appear already in place.
                    player.transform.position = components.initialCinematic.transform
                        .Find("Rast/RastSprite").position;
                    player.CombatFSM._selector.FaceTo(-1);
                    
                    components.bossFsm.RootTr.position = components.initialCinematic.transform
                        .Find("Boss/BossSprite").position;
                    components.bossGameObject.SetActive(true);
                    player.gameObject.SetActive(true);
                };
            }
        }

        /// <summary>
        /// The fight itself. It starts the boss's combat and shows its life bar, calls in minions
        /// once the boss is down to half life, and completes on a hit that leaves the boss dead.
        /// </summary>
        private class Combating :
            InlineFsm.State
        {
            private readonly Components _components;
            private CharacterLifeBar _bossLifeBar;
            private bool _minionSpawnedStarted;

            public Combating(Components components)
            {
                Name = States.Combating;
                _components = components;
                // Built and hidden once in the constructor, so the bar stays hidden until OnEnter
                // shows it.
                _bossLifeBar = CharacterLifeBar.From(_components.bossLifeBarGameObject.transform,
                    CharacterLifeBar.AnimationType.FromTop);
                _bossLifeBar.Hide(false);
                OnEnter = fsm =>
                {
                    SelectorsManager.Player.SetCombatMode(true, false);
                    // The boss is initialised before being sent to its combat state, and message
                    // listening starts only after that.
                    _components.bossFsm.TriggerInitialization();
                    _components.bossFsm.GoToCombatState();
                    _bossLifeBar.Show(true);
                    _components.bossFsm.StartListenMessages(OnMessage);
                };
                OnUpdate = fsm =>
                {
                    // _minionSpawnedStarted is never cleared, so the rage line and the spawner
                    // start only once per state object, even if the boss's life later rises above
                    // half.
                    if (_minionSpawnedStarted)
                    {
                        return;
                    }

                    NpcCombatFSM combatFSM = _components.bossFsm.CombatFsm;
                    // The threshold is inclusive: 0.5 remaining passes, 0.51 returns.
                    if (combatFSM.Selector.Character.RemainingLifePercentage > 0.5f)
                    {
                        return;
                    }
                    
                    Transform selectorTr = combatFSM.Selector.spriteTr;
                    // The line is attached to the boss's sprite transform, taken from its combat
                    // selector.
                    InGameDialog.SpawnDialogFor(selectorTr, 
                        "Machacadlo!", 
                        2f, 
                        InGameDialogBox.SortingMode.GUI, 
                        InGameDialogBox.VignetteMode.RAGE, 
                        InGameDialogBox.ContainerSizeBehaviour.FULL_SIZE_SINCE_THE_BEGINNING, 
                        1.5f,
                        8f);
                    
                    _minionSpawnedStarted = true;
                    _components.minionSpawner.Play();
                };
                // Cleanup runs on exit. Not on destroy: the machine's finalizer runs that on the
                // garbage collector's thread, where the camera and the spawner are not to be touched.
                OnExit = fsm => 
                {
                    CleanUp();

                };
            }
            /// <summary>
            /// Completion is driven by hit messages, not polled in OnUpdate: it needs a message
            /// equal to "OnHit" that arrives while IsDead is already true.
            /// </summary>
            private void OnMessage(string message)
            {
                if (!message.Equals("OnHit"))
                {
                    return;
                }
                
                if (!_components.bossFsm.CombatFsm.Selector.Character.IsDead)
                {
                    return;
                }

                _components.director.OnStateComplete(this);
            }

            /// <summary>
            /// Undoes OnEnter's subscription and ends the spawner at once, so both are finished
            /// before StartCinematic begins.
            /// </summary>
            private void CleanUp()
            {
                _components.bossFsm.StopListeningMessages(OnMessage);
                _components.minionSpawner.ImmediateFinish();
            }
        }

        /// <summary>
        /// Post-fight sequence timed by three chained tweens: a black fade that swaps in the
        /// cinematic setup, three dialog lines, then the timeline. OnUpdate waits for the timeline
        /// to end, and BreakTheRoof then flashes the screen, shows the roof debris and reports
        /// completion.
        /// </summary>
        private class StartCinematic :
            InlineFsm.State
        {
            private readonly Components _components;
            private bool _cinematicStarted;
            private bool _finishedAnimation;

            public StartCinematic(Components components)
            {
                _components = components;
                Name = States.StartCinematic;
                // Same preparation as InitialCinematic: parent off, children on, ready for
                // OnFadedScreen to enable it.
                components.cinematicDirector.gameObject.SetActive(false);
                foreach (Transform child in components.cinematicDirector.transform)
                {
                    child.gameObject.SetActive(true);
                }
                OnEnter = fsm =>
                {
                    // Both flags are reset on every entry, so OnUpdate ignores the timeline until
                    // PlayAnimationSequence runs.
                    _cinematicStarted = false;
                    _finishedAnimation = false;
                    
                    // Timing: a 1s fade to black, OnFadedScreen at full black, a 1s hold, a 1s
                    // fade back, then StartDialog at about 3s.
                    FCT
                        .Sequence()
                        .Append(FCT.Fade(color: Color.black), duration: 1f)
                        .AppendCallback(OnFadedScreen)
                        .AppendInterval(1f)
                        .Append(FCT.Fade(color: Color.black).SetBackwards(true), duration: 1f)
                        .OnComplete(StartDialog)
                        .Play();
                };
                OnUpdate = fsm =>
                {
                    // Together the two flags gate BreakTheRoof: it runs only after the timeline
                    // has started, and only once, on the first Update where the time reaches the
                    // duration.
                    if (!_cinematicStarted)
                    {
                        return;
                    }
                    
                    if (_finishedAnimation)
                    {
                        return;
                    }
                    
                    if (components.cinematicDirector.time < components.cinematicDirector.duration)
                    {
                        return;
                    }

                    _finishedAnimation = true;
                    BreakTheRoof();
                };
            }

            /// <summary>
            /// Runs while the screen is fully black, so the swap from fight to cinematic is not
            /// seen.
            /// </summary>
            private void OnFadedScreen()
            {
                GameObject playerGameObject = SelectorsManager.Player.gameObject;
                playerGameObject.SetActive(false);
                
                _components.bossGameObject.SetActive(false);
                
                SelectorsManager.Player.SetExplorationMode();
                
                // A new life-bar wrapper over the same object hides the bar, because the wrapper
                // held by Combating is not reachable from here.
                var lifebar = CharacterLifeBar.From(_components.bossLifeBarGameObject.transform, CharacterLifeBar.AnimationType.FromTop);
                lifebar.Hide(false);
                
                PlayableDirector director = _components.cinematicDirector;

                // Child order is relied on: child 0 gives the player's spot and child 1 the boss's
                // spot.
                playerGameObject.transform.position = director.transform.GetChild(0).position;
                _components.bossGameObject.transform.position = director.transform.GetChild(1).position;

                foreach (Transform child in director.transform)
                {
                    child.gameObject.SetActive(true);
                }

                director.gameObject.SetActive(true);
            }

            /// <summary>
            /// The lines come at 0s, 2s and 4s (player, then boss anchored to the boss FSM's
            /// transform, then player), and PlayAnimationSequence follows at 6s. The sequence is
            /// never played explicitly, so it relies on DOTween's default auto-play.
            /// </summary>
            private void StartDialog()
            {
                DOTween
                    .Sequence()
                    .AppendCallback(() =>
                    {
                        InGameDialog.SpawnDialogForPlayer(
                            LocalizationManager.GetLocalizedValue("pinups_boss_dont_give_up_question"), 
                            2f,
                            InGameDialogBox.SortingMode.GUI, 
                            InGameDialogBox.VignetteMode.NORMAL, 
                            InGameDialogBox.ContainerSizeBehaviour.FULL_SIZE_SINCE_THE_BEGINNING);
                    })
                    .AppendInterval(2f)
                    .AppendCallback(() =>
                    {
                        InGameDialog.SpawnDialogFor(
                            _components.bossFsm.transform, 
                            LocalizationManager.GetLocalizedValue("pinups_boss_dont_give_up_answer"), 
                            2f,
                            InGameDialogBox.SortingMode.GUI, 
                            InGameDialogBox.VignetteMode.NORMAL, 
                            InGameDialogBox.ContainerSizeBehaviour.FULL_SIZE_SINCE_THE_BEGINNING,
                            1f,
                            5.2f);
                    })
                    .AppendInterval(2f)
                    .AppendCallback(() =>
                    {
                        InGameDialog.SpawnDialogForPlayer(
                            LocalizationManager.GetLocalizedValue("pinups_boss_dont_give_up_end_answer"), 
                            2f,
                            InGameDialogBox.SortingMode.GUI, 
                            InGameDialogBox.VignetteMode.NORMAL, 
                            InGameDialogBox.ContainerSizeBehaviour.FULL_SIZE_SINCE_THE_BEGINNING);
                    })
                    .AppendInterval(2f)
                    .OnComplete(PlayAnimationSequence);
            }

            private void PlayAnimationSequence()
            {
                _cinematicStarted = true;
                _components.cinematicDirector.Play();
            }

            /// <summary>
            /// A 0.2s white flash; at full white the camera shakes and the roof debris appears. A
            /// 2s fade back and a 1s hold follow before completion, about 3.2s in all.
            /// </summary>
            private void BreakTheRoof()
            {
                FCT
                    .Sequence()
                    .Append(FCT.Fade(color: Color.white), duration: 0.2f)
                    .AppendCallback(() =>
                    {
                        Feedback.ShakeCamera(80);
                        _components.scrapRoof.gameObject.SetActive(true);
                    })
                    .Append(FCT.Fade(color: Color.white).SetBackwards(true), duration: 2f)
                    .AppendInterval(1f) // Waiting a little bit more
                    .OnComplete(OnCinematicCompleted)
                    .Play();
            }

            private void OnCinematicCompleted()
            {
                _components.director.OnStateComplete(this);
            }
        }

        /// <summary>
        /// Final state: it loads the boss roof scene on entry. OnStateComplete has no case for it,
        /// so the machine stays here.
        /// </summary>
        private class ChangeSceneState :
            InlineFsm.State
        {
            public ChangeSceneState()
            {
                Name = States.ChangeScene;
                OnEnter = fsm =>
                {
                    Scene.Management.Load(
                        "SubwayCombatBosRoof", 
                        string.Empty,
                        Scene.Management.TransitionType.DistortionSpikeHorizontal);
                };
            }
        }
        
        /// <summary>
        /// Built and filled in Awake; the five states are keyed by their Name strings.
        /// </summary>
        private InlineFsm _fsm;

        /// <summary>
        /// Scene references set in the inspector. Awake copies them into Components, so reassigning
        /// these fields after Awake does not reach the states.
        /// </summary>
        public GameObject bossWaitingBack;
        public GameObject bossGameObject;
        public PlayableDirector director;
        public PlayableDirector firstAnimationDirector;
        public GameObject scrapRoof;
        public GameObject bossLifeBarGameObject;
        public Game.Combat.Common.Scripts.CombatCorridorFlow.MinionSpawner.MinionSpawner minionSpawner;
        
        private Components _components;
        private NpcFSM _bossFsm;
        
        private bool _startedAnimation;
        private bool _finishedAnimation;
        /// <summary>
        /// Every state is built here, so the two timeline constructors switch their timeline
        /// objects off at this point. The boss's NpcFSM must sit on bossGameObject or on one of its
        /// children.
        /// </summary>
        private void Awake()
        {
            _bossFsm = bossGameObject.GetComponentInChildren<NpcFSM>();
            
            _components = new Components
            {
                bossGameObject = bossGameObject,
                bossWaitingBack = bossWaitingBack,
                bossFsm = _bossFsm,
                initialCinematic = firstAnimationDirector,
                cinematicDirector = director,
                scrapRoof = scrapRoof,
                bossLifeBarGameObject = bossLifeBarGameObject,
                minionSpawner = minionSpawner,
                director = this
            };
            
            _fsm = new InlineFsm();
            
            _fsm.AddState(new Initializing(_components));
            _fsm.AddState(new InitialCinematic(_components));
            _fsm.AddState(new Combating(_components));
            _fsm.AddState(new StartCinematic(_components));
            _fsm.AddState(new ChangeSceneState());
            
            // Initializing is entered last, after every state has been registered.
            _fsm.SetCurrentState(States.Initializing);
        }

        private void Update()
        {
            _fsm.Update();
        }

        /// <summary>
        /// The only way past Initializing: it selects InitialCinematic whatever the current state
        /// is.
        /// </summary>
        public void StartHandling()
        {
            _fsm.SetCurrentState(States.InitialCinematic);
        }
        
        /// <summary>
        /// Holds the whole order: Initializing leads to no state, InitialCinematic to Combating,
        /// Combating to StartCinematic, and StartCinematic to ChangeScene. A name without a case,
        /// ChangeScene included, leaves the current state as it is.
        /// </summary>
        private void OnStateComplete(InlineFsm.State state)
        {
            switch (state.Name)
            {
                case States.Initializing:
                    _fsm.UnsetState();
                    break;
                case States.InitialCinematic:
                    _fsm.SetCurrentState(States.Combating);
                    break;
                case States.Combating:
                    _fsm.SetCurrentState(States.StartCinematic);
                    break;
                case States.StartCinematic:
                    _fsm.SetCurrentState(States.ChangeScene);
                    break;
            }
        }
    }
}
