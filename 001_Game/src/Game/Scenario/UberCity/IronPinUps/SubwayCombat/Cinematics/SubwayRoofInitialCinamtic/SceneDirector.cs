/*
 * Directs the subway roof boss fight as a chain of six states on an inline state machine, which
 * Update drives once StartIntroAnimation has built it. The scene starts with player and boss
 * hidden, a timeline plays and a short dialog runs. Then the tunnel and overlays fade away and the
 * boss fight runs until the boss reports its death. After a pause the story step is saved and the
 * next scene loads. All states share one Components bundle and report back through
 * OnStateCompleted, which alone picks the next state by name, and trigger colliders switch the
 * music between inside and outside the tunnel.
 */
using System.Collections;
using DG.Tweening;
using Entities.Services.Time;
using Game.Combat.DialogBox.Scripts;
using Game.Combat.Common.Scripts.CombatCorridorFlow.MinionSpawner;
using static Game.Combat.Selectors.Pools;
using Game.Scenario.UberCity.IronPinUps.SubwayCombat.Scripts;
using Game.Scene;
using NonPlayableCharacters;
using CYVANO.FancyCameraTransitions;
using ElreZo.StateMachine;
using UnityEngine;
using UnityEngine.Playables;
using Services.Audio;

using Management = Game.Scene.Management;
using Object = UnityEngine.Object;
using CharacterLifeBar = Game.Common.UI.CharacterLifeBar;
using PlayerState = Game.Player.PlayerStatesMachine;
using static Game.Combat.Selectors.Pools.InGameDialogBox;
using InGameDialogBox = Game.Combat.DialogBox.Scripts.InGameDialogBox;

namespace Game.Scenario.UberCity.IronPinUps.SubwayCombat.Cinematics.SubwayRoofInitialCinamtic
{
    public class SceneDirector : MonoBehaviour
    {
        /// <summary>
        /// These names are both each state's Name and the keys in OnStateCompleted, so renaming one
        /// in only one place stops the chain from advancing.
        /// </summary>
        private static class States
        {
            public const string Initializing = "Initializing";
            public const string IntroAnimation = "IntroAnimation";
            public const string Conversation = "Conversation";
            public const string TunnelDisappear = "TunnelDisappear";
            public const string Combating = "Combating";
            public const string AfterCombatEnded = "AfterCombatEnded";
        }

        /// <summary>
        /// One bundle of scene references shared by every state; states reach the director only
        /// through sceneDirector.
        /// </summary>
        private class Components
        {
            public PlayableDirector cinematicDirector;
            public PlayerState player;
            public NpcFSM bossFsm;
            public SceneDirector sceneDirector;
            public GameObject tunnelGameObject; 
            public GameObject bossLifeBarGameObject; 
            public SpriteRenderer blackOverlay; 
            public SpriteRenderer bgOverlay;
            public MinionSpawner minionSpawner;
        }
        
        private class Initializing : InlineFsm.State
        {
            private Components _components;
            
            public Initializing(Components components)
            {
                Name = States.Initializing;

                OnEnter = fsm =>
                {
                    _components = components;
                
                    SelectorsManager.CameraStatesManager.GoToManagedState(null);
                    // Places the camera group at a fixed point for the intro.
                    SelectorsManager.CameraGroup.Position = new Vector3(-15.51f, 26f, 0);
                
                    // Tunnel cycling stays off until Combating turns it back on.
                    var tunnelCycle = components.tunnelGameObject.GetComponent<TunnelCycle>();
                    tunnelCycle.enabled = false;
                
                    // Player and boss stay hidden while the cinematic copies play; Conversation
                    // and Combating show them again.
                    components.player.transform.gameObject.SetActive(false);

                    components.bossFsm.RootTr.gameObject.SetActive(false);
                
                    // Both overlays start visible and are faded out in TunnelDisappear.
                    components.bgOverlay.gameObject.SetActive(true);
                    components.blackOverlay.gameObject.SetActive(true);

                    // The coroutine runs on the director's MonoBehaviour and completes this state
                    // after 2 seconds.
                    components.sceneDirector.StartCoroutine(StartInitializing());
                    
                    AudioService.PlaySound("MUS_Ch5_IronPinups_Train_Boss_02_insideTunnel");
                    
                    // Player combat stays in AutoHandled until Combating switches it to Melee.
                    components.player.CombatFSM.SetCurrentState("AutoHandled");

                    IEnumerator StartInitializing()
                    {
                        yield return new WaitForSeconds(2f);
                        components.sceneDirector.OnStateCompleted(this);
                    }
                };  
            }
        }

        private class IntroAnimation : InlineFsm.State
        {
            public IntroAnimation(Components components)
            {
                Name = States.IntroAnimation;

                OnEnter = fsm =>
                {
                    components.cinematicDirector.Play();
                };

                OnUpdate = fsm =>
                {
                    PlayableDirector director = components.cinematicDirector;

                    // Frames before the timeline reports Playing are skipped.
                    if (director.state != PlayState.Playing)
                        return;

                    var duration = director.duration;

                    if (director.time >= duration) // when the director time is >= his total duration
                    {
                        components.sceneDirector.OnStateCompleted(this);
                    }
                };
            }
        }

        private class Conversation : InlineFsm.State
        {
            public Conversation(Components components)
            {
                Name = States.Conversation;

                OnEnter = fsm =>
                {
                    // The real player and boss are moved to the StartPositions markers, then the
                    // cinematic Rast is swapped for the real player.
                    components.player.transform.position = components.sceneDirector.RastStartCombatPosition;
                    components.bossFsm.RootTr.position = components.sceneDirector.BossStartCombatPosition;
                
                    components.sceneDirector.RastCinematicObject.SetActive(false);
                    components.player.gameObject.SetActive(true);
                    
                    // Combat mode stays off while the dialog runs.
                    components.player.SetCombatMode(false);
                    components.player.CombatFSM.SetCurrentState("AutoHandled");

                    // Timing: the player's line comes at 2 s, the boss's line at 4 s, and the
                    // state completes at 6.5 s.
                    DOTween.Sequence()
                        .AppendInterval(2f)
                        .AppendCallback(() =>
                        {
                            InGameDialog.SpawnDialogForPlayer(LocalizationManager.GetLocalizedValue("pinups_boss_second_round"), 2f,
                                InGameDialogBox.SortingMode.GUI,
                                InGameDialogBox.VignetteMode.NORMAL, InGameDialogBox.ContainerSizeBehaviour.FULL_SIZE_SINCE_THE_BEGINNING, true);
                        })
                        .AppendInterval(2f)
                        // Boss conversation
                        .AppendCallback(() =>
                        {
                            InGameDialog.SpawnDialogFor(components.sceneDirector.BossCinematicObject.transform.Find("BossSprite"), "...................", 2f,
                                InGameDialogBox.SortingMode.GUI,
                                InGameDialogBox.VignetteMode.NORMAL, InGameDialogBox.ContainerSizeBehaviour.FULL_SIZE_SINCE_THE_BEGINNING, 1f, 5.2f, true);
                        })
                        .AppendInterval(2.5f)  // Interval after last dialog box
                        .OnComplete(() => components.sceneDirector.OnStateCompleted(this));
                };
            }
        }

        private class TunnelDisappear : InlineFsm.State
        {
            public TunnelDisappear(Components components)
            {
                Name = States.TunnelDisappear;

                OnEnter = fsm =>
                {
                    // Joined tweens run together, so this sequence lasts 4 s: the tunnel slides
                    // out in 1 s, the black overlay fades in 3 s and the background overlay in 4
                    // s.
                    DOTween.Sequence()
                        .Join(components.tunnelGameObject.transform.DOLocalMoveX(-112.41f, 1f))
                        .Join(components.blackOverlay.DOFade(0f, 3f))
                        .Join(components.bgOverlay.DOFade(0f, 4f))
                        .OnComplete(() => components.sceneDirector.OnStateCompleted(this));

                    // Opaque white used for the camera flash.
                    var fadeColor = new Color(1f, 1f, 1f, 1f);

                    // Camera flash: a 0.25 s wait, a fade at progress 0.5 over 0.2 s, a 0.25 s
                    // hold, the same fade backwards over 2 s, then a 1 s wait, 3.7 s in all.
                    FCT.Sequence()
                        .AppendInterval(.25f)
                        .Append(FCT.Fade(SelectorsManager.MainCamera, fadeColor).SetProgress(.5f), .2f)
                        .AppendInterval(.25f)
                        .Append(FCT.Fade(SelectorsManager.MainCamera, fadeColor).SetBackwards(true).SetProgress(.5f), 2f)
                        .AppendInterval(1f)
                        .OnComplete(() => components.sceneDirector.OnStateCompleted(this))
                        .Play();
                };

                OnExit = fsm =>
                {
                    // Only the background overlay is hidden; the black overlay stays active at
                    // zero alpha.
                    components.bgOverlay.gameObject.SetActive(false);
                };

            }
        }

        private class Combating : InlineFsm.State
        {
            private float _timeSinceSpawn;
            private int _aliveCount;

            private readonly Components _components;
            private bool _finished;
            
            public Combating(Components components)
            {
                _components = components;
                
                Name = States.Combating;

                // Built and hidden when the state is constructed in StartIntroAnimation, so the
                // boss bar is hidden from the start and first shown on entering combat.
                var bossLifeBar =  CharacterLifeBar.From(components.bossLifeBarGameObject.transform, CharacterLifeBar.AnimationType.FromTop);
                bossLifeBar.Hide(false);
                
                OnEnter = fsm =>
                {
                    _components.sceneDirector.BossCinematicObject.SetActive(false);
                    _components.bossFsm.RootTr.gameObject.SetActive(true);
                    // The boss is initialized and put into combat right after activation, before
                    // this state listens for its messages.
                    _components.bossFsm.ForceInitialization();
                    _components.bossFsm.GoToCombatState();
                    _components.bossFsm.StartListenMessages(OnBossMessage);
                    
                    bossLifeBar.Show(true);
                    
                    // Both the game director and the player switch to combat mode here.
                    SelectorsManager.GameDirector.PlayingFSM.SetCombatMode();
                    _components.player.SetCombatMode(true, true);

                    var tunnelCycle = components.tunnelGameObject.GetComponent<TunnelCycle>();
                    tunnelCycle.enabled = true;
                    
                    components.player.CombatFSM.SetCurrentState("Melee");
                    
                    // Minions start with the fight and are ended at once when the boss dies.
                    components.minionSpawner.Play();
                };

                OnExit = fsm =>
                {
                    // Stops listening so no boss message reaches this state after it is left.
                    components.bossFsm.StopListeningMessages(OnBossMessage);
                };
            }

            private void OnBossMessage(string message)
            {
                // Any message other than OnDead is ignored.
                if (message != "OnDead") return;
                
                _components.minionSpawner.ImmediateFinish();
                _components.sceneDirector.OnStateCompleted(this);
            }
        }

        private class AfterCombatEnded : InlineFsm.State
        {
            public AfterCombatEnded(Components components)
            {
                Name = States.AfterCombatEnded;
                
                OnUpdate = fsm =>
                {
                    // Waits until TimeSinceStarted reaches 3 before ending the scene.
                    if (TimeSinceStarted < 3) return;
                    components.sceneDirector.OnStateCompleted(this);
                };
                
                OnExit = fsm =>
                {
                    // Time scale is reset to 1 on leaving, before the next scene loads.
                    TimeService.TimeScale = 1;
                };
            }
        }

        public PlayableDirector cinematicDirector;
        public PlayerState playerFsm;
        public NpcFSM bossFsm;
        public GameObject tunnel;
        public GameObject floorLight;
        public GameObject bossLifeBarGameObject;
        public SpriteRenderer floorSpriteRenderer;
        public SpriteRenderer blackOverlay;
        public SpriteRenderer bgOverlay;

        public BoxCollider2D tunnelStartTrigger;
        public BoxCollider2D tunnelEndTrigger;
        
        [Space]
        public MinionSpawner minionSpawner;

        /// <summary>
        /// Null until StartIntroAnimation runs, which Update checks for.
        /// </summary>
        private InlineFsm _fsm;
        private Components _components;

        private void StartIntroAnimation()
        {
            _components = new Components
            {
                cinematicDirector = cinematicDirector,
                player = playerFsm,
                bossFsm = bossFsm,
                tunnelGameObject = tunnel,
                bossLifeBarGameObject = bossLifeBarGameObject,
                blackOverlay = blackOverlay,
                bgOverlay = bgOverlay,
                minionSpawner = minionSpawner,
                sceneDirector = this
            };
            
            // Every state is registered before Initializing is entered.
            _fsm = new InlineFsm();
            _fsm.AddState(new Initializing(_components));
            _fsm.AddState(new IntroAnimation(_components));
            _fsm.AddState(new Conversation(_components));
            _fsm.AddState(new TunnelDisappear(_components));
            _fsm.AddState(new Combating(_components));
            _fsm.AddState(new AfterCombatEnded(_components));
            _fsm.SetCurrentState(States.Initializing, false);
        }

        private void OnTriggerEnter2D(Collider2D other)
        {
            // Colliders are compared by reference to the two assigned triggers; any other collider
            // does nothing.
            if (other == tunnelStartTrigger)
            {
                AudioService.PlaySound("MUS_Ch5_IronPinups_Train_Boss_02_insideTunnel");
            }

            if (other == tunnelEndTrigger)
            {
                AudioService.PlaySound("MUS_Ch5_IronPinups_Train_Boss_02_outsideTunnel");
            }
        }

        private void Update()
        {
            // Null-conditional: nothing runs before StartIntroAnimation builds the machine.
            _fsm?.Update();  
        }

        /// <summary>
        /// Looked up by path on each access; if the child is missing, transform.Find returns null
        /// and the access throws.
        /// </summary>
        private Vector3 RastStartCombatPosition => transform.Find("StartPositions/Rast").position;
        private Vector3 BossStartCombatPosition => transform.Find("StartPositions/Boss").position;

        private GameObject RastCinematicObject => transform.Find("Cinematic/Rast").gameObject;
        private GameObject BossCinematicObject => transform.Find("Cinematic/Boss").gameObject;

        private void OnStateCompleted(InlineFsm.State state)
        {
            // Each case moves to the next state in a fixed order; a name not listed is ignored.
            switch (state.Name)
            {
                case States.Initializing:
                {
                    _fsm.SetCurrentState(States.IntroAnimation, false);
                    break;
                }
                case States.IntroAnimation:
                {
                    _fsm.SetCurrentState(States.Conversation, false);
                    break;
                }
                case States.Conversation:
                {
                    _fsm.SetCurrentState(States.TunnelDisappear, false);
                    break;
                }
                case States.TunnelDisappear:
                {
                    _fsm.SetCurrentState(States.Combating, false);
                    break;
                }
                case States.Combating:
                {
                    _fsm.SetCurrentState(States.AfterCombatEnded, false);
                    break;
                }
                // The last state unsets the machine, so Update drives nothing more, then progress
                // is saved and the scene changes.
                case States.AfterCombatEnded:
                {
                    _fsm.UnsetState();
                    OnBossDefeated();
                    break;
                }
            }
        }

        private static void OnBossDefeated()
        {
            // Records story step 139 for ironPinUps before the scene change.
            StoryStepManager.instance.SetStoryStep("ironPinUps", 139);
            
            Management.Load("BlackWarriorsOffice",
                default(ChangeSceneParameters),
                string.Empty,
                Management.TransitionType.Dissolve1);
        }
    }
}
